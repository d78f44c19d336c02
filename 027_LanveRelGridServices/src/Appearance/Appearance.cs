/*
 * Keeps the stored range formats of one grid report, grouped by kind (member, spanned member,
 * value, field, dimension, level), together with default formats and a template chosen from the
 * report type, and resolves from them the style of each header or value cell. Resolution pushes
 * every matching format into a priority queue and merges them pairwise, so that for each property
 * the higher-ranked format wins when it set that property. It then recomputes borders from each
 * bordered format's outline rectangle, reconciles the edges a cell shares with its left and upper
 * neighbours, and stores the resulting style on the cell. New formats are stamped with
 * currentRank, and undo and redo depend on AddNewFormatsToUndoHistory being called after each
 * batch of changes, which files cloned formats in per-key history stacks. The class also rebuilds
 * date captions from date patterns, and forwards modification tracking and backup or restore to
 * the report matrix and a backup object.
 */
namespace LanveRel.GridServices.Appearance
{
	//	IRangeFormat are Style objects, and Collection of IRangeFormat inherits List 
	//  Collection of Styles is called RangeFormat Collection, and this collection class in addition to the list has methods to assemble IRangeFormat bundles 
	//  according to different rules (selection, type(member, value, field, dimension), rank, etc.)
	using System;
	using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
	using LanveRel.GridServices.Appearance.Styles;
	using LanveRel.GridServices.Matrix;
    using LanveRel.GridServices.Serialization;
	using LanveRel.InformationSourceManager.DataFormatting;
	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Data.Parameterization;
	using Prism.Runtime.Base;
	using Prism.Runtime.Base.Online;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.Common.Collections;
	using Prism.Runtime.Common.DateTime;
	using Prism.Runtime.Common.ValueMasks;
	using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Sets;
	using LanveRel.GridServices;
    using System.Runtime.Serialization;
    using Prism.Libraries.QuestionComposition.Data.Time;
	using Prism.Runtime.Common;
	using DateTimeMask = LanveRel.InformationSourceManager.DataFormatting.DateTimeMask;
	
	/// <summary>
	/// Summary description for Appearance.
	/// </summary>
	public class Appearance
	{
		public delegate void RangeFormatRemovedHandler(IRangeFormat formats);
		/// <summary>
		/// Raised by CreateNewMemberRangeFormat with the newly created format whenever a handler is
		/// attached. The constructor subscribes this object's own handler, so the event has a
		/// listener from construction on.
		/// </summary>
		public event RangeFormatRemovedHandler RangeFormatRemoved;
		/// <summary>
		/// Stores common format such as font, style, background forecolor size, etc
		/// These perteains to headers, field, and value formats which are baseclasses 
		/// </summary>
		protected MatrixAppearanceBackup backup;
		/// <summary>
		/// The grid this appearance formats. Its Matrix supplies ranges, cells, headers, panels and
		/// the modified-state tables that several properties below read and write directly; its
		/// Styles supply the list box defaults.
		/// </summary>
		protected Report report;
		/// <summary>
		/// General collection created lazily by the RangeFormats getter. Besides that getter only
		/// RemoveAllDataBars reads it, and GetAllRangeFormats does not include it, so
		/// RestartCurrentRank never renumbers its entries.
		/// </summary>
		protected RangeFormatCollection rangeFormats;
		/// <summary>
		/// Stored member formats, keyed by the member range key plus a modification suffix.
		/// GetFormatForRange and GetStyleInfoForMemberRange read the entry under the Any suffix,
		/// and CreateNewMemberRangeFormat and AddExistingFormat replace any entry that has the same
		/// key.
		/// </summary>
		protected RangeFormatCollection memberRangeFormats;
		/// <summary>
		/// Stored value formats, keyed by the text "value", a member range key and a modification
		/// suffix. GetFormatForValueRange tries all ten suffixes for every member of the row and
		/// column tuples.
		/// </summary>
		protected RangeFormatCollection valueRangeFormats;
		/// <summary>
		/// Stored field formats, keyed by FieldRangeFormat.KeyPrefix, the field range key and a
		/// suffix. GetFormatForFieldRange uses at most one of them per field.
		/// </summary>
		protected RangeFormatCollection fieldRangeFormats;
		protected RangeFormatCollection panelRangeFormats;
        /// <summary>
        /// Created inline rather than in the constructor, unlike its siblings. The
        /// SpannedMemberRangeFormats getter still recreates it if it has been set to null.
        /// GetFormatForMemberRange looks up the ten keys of every tuple member here.
        /// </summary>
        protected RangeFormatCollection spannedMemberRangeFormats = new RangeFormatCollection();
		/// <summary>
		/// Only AddExistingFormat, RemoveExistingFormat and the aggregate methods touch this
		/// collection; no format lookup in this class reads it.
		/// </summary>
		protected RangeFormatCollection levelRangeFormats;
		/// <summary>
		/// Stored dimension formats, keyed by DimensionRangeFormat.KeyPrefix, then a dimension key
		/// and a suffix. GetFormatForMemberRange builds these keys from the dimension range key,
		/// and PreGenerateDimensionAutoSizeStyles builds them from the dimension UniqueID.
		/// </summary>
		protected RangeFormatCollection dimensionRangeFormats;
		//Values stored as objects of Signed integers
		protected int globalRowHeight = -1;
		/// <summary>
		/// Like globalRowHeight, these start at -1 and are only stored and returned through their
		/// properties.
		/// </summary>
		protected int verticalFieldsRowHeight = -1;
		protected int horizontalFieldsRowHeight = -1;
		//Backup Ranges used for Undo
		protected Hashtable memberRangeFormatsBackup;
		protected Hashtable spannedMemberRangeFormatsBackup;
		protected Hashtable levelRangeFormatsBackup;
		protected Hashtable fieldRangeFormatsBackup;
		protected Hashtable dimensionRangeFormatsBackup;
		protected Hashtable valueRangeFormatsBackup;
		/// <summary>
		/// Each entry is the list of cloned formats from one AddNewFormatsToUndoHistory or Redo
		/// call. Undo moves an entry onto redoHistoryStack, and Redo moves it back.
		/// </summary>
		protected Stack undoHistoryStack;
		protected Stack redoHistoryStack;

		//Default Formats
		protected IRangeFormat defaultVerticalMemberRangeFormat;
		protected IRangeFormat defaultHorizontalMemberRangeFormat;
		protected IRangeFormat defaultFieldRangeFormat;
		protected IRangeFormat defaultDimensionRangeFormat;
		protected IRangeFormat defaultValueRangeFormat;
		protected IRangeFormat defaultMemberRangeFormat;
		protected IRangeFormat defaultCalculatedMemberFormat;
		protected IRangeFormat defaultSpannedMemberRangeFormat;
		protected IRangeFormat defaultDataBarFormat;

		/// <summary>
		/// Chosen in the constructor from the report type. It supplies HeaderFormat and
		/// EvaluateFormats, whose formats enter the priority queues ahead of the stored formats.
		/// </summary>
		protected AppearanceFormatsTemplate formatsTemplate;
        /// <summary>
        /// Maps a range key to a caption. Each time GetFormatForFieldRange or
        /// GetFormatForMemberRange resolves a format, it copies a matching caption into the range's
        /// Value.
        /// </summary>
        protected SerializableDictionary<string, string> customRangeCaptions = new SerializableDictionary<string, string>(false);
		/// <summary>
		/// The rank stamped on every format made by the CreateNew methods and on styles written by
		/// MergeIntoStyle; higher ranks win in MergeFormats. RestartCurrentRank renumbers all
		/// formats from 1 and leaves this value one above the highest.
		/// </summary>
		protected int currentRank;
		/// <summary>
		/// Incremented by Undo and Redo. GetFormatForFieldRange and GetFormatForMemberRange write
		/// this value into every cell they style.
		/// </summary>
		protected int currentGeneration;
		protected bool newFormatApplied;
		protected LayoutDirection dataBarsDirection;

        /// <summary>
        /// The current date caption patterns. They are built in the constructor and later replaced
        /// or partly overwritten by SetTimeFormat. ToDataBoundDateTimeMask returns null while this
        /// is null.
        /// </summary>
        protected DateFormatInfo dateFormatInfo = null;
        protected System.Globalization.CultureInfo dateCultureInfo = null;
		/// <summary>
		/// The order of steps matters. The report is stored before the backup is built from it, and
		/// DateCultureInfo is set before its short date pattern is read for dateFormatInfo.
		/// </summary>
		public Appearance(Report report)
		{
			this.report = report;
			// Backup, RestoreAlways, both Restore overloads and RestoreModifiedMemberRanges
			// delegate to this object, and RestoreMemberRangeAppearance reads its
			// ModifiedMemberRanges.
			backup = new MatrixAppearanceBackup(report);
			//Initialize the styles, and initial default format
			currentRank = 0;
			
			// Only pivot, table and list box grids get a template. For any other report type
			// formatsTemplate stays null, and it must then be set through FormattingTemplate:
			// GetFormatForFieldRange and GetFormatForMemberRange read it without a null check.
			// GetFormatForValueRange would fall into its catch block and return the default value
			// format.
			if (report is PivotGrid)
			{
				formatsTemplate = new PivotAppearanceFormatsTemplate(this);
			} // Eo CrossTab
			else if (report is TableGrid)
			{
				formatsTemplate = new TableAppearanceFormatsTemplate(this);
			} // Eo Table
			else if (report is ListboxGrid)
			{
				formatsTemplate = new ListBoxAppearanceFormatsTemplate(this);
			}
			memberRangeFormats = new RangeFormatCollection();
			valueRangeFormats = new RangeFormatCollection();
			fieldRangeFormats = new RangeFormatCollection();
			panelRangeFormats = new RangeFormatCollection();
			levelRangeFormats = new RangeFormatCollection();
			dimensionRangeFormats = new RangeFormatCollection();
			// The constructor subscribes its own handler, so the event already has a listener when
			// CreateNewMemberRangeFormat raises it.
			this.RangeFormatRemoved += new RangeFormatRemovedHandler(this.OnRangeFormatRemovedFromAppearance);

			//Undo Redo History Backups
			memberRangeFormatsBackup = new Hashtable();
			spannedMemberRangeFormatsBackup = new Hashtable();
			levelRangeFormatsBackup = new Hashtable();
			dimensionRangeFormatsBackup = new Hashtable();
			fieldRangeFormatsBackup = new Hashtable();
			valueRangeFormatsBackup = new Hashtable();
			undoHistoryStack = new Stack();
			redoHistoryStack = new Stack();


			// Each default is tagged with a RangeTypes value, so
			// GetDefaultRangeFormat(IRangeFormat) can map a format's Type back to one of these.
			// The spanned default and the data bar default use the plain Members type.
			defaultMemberRangeFormat = new MemberRangeFormat(RangeTypes.Members);
			defaultHorizontalMemberRangeFormat = new MemberRangeFormat(RangeTypes.HorizontalMembers);
			defaultVerticalMemberRangeFormat = new MemberRangeFormat(RangeTypes.VerticalMembers);
			defaultCalculatedMemberFormat = new MemberRangeFormat(RangeTypes.CalculatedMembers);
			defaultValueRangeFormat = new ValueRangeFormat();
			defaultFieldRangeFormat = new FieldRangeFormat();
			defaultDimensionRangeFormat = new DimensionRangeFormat();
			defaultSpannedMemberRangeFormat = new SpannedMemberRangeFormat(RangeTypes.Members);
			defaultDataBarFormat = new MemberRangeFormat(RangeTypes.Members);

			// List box grids give every default the style stored under one key of the report's
			// Styles, so member, value, field and dimension defaults all look alike. Other grids
			// keep whatever style each new format starts with.
			if (report is ListboxGrid)
			{
				defaultMemberRangeFormat.Style = report.Styles["MEMBERRANGE_DEFAULT_STYLE"];
				defaultHorizontalMemberRangeFormat.Style = report.Styles["MEMBERRANGE_DEFAULT_STYLE"];
				defaultVerticalMemberRangeFormat.Style = report.Styles["MEMBERRANGE_DEFAULT_STYLE"];
				defaultCalculatedMemberFormat.Style = report.Styles["MEMBERRANGE_DEFAULT_STYLE"];
				defaultValueRangeFormat.Style = report.Styles["MEMBERRANGE_DEFAULT_STYLE"];
				defaultFieldRangeFormat.Style = report.Styles["MEMBERRANGE_DEFAULT_STYLE"];
				defaultDimensionRangeFormat.Style = report.Styles["MEMBERRANGE_DEFAULT_STYLE"];
				defaultSpannedMemberRangeFormat.Style = report.Styles["MEMBERRANGE_DEFAULT_STYLE"];
				defaultDataBarFormat = new MemberRangeFormat(RangeTypes.Members);
			}
			// Data bars start horizontal until DataBarsDirection is set.
			dataBarsDirection = LayoutDirection.horizontal;
            // Starts from zero and ORs in five flags, so the date info covers year, quarter,
            // month, day and hour. Week, minute and second are not among the combined flags.
            DateInterval dateIntervals = 0;
            dateIntervals = DateInterval.Year;
            dateIntervals |= DateInterval.Quarter;
            dateIntervals |= DateInterval.Month;
            dateIntervals |= DateInterval.Day;
            dateIntervals |= DateInterval.Hour;
            // This must come before the pattern array below, which reads DateCultureInfo's short
            // date pattern. Reversing the order would dereference a null culture.
            DateCultureInfo = CommonConstants.ExecutionCulture;

            // The five patterns follow the order in which the interval flags were combined. Year
            // and quarter both use a four-digit year, month uses the full month name, and day and
            // hour both use the execution culture's short date pattern.
            dateFormatInfo = new DateFormatInfo(dateIntervals, new string[] {
				"yyyy",
				"yyyy",
				"MMMM",
				DateCultureInfo.DateTimeFormat.ShortDatePattern,
				DateCultureInfo.DateTimeFormat.ShortDatePattern
			 }, DateTime.Now);
		}
		#region Default Formats
		public IRangeFormat DefaultValueRangeFormat
		{
			get
			{
				return defaultValueRangeFormat;
			}
		}
		public IRangeFormat DefaultFieldRangeFormat
		{
			get
			{
				return defaultFieldRangeFormat;
			}
		}
		public IRangeFormat DefaultVerticalMemberRangeFormat
		{
			get
			{
				return defaultVerticalMemberRangeFormat;
			}
		}
		public IRangeFormat DefaultHorizontalMemberRangeFormat
		{
			get
			{
				return defaultHorizontalMemberRangeFormat;
			}
		}
		public IRangeFormat DefaultDataBarFormat
		{
			get
			{
				return defaultDataBarFormat;
			}
		}
		#endregion Default Formats
        /// <summary>
        /// Creates a new item in the undo stack holding a copy of each modified format.
        /// This is called after all the changes to the range format collection have been done.
        /// </summary>
        /// <param name="formats"></param>
		public void AddNewFormatsToUndoHistory(RangeFormatCollection formats)
		{
			// Clone the formats and place them in the undo (formatting) Stack
			RangeFormatCollection tempFormats = new RangeFormatCollection();
			// Each format is cloned into the batch kept on the undo stack, and AddFormatToHistory
			// clones it again for its per-key stack, so neither record is the live object. Call
			// this only after the batch of changes is complete, because it records the state at
			// the time of the call.
			for (int i=0; i < formats.Count; i++)
			{
				tempFormats.Add(formats[i].Clone() as IRangeFormat );
				AddFormatToHistory(tempFormats[i]);
			}

			// The whole batch becomes one undo step. Undo casts the popped entry to ArrayList, so
			// the collection's List must be of that type for the step to be undone.
			undoHistoryStack.Push(tempFormats.List);
		}
		/// <summary>
		/// Pushes a copy of the format onto the backup history for its key.
		/// </summary>
		/// <param name="format"></param>
		protected void AddFormatToHistory(IRangeFormat format)
		{
			// The copy is cloned again, so the stack entry is independent of the object the caller
			// passed in.
			format = format.Clone() as IRangeFormat;
			Stack<IRangeFormat> stack = null;
			// The type tests run in this order and stop at the first match, so a format that
			// satisfies more than one test is filed under the earliest. Undo repeats the same
			// order when it looks the key up, which keeps both sides on the same table. A format
			// of none of these kinds is cloned and then dropped.
			if (format is MemberRangeFormat)
			{
				// A Hashtable returns null for a missing key, so the first change to a key creates
				// its stack.
				stack = memberRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
				if (stack == null)
				{
					stack = new Stack<IRangeFormat>();
					memberRangeFormatsBackup.Add(format.Key, stack);
				}
				stack.Push(format);
			} // Eo Member
			else if (format is SpannedMemberRangeFormat)
			{
				stack = spannedMemberRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
				if (stack == null)
				{
					stack = new Stack<IRangeFormat>();
					spannedMemberRangeFormatsBackup.Add(format.Key, stack);
				}
				stack.Push(format);
			} // Eo Member
			else if (format is LevelRangeFormat)
			{
				stack = levelRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
				if (stack == null)
				{
					stack = new Stack<IRangeFormat>();
					levelRangeFormatsBackup.Add(format.Key, stack);
				}
				stack.Push(format);
			} // Eo Member
			else if (format is DimensionRangeFormat)
			{
				stack = dimensionRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
				if (stack == null)
				{
					stack = new Stack<IRangeFormat>();
					dimensionRangeFormatsBackup.Add(format.Key, stack);
				}
				stack.Push(format);
			} // Eo Dimension
			else if (format is ValueRangeFormat)
			{
				stack = valueRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
				if (stack == null)
				{
					stack = new Stack<IRangeFormat>();
					valueRangeFormatsBackup.Add(format.Key, stack);
				}
				stack.Push(format);
			} // Eo Value
			else if (format is FieldRangeFormat)
			{
				stack = fieldRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
				if (stack == null)
				{
					stack = new Stack<IRangeFormat>();
					fieldRangeFormatsBackup.Add(format.Key, stack);
				}
				stack.Push(format);
			} // Eo Field
		}
        /// <summary>
        /// Reverts the last set of formatting changes and restores the previous formats from the history.
        /// </summary>
		public void Undo()
		{
            #region TRY
            // Any failure is reported through ErrorReporting.Assert and swallowed, including
            // popping an empty undo stack. Calling Undo with nothing to undo therefore changes no
            // format.
            try
            {
                // Revert the formats to the last format.
                ArrayList modified = undoHistoryStack.Pop() as ArrayList;
                // The same batch goes to the redo stack unchanged, so Redo re-applies exactly the
                // formats this step undoes.
                redoHistoryStack.Push(modified);

                Stack<IRangeFormat> format_settings = null;
                for (int i = 0; i < modified.Count; i++)
                {
                    format_settings = null;
                    // remove the existing formatting, so now look at the most recent history in the stack.
                    IRangeFormat format = modified[i] as IRangeFormat;
                    // The live entry is removed first. If the key's history then holds nothing
                    // older, nothing is added back, the key has no stored format afterwards, and
                    // lookups fall back to the defaults.
                    RemoveExistingFormat(format, false);
                    // The kinds are checked in the same order as in AddFormatToHistory, so the key
                    // is read from the table it was filed in.
                    if (format is MemberRangeFormat)
                    {
                        if (memberRangeFormatsBackup.ContainsKey(format.Key))
                        {
                            format_settings = memberRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
                        }
                    }
                    else if (format is SpannedMemberRangeFormat)
                    {
                        if (spannedMemberRangeFormatsBackup.ContainsKey(format.Key))
                        {
                            format_settings = spannedMemberRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
                        }
                    }
                    else if (format is LevelRangeFormat)
                    {
                        if (levelRangeFormatsBackup.ContainsKey(format.Key))
                        {
                            format_settings = levelRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
                        }
                    } // Eo Level
                    else if (format is DimensionRangeFormat)
                    {
                        if (dimensionRangeFormatsBackup.ContainsKey(format.Key))
                        {
                            format_settings = dimensionRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
                        }
                    } // Eo Dimension
                    else if (format is ValueRangeFormat)
                    {
                        if (valueRangeFormatsBackup.ContainsKey(format.Key))
                        {
                            format_settings = valueRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
                        }
                    } // Eo Value
                    else if (format is FieldRangeFormat)
                    {
                        if (fieldRangeFormatsBackup.ContainsKey(format.Key))
                        {
                            format_settings = fieldRangeFormatsBackup[format.Key] as Stack<IRangeFormat>;
                        }
                    } // Eo Field
                    // The top of a key's stack is the state this batch recorded, so it is popped
                    // and the entry beneath it, the earlier state, is re-added. Example: a key
                    // changed in two batches has the stack [v1, v2]. The first Undo pops v2 and
                    // restores v1; the second pops v1 and leaves the key without a stored format.
                    if (format_settings != null)
                    {
                        if (format_settings.Count > 0)
                        {
                            format_settings.Pop();
                        }
                        if (format_settings.Count > 0)
                        {
                            IRangeFormat history_parameter = format_settings.Peek();
                            // A clone is added, so the object kept in the history never becomes
                            // the live format.
                            AddExistingFormat(history_parameter.Clone() as IRangeFormat, false);
                        }
                    }
                } // Eo modified
                // The generation is bumped once per step; the format resolvers stamp this value on
                // each cell they style.
                CurrentGeneration++;
            } // eo 
            #endregion TRY
            #region CATCH
            catch (Exception)
            {
                ErrorReporting.Assert(false, "Appearance", "Undo", "undoHistoryStack count = " + undoHistoryStack.Count.ToString());
            }
            #endregion
		}

