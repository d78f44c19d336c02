/*
 * Holds editable settings for one dimension of a data source document: visibility, caption, base
 * column, aggregating measures and descriptive join. The first constructor copies these values
 * from the dimension. They are then changed through the properties, and Update writes them back.
 * Update edits the dimension and the document, adds or hides measures via UpdateAggregation,
 * reconnects and saves the document, and forces a resync when the base column or lookup fields
 * changed. A settings object built without a dimension only carries a data column set through
 * Column, and its classification properties fall back to column tests. Static helpers classify
 * dimensions and columns, build and strip level captions, rename dimensions and look up measures
 * by base column and aggregation type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Databases;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager.Dimensions
{
	public class DimensionSettings
	{
		/// <summary>
		/// Pending visibility, copied from the dimension or set to false without one; Update
		/// applies it through ShowDimension or HideDimension.
		/// </summary>
		private bool _visible;
		/// <summary>
		/// Pending caption; the dimension itself is only renamed when Update calls UpdateCaption.
		/// </summary>
		private string _caption;
		/// <summary>
		/// Pending base column name; Update changes the dimension only when this is non-empty and
		/// differs from the dimension's current base column.
		/// </summary>
		private string _baseColumn;
		/// <summary>
		/// Flag set of aggregations that should have visible measures; starts as the union of the
		/// visible measures' types, e.g. visible Count and Sum measures give Count | Sum.
		/// </summary>
		private AggTypes _aggTypes;
		/// <summary>
		/// Non-null when a lookup table is to be joined; Update copies its table, ID column and
		/// caption column into the dimension's lookup fields, or clears those fields when this is
		/// null.
		/// </summary>
		private DescriptiveJoin _descriptiveJoin;

		/// <summary>
		/// Null when built by the column-only constructor; UseDefaultMember,
		/// TreatMembersAsNumericWhenSorting, Culture and Update dereference it without a check.
		/// </summary>
		private IDimension _dim;
		private DataSourceDocument _dsdoc;
		/// <summary>
		/// Only set through the Column property; IsNumeric, IsTime and SupportDescriptiveJoin use
		/// it when there is no dimension.
		/// </summary>
		private IDataColumn _column;

		/// <summary>
		/// Reads and writes the dimension directly rather than a pending field, so a change takes
		/// effect without calling Update.
		/// </summary>
		public bool UseDefaultMember
		{
			get { return _dim.UseOlapDefaultMember; }
			set { _dim.UseOlapDefaultMember = value; }
		}
		public bool TreatMembersAsNumericWhenSorting
		{
			get { return _dim.OLAPSortAsNumeric; }
			set { _dim.OLAPSortAsNumeric = value; }
		}
		/// <summary>
		/// Culture of the (OLAP time) dimension's members; like the two above it goes straight to
		/// the dimension.
		/// </summary>
		public System.Globalization.CultureInfo Culture
		{
			get { return _dim.Culture; }
			set { _dim.Culture = value; }
		}

        public IDataColumn Column
        {
            get { return _column; }
            set { _column = value; }
        }

        public DataSourceDocument Datasource
        {
            get { return _dsdoc; }
        }

        public bool HasDimension
        {
            get { return (_dim != null); }
        }

        /// <summary>
        /// A dimension takes precedence over a column; with neither the result is false. Update
        /// also uses this to decide whether Average, Max, Min and Sum measures are reconciled.
        /// </summary>
        public bool IsNumeric
        {
            get
            {
                if (_dim != null)
                    return IsNumericDimension(_dim);
                else if (_column != null)
                    return IsNumericColumn(_column);
                return false;
            }
        }

        public bool IsTime
        {
            get
            {
                if (_dim != null)
                    return IsTimeDimension(_dim);
                else if (_column != null)
                    return IsTimeColumn(_column);
                return false;
            }
        }

		/// <summary>
		/// Descriptive joins require an SQL provider. Without a dimension, any column that is not a
		/// date/time column qualifies, and no column gives false. With a dimension, time-classified
		/// dimensions, any Time-typed dimension and attribute dimensions are excluded.
		/// </summary>
		public virtual bool SupportDescriptiveJoin
		{
			get
			{
				if (!ProvidersService.IsSQLProvider(_dsdoc))
					return false;

				if (_dim == null)
				{
                    if (_column != null && !_column.IsDateTime)
                        return true;
                    return false;
				}

				if (DimensionSettings.IsTimeDimension(_dim))
					return false;

				if (_dim.DimensionType == DimensionTypes.Time)
					return false;

				if (_dim.DimensionType == DimensionTypes.Attribute)
	                return false;

				return true;
			}
		}

		/// <summary>
		/// Delegates to CanModifyMeasures, so this is false whenever the parent connection is OLAP.
		/// </summary>
		public virtual bool SupportMeasureModification
		{
			get
			{
                  return CanModifyMeasures(_dsdoc);
			}
		}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}
		public string Caption
		{
			get { return _caption; }
			set 
			{
				// Rejects null and any caption that DimensionCaptionExistsException.Verify refuses
				// for this dimension; the value is only stored until Update runs.
				PrismNullArgumentException.VerifyNotNull(value, "_caption");
				DimensionCaptionExistsException.Verify(value, _dim);
				_caption = value; 
				}
		}
		public string BaseColumn
		{
			get { return _baseColumn; }
			set 
			{
				PrismNullArgumentException.VerifyNotNull(value, "_baseColumn");
				_baseColumn = value; 
			}
		}
		public AggTypes AggregatingMeasures
		{
			get { return _aggTypes; }
			set { _aggTypes = value; }
		}
		public DescriptiveJoin DescriptiveJoin
		{
			get { return _descriptiveJoin; }
			set
			{
				// Null is always accepted so that a join can be cleared; a non-null join throws
				// InvalidOperationException when SupportDescriptiveJoin is false.
				if ((value != null) && !SupportDescriptiveJoin)
					throw new InvalidOperationException("Unsupported descriptive join assignment!");

				_descriptiveJoin = value; 
			}
		}

		/// <summary>
		/// Snapshots the dimension's current state so the properties start from what the dimension
		/// shows; a DescriptiveJoin is created only when the dimension already has a lookup table.
		/// </summary>
		internal DimensionSettings(DataSourceDocument dsdoc, IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

			_dim	 = dim;
			_dsdoc = dsdoc;
			_visible = dim.Visible;
			_caption = dim.Caption;
			_baseColumn = dim.BaseColumn;
			_aggTypes   = GetVisibleAggregationTypes(dim);

			if (IsDescriptiveJoined(dim))
				_descriptiveJoin = new DescriptiveJoin(this, dim);
		}
		/// <summary>
		/// Column-only form: there is no dimension, so Update and the dimension-backed properties
		/// must not be used; visibility starts false.
		/// </summary>
		internal DimensionSettings(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

			_dsdoc = dsdoc;
			_visible = false;
		}

		/// <summary>
		/// Reconciles one aggregation flag with the measure list. It looks up the measure for the
		/// dimension's current base column and that aggregation. If the flag is off and the measure
		/// is visible, the measure is hidden. If the flag is on and the measure is missing or
		/// hidden, a new measure is created with the caption "&lt;agg&gt; &lt;dimension
		/// caption&gt;", e.g. "Sum Price".
		/// </summary>
		private void UpdateAggregation(AggTypes agg)
		{
			IMeasure m = GetMeasure(_dsdoc.DataSource, _dim.BaseColumn, ConvertAggType(agg));
			// Tests a single flag: with _aggTypes = Count | Sum and agg = Max the AND gives None,
			// so a visible Max measure gets hidden.
			if ((_aggTypes & agg) == AggTypes.None)
			{
				if ((m != null) && m.Visible)
				{
					_dsdoc.HideMeasure(m, false);
				}
			}
			else
			{
				if ((m == null) || (!m.Visible))
				{
                    _dsdoc.CreateMeasure(_dim, agg.ToString() + " " + _dim.Caption, ConvertAggType(agg), false);
				}
			}
		}

		/// <summary>
		/// Applies the pending settings in a fixed order: caption, base column, lookup fields,
		/// measures, visibility, then reconnect, save and resync. syncRequired marks changes that
		/// need a connected document reconnected. changedBaseColumn marks changes that need the
		/// dimension reset and, for local data sources, a forced sync. newSchema supplies the
		/// column object for a new base column.
		/// </summary>
		public virtual void Update(ITableSchema newSchema)
		{
			bool changedBaseColumn = false;
			bool syncRequired = false;

			_dsdoc.UpdateCaption(_dim, _caption, false);
            
			// An empty or unchanged base column leaves the dimension alone; newSchema.DataColumns
			// is indexed by the new column name, so newSchema must contain it.
			if (!String.IsNullOrEmpty(_baseColumn) && (_dim.BaseColumn != _baseColumn))
			{
				changedBaseColumn = true;
				syncRequired = true;
				_dsdoc.DataSource.ChangeDimension(_dim.BaseColumn, _baseColumn, _caption, newSchema.DataColumns[_baseColumn]);
			}

			// When joins are not supported, lookup fields already on the dimension are left as
			// they are.
			if (SupportDescriptiveJoin)
			{
				if (DescriptiveJoin != null)
				{
					// Each lookup field is compared and written separately; any single difference
					// flags both a reconnect and a reset with resync.
					if (_dim.LookupTable != DescriptiveJoin.Table)
					{
                        _dim.LookupTable = DescriptiveJoin.Table;
						syncRequired = true;
                        changedBaseColumn = true;
					}
					if (_dim.LookupJoinColumn != DescriptiveJoin.IDColumn)
					{
						_dim.LookupJoinColumn = DescriptiveJoin.IDColumn;
						syncRequired = true;
						changedBaseColumn = true;
					}
					if (_dim.LookupResultColumn != DescriptiveJoin.CaptionColumn)
					{
						_dim.LookupResultColumn = DescriptiveJoin.CaptionColumn;
						syncRequired = true;
						changedBaseColumn = true;
					}
				}
				else
				{
					// No join is wanted, so any lookup field that is still set is cleared, and
					// each clearing flags a reconnect and a reset.
					if (!String.IsNullOrEmpty(_dim.LookupTable))
					{
						_dim.LookupTable = null;
						syncRequired = true;
						changedBaseColumn = true;
					}
					if (!String.IsNullOrEmpty(_dim.LookupJoinColumn))
					{
						_dim.LookupJoinColumn = null;
						syncRequired = true;
						changedBaseColumn = true;
					}
					if (!String.IsNullOrEmpty(_dim.LookupResultColumn))
					{
						_dim.LookupResultColumn = null;
						syncRequired = true;
						changedBaseColumn = true;
					}
				}
			}

			// Count and DistinctCount are reconciled for every dimension; the numeric aggregations
			// only when IsNumeric holds, so their flags on a non-numeric dimension neither create
			// nor hide measures here.
			UpdateAggregation(AggTypes.Count);
			UpdateAggregation(AggTypes.DistinctCount);

            if(IsNumeric)
            {
                UpdateAggregation(AggTypes.Average);
                UpdateAggregation(AggTypes.Max);
                UpdateAggregation(AggTypes.Min);
                UpdateAggregation(AggTypes.Sum);
            }

			if (_visible)
				_dsdoc.ShowDimension(_dim, false);
			else
                _dsdoc.HideDimension(_dim, false);

			// A disconnected document is not reconnected; otherwise a disconnect and connect are
			// run, with automatic embedded synchronisation switched off for the connect.
			if (_dsdoc.IsConnected)
			{
				if (syncRequired)
				{
					_dsdoc.CreateCommand("DSD.Disconnect").SilentExecute();
					ConnectDataSourceCommand connect = _dsdoc.CreateCommand("DSD.Connect") as ConnectDataSourceCommand;
					connect.AutoSynchEmbedded = false;
					connect.Execute();
				}
			}

			// The document is saved on every Update call, whether or not anything changed.
			LocalManagerService.SaveDatasource(_dsdoc);

			if (changedBaseColumn)
			{
                // The dimension is reset after any base column or lookup change, but the forced
                // sync runs only for local data sources.
                _dim.Reset();
                if (_dsdoc.DataSource.Local)
                {
                    SyncDatasourceCommand c = _dsdoc.CreateCommand("DSD.Sync") as SyncDatasourceCommand;
                    c.ForceSync = true;
                    c.Execute();
                }
			}
		}

		/// <summary>
		/// True when any of the Average, Max, Min or Sum bits is set; e.g. Count | Max gives true,
		/// Count | DistinctCount gives false.
		/// </summary>
		public static bool IsNumericAggregationType(AggTypes aggType)
		{
			return ((aggType & AggTypes.Average) == AggTypes.Average)
				|| ((aggType & AggTypes.Max) == AggTypes.Max)
				|| ((aggType & AggTypes.Min) == AggTypes.Min)
				|| ((aggType & AggTypes.Sum) == AggTypes.Sum);
		}

		/// <summary>
		/// Maps a measure's AggregationTypes to the AggTypes flag; values without a case map to
		/// None and so add no flag in GetVisibleAggregationTypes.
		/// </summary>
		public static AggTypes ConvertAggType(AggregationTypes aggType)
		{
			switch (aggType)
			{
				case AggregationTypes.Count:
					return AggTypes.Count;
				case AggregationTypes.DistinctCount:
					return AggTypes.DistinctCount;
				case AggregationTypes.None:
					return AggTypes.None;
				case AggregationTypes.Sum:
					return AggTypes.Sum;
				case AggregationTypes.Avg:
					return AggTypes.Average;
				case AggregationTypes.Max:
					return AggTypes.Max;
				case AggregationTypes.Min:
					return AggTypes.Min;
				default:
					return AggTypes.None;
			}
		}

		/// <summary>
		/// Inverse mapping for a single flag; a combined value that equals no single member falls
		/// to default and yields None.
		/// </summary>
		public static AggregationTypes ConvertAggType(AggTypes aggType)
		{
			switch (aggType)
			{
				case AggTypes.Average:
					return AggregationTypes.Avg;
				case AggTypes.Count:
					return AggregationTypes.Count;
				case AggTypes.DistinctCount:
					return AggregationTypes.DistinctCount;
				case AggTypes.Max:
					return AggregationTypes.Max;
				case AggTypes.Min:
					return AggregationTypes.Min;
				case AggTypes.None:
					return AggregationTypes.None;
				case AggTypes.Sum:
					return AggregationTypes.Sum;
				default:
					return AggregationTypes.None;
			}
		}

		#region Test methods
		/// <summary>
		/// A dimension is editable only when its owning data source is editable and the dimension
		/// is real and not an attribute. A Time-typed dimension must also pass IsTimeDimension.
		/// </summary>
		public static bool CanEditDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			if (!DataSourceDocument.CanEditDatasource(InformationSourceManagerDocument.GetManager().GetDataSource(dim.ParentDataSource)))
				return false;
			if (dim.DimensionType == DimensionTypes.Attribute)
				return false;
			if (!dim.IsRealDimension)
				return false;

			if ((dim.DimensionType == DimensionTypes.Time) && (!IsTimeDimension(dim)))
                return false;

            return true;
		}

		/// <summary>
		/// The join is judged by a non-empty lookup table alone; the join and result columns are
		/// not checked.
		/// </summary>
		public static bool IsDescriptiveJoined(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			return !string.IsNullOrEmpty(dim.LookupTable);
		}

		/// <summary>
		/// Requires both an ITimeDimension and an OLAP connection on the dimension's data source.
		/// </summary>
		public static bool IsOlapTimeDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			return (dim as ITimeDimension) != null && dim.ParentDataSource.ParentConnection.IsOlap;
		}

		/// <summary>
		/// All three must hold: Time type, ITimeDimension, and date/time members; a Time-typed
		/// dimension without date/time members is not counted.
		/// </summary>
		public static bool IsTimeDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			return ((dim.DimensionType == DimensionTypes.Time) && (dim as ITimeDimension) != null && (dim as ITimeDimension).HasDateTimeMembers);
		}

		/// <summary>
		/// Compares the dimension's UniqueID with two fixed identifiers; any other ID gives false.
		/// </summary>
		public static bool IsPrismDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			return (dim.UniqueID == "42d2330c-094a-41a6-8d9d-81a15eb7587f") || (dim.UniqueID == "8f185b32-5094-4338-96f4-a06e4432c3cc");
		}

        public static bool IsTimeColumn(IDataColumn column)
        {
            PrismNullArgumentException.VerifyNotNull(column, "column");
            return column.IsDateTime;
        }

        /// <summary>
        /// Anything neither numeric nor time counts as text, including a numeric dimension that has
        /// a lookup join.
        /// </summary>
        public static bool IsTextDimension(IDimension dim)
        {
            return (!IsNumericDimension(dim) && !IsTimeDimension(dim));
        }

        /// <summary>
        /// A numeric dimension stops counting as numeric when it is Time-typed or has any non-empty
        /// lookup field.
        /// </summary>
        public static bool IsNumericDimension(IDimension dim)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");
            return (dim.IsNumeric
                && (dim.DimensionType != DimensionTypes.Time)
                && String.IsNullOrEmpty(dim.LookupTable)
                && String.IsNullOrEmpty(dim.LookupResultColumn)
                && String.IsNullOrEmpty(dim.LookupJoinColumn));
        }

        /// <summary>
        /// Date/time columns are excluded even when they also report as numeric.
        /// </summary>
        public static bool IsNumericColumn(IDataColumn column)
        {
            PrismNullArgumentException.VerifyNotNull(column, "column");
            return (column.IsNumeric && !IsTimeColumn(column));
        }

		/// <summary>
		/// True only for non-OLAP dimensions with three or more levels whose base column is shared
		/// by at least one invisible dimension in the same data source.
		/// </summary>
		public static bool IsMultiLevelDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			if (dim.ParentDataSource.ParentConnection.IsOlap)
				return false;

			if (dim.Levels.Count <= 2)
				return false;

			if (dim.ParentDataSource.FindInvisibleDimensionsByBaseColumn(dim.BaseColumn).Count <= 0)
				return false;

			return true;			
		}

		#region Captions
		/// <summary>
		/// Captions here are built from resource prefixes or postfixes around the dimension
		/// caption; this one is PREFIX_All followed directly by the caption.
		/// </summary>
		public static string GetAllLevelCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
			return Dimensions_Resources.PREFIX_All + dimensionCaption;
		}

		public static string GetDefaultLevelCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
			return dimensionCaption;
		}

		/// <summary>
		/// Produces the prefix, a space and the caption in parentheses, e.g. "Order Date" gives
		/// PREFIX_Years + " (Order Date)"; the other parenthesised builders follow the same
		/// pattern.
		/// </summary>
		public static string GetYearsCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
            return Dimensions_Resources.PREFIX_Years + " (" + dimensionCaption + ")";
		}

		public static string GetQuartersCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
            return Dimensions_Resources.PREFIX_Quarters + " (" + dimensionCaption + ")";
		}

		public static string GetMonthsCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
            return Dimensions_Resources.PREFIX_Months + " (" + dimensionCaption + ")";
		}

		public static string GetDaysCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
            return Dimensions_Resources.PREFIX_Days + " (" + dimensionCaption + ")";
		}

		public static string GetCalendarCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
			return dimensionCaption + Dimensions_Resources.POSTFIX_Calendar;
		}

		public static string GetWeeksCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
			return dimensionCaption + Dimensions_Resources.POSTFIX_Weeks;
		}

		public static string GetHoursCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
			return dimensionCaption + Dimensions_Resources.POSTFIX_Hours;
		}

		public static string GetMinutesCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
            return Dimensions_Resources.PREFIX_Minutes + " (" + dimensionCaption + ")";
		}

		public static string GetSecondsCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
            return Dimensions_Resources.PREFIX_Seconds + " (" + dimensionCaption + ")";
		}

		public static string GetAggWeekdaysCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
			return dimensionCaption + Dimensions_Resources.POSTFIX_Weekdays;
		}

		public static string GetAggMonthsCaption(string dimensionCaption)
		{
			PrismNullArgumentException.VerifyNotNull(dimensionCaption, "dimensionCaption");
			return dimensionCaption + Dimensions_Resources.POSTFIX_Months;
		}

		/// <summary>
		/// Checks the postfixes in a fixed order, ignoring case, and strips only the first match.
		/// Otherwise it strips the All prefix. Only these postfix forms and the All prefix are
		/// recognised, not the parenthesised prefix forms. Null or empty input throws.
		/// </summary>
		public static string TrimDescriptivePostfix(string dimensioncaption)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(dimensioncaption, "dimensioncaption");

			if (dimensioncaption.EndsWith(Dimensions_Resources.POSTFIX_Calendar, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(0, dimensioncaption.Length - Dimensions_Resources.POSTFIX_Calendar.Length);

			if (dimensioncaption.EndsWith(Dimensions_Resources.POSTFIX_Days, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(0, dimensioncaption.Length - Dimensions_Resources.POSTFIX_Days.Length);

			if (dimensioncaption.EndsWith(Dimensions_Resources.POSTFIX_Hours, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(0, dimensioncaption.Length - Dimensions_Resources.POSTFIX_Hours.Length);

			if (dimensioncaption.EndsWith(Dimensions_Resources.POSTFIX_Minutes, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(0, dimensioncaption.Length - Dimensions_Resources.POSTFIX_Minutes.Length);

			if (dimensioncaption.EndsWith(Dimensions_Resources.POSTFIX_Months, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(0, dimensioncaption.Length - Dimensions_Resources.POSTFIX_Months.Length);

			if (dimensioncaption.EndsWith(Dimensions_Resources.POSTFIX_Quarters, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(0, dimensioncaption.Length - Dimensions_Resources.POSTFIX_Quarters.Length);

			if (dimensioncaption.EndsWith(Dimensions_Resources.POSTFIX_Seconds, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(0, dimensioncaption.Length - Dimensions_Resources.POSTFIX_Seconds.Length);

			if (dimensioncaption.EndsWith(Dimensions_Resources.POSTFIX_Weekdays, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(0, dimensioncaption.Length - Dimensions_Resources.POSTFIX_Weekdays.Length);

			if (dimensioncaption.EndsWith(Dimensions_Resources.POSTFIX_Weeks, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(0, dimensioncaption.Length - Dimensions_Resources.POSTFIX_Weeks.Length);

			if (dimensioncaption.EndsWith(Dimensions_Resources.POSTFIX_Years, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(0, dimensioncaption.Length - Dimensions_Resources.POSTFIX_Years.Length);

			if (dimensioncaption.StartsWith(Dimensions_Resources.PREFIX_All, StringComparison.OrdinalIgnoreCase))
				return dimensioncaption.Substring(Dimensions_Resources.PREFIX_All.Length);

			return dimensioncaption;
		}

		/// <summary>
		/// Levels other than the listed time levels and the All level, such as Time_DaysOfWeek,
		/// keep the plain dimension caption.
		/// </summary>
		public static string GetLevelCaption(LevelTypes leveltype, string dimcaption)
		{
			string caption = dimcaption;
			if (leveltype == LevelTypes.Time_Seconds)
				caption = GetSecondsCaption(dimcaption);
			else if (leveltype == LevelTypes.Time_Minutes)
				caption = GetMinutesCaption(dimcaption);
            else if (leveltype == LevelTypes.Time_Hours)
				caption = GetHoursCaption(dimcaption);
            else if (leveltype == LevelTypes.Time_Days)
				caption = GetDaysCaption(dimcaption);
            else if (leveltype == LevelTypes.Time_Weeks)
				caption = GetWeeksCaption(dimcaption);
			else if (leveltype == LevelTypes.Time_Months)
				caption = GetMonthsCaption(dimcaption);
			else if (leveltype == LevelTypes.Time_Quarters)
				caption = GetQuartersCaption(dimcaption);
			else if (leveltype == LevelTypes.Time_Years)
				caption = GetYearsCaption(dimcaption);
			else if (leveltype == LevelTypes.All_Level)
				caption = GetAllLevelCaption(dimcaption);
			
			return caption;
		}
		#endregion
		#endregion

		/// <summary>
		/// A real calendar dimension gets the calendar postfix, while a non-real one is named after
		/// its last level. An All level at index 0 takes its caption from that new dimension
		/// caption, and its first member copies it. Every other level is named from newcaption,
		/// e.g. a Months level becomes PREFIX_Months + " (Sales)".
		/// </summary>
		public static void RenameCalendarDimension(ITimeDimension timedim, string newcaption)
		{
            PrismNullArgumentException.VerifyNotNull(timedim, "timedim");
            PrismNullArgumentException.VerifyNotNullOrEmpty(newcaption, "newcaption");

            string dimcaption = String.Empty;
            if (timedim.IsRealDimension)
                dimcaption = GetCalendarCaption(newcaption);
            else
                dimcaption = GetLevelCaption(timedim.LastLevel.LevelType, newcaption);

            timedim.Caption = dimcaption;
            if (timedim.Levels[0] is AllLevel)
            {
                timedim.Levels[0].Caption = GetAllLevelCaption(dimcaption);
                timedim.Levels[0].Members[0].Caption = timedim.Levels[0].Caption;
            }
            for (int i = 0; i < timedim.Levels.Count; i++)
            {
                if (!(timedim.Levels[i] is AllLevel))
                    timedim.Levels[i].Caption = GetLevelCaption(timedim.Levels[i].LevelType, newcaption);
            }
		}

		/// <summary>
		/// Only time dimensions in the list are renamed; others are skipped. Those with date/time
		/// members go through RenameCalendarDimension. Aggregate ones are named by their last level
		/// type, and other last-level types are left unchanged.
		/// </summary>
		public static void RenameMultiDimension(List<IDimension> dimensions, string newcaption)
		{
            PrismNullArgumentException.VerifyNotNull(dimensions, "dimensions");
            PrismNullArgumentException.VerifyNotNullOrEmpty(newcaption, "newcaption");

            for (int i = 0; i < dimensions.Count; i++)
            {
                if (dimensions[i] is ITimeDimension)
                {
                    ITimeDimension timedim = dimensions[i] as ITimeDimension;
                    if (!timedim.HasDateTimeMembers)
                    {
                        if (timedim.LastLevel.LevelType == LevelTypes.Time_DaysOfWeek)
                            RenameDefaultDimension(timedim, GetAggWeekdaysCaption(newcaption));
                        else if (timedim.LastLevel.LevelType == LevelTypes.Time_Months)
                            RenameDefaultDimension(timedim, GetAggMonthsCaption(newcaption));
                        else if (timedim.LastLevel.LevelType == LevelTypes.Time_Hours)
                            RenameDefaultDimension(timedim, GetHoursCaption(newcaption));
                        else if (timedim.LastLevel.LevelType == LevelTypes.Time_Weeks)
                            RenameDefaultDimension(timedim, GetWeeksCaption(newcaption));
                    }
                    else
                        RenameCalendarDimension(timedim, newcaption);
                }
            }
		}

		/// <summary>
		/// The caption is always set, and for OLAP connections nothing else changes. A
		/// non-attribute dimension must have exactly two levels, otherwise ErrorReporting.Assert
		/// fails and the level captions stay as they are. Level 0 is treated as an All level only
		/// when its first member is an AllMember.
		/// </summary>
		public static void RenameDefaultDimension(IDimension dimension, string newcaption)
		{
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            PrismNullArgumentException.VerifyNotNullOrEmpty(newcaption, "newcaption");

            dimension.Caption = newcaption;
            if (dimension.ParentDataSource.ParentConnection.IsOlap)
                return;

            if (dimension.DimensionType != DimensionTypes.Attribute)
            {
                if (!ErrorReporting.Assert(dimension.Levels.Count == 2, "DimensionSettings", "RenameDefaultDimension", "Dimension levels: " + dimension.Levels.Count.ToString()))
                    return;

                if (dimension.Levels[0].Members[0] is AllMember)
                {
                    dimension.Levels[0].Caption = DimensionSettings.GetAllLevelCaption(newcaption);
                    dimension.Levels[0].Members[0].Caption = dimension.Levels[0].Caption;
                }
                dimension.Levels[1].Caption = GetDefaultLevelCaption(newcaption);
            }
		}

		/// <summary>
		/// Measures can be modified only when the parent's connection is not OLAP.
		/// </summary>
		public static bool CanModifyMeasures(DataSourceDocument dsdoc)
		{
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            return (!dsdoc.Parent.UalConnection.IsOlap);
		}

		public static bool IsMeasureExists(DataSource dsource, string baseColumn, AggregationTypes aggType)
		{
			return GetMeasure(dsource, baseColumn, aggType) != null;
		}

		/// <summary>
		/// Searches the first level of every measure dimension in order and returns the first
		/// measure whose base column matches exactly (case-sensitive) and whose aggregation type is
		/// equal, or null when none matches.
		/// </summary>
		public static IMeasure GetMeasure(DataSource dsource, string baseColumn, AggregationTypes aggType)
		{
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            PrismNullArgumentException.VerifyNotNull(baseColumn, "baseColumn");

            for (int i = 0; i < dsource.MeasureDimensions.Count; i++)
            {
                for (int j = 0; j < dsource.MeasureDimensions[i].Levels[0].Members.Count; j++)
                {
                    IMeasure m = dsource.MeasureDimensions[i].Levels[0].Members[j] as IMeasure;
                    if (m.BaseColumn.Equals(baseColumn) && (m.AggregationType == aggType))
                    {
                        return m;
                    }
                }
            }

            return null;
		}

		/// <summary>
		/// Only the first measure dimension is searched, and an empty list is returned when it has
		/// no levels; base columns are matched exactly against the dimension's.
		/// </summary>
		public static List<IMeasure> GetMeasures(IDimension dim)
		{
            PrismNullArgumentException.VerifyNotNull(dim, "dim");
            IDimension mdim = dim.ParentDataSource.MeasureDimensions[0];
            List<IMeasure> ms = new List<IMeasure>();
            if (mdim.Levels.Count == 0)
                return ms;
            MemberReadOnlyCollection col = mdim.Levels[0].Members;
            for (int i = 0; i < col.Count; i++)
            {
                IMeasure m = col[i] as IMeasure;
                if (m.BaseColumn.Equals(dim.BaseColumn))
                    ms.Add(m);
            }
            return ms;
		}

		public static List<IMeasure> GetVisibleMeasures(IDimension dim)
		{
            List<IMeasure> ms = GetMeasures(dim);
            // The index advances only when nothing was removed, so consecutive hidden measures are
            // all removed without skipping any.
            for (int i = 0; i < ms.Count; )
            {
                if (!ms[i].Visible)
                    ms.RemoveAt(i);
                else
                    ++i;
            }
            return ms;
		}

		/// <summary>
		/// ORs in the flag of each visible measure, so duplicates collapse: two visible Sum
		/// measures plus one Count give Sum | Count, and no visible measures give None.
		/// </summary>
		public static AggTypes GetVisibleAggregationTypes(IDimension dim)
		{
			List<IMeasure> measures = GetVisibleMeasures(dim);
			AggTypes aggTypes = AggTypes.None;

			for (int i = 0; i < measures.Count; i++)
				aggTypes |= ConvertAggType(measures[i].AggregationType);

			return aggTypes;
		}
	}
}
