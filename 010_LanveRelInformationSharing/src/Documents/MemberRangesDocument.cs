/*
 * Holds the ranges selected in a parent grid document's report matrix, in five collections by
 * kind, and turns finished formatting commands into range formats for them.
 * OnCommandExecutionFinished branches on the command's runtime type. A newly applied style bumps
 * the appearance generation, reads each selected range's existing formats, passes them through the
 * matching Apply*Format helper and stores all results in one undo history call, while undo and
 * redo go to the appearance. Number style and decimal commands instead edit the measure's numeric
 * mask and push it into value ranges. RefreshCommandsState then enables commands and mirrors the
 * selected format's state.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Styles;
using Prism.Runtime.Common.Collections;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.Repository;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.DataFormatting;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;

using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Appearance.Styles;
using LanveRel.GridServices.Matrix;
using IIAS = LanveRel.IntelliAppServices;

using LanveRel.Visualization;
using LanveRel.Visualization.SIGrid;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using System.Xml.Linq;
namespace LanveRel.InformationSharing.Documents
{
    // The attributes bind the formatting commands and a date-time formatting view to this document
    // as its context. OnCommandExecutionFinished reacts to these commands by their runtime type,
    // and RefreshCommandsState and SetTotalCommandsState look commands up by name in
    // ContextCommands to enable them and set their state.
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignRightCommand")]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeBorderStyleColorCommand")]
    [AttachView("LanveRel.InformationSharing.CanvasViews.Sheet.DateTimeFormattingControl")]
    [AttachContextCommand("Prism.Runtime.AES.Commands.SetChildrenInContextCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.FormatCellsCommand")]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontCommand")]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontNameCommand")]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand")]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToBoldCommand")]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToItalicCommand")]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToUnderlineCommand")]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand")]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignLeftCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignCenterCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignTopCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignMiddleCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignBottomCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.SetCommaStyleCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.SetCurrencyStyleCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.SetPercentageStyleCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.IncreaseDecimalCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.DecreaseDecimalCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.ShowValuesCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.GroupRangesCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.GroupAllRangesCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.SetDateTimeStyleCommand")]
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.SetBorderCommand")]
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeBorderColorCommand")]
    public class MemberRangesDocument : HistoryDocument
    {
        // Backing store of SlicerDID. This class only reads and writes it through that property
        // and no constructor sets it, so it stays null until a caller assigns it.
        string slicerDID;

        /// <summary>
		/// Initializes a new instance of the <see cref="MemberRangesDocument"/> class.
		/// 
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="parent">Parent.</param>
        public MemberRangesDocument(string title, IDocument parent) : base(parent)
        {
			// Every constructor ends with the same AddDocument call on _env.RDT, made after the
			// base constructor has run and the title, if any, is set.
			Title = title;
			_env.RDT.AddDocument(this);
        }

        public MemberRangesDocument(MatrixRangeCollection memberRanges, string title, IDocument parent)
			: base(parent)
        {
			this.Title = title;
			for (int i = 0; i < memberRanges.Count; i++)
            {
                this.memberRanges.Add(memberRanges[i]);
            }

            // From here the field refers to the caller's collection object, so the document and
            // the caller share one instance until ClearSelectedRanges assigns a new, empty one.
            this.memberRanges = memberRanges;
			_env.RDT.AddDocument(this);
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="MemberRangesDocument"/> class.
		/// 
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="parent">Parent.</param>
		/// <param name="DID">DID.</param>
        public MemberRangesDocument(string title, IDocument parent, string DID) : base(parent, DID)
        {
            // Writes the _title backing field directly instead of the Title property used by the
            // first two constructors; the DID goes to the base constructor.
            _title = title;
			_env.RDT.AddDocument(this);
        }

		// Builds a document with no title; the parent and DID go to the base constructor, and the
		// selections start empty.
		public MemberRangesDocument(IDocument parent, string did) : base(parent, did)
		{
			_env.RDT.AddDocument(this);
		}

        /// <summary>
        /// Applies the font format.
        /// 
        /// </summary>
        /// <returns>The font format.</returns>
        /// <param name="range">Range.</param>
        /// <param name="formats">Formats.</param>
        /// <param name="source">Source.</param>
        protected ArrayList ApplyFontFormat(
			IMatrixRange range, 
			ArrayList formats,
			ICommand source)
        {
			// Every Apply*Format helper follows this pattern. It raises CurrentRank once per call,
			// so all formats returned share one rank above every earlier one. It swaps each
			// default format for a new one tied to this range, skips member-range formats under a
			// spanned selection, then stamps the rank, adds a modification flag and sets one style
			// property. Example: three input formats, the second a MemberRangeFormat, with the
			// range selected in Spanned mode, give a list of two. Parent must be a GridDocument
			// and source a ChangeFontCommand, because both are dereferenced after an unchecked
			// as-cast.
			GridDocument doc = Parent as GridDocument;
			IRangeFormat format = null;
			ArrayList newFormats = new ArrayList();
			
			doc.Report.Appearance.CurrentRank++;
			for (int i = 0; i < formats.Count; i++)
			{
				format = formats[i] as IRangeFormat;

				// A default format is never edited in place. A new format built for this range by
				// the appearance takes its place in the result, and the factory gets the property
				// being changed (Any for member and field kinds here). A default format of none of
				// the listed kinds falls through and is itself modified.
				if (format.IsDefaultFormat)
				{
					if (format is MemberRangeFormat)
					{
						// With a spanned selection in Spanned mode, the member-range format is
						// left out of the result entirely, so nothing for it reaches the undo
						// history.
						if (range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
						{
							continue;
						}
						else
						{							
							format = doc.Report.Appearance.CreateNewMemberRangeFormat(range as MemberRange, RangeFormatModification.Any);
						}
					}
					else if (format is ValueRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewValueRangeFormat(range as MemberRange, RangeFormatModification.FontStyle);
					}
					else if (format is FieldRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewFieldRangeFormat(range as FieldRange, RangeFormatModification.Any);
					}
					else if (format is DimensionRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewDimensionRangeFormat(range as DimensionRange, RangeFormatModification.FontStyle);
					}
					else if (format is SpannedMemberRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewSpannedMemberRangeFormat(range as MemberRange, RangeFormatModification.FontStyle);
					}
				}
				else
				{
					// Non-default member-range formats follow the same spanned rule, so an
					// existing format is also left untouched under a Spanned selection.
					if ((format is MemberRangeFormat) && range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
					{
						continue;
					}
				}

			    // All formats from this call get the rank raised at the top of the method. For
			    // example, CurrentRank 7 becomes 8 and each returned format carries 8, which
			    // outranks formats made by earlier calls.
			    format.Rank = doc.Report.Appearance.CurrentRank;
				format.Modifications |= RangeFormatModification.FontStyle;

				// ModifyFont is given this format's own current font, and its return value becomes
				// the format's font, so each format is modified separately.
				format.Style.TextFont = (source as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand).ModifyFont(format.Style.TextFont);

				// The Changed* flags record which attribute the command toggled, one flag per
				// command type. A command that is none of the three subtypes sets none of them.
				if (source is Prism.Runtime.AES.IntelliTheme.ChangeFontToBoldCommand)
				{
					format.Style.ChangedBold = true;
					format.Style.ChangedBold = true;
				}
				else if (source is Prism.Runtime.AES.IntelliTheme.ChangeFontToItalicCommand)
				{
					format.Style.ChangedItalic = true;
				}
				else if (source is Prism.Runtime.AES.IntelliTheme.ChangeFontToUnderlineCommand)
				{
					format.Style.ChangedUnderline = true;
				}
				
				newFormats.Add(format);
			}
			
			return newFormats;
        }

		/// <summary>
		/// Applies the font size format.
		/// 
		/// </summary>
		/// <returns>The font size format.</returns>
		/// <param name="range">Range.</param>
		/// <param name="formats">Formats.</param>
		/// <param name="source">Source.</param>
		protected ArrayList ApplyFontSizeFormat(
			IMatrixRange range, 
			ArrayList formats,
			ICommand source)
		{
			// Same rank, default-replacement and spanned rules as ApplyFontFormat. Only the
			// modification flag differs: dimension, value and spanned kinds are created with
			// FontSize, while member and field defaults are created with Any before FontSize is
			// added.
			GridDocument doc = Parent as GridDocument;
			IRangeFormat format = null;
			ArrayList newFormats = new ArrayList();
			
			doc.Report.Appearance.CurrentRank++;
			for (int i = 0; i < formats.Count; i++)
			{
				format = formats[i] as IRangeFormat;

				if (format.IsDefaultFormat)
				{
					if (format is MemberRangeFormat)
					{
						if (range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
						{
							continue;
						}
						else
						{							
							format = doc.Report.Appearance.CreateNewMemberRangeFormat(range as MemberRange, RangeFormatModification.Any);
						}
					}
					else if (format is ValueRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewValueRangeFormat(range as MemberRange, RangeFormatModification.FontSize);
					}
					else if (format is FieldRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewFieldRangeFormat(range as FieldRange, RangeFormatModification.Any);
					}
					else if (format is DimensionRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewDimensionRangeFormat(range as DimensionRange, RangeFormatModification.FontSize);
					}
					else if (format is SpannedMemberRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewSpannedMemberRangeFormat(range as MemberRange, RangeFormatModification.FontSize);
					}
				}
				else
				{
					if ((format is MemberRangeFormat) && range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
					{
						continue;
					}
				}

			    format.Rank = doc.Report.Appearance.CurrentRank;
				format.Modifications |= RangeFormatModification.FontSize;
				// After each font change, the command's PreviousFont is overwritten with the
				// result. When the loop ends it holds the font of the last format processed; a
				// list whose formats are all skipped leaves it as it was.
				format.Style.TextFont = (source as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand).ModifyFont(format.Style.TextFont);
				(source as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand).PreviousFont = format.Style.TextFont;
				newFormats.Add(format);
			}
			
			return newFormats;
		}
		
		/// <summary>
		/// Applies the font name format.
		/// 
		/// </summary>
		/// <returns>The font name format.</returns>
		/// <param name="range">Range.</param>
		/// <param name="formats">Formats.</param>
		/// <param name="source">Source.</param>
		protected ArrayList ApplyFontNameFormat(
			IMatrixRange range, 
			ArrayList formats,
			ICommand source)
		{
			// Same pattern as ApplyFontFormat with the FontName flag. Here field-range defaults
			// are created with FontName rather than Any, while member defaults still use Any.
			GridDocument doc = Parent as GridDocument;
			IRangeFormat format = null;
			ArrayList newFormats = new ArrayList();
			
			doc.Report.Appearance.CurrentRank++;
			for (int i = 0; i < formats.Count; i++)
			{
				format = formats[i] as IRangeFormat;

				if (format.IsDefaultFormat)
				{
					if (format is MemberRangeFormat)
					{
						if (range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
						{
							continue;
						}
						else
						{							
							format = doc.Report.Appearance.CreateNewMemberRangeFormat(range as MemberRange, RangeFormatModification.Any);
						}
					}
					else if (format is ValueRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewValueRangeFormat(range as MemberRange, RangeFormatModification.FontName);
					}
					else if (format is FieldRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewFieldRangeFormat(range as FieldRange, RangeFormatModification.FontName);
					}
					else if (format is DimensionRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewDimensionRangeFormat(range as DimensionRange, RangeFormatModification.FontName);
					}				
					else if (format is SpannedMemberRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewSpannedMemberRangeFormat(range as MemberRange, RangeFormatModification.FontName);
					}
				}
				else
				{
					if ((format is MemberRangeFormat) && range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
					{
						continue;
					}
				}

			    format.Rank = doc.Report.Appearance.CurrentRank;
				format.Modifications |= RangeFormatModification.FontName;
				format.Style.TextFont = (source as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand).ModifyFont(format.Style.TextFont);
				newFormats.Add(format);
			}
			
			return newFormats;
		}

		/// <summary>
		/// Applies the font color format.
		/// 
		/// </summary>
		/// <returns>The font color format.</returns>
		/// <param name="range">Range.</param>
		/// <param name="formats">Formats.</param>
		/// <param name="source">Source.</param>
		protected ArrayList ApplyFontColorFormat(
			IMatrixRange range, 
			ArrayList formats,
			ICommand source)
		{
			// Same pattern with the ForeColor flag. Source must be a ChangeFontColorCommand, whose
			// NewColor replaces the foreground color of every returned format.
			GridDocument doc = Parent as GridDocument;
			IRangeFormat format = null;
			ArrayList newFormats = new ArrayList();
			
			doc.Report.Appearance.CurrentRank++;
			for (int i = 0; i < formats.Count; i++)
			{
				format = formats[i] as IRangeFormat;

				if (format.IsDefaultFormat)
				{
					if (format is MemberRangeFormat)
					{
						if (range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
						{
							continue;
						}
						else
						{							
							format = doc.Report.Appearance.CreateNewMemberRangeFormat(range as MemberRange, RangeFormatModification.Any);
						}
					}
					else if (format is ValueRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewValueRangeFormat(range as MemberRange, RangeFormatModification.ForeColor);
					}
					else if (format is FieldRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewFieldRangeFormat(range as FieldRange, RangeFormatModification.Any);
					}
					else if (format is DimensionRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewDimensionRangeFormat(range as DimensionRange, RangeFormatModification.ForeColor);
					}
					else if (format is SpannedMemberRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewSpannedMemberRangeFormat(range as MemberRange, RangeFormatModification.ForeColor);
					}
				}
				else
				{
					if ((format is MemberRangeFormat) && range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
					{
						continue;
					}
				}

			    format.Rank = doc.Report.Appearance.CurrentRank;
				format.Modifications |= RangeFormatModification.ForeColor;
				format.Style.ForeColor = (source as ChangeFontColorCommand).NewColor;
				newFormats.Add(format);
			}
			
			return newFormats;
        }

		/// <summary>
		/// Applies the color of the back.
		/// 
		/// </summary>
		/// <returns>The back color format.</returns>
		/// <param name="range">Range.</param>
		/// <param name="formats">Formats.</param>
		/// <param name="source">Source.</param>
		protected ArrayList ApplyBackColorFormat(
			IMatrixRange range, 
			ArrayList formats,
			ICommand source)
		{
			// Same pattern with the BackColor flag. Source is read as a ChangeColorCommand, so the
			// ChangeBackColorCommand that leads here has to be one for NewColor to be read.
			GridDocument doc = Parent as GridDocument;
			IRangeFormat format = null;
			ArrayList newFormats = new ArrayList();
			
			doc.Report.Appearance.CurrentRank++;
			for (int i = 0; i < formats.Count; i++)
			{
				format = formats[i] as IRangeFormat;

				if (format.IsDefaultFormat)
				{
					if (format is MemberRangeFormat)
					{
						if (range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
						{
							continue;
						}
						else
						{							
							format = doc.Report.Appearance.CreateNewMemberRangeFormat(range as MemberRange, RangeFormatModification.Any);
						}
					}
					else if (format is ValueRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewValueRangeFormat(range as MemberRange, RangeFormatModification.BackColor);
					}
					else if (format is FieldRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewFieldRangeFormat(range as FieldRange, RangeFormatModification.Any);
					}
					else if (format is DimensionRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewDimensionRangeFormat(range as DimensionRange, RangeFormatModification.BackColor);
					}
					else if (format is SpannedMemberRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewSpannedMemberRangeFormat(range as MemberRange, RangeFormatModification.BackColor);
					}
				}
				else
				{
					if ((format is MemberRangeFormat) && range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
					{
						continue;
					}
				}

			    format.Rank = doc.Report.Appearance.CurrentRank;
				format.Modifications |= RangeFormatModification.BackColor;
				format.Style.BackColor = (source as ChangeColorCommand).NewColor;
				newFormats.Add(format);
			}
			
			return newFormats;
		}

		/// <summary>
		/// Applies the group format.
		/// 
		/// </summary>
		/// <returns>The grouping format.</returns>
		/// <param name="range">Range.</param>
		/// <param name="formats">Formats.</param>
		/// <param name="source">Source.</param>
		protected ArrayList ApplyGroupFormat(IMatrixRange range, ArrayList formats, ICommand source)
		{
			// Same pattern with the Grouping flag. Every returned format's Grouped style takes the
			// source StateCommand's State, so one call groups or ungroups all of them together.
			GridDocument doc = Parent as GridDocument;
			IRangeFormat format = null;
			ArrayList newFormats = new ArrayList();
			
			doc.Report.Appearance.CurrentRank++;
			for (int i = 0; i < formats.Count; i++)
			{
				format = formats[i] as IRangeFormat;

				if (format.IsDefaultFormat)
				{
					if (format is MemberRangeFormat)
					{
						if (range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
						{
							continue;
						}
						else
						{							
							format = doc.Report.Appearance.CreateNewMemberRangeFormat(range as MemberRange, RangeFormatModification.Any);
						}
					}
					else if (format is ValueRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewValueRangeFormat(range as MemberRange, RangeFormatModification.Grouping);
					}
					else if (format is FieldRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewFieldRangeFormat(range as FieldRange, RangeFormatModification.Grouping);
					}
					else if (format is DimensionRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewDimensionRangeFormat(range as DimensionRange, RangeFormatModification.Grouping);
					}
					else if (format is SpannedMemberRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewSpannedMemberRangeFormat(range as MemberRange, RangeFormatModification.Grouping);
					}
				}
				else
				{
					if ((format is MemberRangeFormat) && range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
					{
						continue;
					}
				}

			    format.Rank = doc.Report.Appearance.CurrentRank;
				format.Modifications |= RangeFormatModification.Grouping;
				format.Style.Grouped = (source as StateCommand).State;
				newFormats.Add(format);
			}
			
			return newFormats;
		}

		/// <summary>
		/// Applies the alignment format.
		/// 
		/// </summary>
		/// <returns>The alignment format.</returns>
		/// <param name="range">Range.</param>
		/// <param name="formats">Formats.</param>
		/// <param name="source">Source.</param>
		protected ArrayList ApplyAlignmentFormat(
			IMatrixRange range, 
			ArrayList formats,
			ICommand source)
		{
			// Same pattern with the Alignment flag. Each format's new alignment comes from
			// AlignmentManager.ChangeTextAlignment, applied to that format's current alignment and
			// the command's requested TextAlignment.
			GridDocument doc = Parent as GridDocument;
			IRangeFormat format = null;
			ArrayList newFormats = new ArrayList();
			
			doc.Report.Appearance.CurrentRank++;
			for (int i = 0; i < formats.Count; i++)
			{
				format = formats[i] as IRangeFormat;

				if (format.IsDefaultFormat)
				{
					if (format is MemberRangeFormat)
					{
						if (range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
						{
							continue;
						}
						else
						{							
							format = doc.Report.Appearance.CreateNewMemberRangeFormat(range as MemberRange, RangeFormatModification.Any);
						}
					}
					else if (format is ValueRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewValueRangeFormat(range as MemberRange, RangeFormatModification.Alignment);
					}
					else if (format is FieldRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewFieldRangeFormat(range as FieldRange, RangeFormatModification.Any);
					}
					else if (format is DimensionRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewDimensionRangeFormat(range as DimensionRange, RangeFormatModification.Alignment);
					}
					else if (format is SpannedMemberRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewSpannedMemberRangeFormat(range as MemberRange, RangeFormatModification.Alignment);
					}
				}
				else
				{
					if ((format is MemberRangeFormat) && range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
					{
						continue;
					}
				}

			    format.Rank = doc.Report.Appearance.CurrentRank;
				format.Modifications |= RangeFormatModification.Alignment;
				format.Style.TextAlignment = AlignmentManager.ChangeTextAlignment(format.Style.TextAlignment, (source as LanveRel.InformationSharing.Commands.TextAlignCommand).TextAlignment);

				// After the loop, the command gets SetAlignment with the alignment held by format,
				// which is the last format read from the list. A format skipped by continue still
				// counts, since it was assigned before the skip.
				newFormats.Add(format);
			}

			(source as LanveRel.InformationSharing.Commands.TextAlignCommand).SetAlignment(format.Style.TextAlignment);

			return newFormats;
		}

		/// <summary>
		/// Applies the color of the border.
		/// 
		/// </summary>
		/// <returns>The border color format.</returns>
		/// <param name="range">Range.</param>
		/// <param name="formats">Formats.</param>
		/// <param name="source">Source.</param>
		protected ArrayList ApplyBorderColorFormat(
			IMatrixRange range, 
			ArrayList formats,
			ICommand source)
		{
			// Same pattern with the BorderColor flag, here added before the rank is stamped. The
			// command's NewColor becomes the Border.Color of each returned format.
			GridDocument doc = Parent as GridDocument;
			IRangeFormat format = null;
			ArrayList newFormats = new ArrayList();
			
			doc.Report.Appearance.CurrentRank++;
			for (int i = 0; i < formats.Count; i++)
			{
				format = formats[i] as IRangeFormat;

				if (format.IsDefaultFormat)
				{
					if (format is MemberRangeFormat)
					{
						if (range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
						{
							continue;
						}
						else
						{							
							format = doc.Report.Appearance.CreateNewMemberRangeFormat(range as MemberRange, RangeFormatModification.Any);
						}
					}
					else if (format is ValueRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewValueRangeFormat(range as MemberRange, RangeFormatModification.BorderColor);
					}
					else if (format is FieldRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewFieldRangeFormat(range as FieldRange, RangeFormatModification.BorderColor);
					}
					else if (format is DimensionRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewDimensionRangeFormat(range as DimensionRange, RangeFormatModification.BorderColor);
					}
					else if (format is SpannedMemberRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewSpannedMemberRangeFormat(range as MemberRange, RangeFormatModification.BorderColor);
					}
				}
				else
				{
					// We don't want to alter a spanned format, its selected through a Member(Value?) range selection
					if ((format is MemberRangeFormat) && range.SpannedSelection && range.SelectionMode.Equals(RangeSelectionMode.Spanned))
					{
						continue;
					}
				}
			    format.Modifications |= RangeFormatModification.BorderColor;
			    format.Rank = doc.Report.Appearance.CurrentRank;
				format.Style.Border.Color = (source as ChangeBorderColorCommand).NewColor;
				newFormats.Add(format);
			}
			
			return newFormats;
		}

		/// <summary>
		/// Applies the border format.
		/// 
		/// </summary>
		/// <returns>The border format.</returns>
		/// <param name="range">Range.</param>
		/// <param name="formats">Formats.</param>
		/// <param name="source">Source.</param>
		protected ArrayList ApplyBorderFormat(
			IMatrixRange range, 
			ArrayList formats,
			ICommand source)
		{
			// Same rank and default-replacement pattern as the other helpers. Here a member-range
			// format is also skipped when a spanned selection is in DimensionPattern or
			// SlicerTotal mode, not only in Spanned mode. The border type on the SetBorderCommand
			// then picks one edge action, and every format left in the list gets the Borders flag
			// at the end.
			GridDocument doc = Parent as GridDocument;
			IRangeFormat format = null;
			
			doc.Report.Appearance.CurrentRank++;
			ArrayList newFormats = new ArrayList();
			
			for (int i = 0; i < formats.Count; i++)
			{
				format = formats[i] as IRangeFormat;

				if (format.IsDefaultFormat)
				{
					if (format is MemberRangeFormat)
					{
						if (range.SpannedSelection && (range.SelectionMode.Equals(RangeSelectionMode.Spanned) || range.SelectionMode.Equals(RangeSelectionMode.DimensionPattern) || range.SelectionMode.Equals(RangeSelectionMode.SlicerTotal)))
						{
							continue;
						}
						else
						{							
							format = doc.Report.Appearance.CreateNewMemberRangeFormat(range as MemberRange, RangeFormatModification.Any);
						}
					}
					else if (format is ValueRangeFormat)
					{
						// The value-range default gets Borders both at creation and right after.
						// OR-ing the flag again at the end of the loop changes nothing.
						format = doc.Report.Appearance.CreateNewValueRangeFormat(range as MemberRange, RangeFormatModification.Borders);
						format.Modifications |= RangeFormatModification.Borders;
					}
					else if (format is FieldRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewFieldRangeFormat(range as FieldRange, RangeFormatModification.Any);
					}
					else if (format is SpannedMemberRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewSpannedMemberRangeFormat(range as MemberRange, RangeFormatModification.Borders);
					}
					else if (format is DimensionRangeFormat)
					{
						format = doc.Report.Appearance.CreateNewDimensionRangeFormat(range as DimensionRange, RangeFormatModification.Borders);
					}
				}
				else
				{
					// We don't want to alter a spanned format, its selected through a Member(Value?) range selection
					if ((format is MemberRangeFormat) && range.SpannedSelection && (range.SelectionMode.Equals(RangeSelectionMode.Spanned) || range.SelectionMode.Equals(RangeSelectionMode.DimensionPattern) || range.SelectionMode.Equals(RangeSelectionMode.SlicerTotal)))
					{
						continue;
					}
				}

			    format.Rank = doc.Report.Appearance.CurrentRank;
				
				// The edge checks run in the order Left, Right, Top, Bottom, None, Outline, Box.
				// Only the first check whose bits are all present in BorderEdgeType runs, so
				// Left|Top only sets a left edge. A single-edge branch replaces that edge with a
				// new one, so its previous color, width and dash style are discarded.
				if (((source as SetBorderCommand).BorderEdgeType & BorderEdgeType.Left) == BorderEdgeType.Left)
				{
					format.Style.Border.LeftEdge = new BorderEdge(BorderEdgeType.Left);
					format.Style.Border.LeftEdge.Rank = format.Rank;
					// When the border has no default edge yet, the new left edge itself becomes
					// the default, so the type bit OR'd next lands on that same edge object.
					if (format.Style.Border.DefaultBorderEdge == null)
					{
						format.Style.Border.DefaultBorderEdge = format.Style.Border.LeftEdge;
					}
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Left;
					// Color, width and dash style come from the command. The edge rank is stamped
					// again after them, with the same value set when the edge was created.
					format.Style.Border.LeftEdge.Color = (source as SetBorderCommand).BorderColor;		
					format.Style.Border.LeftEdge.Width = (source as SetBorderCommand).BorderWidth;
					format.Style.Border.LeftEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					format.Style.Border.LeftEdge.Rank = format.Rank;
				}
				else if (((source as SetBorderCommand).BorderEdgeType & BorderEdgeType.Right) == BorderEdgeType.Right)
				{
					// Right, top and bottom branches mirror the left one: replace the edge, make
					// it the default if none exists, OR its bit into the default's type, then copy
					// the command's style and rank.
					format.Style.Border.RightEdge = new BorderEdge(BorderEdgeType.Right);
					format.Style.Border.RightEdge.Rank = format.Rank;
					if (format.Style.Border.DefaultBorderEdge == null)
					{
						format.Style.Border.DefaultBorderEdge = format.Style.Border.RightEdge;
					}
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Right;
					format.Style.Border.RightEdge.Color = (source as SetBorderCommand).BorderColor;
					format.Style.Border.RightEdge.Width = (source as SetBorderCommand).BorderWidth;		
					format.Style.Border.RightEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					format.Style.Border.RightEdge.Rank = format.Rank;
				}
				else if (((source as SetBorderCommand).BorderEdgeType & BorderEdgeType.Top) == BorderEdgeType.Top)
				{
					format.Style.Border.TopEdge = new BorderEdge(BorderEdgeType.Top);
					format.Style.Border.TopEdge.Rank = format.Rank;
					if (format.Style.Border.DefaultBorderEdge == null)
					{
						format.Style.Border.DefaultBorderEdge = format.Style.Border.TopEdge;
					}
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Top;
					format.Style.Border.TopEdge.Color = (source as SetBorderCommand).BorderColor;
					format.Style.Border.TopEdge.Width = (source as SetBorderCommand).BorderWidth;		
					format.Style.Border.TopEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					format.Style.Border.TopEdge.Rank = format.Rank;
				}
				else if (((source as SetBorderCommand).BorderEdgeType & BorderEdgeType.Bottom) == BorderEdgeType.Bottom)
				{
					format.Style.Border.BottomEdge = new BorderEdge(BorderEdgeType.Bottom);
					format.Style.Border.BottomEdge.Rank = format.Rank;
					if (format.Style.Border.DefaultBorderEdge == null)
					{
						format.Style.Border.DefaultBorderEdge = format.Style.Border.BottomEdge;
					}
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;
					format.Style.Border.BottomEdge.Color = (source as SetBorderCommand).BorderColor;
					format.Style.Border.BottomEdge.Width = (source as SetBorderCommand).BorderWidth;		
					format.Style.Border.BottomEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					format.Style.Border.BottomEdge.Rank = format.Rank;
				}
				else if (((source as SetBorderCommand).BorderEdgeType & BorderEdgeType.None) == BorderEdgeType.None)
				{
					// Clearing removes the edges. This branch does not create a default edge; it
					// only resets the type of the one already there to None.
					format.Style.Border.ClearEdges();
					format.Style.Border.DefaultBorderEdge.Type = BorderEdgeType.None;
				}
				else if (((source as SetBorderCommand).BorderEdgeType & BorderEdgeType.Outline) == BorderEdgeType.Outline)
				{
					// Outline replaces all four edges and sets the default edge's type to Outline
					// plus all four side bits. UpdateEdgesRank then restamps every edge with the
					// format's rank, and the command's color, width and dash style are copied to
					// the default edge, the border and each edge.
					format.Style.Border.LeftEdge = new BorderEdge(BorderEdgeType.Left);
					format.Style.Border.RightEdge = new BorderEdge(BorderEdgeType.Right);
					format.Style.Border.TopEdge = new BorderEdge(BorderEdgeType.Top);
					format.Style.Border.BottomEdge = new BorderEdge(BorderEdgeType.Bottom);
					format.Style.Border.DefaultBorderEdge.Type = BorderEdgeType.Outline;
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Left;
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Top;
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Right;
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;
					format.Style.Border.UpdateEdgesRank(format.Rank);
                    format.Style.Border.DefaultBorderEdge.Color = (source as SetBorderCommand).BorderColor;		
					format.Style.Border.DefaultBorderEdge.Width = (source as SetBorderCommand).BorderWidth;		
					format.Style.Border.DefaultBorderEdge.DashStyle = (source as SetBorderCommand).BorderStyle;

					format.Style.Border.Color = (source as SetBorderCommand).BorderColor;
					if (format.Style.Border.LeftEdge != null)
					{
						format.Style.Border.LeftEdge.Color = (source as SetBorderCommand).BorderColor;
						format.Style.Border.LeftEdge.Width = (source as SetBorderCommand).BorderWidth;		
						format.Style.Border.LeftEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					}
					if (format.Style.Border.RightEdge != null)					
					{
						format.Style.Border.RightEdge.Color = (source as SetBorderCommand).BorderColor;
						format.Style.Border.RightEdge.Width = (source as SetBorderCommand).BorderWidth;		
						format.Style.Border.RightEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					}
					if (format.Style.Border.TopEdge != null)						
					{
						format.Style.Border.TopEdge.Color = (source as SetBorderCommand).BorderColor;
						format.Style.Border.TopEdge.Width = (source as SetBorderCommand).BorderWidth;		
						format.Style.Border.TopEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					}
					if (format.Style.Border.BottomEdge != null)						
					{
						format.Style.Border.BottomEdge.Color = (source as SetBorderCommand).BorderColor;						
						format.Style.Border.BottomEdge.Width = (source as SetBorderCommand).BorderWidth;		
						format.Style.Border.BottomEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					}
				}
				else if (((source as SetBorderCommand).BorderEdgeType & BorderEdgeType.Box) == BorderEdgeType.Box)
				{
					// Box does the same as Outline, with Box as the base type bit.
					// OnCommandExecutionFinished adds extra rank and ParticipatingRanges handling
					// only for Outline.
					format.Style.Border.LeftEdge = new BorderEdge(BorderEdgeType.Left);
					format.Style.Border.RightEdge = new BorderEdge(BorderEdgeType.Right);
					format.Style.Border.TopEdge = new BorderEdge(BorderEdgeType.Top);
					format.Style.Border.BottomEdge = new BorderEdge(BorderEdgeType.Bottom);
					format.Style.Border.DefaultBorderEdge.Type = BorderEdgeType.Box;
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Left;
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Top;
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Right;
					format.Style.Border.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;
					format.Style.Border.UpdateEdgesRank(format.Rank);
					format.Style.Border.DefaultBorderEdge.Color = (source as SetBorderCommand).BorderColor;		
					format.Style.Border.DefaultBorderEdge.Width = (source as SetBorderCommand).BorderWidth;		
					format.Style.Border.DefaultBorderEdge.DashStyle = (source as SetBorderCommand).BorderStyle;

					format.Style.Border.Color = (source as SetBorderCommand).BorderColor;
					if (format.Style.Border.LeftEdge != null)
					{
						format.Style.Border.LeftEdge.Color = (source as SetBorderCommand).BorderColor;							
						format.Style.Border.LeftEdge.Width = (source as SetBorderCommand).BorderWidth;
						format.Style.Border.LeftEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					}
					if (format.Style.Border.RightEdge != null)						
					{
						format.Style.Border.RightEdge.Color = (source as SetBorderCommand).BorderColor;							
						format.Style.Border.RightEdge.Width = (source as SetBorderCommand).BorderWidth;	
						format.Style.Border.RightEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					}
					if (format.Style.Border.TopEdge != null)						
					{
						format.Style.Border.TopEdge.Color = (source as SetBorderCommand).BorderColor;							
						format.Style.Border.TopEdge.Width = (source as SetBorderCommand).BorderWidth;	
						format.Style.Border.TopEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					}
					if (format.Style.Border.BottomEdge != null)						
					{
						format.Style.Border.BottomEdge.Color = (source as SetBorderCommand).BorderColor;							
						format.Style.Border.BottomEdge.Width = (source as SetBorderCommand).BorderWidth;		
						format.Style.Border.BottomEdge.DashStyle = (source as SetBorderCommand).BorderStyle;
					}
				}
                // Every format that reached this point gets the Borders flag, whichever edge
                // branch ran, including when no branch matched and the border was left as it was.
                format.Modifications |= RangeFormatModification.Borders;
				newFormats.Add(format);
			}
			
			return newFormats;
        }

        private MeasureItem GetMeasureItem(string measureId)
        {
            // Searches the parent grid's MeasuresPanel for the first MeasureItem whose Key equals
            // measureId, and returns null when none matches. The panel must be a DataPanel for the
            // cast to succeed.
            return ((DataPanel)((GridDocument)Parent).Data.Panels.Get<MeasuresPanel>())
                            .Items.OfType<MeasureItem>()
                            .Where(m => m.Key.Equals(measureId))
                            .FirstOrDefault();
        }

        /// <summary>
        /// Gets the contexted numeric mask.
        /// </summary>
        /// <param name="createIfNotFound">If set to <c>true</c> create if not found.</param>
        /// <returns>The contexted numeric mask.</returns>
        private NumericMask GetContextedNumericMask(bool createIfNotFound)
        {
            NumericMask mask;
            NumericMaskFormat format;

            // The mask belongs to the measure whose key is the UniqueID of the first selected
            // member range, so only that range decides which mask is read or changed. With no
            // member ranges there is nothing to look up.
            if (this.memberRanges == null || this.memberRanges.Count == 0)
                return null;

            GridDocument doc = (GridDocument)Parent;

            // This lookup runs before the try block, so it happens while _isUpdatingWidgetData is
            // untouched. The first selected range must be a MemberRange for the cast.
            MeasureItem measure = GetMeasureItem(((MemberRange)this.memberRanges[0]).Member.UniqueID);

            try
            {
                // The parent's _isUpdatingWidgetData stays true while the measure's formats are
                // read or added. It is reset in finally, which also runs on each early return
                // inside the try.
                doc._isUpdatingWidgetData = true;

                if (measure == null)
                    return null;

                // When the measure has no formats, or none of them is a NumericMaskFormat, a new
                // one is added only if createIfNotFound is true. Otherwise null is returned and
                // the measure is left unchanged.
                if (!measure.HasFormats || (format = measure.Formats.OfType<NumericMaskFormat>().FirstOrDefault()) == null)
                {
                    if (!createIfNotFound)
                        return null;

                    format = new NumericMaskFormat();
                    measure.Formats.Add(format);
                }

                // A mask that is not a NumericMask is treated as missing. With createIfNotFound
                // true, a new NumericMask takes its place, using the current culture's LCID.
                if ((mask = format.Mask as NumericMask) == null)
                {
                    if (!createIfNotFound)
                        return null;

                    mask = new NumericMask();
                    format.Mask = mask;
                    mask.LCID = Culture.Current.LCID;
                }
            }
            finally
            {
                doc._isUpdatingWidgetData = false;
            }

            return mask;
        }

        /// <summary>
        /// Refreshes the contexted mask.
        /// </summary>
        /// <param name="mask">The numeric mask.</param>
        private void RefreshContextedMask(NumericMask mask)
        {
            // Pushes mask into the DataBoundStyle of every ValueRange in the strip covered by each
            // cell of the first member range. For a column header, that is all rows of the cell's
            // columns; otherwise it is the cell's rows, starting at column 0 across the grid
            // view's columns. Example: a column-header cell with rect X 3 and width 2 covers
            // columns 3 and 4 in every row.
            if (this.memberRanges == null || this.memberRanges.Count == 0)
                return;

            GridDocument doc = (GridDocument)Parent;

            MemberRange range = (MemberRange)this.memberRanges[0];

            foreach (var cell in range.Cells.Values.OfType<ICell>())
            {
                Rectangle rect = cell.GetRectangle();

                int fromRow = 0;
                int toRow = 0;

                int fromCol = 0;
                int toCol = 0;

                // Rectangle Right and Bottom are exclusive, hence the minus one for the last
                // covered column or row.
                if (range.IsColumnHeader)
                {
                    fromRow = 0;
                    toRow = ((GridView)doc.View).RowsCount - 1;
                    fromCol = rect.X;
                    toCol = rect.Right - 1;
                }
                else
                {
                    fromRow = rect.Y;
                    toRow = rect.Bottom - 1;

                    fromCol = 0;
                    toCol = ((GridView)doc.View).ColumnsCount;
                }

                for (int cx = fromCol; cx <= toCol; cx++)
                {
                    for (int ry = fromRow; ry <= toRow; ry++)
                    {
                        // A position that resolves to another kind of range, or to none, is
                        // skipped by the as-cast. A ValueRange spanning several positions is
                        // visited once per position and simply set again.
                        ValueRange valueRange = doc.Report.Matrix.FindRangeFromPosition(ry, cx) as ValueRange;

                        if (valueRange != null)
                        {
                            var style = valueRange.DataBoundStyle;

                            // A value range without a style gets a fresh DataBoundStyle. The style
                            // is always assigned back, so the range holds it even when it was
                            // newly made.
                            if (style == null)
                                style = new DataBoundStyle();

                            style.SetValue(StyleProperties.NumericMaskProperty, mask);
                            valueRange.DataBoundStyle = style;
                        }
                    }
                }
            }
            // Once the mask is applied, command states are recomputed so the style toggles reflect
            // the changed mask. The parent's Element_Refresh command then runs, independent of the
            // bChanged logic in OnCommandExecutionFinished.
            RefreshCommandsState();
            doc.CreateContextCommand("Element_Refresh").Execute();
        }

		/// <summary>
		/// Raises the command execution finished event.
		/// 
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="e">E.</param>
		public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
		{
			// The base handler runs first. Each following if tests the command's runtime type on
			// its own, so a command that matches several tested types runs every matching block.
			// bChanged collects whether the final Element_Refresh should run.
			base.OnCommandExecutionFinished(source, e);

            GridDocument doc = Parent as GridDocument;
            IMatrixRange range = null;
            bool bChanged = false;
			ArrayList oldFormats = new ArrayList(2);

			//Font name change
			if (source is ChangeFontCommand)
			{
				// Only a freshly applied command builds formats. Undo and Redo only call the
				// appearance's Undo and Redo, so the selection at that moment plays no part.
				if ((source as DocCommand).UndoRedoState == UndoRedoState.AppliedNew)
				{
					doc.Report.Appearance.NewFormatApplied = true;
					// NewFormatApplied is raised and the generation bumped once per command,
					// before any helper runs, while each helper call raises CurrentRank on its
					// own.
					doc.Report.Appearance.CurrentGeneration++;
                    
					bool memberRangesStyleApplied = false;

					RangeFormatCollection newFormats = new RangeFormatCollection();
					//Dimension Ranges
					for (int i = 0; i < this.dimensionRanges.Count; i++)
					{
						range = this.dimensionRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().FontStyle);

						ArrayList appliedFormats = ApplyFontFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
					}

					// memberRangesStyleApplied is never set true in this branch, so the member
					// loop always runs.
					if (!memberRangesStyleApplied)
					{
						//Member Ranges
						for (int i = 0; i < this.memberRanges.Count; i++)
						{
							range = this.memberRanges[i];
							//There's a dimension range with the member as has, so no need to alter it, as it should be a DimensionRange
							if (this.dimensionRanges != null)
							{
								// A member is skipped when its parent dimension's unique name is a
								// key in the selected dimension ranges. The dimension-wide format
								// just made is then not overridden by a per-member one with a
								// higher rank.
								if (this.dimensionRanges.ContainsKey((range as MemberRange).Member.ParentDimension.UniqueName))
								{									
									continue;
								}
							}

							//Get all the existing formats for the range
							oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().FontStyle);
                            
							ArrayList appliedFormats = ApplyFontFormat(range, oldFormats, source);
							for (int j = 0; j < appliedFormats.Count; j++)
							{
								newFormats.Add(appliedFormats[j] as IRangeFormat);
							}
						}
					}

					//Field Ranges
					for (int i = 0; i < fieldRanges.Count; i++)
					{
						range = fieldRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().FontStyle);

						ArrayList appliedFormats = ApplyFontFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
					}

					// Formats from all three loops go to the undo history together in a single
					// call.
					doc.Report.Appearance.AddNewFormatsToUndoHistory(newFormats);

                    // For this command type, the final refresh is requested only in the three undo
                    // states handled here.
                    bChanged = true;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Undo)
				{
					doc.Report.Appearance.Undo();

                    bChanged = true;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Redo)
				{
					doc.Report.Appearance.Redo();

                    bChanged = true;
				}
			}

			//FontSize
			if (source is ChangeFontSizeCommand)
			{
				// Font size follows the same dimension, member, field flow as the font style
				// branch, using the FontSize filter and ApplyFontSizeFormat.
				if ((source as DocCommand).UndoRedoState == UndoRedoState.AppliedNew)
				{					
					RangeFormatCollection newFormats = new RangeFormatCollection();
				
					doc.Report.Appearance.NewFormatApplied = true;
					doc.Report.Appearance.CurrentGeneration++;
                    
					MatrixRangeCollection modifiedRanges = new MatrixRangeCollection();

					bool memberRangesStyleApplied = false;

					//Dimension Ranges
					for (int i = 0; i < this.dimensionRanges.Count; i++)
					{
						range = this.dimensionRanges[i];
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().FontSize);

						ArrayList appliedFormats = ApplyFontSizeFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}

						for (int j = 0; j < this.memberRanges.Count; j++)
						{
							range = this.memberRanges[j];
							if (!modifiedRanges.ContainsKey(range.Key))
							{
								modifiedRanges.Add(range);
							}
						}

					}
					
					if (!memberRangesStyleApplied)
					{
						//Member Ranges
						for (int i = 0; i < this.memberRanges.Count; i++)
						{
							range = this.memberRanges[i];
							//There's a dimension range with the member as has, so no need to alter it, as it should be a DimensionRange
							if (this.dimensionRanges != null)
							{
								if (this.dimensionRanges.ContainsKey((range as MemberRange).Member.ParentDimension.UniqueName))
								{									
									continue;
								}
							}

							//Get all the existing formats for the range
							oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().FontSize);
                            
							ArrayList appliedFormats = ApplyFontSizeFormat(range, oldFormats, source);
							for (int j = 0; j < appliedFormats.Count; j++)
							{
								newFormats.Add(appliedFormats[j] as IRangeFormat);
							}
							if (!modifiedRanges.ContainsKey(range.Key))
							{
								modifiedRanges.Add(range);
							}
						}
					}
					
					//Field Ranges
					for (int i = 0; i < fieldRanges.Count; i++)
					{
						range = fieldRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().FontSize);
                        
						ArrayList appliedFormats = ApplyFontSizeFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
						if (!modifiedRanges.ContainsKey(range.Key))
						{
							modifiedRanges.Add(range);
						}
					}

					doc.Report.Appearance.AddNewFormatsToUndoHistory(newFormats);

				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Undo)
				{
					doc.Report.Appearance.Undo();

                    bChanged = true;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Redo)
				{
					doc.Report.Appearance.Redo();

                    bChanged = true;
				}
                ((source as ChangeFontSizeCommand).Document.ContextCommands["ChangeFontSize"] as ChangeFontSizeCommand).NewFontSize = (source as ChangeFontSizeCommand).NewFontSize;

                // Whatever the undo state, the command's NewFontSize has just been copied into the
                // ChangeFontSize context command of its document, and the final refresh is
                // requested.
                bChanged = true;
			}

			//FontName
			if (source is ChangeFontNameCommand)
			{
				// Font name uses the same three-loop flow with the FontName filter. The refresh is
				// requested for every undo state.
				if ((source as DocCommand).UndoRedoState == UndoRedoState.AppliedNew)
				{					
					doc.Report.Appearance.NewFormatApplied = true;
					doc.Report.Appearance.CurrentGeneration++;
                    
					bool memberRangesStyleApplied = false;

					RangeFormatCollection newFormats = new RangeFormatCollection();
					//Dimension Ranges
					for (int i = 0; i < this.dimensionRanges.Count; i++)
					{
						range = this.dimensionRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().FontName);
						ArrayList appliedFormats = ApplyFontNameFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
					}

					if (!memberRangesStyleApplied)
					{
						//Member Ranges
						for (int i = 0; i < this.memberRanges.Count; i++)
						{
							range = this.memberRanges[i];
							//There's a dimension range with the member as has, so no need to alter it, as it should be a DimensionRange
							if (this.dimensionRanges != null)
							{
								if (this.dimensionRanges.ContainsKey((range as MemberRange).Member.ParentDimension.UniqueName))
								{									
									continue;
								}
							}

							//Get all the existing formats for the range
							oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().FontName);
							ArrayList appliedFormats = ApplyFontNameFormat(range, oldFormats, source);
							for (int j = 0; j < appliedFormats.Count; j++)
							{
								newFormats.Add(appliedFormats[j] as IRangeFormat);
							}
						}
					}

					//Field Ranges
					for (int i = 0; i < fieldRanges.Count; i++)
					{
						range = fieldRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().FontName);
                    
						ArrayList appliedFormats = ApplyFontNameFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
					}

					doc.Report.Appearance.AddNewFormatsToUndoHistory(newFormats);
					
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Undo)
				{
					doc.Report.Appearance.Undo();
                    bChanged = true;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Redo)
				{
					doc.Report.Appearance.Redo();
                    bChanged = true;
				}
                bChanged = true;
			}
			
			//Font color change
			if (source is ChangeFontColorCommand)
			{
				// Font color uses the same flow with the ForeColor filter and
				// ApplyFontColorFormat. The refresh is requested for every undo state.
				if ((source as DocCommand).UndoRedoState == UndoRedoState.AppliedNew)
				{
					doc.Report.Appearance.NewFormatApplied = true;
					doc.Report.Appearance.CurrentGeneration++;
                        
					bool memberRangesStyleApplied = false;

					RangeFormatCollection newFormats = new RangeFormatCollection();
					//Dimension Ranges
					for (int i = 0; i < this.dimensionRanges.Count; i++)
					{
						range = this.dimensionRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().ForeColor);
						ArrayList appliedFormats = ApplyFontColorFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
					}

					if (!memberRangesStyleApplied)
					{
						//Member Ranges
						for (int i = 0; i < this.memberRanges.Count; i++)
						{
							range = this.memberRanges[i];
							//There's a dimension range with the member as has, so no need to alter it, as it should be a DimensionRange
							if (this.dimensionRanges != null)
							{
								if (this.dimensionRanges.ContainsKey((range as MemberRange).Member.ParentDimension.UniqueName))
								{									
									continue;
								}
							}

							//Get all the existing formats for the range
							oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().ForeColor);
							ArrayList appliedFormats = ApplyFontColorFormat(range, oldFormats, source);
							for (int j = 0; j < appliedFormats.Count; j++)
							{
								newFormats.Add(appliedFormats[j] as IRangeFormat);
							}
						}
					}

					//Field Ranges
					for (int i = 0; i < fieldRanges.Count; i++)
					{
						range = fieldRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().ForeColor);
                    
						ArrayList appliedFormats = ApplyFontColorFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
					}

					doc.Report.Appearance.AddNewFormatsToUndoHistory(newFormats);

				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Undo)
				{
					doc.Report.Appearance.Undo();

                    bChanged = true;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Redo)
				{
					doc.Report.Appearance.Redo();

                    bChanged = true;
				}

                bChanged = true;
			}

			//Back color change
			if (source is ChangeBackColorCommand)
			{
				if ((source as DocCommand).UndoRedoState == UndoRedoState.AppliedNew)
				{
					// With no range selected, a back color change sets the theme's body back color
					// instead. No generation or rank is raised, and nothing goes to the appearance
					// undo history for it.
					if (!this.HasSelectedRanges)
					{
						doc.Theme.SetBodyColor(Prism.Runtime.AES.IntelliTheme.ThemeBodyColorDefs.BackColor, (source as ChangeBackColorCommand).NewColor);
						bChanged = true;
					}
					else
					{
						doc.Report.Appearance.NewFormatApplied = true;
						doc.Report.Appearance.CurrentGeneration++;

						bool memberRangesStyleApplied = false;

						RangeFormatCollection newFormats = new RangeFormatCollection();
						//Dimension Ranges
						for (int i = 0; i < this.dimensionRanges.Count; i++)
						{
							range = this.dimensionRanges[i];
							//Get all the existing formats for the range
							oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().BackColor);
							ArrayList appliedFormats = ApplyBackColorFormat(range, oldFormats, source);
							for (int j = 0; j < appliedFormats.Count; j++)
							{
								newFormats.Add(appliedFormats[j] as IRangeFormat);
							}
						}

						if (!memberRangesStyleApplied)
						{
							//Member Ranges
							for (int i = 0; i < this.memberRanges.Count; i++)
							{
								range = this.memberRanges[i];
								//There's a dimension range with the member as has, so no need to alter it, as it should be a DimensionRange
								if (this.dimensionRanges != null)
								{
									if (this.dimensionRanges.ContainsKey((range as MemberRange).Member.ParentDimension.UniqueName))
									{									
										continue;
									}
								}

								//Get all the existing formats for the range
								oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().BackColor);
								ArrayList appliedFormats = ApplyBackColorFormat(range, oldFormats, source);
								for (int j = 0; j < appliedFormats.Count; j++)
								{
									newFormats.Add(appliedFormats[j] as IRangeFormat);
								}
							}
						}

						//Field Ranges
						for (int i = 0; i < fieldRanges.Count; i++)
						{
							range = fieldRanges[i];
							//Get all the existing formats for the range
							oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().BackColor);
                    
							ArrayList appliedFormats = ApplyBackColorFormat(range, oldFormats, source);
							for (int j = 0; j < appliedFormats.Count; j++)
							{
								newFormats.Add(appliedFormats[j] as IRangeFormat);
							}
						}

                        bChanged = true;

						doc.Report.Appearance.AddNewFormatsToUndoHistory(newFormats);
					}
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Undo)
				{
					doc.Report.Appearance.Undo();
					bChanged = true;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Redo)
				{
					doc.Report.Appearance.Redo();
					bChanged = true;
				}
			}

			//Align cells
			if (source is TextAlignCommand)
			{
				// Alignment uses the same flow with the Alignment filter. Each helper call also
				// pushes the last alignment it produced into the command, so after all loops the
				// command reflects the final field, member or dimension format.
				if ((source as DocCommand).UndoRedoState == UndoRedoState.AppliedNew)
				{						
					doc.Report.Appearance.NewFormatApplied = true;
					doc.Report.Appearance.CurrentGeneration++;
                    
					bool memberRangesStyleApplied = false;

					RangeFormatCollection newFormats = new RangeFormatCollection();
					//Dimension Ranges
					for (int i = 0; i < this.dimensionRanges.Count; i++)
					{
						range = this.dimensionRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().Alignment);
						ArrayList appliedFormats = ApplyAlignmentFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
					}

					if (!memberRangesStyleApplied)
					{
						//Member Ranges
						for (int i = 0; i < this.memberRanges.Count; i++)
						{
							range = this.memberRanges[i];
							//There's a dimension range with the member as has, so no need to alter it, as it should be a DimensionRange
							if (this.dimensionRanges != null)
							{
								if (this.dimensionRanges.ContainsKey((range as MemberRange).Member.ParentDimension.UniqueName))
								{									
									continue;
								}
							}

							//Get all the existing formats for the range
							oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().Alignment);
							ArrayList appliedFormats = ApplyAlignmentFormat(range, oldFormats, source);
							for (int j = 0; j < appliedFormats.Count; j++)
							{
								newFormats.Add(appliedFormats[j] as IRangeFormat);
							}
						}
					}

					//Field Ranges
					for (int i = 0; i < fieldRanges.Count; i++)
					{
						range = fieldRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().Alignment);
                    
						ArrayList appliedFormats = ApplyAlignmentFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
					}

					doc.Report.Appearance.AddNewFormatsToUndoHistory(newFormats);
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Undo)
				{
					doc.Report.Appearance.Undo();
					bChanged = true;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Redo)
				{
					doc.Report.Appearance.Redo();
					bChanged = true;
				}
                bChanged = true;

			}

			if (source is IncreaseDecimalCommand)
			{
				// Number-format commands ignore UndoRedoState and bypass the appearance history.
				// They change the measure's numeric mask, creating one if needed, and
				// RefreshContextedMask redraws, so bChanged is not set. An unset DecimalPlaces
				// counts as 0, so the first increase gives 1.
				NumericMask mask = this.GetContextedNumericMask(true);
				if (mask != null)
				{
					if (!mask.DecimalPlaces.HasValue)
						mask.DecimalPlaces = 0;
					mask.DecimalPlaces = mask.DecimalPlaces.Value + 1;
					this.RefreshContextedMask(mask);
				}
			}

			if (source is DecreaseDecimalCommand)
			{
				NumericMask mask = this.GetContextedNumericMask(true);
				if (mask != null)
				{
					if (!mask.DecimalPlaces.HasValue)
						mask.DecimalPlaces = 0;
					// Decrease stops at zero: 2 becomes 1, while 0 or an unset value becomes 0.
					mask.DecimalPlaces = Math.Max(0, mask.DecimalPlaces.Value - 1);
					this.RefreshContextedMask(mask);
				}
			}			

			if (source is SetCommaStyleCommand)
			{
				NumericMask mask = this.GetContextedNumericMask(true);
				if (mask != null)
				{
					// The comma toggle forces the Numeric style and stores the command's State as
					// ShowCommaSeparators. Toggling it from a currency or percentage style
					// therefore leaves a numeric style either way.
					mask.NumberStyle = LanveRel.InformationSourceManager.DataFormatting.NumberStyle.Numeric;
                    mask.ShowCommaSeparators = (source as SetCommaStyleCommand).State;
					this.RefreshContextedMask(mask);
				}
			}
			
			if (source is SetCurrencyStyleCommand)
			{
				NumericMask mask = this.GetContextedNumericMask(true);
				if (mask != null)
				{
					// Switching currency off falls back to Numeric with ShowCommaSeparators
					// cleared to null. RefreshCommandsState then reports comma style as on, since
					// it treats an unset value as true for Numeric.
					if ((source as SetCurrencyStyleCommand).State)
					{
						mask.NumberStyle = LanveRel.InformationSourceManager.DataFormatting.NumberStyle.Currency;
					}
					else
					{
						mask.NumberStyle = LanveRel.InformationSourceManager.DataFormatting.NumberStyle.Numeric;
						mask.ShowCommaSeparators = null;
					}
					
					this.RefreshContextedMask(mask);
				}
			}

			if (source is SetPercentageStyleCommand)
			{
				NumericMask mask = this.GetContextedNumericMask(true);
				if (mask != null)
				{
					// Percentage mirrors currency: on sets Percentage, and off restores Numeric
					// with comma separators unset.
					if ((source as SetPercentageStyleCommand).State)
					{
						mask.NumberStyle = LanveRel.InformationSourceManager.DataFormatting.NumberStyle.Percentage;
					}
					else
					{
						mask.NumberStyle = LanveRel.InformationSourceManager.DataFormatting.NumberStyle.Numeric;
						mask.ShowCommaSeparators = null;
					}
					this.RefreshContextedMask(mask);
				}
			}			

			//Group Ranges
			if (source is GroupRangesCommand)
			{
				if ((source as DocCommand).UndoRedoState == UndoRedoState.AppliedNew)
				{
					doc.Report.Appearance.NewFormatApplied = true;
					doc.Report.Appearance.CurrentGeneration++;

					RangeFormatCollection newFormats = new RangeFormatCollection();

					bool memberRangesStyleApplied = false;
					DimensionRangeCollection dimRanges = new DimensionRangeCollection();
					MemberRange mr = null;
					DimensionRange dr = null;

					// Grouping is applied to the parent dimension range of each selected member,
					// found in the matrix by the member's dimension unique name, and only once per
					// dimension. Members A and B of one dimension D give a single ApplyGroupFormat
					// call for D.
					for (int i = 0; i < memberRanges.Count; i++)
					{
						mr = memberRanges[i] as MemberRange;                        
						dr = doc.Report.Matrix.DimensionRanges[mr.Member.ParentDimension.UniqueName] as DimensionRange;

						if (!dimRanges.Contains(dr))
						{
							dimRanges.Add(dr);
							oldFormats = doc.Report.Appearance.GetFormatForRange(dr, RangeFormatModificationCache.GetInstance().Grouping);
							ArrayList appliedFormats = ApplyGroupFormat(dr, oldFormats, source);
							for (int j = 0; j < appliedFormats.Count; j++)
							{
								newFormats.Add(appliedFormats[j] as IRangeFormat);
							}
							memberRangesStyleApplied = true;
						}
					}

                    // Selected dimension ranges are grouped only when no member range was
                    // selected, because the first member always adds its dimension and sets the
                    // flag.
                    if (!memberRangesStyleApplied)
					{
						for (int i = 0; i < dimensionRanges.Count; i++)
						{
							range = dimensionRanges[i];
							oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().Grouping);
							ArrayList appliedFormats = ApplyGroupFormat(range, oldFormats, source);
							for (int j = 0; j < appliedFormats.Count; j++)
							{
								newFormats.Add(appliedFormats[j] as IRangeFormat);
							}
							memberRangesStyleApplied = true;							
						}

						for (int i = 0; i < memberRanges.Count; i++)
						{
							range = memberRanges[i];

							oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().Grouping);
							ArrayList appliedFormats = ApplyGroupFormat(range, oldFormats, source);
							for (int j = 0; j < appliedFormats.Count; j++)
							{
								newFormats.Add(appliedFormats[j] as IRangeFormat);
							}
						}
					}

					doc.Report.Appearance.AddNewFormatsToUndoHistory(newFormats);
					// A new grouping leaves bChanged false. The RefreshGrid command executed after
					// this branch redraws in every state, while undo and redo also request the
					// element refresh.
					bChanged = false;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Undo)
				{
					doc.Report.Appearance.Undo();
                    bChanged = true;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Redo)
				{
					doc.Report.Appearance.Redo();
                    bChanged = true;
				}

                (doc.CreateContextCommand("RefreshGrid") as Commands.RefreshGridCommand).Execute(false);
			}

			//Group ALL Ranges
			if (source is GroupAllRangesCommand)
			{
				if ((source as DocCommand).UndoRedoState == UndoRedoState.AppliedNew)
				{
					doc.Report.Appearance.NewFormatApplied = true;
					doc.Report.Appearance.CurrentGeneration++;

					RangeFormatCollection newFormats = new RangeFormatCollection();
                    
					// Group-all formats only the selected field ranges; member and dimension
					// selections take no part here.
					for (int i = 0; i < this.fieldRanges.Count; i++)
					{
						range = this.fieldRanges[i];
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().Grouping);
						ArrayList appliedFormats = ApplyGroupFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
					}

					doc.Report.Appearance.AddNewFormatsToUndoHistory(newFormats);
					
					bChanged = false;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Undo)
				{
					doc.Report.Appearance.Undo();
                    bChanged = true;
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Redo)
				{
					doc.Report.Appearance.Redo();
                    bChanged = true;
				}

                (doc.CreateContextCommand("RefreshGrid") as Commands.RefreshGridCommand).Execute(false);


			}

			if (source is SetBorderCommand)
			{
				// Unlike the other style branches, NewFormatApplied and the generation bump happen
				// before the undo state is checked, so undo and redo of a border command raise the
				// generation too.
				doc.Report.Appearance.NewFormatApplied = true;
				doc.Report.Appearance.CurrentGeneration++;

				bool memberRangesStyleApplied = false;

				RangeFormatCollection newFormats = new RangeFormatCollection();
				IRangeFormat memberRangeFormat = null;
				if ((source as DocCommand).UndoRedoState == UndoRedoState.AppliedNew)
				{						
					//Dimension Ranges
					for (int i = 0; i < this.dimensionRanges.Count; i++)
					{
						range = this.dimensionRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().Borders);
						ArrayList appliedFormats = ApplyBorderFormat(range, oldFormats, source);
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							newFormats.Add(appliedFormats[j] as IRangeFormat);
						}
					}

					if (!memberRangesStyleApplied)
					{
						// rank is the value the next ApplyBorderFormat call will stamp. For an
						// outline across several members, every member format is reset to it, so
						// they all share the first member call's rank. With CurrentRank 10 and
						// members M1 and M2, the calls stamp 11 and 12, and the outline sets both
						// back to 11.
						int rank = doc.Report.Appearance.CurrentRank + 1;
						//Member Ranges
						if (memberRanges.Count > 0)
						{
							// A lone member skips the dimension check used when several members
							// are selected. For an outline, its ParticipatingRanges is set to a
							// new empty collection, whereas several members share
							// this.memberRanges.
							if (memberRanges.Count == 1)
							{
									//Get all the existing formats for the range
									oldFormats = doc.Report.Appearance.GetFormatForRange(memberRanges[0], RangeFormatModificationCache.GetInstance().Borders);
									ArrayList appliedFormats = ApplyBorderFormat(memberRanges[0], oldFormats, source);
									for (int j = 0; j < appliedFormats.Count; j++)
									{

										memberRangeFormat = appliedFormats[j] as IRangeFormat;
										if ((source as SetBorderCommand).BorderEdgeType == BorderEdgeType.Outline)
										{
										    memberRangeFormat.ParticipatingRanges = new MatrixRangeCollection();
										}

										newFormats.Add(memberRangeFormat);
									}
							}
							else
							{
									for (int i = 0; i < memberRanges.Count; i++)
									{
										range = this.memberRanges[i];
										//There's a dimension range with the member as has, so no need to alter it, as it should be a DimensionRange
										if (this.dimensionRanges != null)
										{
											if (this.dimensionRanges.ContainsKey((range as MemberRange).Member.ParentDimension.UniqueName))
											{									
												continue;
											}
										}

										//Get all the existing formats for the range
										oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().Borders);
										ArrayList appliedFormats = ApplyBorderFormat(range, oldFormats, source);
										for (int j = 0; j < appliedFormats.Count; j++)
										{
											memberRangeFormat = appliedFormats[j] as IRangeFormat;
											if ((source as SetBorderCommand).BorderEdgeType == BorderEdgeType.Outline)
											{
											    // ParticipatingRanges refers to the selection
											    // collection itself. ClearSelectedRanges assigns new
											    // collections instead of emptying these, so a format
											    // keeps the ranges it was given.
											    memberRangeFormat.ParticipatingRanges = this.memberRanges;
											    memberRangeFormat.Rank = rank;
											    memberRangeFormat.Style.Border.UpdateEdgesRank(rank);
											}
											newFormats.Add(memberRangeFormat);

										}
									}
							}
						}
					}
					
					//Field Ranges
					int fieldRank = doc.Report.Appearance.CurrentRank + 1;
					for (int i = 0; i < fieldRanges.Count; i++)
					{
						range = fieldRanges[i];
						//Get all the existing formats for the range
						oldFormats = doc.Report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().Borders);
                    
						ArrayList appliedFormats = ApplyBorderFormat(range, oldFormats, source);
						// Every field range outline shares the rank stamped by the first field
						// range's ApplyBorderFormat call.
						int rank = fieldRank;
						for (int j = 0; j < appliedFormats.Count; j++)
						{
							memberRangeFormat = appliedFormats[j] as IRangeFormat;
							if ((source as SetBorderCommand).BorderEdgeType == BorderEdgeType.Outline)
							{
								memberRangeFormat.ParticipatingRanges = this.fieldRanges;
								memberRangeFormat.Rank = rank;
								memberRangeFormat.Style.Border.UpdateEdgesRank(rank);
							}
							newFormats.Add(memberRangeFormat);
						}
					}

					// The dimension, member and field border formats all go to the undo history in
					// one call.
					doc.Report.Appearance.AddNewFormatsToUndoHistory(newFormats);
					
				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Undo)
				{
					doc.Report.Appearance.Undo();

                    bChanged = true;

				}
				else if ((source as DocCommand).UndoRedoState == UndoRedoState.Redo)
				{
					doc.Report.Appearance.Redo();

                    bChanged = true;

				}
                bChanged = true;
			}

			if (source is ChangeBorderColorCommand)
			{
				// A border color change goes to the theme's value border and dimension colors
				// rather than to range formats, so it does not depend on the selection or the undo
				// state.
				doc.Theme.SetBorderColor((source as ChangeBorderColorCommand).NewColor, ThemeBorderDefs.ValueBorderColor, ThemeBorderDefs.DimensionColor);
				bChanged = true;
			}
			
			if (bChanged)
			{
				// Inside this block bChanged is true, so SupportUndo and SupportUI are both false
				// for the refresh command executed here.
				RefreshElementCommand cmd = doc.CreateContextCommand("Element_Refresh") as RefreshElementCommand;
				cmd.SupportUndo = !bChanged;
				cmd.SupportUI = !bChanged;

				cmd.Execute();
			}
		}
		
		/// <summary>
		/// Refreshs the commands state.
		/// 
		/// </summary>
        public void RefreshCommandsState()
		{
			// Recomputes command availability and state from the current selection. A data
			// selection or an empty selection disables formatting, and value ranges disable most
			// of it. A single attribute member enables number formats, and the selected range's
			// format sets the font, alignment and grouping states.
			GridDocument doc = Parent as GridDocument;
			
			(doc.ContextCommands["IntelliTheme_SetBorderColor"] as ChangeBorderColorCommand).Enabled = !doc.Selector.IsDataSelection;			
			this.ContextCommands["ChangeBackColor"].Enabled = !doc.Selector.IsDataSelection;

			MemberRange mr = null;
			FieldRange fr = null;

			IRangeFormat selectedFormat = null;
			
			// A data selection, or no range of any kind, disables the formatting commands but
			// leaves ChangeBorderStyleColor enabled. It then refreshes the total commands and
			// returns before any format is read.
			if (doc.Selector.IsDataSelection || (this.DimensionRanges.Count == 0 && this.FieldRanges.Count == 0 && this.MemberRanges.Count == 0 && this.ValueRanges.Count == 0 && this.LevelRanges.Count == 0))
			{
				(this.ContextCommands["ChangeFont"] as ChangeFontCommand).Enabled = false;
				(this.ContextCommands["ChangeFontColor"] as ChangeFontColorCommand).Enabled = false;
				(this.ContextCommands["TextAlignBottom"] as TextAlignBottomCommand).Enabled = false;
				(this.ContextCommands["TextAlignMiddle"] as TextAlignMiddleCommand).Enabled = false;
                (this.ContextCommands["TextAlignTop"] as TextAlignTopCommand).Enabled = false;
                
				(this.ContextCommands["TextAlignLeft"] as TextAlignLeftCommand).Enabled = false;
				(this.ContextCommands["TextAlignRight"] as TextAlignRightCommand).Enabled = false;
                (this.ContextCommands["TextAlignCenter"] as TextAlignCenterCommand).Enabled = false;
				(this.ContextCommands["GroupRanges"] as GroupRangesCommand).Enabled = false;
				(this.ContextCommands["GroupAllRanges"] as GroupAllRangesCommand).Enabled = false;

				(this.ContextCommands["SetCommaStyle"] as SetCommaStyleCommand).Enabled = false;
				(this.ContextCommands["SetCurrencyStyle"] as SetCurrencyStyleCommand).Enabled = false;
				(this.ContextCommands["SetPercentageStyle"] as SetPercentageStyleCommand).Enabled = false;
				(this.ContextCommands["IncreaseDecimal"] as IncreaseDecimalCommand).Enabled = false;
				(this.ContextCommands["DecreaseDecimal"] as DecreaseDecimalCommand).Enabled = false;

				(this.ContextCommands["FormatCells"] as FormatCellsCommand).Enabled = false;

				(this.ContextCommands["IntelliTheme_SetBorder"] as SetBorderCommand).Enabled = false;				
				(this.ContextCommands["ChangeBorderStyleColor"] as ChangeBorderStyleColorCommand).Enabled = true;

				SetTotalCommandsState();
				return;
			}

			//Formatting of measures
			bool FormatMeasures = this.FieldRanges.Count == 0 && this.MemberRanges.Count == 0 && this.DimensionRanges.Count == 0 && this.LevelRanges.Count == 0;

			(this.ContextCommands["ChangeFont"] as ChangeFontCommand).Enabled = !FormatMeasures;
			(this.ContextCommands["ChangeFontColor"] as ChangeFontColorCommand).Enabled = !FormatMeasures;
			(this.ContextCommands["TextAlignBottom"] as TextAlignBottomCommand).Enabled = !FormatMeasures;
			(this.ContextCommands["TextAlignMiddle"] as TextAlignMiddleCommand).Enabled = !FormatMeasures;
            (this.ContextCommands["TextAlignTop"] as TextAlignTopCommand).Enabled = !FormatMeasures;
            (this.ContextCommands["TextAlignLeft"] as TextAlignLeftCommand).Enabled = !FormatMeasures;
			(this.ContextCommands["TextAlignRight"] as TextAlignRightCommand).Enabled = !FormatMeasures;
            (this.ContextCommands["TextAlignCenter"] as TextAlignCenterCommand).Enabled = !FormatMeasures;
			(this.ContextCommands["GroupRanges"] as GroupRangesCommand).Enabled = !FormatMeasures;
			(this.ContextCommands["GroupAllRanges"] as GroupAllRangesCommand).Enabled = !FormatMeasures;
			(this.ContextCommands["SetCommaStyle"] as SetCommaStyleCommand).Enabled = false;
			(this.ContextCommands["SetCurrencyStyle"] as SetCurrencyStyleCommand).Enabled = false;
			(this.ContextCommands["SetPercentageStyle"] as SetPercentageStyleCommand).Enabled = false;
			(this.ContextCommands["IncreaseDecimal"] as IncreaseDecimalCommand).Enabled = false;
			(this.ContextCommands["DecreaseDecimal"] as DecreaseDecimalCommand).Enabled = false;

			(this.ContextCommands["FormatCells"] as FormatCellsCommand).Enabled = false;
			(this.ContextCommands["IntelliTheme_SetBorder"] as SetBorderCommand).Enabled = !FormatMeasures;				
			(this.ContextCommands["IntelliTheme_SetBorderColor"] as ChangeBorderColorCommand).Enabled = !FormatMeasures;

			// Total command states are refreshed on this path too. FormatMeasures, computed above,
			// is true only when value ranges are the sole selection, because the all-empty case
			// returned earlier.
			SetTotalCommandsState();

			// ApplySetFilter, if the parent has it, is disabled as soon as any selected dimension
			// range, field range or member range belongs to an Attribute dimension. A field range
			// counts through its own dimensionality when it is a DimensionFieldRange, otherwise
			// through its parent field range.
			bool fieldsAreInDimension = false;

			if (doc.ContextCommands.ContainsKey("ApplySetFilter"))
			{
				for (int i = 0; i < this.dimensionRanges.Count; i++)
				{
					if (((DimensionRange)this.dimensionRanges[i]).Dimensionality.DimensionType.Equals(DimensionTypes.Attribute))
					{
						fieldsAreInDimension = true;
						break;
					}
				}

				if (!fieldsAreInDimension)
				{
					for (int i = 0; i < this.fieldRanges.Count; i++)
					{
						if ((this.fieldRanges[i] is DimensionFieldRange))
						{
							if (((DimensionFieldRange)this.fieldRanges[i]).Dimensionality.DimensionType.Equals(DimensionTypes.Attribute))
							{
								fieldsAreInDimension = true;
								break;
							}
						}
						else if (((FieldRange)this.fieldRanges[i]).ParentFieldRange != null && ((FieldRange)this.fieldRanges[i]).ParentFieldRange.Dimensionality.DimensionType.Equals(DimensionTypes.Attribute))
						{
							fieldsAreInDimension = true;
							break;
						}
					}
				}

				if (!fieldsAreInDimension)
				{
					for (int i = 0; i < this.memberRanges.Count; i++)
					{
						if (((MemberRange)this.memberRanges[i]).Member.ParentDimension.DimensionType.Equals(DimensionTypes.Attribute))
						{
							fieldsAreInDimension = true;
							break;
						}
					}
				}

				doc.ContextCommands["ApplySetFilter"].Enabled = !fieldsAreInDimension;
			}
			
            //RF formatting properties
			RangeFormatCollection format = new RangeFormatCollection();

			// The format used to set command state is picked by precedence, each later match
			// overwriting the earlier one. Order: first field range, then first member range at
			// its first cell's location (origin when it has no cells), then first dimension range,
			// and last a single attribute member read with the Any filter.
			if (this.FieldRanges.Count > 0)
			{
				fr = this.FieldRanges[0] as FieldRange;
				selectedFormat = doc.Report.Appearance.GetFormatForRange(fr, RangeFormatModificationCache.GetInstance().Any)[0] as IRangeFormat;
			}
						
			if (this.MemberRanges.Count > 0)
			{
				mr = this.MemberRanges[0] as MemberRange;

				Point point = Point.Empty;
				if (this.MemberRanges[0].Cells.FirstCell != null)
				{
					point = ((ICell)this.MemberRanges[0].Cells.FirstCell).GetRectangle().Location;
				}

				selectedFormat = doc.Report.Appearance.GetFormatForMemberRange((MemberRange)this.MemberRanges[0], point);
			}

			if (this.DimensionRanges.Count > 0)
			{
                DimensionRange dr = this.DimensionRanges[0] as DimensionRange;
                Point point = Point.Empty;

                selectedFormat = doc.Report.Appearance.GetFormatForDimension(dr.Key);
			}
			
			// For one member of an Attribute dimension, the number-format toggles are cleared and
			// DecreaseDecimal is disabled. They are then set from the measure's mask without
			// creating one. Comma is on for a Numeric mask whose separators are unset or true, and
			// DecreaseDecimal is enabled only when more than zero decimal places are set.
			if (this.MemberRanges.Count == 1 && mr != null && mr.Member.ParentDimension.DimensionType.Equals(DimensionTypes.Attribute))
			{
				(this.ContextCommands["SetCommaStyle"] as SetCommaStyleCommand).State = false;
				(this.ContextCommands["SetCurrencyStyle"] as SetCurrencyStyleCommand).State = false;
				(this.ContextCommands["SetPercentageStyle"] as SetPercentageStyleCommand).State = false;
				this.ContextCommands["DecreaseDecimal"].Enabled = false;

				if (mr.Member.ParentDimension.DimensionType.Equals(DimensionTypes.Attribute))
				{
					NumericMask mask = this.GetContextedNumericMask(false);
					if (mask != null)
					{
						this.UpdateStateCommand("SetCommaStyle", mask.NumberStyle == NumberStyle.Numeric && ((!mask.ShowCommaSeparators.HasValue) || mask.ShowCommaSeparators.Value));
						this.UpdateStateCommand("SetCurrencyStyle", mask.NumberStyle == NumberStyle.Currency);
						this.UpdateStateCommand("SetPercentageStyle", mask.NumberStyle == NumberStyle.Percentage);
						this.UpdateCommandState("DecreaseDecimal", mask.DecimalPlaces.HasValue && mask.DecimalPlaces.Value > 0);
					}
				}
				(this.ContextCommands["SetCommaStyle"] as SetCommaStyleCommand).Enabled = true;
				(this.ContextCommands["SetCurrencyStyle"] as SetCurrencyStyleCommand).Enabled = true;
				(this.ContextCommands["SetPercentageStyle"] as SetPercentageStyleCommand).Enabled = true;
				(this.ContextCommands["IncreaseDecimal"] as IncreaseDecimalCommand).Enabled = true;
				(this.ContextCommands["FormatCells"] as FormatCellsCommand).Enabled = true;

				selectedFormat = doc.Report.Appearance.GetFormatForRange(mr, RangeFormatModificationCache.GetInstance().Any)[0] as IRangeFormat;
			}

			// Any selected value range disables every context command except
			// ChangeBorderStyleColor, overriding what was enabled above.
			if (this.ValueRanges.Count > 0)
            {
				for (int i = 0; i < this.ContextCommands.Count; i++)
				{
					if (this.ContextCommands[i].Name != "ChangeBorderStyleColor")
						this.ContextCommands[i].Enabled = false;
				}
            }
			
			// Font and alignment commands mirror the chosen format. Grouping state comes from the
			// grouping format of the first member's slicer dimension range when one exists,
			// otherwise from the chosen format.
			if (selectedFormat != null)
			{
                (this.ContextCommands["ChangeFont"] as ChangeFontCommand).SetFont(selectedFormat.Style.TextFont);
				(this.ContextCommands["ChangeFontName"] as ChangeFontNameCommand).SetFont(selectedFormat.Style.TextFont);
				(this.ContextCommands["ChangeFontSize"] as ChangeFontSizeCommand).SetFont(selectedFormat.Style.TextFont);
				
				(this.ContextCommands["TextAlignBottom"] as TextAlignBottomCommand).SetAlignment(selectedFormat.Style.TextAlignment);

	            (this.ContextCommands["TextAlignMiddle"] as TextAlignMiddleCommand).SetAlignment(selectedFormat.Style.TextAlignment);

	            (this.ContextCommands["TextAlignTop"] as TextAlignTopCommand).SetAlignment(selectedFormat.Style.TextAlignment);
	            
				(this.ContextCommands["TextAlignLeft"] as TextAlignLeftCommand).SetAlignment(selectedFormat.Style.TextAlignment);

				(this.ContextCommands["TextAlignRight"] as TextAlignRightCommand).SetAlignment(selectedFormat.Style.TextAlignment);

	            (this.ContextCommands["TextAlignCenter"] as TextAlignCenterCommand).SetAlignment(selectedFormat.Style.TextAlignment);

				bool memberRangesStyleApplied = false;
				if (this.MemberRanges.Count > 0)
				{
					ArrayList oldFormats = doc.Report.Appearance.GetFormatForRange(mr.SlicerRange.DimensionRange, RangeFormatModificationCache.GetInstance().Grouping);
					if (oldFormats != null && oldFormats.Count > 0)
					{
						Style style = ((IRangeFormat)oldFormats[0]).Style;
						(this.ContextCommands["GroupRanges"] as GroupRangesCommand).State = style.Grouped;
						(this.ContextCommands["GroupAllRanges"] as GroupAllRangesCommand).State = style.Grouped;
						memberRangesStyleApplied = true;
					}
				}

				if (!memberRangesStyleApplied)
				{
					(this.ContextCommands["GroupRanges"] as GroupRangesCommand).State = selectedFormat.Style.Grouped;
					(this.ContextCommands["GroupAllRanges"] as GroupAllRangesCommand).State = selectedFormat.Style.Grouped;
				}
			}
        }

		/// <summary>
		/// The context is activated externally.
		/// </summary>
		public override void ActivateContext()
		{
			// Base activation runs first, then command states are recomputed for whatever
			// selection the document holds.
			GridDocument doc = Parent as GridDocument;

			base.ActivateContext();
			
			this.RefreshCommandsState();
		}
		
		/// <summary>
		/// Sets the total commands state.
		/// </summary>
		internal void SetTotalCommandsState()
		{
			// For a PivotDocument, all five total toggles are cleared and then set from the
			// aggregation types of the calculations above and below the set for the selection's
			// dimension. For example, Sum above and Avg below turns on TotalSum and TotalAverage.
			// Any other grid shows all five disabled.
			GridDocument doc = Parent as GridDocument;
			IDimension dim = null;
			Set set = null;

			if (doc is PivotDocument)
			{
				// Only TotalSum has its Enabled set, and only when its key exists; the State
				// lookups that follow expect all five keys to be present.
				if (doc.ContextCommands.ContainsKey("TotalSum"))
				{
					(doc.ContextCommands["TotalSum"] as TotalSumCommand).Enabled = true;
				}

				(doc.ContextCommands["TotalSum"] as StateCommand).State = false;
				(doc.ContextCommands["TotalAverage"] as StateCommand).State = false;
				(doc.ContextCommands["TotalCount"] as StateCommand).State = false;
				(doc.ContextCommands["TotalMax"] as StateCommand).State = false;
				(doc.ContextCommands["TotalMin"] as StateCommand).State = false;

				// The dimension comes from the first field range when any exist, else from the
				// first member range's parent dimension. With no dimension, no slicer range for it
				// or no matching set, the method returns with every toggle still off.
				if (fieldRanges.Count > 0)
				{
					dim = doc.Report.Matrix.FindDimensionFromFieldRange(fieldRanges[0] as FieldRange);
				}
				else if (memberRanges.Count > 0)
				{
					dim = ((MemberRange)MemberRanges[0]).Member.ParentDimension;
				}
				
				if (dim == null)
					return;

				SlicerRange sr = doc.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(dim.UniqueName);

				if (sr == null)
					return;

				Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer sl = doc.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(dim.UniqueName).Slicer;
                
				if ((set = doc.Report.FindSetByDimensionality(dim)) == null)
					return;

				// Calculations above and below are checked the same way. An aggregation type
				// outside the five handled leaves the toggles unchanged, and a type found in both
				// lists just sets its toggle twice.
				for (int i = 0; i < set.CalculationsAbove.Count; i++)
				{
					switch (set.CalculationsAbove[i].AggregationType)
					{
						case AggregationTypes.Sum:
							(doc.ContextCommands["TotalSum"] as StateCommand).State = true;
							break;
						case AggregationTypes.Avg:
							(doc.ContextCommands["TotalAverage"] as StateCommand).State = true;
							break;
						case AggregationTypes.Count:
							(doc.ContextCommands["TotalCount"] as StateCommand).State = true;
							break;
						case AggregationTypes.Max:
							(doc.ContextCommands["TotalMax"] as StateCommand).State = true;
							break;
						case AggregationTypes.Min:
							(doc.ContextCommands["TotalMin"] as StateCommand).State = true;
							break;
					}
				}

				for (int i = 0; i < set.CalculationsBelow.Count; i++)
				{
					switch (set.CalculationsBelow[i].AggregationType)
					{
						case AggregationTypes.Sum:
							(doc.ContextCommands["TotalSum"] as StateCommand).State = true;
							break;
						case AggregationTypes.Avg:
							(doc.ContextCommands["TotalAverage"] as StateCommand).State = true;
							break;
						case AggregationTypes.Count:
							(doc.ContextCommands["TotalCount"] as StateCommand).State = true;
							break;
						case AggregationTypes.Max:
							(doc.ContextCommands["TotalMax"] as StateCommand).State = true;
							break;
						case AggregationTypes.Min:
							(doc.ContextCommands["TotalMin"] as StateCommand).State = true;
							break;
					}
				}

			}
			else
			{
				// Outside a pivot document the five total commands keep SupportUI on but are
				// disabled, so totals cannot be toggled there.
				doc.ContextCommands["TotalSum"].SupportUI = true;
				doc.ContextCommands["TotalSum"].Enabled = false;
				doc.ContextCommands["TotalAverage"].SupportUI = true;
				doc.ContextCommands["TotalAverage"].Enabled = false;				
				doc.ContextCommands["TotalCount"].SupportUI = true;
				doc.ContextCommands["TotalCount"].Enabled = false;
				doc.ContextCommands["TotalMin"].SupportUI = true;
				doc.ContextCommands["TotalMin"].Enabled = false;
				doc.ContextCommands["TotalMax"].SupportUI = true;
				doc.ContextCommands["TotalMax"].Enabled = false;
			}
		}

		/// <summary>
		/// Clears the selected ranges.
		/// 
		/// </summary>
		public void ClearSelectedRanges()
		{
			// Assigns fresh empty collections rather than clearing the existing ones. A collection
			// passed in through the second constructor, or held as a format's ParticipatingRanges,
			// keeps its contents.
			this.memberRanges = new MatrixRangeCollection();
			this.fieldRanges = new MatrixRangeCollection();
			this.valueRanges = new MatrixRangeCollection();
			this.dimensionRanges = new MatrixRangeCollection();
			this.levelRanges = new MatrixRangeCollection();
		}

		/// <summary>
		/// Gets a value indicating whether this instance has selected ranges.
		/// 
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has selected ranges; otherwise, <c>false</c>.
		/// </value>
		public bool HasSelectedRanges
		{
			get 
			{ 
				// True when any of the five selection collections is non-empty. The back color
				// branch uses it to choose between range formats and the theme body color.
				return this.memberRanges.Count != 0 || this.fieldRanges.Count != 0 || this.valueRanges.Count != 0 || this.levelRanges.Count != 0 || this.dimensionRanges.Count != 0;
			}
		}
		
		/// <summary>
		/// Gets the member ranges.
		/// 
		/// </summary>
		/// <value>
		/// The member ranges.
		/// </value>
		public MatrixRangeCollection MemberRanges
		{
			// Returns the field, so a reference obtained here before ClearSelectedRanges no longer
			// reflects the selection afterwards.
			get { return this.memberRanges; }
		}
		
		/// <summary>
		/// Gets the field ranges.
		/// 
		/// </summary>
		/// <value>
		/// The field ranges.
		/// </value>
		public MatrixRangeCollection FieldRanges
		{
			get { return this.fieldRanges; }
		}
		
		/// <summary>
		/// Gets the value ranges.
		/// 
		/// </summary>
		/// <value>
		/// The value ranges.
		/// </value>
		public MatrixRangeCollection ValueRanges
		{
			get { return this.valueRanges; }
		}
		
		/// <summary>
		/// Gets the level ranges.
		/// 
		/// </summary>
		/// <value>
		/// The level ranges.
		/// </value>
		public MatrixRangeCollection LevelRanges
		{
			get { return this.levelRanges; }
		}

		/// <summary>
		/// Gets the dimension ranges.
		/// 
		/// </summary>
		/// <value>
		/// The dimension ranges.
		/// </value>
		public MatrixRangeCollection DimensionRanges
		{
			get { return this.dimensionRanges; }
		}

		/// <summary>
		/// Gets or sets the slicer DID.
		/// 
		/// </summary>
		/// <value>
		/// The slicer DID.
		/// </value>
		public string SlicerDID
		{
			get { return this.slicerDID; }
			set { this.slicerDID = value; }
		}
		
		#region Private attributes

		// The five selections start empty. ClearSelectedRanges replaces all of them, and the
		// second constructor replaces the member collection.
		MatrixRangeCollection memberRanges = new MatrixRangeCollection();
		MatrixRangeCollection fieldRanges = new MatrixRangeCollection();
		MatrixRangeCollection valueRanges = new MatrixRangeCollection();
		MatrixRangeCollection levelRanges = new MatrixRangeCollection();
		MatrixRangeCollection dimensionRanges = new MatrixRangeCollection();
		
		#endregion

    }
}
