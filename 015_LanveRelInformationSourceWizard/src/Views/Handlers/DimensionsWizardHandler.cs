/*
 * Turns the columns of a metadata definition's table schema into the dimensions, levels and
 * measures the wizard offers for building questions. CreateDefaultDimensions handles a plain
 * table. It first records which aliases repeat, then walks every column, adding a regular
 * dimension, measures under one shared Measures level, and calendar dimensions for dates.
 * OLAP_CreateDimensionsAndMeasures instead maps each cube column to one time dimension, native
 * measure or regular dimension, reading levels from the Analysis Services database. Static helpers
 * convert between bare and "[Measures].[...]" measure names, and between column names and
 * "Sum_"-style prefixed names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.AnalysisServices;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Common.Collections;

using LanveRel.InformationSourceWizard.Handlers;

using LanveRel.InformationSourceManager.Dimensions;

namespace LanveRel.InformationSourceWizard.Views.Handlers
{
    /// <summary>
    /// Instance methods share the duplicate-alias and visible-field state that
    /// CreateDefaultDimensions sets up; the static members read no instance state and can be called
    /// without a handler.
    /// </summary>
    internal class DimensionsWizardHandler
    {
        #region OLAP_MEASURE_UNIQUE

        /// <summary>
        /// An OLAP measure unique name wraps the bare name, so "Sales" becomes
        /// "[Measures].[Sales]". The prefix is 12 characters and the suffix 1, which
        /// OLAP_GetMeasureOriginalName relies on when it cuts the bare name back out.
        /// </summary>
        public const string OLAP_MEASURE_UNIQUE_PREFIX = "[Measures].[";
        public const string OLAP_MEASURE_UNIQUE_SUFFIX = "]";

        #endregion

        #region Constants From Legacy WDX

        /// <summary>
        /// Prefixes the To* helpers join to a base column; GetMeasureBaseColumn checks the same
        /// prefixes in lower case when it strips them off again.
        /// </summary>
        public const string MEASURE_PREFIX_COUNT = "Count_";
        public const string MEASURE_PREFIX_DISTINCT_COUNT = "DistinctCount_";
        public const string MEASURE_PREFIX_SUM = "Sum_";
        public const string MEASURE_PREFIX_AVG = "Avg_";
        public const string MEASURE_PREFIX_MIN = "Min_";
        public const string MEASURE_PREFIX_MAX = "Max_";

        #endregion

        #region Fields

        /// <summary>
        /// Trimmed, lower-cased aliases that occur more than once in the schema. An alias seen
        /// three times is added twice, which makes no difference because the list is only tested
        /// with Contains.
        /// </summary>
        private List<string> _duplicates;
        /// <summary>
        /// Trimmed aliases of the columns to show, matched with exact case; null means every column
        /// is visible.
        /// </summary>
        private List<string> _visibleFields;

        #endregion

        #region Constructors

        public DimensionsWizardHandler()
        {
            // The list starts empty, so until GenerateDuplicateNames runs, GetValidFieldName
            // returns every alias unchanged.
            _duplicates = new List<string>();
        }

        #endregion

        #region Functions

        /// <summary>
        /// Keeps a list of every alias seen so far; the first occurrence goes into that list and
        /// each later match goes into _duplicates. Trim and lower-case run in a different order on
        /// the two branches but give the same string.
        /// </summary>
        private void GenerateDuplicateNames(IDataColumnDictionary cols)
        {
            List<string> names = new List<string>();

            for (int i = 0; i < cols.Count; i++)
            {
                IDataColumn col = cols[i];
                string fieldName = col.Alias.Trim().ToLower();

                if (names.Contains(fieldName))
                {
                    _duplicates.Add(fieldName);
                }
                else
                {
                    names.Add(col.Alias.ToLower().Trim());
                }
            }
        }

        private string GetBaseAndFieldConcat(string baseColumn, string fieldName)
        {
            return fieldName + " (" + baseColumn + ")";
        }

        /// <summary>
        /// Once an alias is listed as a duplicate, every column carrying it is captioned with its
        /// base column, including the first one. For example, aliases "Name" on CUST_NAME and
        /// "NAME" on PROD_NAME give "Name (CUST_NAME)" and "NAME (PROD_NAME)".
        /// </summary>
        private string GetValidFieldName(string baseColumn, string fieldName)
        {
            if (_duplicates.Contains(fieldName.ToLower().Trim()))
            {
                return GetBaseAndFieldConcat(baseColumn, fieldName);
            }

            return fieldName;
        }

        /// <summary>
        /// Count gets the suffix " (duplicates)", and DistinctCount is shown simply as "Count X".
        /// Every other type uses its enum name, so Avg gives "Avg X".
        /// </summary>
        public string GetAliasMeasureName(string fieldName, AggregationTypes aggType)
        {
            if (aggType == AggregationTypes.Count)
                return "Count " + fieldName + " (duplicates)";
            if (aggType == AggregationTypes.DistinctCount)
                return "Count " + fieldName;
            return aggType.ToString() + " " + fieldName;
        }

        #endregion

        #region Default Dimensions and Measures

        /// <summary>
        /// Returns without changes when the definition or its schema is null. Every column always
        /// gets a regular dimension; numeric columns add six measures, other non-date columns add
        /// two count measures, and date columns add calendar dimensions but no measures.
        /// </summary>
        public void CreateDefaultDimensions(MetaDataDefinition mdd, List<string> visibleFields)
        {
            if ((mdd == null) || (mdd.TableSchema == null))
                return;

            _visibleFields = visibleFields;

            // Must run before any caption is built, because GetValidFieldName reads the list this
            // fills.
            GenerateDuplicateNames(mdd.TableSchema.DataColumns);

            // Created before the loop so that every column's measures land on this single level.
            MetaDataLevel level = CreateMeasuresBasicDimension(mdd);

            for (int i = 0; i < mdd.TableSchema.DataColumns.Count; i++)
            {
                var dataColumn = mdd.TableSchema.DataColumns[i];
                // The trimmed alias is matched with exact case, so a list entry "Price" does not
                // make a column aliased "price" visible.
                var visible = (_visibleFields == null) || (_visibleFields.Contains(dataColumn.Alias.Trim()));

                CreateRegularDimension(mdd, dataColumn, visible);

                // A column flagged both numeric and date gets the numeric measures here and,
                // through the separate check below, the calendar dimensions as well.
                if (dataColumn.IsNumeric)
                {
                    CreateNumericMeasure(level, dataColumn, visible);
                }
                else if (!dataColumn.IsDateTime)
                {
                    CreateNonNumericMeasure(level, dataColumn, visible);
                }

                if (dataColumn.IsDateTime)
                {
                    CreateDateTimeDimension(mdd, dataColumn, visible);
                }
            }

        }

        /// <summary>
        /// Name and caption used by both builders of the measures dimension, so the instance and
        /// static paths create it under the same key.
        /// </summary>
        public static string MEASURE_DIMENSION_NAME = "Measures";
        public static string MEASURE_DIMENSION_CAPTION = "Measures";
        public static string MEASURE_LEVEL_NAME = "MeasureLevel";
        public static string MEASURE_LEVEL_CAPTION = "MeasureLevel";

        public static string YEAR_LEVEL_CAPTION = "Years";
        public static string QUARTER_LEVEL_CAPTION = "Quarters";
        public static string MONTH_LEVEL_CAPTION = "Months";
        public static string DAY_LEVEL_CAPTION = "Days";
        public static string HOUR_LEVEL_CAPTION = "Hours";
        public static string MINUTE_LEVEL_CAPTION = "Minutes";
        public static string SECOND_LEVEL_CAPTION = "Seconds";
        public static string DAYOFWEEK_LEVEL_CAPTION = "Days Of Week";

        public static string SEPARATOR = ".";

        /// <summary>
        /// Joins with a literal "." and the enum name, for example ("OrderDate", Time_Years)
        /// gives "OrderDate.Time_Years".
        /// </summary>
        public static string GetTimeLevelBaseColumn(string caption, LevelTypes levelType)
        {
            return caption + "." + levelType.ToString();
        }

        #region Native

        /// <summary>
        /// A date column is typed DateTime here, in addition to the calendar dimensions made
        /// by CreateDateTimeDimension.
        /// </summary>
        public void CreateRegularDimension(MetaDataDefinition mdd, IDataColumn field, bool visible)
        {
            DimensionTypes dimType = DimensionTypes.Standard;
            if (field.IsDateTime)
            {
                dimType = DimensionTypes.DateTime;
            }
            // The dimension is keyed by the physical column name and only its caption is
            // disambiguated. Its single level keeps the raw alias as caption, so two duplicate
            // columns still show the same level caption.
            string caption = GetValidFieldName(field.Name, field.Alias);

            MetaDataDimension dimension = mdd.CreateDimension(
                field.Name,
                caption,
                dimType);

            dimension.IsNumeric = field.IsNumeric;

            dimension.CreateLevel(field.Name, field.Alias);

            dimension.IsVisible = visible;
        }

        /// <summary>
        /// Adds a dimension of type Measure with one Measures_Level level and returns that level,
        /// so callers can attach measures to it. Olap_CreateMeasuresBasicDimension builds the same
        /// pair without needing an instance.
        /// </summary>
        public MetaDataLevel CreateMeasuresBasicDimension(MetaDataDefinition mdd)
        {
            MetaDataDimension measures = mdd.CreateDimension(
                MEASURE_DIMENSION_NAME,
                MEASURE_DIMENSION_CAPTION,
                DimensionTypes.Measure);

            MetaDataLevel level = measures.CreateLevel(
                MEASURE_LEVEL_NAME,
                MEASURE_LEVEL_CAPTION,
                LevelTypes.Measures_Level);

            return level;
        }

        public static MetaDataLevel Olap_CreateMeasuresBasicDimension(MetaDataDefinition mdd)
        {
            MetaDataDimension measures = mdd.CreateDimension(
                MEASURE_DIMENSION_NAME,
                MEASURE_DIMENSION_CAPTION,
                DimensionTypes.Measure);

            MetaDataLevel level = measures.CreateLevel(
                MEASURE_LEVEL_NAME,
                MEASURE_LEVEL_CAPTION,
                LevelTypes.Measures_Level);

            return level;
        }

        /// <summary>
        /// Adds six measures that all use the column name as base column and differ only in
        /// aggregation. Only Sum follows the visible flag; Avg, Min, Max and both counts start
        /// hidden. With caption "Price" the captions are "Sum Price", "Avg Price", "Min Price",
        /// "Max Price", "Count Price (duplicates)" and "Count Price".
        /// </summary>
        public void CreateNumericMeasure(MetaDataLevel measureLevel, IDataColumn field, bool visible)
        {
            string caption = GetValidFieldName(field.Name, field.Alias);

            // Sum
            MetaDataMeasure measure = measureLevel.CreateMeasure(field.Name,
                GetAliasMeasureName(caption, AggregationTypes.Sum),
                AggregationTypes.Sum);
            measure.IsNumeric = true;
            measure.IsVisible = visible;

            // Avg
            measure = measureLevel.CreateMeasure(field.Name,
                GetAliasMeasureName(caption, AggregationTypes.Avg),
                AggregationTypes.Avg);
            measure.IsNumeric = true;
            measure.IsVisible = false;

            // Min
            measure = measureLevel.CreateMeasure(field.Name,
                GetAliasMeasureName(caption, AggregationTypes.Min),
                AggregationTypes.Min);
            measure.IsNumeric = true;
            measure.IsVisible = false;

            // Max
            measure = measureLevel.CreateMeasure(field.Name,
                GetAliasMeasureName(caption, AggregationTypes.Max),
                AggregationTypes.Max);
            measure.IsNumeric = true;
            measure.IsVisible = false;

            // Count (duplicates)
            measure = measureLevel.CreateMeasure(field.Name,
                 GetAliasMeasureName(caption, AggregationTypes.Count),
                 AggregationTypes.Count);
            measure.IsNumeric = true;
            measure.IsVisible = false;
            

            
            // Count (distinct)
            measure = measureLevel.CreateMeasure(field.Name,
                GetAliasMeasureName(caption, AggregationTypes.DistinctCount),
                AggregationTypes.DistinctCount);
            measure.IsNumeric = true;
            measure.IsVisible = false;
        }

        /// <summary>
        /// Non-numeric columns get only count measures: a distinct count that follows the visible
        /// flag and a hidden count including duplicates, both flagged non-numeric.
        /// </summary>
        public void CreateNonNumericMeasure(MetaDataLevel measureLevel, IDataColumn field, bool visible)
        {
            string caption = GetValidFieldName(field.Name, field.Alias);

            // Count (distinct)
            MetaDataMeasure measure = measureLevel.CreateMeasure(field.Name,
                 GetAliasMeasureName(caption, AggregationTypes.DistinctCount),
                 AggregationTypes.DistinctCount);
            measure.IsNumeric = false;
            measure.IsVisible = visible;

            // Count (duplicates)
            measure = measureLevel.CreateMeasure(field.Name,
                 GetAliasMeasureName(caption, AggregationTypes.Count),
                 AggregationTypes.Count);
            measure.IsNumeric = false;
            measure.IsVisible = false;


        }

        /// <summary>
        /// Adds five time dimensions that all use the column name as base. The first is a calendar
        /// hierarchy of years, quarters, months and days. The other four are single-level
        /// dimensions whose captions come from the aggregated-months, weekdays, weeks and hours
        /// caption helpers. The calendar one is flagged non-numeric and the other four numeric. For
        /// a column OrderDate, the level base columns are built as "OrderDate.Time_Years" and so
        /// on.
        /// </summary>
        public void CreateDateTimeDimension(MetaDataDefinition mdd, IDataColumn field, bool visible)
        {
            string caption = GetValidFieldName(field.Name, field.Alias);

            MetaDataDimension dim = mdd.CreateDimension(field.Name,
                DimensionSettings.GetCalendarCaption(caption),
                DimensionTypes.Time);
            dim.IsNumeric = false;

            dim.CreateLevel(GetTimeLevelBaseColumn(field.Name, LevelTypes.Time_Years), DimensionSettings.GetLevelCaption(LevelTypes.Time_Years, caption), LevelTypes.Time_Years);
            dim.CreateLevel(GetTimeLevelBaseColumn(field.Name, LevelTypes.Time_Quarters), DimensionSettings.GetLevelCaption(LevelTypes.Time_Quarters, caption), LevelTypes.Time_Quarters);
            dim.CreateLevel(GetTimeLevelBaseColumn(field.Name, LevelTypes.Time_Months), DimensionSettings.GetLevelCaption(LevelTypes.Time_Months, caption), LevelTypes.Time_Months);
            dim.CreateLevel(GetTimeLevelBaseColumn(field.Name, LevelTypes.Time_Days), DimensionSettings.GetLevelCaption(LevelTypes.Time_Days, caption), LevelTypes.Time_Days);

            dim.IsVisible = visible;

            dim = mdd.CreateDimension(field.Name, DimensionSettings.GetAggMonthsCaption(caption), DimensionTypes.Time);
            // Each single-level dimension reuses its own caption as its level caption, not a
            // per-level caption.
            dim.CreateLevel(GetTimeLevelBaseColumn(field.Name, LevelTypes.Time_Months), dim.Caption, LevelTypes.Time_Months);
            dim.IsVisible = visible;
            dim.IsNumeric = true;

            dim = mdd.CreateDimension(field.Name, DimensionSettings.GetAggWeekdaysCaption(caption), DimensionTypes.Time);
            dim.CreateLevel(GetTimeLevelBaseColumn(field.Name, LevelTypes.Time_DaysOfWeek), dim.Caption, LevelTypes.Time_DaysOfWeek);
            dim.IsVisible = visible;
            dim.IsNumeric = true;

            dim = mdd.CreateDimension(field.Name, DimensionSettings.GetWeeksCaption(caption), DimensionTypes.Time);
            dim.CreateLevel(GetTimeLevelBaseColumn(field.Name, LevelTypes.Time_Weeks), dim.Caption, LevelTypes.Time_Weeks);
            dim.IsVisible = visible;
            dim.IsNumeric = true;

            dim = mdd.CreateDimension(field.Name, DimensionSettings.GetHoursCaption(caption), DimensionTypes.Time);
            dim.CreateLevel(GetTimeLevelBaseColumn(field.Name, LevelTypes.Time_Hours), dim.Caption, LevelTypes.Time_Hours);
            dim.IsVisible = visible;
            dim.IsNumeric = true;
        }
        #endregion

        #region OLAP

        /// <summary>
        /// Keys the measure by the cube's unique name, taken from the column's "SrcUniqueName"
        /// extended property. It passes NativeAggregation rather than one of the specific
        /// aggregation types.
        /// </summary>
        public void OLAP_CreateNumericMeasure(MetaDataLevel measureLevel, IDatabase db, IDataColumn field)
        {
            string uniqueName = field.ExtendedProperties["SrcUniqueName"].AsString;
            measureLevel.CreateMeasure(uniqueName, field.Alias, AggregationTypes.NativeAggregation);
        }

        /// <summary>
        /// Does nothing for a null level. Bare names are wrapped first, so "Sales" is stored as
        /// "[Measures].[Sales]", while "[Measures].[Sales]" is stored unchanged. Unlike the
        /// instance overload, the caller chooses the aggregation and visibility.
        /// </summary>
        public static void OLAP_CreateNumericMeasure(
            MetaDataLevel measureLevel,
            string measureName,
            string measureCaption,
            AggregationTypes aggType,
            bool isVisible)
        {
            if (measureLevel == null)
                return;

            if (!OLAP_IsMeasureUniqueName(measureName))
                measureName = OLAP_GetMeasureUniqueName(measureName);

            MetaDataMeasure measure = measureLevel.CreateMeasure(measureName, measureCaption, aggType);
            measure.IsVisible = isVisible;
        }

        /// <summary>
        /// The dimension is keyed by the "SrcUniqueName" property, and its levels are read back
        /// from the cube using the definition's physical name and that key. db must be an
        /// AnalysisServices8Database, because the as cast gives null for any other type before
        /// GetLevels is called.
        /// </summary>
        public void OLAP_CreateRegularDimension(MetaDataDefinition mdd, IDatabase db, IDataColumn field)
        {
            string uniqueName = field.ExtendedProperties["SrcUniqueName"].AsString;
            var dimension = mdd.CreateDimension(uniqueName, field.Alias, DimensionTypes.Standard);
            dimension.IsNumeric = false;
            dimension.IsVisible = true; //if FALSE, MUTLIDIM QUESTION WILL FAIL.
            dimension.Caption = field.Alias;

            List<IDataColumn> levels = (db as AnalysisServices8Database).GetLevels(mdd.PhysicalName, dimension.BaseColumn);
            for (int i = 0; i < levels.Count; i++)
            {
                IDataColumn col = levels[i];
                string levelName = col.Name;
                string levelCaption = col.Alias;
                // Each level column carries its level type in the "LevelType" extended property,
                // which must hold a LevelTypes value for this cast to succeed.
                LevelTypes lvlType = (LevelTypes)col.ExtendedProperties["LevelType"].Value;

                dimension.CreateLevel(levelName, levelCaption, lvlType);
            }
        }

        /// <summary>
        /// Shared core for the static dimension builders. A null definition is a no-op, and a null
        /// Levels leaves the dimension with no levels. Otherwise each entry's name, alias and level
        /// type are copied in order.
        /// </summary>
        private static void OLAP_CreateDimension(
            MetaDataDefinition mdd, string dimName, string dimCaption, DimensionTypes dimType,
            bool isNumeric, bool isVisible, Levels levels, bool isDead)
        {
            if (mdd == null)
                return;
            var dimension = mdd.CreateDimension(dimName, dimCaption, dimType);
            dimension.IsNumeric = isNumeric;
            dimension.IsVisible = isVisible;
            dimension.IsDeadDimension = isDead;
            if (levels != null)
            {
                for (int i = 0; i < levels.Count; i++)
                {
                    dimension.CreateLevel(levels[i].Name, levels[i].Alias, levels[i].LevelType);
                }
            }
        }

        /// <summary>
        /// Creates a Standard dimension through the shared core.
        /// </summary>
        public static void OLAP_CreateRegularDimension(
            MetaDataDefinition mdd, string dimName, string dimCaption,
            bool isNumeric, bool isVisible, Levels levels, bool isDead)
        {
            OLAP_CreateDimension(mdd, dimName, dimCaption,
                DimensionTypes.Standard, isNumeric, isVisible, levels, isDead);
        }

        /// <summary>
        /// Works like the regular OLAP builder, except that the dimension is keyed by the column
        /// name rather than "SrcUniqueName" and is typed Time.
        /// </summary>
        public void OLAP_CreateDateTimeDimension(MetaDataDefinition mdd, IDatabase db, IDataColumn field)
        {
            var dimension = mdd.CreateDimension(field.Name, field.Alias, DimensionTypes.Time);
            dimension.IsNumeric = false;
            dimension.IsVisible = true; //if FALSE, MUTLIDIM QUESTION WILL FAIL.
            dimension.Caption = field.Alias;

            List<IDataColumn> levels = (db as AnalysisServices8Database).GetLevels(mdd.PhysicalName, dimension.BaseColumn);
            for (int i = 0; i < levels.Count; i++)
            {
                IDataColumn col = levels[i];
                string levelName = col.Name;
                string levelCaption = col.Alias;
                LevelTypes lvlType = (LevelTypes)col.ExtendedProperties["LevelType"].Value;

                dimension.CreateLevel(levelName, levelCaption, lvlType);
            }
        }

        /// <summary>
        /// Creates a Time dimension through the shared core.
        /// </summary>
        public static void OLAP_CreateDateTimeDimension(
            MetaDataDefinition mdd, string dimName, string dimCaption,
            bool isNumeric, bool isVisible, Levels levels, bool isDead)
        {
            OLAP_CreateDimension(mdd, dimName, dimCaption,
                DimensionTypes.Time, isNumeric, isVisible, levels, isDead);
        }

        /// <summary>
        /// Returns early on a null definition or schema. Unlike CreateDefaultDimensions, each cube
        /// column yields exactly one item, and no duplicate-alias captions or visibility list are
        /// applied. Date is tested before numeric, so a column flagged as both becomes a time
        /// dimension, not a measure.
        /// </summary>
        public void OLAP_CreateDimensionsAndMeasures(MetaDataDefinition mdd, IDatabase db)
        {
            if ((mdd == null) || (mdd.TableSchema == null))
                return;

            MetaDataLevel level = CreateMeasuresBasicDimension(mdd);

            for (int i = 0; i < mdd.TableSchema.DataColumns.Count; i++)
            {

                var dataColumn = mdd.TableSchema.DataColumns[i];

                if (dataColumn.IsDateTime)
                {
                    OLAP_CreateDateTimeDimension(mdd, db, dataColumn);
                }
                else if (dataColumn.IsNumeric)
                {
                    OLAP_CreateNumericMeasure(level, db, dataColumn);
                }
                else
                {
                    OLAP_CreateRegularDimension(mdd, db, dataColumn);
                }
            }

        }


        #region OLAP Common


        /// <summary>
        /// Returns null when there are no dimensions or no match. Otherwise it takes the first
        /// dimension whose BaseColumn equals uniqueBaseColumn with exact case, and returns a new
        /// Levels built from the base column and SQL type, holding that dimension's levels.
        /// </summary>
        public static Levels OLAP_GetDimensionLevels(MetaDataDimensionDictionary dimensions, string uniqueBaseColumn, SqlDbType dataType)
        {
            if (dimensions == null) return null;

            MetaDataDimension dimension = null;

            foreach (MetaDataDimension dim in dimensions)
                if (dim.BaseColumn.Equals(uniqueBaseColumn))
                {
                    dimension = dim;
                    break;
                }

            if (dimension == null)
                return null;

            Levels levels = new Levels(uniqueBaseColumn, dataType);
            levels.Add(dimension.Levels);

            return levels;
        }

        /// <summary>
        /// Null or empty gives false. Otherwise the prefix and the closing bracket must both be
        /// present with exact case, so "[measures].[Sales]" is not taken as a unique name.
        /// </summary>
        public static bool OLAP_IsMeasureUniqueName(string measureUniqueName)
        {
            if (String.IsNullOrEmpty(measureUniqueName))
                return false;
            return (measureUniqueName.StartsWith(OLAP_MEASURE_UNIQUE_PREFIX) && measureUniqueName.EndsWith(OLAP_MEASURE_UNIQUE_SUFFIX));
        }

        /// <summary>
        /// Wrapping an already wrapped name returns it as is, so calling this twice never doubles
        /// the brackets.
        /// </summary>
        public static string OLAP_GetMeasureUniqueName(string measureOriginalName)
        {
            if (OLAP_IsMeasureUniqueName(measureOriginalName))
                return measureOriginalName;
            return OLAP_MEASURE_UNIQUE_PREFIX + measureOriginalName + OLAP_MEASURE_UNIQUE_SUFFIX;
        }
        /// <summary>
        /// Names that are not in unique form come back unchanged. For example, "[Measures].[Sales]"
        /// has length 18, and Substring(12, 18 - 12 - 1 = 5) gives "Sales".
        /// </summary>
        public static string OLAP_GetMeasureOriginalName(string measureUniqueName)
        {
            if (!OLAP_IsMeasureUniqueName(measureUniqueName))
                return measureUniqueName;
            return measureUniqueName.Substring(OLAP_MEASURE_UNIQUE_PREFIX.Length, measureUniqueName.Length - OLAP_MEASURE_UNIQUE_PREFIX.Length - OLAP_MEASURE_UNIQUE_SUFFIX.Length);
        }

        /// <summary>
        /// Returns null for a null dictionary. Otherwise col.Name is wrapped into unique form and
        /// compared with each measure's base column ignoring case, so a column "sales" finds a
        /// measure based on "[Measures].[Sales]". The first match wins, and null means none
        /// matched.
        /// </summary>
        public static MetaDataMeasure OLAP_GetMeasure(IDataColumn col, MetaDataMeasureDictionary measures)
        {
            if (measures == null)
                return null;

            string srcUniqueName = OLAP_GetMeasureUniqueName(col.Name);

            foreach (MetaDataMeasure measure in measures)
                if (measure.BaseColumn.Equals(srcUniqueName, StringComparison.InvariantCultureIgnoreCase))
                    return measure;

            return null;
        }

        #endregion

        #endregion

        #endregion OLD

        #region OLD Server Functions

        #region Statics Functions

        /// <summary>
        /// Each To* helper only puts its prefix in front, so ToSum("Price") gives "Sum_Price".
        /// </summary>
        public static string ToCount(string baseColumn)
        {
            return MEASURE_PREFIX_COUNT + baseColumn;
        }
        public static string ToDistinctCount(string baseColumn)
        {
            return MEASURE_PREFIX_DISTINCT_COUNT + baseColumn;
        }
        public static string ToSum(string baseColumn)
        {
            return MEASURE_PREFIX_SUM + baseColumn;
        }
        public static string ToAvg(string baseColumn)
        {
            return MEASURE_PREFIX_AVG + baseColumn;
        }
        public static string ToMin(string baseColumn)
        {
            return MEASURE_PREFIX_MIN + baseColumn;
        }
        public static string ToMax(string baseColumn)
        {
            return MEASURE_PREFIX_MAX + baseColumn;
        }

        /// <summary>
        /// Aggregation types without a prefix, such as NativeAggregation, return baseColumn
        /// unchanged.
        /// </summary>
        public static string To(string baseColumn, AggregationTypes aggregation)
        {
            switch (aggregation)
            {
                case AggregationTypes.Avg:
                    return ToAvg(baseColumn);
                case AggregationTypes.Count:
                    return ToCount(baseColumn);
                case AggregationTypes.DistinctCount:
                    return ToDistinctCount(baseColumn);
                case AggregationTypes.Max:
                    return ToMax(baseColumn);
                case AggregationTypes.Min:
                    return ToMin(baseColumn);
                case AggregationTypes.Sum:
                    return ToSum(baseColumn);
                default: return baseColumn;
            }
        }

        /// <summary>
        /// True when the measure's base column equals any of the six prefixed forms of baseColumn,
        /// ignoring case. So "SUM_price" matches "Price", while a bare "Price" does not.
        /// </summary>
        public static bool IsMeasureBaseColumn(MetaDataMeasure measure, string baseColumn)
        {

            return
            (
                (measure.BaseColumn.Equals(ToDistinctCount(baseColumn), StringComparison.InvariantCultureIgnoreCase)) ||
                (measure.BaseColumn.Equals(ToCount(baseColumn), StringComparison.InvariantCultureIgnoreCase)) ||
                (measure.BaseColumn.Equals(ToSum(baseColumn), StringComparison.InvariantCultureIgnoreCase)) ||
                (measure.BaseColumn.Equals(ToAvg(baseColumn), StringComparison.InvariantCultureIgnoreCase)) ||
                (measure.BaseColumn.Equals(ToMin(baseColumn), StringComparison.InvariantCultureIgnoreCase)) ||
                (measure.BaseColumn.Equals(ToMax(baseColumn), StringComparison.InvariantCultureIgnoreCase))
            );
        }

        #endregion

        /// <summary>
        /// Null or empty input is returned as is. On the server path only trailing underscores are
        /// removed, so "Sum_Price_" gives "Sum_Price". Otherwise a known prefix, in any case, is
        /// cut off at the first underscore, which is the one ending the prefix: "Sum_Price" gives
        /// "Price" and "DistinctCount_Qty" gives "Qty". Any other name comes back unchanged.
        /// </summary>
        public static string GetMeasureBaseColumn(string measureName, bool OnServer)
        {
            if (measureName == null || measureName == string.Empty)
                return measureName;

            if (OnServer)
                return measureName.TrimEnd("_".ToCharArray());
            else
            {
                if (measureName.ToLower().StartsWith("sum_") ||
                    measureName.ToLower().StartsWith("min_") ||
                    measureName.ToLower().StartsWith("max_") ||
                    measureName.ToLower().StartsWith("avg_") ||
                    measureName.ToLower().StartsWith("count_") ||
                    measureName.ToLower().StartsWith("distinctcount_"))
                {
                    return measureName.Remove(0, measureName.IndexOf('_') + 1);
                }
                else
                    return measureName;
            }
        }

        #endregion
    }
}
