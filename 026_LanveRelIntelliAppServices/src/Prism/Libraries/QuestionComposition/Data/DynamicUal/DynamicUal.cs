using System;

namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{
    /// <summary>
    /// The properties class is an internal index of some known qds types, properties and such.
    /// </summary>
    public static class Properties
    {

        // Properties that are common to most UalElements
        public const string UalElement_Type = "type";
        /// <summary>
        /// These strings are serialized property keys, so changing a value changes the key that is
        /// written and read.
        /// </summary>
        public const string UalElement_Items = "items";
        public const string UalElement_Title = "title";
        public const string UalElement_LastModified = "lastMod";
        public const string UalElement_Dimensionality = "dim";
        public const string UalElement_Level = "level";
        public const string UalElement_ID = "id";
        public const string UalElement_Format = "format";
        public const string UalElement_Culture = "culture";
        public const string UalElement_Scope = "scope";
        public const string UalElement_Filter = "filter";


        // Dimension properties
        public const string Dimension_Table = "table";
        public const string Dimension_Column = "column";
        public const string Dimension_Type = "dimtype";


        // Member properties
        public const string Member_Data = "data";
        public const string Member_Text = "text";


        // Slicer properties
        public const string Slicer_By = "by";


        // Measure properties
        public const string Measure_AggregationType = "agg";
        public const string Measure_Formula = "formula";
        public const string Measure_FormulaContext = "context";

        // Datasource
        public const string Datasource_Provider = "provider";
        public const string Datasource_Address = "address";
        public const string Datasource_Database = "database";

        // Member relations
        public const string IsPartial = "isPartial";

        // Jaql relations
        public const string UalElement_Jaql = "jaql";

        // filter properties
        public const string Filter_FilterType = "filterType";

        // context properties
        public const string Context_Mask = "mask";
    }

    /// <summary>
    /// Defines the available types of filter types.
    /// </summary>
    [Flags]
    public enum filtertypes
    {
        /// <summary>
        /// Zero means no filter flag; a test for it with HasFlag is always true.
        /// </summary>
        unknown = 0,
        all = 1,
        members = 2,
        exclude = 4,
        equals = 8,
        and = 16,
        or = 32,
        attributes = 64,
        empty = 128,
        /// <summary>
        /// 256 and 131072 are unused, so a new flag should take a free power of two to avoid
        /// clashing.
        /// </summary>
        like = 512,
        contains = 1024,
        startsWith = 2048,
        endsWith = 4096,
        from = 8192,
        fromNotEqual = 16384,
        to = 32768,
        toNotEqual = 65536,
        /// <summary>
        /// Each value is a single bit, so filters combine with bitwise OR, as in members | exclude.
        /// </summary>
        top = 262144,
        bottom = 524288,
        topPercentile = 1048576,
        bottomPercentile = 2097152
    }

    /// <summary>
    /// Defines the types of knows types
    /// </summary>
    [Flags]
    public enum leveltypes
    {
        /// <summary>
        /// The values run 0 to 18 in sequence, not as bits, so OR gives another member: years |
        /// halfYears equals quarters.
        /// </summary>
        undefined = 0,
        years = 1,
        halfYears = 2,
        quarters = 3,
        months = 4,
        weeks = 5,
        days = 6,
        hours = 7,
        minutes = 8,
        seconds = 9,
        monthOfQuarter = 10,
        weekOfMonth = 11,
        weekOfQuarter = 12,
        weekOfYear = 13,
        dayOfWeek = 14,
        dayOfMonth = 15,
        dayOfQuarter = 16,
        dayOfYear = 17,
        hourOfDay = 18
    }

    /// <summary>
    /// Defines the known aggregation types
    /// </summary>
    [Flags]
    public enum aggtypes
    {
        /// <summary>
        /// Sum is zero, so it reads as "no flag"; HasFlag(sum) is true for every value, and sum
        /// needs an equality check.
        /// </summary>
        sum = 0,
        avg = 1,
        min = 2,
        max = 4,
        count = 8,
        countduplicates = 16
    }

    /// <summary>
    /// Defines the types of types. Confusing indeed but just reflects the dynamic ual
    /// settings.
    /// </summary>
    [Flags]
    public enum types
    {
        unknown = 0,
        dimension = 1,
        measure = 2,
        /// <summary>
        /// any equals dimension | measure (1 | 2 = 3), so a flag test against any matches either
        /// kind.
        /// </summary>
        any = 3,
        // Kinds 023's data panels declare; each is its own bit because the panel's kind is sent to
        // the client by name (HierarchyManifest "ualtype"). none is a panel that declares no kind.
        Attribute = 4, All = 8, Measure = 16, LEVEL = 32, MEASURESE = 64, dimensional = 128,
        Analytics = 256, Metric = 512, Downward = 1024, Across = 2048, none = unknown
    }


    /// <summary>
    /// Defines the various datatypes
    /// </summary>
    [Flags]
    public enum datatypes
    {
        undefined = 0,
        text = 1,
        number = 2,
        datetime = 4,
        /// <summary>
        /// any equals text | number | datetime (1 | 2 | 4 = 7); a new datatype bit is not covered
        /// by any unless it is updated.
        /// </summary>
        any = 7,
        // Data kinds 023's data panels declare, sent to the client by name ("datatype"); none is a
        // panel that declares no data kind.
        Scalar = 8, NUMERIC = 16, DATETIME = 32, category = 64, none = undefined, Text = 256, Variable = 512, Numeric = 1024
    }


    /// <summary>
    /// Defines the way in which a dimension can be sorted.
    /// </summary>
    public enum sortby
    {
        /// <summary>
        /// Not a flags enum, so exactly one sort order applies at a time.
        /// </summary>
        natural = 0,
        title = 1,
        lastupdatetime = 2,
        createtime = 3
    }
}
