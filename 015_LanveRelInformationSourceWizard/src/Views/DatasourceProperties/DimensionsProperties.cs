/*
 * Turns a source table's columns and an existing metadata definition into one editable row per
 * field (DimensionArgs), shows the rows in DimensionsGrid and, on save, builds a new
 * MetaDataDefinition from them. InitNew seeds the rows from the schema and overlays what the
 * metadata already says. InitEdit also compares the old schema and metadata with an updated schema
 * and colours each row: black for a field that is still present, red for one that is gone, green
 * for one that is new. SaveNewMDD first copies the grid's edits back into the shared row list. In
 * edit mode it then returns a MetaDataUpdateInfo that pairs each new dimension and measure with
 * its old counterpart. In new mode it returns null and leaves the result in MDD. One of the Init
 * methods must run before SaveNewMDD or the tooltip handlers, because they create the row list and
 * set the environment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.NewConnection;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceWizard.Views.Handlers;
using Prism.Runtime.Common.Collections;
using DevComponents.DotNetBar;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Controls;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
    public partial class DimensionsProperties : UserControl
    {
        /// <summary>
        /// Host environment passed to InitNew or InitEdit. It is given to the grid and used by the
        /// legend-label hover handlers to show and hide tooltips, so it is null until one of the
        /// Init methods has run.
        /// </summary>
        private Prism.Runtime.AES.Host.Environment _env;
        /// <summary>
        /// Metadata definition being created or edited. When a new non-OLAP source is saved,
        /// SaveNewMDD replaces it with the freshly built definition, and callers read the result
        /// back through MDD.
        /// </summary>
        private MetaDataDefinition _mdd;
        /// <summary>
        /// Table schema whose columns seed the rows, one row per column, in both new and edit mode.
        /// </summary>
        private ITableSchema _schema;
        /// <summary>
        /// Edit mode only: the table schema after the source changed. LoadNewSchema reconciles the
        /// rows against it, and SaveDimensionsToNewMDD takes the table and database names from it.
        /// </summary>
        private ITableSchema _updatedSchema;
        /// <summary>
        /// Edit mode only. It is used for the new definition only when the old definition already
        /// had a CSV schema.
        /// </summary>
        private ICSVSchema _updatedCSVSchema;
        /// <summary>
        /// Per-column OLAP level lookup supplied by InitEdit. LoadNewSchema and Olap_AddLevels read
        /// levels from it for server-side sources.
        /// </summary>
        private LevelFields _levelFields;
        /// <summary>
        /// One DimensionArgs per grid row. The grid receives this same list, writes captions and
        /// checkbox states back into these objects, and the save methods read them, so replacing
        /// the list after InitNew or InitEdit would detach it from the grid.
        /// </summary>
        private List<DimensionArgs> _dimensions;
        /// <summary>
        /// Set only by InitEdit. It turns on the red/green colouring, the choice of the updated
        /// schema when saving, and the forced visibility of new date columns.
        /// </summary>
        private bool _isEditMode;
        private string _provider = string.Empty;
        /// <summary>
        /// Set to true when LoadNewSchema inserts at least one new green row. It becomes
        /// HasNewFields on the update mapper.
        /// </summary>
        private bool _greenRowsInitialyEntered;

        public DimensionsProperties()
        {
            // Creates the controls first, because the next line reads the grid's designer size.
            this.InitializeComponent();
            // Makes the separator's gradient picture as wide as the grid and 2 pixels high.
            // seperator_Resize keeps the width in step after that.
            this.blueGradient1.Size = new Size(this.dimensionsGrid.Size.Width, 2);
        }

        #region Properties

        public MetaDataDefinition MDD
        {
            get
            {
                return this._mdd;
            }
            set
            {
                this._mdd = value;
            }
        }

        public ITableSchema Schema
        {
            get
            {
                return this._schema;
            }
            set
            {
                this._schema = value;
            }
        }

        public ITableSchema UpdatedSchema
        {
            get
            {
                return this._updatedSchema;
            }
            set
            {
                this._updatedSchema = value;
            }
        }

        public ICSVSchema UpdatedCSVSchema
        {
            get
            {
                return this._updatedCSVSchema;
            }
            set
            {
                this._updatedCSVSchema = value;
            }
        }

        /// <summary>
        /// The provider is stored on the grid, not on this control, so setting it here is the same
        /// as setting it on the grid.
        /// </summary>
        public string Provider
        {
            get
            {
                return this.dimensionsGrid.Provider;
            }
            set
            {
                this.dimensionsGrid.Provider = value;
            }
        }

        #endregion Properties

        #region MDD Handling

        /// <summary>
        /// Removes a time-granularity suffix from a caption to get the field name, as used for
        /// derived time dimensions. Example: "Order Date (Months)" ends with "(Months)", and "
        /// (Months)" is 9 characters long, so Substring(0, 19 - 9) gives "Order Date". The length
        /// removed counts one space before the parenthesis.
        /// </summary>
        private string GetDimensionOriginalName(MetaDataDimension dim)
        {
            string origName = dim.Caption;

            // Standard and DateTime dimensions carry the field's own caption, so it is returned
            // unchanged even if it happens to end in one of the suffixes.
            if (dim.DimensionType == DimensionTypes.Standard || dim.DimensionType == DimensionTypes.DateTime)
            {
                return origName;
            }

            if (dim.Caption.EndsWith("(Calendar)"))
            {
                return origName.Substring(0, origName.Length - " (Calendar)".Length);
            }
            if (dim.Caption.EndsWith("(Months)"))
            {
                return origName.Substring(0, origName.Length - " (Months)".Length);
            }
            if (dim.Caption.EndsWith("(Weekdays)"))
            {
                return origName.Substring(0, origName.Length - " (Weekdays)".Length);
            }
            if (dim.Caption.EndsWith("(Weeks)"))
            {
                return origName.Substring(0, origName.Length - " (Weeks)".Length);
            }
            if (dim.Caption.EndsWith("(Hours)"))
            {
                return origName.Substring(0, origName.Length - " (Hours)".Length);
            }

            // A Time dimension whose caption has none of the five suffixes keeps its caption
            // unchanged.
            return dim.Caption;
        }

        /// <summary>
        /// Builds a row from an existing metadata dimension. Returns null for a null dimension.
        /// </summary>
        private DimensionArgs CreateNewDimensionArgsFromDimension(MetaDataDimension dim)
        {
            if (dim == null)
                return null;

            DimensionArgs dimArgs = new DimensionArgs();
            dimArgs.BaseColumn = dim.BaseColumn;
            dimArgs.FieldName = GetDimensionOriginalName(dim);
            // Only Standard and DateTime dimensions start checked. A Time-type dimension (one of
            // the derived calendar, months, weekdays, weeks or hours views) becomes an unchecked
            // row.
            dimArgs.IsDimension = dim.DimensionType == DimensionTypes.Standard || dim.DimensionType == DimensionTypes.DateTime;
            dimArgs.IsNumeric = dim.IsNumeric;
            dimArgs.IsTime = dim.DimensionType == DimensionTypes.DateTime || dim.DimensionType == DimensionTypes.Time;
            // Each Has flag is set from the caption suffix. A caption ends with at most one of
            // these suffixes, so at most one flag is set here.
            dimArgs.HasCalendar = dim.Caption.EndsWith("(Calendar)");
            dimArgs.HasMonths= dim.Caption.EndsWith("(Months)");
            dimArgs.HasWeekDays= dim.Caption.EndsWith("(Weekdays)");
            dimArgs.HasWeeks= dim.Caption.EndsWith("(Weeks)");
            dimArgs.HasHours = dim.Caption.EndsWith("(Hours)");
            
            return dimArgs;
        }

        /// <summary>
        /// Builds a checked row from a schema column. Returns null for a null column.
        /// </summary>
        private DimensionArgs CreateNewDimensionArgsFromDataColumn(IDataColumn col)
        {
            if (col == null)
                return null;

            DimensionArgs dimArgs = new DimensionArgs();
            // For OLAP sources, numeric columns are keyed by their measure unique name. Later
            // lookups by base column then match measure entries in the metadata rather than raw
            // column names.
            if (IsOlap(this.MDD) && col.IsNumeric)
                dimArgs.BaseColumn = DimensionsWizardHandler.OLAP_GetMeasureUniqueName(col.Name);
            else
                dimArgs.BaseColumn = col.Name;

            dimArgs.FieldName = col.Alias;
            dimArgs.IsDimension = true;
            // Floating-point columns also count as numeric here.
            dimArgs.IsNumeric = col.IsNumeric || col.IsFloatingPoint;
            dimArgs.IsTime = col.IsDateTime;
            return dimArgs;
        }

        /// <summary>
        /// Reports whether a row's type flags agree with a SQL type, compared by type group rather
        /// than by exact type. A null row, or a type outside the textual, numerical and time
        /// groups, gives false. LoadNewSchema then treats that column as having no existing row.
        /// </summary>
        private bool EqualTypes(DimensionArgs dimArgs, SqlDbType dataType)
        {
            if (dimArgs == null)
                return false;

            TableSchemaDifferencesHandler.TYPE_GROUPS typeGrp = TableSchemaDifferencesHandler.GetDataTypeGroup(dataType);

            switch (typeGrp)
            {
                case TableSchemaDifferencesHandler.TYPE_GROUPS.TEXTUAL:
                    return dimArgs.IsTextual;
                case TableSchemaDifferencesHandler.TYPE_GROUPS.NUMERICAL:
                    return dimArgs.IsNumeric;
                case TableSchemaDifferencesHandler.TYPE_GROUPS.TIME:
                    return dimArgs.IsTime;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the first row whose base column matches exactly (case-sensitive), or null. If
        /// two rows share a base column, the one added first wins.
        /// </summary>
        private DimensionArgs GetDimensionFromList(string baseColumn)
        {
            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (dimArgs.BaseColumn == baseColumn)
                    return dimArgs;
            }

            return null;
        }

        /// <summary>
        /// Same lookup, but the row's type group must also agree with the column's SQL type.
        /// Because of this, a column whose type changed from text to number does not match its old
        /// row.
        /// </summary>
        private DimensionArgs GetDimensionFromList(string baseColumn, SqlDbType dataType)
        {
            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (dimArgs.BaseColumn == baseColumn && EqualTypes(dimArgs, dataType))
                    return dimArgs;
            }

            return null;
        }

        /// <summary>
        /// OLAP variant of the lookup. It matches on base column and type group.
        /// </summary>
        private DimensionArgs GetDimensionFromList(string baseColumn, SqlDbType dataType, Levels levels)
        {
            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (dimArgs.BaseColumn.Equals(baseColumn) && EqualTypes(dimArgs, dataType))
                {
                    return dimArgs;
                }
            }

            return null;
        }

        /// <summary>
        /// Merges a further metadata dimension that shares a base column into an existing row.
        /// Flags are only ever set here, never cleared, so several dimensions of one date column
        /// add up. Example: a "Date" DateTime dimension followed by "Date (Weeks)" leaves IsTime
        /// and HasWeeks both true.
        /// </summary>
        private void EditDimensionArgs(MetaDataDimension dim, DimensionArgs args)
        {
            if (dim.DimensionType == DimensionTypes.DateTime)
            {
                args.IsDimension = true;
            }

            if (dim.IsNumeric)
                args.IsNumeric = true;

            if (dim.DimensionType == DimensionTypes.Time || dim.DimensionType == DimensionTypes.DateTime)
            {
                args.IsTime = true;
            }

            // A caption carries at most one suffix, so the else-if chain sets at most one
            // granularity flag per call.
            if (dim.Caption.EndsWith("(Calendar)"))
            {
                args.HasCalendar = true;
            }
            else if (dim.Caption.EndsWith("(Months)"))
            {
                args.HasMonths = true;
            }
            else if (dim.Caption.EndsWith("(Weekdays)"))
            {
                args.HasWeekDays = true;
            }
            else if (dim.Caption.EndsWith("(Weeks)"))
            {
                args.HasWeeks = true;
            }
            else if (dim.Caption.EndsWith("(Hours)"))
            {
                args.HasHours = true;
            }
        }

        /// <summary>
        /// Sets the Has flag that matches one aggregation type. Aggregations without a flag leave
        /// the row unchanged.
        /// </summary>
        private void AddProperty(DimensionArgs dimArgs, AggregationTypes aggType)
        {
            switch (aggType)
            {
                case AggregationTypes.Avg:
                    dimArgs.HasAvg = true;
                    break;
                case AggregationTypes.Count:
                    dimArgs.HasCount = true;
                    break;
                case AggregationTypes.DistinctCount:
                    dimArgs.HasDistinctCount = true;
                    break;
                case AggregationTypes.Max:
                    dimArgs.HasMax = true;
                    break;
                case AggregationTypes.Min:
                    dimArgs.HasMin = true;
                    break;
                case AggregationTypes.Sum:
                    dimArgs.HasSum = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Records one existing measure on the row with the same base column. If no such row
        /// exists, the measure is dropped silently.
        /// </summary>
        private void CreateMeasureRow(string name, string baseColumn, AggregationTypes aggType)
        {
            DimensionArgs dimArgs = GetDimensionFromList(baseColumn);

            if (dimArgs == null)
                return;

            AddProperty(dimArgs, aggType);
        }
        
        /// <summary>
        /// True as soon as any row is green (a field that is new since the metadata was built).
        /// </summary>
        private bool HasGreen(List<DimensionArgs> dimArgs)
        {
            foreach (DimensionArgs dim in dimArgs)
            {
                if (dim.Color == DimensionArgs.COLORS.GREEN)
                    return true;
            }

            return false;
        }

        #endregion MDD Handling

        #region MDD Creation

        // 
        // this data handles the olap meta
        //
        private void UpdateMetaDataForOLAP()
        {
            // The grid edits must be copied into the rows before they are read. Otherwise renamed
            // captions and changed checkboxes would not reach the metadata.
            this.dimensionsGrid.SaveFieldNamesBackToDimensionArgs();
            this.dimensionsGrid.SaveDimensionVisibilityBackToDimensionArgs();

            SaveDimensionsVisibilityToMDDForOLAP();
        }

        /// <summary>
        /// New-mode OLAP save: the existing definition is updated in place instead of building a
        /// new one. Each row's checkbox becomes the visibility of its metadata item and the row's
        /// field name becomes its caption.
        /// </summary>
        private void SaveDimensionsVisibilityToMDDForOLAP()
        {
            MetaDataMeasureDictionary measures = GetMeasuresDimensions(this.MDD);

            for (int i = 0; i < this._dimensions.Count; i++)
            {
                // Numeric rows map to measures and change only the first measure with the same
                // base column.
                if (this._dimensions[i].IsNumeric)
                {
                    foreach (MetaDataMeasure measure in measures)
                    {
                        if (measure.BaseColumn.Equals(this._dimensions[i].BaseColumn))
                        {
                            measure.IsVisible = this._dimensions[i].IsDimension;
                            measure.Caption = this._dimensions[i].FieldName;
                            break;
                        }
                    }

                    // Numeric rows never fall through to the dimension loop, so a dimension that
                    // shares a measure's base column is left alone.
                    continue;
                }

                // Non-numeric rows change only the first dimension whose base column matches.
                foreach (MetaDataDimension dim in MDD.Dimensions)
                {
                    if (dim.BaseColumn == this._dimensions[i].BaseColumn)
                    {
                        dim.IsVisible = this._dimensions[i].IsDimension;
                        dim.Caption = this._dimensions[i].FieldName;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a level's base column from the field name and the level type's enum name.
        /// Example: "Order Date" with FullCalendar gives "Order Date.FullCalendar".
        /// </summary>
        private string GetTimeLevelBaseColumn(string caption, LevelTypes levelType)
        {
            return caption + "." + levelType;
        }

        /// <summary>
        /// Adds the five derived Time dimensions for one date row. The calendar has four levels
        /// (full calendar, quarter, month of year, days); months, weekdays, weeks and hours have
        /// one level each. UpdateTimeAndVisibilityPropertiesFromMDD tells them apart later by these
        /// level counts and types, so the layouts must stay in step.
        /// </summary>
        private void CreateDateTimeDimension(DimensionArgs dimArgs, MetaDataDefinition newMDD, bool forceVisibility)
        {
            int numTimeDim = 0;

            if (newMDD.TableSchema != null)
                numTimeDim = newMDD.TableSchema.DataColumns.GetDateTimeColumns().Count;

            MetaDataDimension tempDim = newMDD.CreateDimension(dimArgs.BaseColumn, DimensionSettings.GetCalendarCaption(dimArgs.FieldName), DimensionTypes.Time);
            // The calendar is marked non-numeric, and the four single-level views below are marked
            // numeric.
            tempDim.IsNumeric = false;
            tempDim.CreateLevel(GetTimeLevelBaseColumn(dimArgs.FieldName, LevelTypes.FullCalendar), DimensionSettings.GetLevelCaption(LevelTypes.FullCalendar, dimArgs.FieldName), LevelTypes.FullCalendar);
            tempDim.CreateLevel(GetTimeLevelBaseColumn(dimArgs.FieldName, LevelTypes.FullQuarter), DimensionSettings.GetLevelCaption(LevelTypes.FullQuarter, dimArgs.FieldName), LevelTypes.FullQuarter);
            tempDim.CreateLevel(GetTimeLevelBaseColumn(dimArgs.FieldName, LevelTypes.MonthOfYear), DimensionSettings.GetLevelCaption(LevelTypes.MonthOfYear, dimArgs.FieldName), LevelTypes.MonthOfYear);
            tempDim.CreateLevel(GetTimeLevelBaseColumn(dimArgs.FieldName, LevelTypes.Time_Days), DimensionSettings.GetLevelCaption(LevelTypes.Time_Days, dimArgs.FieldName), LevelTypes.Time_Days);

            // A dead row's dimensions are always hidden. Otherwise each view is visible when its
            // flag is set or when forceVisibility is true (a date column new in edit mode).
            tempDim.IsVisible = dimArgs.IsDead ? false : dimArgs.HasCalendar || forceVisibility;
            tempDim.IsDeadDimension = dimArgs.IsDead;

            tempDim = newMDD.CreateDimension(dimArgs.BaseColumn, DimensionSettings.GetAggMonthsCaption(dimArgs.FieldName), DimensionTypes.Time);
            tempDim.CreateLevel(GetTimeLevelBaseColumn(dimArgs.FieldName, LevelTypes.MonthOfYear), WizardHandler.MONTH_LEVEL_CAPTION, LevelTypes.MonthOfYear);
            tempDim.IsVisible = dimArgs.IsDead ? false : dimArgs.HasMonths || forceVisibility;
            tempDim.IsNumeric = true;
            tempDim.IsDeadDimension = dimArgs.IsDead;

            tempDim = newMDD.CreateDimension(dimArgs.BaseColumn, DimensionSettings.GetAggWeekdaysCaption(dimArgs.FieldName), DimensionTypes.Time);
            tempDim.CreateLevel(GetTimeLevelBaseColumn(dimArgs.FieldName, LevelTypes.Time_DaysOfWeek), WizardHandler.DAYOFWEEK_LEVEL_CAPTION, LevelTypes.Time_DaysOfWeek);
            tempDim.IsVisible = dimArgs.IsDead ? false : dimArgs.HasWeekDays || forceVisibility;
            tempDim.IsNumeric = true;
            tempDim.IsDeadDimension = dimArgs.IsDead;

            tempDim = newMDD.CreateDimension(dimArgs.BaseColumn, DimensionSettings.GetWeeksCaption(dimArgs.FieldName), DimensionTypes.Time);
            tempDim.CreateLevel(GetTimeLevelBaseColumn(dimArgs.FieldName, LevelTypes.Time_Weeks), WizardHandler.WEEKS_LEVEL_CAPTION, LevelTypes.Time_Weeks);
            tempDim.IsVisible = dimArgs.IsDead ? false : dimArgs.HasWeeks || forceVisibility;
            tempDim.IsNumeric = true;
            tempDim.IsDeadDimension = dimArgs.IsDead;

            tempDim = newMDD.CreateDimension(dimArgs.BaseColumn, DimensionSettings.GetHoursCaption(dimArgs.FieldName), DimensionTypes.Time);
            tempDim.CreateLevel(GetTimeLevelBaseColumn(dimArgs.FieldName, LevelTypes.Time_Hours), WizardHandler.HOURS_LEVEL_CAPTION, LevelTypes.Time_Hours);
            tempDim.IsVisible = dimArgs.IsDead ? false : dimArgs.HasHours || forceVisibility;
            tempDim.IsNumeric = true;
            tempDim.IsDeadDimension = dimArgs.IsDead;
        }

        // services ordinary dimensions (non-numeric & non-dates)
        // as well as Date-Time Dimensions
        // => OLAP Database
        private void Olap_CreateDimension(DimensionArgs dimArgs, MetaDataDefinition newMDD)
        {
            // Does nothing for a null row or a null definition.
            if (dimArgs == null || newMDD == null)
                return;

            // Time rows go to the OLAP date-time builder and textual rows to the regular one, both
            // with the levels read at load time. A row that is neither time nor textual produces
            // no dimension here.
            if (dimArgs.IsTime)
                DimensionsWizardHandler.OLAP_CreateDateTimeDimension(newMDD, dimArgs.BaseColumn, dimArgs.FieldName, dimArgs.IsNumeric, dimArgs.IsDimension, dimArgs.OlapLevels, dimArgs.IsDead);
            else if (dimArgs.IsTextual)
                DimensionsWizardHandler.OLAP_CreateRegularDimension(newMDD, dimArgs.BaseColumn, dimArgs.FieldName, dimArgs.IsNumeric, dimArgs.IsDimension, dimArgs.OlapLevels, dimArgs.IsDead);
        }

        /// <summary>
        /// Non-OLAP: one dimension with a single level that reuses the row's base column and field
        /// name. Time rows are typed DateTime, and SaveDimensionsToNewMDD adds their derived views
        /// separately.
        /// </summary>
        private void CreateRegularDimension(DimensionArgs dimArgs, MetaDataDefinition newMDD)
        {
            DimensionTypes dimType = dimArgs.IsTime ? DimensionTypes.DateTime : DimensionTypes.Standard;
            MetaDataDimension dim = newMDD.CreateDimension(dimArgs.BaseColumn, dimArgs.FieldName, dimType);
            dim.IsNumeric = dimArgs.IsNumeric;
            dim.CreateLevel(dimArgs.BaseColumn, dimArgs.FieldName);
            // Visibility follows the row's Dimension checkbox. Dead rows are still written, only
            // marked as dead.
            dim.IsVisible = dimArgs.IsDimension;
            dim.IsDeadDimension = dimArgs.IsDead;
        }

        // services Numerical Dimensions
        private void CreateNumericMeasures(DimensionArgs dimArgs, MetaDataLevel measureLevel)
        {
            // Creates all six aggregation measures for a numeric row, whatever its checkboxes are.
            // The flags only decide visibility, so the metadata always holds the full set.
            // UpdateMeasurePropertiesFromMDD later rebuilds the flags from which measures are
            // visible.
            DimensionsWizardHandler handler = new DimensionsWizardHandler();
            MetaDataMeasure measure = null;

            measure = measureLevel.CreateMeasure(dimArgs.BaseColumn, handler.GetAliasMeasureName(dimArgs.FieldName, AggregationTypes.Sum), AggregationTypes.Sum);
            measure.IsNumeric = true;
            // A dead row's measures are always hidden, whatever its flags.
            measure.IsVisible = !dimArgs.IsDead && dimArgs.HasSum;

            measure = measureLevel.CreateMeasure(dimArgs.BaseColumn, handler.GetAliasMeasureName(dimArgs.FieldName, AggregationTypes.Avg), AggregationTypes.Avg);
            measure.IsNumeric = true;
            measure.IsVisible = !dimArgs.IsDead && dimArgs.HasAvg;

            measure = measureLevel.CreateMeasure(dimArgs.BaseColumn, handler.GetAliasMeasureName(dimArgs.FieldName, AggregationTypes.Min), AggregationTypes.Min);
            measure.IsNumeric = true;
            measure.IsVisible = !dimArgs.IsDead && dimArgs.HasMin;

            measure = measureLevel.CreateMeasure(dimArgs.BaseColumn, handler.GetAliasMeasureName(dimArgs.FieldName, AggregationTypes.Max), AggregationTypes.Max);
            measure.IsNumeric = true;
            measure.IsVisible = !dimArgs.IsDead && dimArgs.HasMax;

            measure = measureLevel.CreateMeasure(dimArgs.BaseColumn, handler.GetAliasMeasureName(dimArgs.FieldName, AggregationTypes.Count), AggregationTypes.Count);
            measure.IsNumeric = true;
            measure.IsVisible = !dimArgs.IsDead && dimArgs.HasCount;

            measure = measureLevel.CreateMeasure(dimArgs.BaseColumn, handler.GetAliasMeasureName(dimArgs.FieldName, AggregationTypes.DistinctCount), AggregationTypes.DistinctCount);
            measure.IsNumeric = true;
            measure.IsVisible = !dimArgs.IsDead && dimArgs.HasDistinctCount;
        }

        // services Non-Numerical Dimensions
        private void CreateNonNumericMeasures(DimensionArgs dimArgs, MetaDataLevel measureLevel)
        {
            // Non-numeric columns get only the two count-based measures, Distinct Count and Count.
            // Visibility again comes from the row's flags and is always off for dead rows.
            DimensionsWizardHandler handler = new DimensionsWizardHandler();
            MetaDataMeasure measure = null;
 
            measure = measureLevel.CreateMeasure(dimArgs.BaseColumn, handler.GetAliasMeasureName(dimArgs.FieldName, AggregationTypes.DistinctCount), AggregationTypes.DistinctCount);
            measure.IsNumeric = false;
            measure.IsVisible = !dimArgs.IsDead && dimArgs.HasDistinctCount;

            measure = measureLevel.CreateMeasure(dimArgs.BaseColumn, handler.GetAliasMeasureName(dimArgs.FieldName, AggregationTypes.Count), AggregationTypes.Count);
            measure.IsNumeric = false;
            measure.IsVisible = !dimArgs.IsDead && dimArgs.HasCount;
        }

        //
        // Dimension holding all measures
        //
        private MetaDataLevel CreateMeasuresDimension(MetaDataDefinition newMDD)
        {
            // create new measure dimension
            MetaDataDimension dim = newMDD.CreateDimension(WizardHandler.MEASURE_DIMENSION_NAME, WizardHandler.MEASURE_DIMENSION_CAPTION, DimensionTypes.Measure);
            // create a level in that dimension
            MetaDataLevel measureLevel = dim.CreateLevel(WizardHandler.MEASURE_LEVEL_NAME, WizardHandler.MEASURE_LEVEL_CAPTION, LevelTypes.Measures_Level);
            // return this level, since the measures need to be added to it
            return measureLevel;
        }

        /// <summary>
        /// An OLAP numeric row becomes a single identity-aggregation measure. Its visibility
        /// follows the row's Dimension checkbox instead of the per-aggregation flags.
        /// </summary>
        private void Olap_CreateMeasure(MetaDataDefinition newMDD, DimensionArgs dimArgs, MetaDataLevel measureLevel)
        {
            DimensionsWizardHandler.OLAP_CreateNumericMeasure(measureLevel, dimArgs.BaseColumn, dimArgs.FieldName, AggregationTypes.IDENTITY, dimArgs.IsDimension);
        }

        /// <summary>
        /// Adds an OLAP measure for every numeric row, whatever its colour.
        /// </summary>
        private void Olap_SaveMeasuresToMDD(MetaDataDefinition newMDD, MetaDataLevel measureLevel)
        {
            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (dimArgs.IsNumeric)
                {
                    Olap_CreateMeasure(newMDD, dimArgs, measureLevel);
                }
            }
        }

        /// <summary>
        /// Creates the measure dimension and its level first, even when no row will add a measure
        /// to it.
        /// </summary>
        private void SaveMeasuresToMDD(MetaDataDefinition newMDD)
        {
            MetaDataLevel measureLevel = CreateMeasuresDimension(newMDD);

            for (int i = 0; i < this._dimensions.Count; i++)
            {
                // Only black and red rows are saved. Green rows are skipped, and so are red rows
                // whose field was overridden, because another row now carries that mapping.
                if ((this._dimensions[i].Color == DimensionArgs.COLORS.BLACK || this._dimensions[i].Color == DimensionArgs.COLORS.RED) &&
                    !(this._dimensions[i].Color == DimensionArgs.COLORS.RED && this._dimensions[i].WasOverriden == true))
                {
                    // Server definitions get only the identity measure for numeric rows. The loop
                    // goes on without the local aggregation measures.
                    if (newMDD.OnServer)
                    {
                        if (this._dimensions[i].IsNumeric)
                            Olap_CreateMeasure(newMDD, this._dimensions[i], measureLevel);
                        continue;
                    }

                    // Local time rows that are not numeric get no measures. Their derived time
                    // dimensions stand in for them.
                    if (this._dimensions[i].IsNumeric)
                        CreateNumericMeasures(this._dimensions[i], measureLevel);
                    else if (!this._dimensions[i].IsTime) // for non-time && non-numeric columns: only DISTINCT Count & Count
                        CreateNonNumericMeasures(this._dimensions[i], measureLevel);
                }
            }
        }

        /// <summary>
        /// Returns true only in edit mode and only when no old dimension has this base column
        /// (case-insensitive). The date column is then new, and all five derived views start
        /// visible. In new mode it returns false, so only the row's flags decide.
        /// </summary>
        private bool ForceDateTimeDimensionVisibility(MetaDataDimensionDictionary oldDimensions, string dimBaseColumn)
        {
            // check that this is an edit case
            // and that we didn't have a time dimension named like this before
            // (so the whole time dimension is new!)
            // and then force it to be visible
            if (!this._isEditMode)
                return false;

            foreach (MetaDataDimension currDim in oldDimensions)
            {
                if (currDim.BaseColumn.Equals(dimBaseColumn, StringComparison.InvariantCultureIgnoreCase))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a fresh definition from the rows. Name and provider always come from the old
        /// definition. In edit mode the table, physical name and database come from the updated
        /// schema; otherwise they are copied from the old definition.
        /// </summary>
        private MetaDataDefinition SaveDimensionsToNewMDD(MetaDataDefinition mdd)
        {
            ITableSchema schema = (this._isEditMode) ? this._updatedSchema : mdd.TableSchema;
            // The updated CSV schema is used only when editing a definition that already had one.
            // Otherwise the old CSV schema (possibly null) is kept.
            ICSVSchema csvSchema = (this._isEditMode && mdd.CSVSchema != null) ? this._updatedCSVSchema : mdd.CSVSchema;
            string name = mdd.Name;
            string physicalName = (this._isEditMode) ? schema.TableName : mdd.PhysicalName;
            string provider = mdd.Provider;
            string origDB = (this._isEditMode) ? schema.DatabaseName : mdd.OriginalDatabase;
            string origTable = (this._isEditMode) ? schema.TableName : mdd.OriginalTable;

            MetaDataDefinition newMDD = new MetaDataDefinition(name, physicalName, provider, origDB, origTable, schema,csvSchema);

            for (int i = 0; i < this._dimensions.Count; i++)
            {
                // Uses the same colour filter as SaveMeasuresToMDD. Green rows and overridden red
                // rows add no dimensions.
                if (this._dimensions[i].Color == DimensionArgs.COLORS.BLACK || this._dimensions[i].Color == DimensionArgs.COLORS.RED)
                {
                    if (this._dimensions[i].Color == DimensionArgs.COLORS.RED && this._dimensions[i].WasOverriden == true)
                        continue;

                    // For server definitions only non-numeric rows become dimensions here. Numeric
                    // rows are left to the measure step.
                    if (newMDD.OnServer)
                    {
                        if (!this._dimensions[i].IsNumeric)
                            Olap_CreateDimension(this._dimensions[i], newMDD);

                        continue; //No more processing needed for OLAP
                    }

                    // Local rows always get their base dimension. Time rows also get the five
                    // derived views, which are forced visible when the column is new to the old
                    // definition.
                    CreateRegularDimension(this._dimensions[i], newMDD);

                    if (this._dimensions[i].IsTime)
                        CreateDateTimeDimension(this._dimensions[i], newMDD, ForceDateTimeDimensionVisibility(mdd.Dimensions, this._dimensions[i].BaseColumn));
                }
            }

            return newMDD;
        }

        //
        // Used when saving a new MDD after choosing fields checkboxes
        // no previous meta existed
        //
        private MetaDataDefinition CreateMDDFromTable()
        {
            // Copies the grid edits first, then builds dimensions, then builds measures. The
            // measure dimension is therefore added after every field dimension.
            this.dimensionsGrid.SaveFieldNamesBackToDimensionArgs();
            this.dimensionsGrid.SaveDimensionVisibilityBackToDimensionArgs();
            
            MetaDataDefinition mdd = SaveDimensionsToNewMDD(this.MDD);

            SaveMeasuresToMDD(mdd);

            return mdd;
        }

        /// <summary>
        /// Edit-mode counterpart for local sources. It runs the same three steps against the
        /// current MDD and returns the new definition without touching MDD.
        /// </summary>
        private MetaDataDefinition CreateUpdatedMDDFromTable()
        {
            this.dimensionsGrid.SaveFieldNamesBackToDimensionArgs();
            this.dimensionsGrid.SaveDimensionVisibilityBackToDimensionArgs();

            MetaDataDefinition newMDD = SaveDimensionsToNewMDD(this.MDD);

            SaveMeasuresToMDD(newMDD);
            
            return newMDD;
        }

        /// <summary>
        /// Edit-mode counterpart for server sources. It runs the same steps, and the OnServer
        /// checks inside the save helpers choose the OLAP paths.
        /// </summary>
        private MetaDataDefinition CreateOLAPUpdatedMDDFromTable()
        {
            this.dimensionsGrid.SaveFieldNamesBackToDimensionArgs();
            this.dimensionsGrid.SaveDimensionVisibilityBackToDimensionArgs();
            
            MetaDataDefinition newMDD = SaveDimensionsToNewMDD(this.MDD);

            SaveMeasuresToMDD(newMDD);
            
            return newMDD;
        }

        #endregion MDD Creation

        /// <summary>
        /// Appends the base column to every row whose normalised name is in the list, including the
        /// first row of each group. Example: two rows called "Amount" from columns AMT1 and AMT2
        /// become "Amount (AMT1)" and "Amount (AMT2)".
        /// </summary>
        private void RenameDuplicates(List<string> duplicates)
        {
            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (duplicates.Contains(dimArgs.FieldName.ToLower().Trim()))
                    dimArgs.FieldName += " (" + dimArgs.BaseColumn + ")";
            }
        }

        /// <summary>
        /// Compares names lower-cased and trimmed, and returns true on the second match. The row
        /// whose name is being checked counts as the first match, so a name that occurs once gives
        /// false.
        /// </summary>
        private bool IsFieldNameDuplicated(string fieldName)
        {
            int count = 0;

            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (dimArgs.FieldName.ToLower().Trim() == fieldName.ToLower().Trim())
                {
                    if (count > 0)
                        return true;

                    count++;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects each normalised name that occurs at least twice, listed once per name. Each
        /// call rescans the whole list, so the cost grows with the square of the row count.
        /// </summary>
        List<string> GetDuplicatedFieldNamesList()
        {
            List<string> duplicates = new List<string>();

            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (!duplicates.Contains(dimArgs.FieldName.ToLower().Trim()) && IsFieldNameDuplicated(dimArgs.FieldName))
                    duplicates.Add(dimArgs.FieldName.ToLower().Trim());
            }

            return duplicates;
        }

        /// <summary>
        /// Leaves the names untouched when there are no duplicates.
        /// </summary>
        private void UpdateDuplicateFieldNames()
        {
            List<string> duplicates = GetDuplicatedFieldNamesList();

            if (duplicates == null || duplicates.Count == 0)
                return;

            RenameDuplicates(duplicates);

        }

        /// <summary>
        /// Adds one row per schema column, in column order.
        /// </summary>
        private void CreateRegularDimensionsFromSchema()
        {
            for (int i = 0; i < this.Schema.DataColumns.Count; i++)
            {
                this._dimensions.Add(CreateNewDimensionArgsFromDataColumn(this.Schema.DataColumns[i]));
            }
        }

        /// <summary>
        /// A missing schema leaves the row list as it is.
        /// </summary>
        private void CreateDimensionListFromSchema()
        {
            if (this.Schema == null)
                return;

            CreateRegularDimensionsFromSchema();
        }

        #region Init

        /// <summary>
        /// New-mode load. Rows come from the schema, metadata properties are laid over them,
        /// duplicate names are then made unique, and the list goes to the grid. Renaming comes
        /// after the overlay because the overlay replaces field names with metadata captions.
        /// </summary>
        private void PopulateTable()
        {
            this.Cursor = Cursors.WaitCursor;
            
            CreateDimensionListFromSchema();

            UpdateDimensionsPropertiesFromMDD();
            UpdateDuplicateFieldNames();

            this.dimensionsGrid.InitNew(this._dimensions, this.MDD.OnServer);

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Builds rows from the metadata itself. The first dimension for a base column creates a
        /// row, and later dimensions with the same base column are merged into it.
        /// </summary>
        private void CreateRegularDimensionsFromMDD()
        {
            for (int i = 0; i < this.MDD.Dimensions.Count; i++)
            {
                MetaDataDimension currDim = this.MDD.Dimensions[i];
                DimensionArgs currArgs = GetDimensionFromList(currDim.BaseColumn);

                if (currArgs == null)
                {
                    currArgs = CreateNewDimensionArgsFromDimension(currDim);
                    this._dimensions.Add(currArgs);
                }
                else
                {
                    EditDimensionArgs(currDim, currArgs);
                }
            }
        }

        /// <summary>
        /// Finds the first dimension of type Measure among the measure dimensions, then its
        /// Measures_Level level. Returns null if either is missing.
        /// </summary>
        private MetaDataLevel GetMeasuresLevel(MetaDataDefinition mdd)
        {
            MetaDataDimension measureDim = null;
            for (int i = 0; i < mdd.MeasureDimensions.Count; i++)
            {
                if (mdd.MeasureDimensions[i].DimensionType == DimensionTypes.Measure)
                {
                    measureDim = mdd.MeasureDimensions[i];
                    break;
                }
            }

            if (measureDim == null)
                return null;

            for (int i = 0; i < measureDim.Levels.Count; i++)
            {
                if (measureDim.Levels[i].LevelType == LevelTypes.Measures_Level)
                {
                    return measureDim.Levels[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetMeasuresLevel, but returns that level's measures. Returns null when
        /// there is no measure dimension or level, and most callers test for that.
        /// </summary>
        private MetaDataMeasureDictionary GetMeasuresDimensions(MetaDataDefinition mdd)
        {
            MetaDataDimension measureDim = null;
            
            for (int i = 0; i < mdd.MeasureDimensions.Count; i++)
            {
                if (mdd.MeasureDimensions[i].DimensionType == DimensionTypes.Measure)
                {
                    measureDim = mdd.MeasureDimensions[i];
                    break;
                }
            }

            if (measureDim == null)
                return null;

            MetaDataLevel measureLevel = null;
            for (int i = 0; i < measureDim.Levels.Count; i++)
            {
                if (measureDim.Levels[i].LevelType == LevelTypes.Measures_Level)
                {
                    measureLevel = measureDim.Levels[i];
                    break;
                }
            }

            if (measureLevel == null)
                return null;

            return measureLevel.Measures;
        }

        /// <summary>
        /// Sets aggregation flags on rows from the stored measures.
        /// </summary>
        private void CreateMeasuresFromMDD()
        {
            MetaDataMeasureDictionary measures = GetMeasuresDimensions(this.MDD);

            if (measures == null)
                return;

            for (int i = 0; i < measures.Count; i++)
            {
                AggregationTypes aggType = measures[i].Aggregation;
                string name = measures[i].Caption;
                // Drops the aggregation name plus one more character from the stored measure base
                // column to get the row's base column. Example: for Sum, the first four characters
                // are removed.
                string baseColumn = measures[i].BaseColumn.Substring((aggType.ToString().Length + 1));

                CreateMeasureRow(name, baseColumn, aggType);
            }
        }

        /// <summary>
        /// Rebuilds the rows from the metadata alone and hands them to the grid.
        /// </summary>
        private void PopulateTableFromMDD()
        {
            CreateRowsFromMDD();

            this.dimensionsGrid.InitNew(this._dimensions, this.MDD.OnServer);
        }

        /// <summary>
        /// Copies the OLAP levels of the first dimension with the row's base column into a fresh
        /// Levels object typed Variant. A row with no matching dimension keeps its previous levels.
        /// </summary>
        private void Olap_UpdateLevels(DimensionArgs dimArgs)
        {
            if (dimArgs.IsNumeric) //olap numeric dimensions do not have levels
                return;

            for (int i = 0; i < this.MDD.Dimensions.Count; i++)
            {
                if (this.MDD.Dimensions[i].BaseColumn.Equals(dimArgs.BaseColumn))
                {
                    dimArgs.OlapLevels = new Levels(dimArgs.BaseColumn, SqlDbType.Variant);
                    for (int j = 0; j < this.MDD.Dimensions[i].Levels.Count; j++)
                    {
                        dimArgs.OlapLevels.Add(this.MDD.Dimensions[i].Levels[j].BaseColumn,
                                               this.MDD.Dimensions[i].Levels[j].Caption,
                                               this.MDD.Dimensions[i].Levels[j].LevelType);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Lays visibility and captions from every dimension sharing the row's base column over the
        /// row. Matches are applied in order, so a later match overwrites an earlier one.
        /// </summary>
        private void UpdateTimeAndVisibilityPropertiesFromMDD(DimensionArgs dimArgs)
        {
            for (int i = 0; i < this.MDD.Dimensions.Count; i++)
            {
                MetaDataDimension currDim = this.MDD.Dimensions[i];
                if (currDim.BaseColumn == dimArgs.BaseColumn)
                {
                    // Standard and DateTime dimensions give the row its checkbox and caption.
                    if (currDim.DimensionType != DimensionTypes.Time)
                    {
                        dimArgs.IsDimension = currDim.IsVisible;
                        dimArgs.FieldName = currDim.Caption;
                    }
                    else
                    {
                        if (this.MDD.OnServer)
                        {
                            dimArgs.IsDimension = currDim.IsVisible;
                            dimArgs.FieldName = currDim.Caption;
                        }
                        else
                        {
                            // Local Time dimensions are told apart by their layout from
                            // CreateDateTimeDimension. Four levels means the calendar; a single
                            // MonthOfYear, Time_DaysOfWeek, Time_Weeks or Time_Hours level means
                            // months, weekdays, weeks or hours. Each one's visibility becomes the
                            // matching flag.
                            if(currDim.Levels.Count == 4)
                                dimArgs.HasCalendar = currDim.IsVisible;
                            else if (currDim.Levels.Count == 1 &&
                                currDim.Levels[0].LevelType == LevelTypes.MonthOfYear)
                            {
                                dimArgs.HasMonths = currDim.IsVisible;
                            }
                            else if (currDim.Levels.Count == 1 &&
                                currDim.Levels[0].LevelType == LevelTypes.Time_DaysOfWeek)
                            {
                                dimArgs.HasWeekDays = currDim.IsVisible;
                            }
                            else if (currDim.Levels.Count == 1 &&
                                currDim.Levels[0].LevelType == LevelTypes.Time_Weeks)
                            {
                                dimArgs.HasWeeks = currDim.IsVisible;
                            }
                            else if (currDim.Levels.Count == 1 &&
                                currDim.Levels[0].LevelType == LevelTypes.Time_Hours)
                            {
                                dimArgs.HasHours = currDim.IsVisible;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lays measure information over a row. Does nothing when the metadata has no measure list.
        /// </summary>
        private void UpdateMeasurePropertiesFromMDD(DimensionArgs dimArgs)
        {
            MetaDataMeasureDictionary measures = GetMeasuresDimensions(this.MDD);

            if (measures == null)
                return;

            for (int i = 0; i < measures.Count; i++)
            {
                // On a server, a measure whose base column equals the row's (numeric rows use
                // measure unique names) gives the row its checkbox and caption.
                if (this.MDD.OnServer && measures[i].BaseColumn.Equals(dimArgs.BaseColumn))
                {
                    dimArgs.IsDimension = measures[i].IsVisible;
                    dimArgs.FieldName = measures[i].Caption;
                }
                else if (!this.MDD.OnServer && measures[i].IsVisible &&
                         dimArgs.BaseColumn == DimensionsWizardHandler.GetMeasureBaseColumn(measures[i].BaseColumn, this.MDD.OnServer))
                {
                    AddProperty(dimArgs, measures[i].Aggregation);
                }
            }
        }

        /// <summary>
        /// Takes the caption of non-Time dimensions with the row's base column. It runs after the
        /// measure overlay, so a dimension caption wins over a measure caption.
        /// </summary>
        private void UpdateFieldNamesFromMDD(DimensionArgs dimArgs)
        {
            for (int i = 0; i < this.MDD.Dimensions.Count; i++)
            {
                MetaDataDimension currDim = this.MDD.Dimensions[i];
                if (currDim.DimensionType != DimensionTypes.Time && currDim.BaseColumn == dimArgs.BaseColumn)
                {
                    dimArgs.FieldName = currDim.Caption;
                }
            }
        }

        /// <summary>
        /// True when a dimension has this base column (exact match). On a server, measures are
        /// checked too. Local measures are not consulted. A null definition or dimension list gives
        /// false.
        /// </summary>
        private bool FieldExistsInMetadata(string baseColumn)
        {
            if(this.MDD == null || this.MDD.Dimensions == null)
                return false;

            for (int i = 0; i < this.MDD.Dimensions.Count; i++)
            {
                if (this.MDD.Dimensions[i].BaseColumn == baseColumn)
                    return true;
            }

            if (this.MDD.OnServer)
            {
                MetaDataMeasureDictionary measures = GetMeasuresDimensions(this.MDD);

                if (measures == null)
                    return false;

                for (int i = 0; i < measures.Count; i++)
                {
                    if (measures[i].BaseColumn.Equals(baseColumn))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a row for each OLAP measure in the definition that has no row yet. The row is
        /// marked red, numeric and a measure, with caption and visibility copied from the measure.
        /// </summary>
        private void AddRedOlapMeasureDimensionsFromMDD(List<DimensionArgs> dimList, MetaDataDefinition mdd)
        {
            if (mdd == null)
                return;

            MetaDataMeasureDictionary measures = GetMeasuresDimensions(mdd);

            if (measures == null)
                return;

            for (int i = 0; i < measures.Count; i++)
            {
                MetaDataMeasure measure = measures[i];
                string baseColumn = measure.BaseColumn;
                DimensionArgs dimArgs = GetDimensionArgs(baseColumn);

                if (dimArgs == null)
                {
                    dimArgs = new DimensionArgs();
                    dimArgs.BaseColumn = measure.BaseColumn;
                    dimArgs.Color = DimensionArgs.COLORS.RED;
                    dimArgs.FieldName = measure.Caption;
                    dimArgs.IsDimension = measure.IsVisible;
                    dimArgs.IsMeasure = true;
                    dimArgs.IsNumeric = true;
                    dimList.Add(dimArgs);
                }
            }
        }

        /// <summary>
        /// Adds rows for old metadata dimensions that have no matching row, so fields removed from
        /// the source can still be shown.
        /// </summary>
        private void AddRedDimensionsFromMDD(List<DimensionArgs> dimList, MetaDataDefinition mdd)
        {
            if (mdd == null)
                return;

            for (int i = 0; i < mdd.Dimensions.Count; i++)
            {
                MetaDataDimension currDim = mdd.Dimensions[i];

                // The two synchronization dimensions are skipped. UpdateSynchronizationDimensions
                // copies them straight into the new definition.
                if (currDim.BaseColumn == "SynchronizationTime" ||
                    currDim.BaseColumn == "SynchronizationDescription")
                    continue;

                DimensionArgs dimArgs = GetDimensionArgs(currDim.BaseColumn);

                // Time dimensions are skipped because they are derived from a date row rather than
                // standing for a field. New rows go into the shared list, and SetAllDimensionsRed
                // colours them later.
                if (dimArgs == null && currDim.DimensionType != DimensionTypes.Time)
                {
                    dimArgs = CreateNewDimensionArgsFromDimension(currDim);
                    this._dimensions.Add(dimArgs);
                }
            }

            if (IsOlap(mdd))
            {
                AddRedOlapMeasureDimensionsFromMDD(dimList, mdd);
            }
        }

        /// <summary>
        /// Lays the definition's properties over every row.
        /// </summary>
        private void UpdateDimensionsPropertiesFromMDD()
        {
            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                // only needed in Edit-Mode
                if (this._isEditMode && !FieldExistsInMetadata(dimArgs.BaseColumn))
                {
                    dimArgs.Color = DimensionArgs.COLORS.GREEN;
                    dimArgs.IsDimension = false;
                    continue;
                }

                UpdateTimeAndVisibilityPropertiesFromMDD(dimArgs);
                UpdateMeasurePropertiesFromMDD(dimArgs);
                UpdateFieldNamesFromMDD(dimArgs);

                // Server rows also take their levels from the definition.
                if (this.MDD.OnServer)
                {
                    Olap_UpdateLevels(dimArgs);
                }
            }                
        }

        /// <summary>
        /// Does nothing without a definition. Otherwise it starts a new list, so any earlier rows
        /// are discarded.
        /// </summary>
        private void CreateRowsFromMDD()
        {
            if (this.MDD == null)
                return;

            this._dimensions = new List<DimensionArgs>();

            CreateRegularDimensionsFromMDD();
            CreateMeasuresFromMDD();
        }

        /// <summary>
        /// Marks every row that is not green as red. LoadNewSchema then turns rows still found in
        /// the updated schema black, so only fields missing from the source stay red.
        /// </summary>
        private void SetAllDimensionsRed()
        {
            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (dimArgs.Color != DimensionArgs.COLORS.GREEN)
                    dimArgs.Color = DimensionArgs.COLORS.RED;
            }
        }

        /// <summary>
        /// Appends a green row for a column that no existing row matched. OLAP numeric columns are
        /// keyed by measure unique name, as in CreateNewDimensionArgsFromDataColumn.
        /// </summary>
        private DimensionArgs InsertNewDimensionFromNewSchema(Prism.Libraries.QuestionComposition.Databases.DataColumn col)
        {
            DimensionArgs dimArgs = new DimensionArgs();
            dimArgs.Color = DimensionArgs.COLORS.GREEN;
            dimArgs.BaseColumn = (IsOlap(this.MDD) && col.IsNumeric) ? DimensionsWizardHandler.OLAP_GetMeasureUniqueName(col.Name) : col.Name;
            dimArgs.FieldName = col.Alias;
            dimArgs.IsNumeric = col.IsNumeric;
            dimArgs.IsTime = col.IsDateTime;
            this._dimensions.Add(dimArgs);
            return dimArgs;
        }

        /// <summary>
        /// Marks a matched row black.
        /// </summary>
        private void ModifyDimensionFromNewSchema(Prism.Libraries.QuestionComposition.Databases.DataColumn col, DimensionArgs dimArgs)
        {
            dimArgs.Color = DimensionArgs.COLORS.BLACK;
            // If the column's kind changed, all aggregation and time flags are reset to defaults
            // for the new kind. Example: a text column that became an integer ends with IsNumeric
            // and HasSum true and HasDistinctCount false. A date column gets all five time flags.
            if (dimArgs.IsNumeric != col.IsNumeric || dimArgs.IsTextual != col.IsText || dimArgs.IsTime != col.IsDateTime)
            {
                dimArgs.IsNumeric = col.IsNumeric;
                dimArgs.IsTime = col.IsDateTime;
                dimArgs.HasAvg = dimArgs.HasCalendar = dimArgs.HasCount = dimArgs.HasDistinctCount = dimArgs.HasMax = dimArgs.HasMin = dimArgs.HasMonths = dimArgs.HasSum = dimArgs.HasTimeStamp = dimArgs.HasWeekDays = dimArgs.HasWeeks = dimArgs.HasHours = false;
                dimArgs.HasDistinctCount = !col.IsNumeric;
                dimArgs.HasSum = col.IsNumeric;
                dimArgs.HasCalendar = col.IsDateTime;
                dimArgs.HasMonths = col.IsDateTime;
                dimArgs.HasWeekDays = col.IsDateTime;
                dimArgs.HasWeeks = col.IsDateTime;
                dimArgs.HasHours = col.IsDateTime;
            }
        }

        private void CreateAliasBaseColumnLists()
        {
        }

        private bool IsOlap(string providerNmae)
        {
            return this.MDD.OnServer;
        }

        /// <summary>
        /// A null definition counts as not OLAP.
        /// </summary>
        private bool IsOlap(MetaDataDefinition mdd)
        {
            if (mdd == null)
                return false;

            return mdd.OnServer;
        }

        /// <summary>
        /// Replaces the row's levels with those recorded in the level lookup for its base column.
        /// </summary>
        private void Olap_AddLevels(DimensionArgs dimArgs)
        {
            dimArgs.OlapLevels = this._levelFields.GetLevels(dimArgs.BaseColumn);
        }

        /// <summary>
        /// Reconciles the rows with the updated schema. Does nothing when there is none.
        /// </summary>
        private void LoadNewSchema()
        {
            if (this._updatedSchema == null)
                return;

            bool isOlap = IsOlap(MDD);

            for (int i = 0; i < this._updatedSchema.DataColumns.Count; i++)
            {
                // Each column is read as the concrete DataColumn type so that DataType, IsText and
                // the other column details are available.
                Prism.Libraries.QuestionComposition.Databases.DataColumn col = this._updatedSchema.DataColumns[i] as Prism.Libraries.QuestionComposition.Databases.DataColumn;

                DimensionArgs dimArgs = null;

                if (isOlap)
                {
                    // Numeric columns are keyed by measure unique name, so they match rows made
                    // from OLAP measures.
                    string baseColumn = (col.IsNumeric) ? DimensionsWizardHandler.OLAP_GetMeasureUniqueName(col.Name) : col.Name;

                    dimArgs = GetDimensionFromList(baseColumn, col.DataType, this._levelFields.GetLevels(baseColumn, col.DataType));
                    // Matched rows get fresh levels from the lookup, green ones included.
                    if (dimArgs != null)
                        dimArgs.OlapLevels = this._levelFields.GetLevels(baseColumn, col.DataType);

                    // An unmatched column becomes a new green row with its levels, and the
                    // new-fields flag is raised.
                    if (dimArgs == null)
                    {
                        dimArgs = InsertNewDimensionFromNewSchema(col);
                        Olap_AddLevels(dimArgs);
                        this._greenRowsInitialyEntered = true;
                    }
                    else if (dimArgs.Color != DimensionArgs.COLORS.GREEN)
                    {
                        ModifyDimensionFromNewSchema(col, dimArgs);
                    }
                }
                else
                {
                    // Local match on exact column name plus type group. A column whose type group
                    // changed therefore gets a new green row, and its old row stays red.
                    dimArgs = GetDimensionFromList(col.Name, col.DataType);
                    if (dimArgs == null)
                    {
                        InsertNewDimensionFromNewSchema(col);
                        this._greenRowsInitialyEntered = true;
                    }
                    else if (dimArgs.Color != DimensionArgs.COLORS.GREEN)
                    {
                        ModifyDimensionFromNewSchema(col, dimArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Edit-mode load; the order decides the colours. Rows come from the old schema, rows for
        /// old metadata items follow, then properties are overlaid (unknown fields turn green),
        /// every non-green row turns red, and the updated schema turns survivors black and adds new
        /// greens. Running SetAllDimensionsRed after LoadNewSchema, for instance, would leave every
        /// surviving field red.
        /// </summary>
        private void Edit_PopulateTable(bool showRedDimensions, bool showGreenDimensions)
        {
            this.Cursor = Cursors.WaitCursor;

            CreateDimensionListFromSchema();

            AddRedDimensionsFromMDD(this._dimensions, MDD);
            UpdateDimensionsPropertiesFromMDD(); // Updating metaproperties of existent dimensions

            SetAllDimensionsRed();

            LoadNewSchema();

            // Names are made unique after the new green rows exist, so clashes with them are
            // caught too.
            UpdateDuplicateFieldNames();

            this.dimensionsGrid.InitEdit(this._dimensions, this.MDD.OnServer, showRedDimensions, showGreenDimensions);

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// A null or empty list counts as black only.
        /// </summary>
        private bool HasBlackOnly(List<DimensionArgs> dims)
        {
            if (dims == null)
                return true;

            foreach (DimensionArgs dim in dims)
            {
                if (dim.Color != DimensionArgs.COLORS.BLACK)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Hides the Field Name column, which is used to remap red rows.
        /// </summary>
        private void HideFieldChoicesColumnVisibility()
        {
            this.dimensionsGrid.SetColumnVisibility(DimensionsGrid.COLUMNS.FIELD_NAME, false);
        }

        /// <summary>
        /// Loads the three colour swatches from embedded resources and shows them with their labels
        /// as a legend.
        /// </summary>
        private void ShowToolTipIndexes()
        {
            this.picRed.Image = ResourceExtractor.GetImage("DataWizard.rectangle-red.png");
            this.picRed.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picBlack.Image = ResourceExtractor.GetImage("DataWizard.rectangle-black.png");
            this.picBlack.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picGreen.Image = ResourceExtractor.GetImage("DataWizard.rectangle-green.png");
            this.picGreen.SizeMode = PictureBoxSizeMode.StretchImage;

            this.picRed.Visible = true;
            this.picBlack.Visible = true;
            this.picGreen.Visible = true;

            this.lblRed.Visible = true;
            this.lblGreen.Visible = true;
            this.lblBlack.Visible = true;
        }
        #endregion Init

        /// <summary>
        /// Returns the first row with this base column (case-insensitive) that was overridden, or
        /// null.
        /// </summary>
        private DimensionArgs GetOverridenDimensionArgs(string baseColumn)
        {
            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (dimArgs.BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase) && dimArgs.WasOverriden == true)
                    return dimArgs;
            }

            return null;
        }

        private bool IsOverridenDimension(string baseColumn)
        {
            return (GetOverridenDimensionArgs(baseColumn) != null);
        }

        /// <summary>
        /// Returns the first row with this base column (case-insensitive) that was not overridden,
        /// or null.
        /// </summary>
        private DimensionArgs GetNotOverridenDimension(string baseColumn)
        {
            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (dimArgs.WasOverriden == false && dimArgs.BaseColumn.Equals(baseColumn, StringComparison.InvariantCultureIgnoreCase))
                    return dimArgs;
            }

            return null;
        }

        /// <summary>
        /// Finds the old dimension that a newly built dimension replaces.
        /// </summary>
        private MetaDataDimension GetSimilarDimension(MetaDataDimension newDim, MetaDataDefinition mdd)
        {
            string baseColumn = newDim.BaseColumn;

            // If the base column was overridden, the search uses the OldBaseColumn of the row that
            // still holds this base column.
            if (IsOverridenDimension(newDim.BaseColumn))
            {
                DimensionArgs notOverridenArgs = GetNotOverridenDimension(baseColumn);
                if (notOverridenArgs != null)
                    baseColumn = notOverridenArgs.OldBaseColumn;
            }

            foreach (MetaDataDimension currDim in mdd.Dimensions)
            {
                if (currDim.BaseColumn == baseColumn)
                {
                    // Type and base column must agree. On a server the level counts must also
                    // agree; locally the first level types must agree. The first level type tells
                    // apart the five derived time dimensions that share one base column. Returns
                    // null when nothing matches.
                    if (currDim.DimensionType == newDim.DimensionType)
                    {
                        if (mdd.OnServer && currDim.Levels.Count == newDim.Levels.Count ||
                            !mdd.OnServer && currDim.Levels[0].LevelType == newDim.Levels[0].LevelType)
                            return currDim;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the old measure that a new one replaces. It matches base column (after the same
        /// override remapping) and aggregation type.
        /// </summary>
        private MetaDataMeasure GetSimilarMeasure(MetaDataMeasure newMeasure, MetaDataMeasureDictionary measures)
        {
            string baseColumn = newMeasure.BaseColumn;

            if (IsOverridenDimension(baseColumn))
            {
                DimensionArgs notOverridenArgs = GetNotOverridenDimension(baseColumn);
                if (notOverridenArgs != null)
                    baseColumn = notOverridenArgs.OldBaseColumn;
            }
            else 
            {
                // Without an override, a row that records an OldBaseColumn redirects the search to
                // that earlier column.
                DimensionArgs dimArgs=GetDimensionFromList(baseColumn);

                if (dimArgs != null && !string.IsNullOrEmpty(dimArgs.OldBaseColumn))
                {
                    baseColumn = dimArgs.OldBaseColumn;
                }
            }

            foreach (MetaDataMeasure curr in measures)
            {
                if (curr.BaseColumn.Equals(baseColumn) && curr.Aggregation == newMeasure.Aggregation)
                    return curr;
            }

            return null;
        }

        /// <summary>
        /// True when any dimension in the collection has the same base column, ignoring case.
        /// </summary>
        private bool IsInDimensions(MetaDataDimension dim, MetaDataDimensionDictionary dimensions)
        { 
            foreach (MetaDataDimension currDim in dimensions)
            {
                if (currDim.BaseColumn.Equals(dim.BaseColumn, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Pairs a dimension of the new definition with the old one it replaces. oldDimension is
        /// null when nothing matched.
        /// </summary>
        internal class DimensionTuple
        {
            internal MetaDataDimension oldDimension;
            internal MetaDataDimension newDimension;
        }

        /// <summary>
        /// Ordered list of dimension pairs. Add appends a pair.
        /// </summary>
        internal class DimensionTuples
        {
            private List<DimensionTuple> _tuples;

            internal DimensionTuples()
            {
                this._tuples = new List<DimensionTuple>();
            }

            internal List<DimensionTuple> Tuples
            {
                get { return this._tuples; }
            }

            public void Add(MetaDataDimension oldDimension, MetaDataDimension newDimension)
            {
                DimensionTuple item = new DimensionTuple();
                item.oldDimension = oldDimension;
                item.newDimension = newDimension;
                this._tuples.Add(item);
            }
        }

        /// <summary>
        /// Pairs a new measure with the old one it replaces, or with null.
        /// </summary>
        internal class MeasureTuple
        {
            internal MetaDataMeasure oldMeasure;
            internal MetaDataMeasure newMeasure;
        }
        /// <summary>
        /// Ordered list of measure pairs. Add appends a pair.
        /// </summary>
        internal class MeasureTuples
        {
            private List<MeasureTuple> _tuples;

            internal MeasureTuples()
            {
                this._tuples = new List<MeasureTuple>();
            }

            internal List<MeasureTuple> Tuples
            {
                get { return this._tuples; }
            }

            public void Add(MetaDataMeasure oldMeasure, MetaDataMeasure newMeasure)
            {
                MeasureTuple item = new MeasureTuple();
                item.oldMeasure = oldMeasure;
                item.newMeasure = newMeasure;
                this._tuples.Add(item);
            }
        }
        /// <summary>
        /// Makes one pair per dimension of the new definition, in order. Pairs that found no old
        /// dimension are then filled through the rows' earlier arguments where possible.
        /// </summary>
        private DimensionTuples GetDimensionTuples(MetaDataDefinition oldMDD, MetaDataDefinition newMDD, List<DimensionArgs> dimList)
        {
            DimensionTuples tuples = new DimensionTuples();
            MetaDataDimension similarDim;
            foreach (MetaDataDimension currDim in newMDD.Dimensions)
            {
                similarDim = GetSimilarDimension(currDim, oldMDD);
                tuples.Add(similarDim, currDim);
            }

            UpdateTuplesColorChangings(tuples, oldMDD, newMDD);

            return tuples;
        }

        /// <summary>
        /// Makes one pair per measure of the new definition. The result is empty when either
        /// definition has no measure list.
        /// </summary>
        private MeasureTuples Olap_GetMeasureTuples(MetaDataDefinition oldMDD, MetaDataDefinition newMDD, List<DimensionArgs> dimList)
        {
            MeasureTuples tuples = new MeasureTuples();

            MetaDataMeasureDictionary measures = GetMeasuresDimensions(newMDD);
            MetaDataMeasureDictionary oldMeasures = GetMeasuresDimensions(oldMDD);

            if (oldMeasures == null || measures == null)
                return tuples;

            MetaDataMeasure similarMeasure;
            foreach (MetaDataMeasure currMeas in measures)
            {
                similarMeasure = GetSimilarMeasure(currMeas, oldMeasures);
                tuples.Add(similarMeasure, currMeas);
            }

            return tuples;
        }

        /// <summary>
        /// Returns the first row with exactly this base column, or null.
        /// </summary>
        private DimensionArgs GetDimensionArgs(string baseColumn)
        {
            foreach (DimensionArgs dimArgs in this._dimensions)
            {
                if (dimArgs.BaseColumn == baseColumn)
                    return dimArgs;
            }

            return null;
        }

        /// <summary>
        /// Finds an old dimension by base column, type and first level type. Each candidate is
        /// expected to have at least one level.
        /// </summary>
        private MetaDataDimension GetDimension(string baseColumn, MetaDataDefinition mdd, DimensionTypes dimType, LevelTypes levelType)
        {
            foreach (MetaDataDimension dim in mdd.Dimensions)
            {
                if (dim.BaseColumn == baseColumn && dim.DimensionType == dimType && dim.Levels[0].LevelType == levelType)
                    return dim;
            }

            return null;
        }

        /// <summary>
        /// For a pair with no old dimension, the row for the new dimension is looked up. If that
        /// row keeps its previous arguments, the old dimension with those arguments' base column
        /// and the same type and first level is used instead.
        /// </summary>
        private void UpdateTuplesColorChangings(DimensionTuples tuples, MetaDataDefinition oldMDD, MetaDataDefinition newMDD)
        {
            // for tuples without an old dimension
            // we look up the previous field given in the DimArgs
            // and look up that entity in the old schema
            // if it exists, we update the tuple
            for (int i = 0; i < tuples.Tuples.Count; i++)
            {
                DimensionTuple tuple = tuples.Tuples[i];
                if (tuple.oldDimension == null)
                {
                    DimensionArgs dimArgs = GetDimensionArgs(tuple.newDimension.BaseColumn);
                    if (dimArgs != null)
                    {
                        DimensionArgs oldDimArgs = dimArgs.OldDimensionArgs;
                        if (oldDimArgs != null)
                        {
                            tuple.oldDimension = GetDimension(oldDimArgs.BaseColumn, oldMDD, tuple.newDimension.DimensionType, tuple.newDimension.Levels[0].LevelType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects every measure that the wizard handler counts as belonging to the base column.
        /// </summary>
        private List<MetaDataMeasure> GetAllMeasuresByBaseColumn(string baseColumn, MetaDataMeasureDictionary measures)
        {
            List<MetaDataMeasure> list = new List<MetaDataMeasure>();
            foreach (MetaDataMeasure measure in measures)
            {
                if (DimensionsWizardHandler.IsMeasureBaseColumn(measure, baseColumn))
                    list.Add(measure);
            }

            return list;
        }

        /// <summary>
        /// Returns the first measure with the same aggregation, or null.
        /// </summary>
        private MetaDataMeasure GetSameTypeMeasure(MetaDataMeasure measure, List<MetaDataMeasure> measures)
        {
            foreach (MetaDataMeasure currMeas in measures)
            {
                if (currMeas.Aggregation == measure.Aggregation)
                    return currMeas;
            }
            return null;
        }

        /// <summary>
        /// Adds each new measure of the column to the mapper, paired with the old measure of the
        /// same aggregation. New measures with no old match are still added, paired with null.
        /// </summary>
        private void UpdateMeasureTuples(string oldBaseColumn, string newBaseColumn, MetaDataMeasureDictionary oldMeasures, MetaDataMeasureDictionary newMeasures, MetaDataUpdateInfo mapper)
        {
            List<MetaDataMeasure> oldMeasusres = GetAllMeasuresByBaseColumn(oldBaseColumn, oldMeasures);
            List<MetaDataMeasure> newMeasures2 = GetAllMeasuresByBaseColumn(newBaseColumn, newMeasures);
            foreach (MetaDataMeasure currNewMeasure in newMeasures2)
            {
                MetaDataMeasure oldMeasure = GetSameTypeMeasure(currNewMeasure, oldMeasusres);
                mapper.Add(currNewMeasure, oldMeasure);
            }
        }

        /// <summary>
        /// Builds the edit result that pairs new items with old ones. Returns null when either
        /// definition is null.
        /// </summary>
        private MetaDataUpdateInfo GenerateDimensionsMapper(MetaDataDefinition oldMDD, MetaDataDefinition newMDD, List<DimensionArgs> dimList, bool hadGreens)
        {
            if (oldMDD == null || newMDD == null)
                return null;

            MetaDataUpdateInfo mapper = new MetaDataUpdateInfo(newMDD.TableSchema, newMDD);

            DimensionTuples dimTuples = GetDimensionTuples(oldMDD, newMDD, dimList);

            foreach (DimensionTuple tuple in dimTuples.Tuples)
            {
                // add old and new dimension
                mapper.Add(tuple.newDimension, tuple.oldDimension);

                // for non-OLAP sources the measures associated
                // with a non-time dimension are mapped too
                if (!newMDD.OnServer && tuple.newDimension.DimensionType != DimensionTypes.Time)
                {
                    // A dimension with no old counterpart is searched for with an empty old base
                    // column.
                    string baseColumnFrom = tuple.oldDimension == null ? string.Empty : tuple.oldDimension.BaseColumn;
                    string baseColumnTo = tuple.newDimension.BaseColumn;
                    // Both measure lists are looked up again for each pair.
                    MetaDataMeasureDictionary oldMeasures = GetMeasuresDimensions(oldMDD);
                    MetaDataMeasureDictionary newMeasures = GetMeasuresDimensions(newMDD);
                    UpdateMeasureTuples(baseColumnFrom, baseColumnTo, oldMeasures, newMeasures, mapper);
                }
            }

            // For server definitions the measures are paired separately, by base column and
            // aggregation.
            if (newMDD.OnServer)
            {
                MeasureTuples measureTuples = Olap_GetMeasureTuples(oldMDD, newMDD, dimList);
                foreach (MeasureTuple measTuple in measureTuples.Tuples)
                {
                    mapper.Add(measTuple.newMeasure, measTuple.oldMeasure);
                }
            }

            // Tells the consumer whether the edit brought in new fields.
            mapper.HasNewFields = hadGreens;

            return mapper;
        }

        /// <summary>
        /// Copies the two synchronization dimensions, if the old definition has them, into the
        /// mapper's definition with the same caption, type, flags and first level, and pairs each
        /// copy with its original. They never appear as rows, so this is the only place they carry
        /// over.
        /// </summary>
        private void UpdateSynchronizationDimensions(MetaDataDefinition oldMDD, MetaDataUpdateInfo mapper)
        {
            int synchTimeMap = -1, synchDescMap = -1;

            synchTimeMap = oldMDD.Dimensions.IndexOf("SynchronizationTime");
            synchDescMap = oldMDD.Dimensions.IndexOf("SynchronizationDescription");

            if (synchTimeMap != -1)
            {
                MetaDataDimension oldDim = oldMDD.Dimensions[synchTimeMap];
                MetaDataDimension newDim = mapper.MDD.CreateDimension(oldDim.BaseColumn, oldDim.Caption, oldDim.DimensionType);
                newDim.IsNumeric = oldDim.IsNumeric;
                newDim.IsVisible = oldDim.IsVisible;
                newDim.CreateLevel(oldDim.Levels[0].BaseColumn, oldDim.Levels[0].Caption, oldDim.Levels[0].LevelType);
                mapper.Add(newDim, oldDim);
            }

            if (synchDescMap != -1)
            {
                MetaDataDimension oldDim = oldMDD.Dimensions[synchDescMap];
                MetaDataDimension newDim = mapper.MDD.CreateDimension(oldDim.BaseColumn, oldDim.Caption, oldDim.DimensionType);
                newDim.IsNumeric = oldDim.IsNumeric;
                newDim.IsVisible = oldDim.IsVisible;
                newDim.CreateLevel(oldDim.Levels[0].BaseColumn, oldDim.Levels[0].Caption, oldDim.Levels[0].LevelType);
                mapper.Add(newDim, oldDim);
            }
        }

        #region Public Methods

        /// <summary>
        /// New-mode entry point. The grid is made taller by the legend height plus 7 pixels,
        /// because the legend stays hidden here. A fresh row list is created before loading.
        /// </summary>
        public void InitNew(MetaDataDefinition mdd, Prism.Libraries.QuestionComposition.Databases.TableSchema schema, string provider, Prism.Runtime.AES.Host.Environment env)
        {
            _env = env;
            this.dimensionsGrid.Height += this.picGreen.Height + 7;
            this.MDD = mdd;
            this.Schema = schema;
            this.dimensionsGrid.ENV = env;
            this._dimensions = new List<DimensionArgs>();
            PopulateTable();
        }

        private void InitEditToolTips()
        {

        }

        /// <summary>
        /// Edit-mode entry point. Edit mode is set before loading, because the overlay and save
        /// steps check it.
        /// </summary>
        public void InitEdit(MetaDataDefinition mdd, TableSchema schema, TableSchema updatedSchema, Prism.Libraries.QuestionComposition.Metadata.CSVSchema.CSVSchema updatedCSVSchema, string provider, LevelFields levelFields, Prism.Runtime.AES.Host.Environment env, bool showRedDimensions, bool showGreenDimensions)
        {
            this._isEditMode = true;
            this.MDD = mdd;
            this.Schema = schema;
            this.UpdatedSchema = updatedSchema;
            this.UpdatedCSVSchema = updatedCSVSchema;
            this._levelFields = levelFields;
            this.dimensionsGrid.ENV = this._env = env;
            this._dimensions = new List<DimensionArgs>();
            Edit_PopulateTable(showRedDimensions, showGreenDimensions);

            // The legend is shown only when some row is red or green and at least one colour is to
            // be shown. Otherwise the Field Name column is hidden instead.
            if (HasBlackOnly(this._dimensions) || (!showRedDimensions && !showGreenDimensions))
            {
                HideFieldChoicesColumnVisibility();
            }
            else
            {
                ShowToolTipIndexes();
            }
        }

        /// <summary>
        /// Edit mode returns the update mapper: for server sources without the synchronization
        /// dimensions, for local sources with them copied over. New server sources are updated in
        /// place. New local sources replace MDD. Both new-mode cases return null.
        /// </summary>
        public MetaDataUpdateInfo SaveNewMDD()
        {
            if (this._isEditMode)
            {
                MetaDataDefinition newMDD = null;

                if (this.MDD.OnServer)
                {
                    newMDD = CreateOLAPUpdatedMDDFromTable();
                    return GenerateDimensionsMapper(this.MDD, newMDD, this._dimensions, this._greenRowsInitialyEntered);
                }

                newMDD = CreateUpdatedMDDFromTable();
                MetaDataUpdateInfo info = GenerateDimensionsMapper(this.MDD, newMDD, this._dimensions, this._greenRowsInitialyEntered);
                UpdateSynchronizationDimensions(this.MDD, info);
                return info;
            }

            if (this.MDD.OnServer)
            {
                UpdateMetaDataForOLAP();
                return null;
            }

            // for new regular MDD's
            this.MDD = CreateMDDFromTable();

            return null;
        }

        /// <summary>
        /// Passes straight to the grid, which reports which checks are still missing for the chosen
        /// colours.
        /// </summary>
        public List<DimensionsGrid.MISSING_VERIFICATIONS> MissingVarifications(bool showRedDimensionsNotification, bool showGreenDimensionsNotification)
        {
            return this.dimensionsGrid.MissingVerifications(showRedDimensionsNotification, showGreenDimensionsNotification);
        }

        #endregion Public Methods

        /// <summary>
        /// Keeps the gradient as wide as the separator and 2 pixels high when the anchored
        /// separator resizes.
        /// </summary>
        private void seperator_Resize(object sender, EventArgs e)
        {
            this.blueGradient1.Size = new Size(this.seperator.Size.Width, 2);
        }

        /// <summary>
        /// Shows a header-and-body tooltip for the red legend entry. Its header is the label text.
        /// It needs _env from an Init call.
        /// </summary>
        private void lblRed_MouseHover(object sender, EventArgs e)
        {          
            StringBuilder tooltipText = new StringBuilder();
            TooltipData.AppendHeaderText(tooltipText, lblRed.Text);
            TooltipData.AppendNewLine(tooltipText);
            TooltipData.AppendNewLine(tooltipText);
            TooltipData.AppendText(tooltipText, "This field no longer exists in the source and therefore the dimensions and measures mapped to it will be unusable.");
            TooltipData.AppendNewLine(tooltipText);
            TooltipData.AppendText(tooltipText, "Use the 'Field Name' drop-down list to map its dimensions and measures to a new field.");
            TooltipData data = new TooltipData(tooltipText.ToString());
            data.TooltipType = TooltipType.HeaderBody;
            data.AllowMouseOver = true;
            data.VerticalAlignment = TooltipVerticalAlignment.Bottom;
            data.HorizontalAlignment = TooltipHorizontallAlignment.Left;

            _env.TooltipManager.Show(data);
        }

        /// <summary>
        /// Hides whichever tooltip is showing.
        /// </summary>
        private void lblRed_MouseLeave(object sender, EventArgs e)
        {
            _env.TooltipManager.Hide();
        }

        /// <summary>
        /// Shows an info tooltip for the black legend entry.
        /// </summary>
        private void lblBlack_MouseHover(object sender, EventArgs e)
        {
            StringBuilder tooltipText = new StringBuilder();
            TooltipData.AppendHeaderText(tooltipText, lblBlack.Text);
            TooltipData.AppendNewLine(tooltipText);
            TooltipData.AppendNewLine(tooltipText);
            TooltipData.AppendText(tooltipText, "This field has dimensions and/or measures mapped to it.");
            TooltipData data = new TooltipData(tooltipText.ToString());
            data.TooltipType = TooltipType.Info;
            data.AllowMouseOver = true;
            data.VerticalAlignment = TooltipVerticalAlignment.Bottom;
            data.HorizontalAlignment = TooltipHorizontallAlignment.Left;

            _env.TooltipManager.Show(data);
        }

        private void lblBlack_MouseLeave(object sender, EventArgs e)
        {
            _env.TooltipManager.Hide();
        }

        /// <summary>
        /// Shows a warning tooltip for the green legend entry. It tells the user to tick the
        /// Dimension checkbox.
        /// </summary>
        private void lblGreen_MouseHover(object sender, EventArgs e)
        {
            StringBuilder tooltipText = new StringBuilder();
            TooltipData.AppendHeaderText(tooltipText, lblGreen.Text);
            TooltipData.AppendNewLine(tooltipText);
            TooltipData.AppendNewLine(tooltipText);
            TooltipData.AppendText(tooltipText, "A new field for which dimensions and measures have not been mapped to yet.");
            TooltipData.AppendNewLine(tooltipText);
            TooltipData.AppendText(tooltipText, "Mark the Dimension checkbox to map a dimension to this field.");
            TooltipData data = new TooltipData(tooltipText.ToString());
            data.TooltipType = TooltipType.Warning;
            data.AllowMouseOver = true;
            data.VerticalAlignment = TooltipVerticalAlignment.Bottom;
            data.HorizontalAlignment = TooltipHorizontallAlignment.Left;

            _env.TooltipManager.Show(data);
        }

        private void lblGreen_MouseLeave(object sender, EventArgs e)
        {
            _env.TooltipManager.Hide();
        }
  
     }
}