		public void Redo()
		{
			#region TRY
			// Errors, including an empty redo stack, are reported and swallowed, as in Undo.
			try
			{
				// The batch moves back to the undo stack, so Undo and Redo can alternate over the
				// same entry.
				ArrayList modified = redoHistoryStack.Pop() as ArrayList ;
				undoHistoryStack.Push(modified);

				for(int i=0; i<modified.Count; i++)
				{
					// Each format is pushed onto its key's history, so a later Undo pops it again
					// and returns to the prior state. A separate clone then becomes the live
					// format.
					IRangeFormat format = (modified[i] as IRangeFormat).Clone() as IRangeFormat;
					AddFormatToHistory(format);
					AddExistingFormat(format.Clone() as IRangeFormat, false);
				}
				CurrentGeneration++;
			}
			#endregion TRY
			#region CATCH
			catch(Exception)
			{
				ErrorReporting.Assert(false,"Appearance","Redo", "redoHistoryStack count = "+redoHistoryStack.Count.ToString());
			}
			#endregion
		}
		protected void RestartRedoStack()
		{

		}
		/// <summary>
		/// The stack is exposed directly, so a caller that pushes or pops here bypasses the per-key
		/// histories that Undo and Redo keep in step with it.
		/// </summary>
		public Stack UndoHistoryStack
		{ 
			get
			{
				return undoHistoryStack;
			}
		}
		public Stack RedoHistoryStack
		{ 
			get
			{
				return redoHistoryStack;
			}
		}
		public Prism.Runtime.Common.DateTime.DateFormatInfo DateFormatInfo
		{
			get
			{
				return dateFormatInfo;
			}
			set
			{
				dateFormatInfo = value;
			}
		}
		/// <summary>
		/// ToDataBoundDateTimeMask stores the current culture here when this is null. SetTimeFormat
		/// does not read it.
		/// </summary>
		public CultureInfo DateCultureInfo
		{
			get
			{
				return dateCultureInfo;
			}
			set
			{
				dateCultureInfo = value;
			}
		}
		/// <summary>
		/// Replacing the template changes which header format and runtime formats every later
		/// lookup considers.
		/// </summary>
		public AppearanceFormatsTemplate FormattingTemplate
		{
			set
			{
				formatsTemplate=value;
			}
			get
			{
				return formatsTemplate;
			}
		}

        public LanveRel.GridServices.Serialization.SerializableDictionary<string, string> CustomRangeCaptions
        {
            get
            {
                return customRangeCaptions;
            }
        }

		public Report Report
		{
			get
			{
				return report;
			}
		}
		/// <summary>
		/// This and the following modified-state properties hold no state of their own. They read
		/// and write the report matrix's tables, so changes made through them are seen by the
		/// matrix and by HasBackUpInfo.
		/// </summary>
		public Hashtable ModifiedRowHeaders
		{
			get
			{
				return report.Matrix.ModifiedRowHeaders;
			}			
			set
			{
				report.Matrix.ModifiedRowHeaders = value;
			}
		}
		public Hashtable ModifiedColumnHeaders
		{
			get
			{
				return report.Matrix.ModifiedColumnHeaders;
			}
			set
			{
				report.Matrix.ModifiedColumnHeaders = value;
			}
		}
		public ArrayList ModifiedFields
		{
			get
			{
				return report.Matrix.ModifiedFields;
			}
		}
		public MatrixRangeCollection ModifiedMemberRanges
		{
			get
			{
				return report.Matrix.ModifiedMemberRanges;
			}
		}
		public RangeFormatCollection MemberRangeFormats
		{
			get
			{
				return memberRangeFormats;
			}
		}
		
		public RangeFormatCollection ValueRangeFormats
		{
			get
			{
				return valueRangeFormats;
			}
		}
		
		public RangeFormatCollection FieldRangeFormats
		{
			get
			{
				return fieldRangeFormats;
			}
		}
		
		/// <summary>
		/// The collection is created on first access, so this getter never returns null.
		/// </summary>
		public RangeFormatCollection RangeFormats
		{
			get
			{
				if (rangeFormats == null)
				{
					rangeFormats = new RangeFormatCollection();
				}
				return rangeFormats;
			}
		}

		public RangeFormatCollection SpannedMemberRangeFormats
		{
			get
			{
				if(spannedMemberRangeFormats == null)
					spannedMemberRangeFormats = new RangeFormatCollection();
				return spannedMemberRangeFormats;
			}
		}
		public bool NewFormatApplied
		{
			set
			{
				newFormatApplied = value;
			}
			get
			{
				return newFormatApplied;
			}
		}
		public LayoutDirection DataBarsDirection
		{
			set
			{
				dataBarsDirection = value;
			}
			get
			{
				return dataBarsDirection;
			}
		}
		public int GlobalRowHeight
		{
			set
			{
				globalRowHeight = value;
			}
			get
			{
				return globalRowHeight;
			}
		}
		public int VerticalFieldsRowHeight
		{
			set
			{
				verticalFieldsRowHeight = value;
			}
			get
			{
				return verticalFieldsRowHeight;
			}
		}
		public int HorizontalFieldsRowHeight
		{
			set
			{
				horizontalFieldsRowHeight = value;
			}
			get
			{
				return horizontalFieldsRowHeight;
			}
		}
		public void OnRangeFormatRemovedFromAppearance(IRangeFormat format)
		{

		}

