/*
 * Turns a view into a query-composition data source. CreateMetadata builds a table schema from the
 * view's dimension columns, then a metadata definition holding a measures dimension and one or
 * more metadata dimensions per visible view dimension. CreateDatasource wraps that metadata with a
 * connection and walks the resulting dimensions, attaching cached first/last members, a dimension
 * table and physical field bindings to each. It finishes by giving the measures dimension a
 * constant-zero default member. Each metadata dimension's Tag holds the view dimension it came
 * from, and the later steps read it back to find columns and types.
 */
namespace LanveRel.InformationSourceManager.Abacus
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LanveRel.InformationSourceManager.Abacus.Model;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Time;
    using Prism.Libraries.QuestionComposition.Databases;
    using Prism.Libraries.QuestionComposition.Metadata;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations;
    using Prism.Libraries.QuestionComposition.UalClient;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.Exceptions;
    using ColumnNames = global::Abacus.ColumnNames;
    using Data = LanveRel.InformationSourceManager.Abacus.Model.Data;
    using Datasource = Prism.Libraries.QuestionComposition.Data;
    using Dimension = LanveRel.InformationSourceManager.Abacus.Model.Dimension;
    using Dimensions_Resources = LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources;
    using RelationType = Prism.Libraries.QuestionComposition.Data.RelationType;

    /// <summary>
    /// A list of tools that help build and fill the datasource hierarchy
    /// </summary>
    public static class DatasourceTools
    {
        /// <summary>
        /// Both fields are public and writable, and every caption and key builder reads them at
        /// call time. Changing them alters names built afterward, while names already stored in
        /// metadata keep the old form.
        /// </summary>
        public static string SEPARATOR = ".";
        public static string SPACE = " ";

        /// <summary>
        /// Chooses the pair of characters InBrackets wraps text in: rectangular for dimension and
        /// level keys, round around the source name inside unreal dimension names.
        /// </summary>
        public enum BracketsType
        {
            Rectangular,
            Round
        }

        /// <summary>
        /// The four calendar granularities used by the hidden time dimensions, listed coarsest
        /// first. CreateUnrealTimeDimensions passes them in this order to build each drill path,
        /// and ToLevelType and ToString map each value.
        /// </summary>
        public enum AvailableUnrealTypes
        {
            Years,
            Quarters,
            Months,
            Days
        }

        /// <summary>
        /// Appends the column of every view dimension, hidden ones included, in view order;
        /// CreateMetadata later gives metadata only to the visible ones. The cast to DataColumn
        /// throws InvalidCastException for a dimension whose column is another type.
        /// </summary>
        public static ITableSchema CreateSchema(View view)
        {
            // GenerateEmptyTableSchema always constructs a TableSchema, so the as-cast yields a
            // usable instance here.
            var schema = GenerateEmptyTableSchema(view) as TableSchema;

            for (var i = 0; i < view.Dimensions.Count; i++)
            {
                schema.DataColumns.Add((Prism.Libraries.QuestionComposition.Databases.DataColumn)view.Dimensions[i].Column.Column);
            }
            return schema;
        }

        /// <summary>
        /// The cloud ID fills three of the constructor's identifying slots, the literal "Abacus"
        /// fills the first, and both timestamps are the local time at creation.
        /// </summary>
        public static ITableSchema GenerateEmptyTableSchema(View view)
        {
            var schema = new TableSchema(
                "Abacus",
                view.Cloud.ID,
                view.Cloud.ID,
                DateTime.Now,
                DateTime.Now,
                view.Description, view.Cloud.ID);
            return schema;
        }

        /// <summary>
        /// Gives the first measures dimension a calculated member whose formula is the constant 0,
        /// so that dimension's default is a constant rather than a real measure. It throws when
        /// dsource is null and needs at least one measures dimension; CreateMetadata provides one
        /// through CreateMeasuresDimension.
        /// </summary>
        public static void SetDefaultMeasure(DataSource dsource)
        {
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            // Only index 0 is used, so any further measures dimensions keep their own defaults.
            var measureDimesnion = dsource.MeasureDimensions[0];

            var zero = "0";
            // Format member name
            var dname = measureDimesnion.UniqueName + "." + InBrackets(zero, BracketsType.Rectangular);
            // The parse tree binds the token "0" to a StaticNumber of value 0, and the same token
            // is inserted as the whole formula text. Build therefore produces a formula that
            // resolves to that bound number. For a unique name M, the member is named "M.[0]" and
            // captioned "0".
            var dummyFormula = new CalcParseTree(dsource);
            dummyFormula.BoundObjectDefinitions.Add("0", (StaticNumber)0);
            dummyFormula.FormulaString.Insert(0, "0");
            var zeroMember = new CalculatedMember(measureDimesnion.LastLevel, dname, zero);
            zeroMember.Formula = dummyFormula.Build();
            // The timestamp is stored as UTC ticks.
            zeroMember.LastModified = DateTime.Now.ToUniversalTime().Ticks;
            measureDimesnion.DefaultMember = zeroMember;
        }

        /// <summary>
        /// Adds a Count measure over the base column of the metadata's first dimension. The
        /// measures level is created, or the existing one reused, by CreateMeasuresDimension. The
        /// metadata must already contain a dimension at index 0.
        /// </summary>
        private static void CreateDummyMeasure(Cloud cloud, MetaDataDefinition mdd)
        {
            var level = CreateMeasuresDimension(mdd);
            var measure = level.CreateMeasure(
                mdd.Dimensions[0].BaseColumn,
                mdd.Dimensions[0].Caption,
                AggregationTypes.Count);
            measure.IsNumeric = true;
            measure.IsVisible = true;
        }

        /// <summary>
        /// Returns null for a null view instead of throwing. The schema is built first because the
        /// metadata definition is constructed around it. The measures dimension is created before
        /// any other dimension.
        /// </summary>
        public static MetaDataDefinition CreateMetadata(View view)
        {
            if (view == null)
            {
                return null;
            }

            var schema = CreateSchema(view);

            // The matadata:
            var mdd = GenerateEmptyMetadatadefinition(view, schema);
            // The flag is cleared before dimensions are added. CreateUnrealTimeDimensions clears
            // it again and builds its hidden calendar dimensions explicitly.
            mdd.CreateUnrealDimensions = false;
            CreateMeasuresDimension(mdd);

            // create each dimension: 
            foreach (var dd in view.Dimensions.Where(dd => dd.Visible))
            {
                // The returned list is not needed, because mdd.CreateDimension registers each new
                // dimension on mdd itself.
                CreateDimension(mdd, dd);
            }
            return mdd;
        }

        /// <summary>
        /// The cloud ID fills four identifying slots and the schema name, and the culture is copied
        /// from the cloud's connectivity properties.
        /// </summary>
        public static MetaDataDefinition GenerateEmptyMetadatadefinition(View view, ITableSchema tableSchema)
        {
            var mdd = new MetaDataDefinition(
                view.Cloud.ID,
                view.Cloud.ID,
               "Abacus",
               view.Cloud.ID,
               view.Cloud.ID,
               tableSchema)
               {
                   SchemaName = view.Cloud.ID,
                   Culture = view.Cloud.ConnectivityProperties.Culture
               };
            return mdd;
        }

        // This method returns the caption of the dimension that the user sees
        public static string GetDimensionCaption(string name, DimensionType dimType)
        {
            switch (dimType)
            {
                case DimensionType.DateTime_Stamp:
                    return name + Dimensions_Resources.POSTFIX_Timestamp;
                case DimensionType.DateTime_Calendar:
                    return name + Dimensions_Resources.POSTFIX_Calendar;
                case DimensionType.DateTime_AggWeekOfYear:
                    return name + Dimensions_Resources.POSTFIX_Weeks;
                case DimensionType.DateTime_AggMonthOfYear:
                    return name + Dimensions_Resources.POSTFIX_Months;
                case DimensionType.DateTime_AggHourOfDay:
                    return name + Dimensions_Resources.POSTFIX_Hours;
                case DimensionType.DateTime_AggDayOfWeek:
                    return name + Dimensions_Resources.POSTFIX_Weekdays;
                default:
                    return name;
            }
        }

        /// <summary>
        /// Wraps the text with no escaping, so "Sales" becomes "[Sales]" or "(Sales)". A value
        /// outside the enum returns the text bare.
        /// </summary>
        private static string InBrackets(string textToSurrond, BracketsType bracketsType)
        {
            switch (bracketsType)
            {
                case BracketsType.Rectangular:
                    return "[" + textToSurrond + "]";
                case BracketsType.Round:
                    return "(" + textToSurrond + ")";
                default:
                    return textToSurrond;
            }
        }

        // This method returns the string that represents the full dimension
        // path which can be used to access a given dimension
        public static string GetDimensionId(string caption)
        {
            // For example, the caption "Region" yields the ID "[Region]".
            return InBrackets(caption, BracketsType.Rectangular);
        }

        /// <summary>
        /// Must stay in step with GetLevelKey, since CreateLevel receives both for the same level.
        /// Only calendar dimensions name their four time levels by resource prefix, as in "Cap"
        /// followed by SEPARATOR and PREFIX_Years.
        /// </summary>
        public static string GetLevelCaption(string dimCaption, DimensionType dimType, LevelTypes levelType)
        {
            if (dimType == DimensionType.DateTime_Calendar)
            {
                switch (levelType)
                {
                    case LevelTypes.Time_Years:
                        return dimCaption + SEPARATOR + Dimensions_Resources.PREFIX_Years;
                    case LevelTypes.Time_Quarters:
                        return dimCaption + SEPARATOR + Dimensions_Resources.PREFIX_Quarters;
                    case LevelTypes.Time_Months:
                        return dimCaption + SEPARATOR + Dimensions_Resources.PREFIX_Months;
                    case LevelTypes.Time_Days:
                        return dimCaption + SEPARATOR + Dimensions_Resources.PREFIX_Days;
                    default:
                        break;
                }
            }
            // Every other case, including a calendar dimension with an unlisted level type,
            // repeats the caption: "Region" becomes "Region.Region".
            return dimCaption + SEPARATOR + dimCaption;
        }

        /// <summary>
        /// Resolves the physical column name that backs a dimension in one table, and the rules
        /// apply in a fixed order. A merged non-date-time dimension uses the raw physical name. A
        /// non-real time dimension uses its finest level. Everything else is keyed on the view
        /// dimension's type.
        /// </summary>
        private static string GetBaseFieldName(IDimension qcDimension, Dimension dimension, Column column)
        {
            // Merged date-time dimensions skip this branch and still get a time postfix below.
            if (dimension.IsMerged && !dimension.IsDateTime)
            {
                return column.PhysicalName;
            }
            // Levels are tested finest first, so an unreal dimension holding Years and Quarters
            // maps to the quarters column. For a column "created" that is the physical name
            // followed by QuartersColumnPostfix.
            if (!qcDimension.IsRealDimension)
            {
                var timeDimension = qcDimension as ITimeDimension;

                if (timeDimension != null)
                {
                    if (timeDimension.DayLevel != null)
                    {
                        return column.PhysicalName + ColumnNames.DaysColumnPostfix;
                    }
                    if (timeDimension.MonthLevel != null)
                    {
                        return column.PhysicalName + ColumnNames.MonthsColumnPostfix;
                    }
                    if (timeDimension.QuarterLevel != null)
                    {
                        return column.PhysicalName + ColumnNames.QuartersColumnPostfix;
                    }
                    if (timeDimension.YearLevel != null)
                    {
                        return column.PhysicalName + ColumnNames.YearsColumnPostfix;
                    }
                }
            }
            // This switch keys on the view dimension's type, which is the metadata Tag, and not on
            // the data source dimension. A calendar dimension reads the days column, the same
            // column as the Days unreal dimension. Timestamp and standard dimensions use the bare
            // physical name.
            switch (dimension.Type)
            {
                case DimensionType.DateTime_Calendar:
                    return column.PhysicalName + ColumnNames.DaysColumnPostfix;
                case DimensionType.DateTime_AggWeekOfYear:
                    return column.PhysicalName + ColumnNames.AggWeekOfYearColumnPostfix;
                case DimensionType.DateTime_AggMonthOfYear:
                    return column.PhysicalName + ColumnNames.AggMonthOfYearColumnPostfix;
                case DimensionType.DateTime_AggHourOfDay:
                    return column.PhysicalName + ColumnNames.AggHourOfDayColumnPostfix;
                case DimensionType.DateTime_AggDayOfWeek:
                    return column.PhysicalName + ColumnNames.AggDayOfWeekColumnPostfix;
                case DimensionType.DateTime_AggDayOfMonth:
                    return column.PhysicalName + ColumnNames.AggDayOfMonthColumnPostfix;
                default:
                    return column.PhysicalName;
            }
        }

        /// <summary>
        /// Gives the single level type of each aggregate time dimension. Any other type,
        /// DateTime_AggDayOfMonth included, yields Undetermined.
        /// </summary>
        private static LevelTypes GetDateTimeLevelType(DimensionType dimType)
        {
            switch (dimType)
            {
                case DimensionType.DateTime_AggWeekOfYear:
                    return LevelTypes.Time_Weeks;
                case DimensionType.DateTime_AggMonthOfYear:
                    return LevelTypes.Time_Months;
                case DimensionType.DateTime_AggDayOfWeek:
                    return LevelTypes.Time_DaysOfWeek;
                case DimensionType.DateTime_AggHourOfDay:
                    return LevelTypes.Time_Hours;
                default:
                    return LevelTypes.Undetermined;
            }
        }

        // This method returns the string that represents the full level
        // path which can be used to access a given level
        public static string GetLevelKey(string dimCaption, DimensionType dimType, LevelTypes levelType)
        {
            var localDim = InBrackets(dimCaption, BracketsType.Rectangular);
            if (dimType == DimensionType.DateTime_Calendar)
            {
                switch (levelType)
                {
                    case LevelTypes.Time_Years:
                        return localDim + SEPARATOR + InBrackets(Dimensions_Resources.PREFIX_Years, BracketsType.Rectangular);
                    case LevelTypes.Time_Quarters:
                        return localDim + SEPARATOR + InBrackets(Dimensions_Resources.PREFIX_Quarters, BracketsType.Rectangular);
                    case LevelTypes.Time_Months:
                        return localDim + SEPARATOR + InBrackets(Dimensions_Resources.PREFIX_Months, BracketsType.Rectangular);
                    case LevelTypes.Time_Days:
                        return localDim + SEPARATOR + InBrackets(Dimensions_Resources.PREFIX_Days, BracketsType.Rectangular);
                    default:
                        break;
                }
            }
            return localDim + SEPARATOR + localDim;
        }

        /// <summary>
        /// Maps each unreal granularity to its library level type; a value outside the enum yields
        /// Undetermined.
        /// </summary>
        public static LevelTypes ToLevelType(AvailableUnrealTypes availableLevelType)
        {
            switch (availableLevelType)
            {
                case AvailableUnrealTypes.Years:
                    return LevelTypes.Time_Years;
                case AvailableUnrealTypes.Quarters:
                    return LevelTypes.Time_Quarters;
                case AvailableUnrealTypes.Months:
                    return LevelTypes.Time_Months;
                case AvailableUnrealTypes.Days:
                    return LevelTypes.Time_Days;
                default:
                    return LevelTypes.Undetermined;
            }
        }

        /// <summary>
        /// Returns the same resource prefixes GetLevelCaption uses for calendar levels, so unreal
        /// and calendar levels share level words. A value outside the enum yields an empty string.
        /// </summary>
        private static string ToString(AvailableUnrealTypes availableType)
        {
            switch (availableType)
            {
                case AvailableUnrealTypes.Years:
                    return Dimensions_Resources.PREFIX_Years;
                case AvailableUnrealTypes.Quarters:
                    return Dimensions_Resources.PREFIX_Quarters;
                case AvailableUnrealTypes.Months:
                    return Dimensions_Resources.PREFIX_Months;
                case AvailableUnrealTypes.Days:
                    return Dimensions_Resources.PREFIX_Days;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A DateTime view dimension expands into several metadata dimensions, and any other type
        /// becomes one standard dimension named after the view dimension.
        /// </summary>
        private static List<MetaDataDimension> CreateDimension(MetaDataDefinition mdd, Dimension abacusDim)
        {
            if (abacusDim.Type == DimensionType.DateTime)
            {
                return CreateDatetimeDimension(mdd, abacusDim);
            }
            return new List<MetaDataDimension> { CreateStandardDimension(mdd, abacusDim, abacusDim.Name) };
        }

        /// <summary>
        /// Each nested kind adds its own dimension, and nested kinds not listed in the switch, such
        /// as DateTime_AggDayOfMonth, add nothing here. The resulting order is the nested
        /// dimensions as listed, followed by the four unreal ones.
        /// </summary>
        private static List<MetaDataDimension> CreateDatetimeDimension(MetaDataDefinition mdd, Dimension abacusDim)
        {
            var result = new List<MetaDataDimension>();
            foreach (var dim in abacusDim.NestedDimensions)
            {
                switch (dim.Type)
                {
                    case DimensionType.DateTime_Stamp:
                        var create = true;
                        if (create)
                        {
                            // The nested timestamp dimension supplies the column and Tag, while
                            // the caption comes from the parent's name.
                            result.Add(CreateStandardDimension(mdd, dim, abacusDim.Name));
                        }
                        break;
                    case DimensionType.DateTime_Calendar:
                        // The parent supplies the name and column, and the nested dimension
                        // becomes the Tag. Later steps therefore see the type DateTime_Calendar
                        // when they read it back.
                        result.Add(CreateCalendarDimension(mdd, dim, abacusDim));
                        break;
                    case DimensionType.DateTime_AggWeekOfYear:
                    case DimensionType.DateTime_AggMonthOfYear:
                    case DimensionType.DateTime_AggDayOfWeek:
                    case DimensionType.DateTime_AggHourOfDay:
                        // GetDateTimeLevelType turns each of these four kinds into its single
                        // level type.
                        result.Add(CreateAggTimeDimension(mdd, dim, abacusDim, dim.Type, GetDateTimeLevelType(dim.Type)));
                        break;
                }
            }
            // The hidden Years, Quarters, Months and Days dimensions are added on every call,
            // whatever nested kinds the view dimension has.
            result.AddRange(CreateUnrealTimeDimensions(mdd, abacusDim));
            return result;
        }

        /// <summary>
        /// Builds a visible four-level time dimension over the parent's column, with caption and ID
        /// taken from the parent name plus the calendar postfix. The Tag holds the nested
        /// dimension, so GetBaseFieldName maps its fields to the days column.
        /// </summary>
        private static MetaDataDimension CreateCalendarDimension(MetaDataDefinition mdd, Dimension abacusDim, Dimension parentDim)
        {
            var dimType = DimensionTypes.Time;
            var abcDimName = parentDim.Name;

            var caption = GetDimensionCaption(parentDim.Name, DimensionType.DateTime_Calendar);

            // string.Intern makes equal IDs share one string instance.
            var dimensionId = string.Intern(GetDimensionId(caption));
            var dim = mdd.CreateDimension(parentDim.Column.Column.FullPhyiscalName, caption, dimType, dimensionId);
            dim.Tag = abacusDim;

            // Levels are added coarsest first: Years, then Quarters, Months and Days. Each takes
            // its caption and key from the calendar branches of the two name builders.
            dim.CreateLevel(
                dim.BaseColumn,
                GetLevelCaption(dim.Caption, DimensionType.DateTime_Calendar, LevelTypes.Time_Years),
                GetLevelKey(dim.Caption, DimensionType.DateTime_Calendar, LevelTypes.Time_Years),
                LevelTypes.Time_Years);

            dim.CreateLevel(
                dim.BaseColumn,
                GetLevelCaption(dim.Caption, DimensionType.DateTime_Calendar, LevelTypes.Time_Quarters),
                GetLevelKey(dim.Caption, DimensionType.DateTime_Calendar, LevelTypes.Time_Quarters),
                LevelTypes.Time_Quarters);

            dim.CreateLevel(
                dim.BaseColumn,
                GetLevelCaption(dim.Caption, DimensionType.DateTime_Calendar, LevelTypes.Time_Months),
                GetLevelKey(dim.Caption, DimensionType.DateTime_Calendar, LevelTypes.Time_Months),
                LevelTypes.Time_Months);

            dim.CreateLevel(
                dim.BaseColumn,
                GetLevelCaption(dim.Caption, DimensionType.DateTime_Calendar, LevelTypes.Time_Days),
                GetLevelKey(dim.Caption, DimensionType.DateTime_Calendar, LevelTypes.Time_Days),
                LevelTypes.Time_Days);

            // Calendar dimensions are marked non-numeric; visibility follows the nested dimension.
            dim.IsNumeric = false;
            dim.IsVisible = abacusDim.Visible;
            return dim;
        }

        /// <summary>
        /// Builds four hidden dimensions of growing depth: Years has one level, Quarters two,
        /// Months three and Days all four. Each level list runs coarsest first, so each dimension
        /// is a drill path ending at its own granularity.
        /// </summary>
        private static List<MetaDataDimension> CreateUnrealTimeDimensions(MetaDataDefinition mdd, Dimension abacusDim)
        {
            var originalName = abacusDim.Name;
            mdd.CreateUnrealDimensions = false;
            var dimensions = new System.Collections.Generic.List<MetaDataDimension>();
            dimensions.Add(CreateUnrealTimeDimension(
                mdd,
                abacusDim,
                originalName,
                AvailableUnrealTypes.Years,
                AvailableUnrealTypes.Years));
            dimensions.Add(CreateUnrealTimeDimension(
                mdd,
                abacusDim,
                originalName,
                AvailableUnrealTypes.Quarters,
                AvailableUnrealTypes.Years,
                AvailableUnrealTypes.Quarters));
            dimensions.Add(CreateUnrealTimeDimension(
                mdd,
                abacusDim,
                originalName,
                AvailableUnrealTypes.Months,
                AvailableUnrealTypes.Years,
                AvailableUnrealTypes.Quarters,
                AvailableUnrealTypes.Months));
            dimensions.Add(CreateUnrealTimeDimension(
                mdd,
                abacusDim,
                originalName,
                AvailableUnrealTypes.Days,
                AvailableUnrealTypes.Years,
                AvailableUnrealTypes.Quarters,
                AvailableUnrealTypes.Months,
                AvailableUnrealTypes.Days));
            return dimensions;
        }

        /// <summary>
        /// The name is passed separately so a nested timestamp dimension can take its parent's
        /// name. A timestamp becomes a TimeStamp dimension and anything else a Standard one. In
        /// both cases the dimension gets a single level, so "Region" gets the level "Region.Region"
        /// with key "[Region].[Region]".
        /// </summary>
        private static MetaDataDimension CreateStandardDimension(MetaDataDefinition mdd, Dimension abacusDim, string originalName)
        {
            var dimType = abacusDim.Type == DimensionType.DateTime_Stamp ? DimensionTypes.TimeStamp : DimensionTypes.Standard;
            var caption = GetDimensionCaption(originalName, abacusDim.Type);
            var dimensionId = GetDimensionId(caption);
            var dim = mdd.CreateDimension(abacusDim.Column.Column.FullPhyiscalName, caption, dimType, dimensionId);
            dim.Tag = abacusDim;
            dim.CreateLevel(
                dim.BaseColumn,
                GetLevelCaption(caption, abacusDim.Type, LevelTypes.Undetermined),
                GetLevelKey(caption, abacusDim.Type, LevelTypes.Undetermined));
            dim.IsNumeric = abacusDim.IsNumeric;
            dim.IsVisible = abacusDim.Visible;
            return dim;
        }

        /// <summary>
        /// Builds a hidden, non-real time dimension with one level per listed granularity.
        /// GetBaseFieldName later maps such dimensions to the column of their finest level.
        /// </summary>
        private static MetaDataDimension CreateUnrealTimeDimension(
            MetaDataDefinition mdd,
            Dimension abacusDimension,
            string dimName,
            AvailableUnrealTypes dimensionType,
            params AvailableUnrealTypes[] levelTypes)
        {
            // For the Months dimension of "OrderDate" the name is PREFIX_Months, a space and
            // "(OrderDate)". The bracketed form of that name becomes the ID passed to
            // CreateDimension.
            var name = ToString(dimensionType) + SPACE + InBrackets(dimName, BracketsType.Round);
            var caption = InBrackets(name, BracketsType.Rectangular);
            var dim = mdd.CreateDimension(abacusDimension.Column.Column.FullPhyiscalName, name, DimensionTypes.Time, caption);
            dim.Tag = abacusDimension;
            dim.IsVisible = false;
            dim.IsRealDimension = false;
            string localName;
            string localCaption;
            foreach (var availableLevelType in levelTypes)
            {
                // Each level name appends SEPARATOR and the granularity prefix to the name, and
                // each key appends the bracketed prefix to the bracketed name.
                localName = name + SEPARATOR + ToString(availableLevelType);
                localCaption = caption + SEPARATOR + InBrackets(ToString(availableLevelType), BracketsType.Rectangular);
                dim.CreateLevel(dim.BaseColumn, localName, localCaption, ToLevelType(availableLevelType));
            }
            return dim;
        }

        /// <summary>
        /// Builds a visible numeric time dimension with one level of the given type over the
        /// parent's column. Its caption is the parent name plus the postfix for the kind, and its
        /// level caption and key take the repeated form, for example "Cap.Cap" and "[Cap].[Cap]".
        /// </summary>
        private static MetaDataDimension CreateAggTimeDimension(MetaDataDefinition mdd, Dimension abacusDimension, Dimension parentDimension, DimensionType dimensionType, LevelTypes levelType)
        {
            var dimType = DimensionTypes.Time;
            var abcDimName = parentDimension.Name;

            var caption = GetDimensionCaption(parentDimension.Name, dimensionType);

            // The ID is interned here as in CreateCalendarDimension.
            var dimensionId = string.Intern(GetDimensionId(caption));
            var dim = mdd.CreateDimension(parentDimension.Column.Column.FullPhyiscalName, caption, dimType, dimensionId);
            dim.Tag = abacusDimension;

            dim.CreateLevel(
                dim.BaseColumn,
                GetLevelCaption(dim.Caption, dimensionType, levelType),
                GetLevelKey(dim.Caption, dimensionType, levelType),
                levelType);

            dim.IsNumeric = true;
            dim.IsVisible = abacusDimension.Visible;
            return dim;
        }

        /// <summary>
        /// Checks every view dimension, visible or not. Only those for which Orgenizer.Find returns
        /// at least one entry contribute, and each contributes calculated members built from its
        /// visible base measures. The members are returned in a new list and are not added to
        /// dsource here.
        /// </summary>
        public static IEnumerable<CalculatedMember> CreateMeasures(View view, DataSource dsource)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            var memberList = new List<CalculatedMember>();
            for (var i = 0; i < view.Dimensions.Count; i++)
            {
                var dim = view.Dimensions[i];
                // Only the first entry of the returned list is used to build the measures.
                var qcds = Orgenizer.Find(dim, dsource);
                if (qcds.Count > 0)
                {
                    for (var j = 0; j < dim.Measures.Count; j++)
                    {
                        var baseMeasure = dim.Measures[j];
                        if (!baseMeasure.Visible)
                        {
                            continue;
                        }
                        // Base measures that return null are skipped, so the list can be shorter
                        // than the number of visible measures.
                        var cm = baseMeasure.CreateMeasure(qcds[0]);
                        if (cm == null)
                        {
                            continue;
                        }
                        // Every member kept is tagged with the same "@measure" marker.
                        cm.Tag = "@measure";
                        memberList.Add(cm);
                    }
                }
            }
            return memberList;
        }

        /// <summary>
        /// For example, "Price" gives "Count Price (duplicates)" for CountDuplicates and "Count
        /// Price" for Count. Other types use the enum member name, so Sum gives "Sum Price".
        /// </summary>
        public static string GetAliasMeasureName(string name, AggregationTypes aggType)
        {
            if (aggType == AggregationTypes.CountDuplicates)
            {
                return "Count " + name + " (duplicates)";
            }
            if (aggType == AggregationTypes.Count)
            {
                return "Count " + name;
            }
            return aggType + " " + name;
        }

        public static MetaDataLevel CreateMeasuresDimension(MetaDataDefinition mdd)
        {
            // Reuses the first level of the first measures dimension when one exists, so repeated
            // calls add no second measures dimension. A measures dimension that has no levels does
            // not count, and a new dimension is created in that case.
            var existingMeasureLevel = mdd.MeasureDimensions != null &&
                mdd.MeasureDimensions.Count > 0 &&
                mdd.MeasureDimensions[0] != null &&
                mdd.MeasureDimensions[0].Levels != null &&
                mdd.MeasureDimensions[0].Levels.Count > 0 &&
                mdd.MeasureDimensions[0].Levels[0] != null
                    ? mdd.MeasureDimensions[0].Levels[0]
                    : null;
            if (existingMeasureLevel != null)
            {
                return existingMeasureLevel;
            }

            // MEASURE_DIMENSION_NAME serves as the column, caption and ID, and the dimension gets
            // a single level of type Measures_Level.
            var measureMetadataDim = mdd.CreateDimension(
                Dimensions_Resources.MEASURE_DIMENSION_NAME,
                Dimensions_Resources.MEASURE_DIMENSION_NAME,
                DimensionTypes.Measure,
                Dimensions_Resources.MEASURE_DIMENSION_NAME);
            var measureMetadataLevel = measureMetadataDim.CreateLevel(
                Dimensions_Resources.MEASURE_DIMENSION_NAME,
                Dimensions_Resources.MEASURE_LEVEL_NAME,
                Dimensions_Resources.MEASURE_LEVEL_NAME,
                LevelTypes.Measures_Level);
            return measureMetadataLevel;
        }

        /// <summary>
        /// Creates one aggregation of the named column on the level and sets its numeric and
        /// visibility flags.
        /// </summary>
        public static MetaDataMeasure CreateMeasureAggregation(MetaDataLevel measureLevel, string measureName, string measureCaption, AggregationTypes aggType, bool isNuemric, bool isVisible)
        {
            var measurement = measureLevel.CreateMeasure(measureName, measureCaption, aggType);
            measurement.IsNumeric = isNuemric;
            measurement.IsVisible = isVisible;
            return measurement;
        }

        /// <summary>
        /// Always creates six aggregations over the same column, in the order Sum, CSum, Min, Max,
        /// CountDuplicates and Count, all marked numeric. Only the types listed in visibleMeasures
        /// are visible, so an empty list leaves all six hidden.
        /// </summary>
        public static List<MetaDataMeasure> CreateNumericMeasures(MetaDataLevel measureLevel, Dimension abacusNumericDimension, params AggregationTypes[] visibleMeasures)
        {
            var numericMeasures = new List<MetaDataMeasure>();
            var name = abacusNumericDimension.Name;
            numericMeasures.Add(CreateMeasureAggregation(measureLevel, name, GetAliasMeasureName(name, AggregationTypes.Sum), AggregationTypes.Sum, true, visibleMeasures.Contains(AggregationTypes.Sum)));
            numericMeasures.Add(CreateMeasureAggregation(measureLevel, name, GetAliasMeasureName(name, AggregationTypes.CSum), AggregationTypes.CSum, true, visibleMeasures.Contains(AggregationTypes.CSum)));
            numericMeasures.Add(CreateMeasureAggregation(measureLevel, name, GetAliasMeasureName(name, AggregationTypes.Min), AggregationTypes.Min, true, visibleMeasures.Contains(AggregationTypes.Min)));
            numericMeasures.Add(CreateMeasureAggregation(measureLevel, name, GetAliasMeasureName(name, AggregationTypes.Max), AggregationTypes.Max, true, visibleMeasures.Contains(AggregationTypes.Max)));
            numericMeasures.Add(CreateMeasureAggregation(measureLevel, name, GetAliasMeasureName(name, AggregationTypes.CountDuplicates), AggregationTypes.CountDuplicates, true, visibleMeasures.Contains(AggregationTypes.CountDuplicates)));
            numericMeasures.Add(CreateMeasureAggregation(measureLevel, name, GetAliasMeasureName(name, AggregationTypes.Count), AggregationTypes.Count, true, visibleMeasures.Contains(AggregationTypes.Count)));
            return numericMeasures;
        }

        /// <summary>
        /// Creates only the two counts, CountDuplicates and Count, both marked non-numeric;
        /// visibleMeasures works as in CreateNumericMeasures.
        /// </summary>
        public static List<MetaDataMeasure> CreateNonNumericMeasures(MetaDataLevel measureLevel, Dimension abacusNonNumericDimension, params AggregationTypes[] visibleMeasures)
        {
            var nonNumericMeasures = new List<MetaDataMeasure>();
            var name = abacusNonNumericDimension.Name;
            nonNumericMeasures.Add(CreateMeasureAggregation(measureLevel, name, GetAliasMeasureName(name, AggregationTypes.CountDuplicates), AggregationTypes.CountDuplicates, false, visibleMeasures.Contains(AggregationTypes.CountDuplicates)));
            nonNumericMeasures.Add(CreateMeasureAggregation(measureLevel, name, GetAliasMeasureName(name, AggregationTypes.Count), AggregationTypes.Count, false, visibleMeasures.Contains(AggregationTypes.Count)));
            return nonNumericMeasures;
        }

        /// <summary>
        /// Returns null, not an empty list, when either argument is null. A numeric dimension gets
        /// six aggregations with only Count visible, and this check comes before the date-time one.
        /// A date-time dimension gets two hidden counts, and any other gets two counts with Count
        /// visible.
        /// </summary>
        public static List<MetaDataMeasure> CreateMeasure(MetaDataLevel measureLevel, Dimension abacusDim)
        {
            if (measureLevel == null || abacusDim == null)
            {
                return null;
            }
            if (abacusDim.IsNumeric)
            {
                return CreateNumericMeasures(measureLevel, abacusDim, AggregationTypes.Count);
            }
            if (abacusDim.IsDateTime)
            {
                return CreateNonNumericMeasures(measureLevel, abacusDim);
            }
            return CreateNonNumericMeasures(measureLevel, abacusDim, AggregationTypes.Count);
        }

        /// <summary>
        /// A column that is not a MergedColumn arrives as null and maps to None, as does any
        /// unlisted model value.
        /// </summary>
        private static RelationType GetRelationType(MergedColumn mcolumn)
        {
            if (mcolumn == null)
            {
                return RelationType.None;
            }
            switch (mcolumn.RelationType)
            {
                case Model.RelationType.And:
                    return RelationType.And;
                case Model.RelationType.Or:
                    return RelationType.Or;
                case Model.RelationType.None:
                    return RelationType.None;
                default:
                    return RelationType.None;
            }
        }

        /// <summary>
        /// Runs on data source dimensions that already have fields and cuts their fields down to
        /// those still matching the Tag dimension's underlying columns. A dimension whose Tag is
        /// not a view dimension, or that is left with no fields, is marked dead. A dimension that
        /// neither is merged nor has a column nested in a merged one keeps its fields and is marked
        /// not shared.
        /// </summary>
        internal static void TrimDimensionFields(DataSource dsource, View view)
        {
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            PrismNullArgumentException.VerifyNotNull(view, "view");
            Dimension mdim;
            foreach (IDimension d in dsource.Dimensions)
            {
                // Dimensions with no fields are left entirely unchanged, flags included.
                if (d.DimensionFields == null || d.DimensionFields.Count == 0)
                {
                    continue;
                }
                mdim = d.Metadata.Tag as Dimension;
                if (mdim == null)
                {
                    d.IsDeadDimension = true;
                    d.HasSharedDimension = false;
                    d.Metadata.IsDeadDimension = true;
                    d.DimensionFields = new DimensionFieldCollection();
                    continue;
                }
                if (!mdim.IsMerged && !mdim.Column.Column.IsNestedInMerged)
                {
                    d.HasSharedDimension = false;
                    continue;
                }
                var allFields = d.DimensionFields;
                // A field is invalid when no underlying column has the same table physical name
                // and the same base field name; both comparisons are ordinal and case-sensitive.
                // If the fields are (T1,"a") and (T2,"b") and the columns produce only (T1,"a"),
                // then (T2,"b") is removed and the dimension stays shared.
                var invalidFields = from df
                                        in allFields
                                    where
                                    mdim.UnderlyingColumns.Count(
                                        c =>
                                        c.Table.PhysicalName.Equals(df.FieldTableName) &&
                                        GetBaseFieldName(d, mdim, c).Equals(df.FieldName)) == 0
                                    select df;
                // ToArray runs the lazy query to completion before RemoveAll, so the query is not
                // enumerated over the collection it is removing from.
                d.DimensionFields.RemoveAll(invalidFields.ToArray());
                if (d.DimensionFields == null || d.DimensionFields.Count == 0)
                {
                    d.IsDeadDimension = true;
                    d.HasSharedDimension = false;
                    d.Metadata.IsDeadDimension = true;
                    continue;
                }
                d.HasSharedDimension = true;
            }
        }

        /// <summary>
        /// Replaces any existing fields with one field per underlying column. Each field carries
        /// the base field name, the table's physical name, the relation of the dimension's own
        /// column, and the column's virtual-merge flag. The dimension counts as shared when it is
        /// merged or its column is nested in a merged one.
        /// </summary>
        private static void CreateDimensionFields(Dimension d, Datasource.Dimension qcdim)
        {
            qcdim.DimensionFields = new DimensionFieldCollection();
            qcdim.HasSharedDimension = d.IsMerged || d.Column.Column.IsNestedInMerged;
            var relation = GetRelationType(d.Column.Column as MergedColumn);
            foreach (var c in d.UnderlyingColumns)
            {
                var field = new DimensionField(
                    GetBaseFieldName(qcdim, d, c),
                    c.Table.PhysicalName,
                    relation,
                    c.IsVirtuallyMerged);
                // HasDuplications is nullable, and it is copied only when known; otherwise the
                // field keeps the DimensionField default.
                if (c.HasDuplications != null)
                {
                    field.HasDuplications = c.HasDuplications.Value;
                }
                qcdim.DimensionFields.Add(field);
            }
        }

        private static void CreateDimensionTable(Dimension d, Datasource.Dimension qcdim)
        {
            // Uses the first cloud dimension table defined with this column. A missing table is an
            // error only for a visible merged dimension; other dimensions are simply left without
            // a table.
            var dimensionTable = d.Column.Cloud.DimensionTables.FirstOrDefault(dt => dt.IsDefinedWith(d.Column.Column));
            if (dimensionTable == null)
            {
                if (d.IsMerged && d.Visible)
                {
                    // The message names the source table and column of the merged dimension.
                    throw new Exception(
                        string.Format(
                            "the dimension table for the merged dimension, {0}.{1}, was not found",
                            d.Column.Column.Table.Name,
                            d.Column.Column.Name));
                }
                return;
            }

            qcdim.DimensionTable = new Datasource.DimensionTable(
                dimensionTable.Name,
                Dimensions_Resources.DimensionTableKey,
                Dimensions_Resources.DimensionTableValue);

            // Each check assigns the same MonthColumn property, so when several nested kinds exist
            // the last match wins. For example, nested MonthOfYear and WeekOfYear leave
            // AggWeekOfYearColumn.
            if (d.NestedDimensions.Contains(DimensionType.DateTime_AggMonthOfYear))
            {
                qcdim.DimensionTable.MonthColumn = ColumnNames.AggMonthOfYearColumn;
            }
            if (d.NestedDimensions.Contains(DimensionType.DateTime_AggDayOfMonth))
            {
                qcdim.DimensionTable.MonthColumn = ColumnNames.AggDayOfMonthColumn;
            }
            if (d.NestedDimensions.Contains(DimensionType.DateTime_AggHourOfDay))
            {
                qcdim.DimensionTable.MonthColumn = ColumnNames.AggHourOfDayColumn;
            }
            if (d.NestedDimensions.Contains(DimensionType.DateTime_AggDayOfWeek))
            {
                qcdim.DimensionTable.MonthColumn = ColumnNames.AggDayOfWeekColumn;
            }
            if (d.NestedDimensions.Contains(DimensionType.DateTime_AggWeekOfYear))
            {
                qcdim.DimensionTable.MonthColumn = ColumnNames.AggWeekOfYearColumn;
            }
            // A calendar nested dimension sets the four date-part columns, which are separate from
            // MonthColumn.
            if (d.NestedDimensions.Contains(DimensionType.DateTime_Calendar))
            {
                qcdim.DimensionTable.YearDateColumn = ColumnNames.YearsColumn;
                qcdim.DimensionTable.MonthDateColumn = ColumnNames.MonthsColumn;
                qcdim.DimensionTable.DayDateColumn = ColumnNames.DaysColumn;
                qcdim.DimensionTable.QuarterDateColumn = ColumnNames.QuartersColumn;
            }
        }

        /// <summary>
        /// Looks up the cloud's cached data for this view dimension. Only the first
        /// FirstLastMembers entry is applied to the data source dimension, and nothing is applied
        /// when there is none.
        /// </summary>
        private static void CreateCachedMembers(Dimension d, Datasource.Dimension qcdim)
        {
            var cm = d.Column.Column.Cloud.CachedData[d];
            var flm = cm.OfType<Data.FirstLastMembers>().FirstOrDefault();
            if (flm != null)
            {
                flm.SetToDatasource(qcdim);
            }
        }

        /// <summary>
        /// Builds a connection from the view's cloud and leaves the data source Tag null.
        /// </summary>
        public static DataSource CreateDatasource(View view)
        {
            return CreateDatasource(view, null, null);
        }

        public static void AttachAbacusData(View abacusData, DataSource dsource)
        {
            PrismNullArgumentException.VerifyNotNull(abacusData, "abacusData");
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
        }

        /// <summary>
        /// Builds metadata from the view, wraps it with the connection, decorates each dimension,
        /// then sets the default measure. The id becomes the data source Tag and may be null.
        /// Throws when view is null.
        /// </summary>
        public static DataSource CreateDatasource(View view, UalConnection connection, string id)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            Dimension abcDim;

            // Without a supplied connection, one is built from the cloud's connectivity
            // properties, with the cloud ID in the third slot, and given a new session.
            if (connection == null)
            {
                connection = new UalConnection(
                    view.Cloud.ConnectivityProperties.Provider,
                    view.Cloud.ConnectivityProperties.Server,
                    view.Cloud.ID,
                    view.Cloud.ConnectivityProperties.UserName,
                    view.Cloud.ConnectivityProperties.Password);
                connection.Session = new UalSession();
            }

            var md = CreateMetadata(view);

            var dsource = new DataSource(connection, md);
            dsource.Tag = id;
            dsource.ISMultiTable = true;
            // Each dimension's view counterpart comes from the metadata Tag set while building
            // metadata. That is the nested dimension for calendar, aggregate and timestamp
            // dimensions, and the source view dimension for unreal ones.
            foreach (Datasource.Dimension dimension in dsource.Dimensions)
            {
                abcDim = dimension.Metadata.Tag as Dimension;
                var dim = dimension.Metadata.Tag;

                CreateCachedMembers(abcDim, dimension);

                CreateDimensionTable(abcDim, dimension);

                CreateDimensionFields(abcDim, dimension);
            }

            // This runs last and needs the measures dimension created by CreateMetadata.
            SetDefaultMeasure(dsource);

            return dsource;
        }

        /// <summary>
        /// The ISMNames id for the view serves as the info's DID, the data source Tag and the sync
        /// info key. Both LastModified and CreationDateTime take the view's last update ticks, and
        /// both version fields take CommonConstants.Version.
        /// </summary>
        public static DatasourceInfo CreateDatasourceInfo(View view, UalConnection connection)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            var id = ISMNames.GetUniqueName(view);
            var di = new DatasourceInfo
            {
                DID = id,
                Title = view.Name,
                Datasource = CreateDatasource(view, connection, id),
                LastModified = view.LastUpdatedTime.Ticks,
                CreationVersion = CommonConstants.Version,
                SerializationVersion = CommonConstants.Version,
                SharedId = string.Empty,
                SynchronizationInfo = new SyncInfo(id, null),
                IsMixed = false,
                CreationDateTime = view.LastUpdatedTime.Ticks
            };
            return di;
        }

        public static InfosourceInfo CreateInfosourceInfo(Cloud cloud)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
            var id = ISMNames.GetUniqueName(cloud);
            // Copies the cloud's provider, server, database, name and credentials. The remaining
            // positional arguments are fixed literals whose meaning is set by the InfosourceInfo
            // constructor.
            var ii = new InfosourceInfo(
                id,
                cloud.ConnectivityProperties.Provider,
                cloud.ConnectivityProperties.Server,
                cloud.ConnectivityProperties.Database,
                cloud.Name,
                cloud.ConnectivityProperties.UserName,
                cloud.ConnectivityProperties.Password,
                false,
                null,
                false,
                string.Empty,
                -1);
            return ii;
        }
    }
}