		/// <summary>
		/// True when the matrix holds any modified row or column header, member range or tuple
		/// size. It is also true when the backup's tuple-size table differs in count from the
		/// matrix's. Tables with the same count but different content do not count.
		/// </summary>
		public bool HasBackUpInfo
		{
			get 
			{
                return (this.report.Matrix.ModifiedRowHeaders.Count > 0 || this.report.Matrix.ModifiedColumnHeaders.Count > 0 ||
                    this.report.Matrix.ModifiedMemberRanges.Count > 0 ||
                    this.report.Matrix.ModifiedTupleSizes.Count > 0 ||
                    (backup != null && backup.ModifiedTupleSizes != null && backup.ModifiedTupleSizes.Count != report.Matrix.ModifiedTupleSizes.Count));
			}
		}
		/// <summary>
		/// This is the appearance (format) modification backup to be invoked before user modifications to a saved 
		/// appearance are begun.
		/// </summary>
		public void Backup()
		{
			backup.Backup();
		}
		/// <summary>
		/// This forces the restore of the data appearance backup, regardless of rank.
		/// </summary>
		public void RestoreAlways()
		{
			backup.RestoreAlways();
		}
		/// <summary>
		///	This calls a restore of the backup on the data appearance only if the
		/// rank of the backup is less than or equal to the current rank before the backup. 
		/// </summary>
		/// <param name="forced">If true, this invokes the RestoreAlways method to restore 
		/// the backup regardless of rank, else the rank must be less than to or equal to 
		/// the current rank of appearance in order to restore the backup.</param>
		public void Restore(bool forced)
		{
			backup.Restore(forced);
		}
		/// <summary>
		/// This calls a restore on the data appearance if the backup contains information,
		/// even if the rank of the backup is greater than the current appearance, since 
		/// Restore(true) is invoked.
		/// </summary>
		public void Restore()
		{
			backup.Restore();
		}
		/// <summary>
        /// Restores the modified member ranges from the backup.
		/// </summary>
		internal void RestoreModifiedMemberRanges()
		{
			backup.RestoreModifiedMemberRanges();
		}
		/// <summary>
		/// Copies only potential children, aggregation and visibility from the backup entry with
		/// the same key. The backup must hold that key, since a missing entry leaves backMRange
		/// null.
		/// </summary>
		internal void RestoreMemberRangeAppearance(MemberRange mRange)
		{
			MemberRange backMRange = backup.ModifiedMemberRanges[mRange.Key] as MemberRange;
            mRange.PotentialChildren = backMRange.PotentialChildren;
            mRange.IsAggregation = backMRange.IsAggregation;
            mRange.Visible = backMRange.Visible;
		}
		public void RefreshStylesWithNewTheme()
		{
		}
		/// <summary>
		/// Setting this changes the rank given to formats created afterwards; formats already
		/// stored keep their rank.
		/// </summary>
		public int CurrentRank
		{
			set
			{
				currentRank = value;
			}
			get
			{
				return currentRank;
			}
		}
		public int CurrentGeneration
		{
			set
			{
				currentGeneration = value;
			}
			get
			{
				return currentGeneration;
			}
		}
		/// <summary>
		/// Member ranges get the vertical or horizontal default according to their direction. A
		/// member range with any other direction, a level range or any other range type yields
		/// null.
		/// </summary>
		public IRangeFormat GetDefaultRangeFormat(IMatrixRange range)
		{
			if(range is MemberRange)
			{
				if(range.Direction == LayoutDirection.vertical)
				{
					return DefaultVerticalMemberRangeFormat;
				} // Eo vertical
				else if(range.Direction == LayoutDirection.horizontal)
				{
					return defaultHorizontalMemberRangeFormat;
				} // Eo horizontal
			} // Eo MemberRange
			else if(range is ValueRange)
			{
				return defaultValueRangeFormat;
			} // Eo ValueRange
			else if(range is FieldRange)
			{
				return defaultFieldRangeFormat;
			} // Eo FieldRange
			else if(range is LevelRange)
			{
			} // Eo LevelRange
			return null;
		}
		public Hashtable ModifiedTupleSizes
		{
			set
			{
				report.Matrix.ModifiedTupleSizes = value;
			}
			get
			{
				return report.Matrix.ModifiedTupleSizes;
			}
		}
		/// <summary>
		/// Maps the format's RangeTypes value to one of the default formats; any type not tested
		/// here yields null.
		/// </summary>
		public IRangeFormat GetDefaultRangeFormat(IRangeFormat format)
		{
			if(format.Type.Equals(RangeTypes.VerticalMembers))
			{
				return defaultVerticalMemberRangeFormat;
			} // Eo vertical
			else if(format.Type.Equals(RangeTypes.HorizontalMembers))
			{
				return defaultHorizontalMemberRangeFormat;
			} // Eo horizontal
			else if(format.Type.Equals(RangeTypes.Values))
			{
				return defaultValueRangeFormat;
			} // Eo values
			else if(format.Type.Equals(RangeTypes.Fields))
			{
				return defaultFieldRangeFormat;
			} // Eo Fields
			else if(format.Type.Equals(RangeTypes.Members))
			{
				return defaultMemberRangeFormat;
			} // Eo Fields
			else if(format.Type.Equals(RangeTypes.CalculatedMembers))
			{
				return defaultCalculatedMemberFormat;
			} // Eo Fields
			else if(format.Type.Equals(RangeTypes.Dimension))
			{
				return defaultMemberRangeFormat;
			} // Eo Fields
			return null;
		}
		/// <summary>
		/// Writes the merge of style1 and style2 into the existing style object rather than
		/// returning a new one. The style with the strictly higher rank becomes style_a, and on a
		/// tie style2 does. For each property, style_a's value is used when its modification flag
		/// is set, otherwise style_b's when its flag is set, otherwise style_a's. Example: rank1 2
		/// with only BackColor flagged and rank2 5 with only ForeColor flagged give style2's fore
		/// colour and style1's back colour.
		/// </summary>
		public void MergeIntoStyle(StyleSmall style, StyleSmall style1, StyleSmall style2, int rank1, int rank2)
		{
			StyleSmall resultingStyle  = new StyleSmall();
			string tempString = string.Empty;
			StyleSmall style_a = null;
			StyleSmall style_b = null;
			RangeFormatModification a_mod = RangeFormatModification.None;
            RangeFormatModification b_mod = RangeFormatModification.None;
            if (rank1 > rank2)
            {
				style_a = style1;
				a_mod = style1.Modifications;
				style_b = style2;
				b_mod = style2.Modifications;
            }
            else
			{
				style_a = style2;
				a_mod = style2.Modifications;
				style_b = style1;
				b_mod = style1.Modifications;
            }
			#region Default font size
			float tempSize = defaultMemberRangeFormat.Style.TextFont.Size;
			#endregion Default font size
			#region Assign the font name
			style.FontName = ((a_mod & RangeFormatModification.FontName) ==
						RangeFormatModification.FontName) ?
						style_a.TextFont.Name : ((b_mod &
						RangeFormatModification.FontName) ==
						RangeFormatModification.FontName) ?
						style_b.TextFont.Name : style_a.TextFont.Name;
			#endregion Assign the font name
			#region Assign the font size
			style.FontSize = ((a_mod & RangeFormatModification.FontSize) ==
						RangeFormatModification.FontSize) ?
						style_a.TextFont.Size : ((b_mod &
						RangeFormatModification.FontSize) ==
						RangeFormatModification.FontSize) ?
						style_b.TextFont.Size : style_a.TextFont.Size;
			#endregion Assign the font size
			#region Font strike thru, bold and underline
			// Bold, italic and underline come from style_a only when its matching Changed flag is
			// set. Otherwise they come from style_b, even if style_b never changed them.
			FontStyle fontStyle  = FontStyle.Regular;
			FontStyle fontStyleItalic = FontStyle.Regular, fontStyleUnderline=FontStyle.Regular;
			if(style_a.ChangedBold)
				fontStyle = style_a.TextFont.Bold?FontStyle.Bold:FontStyle.Regular;
			else
				fontStyle = style_b.TextFont.Bold?FontStyle.Bold:FontStyle.Regular;
			if(style_a.ChangedItalic)
				fontStyleItalic = style_a.TextFont.Italic?FontStyle.Italic:FontStyle.Regular;
			else
				fontStyleItalic = style_b.TextFont.Italic?FontStyle.Italic:FontStyle.Regular;
			if(style_a.ChangedUnderline)
				fontStyleUnderline = style_a.TextFont.Underline?FontStyle.Underline:FontStyle.Regular;
			else
				fontStyleUnderline = style_b.TextFont.Underline?FontStyle.Underline:FontStyle.Regular;
			#endregion Font strike thru, bold and underline
			#region Bold Italic Underline font 
			style.FontStyle = fontStyle | fontStyleItalic | fontStyleUnderline;
			#endregion Bold Italic Underline font
			#region Assign the foreground color
			style.ForeColor = ((a_mod &
						RangeFormatModification.ForeColor) ==
						RangeFormatModification.ForeColor) ?
						style_a.ForeColor : ((b_mod &
						RangeFormatModification.ForeColor) ==
						RangeFormatModification.ForeColor) ?
						style_b.ForeColor : style_a.ForeColor;
			#endregion Assign the font color
			#region Assign the baskground color
			style.BackColor = ((a_mod &
						RangeFormatModification.BackColor) ==
						RangeFormatModification.BackColor) ?
						style_a.BackColor : ((b_mod &
						RangeFormatModification.BackColor) ==
						RangeFormatModification.BackColor) ?
						style_b.BackColor : style_a.BackColor;
			#endregion Assign the font color
			#region Text Alignment
			style.TextAlignment = ((a_mod &
						RangeFormatModification.Alignment) ==
						RangeFormatModification.Alignment) ?
						style_a.TextAlignment : ((b_mod &
						RangeFormatModification.Alignment) ==
						RangeFormatModification.Alignment) ?
						style_b.TextAlignment : style_a.TextAlignment;
			#endregion Text Alignment
			#region Value Mask Type
			style.MaskCategory = ((a_mod &
						RangeFormatModification.Mask) ==
						RangeFormatModification.Mask) ?
						style_a.MaskCategory : ((b_mod &
						RangeFormatModification.Mask) ==
						RangeFormatModification.Mask) ?
						style_b.MaskCategory : style_a.MaskCategory;
			#endregion Value Mask Type
			#region Borders
			// A clone of the borders is copied only when style_a has the Borders flag. style_b's
			// borders are never taken, and without the flag the target keeps the border it already
			// had.
			if(((a_mod & RangeFormatModification.Borders) ==
				RangeFormatModification.Borders))
			{
				style.Border = style_a.Border.Clone() as IAdvancedBorder ;
			} 
			#endregion Borders
			#region Data Bars Show
			// Data bars and grouping are switched on when either input has them on; neither rank
			// decides.
			style.ShowDataBars = style_a.ShowDataBars || style_b.ShowDataBars;
			#endregion Data Bars Show
			#region Grouped
			style.Grouped = style_a.Grouped || style_b.Grouped;
			#endregion Grouped
			// Both flag sets are added to the flags the target already had, and the result is
			// stamped with currentRank rather than with either input rank.
			style.Modifications |= a_mod;
			style.Modifications |= b_mod;
			style.Rank = currentRank;
		}
		public IRangeFormat MergeFormats(IRangeFormat format1, IRangeFormat format2)
		{
			return MergeFormats(format1, format2, Point.Empty);
		}
		public IRangeFormat MergeFormats(IRangeFormat format1, IRangeFormat format2, Point position)
		{
			// The higher ranked format takes precedence over the lower ranked one

			if(format1==null)
				return format2;
			if(format2==null)
				return format1;

			// format1 is chosen only when its rank is strictly greater, so ties go to format2.
			// format_b is then the other format, or the same object when both arguments are the
			// same format.
			IRangeFormat format_a = format1.Rank>format2.Rank?format1:format2;
            IRangeFormat format_b = format_a == format2 ? format1 : format2;


			IRangeFormat finalFormat = null;
            Color forecolor = Color.Empty;
			Color backColor  = Color.Empty;
			string fontName=string.Empty;
			ContentAlignment alignment = format_a.Style.TextAlignment;
			float fontSize = defaultMemberRangeFormat.Style.TextFont.Size;
			FontStyle fontStyle = FontStyle.Regular;
			IValueMask valueMask = null;
			IAdvancedBorder borders = null;
            RangeFormatModification rfModification_a = format_a.Modifications;
            RangeFormatModification rfModification_b = format_b.Modifications;
            
            #region Font Name
            // Each property below follows the same rule: format_a's value if it flagged that
            // property, else format_b's if it did, else format_a's. Example: format_a of rank 7
            // with only BackColor flagged and format_b of rank 3 with FontName flagged yield
            // format_a's back colour, format_b's font name and format_a's fore colour.
            fontName = ((rfModification_a & RangeFormatModification.FontName) ==
                        RangeFormatModification.FontName) ?
                        format_a.Style.TextFont.Name : ((rfModification_b &
                        RangeFormatModification.FontName) ==
                        RangeFormatModification.FontName) ?
                        format_b.Style.TextFont.Name : format_a.Style.TextFont.Name;
            #endregion Font Name
            #region Font Size
            fontSize = ((rfModification_a & RangeFormatModification.FontSize) ==
                        RangeFormatModification.FontSize) ?
                        format_a.Style.TextFont.Size : ((rfModification_b &
                        RangeFormatModification.FontSize) ==
                        RangeFormatModification.FontSize) ?
                        format_b.Style.TextFont.Size : format_a.Style.TextFont.Size;
            #endregion Font Size
            #region Font strike thru, bold and underline
            // Font style uses format_a's Changed markers instead of the modification flags.
            // Attributes format_a did not change are read from format_b.
            FontStyle fontStyleBold = FontStyle.Regular;
            FontStyle fontStyleItalic = FontStyle.Regular, fontStyleUnderline = FontStyle.Regular;
            if (format_a.Style.ChangedBold)
                fontStyleBold = format_a.Style.TextFont.Bold ? FontStyle.Bold : FontStyle.Regular;
            else
                fontStyleBold = format_b.Style.TextFont.Bold ? FontStyle.Bold : FontStyle.Regular;
            if (format_a.Style.ChangedItalic)
                fontStyleItalic = format_a.Style.TextFont.Italic ? FontStyle.Italic : FontStyle.Regular;
            else
                fontStyleItalic = format_b.Style.TextFont.Italic ? FontStyle.Italic : FontStyle.Regular;
            if (format_a.Style.ChangedUnderline)
                fontStyleUnderline = format_a.Style.TextFont.Underline ? FontStyle.Underline : FontStyle.Regular;
            else
                fontStyleUnderline = format_b.Style.TextFont.Underline ? FontStyle.Underline : FontStyle.Regular;
            fontStyle = fontStyleBold | fontStyleItalic | fontStyleUnderline;
            #endregion Font strike thru, bold and underline
            #region Fore Color
            forecolor = ((rfModification_a & RangeFormatModification.ForeColor) ==
                        RangeFormatModification.ForeColor) ?
                        format_a.Style.ForeColor : ((rfModification_b &
                        RangeFormatModification.ForeColor) ==
                        RangeFormatModification.ForeColor) ?
                        format_b.Style.ForeColor : format_a.Style.ForeColor;
            #endregion Fore Color
            #region Back Color
            backColor = ((rfModification_a & RangeFormatModification.BackColor) ==
                        RangeFormatModification.BackColor) ?
                        format_a.Style.BackColor : ((rfModification_b &
                        RangeFormatModification.BackColor) ==
                        RangeFormatModification.BackColor) ?
                        format_b.Style.BackColor : format_a.Style.BackColor;
            #endregion Fore Color
            #region Text Alignment
            alignment = ((rfModification_a & RangeFormatModification.Alignment) ==
                        RangeFormatModification.Alignment) ?
                        format_a.Style.TextAlignment : ((rfModification_b &
                        RangeFormatModification.Alignment) ==
                        RangeFormatModification.Alignment) ?
                        format_b.Style.TextAlignment : format_a.Style.TextAlignment;
            #endregion Text Alignment
            #region Value Mask
            valueMask = ((rfModification_a & RangeFormatModification.Mask) ==
                        RangeFormatModification.Mask) ?
                        format_a.Style.Mask : ((rfModification_b &
                        RangeFormatModification.Mask) ==
                        RangeFormatModification.Mask) ?
                        format_b.Style.Mask : format_a.Style.Mask;
            #endregion Value Mask
			#region Format creation
			// A new Style keyed like format_a is built, so neither input's style is modified. Bar
			// style, bar type, bar colour and Grouped come from format_a alone.
			Style style = new Style(format_a.Style.Key);
			style.TextFont = new Font(fontName, fontSize, fontStyle);
			style.BackColor = backColor;
			style.ForeColor = forecolor;
			style.Mask = valueMask;
			style.BarStyle = format_a.Style.BarStyle;
			style.BarType = format_a.Style.BarType;
			style.DataBarColor = format_a.Style.DataBarColor;
			// Data bars are shown if any of the merged formats shows data bars.
			style.ShowDataBars = format_a.Style.ShowDataBars || format_b.Style.ShowDataBars;
            // Indicators and values, like data bars, are shown when either input shows them.
            style.ShowIndicators = format_a.Style.ShowIndicators || format_b.Style.ShowIndicators;
            style.ShowValues = format_a.Style.ShowValues || format_b.Style.ShowValues;
            style.Grouped = format_a.Style.Grouped;

			// A spanned input on either side makes the result spanned, even when the spanned one
			// has the lower rank. The result's selection mode combines the modes of both inputs.
			if(format1 is SpannedMemberRangeFormat || format2 is SpannedMemberRangeFormat)
			{
				finalFormat = new SpannedMemberRangeFormat(format_a.Key, style, format_a.Type);
				(finalFormat as SpannedMemberRangeFormat).AppliedRangeSelectionMode |= format_a.AppliedRangeSelectionMode;
				(finalFormat as SpannedMemberRangeFormat).AppliedRangeSelectionMode |= format_b.AppliedRangeSelectionMode;
			} // Eo SpannedMemberRange
			else if(format_a is ISmartRangeFormat)
			{
				// This is needed to preserve the outline rectangle otherwise the value of
				// the outline rectangle is lost after filtering out rows/clms.
				finalFormat = format_a.Clone() as IRangeFormat;
				finalFormat.Style = style;
			}
			else
				finalFormat = RangeFormat.CreateFormat(format_a.Key, format_a.Start, format_a.End, style, format_a.Type);
			finalFormat.Style.TextAlignment = alignment;
			// The result carries the union of both inputs' modification flags, so a later merge
			// treats every property that either input set as set.
			finalFormat.Modifications |= (RangeFormatModification) (format_b.Modifications | format_a.Modifications);
			#endregion Format creation
			#region Format Borders
			if(borders==null)
			{
				borders = new AdvancedBorder();
			}
			if(borders==null)
			{
				borders = new AdvancedBorder();
			}
			// The merged format always gets a fresh border. Its colour, width and dash style come
			// from format_a if it flagged Borders, else from format_b if it did; otherwise the
			// fresh border keeps its own defaults. Per-edge settings are not copied here; the
			// resolvers recompute them through GetFormatBorderForRange.
			if(((format_a.Modifications & RangeFormatModification.Borders)==
				RangeFormatModification.Borders))
			{
				borders.Color = format_a.Style.Border.Color;
				borders.Width = format_a.Style.Border.Width;
                borders.DashStyle = format_a.Style.Border.DashStyle;
			}
            else if (((format_b.Modifications & RangeFormatModification.Borders) ==
                RangeFormatModification.Borders))
            {
                borders.Color = format_b.Style.Border.Color;
                borders.Width = format_b.Style.Border.Width;
                borders.DashStyle = format_b.Style.Border.DashStyle;
            }
			finalFormat.Style.Border = borders;
			#endregion Format Borders

            // The result keeps format_a's rank, which is the higher of the two, so merging a chain
            // of formats keeps the highest rank seen.
            finalFormat.Rank = format_a.Rank;

            // The participating ranges of the higher-ranked format are kept when it has any;
            // otherwise those of the other format are used.
            if (format_a.ParticipatingRanges != null && format_a.ParticipatingRanges.Count > 0)
            {
                finalFormat.ParticipatingRanges = format_a.ParticipatingRanges;
            }
            else if (format_b.ParticipatingRanges != null && format_b.ParticipatingRanges.Count > 0)
            {
                finalFormat.ParticipatingRanges = format_b.ParticipatingRanges;
            }
			return finalFormat;

		} // Eo method MergeFormats
		public ArrayList GetFormatForRange(IMatrixRange range, RangeFormatModification modification)
		{
			return GetFormatForRange(range, RangeFormatModificationCache.GetInstance().ConvertToString(modification));
		}
		/// <summary>
		/// For member, field, dimension and value ranges the first entry of the returned list is
		/// the stored format or the matching default. Member ranges may add a value format and a
		/// spanned-member format after it, depending on their selection mode. Level ranges and
		/// other types get an empty list.
		/// </summary>
		public ArrayList GetFormatForRange(IMatrixRange range, string modification)
		{
			ArrayList rFormats = new ArrayList(2);
			IRangeFormat memberFormat = null;
			IRangeFormat spannedMemberFormat  = null;
			if(range is MemberRange)
			{
				// The member's own format is always looked up under the Any suffix, whatever
				// modification was asked for. The modification argument only affects the value and
				// spanned-member keys below.
				string key = range.Key+RangeFormatModificationCache.Instance.Any;
				IRangeFormat format = null;
				if(memberRangeFormats.ContainsKey(key))
				{
					format = memberRangeFormats[key] as IRangeFormat;
				}
				if((memberFormat!=null && format.Rank>memberFormat.Rank) || memberFormat==null)
				{
					memberFormat = format;
				}
				// With no stored format, calculated members get the calculated default in both
				// directions. Other members get the vertical or horizontal default, and a member
				// with neither direction gets the plain member default.
				if(memberFormat==null)
				{
                    if ((range as MemberRange).Member is CalculatedMember)
                    {
                        memberFormat = (range.Direction == LayoutDirection.vertical) ? defaultCalculatedMemberFormat :
                            (range.Direction == LayoutDirection.horizontal) ?
                            defaultCalculatedMemberFormat : defaultMemberRangeFormat;
                    }
                    else
                    {
                        memberFormat = (range.Direction == LayoutDirection.vertical) ? defaultVerticalMemberRangeFormat :
                            (range.Direction == LayoutDirection.horizontal) ?
                            defaultHorizontalMemberRangeFormat : defaultMemberRangeFormat;
                    }
				} // Eo Null memberFormat
				 
                rFormats.Add(memberFormat);// return the default!

				// These four selection modes include spanned values, so the value format stored
				// under "value", the range key and the modification is appended. When no such
				// format is stored, the default value format is appended instead.
				if(range.SelectionMode.Equals(RangeSelectionMode.MembersAndSpannedValues) ||
					range.SelectionMode.Equals(RangeSelectionMode.MembersSpannedMembersAndValues) ||
					range.SelectionMode.Equals(RangeSelectionMode.SpannedMembersSpannedValues) ||
					range.SelectionMode.Equals(RangeSelectionMode.SpannedValuesOnly))
				{
					key = "value" + range.Key + modification;
					if(valueRangeFormats.ContainsKey(key))
					{
						spannedMemberFormat= valueRangeFormats[key] as IRangeFormat;
						rFormats.Add(spannedMemberFormat);
					} // Eo Contained
					else
					{
                        // outOfRangeFormat is the shared default object itself. When a pivot
                        // template has a values format, a clone of that format's style replaces
                        // the default's style, and it stays on the default for later lookups.
                        object outOfRangeFormat = defaultValueRangeFormat;
                        if (this.formatsTemplate is PivotAppearanceFormatsTemplate&&(this.formatsTemplate as PivotAppearanceFormatsTemplate).ValuesFormat != null)
                        {
                            (outOfRangeFormat as IRangeFormat).Style = (this.formatsTemplate as PivotAppearanceFormatsTemplate).ValuesFormat.Style.Clone() as Style;
                        }
                        rFormats.Add(outOfRangeFormat);
					} // Eo NonContained
				} // Eo Spanning Values
				// These four modes include spanned members, so the spanned-member format under the
				// range key plus the modification is appended, or the spanned default when none is
				// stored. A mode that appears in both groups ends with three list entries.
				if(range.SelectionMode.Equals(RangeSelectionMode.MembersAndSpannedMember) ||
					range.SelectionMode.Equals(RangeSelectionMode.MembersSpannedMembersAndValues) ||
					range.SelectionMode.Equals(RangeSelectionMode.SpannedMembersOnly) ||
					range.SelectionMode.Equals(RangeSelectionMode.SpannedMembersSpannedValues))
				{
					key = range.Key + modification;
					IRangeFormat outOfRangeFormat = null;
					if(spannedMemberRangeFormats.ContainsKey(key))
					{
						outOfRangeFormat= spannedMemberRangeFormats[key] as IRangeFormat;
						rFormats.Add(outOfRangeFormat);
					} // Eo Contained
					else
					{
						rFormats.Add(defaultSpannedMemberRangeFormat);
					} // Eo NonContained
				} // Eo Spanning Values Member

			} // Eo MemberRange
			else if (range is FieldRange)
			{
				//--- Check for Formatting of Specific Field Ranges
				string key = FieldRangeFormat.KeyPrefix+range.Key+RangeFormatModificationCache.Instance.Any;
				// Field lookups always use the Any suffix after the field key prefix and ignore
				// the modification argument.
				if(fieldRangeFormats.ContainsKey(key))
				{
					rFormats.Add(fieldRangeFormats[key]);
					return rFormats;
				}
				else
				{
					rFormats.Add(defaultFieldRangeFormat);
					return rFormats;
				}
			}
			else if (range is DimensionRange)
			{
				//--- Check for Specific Formatting of Dimension Ranges
				string key  = range.Key+modification;
				// Dimension lookups use the bare range key plus the modification suffix, with no
				// prefix.
				if(dimensionRangeFormats.ContainsKey(key))
				{
					rFormats.Add(dimensionRangeFormats[key]);
					return rFormats;
				}
				else
				{
					rFormats.Add(defaultDimensionRangeFormat);
					return rFormats;
				}
			}
			else if (range is LevelRange)
			{
			}
			else if (range is ValueRange)
			{
				//---- Search for Any (modification) overriden Appearance
				string key  = range.Key+modification;
				// A null range key skips the lookup and returns the default value format.
				if(range.Key!=null && valueRangeFormats.ContainsKey(key))
				{
					rFormats.Add(valueRangeFormats[key]);
					return rFormats;
				}
				else
				{
					rFormats.Add(defaultValueRangeFormat);
					return rFormats;
				}
			}
			return rFormats;
		}
		/// <summary>
		/// Tries the nine modifications in the listed order and returns the first entry of the
		/// first non-empty list. The string overload always adds one entry for member, field,
		/// dimension and value ranges, so for those the first attempt, Alignment, already decides.
		/// Level and other ranges go through all nine attempts and return null.
		/// </summary>
		public IRangeFormat GetFirstFormatForRange(IMatrixRange range)
		{
			RangeFormatModification[] modifications = new RangeFormatModification[]{RangeFormatModification.Alignment,
																						RangeFormatModification.BackColor,
																						RangeFormatModification.Borders,
																						RangeFormatModification.FontName,
																						RangeFormatModification.FontSize,
																						RangeFormatModification.FontStyle,
																						RangeFormatModification.ForeColor,
																						RangeFormatModification.Mask,
																						RangeFormatModification.Any};
			ArrayList formats = null;
			for(int i=0; i<modifications.Length; i++)
			{
				formats  = GetFormatForRange(range, modifications[i].ToString());
				if(!(formats==null) & formats.Count>0)
				{
					return formats[0] as IRangeFormat;					
				}
			}
			return null;
		}
		/// <summary>
		/// Decides which edges of a cell rectangle lie on a format's border rectangle. An empty
		/// border rectangle gives None, and a border with the All edge gives All at once. Otherwise
		/// each side is included when both rectangles share that coordinate and the border has that
		/// side or Outline, or when its default edge type is All. Example: border rectangle
		/// (0,0,100,20), cell (0,0,50,20) and an Outline border give Outline, Left, Top and Bottom,
		/// but not Right, since 100 differs from 50.
		/// </summary>
		public BorderEdgeType IntersectBorderRectangleWithPosition(Rectangle borderRectangle, Rectangle memberRectangle, IAdvancedBorder border)
		{
            BorderEdgeType borderType = BorderEdgeType.None;
			if(borderRectangle.Equals(Rectangle.Empty))
			{
				return BorderEdgeType.None;
			} // Eo Empty
			if(border.ContainsEdge(BorderEdgeType.All))
			{
				return BorderEdgeType.All;
			} // Eo Empty
			if(border.ContainsEdge(BorderEdgeType.Outline))
			{
				if(borderType == BorderEdgeType.None )
				{
					borderType = BorderEdgeType.Outline;
				}
				else
				{
					borderType = (BorderEdgeType.Outline | borderType);
				}
			}
			if((borderRectangle.Left==memberRectangle.Left && (border.ContainsEdge(BorderEdgeType.Left) || border.ContainsEdge(BorderEdgeType.Outline)))
                || (border.DefaultBorderEdge.Type == BorderEdgeType.All))
			{
				if(borderType == BorderEdgeType.None )
				{
					borderType = BorderEdgeType.Left;
				}
				else
				{
					borderType = (BorderEdgeType.Left | borderType);
				}
			} // Eo Rect Left
			if((borderRectangle.Top==memberRectangle.Top && (border.ContainsEdge(BorderEdgeType.Top) || border.ContainsEdge(BorderEdgeType.Outline)))
                || (border.DefaultBorderEdge.Type == BorderEdgeType.All))
			{
				if(borderType == BorderEdgeType.None )
				{
					borderType = BorderEdgeType.Top;
				}
				else
				{
					borderType = (BorderEdgeType.Top | borderType);
				}
			} // Eo Top
			if((borderRectangle.Right==memberRectangle.Right && (border.ContainsEdge(BorderEdgeType.Right) || border.ContainsEdge(BorderEdgeType.Outline)))
                || (border.DefaultBorderEdge.Type == BorderEdgeType.All))
			{
				if(borderType == BorderEdgeType.None )
				{
					borderType = BorderEdgeType.Right;
				}
				else
				{
					borderType = (BorderEdgeType.Right | borderType);
				}
			}// Eo Rect Right
			if(borderRectangle.Bottom==memberRectangle.Bottom && (border.ContainsEdge(BorderEdgeType.Bottom) || border.ContainsEdge(BorderEdgeType.Outline))
                || (border.DefaultBorderEdge.Type == BorderEdgeType.All))
			{
				if(borderType == BorderEdgeType.None )
				{
					borderType = BorderEdgeType.Bottom;
				}
				else
				{
					borderType = (BorderEdgeType.Bottom | borderType);
				}
			}// Eo Rect Bottom
			return borderType;
		}

		/// <summary>
		/// Other range types, including dimension and level ranges, return null. The value path
		/// always passes Any as the modification.
		/// </summary>
		public IRangeFormat GetFormatForRange(IMatrixRange range, Point position)
		{
			// The tests compare the range with range types, and each type takes its own
			// branch.
			if(range is MemberRange)
			{
				return GetFormatForMemberRange(range as MemberRange, position);
			} // Eo Member Range
			else if(range is FieldRange)
			{
				return GetFormatForFieldRange(range as FieldRange, position);
			} // Eo FieldRangeFormat
			else if(range is ValueRange)
			{
				return GetFormatForValueRange(range as ValueRange, position, RangeFormatModification.Any);
			} // Eo ValueRange
			return null;
		}
		/// <summary>
		/// Resolves a value cell from its position alone. With no range, the border step measures
		/// the cell as a 1×1 rectangle at the position. The neighbour step then returns the merged
		/// format if it is a value format, and otherwise the default value format.
		/// </summary>
		public IRangeFormat GetFormatForValueRange(Point position)
		{
			return GetFormatForValueRange(null, position, RangeFormatModification.Any);
		}
		/// <summary>
		/// Builds the ten lookup keys for field, dimension-field and member ranges: one per
		/// modification suffix, in the order alignment, back colour, borders, border colour, font
		/// name, font size, font style, fore colour, mask and Any. Field keys carry
		/// FieldRangeFormat.KeyPrefix, dimension-field keys carry DimensionRangeFormat.KeyPrefix,
		/// and member keys have no prefix. Any other range gets ten null entries.
		/// </summary>
		protected string[] GetFormattingKeys(IMatrixRange range)
		{
			//--- Check for Formatting of Specific Member Ranges
			string[] keys  = new string[10];
			if(range is FieldRange)
			{
				string key_prefix = FieldRangeFormat.KeyPrefix+range.Key;
				keys[0] = key_prefix+RangeFormatModificationCache.Instance.Alignment;
				keys[1] = key_prefix+RangeFormatModificationCache.Instance.BackColor;
				keys[2] = key_prefix+RangeFormatModificationCache.Instance.Borders;
				keys[3] = key_prefix+RangeFormatModificationCache.Instance.BorderColor;
				keys[4] = key_prefix+RangeFormatModificationCache.Instance.FontName;
				keys[5] = key_prefix+RangeFormatModificationCache.Instance.FontSize;
				keys[6] = key_prefix+RangeFormatModificationCache.Instance.FontStyle;
				keys[7] = key_prefix+RangeFormatModificationCache.Instance.ForeColor;
				keys[8] = key_prefix+RangeFormatModificationCache.Instance.Mask;
				keys[9] = key_prefix+RangeFormatModificationCache.Instance.Any;
			}
            else if (range is DimensionFieldRange)
            {
                string key_prefix = DimensionRangeFormat.KeyPrefix + range.Key;
                keys[0] = key_prefix + RangeFormatModificationCache.Instance.Alignment;
                keys[1] = key_prefix + RangeFormatModificationCache.Instance.BackColor;
                keys[2] = key_prefix + RangeFormatModificationCache.Instance.Borders;
                keys[3] = key_prefix + RangeFormatModificationCache.Instance.BorderColor;
                keys[4] = key_prefix + RangeFormatModificationCache.Instance.FontName;
                keys[5] = key_prefix + RangeFormatModificationCache.Instance.FontSize;
                keys[6] = key_prefix + RangeFormatModificationCache.Instance.FontStyle;
                keys[7] = key_prefix + RangeFormatModificationCache.Instance.ForeColor;
                keys[8] = key_prefix + RangeFormatModificationCache.Instance.Mask;
                keys[9] = key_prefix + RangeFormatModificationCache.Instance.Any;
            }
			else if(range is MemberRange)
			{
				keys[0] = range.Key+RangeFormatModificationCache.Instance.Alignment;
				keys[1] = range.Key+RangeFormatModificationCache.Instance.BackColor;
				keys[2] = range.Key+RangeFormatModificationCache.Instance.Borders;
				keys[3] = range.Key+RangeFormatModificationCache.Instance.BorderColor;
				keys[4] = range.Key+RangeFormatModificationCache.Instance.FontName;
				keys[5] = range.Key+RangeFormatModificationCache.Instance.FontSize;
				keys[6] = range.Key+RangeFormatModificationCache.Instance.FontStyle;
				keys[7] = range.Key+RangeFormatModificationCache.Instance.ForeColor;
				keys[8] = range.Key+RangeFormatModificationCache.Instance.Mask;
				keys[9] = range.Key+RangeFormatModificationCache.Instance.Any;
			}
			return keys;
		}
        public void ApplyCellFormat(IMatrixRange range, Point  position)
        {
        }

        /// <summary>
        /// Resolves a field cell's format, stores a copy of its style in the cell at the position,
        /// and returns the format. The candidates are the header template format, when it accepts
        /// this cell, and at most one stored field format. The default field format is used only
        /// when neither applies.
        /// </summary>
        public IRangeFormat GetFormatForFieldRange(FieldRange fRange, Point position)
        {
            // Either panel may be null. GetFormatBorderForRange reads them only for spanned and
            // value formats, so the field path does not depend on them.
            PanelRange vPanelRange = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            PanelRange hPanelRange = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);

            BinaryPriorityQueue queue = new BinaryPriorityQueue();

            IRangeFormat dFormat = null;
            IRangeFormat fFormat = null;
            IAdvancedBorder borders = null;
            IRangeFormat memberFormat = null;

            #region CustomRangeCaptions

            string rangeCaption = string.Empty;
            // A custom caption for the range key overwrites the range's Value on every call,
            // before any format is chosen.
            if (this.customRangeCaptions.TryGetValue(fRange.Key,out rangeCaption))
            {
                fRange.Value = rangeCaption;
            }
            
            #endregion

            // The header template takes part only when its Evaluate accepts this field range at
            // this position.
            if (formatsTemplate.HeaderFormat != null)
            {
                if (formatsTemplate.HeaderFormat.Evaluate(fRange, position))
                {
                    queue.Push(formatsTemplate.HeaderFormat);
                }
            } // Eo if(template!=null


            string[] formattingKeys = GetFormattingKeys(fRange);

            // Keys are scanned from the last one, Any, backward, and the loop stops at the first
            // hit. A stored Any format therefore hides any per-modification field format for the
            // same field.
            for (int i = formattingKeys.Length - 1; i >= 0; i--)
            {
                if (this.fieldRangeFormats.ContainsKey(formattingKeys[i]))
                {
                    fFormat = this.fieldRangeFormats[formattingKeys[i]] as IRangeFormat;
                    queue.Push(fFormat);
                    // The stored format is remembered as the fallback passed to
                    // UpdateAdjacentCellFormatBorders. It stays null when only the template
                    // matched.
                    memberFormat = fFormat;
                    fFormat = null;
                    break;
                }
            }
            
            // The default is queued only when nothing else is, so a matching header template
            // replaces it rather than merging with it.
            if (queue.Count == 0)
            {
                queue.Push(defaultFieldRangeFormat);
                memberFormat = defaultFieldRangeFormat;
            }

            // The first popped format is cloned, and each later one is merged into the running
            // result. The border computed so far replaces the fresh border that MergeFormats
            // creates. A format that flags Borders recomputes the border from its own outline
            // against this cell.
            while (queue.Count > 0)
            {
                dFormat = queue.Pop() as IRangeFormat;
                IAdvancedBorder temp = dFormat.Style.Border;
                if (fFormat == null)
                {
                    fFormat = dFormat.Clone() as IRangeFormat;
                    borders = dFormat.Style.Border;
                }
                else
                {
                    fFormat = this.MergeFormats(fFormat, dFormat, position);
                    if (borders != null)
                    {
                        fFormat.Style.Border = borders;
                    }
                }

                //Compute borders for this range
                //if it has the FormattingBorders flag set then
                //apply borders

                if (((dFormat.Modifications & (RangeFormatModification.Borders)) ==
                    RangeFormatModification.Borders))
                {
                    borders = GetFormatBorderForRange(dFormat, fFormat, fRange, position, null, vPanelRange, hPanelRange);
                    fFormat.Style.Border = borders;
                }
            } // Eo while

            // Field cells are indexed by row for vertical ranges and by column otherwise. The cell
            // receives a clone of the style together with the current generation.
            int index = (fRange.Direction.Equals(LayoutDirection.vertical)) ? position.Y : position.X;
            IFormattedCell cell = fRange.Cells[index] as IFormattedCell;
		    cell.Generation = report.Appearance.CurrentGeneration;
            cell.Style = fFormat.Style.Clone() as Style;
            // The neighbour step may change the cell's edges. When it returns a different format
            // object, that format's style, not a clone, is written to the cell.
            IRangeFormat temp2 = UpdateAdjacentCellFormatBorders(position, fFormat, memberFormat, fRange);
            if (fFormat != temp2)
            {
                fFormat = temp2;
                cell.Generation = report.Appearance.CurrentGeneration;
                cell.Style = temp2.Style;
            }
            return fFormat;
        }

        /// <summary>
        /// Drains the queue into one value format. An empty queue yields a clone of the default
        /// value format. The first popped format is cloned with its border cleared, and each later
        /// format is merged in, with borders accumulated by GetFormatBorderForRange. The result
        /// then goes through the neighbour step, with the default value format as the fallback.
        /// </summary>
        public IRangeFormat GenerateFormatForQueue(BinaryPriorityQueue pQueue, Point position,
            MemberRange[] vTuple, MemberRange[] hTuple, Dictionary<string, MemberRange> tuplesByFormatPriority, IMatrixRange range)
        {
            IRangeFormat valueFormat = null;
            IRangeFormat dFormat = null;
            Rectangle borderRect = Rectangle.Empty;
            Rectangle tempRect = Rectangle.Empty;
            PanelRange vPanelRange = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            PanelRange hPanelRange = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            Rectangle cellRectangle = Rectangle.Empty;

            IAdvancedBorder borders = null;
            valueFormat = null;
            if (pQueue.Count == 0)
            {
                valueFormat = this.defaultValueRangeFormat.Clone() as IRangeFormat;
            }

            while (pQueue.Count > 0)
            {
                dFormat = pQueue.Pop() as IRangeFormat;
                IAdvancedBorder temp = dFormat.Style.Border;
                if (valueFormat == null)
                {
                    valueFormat = dFormat.Clone() as IRangeFormat;
                    valueFormat.Style.Border = null;
                }
                else
                {
                    valueFormat = MergeFormats(valueFormat, dFormat, position);
                    if (borders != null)
                    {
                        valueFormat.Style.Border = borders;
                    }
                }

                if (((dFormat.Modifications & (RangeFormatModification.Borders)) ==
                    RangeFormatModification.Borders))
                {
                    borders = GetFormatBorderForRange(dFormat, valueFormat, range, position, tuplesByFormatPriority, vPanelRange, hPanelRange);
                    if(borders!=null)
                        valueFormat.Style.Border = borders;
                }
            } //while dqueue

            if (borders != null)
            {
                valueFormat.Style.Border = borders;
            }

            valueFormat = UpdateAdjacentCellFormatBorders(position, valueFormat, this.defaultValueRangeFormat, range);

            return valueFormat;
        }

        /// <summary>
        /// Resolves a value cell's format from the row header at position.Y and the column header
        /// at position.X. The queue receives the template's runtime formats and the stored value
        /// formats of each member of the row and column tuples. tuplesByFormatPriority records
        /// which tuple member each stored format came from, for the border step. Any exception is
        /// reported, and the default value format is returned.
        /// </summary>
        public IRangeFormat GetFormatForValueRange(ValueRange vRange, Point position, RangeFormatModification modification)
        {
        #region TRY BLOCK
            try
            {
                BinaryPriorityQueue pQueue;
                bool applyVFormat = false;
                bool applyHFormat = false;
                PanelRange vPanelRange = null;
                PanelRange hPanelRange = null;

                Header rowHeader = null;
                Header columnHeader = null;
                Dictionary<string, MemberRange> tuplesByFormatPriority = null;
				IRangeFormat valueFormat = null;
               
                IList<ISmartRangeFormat> runtimeFormats = null;
                MemberRange[] vTuple = null;
                MemberRange[] hTuple = null;

                string tempFormatKey = string.Empty;

                rowHeader = report.Matrix.RowHeaders[position.Y];
                columnHeader = report.Matrix.ColumnHeaders[position.X];

                // Missing headers on both axes yield null. Headers that carry no tuples yield the
                // default value format instead.
                if (rowHeader == null && columnHeader == null)
                {
                    return null;
                } // Eo  if(rowHeader==null &&

                vTuple = rowHeader != null ? rowHeader.RangeTuple : null;
                hTuple = columnHeader != null ? columnHeader.RangeTuple : null;
                    

                if (vTuple == null && hTuple == null)
                {
                return defaultValueRangeFormat;
                }

                valueFormat = null;
                pQueue = new BinaryPriorityQueue();

                vPanelRange = this.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
                hPanelRange = this.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);


                tuplesByFormatPriority = null;

                // A missing panel on an axis stops that axis's tuple members from contributing
                // stored value formats.
                if (vPanelRange != null)
                {
                    applyVFormat = true;
                }
            
                if (hPanelRange != null)
                {
                    applyHFormat = true;
                }
            
                    // Template formats are queued first, for every position, even when no stored
                    // value formats exist.
                    runtimeFormats = this.formatsTemplate.EvaluateFormats(vRange, position);
                    if (runtimeFormats.Count > 0)
                    {
                        for (int i = 0; i < runtimeFormats.Count; i++)
                        {
                            pQueue.Push(runtimeFormats[i]);
                        } //for ireaunr
                    }

                    if (vTuple != null)
                    {
                        // Stored formats from the row tuple are considered only when a vertical
                        // panel exists, some value formats are stored, and a column tuple is
                        // present too.
                        if (applyVFormat && this.valueRangeFormats.Count > 0 && (hTuple != null))
                        {
                            bool addHFormat = false;
                            if (((modification & (RangeFormatModification.FontSize)) ==
                                RangeFormatModification.FontSize))
                            {
                                addHFormat = true;
                            }

                            string[] keys1 = new string[10];
                            if (tuplesByFormatPriority == null)
                            {
                                tuplesByFormatPriority = new Dictionary<string, MemberRange>((hTuple != null) ? hTuple.Length : vTuple != null ? vTuple.Length : 0);
                            }

                            for (int i = 0; i < vTuple.Length; i++)
                            {
                                addHFormat = false;
                                if (addHFormat)
                                {
                                    tempFormatKey = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.FontSize;
                                    valueFormat = this.valueRangeFormats[tempFormatKey];
                                    if (valueFormat != null)
                                    {
                                        pQueue.Push(valueFormat);
                                        tuplesByFormatPriority.Add(valueFormat.Key, vTuple[i]);
                                    }
                                }
                                else
                                {
                                    keys1[0] = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.Alignment;
                                    keys1[1] = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.BackColor;
                                    keys1[2] = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.Borders;
                                    keys1[3] = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.BorderColor;
                                    keys1[4] = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.FontName;
                                    keys1[5] = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.FontSize;
                                    keys1[6] = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.FontStyle;
                                    keys1[7] = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.ForeColor;
                                    keys1[8] = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.Mask;
                                    keys1[9] = "value" + vTuple[i].Key + RangeFormatModificationCache.Instance.Any;
                                    // Each row-tuple member contributes up to ten formats, one per
                                    // modification suffix under the "value" prefix. A missing key
                                    // is treated as a null result and skipped.
                                    for (int j = 0; j < keys1.Length; j++)
                                    {
                                        valueFormat = this.valueRangeFormats[keys1[j]];
                                        if (valueFormat != null)
                                        {
                                            pQueue.Push(valueFormat);
                                            // Format keys must be distinct across both tuples.
                                            // Dictionary.Add throws on a repeated key, which ends
                                            // in the catch block and the default value format.
                                            tuplesByFormatPriority.Add(valueFormat.Key, vTuple[i]);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (hTuple != null)
                    {
                        // The column tuple contributes under the matching conditions: a horizontal
                        // panel exists, some value formats are stored, and a row tuple is present.
                        if (applyHFormat && this.valueRangeFormats.Count > 0 && vTuple != null)
                        {
                            string[] keys2 = new string[10];

                            if (tuplesByFormatPriority == null)
                            {
                                tuplesByFormatPriority = new Dictionary<string, MemberRange>(hTuple.Length + vTuple.Length);
                            }
                            for (int i = 0; i < hTuple.Length; i++)
                            {
                                keys2[0] = "value" + hTuple[i].Key + RangeFormatModificationCache.Instance.Alignment;
                                keys2[1] = "value" + hTuple[i].Key + RangeFormatModificationCache.Instance.BackColor;
                                keys2[2] = "value" + hTuple[i].Key + RangeFormatModificationCache.Instance.Borders;
                                keys2[3] = "value" + hTuple[i].Key + RangeFormatModificationCache.Instance.BorderColor;
                                keys2[4] = "value" + hTuple[i].Key + RangeFormatModificationCache.Instance.FontName;
                                keys2[5] = "value" + hTuple[i].Key + RangeFormatModificationCache.Instance.FontSize;
                                keys2[6] = "value" + hTuple[i].Key + RangeFormatModificationCache.Instance.FontStyle;
                                keys2[7] = "value" + hTuple[i].Key + RangeFormatModificationCache.Instance.ForeColor;
                                keys2[8] = "value" + hTuple[i].Key + RangeFormatModificationCache.Instance.Mask;
                                keys2[9] = "value" + hTuple[i].Key + RangeFormatModificationCache.Instance.Any;
                                for (int j = 0; j < keys2.Length; j++)
                                {
                                    valueFormat = this.valueRangeFormats[keys2[j]];
                                    if (valueFormat != null)
                                    {
                                        pQueue.Push(valueFormat);
                                        tuplesByFormatPriority.Add(valueFormat.Key, hTuple[i]);
                                    }
                                }
                            }
                        }
                    }

                    // The queue decides the merge order; GenerateFormatForQueue performs the
                    // merges and computes the borders.
                    valueFormat = GenerateFormatForQueue(pQueue, position, vTuple, hTuple, tuplesByFormatPriority, vRange);
                    return valueFormat;
                #endregion TRY BLOCK
            }
        #region CATCH
            catch (Exception error)
            {
                // The diagnostic text records whether a range was given, the position and the
                // number of column sets. The failure never reaches the caller.
                string exception = (vRange == null) ? "null" : "nonNull";
                exception += " " + position.ToString();
                if (this.report.ColumnSets != null)
                    exception += ", # col dimensions: " + this.report.ColumnSets.Count.ToString();
                ErrorReporting.ReportException(new PrismExceptionWrap(error, true, "Not a bug - Grid.GetFormatForValueRange", exception));
                // we just use default formatting when an error ocurs in attempting to retrieve the formatting for a value range
                // this results in standard formatting appearing in the table.
                return defaultValueRangeFormat;
            }
            #endregion CATCH
        }
        public IRangeFormat GetFormatForMemberRangeNEWERNOTWORKING(MemberRange mRange, Point position)
        {
            //Initialize the hidden variable members
            MemberRange otherAxisMRange = this.Report.Matrix.FindRangeFromPosition(position.Y, position.X) as MemberRange;
            IRangeFormat lastLevelFormat = this.Report.Appearance.GetFormatForRange(mRange, RangeFormatModificationCache.GetInstance().Any)[0] as IRangeFormat;
            
            IDimension rowDimension = null;
            IDimension colDimension = null;
            MatrixRangeCollection tupleMRanges = null;
            PanelRange vPanel = this.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            PanelRange hPanel = this.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            // Generate the Member Range  Tuples - tupleMRanges

            if (mRange.Direction == LayoutDirection.vertical)
            {
                Set rows = this.report.RowSets[0] as Set;
                if (rows != null)
                {
                    rowDimension = rows.Dimensionality;
                    tupleMRanges = this.report.Matrix.GetRangeTupleByRow(position.Y, RangeTypes.Members, rowDimension, mRange.SlicerRange.DimensionRange.Dimensionality);
                    if (tupleMRanges == null)
                    {
                        if (lastLevelFormat == null)
                            return null;
                        return lastLevelFormat;
                    }
                }
            } // Eo if(mRange.Direction==LayoutDirection.vertical)
            else if (mRange.Direction == LayoutDirection.horizontal)
            {
                Set cols = this.report.ColumnSets[0] as Set;
                if (cols != null)
                {
                    colDimension = cols.Dimensionality;
                    tupleMRanges = this.report.Matrix.GetRangeTupleByColumn(position.X, RangeTypes.Members, colDimension, mRange.SlicerRange.DimensionRange.Dimensionality);
                }
            }
            IRangeFormat mFormat = null;
            IRangeFormat tempFormat = null;
            Rectangle borderRect = Rectangle.Empty;
            IAdvancedBorder borders = null;
            Rectangle rect = Rectangle.Empty;

            if (!tupleMRanges.ContainsKey(mRange.Key))
            {
                tupleMRanges.Add(mRange);
            }
            else if (tupleMRanges.Count == 0)
            {
                tupleMRanges.Add(mRange);
            }
            BinaryPriorityQueue pQueue = new BinaryPriorityQueue();
            Hashtable tables = new Hashtable(tupleMRanges.Count);

            borderRect = Rectangle.Empty;
            StyleSmall style = new StyleSmall();
            string[] formattingKeys = new string[10];

            #region Add formatting keys for each member range tuple intersection
            for (int i = 0; i < tupleMRanges.Count; i++)
            {
                //Add - MemberRange Formatting Keys to the Parent Formats Queue
                formattingKeys[0] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.Alignment;
                formattingKeys[1] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.BackColor;
                formattingKeys[2] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.Borders;
                formattingKeys[3] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.BorderColor;
                formattingKeys[4] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.FontName;
                formattingKeys[5] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.FontSize;
                formattingKeys[6] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.FontStyle;
                formattingKeys[7] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.ForeColor;
                formattingKeys[8] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.Mask;
                formattingKeys[9] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.Any;
                for (int j = 0; j < formattingKeys.Length; j++)
                {
                    tempFormat = this.spannedMemberRangeFormats[formattingKeys[j]];
                    if (tempFormat != null)
                    {
                        pQueue.Push(tempFormat);
                        tables.Add(tempFormat.Key, tupleMRanges[i]);
                    }
                }
            } // Eo for(int i=0; i<tupleMRanges.Length; i++)
            pQueue.Push(lastLevelFormat);
            #endregion Add formatting keys for each member range tuple intersection

            #region Formatting Entities - Dimension Keys
            formattingKeys[0] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.Alignment;
            formattingKeys[1] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.BackColor;
            formattingKeys[2] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.Borders;
            formattingKeys[3] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.BorderColor;
            formattingKeys[4] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.FontName;
            formattingKeys[5] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.FontSize;
            formattingKeys[6] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.FontStyle;
            formattingKeys[7] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.ForeColor;
            formattingKeys[8] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.Mask;
            formattingKeys[9] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.Any;

            // This is where the dimension level formatting is achieved.  This is what causes the members whose 
            // dimensional levels are assigned a specific formatting, to be formatted based on this level style.
            for (int i = 0; i < formattingKeys.Length; i++)
            {
                string dimensionKey = DimensionRangeFormat.KeyPrefix + formattingKeys[i];
                tempFormat = this.dimensionRangeFormats[dimensionKey];
                if (tempFormat != null)
                {
                    pQueue.Push(tempFormat);
                } // Eo tempFormat
            } // Eo key loop
            #endregion Formatting Entities - Dimension Keys
            mFormat = null;

            if (pQueue.Count == 0)
            {
                return lastLevelFormat;
            }

            Rectangle tempRect = Rectangle.Empty;

            #region Format queue
            while (pQueue.Count > 0)
            {
                tempFormat = pQueue.Pop() as IRangeFormat;
                if (mFormat == null)
                {
                    mFormat = tempFormat.Clone() as IRangeFormat;
                }
                else
                {
                    mFormat = MergeFormats(mFormat, tempFormat, position);
                }
                //Compute borders for this range
                //if it has the FormattingBorders flag set then
                //apply borders
                #region Formatting Borders
                if (((tempFormat.Modifications & (RangeFormatModification.Borders)) ==
                    RangeFormatModification.Borders) || ((mFormat.Modifications & (RangeFormatModification.Borders)) ==
                    RangeFormatModification.Borders))
                {
                    BorderEdgeType borderType = tempFormat.Style.Border.DefaultBorderEdge.Type;
                    MemberRange otherAxisTuple = tables[tempFormat.Key] as MemberRange;
                    if (borders == null)
                    {
                        borders = new AdvancedBorder(BorderEdgeType.Default);
                    }
                    if (otherAxisTuple != null)
                    {
                        borderType = tempFormat.Style.Border.DefaultBorderEdge.Type;

                        if (otherAxisMRange.Direction == LayoutDirection.vertical)
                        {
                            rect = mRange.Cells[position.Y].GetRectangle();
                        }
                        else if (otherAxisMRange.Direction == LayoutDirection.horizontal)
                        {
                            rect = mRange.Cells[position.X].GetRectangle();
                        }

                        tempRect = rect;

                        if (otherAxisTuple != null)
                        {
                            borderRect = Rectangle.Empty;
                            PanelRange panelTemp = this.Report.Matrix.FindPanelRangeByDirection(otherAxisTuple.Direction);


                            if (otherAxisTuple.Direction == LayoutDirection.vertical)
                            {
                                Rectangle recttemp1 = otherAxisTuple.Cells.FirstCell.GetRectangle();
                                int tempIndex = recttemp1.X;
                                RangePointer p = this.Report.Matrix.FindRangePointerFromPosition(position.Y, tempIndex);
                                if (p.Equals(RangePointer.EmptyRangePointer))
                                {
                                    tempRect = otherAxisTuple.Cells[position.Y].GetRectangle();
                                }
                                else
                                {
                                    tempRect = otherAxisTuple.Cells[p.Row].GetRectangle();
                                }
                                borderRect = new Rectangle(tempRect.Left, tempRect.Top, panelTemp.Width - tempRect.Left, tempRect.Height);
                            }
                            else if (otherAxisTuple.Direction == LayoutDirection.horizontal)
                            {
                                int tempIndex = otherAxisTuple.Cells.FirstCell.GetRectangle().Y;

                                RangePointer p = this.Report.Matrix.FindRangePointerFromPosition(tempIndex, position.X);
                                if (p.Equals(RangePointer.EmptyRangePointer))
                                {
                                    tempRect = otherAxisTuple.Cells[position.X].GetRectangle();
                                }
                                else
                                {
                                    tempRect = otherAxisTuple.Cells[p.Col].GetRectangle();
                                }
                                borderRect = new Rectangle(tempRect.Left, tempRect.Top, tempRect.Width, panelTemp.Height - tempRect.Top);
                            }
                        }
                        if (!borderRect.Equals(Rectangle.Empty))
                        {
                            borderType = tempFormat.Style.Border.DefaultBorderEdge.Type;
                            borderType = IntersectBorderRectangleWithPosition(borderRect, tempRect, (tempFormat.Style.Border as AdvancedBorder));
                            if (((borderType & BorderEdgeType.Left) == BorderEdgeType.Left) || ((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                            {
                                borders.ApplyBorderEdge(BorderEdgeType.Left);
                                borders.LeftEdge.Width = tempFormat.Style.Border.LeftEdge.Width;
                                borders.LeftEdge.DashStyle = tempFormat.Style.Border.LeftEdge.DashStyle;
                                borders.LeftEdge.Color = tempFormat.Style.Border.LeftEdge.Color;
                                borders.DefaultBorderEdge.Type |= BorderEdgeType.Left;
                                borders.LeftEdge.Rank = tempFormat.Style.Border.LeftEdge.Rank;
                            }
                            if (((borderType & BorderEdgeType.Right) == BorderEdgeType.Right) || ((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                            {
                                borders.ApplyBorderEdge(BorderEdgeType.Right);
                                borders.RightEdge.Width = tempFormat.Style.Border.RightEdge.Width;
                                borders.RightEdge.DashStyle = tempFormat.Style.Border.RightEdge.DashStyle;
                                borders.RightEdge.Color = tempFormat.Style.Border.RightEdge.Color;
                                borders.DefaultBorderEdge.Type |= BorderEdgeType.Right;
                                borders.RightEdge.Rank = tempFormat.Style.Border.RightEdge.Rank;
                            }
                            if (((borderType & BorderEdgeType.Top) == BorderEdgeType.Top) || ((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                            {
                                borders.ApplyBorderEdge(BorderEdgeType.Top);
                                borders.TopEdge.Width = tempFormat.Style.Border.TopEdge.Width;
                                borders.TopEdge.DashStyle = tempFormat.Style.Border.TopEdge.DashStyle;
                                borders.TopEdge.Color = tempFormat.Style.Border.TopEdge.Color;
                                borders.DefaultBorderEdge.Type |= BorderEdgeType.Top;
                                borders.TopEdge.Rank = tempFormat.Style.Border.TopEdge.Rank;
                            }
                            if (((borderType & BorderEdgeType.Bottom) == BorderEdgeType.Bottom) || ((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                            {
                                borders.ApplyBorderEdge(BorderEdgeType.Bottom);
                                borders.BottomEdge.Width = tempFormat.Style.Border.BottomEdge.Width;
                                borders.BottomEdge.DashStyle = tempFormat.Style.Border.BottomEdge.DashStyle;
                                borders.BottomEdge.Color = tempFormat.Style.Border.BottomEdge.Color;
                                borders.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;
                                borders.BottomEdge.Rank = tempFormat.Style.Border.BottomEdge.Rank;
                            }
                            if (((borderType & BorderEdgeType.Outline) == BorderEdgeType.Outline))
                            {
                                borders.DefaultBorderEdge.Type |= BorderEdgeType.Outline;
                            }
                            if (((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                            {
                                borders.DefaultBorderEdge.Type |= BorderEdgeType.All;
                            }
                            if (((borderType & BorderEdgeType.None) == BorderEdgeType.None))
                            {
                                borders = new AdvancedBorder(BorderEdgeType.None);
                                borders.DefaultBorderEdge.Rank = tempFormat.Rank;
                            }
                        }
                    } // Eo null OtherAxistuple
                    else
                    {

                        borderType = tempFormat.Style.Border.DefaultBorderEdge.Type;

                        bool AddTBorder = true;

                        if (tempFormat is DimensionRangeFormat &&
                            ((borderType & BorderEdgeType.Outline) == BorderEdgeType.Outline))
                        {
                            tempRect = this.report.Matrix.GetSpanningFieldMembersRectangle(mRange);

                            if (((borderType & BorderEdgeType.Outline) == BorderEdgeType.Outline))
                            {
                                borderType = IntersectBorderRectangleWithPosition(tempRect, mRange.Cells.FirstCell.GetRectangle(), tempFormat.Style.Border as AdvancedBorder);
                                borders.DefaultBorderEdge.Type = borderType;
                            }
                        }

                        if (((borderType & BorderEdgeType.Left) == BorderEdgeType.Left))
                        {
                            if (AddTBorder)
                            {
                                borders.ApplyBorderEdge(BorderEdgeType.Left);
                                borders.LeftEdge.Width = tempFormat.Style.Border.LeftEdge.Width;
                                borders.LeftEdge.DashStyle = tempFormat.Style.Border.LeftEdge.DashStyle;
                                borders.LeftEdge.Color = tempFormat.Style.Border.LeftEdge.Color;
                                borders.DefaultBorderEdge.Type |= BorderEdgeType.Left;
                                borders.LeftEdge.Rank = tempFormat.Style.Border.LeftEdge.Rank;
                            }
                        }
                        if (((borderType & BorderEdgeType.Right) == BorderEdgeType.Right))
                        {
                            AddTBorder = true;
                            if (AddTBorder)
                            {
                                borders.ApplyBorderEdge(BorderEdgeType.Right);
                                borders.RightEdge.Width = tempFormat.Style.Border.RightEdge.Width;
                                borders.RightEdge.DashStyle = tempFormat.Style.Border.RightEdge.DashStyle;
                                borders.RightEdge.Color = tempFormat.Style.Border.RightEdge.Color;
                                borders.DefaultBorderEdge.Type |= BorderEdgeType.Right;
                                borders.RightEdge.Rank = tempFormat.Style.Border.RightEdge.Rank;
                            }
                        }
                        if (((borderType & BorderEdgeType.Top) == BorderEdgeType.Top))
                        {
                            AddTBorder = true;
                            if (AddTBorder)
                            {
                                borders.ApplyBorderEdge(BorderEdgeType.Top);
                                borders.TopEdge.Width = tempFormat.Style.Border.TopEdge.Width;
                                borders.TopEdge.DashStyle = tempFormat.Style.Border.TopEdge.DashStyle;
                                borders.TopEdge.Color = tempFormat.Style.Border.TopEdge.Color;
                                borders.DefaultBorderEdge.Type |= BorderEdgeType.Top;
                                borders.TopEdge.Rank = tempFormat.Style.Border.TopEdge.Rank;
                            }
                        }
                        if (((borderType & BorderEdgeType.Bottom) == BorderEdgeType.Bottom))
                        {
                            AddTBorder = true;
                            if (AddTBorder)
                            {
                                borders.ApplyBorderEdge(BorderEdgeType.Bottom);
                                borders.BottomEdge.Width = tempFormat.Style.Border.BottomEdge.Width;
                                borders.BottomEdge.DashStyle = tempFormat.Style.Border.BottomEdge.DashStyle;
                                borders.BottomEdge.Color = tempFormat.Style.Border.BottomEdge.Color;
                                borders.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;
                                borders.BottomEdge.Rank = tempFormat.Style.Border.BottomEdge.Rank;
                            }
                        }
                        if (((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                        {
                            borders.DefaultBorderEdge.Type |= BorderEdgeType.All;
                        }
                        if (((borderType & BorderEdgeType.Outline) == BorderEdgeType.Outline))
                        {
                            borders.DefaultBorderEdge.Type |= BorderEdgeType.Outline;
                        }
                        if (((borderType & BorderEdgeType.None) == BorderEdgeType.None))
                        {
                            borders = new AdvancedBorder(BorderEdgeType.None);
                            borders.DefaultBorderEdge.Rank = tempFormat.Rank;
                        }
                    } // Eo else otherAxistuple
                    mFormat.Style.Border = borders;
                } // Eo Border
                #endregion Formatting Borders

            } // Eo cue
            #endregion Format Queue
            // Cloning because each format could have unique borders
            if (!((mFormat as SpannedMemberRangeFormat) != null) && ((lastLevelFormat.Modifications & RangeFormatModification.Borders) ==
                RangeFormatModification.Borders))
            {
                lastLevelFormat.Style.Border = borders.Clone() as IAdvancedBorder;
            }

            if (mFormat != lastLevelFormat)
            {
                mFormat = mFormat.Clone() as IRangeFormat;
            }

            mFormat.Style.Border = borders;

            int index = (mRange.Direction.Equals(LayoutDirection.vertical)) ? position.Y : position.X;
            IFormattedCell cell = mRange.Cells[index] as IFormattedCell;
            cell.Generation = this.report.Appearance.CurrentGeneration;
            cell.Style = mFormat.Style.Clone() as Style;
            IRangeFormat temp = UpdateAdjacentCellFormatBorders(position, mFormat, lastLevelFormat, mRange);
            if (mFormat != temp)
            {
                mFormat = temp;
                cell.Generation = this.report.Appearance.CurrentGeneration;
                cell.Style = temp.Style;
            }
            return mFormat;
        }

        public BinaryPriorityQueue GenerateFormatTemplatesForFormat(IMatrixRange range, Point position)
        {
            BinaryPriorityQueue _queue = new BinaryPriorityQueue();
            
           
            return null;
        }
		
		/// <summary>
		/// Fills memberStyleInfo, the object passed in, with the font, mask and alignment used for
		/// a member cell, and returns that same object. A candidate format wins an aspect only when
		/// it flags that aspect and its rank is strictly higher than the rank already recorded.
		/// Dimension info then replaces an aspect when its rank is set and at least equal.
		/// </summary>
		public StyleSizeInfo GetStyleInfoForMemberRange(MemberRange mRange, Point position, StyleSizeInfo memberStyleInfo, StyleSizeInfo dimStyleInfo)
		{
			int finalRank = -1;
			StyleSizeInfo memberdpStyleInfo = new StyleSizeInfo();
			List<IRangeFormat> queue  = new List<IRangeFormat>();
			
			IRangeFormat format = null;
			// Template formats are gathered only when the template has a header format. They come
			// before the member's own Any format in the list.
			if(formatsTemplate.HeaderFormat!=null)
			{
                IList<ISmartRangeFormat> runtimeFormats = this.formatsTemplate.EvaluateFormats(mRange, position);
                for (int i = 0; i < runtimeFormats.Count; i++)
                {
                    queue.Add(runtimeFormats[i]);
                } //for ireaunr
			} // Eo if(template!=null)

			//Evaluate Any(Alignment) Format
			string key = mRange.Key+RangeFormatModificationCache.Instance.Any;
			// Only the member's own key with the Any suffix is consulted; per-modification member
			// keys are not.
			if(memberRangeFormats.ContainsKey(key))
			{
				queue.Add(memberRangeFormats[key]);
			}
			// The aspects are decided independently. Example: a rank-2 template format flagging
			// only FontName and a rank-6 member format flagging only Mask give the template's font
			// and the member's mask, provided the incoming ranks were lower.
			for(int i=0; i<queue.Count; i++)
			{
                format = queue[i];
				finalRank = format.Rank;
				if(finalRank>memberStyleInfo.FontNameRank)
				{
					if((format.Modifications & RangeFormatModification.FontName)==RangeFormatModification.FontName)
					{
						memberStyleInfo.FontNameRank = finalRank;
						memberStyleInfo.Font = format.Style.TextFont;
					}
				} // Eo memberStyleInfo.FontNameRank
				if(finalRank>memberStyleInfo.FontSizeRank)
				{
					if((format.Modifications & RangeFormatModification.FontSize)==RangeFormatModification.FontSize)
					{
						memberStyleInfo.FontSizeRank = finalRank;
						// The font is taken from the format, so its size applies along with the
						// rank.
						memberStyleInfo.Font = format.Style.TextFont;
					}
				} // Eo memberStyleInfo.FontNameRank
				if(finalRank>memberStyleInfo.MaskRank)
				{
					if((format.Modifications & RangeFormatModification.Mask)==RangeFormatModification.Mask)
					{
						memberStyleInfo.MaskRank = finalRank;
						memberStyleInfo.Mask = format.Style.Mask;
					}
				} // Eo memberStyleInfo.FontNameRank
				if(finalRank>memberStyleInfo.AlignmentRank)
				{
					if((format.Modifications & RangeFormatModification.Alignment)==RangeFormatModification.Alignment)
					{
						memberStyleInfo.AlignmentRank = finalRank;
						memberStyleInfo.Alignment = format.Style.TextAlignment;
					}
				} // Eo memberStyleInfo.FontNameRank
			} // Eo loop / finalformat

			if(dimStyleInfo!=null)
			{
				// Dimension Key Modifier Selection
				// Check for Font rank, and also make sure that the higher rank is chosen
				// for the final styling
				int tempRank;
				tempRank = dimStyleInfo.FontNameRank;
				// The test is at least equal, so a dimension entry of the same rank as the
				// member's value overrides it; -1 marks an aspect the dimension never set.
				if((tempRank != -1) && (tempRank >= memberStyleInfo.FontNameRank))
				{					
					memberStyleInfo.FontNameRank = tempRank;
					memberStyleInfo.Font = dimStyleInfo.Font;
				}
				tempRank = dimStyleInfo.FontSizeRank;
				if((tempRank != -1) && (tempRank >= memberStyleInfo.FontSizeRank))
				{
					memberStyleInfo.FontNameRank = tempRank;
					memberStyleInfo.Font = dimStyleInfo.Font;
				}
				tempRank = dimStyleInfo.MaskRank;
				if((tempRank != -1) && (tempRank >= memberStyleInfo.MaskRank))
				{
					memberStyleInfo.FontNameRank = tempRank;
					memberStyleInfo.Mask = dimStyleInfo.Mask;
				}
				tempRank = dimStyleInfo.AlignmentRank;
				if((tempRank != -1) && (tempRank >= memberStyleInfo.AlignmentRank))
				{
					memberStyleInfo.FontNameRank = tempRank;
					memberStyleInfo.Alignment = dimStyleInfo.Alignment;
				}
			}
			return memberStyleInfo;
		}
		/// <summary>
		/// Collects the dimension-level alignment, font and mask formats of each dimension, with
		/// their ranks, keyed by dimension UniqueID. The result has the StyleSizeInfo shape that
		/// GetStyleInfoForMemberRange accepts as dimStyleInfo.
		/// </summary>
		public Dictionary<string, StyleSizeInfo> PreGenerateDimensionAutoSizeStyles()
		{
			//PreGenerate dimension dimension entity formats
			//Keys
			IDimension lastDimension = null;
			// Multiple DimenionExpressions might map to the same Dimension, such as
			// Date(Month) to Date(Year-Month) etc, so at present the styles are queered
			// with the key...there is no way of knowing firsthand, here, that it is REALLY
			// the same dimension..
            Dictionary<string, StyleSizeInfo> hashSizeValues = new Dictionary<string, StyleSizeInfo>(this.report.Matrix.DimensionRanges.Count);

            // Entries are keyed by dimension UniqueID, so two ranges of one dimension share an
            // entry, and a later range with the same ID replaces it.
            for (int i = 0; i < this.report.Matrix.DimensionRanges.Count; i++)
            {
                lastDimension = (this.report.Matrix.DimensionRanges[i] as DimensionRange).Dimensionality;
                // Five suffixes are tried: alignment, font size, font name, font style and mask.
                // Back colour, borders and fore colour do not matter here.
                string[] formattingKeys = new string[5];

                string key = lastDimension.UniqueID;
                formattingKeys[0] = key + RangeFormatModificationCache.Instance.Alignment;
                formattingKeys[1] = key + RangeFormatModificationCache.Instance.FontSize;
                formattingKeys[2] = key + RangeFormatModificationCache.Instance.FontName;
                formattingKeys[3] = key + RangeFormatModificationCache.Instance.FontStyle;
                formattingKeys[4] = key + RangeFormatModificationCache.Instance.Mask;

                StyleSizeInfo dimStyle = new StyleSizeInfo();

                bool found = false;
                int rank = -1;
                // Later keys overwrite Font, so when several font-related formats exist, the font
                // of the last one found in key order (size, name, style) is kept.
                for (int j = 0; j < formattingKeys.Length; j++)
                {
                    string dimensionKey = DimensionRangeFormat.KeyPrefix + formattingKeys[j];
                    IRangeFormat format = this.dimensionRangeFormats[dimensionKey] as IRangeFormat;
                    if (format != null)
                    {
                        found = true;
                        rank = format.Rank;
                        if (j == 0)
                        {
                            dimStyle.AlignmentRank = rank;
                            dimStyle.Alignment = format.Style.TextAlignment;
                        }
                        else if (j == 1)
                        {
                            dimStyle.FontSizeRank = rank;
                            dimStyle.Font = format.Style.TextFont;
                        }
                        else if (j == 2)
                        {
                            dimStyle.FontNameRank = rank;
                            dimStyle.Font = format.Style.TextFont;
                        }
                        else if (j == 3)
                        {
                            dimStyle.FontSizeRank = rank;
                            dimStyle.Font = format.Style.TextFont;
                        }
                        else if (j == 4)
                        {
                            dimStyle.MaskRank = rank;
                            dimStyle.Mask = format.Style.Mask;
                        }
                    }
                } // Eo formatKey
                // A dimension with none of the five formats gets no entry, so callers must allow
                // for a missing key.
                if (found)
                {
                    hashSizeValues[lastDimension.UniqueID] = dimStyle;
                }
            } // Eo dimension
            return hashSizeValues;
		}		
		/// <summary>
		/// Resolves a member header cell's format at the position, writes a copy of its style into
		/// the cell, and returns the format. The candidates are the template's runtime formats, the
		/// spanned-member formats of every member in the cell's row or column tuple, the member's
		/// own Any format or its default, and the formats of its dimension. They are merged through
		/// the priority queue, and each format that flags Borders recomputes the border.
		/// </summary>
		public IRangeFormat GetFormatForMemberRange(MemberRange mRange, Point position)
		{
            //Initialize the hidden variable members
            MemberRange otherAxisMRange = this.Report.Matrix.FindRangeFromPosition(position.Y, position.X) as MemberRange;
            PanelRange vPanel = this.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            PanelRange hPanel = this.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            // The first entry from GetFormatForRange is the member's stored Any format or the
            // matching default, so it is not null for a member range.
            IRangeFormat lastLevelFormat = this.Report.Appearance.GetFormatForRange(mRange, RangeFormatModificationCache.GetInstance().Any)[0] as IRangeFormat;
            
            IDimension rowDimension = null;
            IDimension colDimension = null;
            MatrixRangeCollection tupleMRanges = null;
            // Generate the Member Range  Tuples - tupleMRanges

            if (mRange.Direction == LayoutDirection.vertical)
            {
                Set rows = this.report.RowSets[0] as Set;
                if (rows != null)
                {
                    rowDimension = rows.Dimensionality;
                    tupleMRanges = this.report.Matrix.GetRangeTupleByRow(position.Y, RangeTypes.Members, rowDimension, mRange.SlicerRange.DimensionRange.Dimensionality);
                }
            } // Eo if(mRange.Direction==LayoutDirection.vertical)
            else if (mRange.Direction == LayoutDirection.horizontal)
            {
                Set cols = this.report.ColumnSets[0] as Set;
                if (cols != null)
                {
                    colDimension = cols.Dimensionality;
                    tupleMRanges = this.report.Matrix.GetRangeTupleByColumn(position.X, RangeTypes.Members, colDimension, mRange.SlicerRange.DimensionRange.Dimensionality);
                }
            }
		    IRangeFormat mFormat = null;
            IRangeFormat tempFormat = null;
            Rectangle rect = Rectangle.Empty;
            IAdvancedBorder borders = null;

            #region CustomRangeCaptions

            // As for fields, a custom caption replaces the range's Value before the format is
            // resolved, and it happens even when the method later returns null.
            string rangeCaption = string.Empty;
            if (this.customRangeCaptions.TryGetValue(mRange.Key, out rangeCaption))
            {
                mRange.Value = rangeCaption;
            }

            #endregion

            // Without a tuple nothing is queued and the caller gets null, not a default format.
            if (tupleMRanges == null)
            {
                return null;
            }
            // The member itself is added when its tuple lacks it, so its own spanned formats are
            // looked up too.
            if (!tupleMRanges.ContainsKey(mRange.Key))
            {
                tupleMRanges.Add(mRange);
            }
            else if (tupleMRanges.Count == 0)
            {
                tupleMRanges.Add(mRange);
            }
            BinaryPriorityQueue pQueue = new BinaryPriorityQueue();
            // Maps each spanned format key to the tuple member it came from. Dictionary.Add throws
            // when two tuple members yield the same format key.
            Dictionary<string, MemberRange> tables = new Dictionary<string, MemberRange>(tupleMRanges.Count);

            #region Apply Templates

            // Template formats enter the queue only when the template has a header format.
            if (formatsTemplate.HeaderFormat != null)
            {
                IList<ISmartRangeFormat> formats = formatsTemplate.EvaluateFormats(mRange, position);
                if (formats.Count > 0)
                {
                    for (int i = 0; i < formats.Count; i++)
                    {
                        pQueue.Push(formats[i]);
                    }
                }
            }

            #endregion

            #region Add formatting keys for each member range tuple intersection

            string[] formattingKeys = new string[10];
            for (int i = 0; i < tupleMRanges.Count; i++)
            {
                //Add - MemberRange Formatting Keys to the Parent Formats Queue
                formattingKeys[0] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.Alignment;
                formattingKeys[1] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.BackColor;
                formattingKeys[2] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.Borders;
                formattingKeys[3] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.BorderColor;
                formattingKeys[4] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.FontName;
                formattingKeys[5] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.FontSize;
                formattingKeys[6] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.FontStyle;
                formattingKeys[7] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.ForeColor;
                formattingKeys[8] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.Mask;
                formattingKeys[9] = tupleMRanges[i].Key + RangeFormatModificationCache.Instance.Any;
                for (int j = 0; j < formattingKeys.Length; j++)
                {
                    tempFormat = this.spannedMemberRangeFormats[formattingKeys[j]];
                    if (tempFormat != null)
                    {
                        pQueue.Push(tempFormat);
                        tables.Add(tempFormat.Key, tupleMRanges[i] as MemberRange);
                    }
                }
            } // Eo for(int i=0; i<tupleMRanges.Length; i++)
            // The member's own format is pushed after the spanned formats, so the queue always
            // holds at least one entry.
            pQueue.Push(lastLevelFormat);

            #endregion Add formatting keys for each member range tuple intersection

            formattingKeys = new string[10];

            #region Formatting Entities - Dimension Keys
            formattingKeys[0] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.Alignment;
            formattingKeys[1] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.BackColor;
            formattingKeys[2] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.Borders;
            formattingKeys[3] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.BorderColor;
            formattingKeys[4] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.FontName;
            formattingKeys[5] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.FontSize;
            formattingKeys[6] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.FontStyle;
            formattingKeys[7] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.ForeColor;
            formattingKeys[8] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.Mask;
            formattingKeys[9] = mRange.LevelRange.DimensionRange.Key + RangeFormatModificationCache.Instance.Any;

            // Dimension formats are keyed by DimensionRangeFormat.KeyPrefix, the dimension range
            // key and a suffix. All ten suffixes are tried, and every hit is queued; none is added
            // to the tuple table.
            for (int i = 0; i < formattingKeys.Length; i++)
            {
                string dimensionKey = DimensionRangeFormat.KeyPrefix + formattingKeys[i];
                tempFormat = this.dimensionRangeFormats[dimensionKey];
                if (tempFormat != null)
                {
                    pQueue.Push(tempFormat);
                } // Eo tempFormat
            } // Eo key loop
            #endregion Formatting Entities - Dimension Keys

            mFormat = null;

            if (pQueue.Count == 0)
            {
                return lastLevelFormat;
            }
            
            rect = Rectangle.Empty;

            // The border of the first format seeds the running border. Each merge result then gets
            // the running border instead of the fresh one MergeFormats builds.
            while (pQueue.Count > 0)
            {
                rect = Rectangle.Empty;
                tempFormat = pQueue.Pop() as IRangeFormat;
                if (mFormat == null)
                {
                    mFormat = tempFormat.Clone() as IRangeFormat;
                    borders = mFormat.Style.Border;
                }
                else
                {
                    mFormat = MergeFormats(mFormat, tempFormat, position);
                    if (borders != null)
                    {
                        mFormat.Style.Border = borders;
                    }
                }
                //Compute borders for this range
                //if it has the FormattingBorders flag set then
                //apply borders
                if (((tempFormat.Modifications & (RangeFormatModification.Borders)) ==
                    RangeFormatModification.Borders))
                {
                    // The border step receives otherAxisMRange and the tuple table, so a spanned
                    // format is outlined from the opposite-axis member it was found through.
                    borders = GetFormatBorderForRange(tempFormat, mFormat, otherAxisMRange, position, tables, vPanel, hPanel);
                    mFormat.Style.Border = borders;
                }
            } // Eo cue

            // When the result is not spanned and the member's own or default format flags Borders,
            // that shared format's style receives a clone of the computed border. Later lookups
            // that return it then carry that border.
            if (!(mFormat is SpannedMemberRangeFormat) && ((lastLevelFormat.Modifications & (RangeFormatModification.Borders)) ==
                RangeFormatModification.Borders) && borders!=null)
            {
                lastLevelFormat.Style.Border = borders.Clone() as IAdvancedBorder;
            }

            mFormat.Style.Border = borders;

            // As for fields, the index is the row for vertical ranges and the column otherwise.
            int index = (mRange.Direction.Equals(LayoutDirection.vertical)) ? position.Y : position.X;
            IFormattedCell cell = mRange.Cells[index] as IFormattedCell;
            // A range without a formatted cell at that index skips both the cell update and the
            // neighbour step, and the merged format is returned as is.
            if (cell != null)
            {
                cell.Generation = this.report.Appearance.CurrentGeneration;
                cell.Style = mFormat.Style.Clone() as Style;
                IRangeFormat temp = UpdateAdjacentCellFormatBorders(position, mFormat, lastLevelFormat, mRange);
                if (mFormat != temp)
                {
                    mFormat = temp;
                    cell.Generation = this.report.Appearance.CurrentGeneration;
                    cell.Style = temp.Style;
                }
            }
            return mFormat;
        } // Eo method
        /// <summary>
        /// Computes the border that results from applying a format to a cell of a range.
        /// </summary>
        /// <param name="format">The format whose borders are applied.</param>
        /// <param name="maxFormat">The format merged so far; its border is the starting point.</param>
        /// <param name="range">The range that holds the cell.</param>
        /// <param name="position">The position of the cell.</param>
        /// <param name="tuplesByFormatPriority">The member range of the other axis, by format key.</param>
        /// <param name="vPanel">Row/Vertical panel range.</param>
        /// <param name="hPanel">Column/Horizontal panel range.</param>
        /// <returns></returns>
		internal IAdvancedBorder GetFormatBorderForRange(
            IRangeFormat format, 
            IRangeFormat maxFormat, 
            IMatrixRange range, 
            Point position,
            Dictionary<string, MemberRange> tuplesByFormatPriority, 
            PanelRange vPanel, PanelRange hPanel)
		{
			Rectangle borderRect = Rectangle.Empty;
			Rectangle tempRect = Rectangle.Empty;
			// The method starts from a clone of the merged format's border, so maxFormat itself is
			// not changed here. maxFormat's border must not be null.
			IAdvancedBorder borders = maxFormat.Style.Border.Clone() as IAdvancedBorder ;
			MemberRange oaRange = null;
			BorderEdgeType borderType = format.Style.Border.DefaultBorderEdge.Type;

            // The outline rectangle depends on the kind of format. Smart formats supply their own;
            // member formats use the cell at the position; dimension formats use the rectangle
            // that spans the member's field members; and field formats use a rectangle of the
            // first cell's size placed at the position.
            if (format is ISmartRangeFormat)
			{
                if (format is IRelativeSmartRangeFormat)
                {
                    borderRect = (format as IRelativeSmartRangeFormat).GetOutlineRectangle(range, position);
                }
                else
                {
                    borderRect = (format as ISmartRangeFormat).GetOutlineRectangle();
                }
			}
            else if (format is MemberRangeFormat)
			{
				// The border rectangle is the cell itself, so all four sides coincide with the
				// cell, and every side the border names, or all of them for Outline, is drawn.
				if(range.Direction == LayoutDirection.vertical)
				{
					borderRect = range.Cells[position.Y].GetRectangle();
				}
				else if(range.Direction == LayoutDirection.horizontal)
				{
					borderRect = range.Cells[position.X].GetRectangle();
				}
			}
            else if (format is DimensionRangeFormat)
			{
                // Only the sides of the cell that lie on the spanning rectangle's edges match, so
                // an Outline border draws just the outer sides of the group.
                borderRect = this.report.Matrix.GetSpanningFieldMembersRectangle(range as MemberRange);
            } 
            else if (format is FieldRangeFormat)
            {
                // A range without cells, or without a first cell, leaves the rectangle empty, and
                // the cloned border is returned unchanged.
                if (range.Cells != null && range.Cells.FirstCell != null)
                {
                    ICell cell = range.Cells.FirstCell;
                    Rectangle rect = cell.GetRectangle();
                    borderRect = new Rectangle(position, new Size(rect.Width, rect.Height));
                }
            }
            else if (format.IsSpanned || format is ValueRangeFormat)
            {
                //Get the tuple outofRange in the opposite direction from the tuple hash table
                //compute the intersection of this tuple as the outline rectangle for this format
                oaRange = tuplesByFormatPriority[format.Key];
                if (oaRange != null && oaRange.Cells.FirstCell != null)
                {
                    if (oaRange.Direction == LayoutDirection.vertical)
                    {
                        tempRect = Rectangle.Empty;
                        int tempIndex = position.Y;
                        Rectangle recttemp = oaRange.Cells.FirstCell.GetRectangle();
                        int tempIndex1 = recttemp.X;
                        // The row is mapped through the matrix's range pointer at the tuple's
                        // first column. When no pointer exists there, the position's row is used
                        // directly.
                        RangePointer p = report.Matrix.FindRangePointerFromPosition(tempIndex, tempIndex1);
                        // for table grids where the row sets are not in the grid
                        if (p.Equals(RangePointer.EmptyRangePointer))
                        {
                            tempRect = oaRange.Cells[tempIndex].GetRectangle();
                        }
                        else
                        {
                            tempRect = oaRange.Cells[p.Row].GetRectangle();
                        }
                        // A spanned format's rectangle runs from the tuple cell to the right end
                        // of the vertical panel; a value format's extends further by the
                        // horizontal panel's width. Example: a cell with Left 2, Top 5 and Height
                        // 1, a vertical panel of width 3 and a horizontal panel of width 10 give
                        // (2,5,1,1) when spanned and (2,5,11,1) for a value format.
                        if (format.IsSpanned)
                        {
                            borderRect = new Rectangle(tempRect.Left, tempRect.Top, vPanel.Width - tempRect.Left, tempRect.Height);
                        }
                        else if (format is ValueRangeFormat)
                        {
                            borderRect = new Rectangle(tempRect.Left, tempRect.Top, vPanel.Width - tempRect.Left + hPanel.Width, tempRect.Height);
                        }
                    }
                    else if (oaRange.Direction == LayoutDirection.horizontal)
                    {
                        tempRect = Rectangle.Empty;
                        int tempIndex = oaRange.Cells.FirstCell.GetRectangle().Y;
                        int tempIndex1 = position.X;
                        RangePointer p = report.Matrix.FindRangePointerFromPosition(tempIndex, tempIndex1);
                        // for table grids where the column sets are not in the grid
                        if (p.Equals(RangePointer.EmptyRangePointer))
                        {
                            tempRect = oaRange.Cells[tempIndex1].GetRectangle();
                        }
                        else
                        {
                            tempRect = oaRange.Cells[p.Col].GetRectangle();
                        }

                        // This mirrors the vertical case. A spanned format reaches down to the
                        // bottom of the horizontal panel, and a value format extends further by
                        // the vertical panel's height.
                        if (format.IsSpanned)
                        {
                            borderRect = new Rectangle(tempRect.Left, tempRect.Top, tempRect.Width, hPanel.Height - tempRect.Top);
                        }
                        else if (format is ValueRangeFormat)
                        {
                            borderRect = new Rectangle(tempRect.Left, tempRect.Top, tempRect.Width, hPanel.Height - tempRect.Top + vPanel.Height);
                        }
                    }
                } // Eo NotNull
            } // Eo 
            if (!borderRect.Equals(Rectangle.Empty))
            {
                #region For each member range element border check the width and style to see which border needs to be applied
                // Value ranges and a missing range are measured as a 1×1 rectangle at the
                // position; other ranges use the rectangle of their cell.
                if (range == null || range is ValueRange)
                {
                    tempRect = new Rectangle(position, new Size(1, 1));
                }
                else if (range.Direction == LayoutDirection.vertical)
                {
                    tempRect = range.Cells[position.Y].GetRectangle();
                }
                else if (range.Direction == LayoutDirection.horizontal)
                {
                    tempRect = range.Cells[position.X].GetRectangle();
                }

		        borderType = this.IntersectBorderRectangleWithPosition(borderRect, tempRect, format.Style.Border as AdvancedBorder);
		        #endregion For each member range element border check the width and style to see which border needs to be applied

                if (borders == null)
                {
                    borders = new AdvancedBorder(BorderEdgeType.Default);
                }
                // Outline or All replaces the default edge type outright. The per-side blocks
                // below then add each side and copy its width, dash style, colour and rank from
                // the format's border.
                if (((borderType & BorderEdgeType.Outline) == BorderEdgeType.Outline) || ((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                {
                    borders.DefaultBorderEdge.Type = borderType;
                }
                if (((borderType & BorderEdgeType.Left) == BorderEdgeType.Left) || ((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                {
                    borders.ApplyBorderEdge(BorderEdgeType.Left);
                    borders.LeftEdge.Width = format.Style.Border.LeftEdge.Width;
                    borders.LeftEdge.DashStyle = format.Style.Border.LeftEdge.DashStyle;
                    borders.LeftEdge.Color = format.Style.Border.LeftEdge.Color;
                    borders.DefaultBorderEdge.Type |= BorderEdgeType.Left;
                    borders.LeftEdge.Rank = format.Style.Border.LeftEdge.Rank;
                }
                if (((borderType & BorderEdgeType.Right) == BorderEdgeType.Right) || ((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                {
                    borders.ApplyBorderEdge(BorderEdgeType.Right);
                    borders.RightEdge.Width = format.Style.Border.RightEdge.Width;
                    borders.RightEdge.DashStyle = format.Style.Border.RightEdge.DashStyle;
                    borders.RightEdge.Color = format.Style.Border.RightEdge.Color;
                    borders.DefaultBorderEdge.Type |= BorderEdgeType.Right;
                    borders.RightEdge.Rank = format.Style.Border.RightEdge.Rank;
                }
                if (((borderType & BorderEdgeType.Top) == BorderEdgeType.Top) || ((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                {
                    borders.ApplyBorderEdge(BorderEdgeType.Top);
                    borders.TopEdge.Width = format.Style.Border.TopEdge.Width;
                    borders.TopEdge.DashStyle = format.Style.Border.TopEdge.DashStyle;
                    borders.TopEdge.Color = format.Style.Border.TopEdge.Color;
                    borders.DefaultBorderEdge.Type |= BorderEdgeType.Top;
                    borders.TopEdge.Rank = format.Style.Border.TopEdge.Rank;
                }
                if (((borderType & BorderEdgeType.Bottom) == BorderEdgeType.Bottom) || ((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                {
                    borders.ApplyBorderEdge(BorderEdgeType.Bottom);
                    borders.BottomEdge.Width = format.Style.Border.BottomEdge.Width;
                    borders.BottomEdge.DashStyle = format.Style.Border.BottomEdge.DashStyle;
                    borders.BottomEdge.Color = format.Style.Border.BottomEdge.Color;
                    borders.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;
                    borders.BottomEdge.Rank = format.Style.Border.BottomEdge.Rank;
                }
                if (((borderType & BorderEdgeType.All) == BorderEdgeType.All))
                {
                    borders.DefaultBorderEdge.Type |= BorderEdgeType.All;
                }
                if (((borderType & BorderEdgeType.Outline) == BorderEdgeType.Outline))
                {
                    borders.DefaultBorderEdge.Type |= BorderEdgeType.Outline;
                }
                // When the computed type contains the None flag, the accumulated edges are
                // discarded and replaced by a None border that carries the format's rank.
                if (((borderType & BorderEdgeType.None) == BorderEdgeType.None))
                {
                    borders = new AdvancedBorder(BorderEdgeType.None);
                    borders.DefaultBorderEdge.Rank = format.Rank;
                }
            } // Eo RectangleEmpty
			// With an empty outline rectangle, the clone is returned unchanged.
			return borders;
		}
		/// <summary>
		/// Reconciles the edges the current cell shares with its left and upper neighbours, so that
		/// each shared edge is kept once, and returns the format whose style carries the result.
		/// For value ranges it works on each range's CurrentStyle; for member and field ranges it
		/// works on the cells' stored styles.
		/// </summary>
		protected IRangeFormat UpdateAdjacentCellFormatBorders(Point position, IRangeFormat maxFormat, IRangeFormat defaultFormat, IMatrixRange currentRange)
		{
			bool allowleft = false;
			bool allowabove = false;
			// Neighbours are searched for only away from column zero and row zero. There the left
			// or upper probe stays on the current position, and no neighbour range is looked up.
			if(position.X!=0)
			{
				allowleft = true;
			}
			if(position.Y!=0)
			{
				allowabove=true;
			}
			// The probes are moved one step left and one step up, then snapped by
			// FindNearestRangePosition before the ranges there are looked up.
			Point leftPos = new Point((position.X>0?position.X-1:position.X), position.Y);
			Point abovePos = new Point(position.X, (position.Y>0?position.Y-1:position.Y));
			if(allowleft)
			{
				leftPos = report.Matrix.FindNearestRangePosition(leftPos.Y, leftPos.X);
			}
			if(allowabove)
			{
				abovePos = report.Matrix.FindNearestRangePosition(abovePos.Y, abovePos.X);
			}

			int index = 0;
			IFormattedCell cell = null;
			IMatrixRange leRange = null;
			IMatrixRange abRange = null;
			IFormattedCell leCell = null;
			IFormattedCell abCell = null;

            // Without a range there is no cell to reconcile. A value format is returned as it is,
            // and anything else falls back to the default format.
            if (currentRange == null)
            {
                if (maxFormat is ValueRangeFormat)
                {
                    return maxFormat;
                }
                else
                {
                    return defaultFormat;
                }
            }
			if(allowleft)
			{            
				leRange = report.Matrix.FindRangeFromPosition(leftPos.Y, leftPos.X);
			}
			if(allowabove)
			{
				abRange = report.Matrix.FindRangeFromPosition(abovePos.Y, abovePos.X);
			}
			if(currentRange!=null && !(currentRange is ValueRange))
			{
				if(currentRange.Direction == LayoutDirection.vertical)
				{
					cell = currentRange.Cells[position.Y] as IFormattedCell ;
				}
				else if(currentRange.Direction == LayoutDirection.horizontal)
				{
					cell = currentRange.Cells[position.X] as IFormattedCell ;
				}
			}
			if(leRange!=null)
			{
				// Only member and field neighbours supply a cell here; value neighbours are
				// handled through their CurrentStyle below.
				if(leRange is MemberRange || leRange is FieldRange)
				{
					index = (leRange.Direction.Equals(LayoutDirection.vertical))?leftPos.Y:leftPos.X;
					if(leRange.Cells.ContainsKey(index))
					{
						leCell = leRange.Cells[index] as IFormattedCell;
					}
				}
			}
			if(abRange!=null)
			{
				if(abRange is MemberRange || abRange is FieldRange)
				{
					index = (abRange.Direction.Equals(LayoutDirection.vertical))?abovePos.Y:abovePos.X;
					if(abRange.Cells.ContainsKey(index))
					{
						abCell = abRange.Cells[index] as IFormattedCell;
					}
				}
			}
			
			Style topStyle = null;
			Style leftStyle = null;
            Style currentStyle = null;
			bool addRight = false;
			bool addBottom = false;
			bool hasAboveBottom = false;
			bool hasLeftRight = false;

			bool enteredLR = false;
			bool enteredAB = false;
            // Check the cells to the left and above the current cell for borders:
            // the higher ranked of the shared edges wins, and the duplicate edge is removed.

            currentStyle = maxFormat.Style;
            // The current value range records the merged style as its CurrentStyle before
            // comparing, so the next cell to its right or below finds it as a neighbour.
            if (currentRange is ValueRange)
            {
                (currentRange as ValueRange).CurrentStyle = currentStyle;
            }
			// Between two value ranges, the left range always gives up its right edge. The current
			// cell takes a clone of that edge when its own left edge is missing or of lower rank.
			// Example: a left right-edge of rank 7 against a current left edge of rank 5 replaces
			// the current edge with the rank-7 one. Rank 3 against 5 keeps the current edge. In
			// both cases the left range's right edge is removed.
			if(currentRange is ValueRange && (leRange is ValueRange))
			{
				enteredLR = true;

                if (leRange is ValueRange && (leRange as ValueRange).CurrentStyle != null && (leRange as ValueRange).CurrentStyle.Border.RightEdge != null)
				{
					leftStyle = leRange.CurrentStyle;
					if(leftStyle.Border.RightEdge!=null)
					{
						currentStyle = (currentRange as ValueRange).CurrentStyle ;
						if(currentStyle==null)
						{
							currentStyle = maxFormat.Style.Clone() as Style;
						}
						if(currentStyle.Border.LeftEdge!=null && leftStyle.Border.RightEdge.Rank<=currentStyle.Border.LeftEdge.Rank)
						{
							addRight=true;
						} // Eo Left>Right
						if(currentStyle.Border.LeftEdge!=null && (leftStyle.Border.RightEdge.Rank>currentStyle.Border.LeftEdge.Rank))
						{
							addRight=true;
							hasLeftRight = true;
						} // Eo Left>Right
						else if (currentStyle.Border.LeftEdge==null )
						{
							addRight=true;
							hasLeftRight = true;
						}
					} // Eo AddRight
					if(hasLeftRight)
					{
						currentStyle.Border.LeftEdge = leftStyle.Border.RightEdge.Clone() as IBorderEdge;
                        currentStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Left;
					}
					if(addRight)
					{
						leftStyle.Border.RightEdge = null;
                        leftStyle.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Right;
					}
				} // Eo Left == null
			} // Eo RV

			// The same rule applies upward. The cell above loses its bottom edge, and the current
			// cell takes it as its top edge when its own top edge is missing or of lower rank.
			if(currentRange is ValueRange && (abRange is ValueRange))
			{
				enteredAB = true;
				if(abRange is ValueRange && (abRange as ValueRange).CurrentStyle != null && (abRange as ValueRange).CurrentStyle.Border.BottomEdge != null)
				{
					topStyle = abRange.CurrentStyle;
					if(topStyle.Border.BottomEdge!=null)
					{
						currentStyle = (currentRange as ValueRange).CurrentStyle ;
						if(currentStyle==null)
						{
							currentStyle = maxFormat.Style ;
						}
						if(currentStyle.Border.TopEdge!=null  && topStyle.Border.BottomEdge.Rank<=currentStyle.Border.TopEdge.Rank)
						{
							addBottom=true;
						} // Eo Left>Right
						if(currentStyle.Border.TopEdge!=null  && (topStyle.Border.BottomEdge.Rank>currentStyle.Border.TopEdge.Rank))
						{
							addBottom=true;
							hasAboveBottom = true;
						} // Eo Left>Right
						else if(currentStyle.Border.TopEdge==null)
						{
							addBottom=true;
							hasAboveBottom = true;
						}
					} // Eo AddRight
					if(hasAboveBottom)
					{
						currentStyle.Border.TopEdge = topStyle.Border.BottomEdge.Clone() as IBorderEdge;
                        currentStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Top;
					}
					if(addBottom)
					{
						topStyle.Border.BottomEdge = null;
                        topStyle.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Bottom;
					}
				} // Eo Left == null
			} // Eo CV
            
			if(!enteredLR)
			{
				leftStyle = leCell!=null? leCell.Style:null;
			}
			if(!enteredAB)
			{
				topStyle = abCell!=null? abCell.Style:null;
			}
			// For member and field ranges the current style is the cell's stored style, so the
			// edits below act on the cell directly. Neighbours not handled by the value path
			// supply their cell styles.
			if(!(currentRange is ValueRange) && cell!=null)
			{
				currentStyle = cell.Style;
			}

			Rectangle leftRect = Rectangle.Empty;
			Rectangle cellRect = Rectangle.Empty;
			if(cell!=null)
			{
				cellRect = cell.GetRectangle();//Rectangle
			}
            // On the member and field path, a higher-ranked right edge of the left cell replaces
            // the current cell's left edge, and a missing left edge is filled from it. The left
            // cell drops its right edge only in a vertical range where both cells end at the same
            // bottom. When their bottoms differ, the left cell keeps the edge.
            if (!enteredLR && leftStyle != null && currentStyle != null)
			{
				leftRect = leCell.GetRectangle();
                if (leCell.Style.Border.ContainsEdge(BorderEdgeType.Right) && currentStyle.Border.ContainsEdge(BorderEdgeType.Left))
				{
                    if (leCell.Style.Border.RightEdge.Rank > currentStyle.Border.LeftEdge.Rank)
					{
                        currentStyle.Border.LeftEdge = leCell.Style.Border.RightEdge.Clone() as IBorderEdge;
                        currentStyle.Border.LeftEdge.Type = BorderEdgeType.Left;
                        currentStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Left;
						if(cell!=null)
						{
                            cell.Style = currentStyle;
						} // Eo cell null
					} // Eo right rank
					if(currentRange.Direction == LayoutDirection.vertical && leftRect.Bottom == cellRect.Bottom)
					{
						leCell.Style.Border.RightEdge = null;
                        leftStyle.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Right;
					}
				} // Eo leftCellStyle.Border.ContainsEdge(BorderEdgeType.Right)
                else if (leCell.Style.Border.ContainsEdge(BorderEdgeType.Right) && (!currentStyle.Border.ContainsEdge(BorderEdgeType.Left)))
				{
                    currentStyle.Border.LeftEdge = leCell.Style.Border.RightEdge.Clone() as IBorderEdge;
                    currentStyle.Border.LeftEdge.Type = BorderEdgeType.Left;
                    currentStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Left;
						if(cell!=null)
						{
                            cell.Style = currentStyle;
						} // Eo cell null
					if(currentRange.Direction == LayoutDirection.vertical && leftRect.Bottom == cellRect.Bottom)
						{
							leCell.Style.Border.RightEdge = null;
							leftStyle.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Right;
						} // Direction vertical and bottom intersection
				} // Eo leftCellStyle && left style
			} // Eo left style != null && current style != null
			Rectangle topRect = Rectangle.Empty;
			// Upward, the same rule applies with ranks, and a missing top edge is filled. The
			// upper cell drops its bottom edge only in a horizontal range where both cells end at
			// the same right side.
			if(!enteredAB && topStyle!=null && currentStyle!=null)
			{
				topRect = abCell.GetRectangle();
				if ((abCell.Style.Border.BottomEdge != null) && (currentStyle.Border.TopEdge != null))
				{
                    if (abCell.Style.Border.BottomEdge.Rank > currentStyle.Border.TopEdge.Rank)
					{
                        currentStyle.Border.TopEdge = abCell.Style.Border.BottomEdge.Clone() as IBorderEdge;
                        currentStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Top;
					} // Eo bottom rank
					if(currentRange.Direction == LayoutDirection.horizontal && topRect.Right == cellRect.Right)
					{
						abCell.Style.Border.BottomEdge = null;
						topStyle.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Bottom;
					}
				} // Eo Bottom style && top style
				else if(  (abCell.Style.Border.BottomEdge!=null) && (currentStyle.Border.TopEdge == null)  )
				{
                    currentStyle.Border.TopEdge = abCell.Style.Border.BottomEdge.Clone() as IBorderEdge;
                    currentStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Top;
					if(currentRange.Direction == LayoutDirection.horizontal && topRect.Right == cellRect.Right)
					{
						abCell.Style.Border.BottomEdge = null;
						topStyle.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Bottom;
					}
				} // Eo BT null
			} // Eo top style != null && current style != null

			// This applies to member and field fallbacks with participating ranges. When two
			// neighbours belong to the same participating set and both draw Outline, the edges
			// between them are removed, and only the group's outer edges are drawn.
			if(defaultFormat is MemberRangeFormat || defaultFormat is FieldRangeFormat)
			{
				IRangeFormat mFormat = defaultFormat;
				if(mFormat.ParticipatingRanges!=null && mFormat.ParticipatingRanges.Count>0)
				{
					if(leftStyle!=null && mFormat.ParticipatingRanges.ContainsKey(leRange.Key))
					{
						IRangeFormat leRangeformat = report.Appearance.GetFormatForRange(leRange, RangeFormatModificationCache.GetInstance().Any)[0] as IRangeFormat;
						if(leRangeformat.ParticipatingRanges == mFormat.ParticipatingRanges && cell !=null && leftStyle!=null
							&& (leftStyle.Border.DefaultBorderEdge.Type & BorderEdgeType.Outline) == BorderEdgeType.Outline
							&& (cell.Style.Border.DefaultBorderEdge.Type & BorderEdgeType.Outline) == BorderEdgeType.Outline
							&& cell.Style.Border.LeftEdge!=null)
						{
							if(leftStyle.Border.RightEdge!=null && leftStyle.Border.RightEdge.Rank==cell.Style.Border.LeftEdge.Rank)
							{
								leftStyle.Border.RightEdge = null;
								leftStyle.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Right ;
							} // Eo right edge null
							bool addLeft = false;
							if(cell.Style.Border.LeftEdge!=null)
							{
								if(leftStyle.Border.RightEdge!=null && leftStyle.Border.RightEdge.Rank==cell.Style.Border.LeftEdge.Rank)
								{
									leftStyle.Border.RightEdge = null;
									leftStyle.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Right ;
								} // Eo Edge null
								// In a vertical range the current cell's left edge is dropped when
								// there is no cell above, or when the left cell's upper neighbour
								// starts at the same top as the cell above, or has none. In other
								// directions it is always dropped.
								if(currentRange.Direction == LayoutDirection.vertical)
								{
									if(abCell == null)
									{
										addLeft = true;
									} // Vertical Range ABCell null
									else
									{
                                        ICell adjLOCell = this.report.Matrix.GetAdjacentCell(leCell as ICell, AdjacentRange.Top);
										if(adjLOCell!=null)
										{
											Rectangle tempRect = adjLOCell.GetRectangle();
											if(tempRect.Top == topRect.Top)
											{
												addLeft = true;
											}
										}
										else
										{
											addLeft = true;
										}
									} // Eo ABCell not null
								} // Eo Vertical
								else
                                {
                                    addLeft = true;
                                }
							} // Eo cell.Style.Left!=null
							if(addLeft)
							{
								cell.Style.Border.LeftEdge= null;
								cell.Style.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Left;
							} // Eo addLeft flag
						} // Eo leRange Format
					} // Eo left cell
					// The upper neighbour gets the mirror treatment. An equal-ranked bottom edge
					// above is removed, and the current top edge is dropped when the cells line up
					// as checked below.
					if(topStyle!=null && mFormat.ParticipatingRanges.ContainsKey(abRange.Key)) 
					{
						IRangeFormat abRangeformat = report.Appearance.GetFormatForRange(abRange, RangeFormatModificationCache.GetInstance().Any)[0] as IRangeFormat;
						if(abRangeformat.ParticipatingRanges == mFormat.ParticipatingRanges && cell !=null && topStyle!=null
							&& (topStyle.Border.DefaultBorderEdge.Type & BorderEdgeType.Outline) == BorderEdgeType.Outline
							&& (cell.Style.Border.DefaultBorderEdge.Type & BorderEdgeType.Outline) == BorderEdgeType.Outline)
						{
							bool removeTop = false;
							if(cell.Style.Border.TopEdge!=null)
							{
								if(topStyle.Border.BottomEdge!=null && topStyle.Border.BottomEdge.Rank == cell.Style.Border.TopEdge.Rank)
								{
									topStyle.Border.BottomEdge = null;
									topStyle.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Bottom ;
								} // Eo Edge null
								if(currentRange.Direction == LayoutDirection.vertical)
								{
									if(leCell==null)
									{
										removeTop = true;
									} // Left cell null
									else
									{
                                        ICell adjAbCell = this.report.Matrix.GetAdjacentCell(abCell as ICell, AdjacentRange.Left);
										if(adjAbCell!=null)
										{
											Rectangle tempRect = adjAbCell.GetRectangle();
											if(tempRect.Top == leftRect.Top)
											{
												removeTop = true;
											}
										}
										else
										{
											removeTop = true;
										}
									} // Eo left cell not null
								} // Eo Vertical
								else
                                {
                                    removeTop = true;
                                }
							} // Eo cell.Style.Top!=null
							if(removeTop)
							{
								cell.Style.Border.TopEdge = null;
								cell.Style.Border.DefaultBorderEdge.Type &= ~BorderEdgeType.Top;
							} // Eo removeTop flag
						} // Eo abRangeFormat
					} // Eo AboveCell
				} // Eo Participating ranges
			} // Eo FieldRange/MemberRange
			// For value ranges the reconciled border is copied onto the returned format. If that
			// format still uses the default value format's style object, it is cloned first, so
			// the shared default is not modified.
			if(currentRange is ValueRange && currentStyle!=null)
			{
				if(maxFormat.Style == defaultValueRangeFormat.Style)
				{
					maxFormat = maxFormat.Clone() as IRangeFormat;
				}
				maxFormat.Style.Border = currentStyle.Border.Clone() as IAdvancedBorder;
			} // Eo Value Range Check 
			else if( currentRange is ValueRange && (currentRange as ValueRange).CurrentStyle!=null)
			{
				maxFormat.Style.Border = (currentRange as ValueRange).CurrentStyle.Border;
			} // Eo Check
			// For fields, the returned format takes a clone of the cell's reconciled border, so
			// the caller writes the adjusted edges back. The cell must not be null here.
			if(defaultFormat is FieldRangeFormat)
			{
				maxFormat.Style.Border = cell.Style.Border.Clone() as IAdvancedBorder;
			} // Eo Check
			return maxFormat;
		} // Eo UpdateAdjacentCellFormatBorders
		protected IRangeFormat UpdateAdjacentMemberCellFormatBordersOld(Point position, IRangeFormat maxFormat, IRangeFormat mFormat)
		{
			Point leftPos = new Point((position.X>0?position.X-1:position.X), position.Y);
			Point abovePos = new Point(position.X, (position.Y>0?position.Y-1:position.Y));
			leftPos = report.Matrix.FindNearestRangePosition(leftPos.Y, leftPos.X);
			abovePos = report.Matrix.FindNearestRangePosition(abovePos.Y, abovePos.X);
			IMatrixRange leftRange = null;
			IMatrixRange aboveRange = null;
			leftRange = report.Matrix.FindRangeFromPosition(leftPos.Y, leftPos.X);
			aboveRange = report.Matrix.FindRangeFromPosition(abovePos.Y, abovePos.X);
			int index = 0;
			IFormattedCell cell = null;
			if(leftRange!=null)
			{
				index = (leftRange.Direction.Equals(LayoutDirection.vertical))?leftPos.Y:leftPos.X;
				if(leftRange.Cells.ContainsKey(index))
				{
					cell = leftRange.Cells[index] as IFormattedCell;
					if(cell.Style!=null && cell.Style.Border.RightEdge!=null)
					{
						if(maxFormat.Style.Border.LeftEdge==null)
						{
							if(maxFormat==mFormat)
							{
								maxFormat = mFormat.Clone() as IRangeFormat;
							}
							maxFormat.Style.Border.LeftEdge = cell.Style.Border.RightEdge.Clone() as IBorderEdge;
						}
						else if(cell.Style.Border.RightEdge.Rank>maxFormat.Style.Border.LeftEdge.Rank)
						{
							if(maxFormat==mFormat)
							{
								maxFormat = mFormat.Clone() as IRangeFormat;
							}
							maxFormat.Style.Border.LeftEdge = cell.Style.Border.RightEdge.Clone() as IBorderEdge;
						}
					} // Eo Left
				} // Eo Contains
			} // Eo LeftRange 
			if(aboveRange!=null)
			{
				index = (aboveRange.Direction.Equals(LayoutDirection.vertical))?abovePos.Y:abovePos.X;
				if(aboveRange.Cells.ContainsKey(index))
				{
					cell = aboveRange.Cells[index] as IFormattedCell;
					if(cell.Style!=null && cell.Style.Border.BottomEdge!=null)
					{
						if(maxFormat.Style.Border.TopEdge==null)
						{
							if(maxFormat==mFormat)
							{
								maxFormat = mFormat.Clone() as IRangeFormat;
							}
							maxFormat.Style.Border.TopEdge = cell.Style.Border.BottomEdge.Clone() as IBorderEdge;
						}
						else if(cell.Style.Border.BottomEdge.Rank>maxFormat.Style.Border.TopEdge.Rank)
						{
							if(maxFormat==mFormat)
							{
								maxFormat = mFormat.Clone() as IRangeFormat;
							}
							maxFormat.Style.Border.TopEdge = cell.Style.Border.BottomEdge.Clone() as IBorderEdge;
						}
					} // Eo Left
				} // Eo Contains
			} // Eo LeftRange 
			return maxFormat;
		} // Eo UpdateAdjacentMemberCellFormatBordersOld
		/// <summary>
		/// Builds a spanned-member format from the range's key and selection mode and stamps it
		/// with the requested flags and currentRank. It replaces any stored format with the same
		/// key and returns the new one, which is the instance now stored, so callers set its style
		/// on it directly.
		/// </summary>
		public IRangeFormat CreateNewSpannedMemberRangeFormat(MemberRange range, RangeFormatModification modification)
		{
			SpannedMemberRangeFormat format  = new SpannedMemberRangeFormat(range, range.SelectionMode);
			format.Modifications = modification;
			format.Rank = currentRank;
			if(spannedMemberRangeFormats.ContainsKey(format.Key))
			{
				spannedMemberRangeFormats.Remove(format);
			}
			spannedMemberRangeFormats.Add(format);
			return format;
		}
		/// <summary>
		/// Member formats follow the same pattern. The RangeFormatRemoved event is raised with the
		/// new format each time a handler is attached, whether or not an older entry existed.
		/// </summary>
		public IRangeFormat CreateNewMemberRangeFormat(MemberRange range, RangeFormatModification modification)
		{
			MemberRangeFormat format  = new MemberRangeFormat(range);
			format.Modifications = modification;
			format.Rank = currentRank;
			if(memberRangeFormats.ContainsKey(format.Key))
			{
				memberRangeFormats.Remove(format);
			}
			if(RangeFormatRemoved!=null)
			{
				RangeFormatRemoved(format);
			}
			memberRangeFormats.Add(format);
			return format;
		}
		/// <summary>
		/// Dimension formats follow the same pattern. currentRank is not advanced here, so formats
		/// created in a row share one rank until RestartCurrentRank or the CurrentRank setter
		/// changes it.
		/// </summary>
		public IRangeFormat CreateNewDimensionRangeFormat(DimensionRange range, RangeFormatModification modification)
		{
			DimensionRangeFormat format  = new DimensionRangeFormat(range);
			format.Modifications = modification;
			format.Rank = currentRank;
			if(dimensionRangeFormats.ContainsKey(format.Key))
			{
				dimensionRangeFormats.Remove(format);
			}
			dimensionRangeFormats.Add(format);
			return format;
		}
		public IRangeFormat CreateNewFieldRangeFormat(FieldRange range, RangeFormatModification modification)
		{
			FieldRangeFormat format  = new FieldRangeFormat(range);
			format.Modifications = modification;
			format.Rank = currentRank;
			if(fieldRangeFormats.ContainsKey(format.Key))
			{
				fieldRangeFormats.Remove(format);
			}
			fieldRangeFormats.Add(format);
			return format;
		}
		/// <summary>
		/// Value formats are built from a member range and replaced by key. Formats created at the
		/// same currentRank tie, and MergeFormats then favours its second argument.
		/// </summary>
		public IRangeFormat CreateNewValueRangeFormat(MemberRange range, RangeFormatModification modification)
		{
			ValueRangeFormat format  = new ValueRangeFormat(range);
			format.Modifications = modification;
			format.Rank = currentRank;
			if(format!=null && valueRangeFormats.ContainsKey(format.Key))
			{
				valueRangeFormats.Remove(format.Key);
			}
			valueRangeFormats.Add(format);
			return format;
		}
		/// <summary>
		/// Only a range whose selection is spanned gets a value format of type Values; otherwise
		/// nothing is stored and null is returned. No modification flags are set here.
		/// </summary>
		internal IRangeFormat CreateNewSpannedRangeFormat(IMatrixRange range)
		{
			ValueRangeFormat format  = null;
			if(range.SpannedSelection)
			{
				format  = new ValueRangeFormat(range, RangeTypes.Values);
				if(format!=null && valueRangeFormats.ContainsKey(format.Key))
				{
					valueRangeFormats.Remove(format.Key);
				}
				format.Rank = currentRank;
				valueRangeFormats.Add(format);
			}
			return format;
		}
		/// <summary>
		/// Stores a format in the collection of its kind and replaces any entry with the same key.
		/// The type tests stop at the first match, in the order dimension, level, member, value,
		/// field, spanned member. A format of none of these kinds is ignored.
		/// </summary>
		public void AddExistingFormat(IRangeFormat format, bool supportRedo)
		{
			if(format is DimensionRangeFormat)
			{
				if(dimensionRangeFormats.ContainsKey(format.Key))
				{
					dimensionRangeFormats.Remove(format.Key);
				}
				dimensionRangeFormats.Add(format);
			} // Eo DimensionRangeFormat

			else if(format is LevelRangeFormat)
			{
				if(levelRangeFormats.ContainsKey(format.Key))
				{
					levelRangeFormats.Remove(format.Key);
				}
				levelRangeFormats.Add(format);
			} // Eo MemberRangeFormat
			else if(format is MemberRangeFormat)
			{
				if(memberRangeFormats.ContainsKey(format.Key))
				{
					memberRangeFormats.Remove(format.Key);
				}
				memberRangeFormats.Add(format);
			} // Eo MemberRangeFormat
			else if(format is ValueRangeFormat)
			{
				if(valueRangeFormats.ContainsKey(format.Key))
				{
					valueRangeFormats.Remove(format.Key);
				}
				valueRangeFormats.Add(format);
			} // Eo ValueRangeFormat
			else if(format is FieldRangeFormat)
			{
				if(fieldRangeFormats.ContainsKey(format.Key))
				{
					fieldRangeFormats.Remove(format.Key);
				}
				fieldRangeFormats.Add(format);
			} // Eo MemberRangeFormat
			else if(format is SpannedMemberRangeFormat)
			{
				if(spannedMemberRangeFormats.ContainsKey(format.Key))
				{
					spannedMemberRangeFormats.Remove(format.Key);
				}
				spannedMemberRangeFormats.Add(format);
			}
		}
		/// <summary>
		/// Uses the same type order as AddExistingFormat. Unlike it, this method tests and removes
		/// by the format object rather than by its key, and a format that is not found is ignored.
		/// </summary>
		public void RemoveExistingFormat(IRangeFormat format, bool supportUndo)
		{
			if(format is DimensionRangeFormat)
			{
				if(dimensionRangeFormats.Contains(format))
				{
					dimensionRangeFormats.Remove(format);
				}
			} // Eo DimensionRangeFormat
			else if(format is LevelRangeFormat)
			{
				if(levelRangeFormats.Contains(format))
				{
					levelRangeFormats.Remove(format);
				}
			} // Eo MemberRangeFormat
			else if(format is MemberRangeFormat)
			{
				if(memberRangeFormats.Contains(format))
				{
					memberRangeFormats.Remove(format);
				}
			} // Eo MemberRangeFormat
			else if(format is ValueRangeFormat)
			{
				if(valueRangeFormats.Contains(format))
				{
					valueRangeFormats.Remove(format);
				}
			} // Eo ValueRangeFormat
			else if(format is FieldRangeFormat)
			{
				if(fieldRangeFormats.Contains(format))
				{
					fieldRangeFormats.Remove(format);
				}
			} // Eo MemberRangeFormat
			else if(format is SpannedMemberRangeFormat)
			{
				if(spannedMemberRangeFormats.Contains(format))
				{
					spannedMemberRangeFormats.Remove(format);
				}
			}
		} 
		/// <summary>
		/// Renumbers every stored format 1, 2, 3 and so on, in the order the priority queue
		/// releases them. It then sets currentRank one above the highest, so formats created
		/// afterwards outrank all existing ones. Example: three formats get ranks 1, 2 and 3, and
		/// currentRank ends at 4. The renumbered formats are returned.
		/// </summary>
		public RangeFormatCollection RestartCurrentRank()
		{
			RangeFormatCollection allFormats = GetAllRangeFormats();
			BinaryPriorityQueue queue  = new BinaryPriorityQueue(allFormats.Count);
			IRangeFormat format = null;
			for(int i = 0; i<allFormats.Count; i++)
			{
				format = allFormats[i];
				queue.Push(format);
			} // Eo preserve rank
			currentRank = 0;
			while(queue.Count>0)
			{
				format = queue.Pop() as IRangeFormat;
				format.Rank = ++currentRank;
			} // Eo restart
			this.currentRank++;
			return allFormats;
		} // Eo RestartCurrentRank
		/// <summary>
		/// Gathers the dimension, level, member, value, field and spanned-member formats into one
		/// new collection of the same objects. The general and panel collections are not included.
		/// </summary>
		public RangeFormatCollection GetAllRangeFormats()
		{
			RangeFormatCollection allFormats  = new RangeFormatCollection();
        
			for(int i=0; i<dimensionRangeFormats.Count; i++)
			{
				allFormats.Add(dimensionRangeFormats[i]);
			} // Eo dimensionRangeFormats.Count
			for(int i=0; i<levelRangeFormats.Count; i++)
			{
				allFormats.Add(levelRangeFormats[i]);
			} // Eo levelRangeFormats.Count
			for(int i=0; i<memberRangeFormats.Count; i++)
			{
				allFormats.Add(memberRangeFormats[i]);
			} // Eo memberRangeFormats.Count
			for(int i=0; i<valueRangeFormats.Count; i++)
			{
				allFormats.Add(valueRangeFormats[i]);
			} // Eo valueRangeFormats.Count
			for(int i=0; i<fieldRangeFormats.Count; i++)
			{
				allFormats.Add(fieldRangeFormats[i]);
			} // Eo fieldRangeFormats.Count
			for(int i=0; i<spannedMemberRangeFormats.Count; i++)
			{
				allFormats.Add(spannedMemberRangeFormats[i]);
			} // Eo spannedMemberRangeFormats.Count
			return allFormats;
		}
		/// <summary>
		/// Clears ShowDataBars on every format in the general collection and in the member, value,
		/// field, level and dimension collections. Spanned-member formats and the default formats
		/// keep their setting.
		/// </summary>
		public void RemoveAllDataBars()
		{
        
			// Remove DataBars for RangeFormats
			if(rangeFormats!=null)
			{
				for(int i = 0; i<rangeFormats.Count; i++)
				{
					rangeFormats[i].Style.ShowDataBars = false;
				} // Eo range loop
			} // Eo valueRangeFormats != null
			// Remove DataBars for MemberRangeFormats
			if(memberRangeFormats!=null)
			{
				for(int i = 0; i<memberRangeFormats.Count; i++)
				{
					memberRangeFormats[i].Style.ShowDataBars = false;
				} // Eo range loop
			} // Eo memberRangeFormats != null
			// Remove DataBars for ValueRangeFormat
			if(valueRangeFormats!=null)
			{
				for(int i = 0; i<valueRangeFormats.Count; i++)
				{
					valueRangeFormats[i].Style.ShowDataBars = false;
				} // Eo range loop
			} // Eo valueRangeFormats != null
			// Remove DataBars for FieldRangeFormat
			if(fieldRangeFormats!=null)
			{
				for(int i = 0; i<fieldRangeFormats.Count; i++)
				{
					fieldRangeFormats[i].Style.ShowDataBars = false;
				} // Eo range loop
			} // Eo valueRangeFormats != null
			// Remove DataBars for LevelRangeFormat
			if(levelRangeFormats!=null)
			{
				for(int i = 0; i<levelRangeFormats.Count; i++)
				{
					levelRangeFormats[i].Style.ShowDataBars = false;
				} // Eo range loop
			} // Eo valueRangeFormats != null
			// Remove DataBars for dimensionRangeFormats
			if(dimensionRangeFormats!=null)
			{
				for(int i = 0; i<dimensionRangeFormats.Count; i++)
				{
					dimensionRangeFormats[i].Style.ShowDataBars = false;
				} // Eo range loop
			} // Eo valueRangeFormats != null
		}
        /// <summary>
        /// Builds a date mask for a time level from the current date patterns and culture. A level
        /// whose pattern part is absent, or a level that is not a time level, gives null.
        /// </summary>
        public DateTimeMask ToDataBoundDateTimeMask(LevelTypes levelType)
        {
            if (dateFormatInfo == null)
                return null;

            // The current culture is stored into the field, so later calls and DateCultureInfo see
            // it as well.
            if (dateCultureInfo == null)
            {
                dateCultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            }
		    if(levelType == LevelTypes.Time_Years && dateFormatInfo.HasYear)
		    {
                return new DateTimeMask(dateFormatInfo.YearFormat, this.dateCultureInfo.LCID );
            }else if(levelType == LevelTypes.Time_Quarters && dateFormatInfo.HasQuarter)
		    {
			    // Quarter masks put "QQ " before the three recognised year patterns. Any other
			    // quarter pattern yields the bare "QQ".
			    if(dateFormatInfo.QuarterFormat == "yy")
			    {
				    return new DateTimeMask("QQ yy", this.dateCultureInfo.LCID );
			    }
			    else if(dateFormatInfo.QuarterFormat == "yyyy")
			    {
                    return new DateTimeMask("QQ yyyy", this.dateCultureInfo.LCID);
			    }else if(dateFormatInfo.QuarterFormat == "%y")
			    {
                    return new DateTimeMask("QQ %y", this.dateCultureInfo.LCID);
			    }
			    else
			    {
                    return new DateTimeMask("QQ", this.dateCultureInfo.LCID);
			    }			
		    }else if(levelType == LevelTypes.Time_Months && dateFormatInfo.HasMonth)
		    {
                return new DateTimeMask(dateFormatInfo.MonthFormat, this.dateCultureInfo.LCID);
		    }else if(levelType == LevelTypes.Time_Weeks && dateFormatInfo.HasWeek)
		    {
                return new DateTimeMask(dateFormatInfo.WeekFormat, this.dateCultureInfo.LCID);
		    }else if(levelType == LevelTypes.Time_Days && dateFormatInfo.HasDay)
		    {
                return new DateTimeMask(dateFormatInfo.DayFormat, this.dateCultureInfo.LCID);
		    }else if(levelType == LevelTypes.Time_Hours && dateFormatInfo.HasHour)
		    {
                return new DateTimeMask(dateFormatInfo.HourFormat, this.dateCultureInfo.LCID);
		    }else if(levelType == LevelTypes.Time_Minutes && dateFormatInfo.HasMinute)
		    {
                return new DateTimeMask(dateFormatInfo.MinuteFormat, this.dateCultureInfo.LCID);
		    }else if(levelType == LevelTypes.Time_Seconds && dateFormatInfo.HasSecond)
		    {
                return new DateTimeMask(dateFormatInfo.SecondFormat, this.dateCultureInfo.LCID);
		    }
		    else
		    {
			    return null;
		    }
	    }
		/// <summary>
		/// Applies new date patterns and rewrites the caption of every member range in the matrix
		/// that carries date information. Inside this method the parameter dateFormatInfo hides the
		/// field, so the bare name refers to the argument, and this.dateFormatInfo refers to the
		/// stored patterns.
		/// </summary>
		public void SetTimeFormat(IDimension timeDimension, DateFormatInfo dateFormatInfo)
		{
            IMember member = null;
			DateTime dt = new DateTime();
			string bindableValue = string.Empty;

            // A multi-format argument replaces the stored info object. Otherwise only the parts
            // the argument has are copied in: year, quarter, month, day, hour and second, but not
            // week or minute.
            if (dateFormatInfo.IsMultiFormat)
            {
                this.dateFormatInfo = dateFormatInfo;
            }
            else
            {
                // Set time format parameters
                if (dateFormatInfo.HasYear)
                {
                    this.dateFormatInfo.YearFormat = dateFormatInfo.YearFormat;
                }
                if (dateFormatInfo.HasQuarter)
                {
                    this.dateFormatInfo.QuarterFormat = dateFormatInfo.QuarterFormat;
                }
                if (dateFormatInfo.HasMonth)
                {
                    this.dateFormatInfo.MonthFormat = dateFormatInfo.MonthFormat;
                }
                if (dateFormatInfo.HasDay)
                {
                    this.dateFormatInfo.DayFormat = dateFormatInfo.DayFormat;
                }
                if (dateFormatInfo.HasHour)
                {
                    this.dateFormatInfo.HourFormat = dateFormatInfo.HourFormat;
                }
			    if(dateFormatInfo.HasSecond)
			    {
				    this.dateFormatInfo.SecondFormat = dateFormatInfo.SecondFormat;
			    }
            } // Eo not isMultiFormat
            string twoDigitYear, fourDigitYear, shortYear, formattedYear;
            // Every member range of the matrix is visited, not only those of one dimension.
            // Members that are empty, calculated or without date information keep their caption.
            foreach (MemberRange mRange in this.report.Matrix.GetRanges().OfType<MemberRange>())
            {
                member = mRange.Member;
                if (member == null || member is EmptyMember || member is CalculatedMember)
                {
                    continue;
                }
                if (!member.HasDateTimeInfo)
                    continue;

                if (((IAssignable)member).Name == "B05AF705BB8D449bB44528D7B791A699") //NA placeholder
                {
                    bindableValue = "N/A";
                    mRange.Value = bindableValue;
                    continue;
                }
                dt = member.DateTimeInfo.AsDateTime;
                bindableValue = mRange.Value;
                // Year, month and day captions are rewritten only when the argument has that part.
                // Quarter captions are always rebuilt, and hour and minute members keep their
                // current caption.
                if (member.ParentLevel.LevelType == LevelTypes.Time_Years && dateFormatInfo.HasYear)
                {
                    bindableValue = dt.ToString(dateFormatInfo.YearFormat);
                }
                else if (member.ParentLevel.LevelType == LevelTypes.Time_Quarters)
                {
                    // A quarter caption is "Q", the quarter number, " ," and the year formatted
                    // with the quarter pattern. The pattern "Q" alone gives only "Q" and the
                    // number. Example: quarter 3 with the pattern "yy" gives "Q3 ," followed by
                    // the two-digit year.
                    if (dateFormatInfo.QuarterFormat == "yy")
                    {
                        twoDigitYear = dt.ToString(dateFormatInfo.QuarterFormat);
                        bindableValue = "Q" + member.DateTimeInfo.Quarter.ToString() + " ," + twoDigitYear;
                    }
                    else if (dateFormatInfo.QuarterFormat == "yyyy")
                    {
                        fourDigitYear = dt.ToString(dateFormatInfo.QuarterFormat);
                        bindableValue = "Q" + member.DateTimeInfo.Quarter.ToString() + " ," + fourDigitYear;
                    }
                    else if (dateFormatInfo.QuarterFormat == "%y")
                    {
                        shortYear = dt.ToString(dateFormatInfo.QuarterFormat);
                        bindableValue = "Q" + member.DateTimeInfo.Quarter.ToString() + " ," + shortYear;
                    }
                    else if (dateFormatInfo.QuarterFormat == "Q")
                    {
                        bindableValue = "Q" + member.DateTimeInfo.Quarter.ToString();
                    }
                    else
                    {
                        formattedYear = dt.ToString(dateFormatInfo.QuarterFormat);
                        bindableValue = "Q" + member.DateTimeInfo.Quarter.ToString() + " ," + formattedYear;
                    }
                }
                else if (member.ParentLevel.LevelType == LevelTypes.Time_Months && dateFormatInfo.HasMonth)
                {
                    bindableValue = dt.ToString(dateFormatInfo.MonthFormat);
                }
                else if (member.ParentLevel.LevelType == LevelTypes.Time_Days && dateFormatInfo.HasDay)
                {
                    bindableValue = dt.ToString(dateFormatInfo.DayFormat);
                }
                else if (member.ParentLevel.LevelType == LevelTypes.Time_Hours)
                {
                    
                }
                else if (member.ParentLevel.LevelType == LevelTypes.Time_Minutes)
                {
                    
                }
                mRange.Value = bindableValue;
            }
		} // Eo SetTimeFormat
        
		/// <summary>
		/// Calls the two-argument overload once for each slicer range whose dimension is a time
		/// dimension with date-time members. That overload relabels every member range, so two such
		/// slicers relabel them twice, with the same patterns.
		/// </summary>
		public void SetTimeFormat(DateFormatInfo dateFormatInfo)
		{
			// Loop through all of the levels for time dimensions and reformat the value
			SlicerRange drange = null;
			for(int i=0; i<report.Matrix.SlicerRanges.Count; i++)
			{
				drange = report.Matrix.SlicerRanges[i] as SlicerRange;
				if( drange.DimensionRange.Dimensionality is ITimeDimension
                    && (drange.DimensionRange.Dimensionality as ITimeDimension).HasDateTimeMembers)
				{
					SetTimeFormat(drange.DimensionRange.Dimensionality, dateFormatInfo);
				}
			}
		}
		/// <summary>
		/// Returns the first stored member format whose key contains id anywhere, otherwise the
		/// horizontal member default. An id that is part of a longer one can match the longer key's
		/// format first; for example, "A1" also matches a key built from "A10".
		/// </summary>
		public IRangeFormat GetFormatForMeasure(string id)
		{
			IRangeFormat format  = memberRangeFormats.FirstOrDefault(f => f.Key.Contains(id));
			if(format == null)
			{
				format = defaultHorizontalMemberRangeFormat;
			} // Eo if(format==null)
			return format;
		}
		/// <summary>
		/// Field lookups use the same substring match, with the default field format as the
		/// fallback.
		/// </summary>
		public IRangeFormat GetFormatForField(string id)
		{
            IRangeFormat format = fieldRangeFormats.FirstOrDefault(f => f.Key.Contains(id));
			if(format == null)
			{
				format = defaultFieldRangeFormat;
			} // Eo if(format==null)
			return format;
		}
		public IRangeFormat GetFormatForDimension(string id)
		{
			IRangeFormat format  = dimensionRangeFormats.FirstOrDefault(f => f.Key.Contains(id));
			if(format == null)
			{
				format = defaultDimensionRangeFormat;
			} // Eo if(format==null)
			return format;
		}
		/// <summary>
		/// Unlike the other lookups, this one compares whole keys and returns only the style. When
		/// nothing matches, it returns the default value format's own style object.
		/// </summary>
		public Style GetFormatForValues(string id)
		{
			Style style = this.defaultValueRangeFormat.Style;
			IRangeFormat format  = valueRangeFormats.FirstOrDefault(f => f.Key == id);
			if(format!=null)
			{
				style = format.Style;
			}
			return style;
		}
        /// <summary>
        /// Tuple sizes are keyed by the tuple's ToString result and field sizes by the field range
        /// key; both are stored in the report matrix.
        /// </summary>
        public void AddModifiedTupleSize(MatrixRangeCollection tuple, int size)
        {
            this.report.Matrix.AddModifiedTupleSize(tuple.ToString(), size);
        }

        public void AddModifiedTupleSize(FieldRange fRange, int size)
        {
            this.report.Matrix.AddModifiedTupleSize(fRange.Key, size);
        }
        /// <summary>
        /// Removes the member range from the modified member ranges when the given change no longer needs to be kept.
        /// </summary>
        /// <param name="memberKey"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public bool CheckAndRemove(string memberKey, MemberRangeChange change)
        {
            // A missing key yields null here, and the method then reports false without changing
            // anything.
            MemberRange mRange    = ModifiedMemberRanges[memberKey] as MemberRange;
            if(mRange==null)
            {
                return false;
            } // Eo missing mRange
            // A potential-children or aggregation change is dropped only while the range is
            // visible, and a visibility change only while the range has no potential children.
            // Formatting and All changes are always dropped. In each case the whole entry is
            // removed, not just the one change.
            switch(change)
            {
                case MemberRangeChange.PotentialChildren:
                    if(mRange.Visible)
                    {
                        ModifiedMemberRanges.Remove(memberKey);
                        return true;
                    } // Eo Mrange.Visible
                break;
                case MemberRangeChange.IsVisible:
                    if((mRange.PotentialChildren == null )
                        || (mRange.PotentialChildren != null && mRange.PotentialChildren.Length == 0))
                    {
                        ModifiedMemberRanges.Remove(memberKey);
                        return true;
                    } // Eo MRange.PotentialChildren
                break;
                case MemberRangeChange.IsAggregate:
                    if(mRange.Visible)
                    {
                        ModifiedMemberRanges.Remove(memberKey);
                        return true;
                    } // Eo MRange.IsAggregation
                break; 
                case MemberRangeChange.Formatting:
                    ModifiedMemberRanges.Remove(memberKey);
                    return true;
                case MemberRangeChange.All:
                    ModifiedMemberRanges.Remove(memberKey);
                    return true;
                default:
                break;
            } // Eo switch
            return false;
        } // Eo method CheckAndRemove
        /// <summary>
        /// Removes the entry whenever it is present, whatever kind of change it records.
        /// </summary>
        public bool CheckAndRemove(string memberKey)
        {
            if (ModifiedMemberRanges.ContainsKey(memberKey))
            {
                ModifiedMemberRanges.Remove(memberKey);
                return true;
            }
            return false;
        } // Eo method CheckAndRemove

        public void AddModifiedMemberRange(MemberRange mRange)
        {
            this.report.Matrix.AddModifiedMemberRange(mRange);
        } // Eo method AddModifiedMemberRange

        /// <summary>
        /// These three methods hand the deserialized tables straight to the matrix; nothing is kept
        /// in this object.
        /// </summary>
        internal void AddDeserializedTupleSizes(Hashtable tupleSizes)
        {
            this.report.Matrix.AddModifiedTupleSizes(tupleSizes);
        } // Eo AddDeserializedTupleSizes

        internal void AddDeserializedHeaders(ArrayList rowHeaders, ArrayList columnHeaders)
        {
            this.report.Matrix.AddModifiedHeaders(rowHeaders, columnHeaders);
        } // Eo AddDeserializedHeaders

        internal void AddDeserializedFields(Hashtable fields)
        {
            this.report.Matrix.AddModifiedFields(fields);
        } // Eo AddDeserializedFields

        internal MatrixAppearanceBackup MatrixBackup
        {
            get
            {
                return this.backup;
            }
        }
		// Serialization Of Appearance
		public string Serialize()
		{
			// The writer receives this object and produces the serialized text from its state.
			AppearanceWriter aw = new AppearanceWriter(this);
			return aw.Serialize();
		}
	} // Eo class Appearance
} // Eo namespace LanveRel.GridServices.Appearance
