namespace LanveRel.IntelliAppServices.Parameters
{
    /// <summary>
    /// Values <see cref="IntelliValueType"/> serialization tags
    /// </summary>
    public enum IntelliValueType : byte
    {
        /// <summary>
        /// No values.
        /// </summary>
        Void = 0x00000000,

        /// <summary>
        /// Value of "tuple" type.
        /// </summary>
        Tuple = 0x00000001,

        /// <summary>
        /// Value of "string" type.
        /// </summary>
        String = 0x00000002,

        /// <summary>
        /// Value of "integer" type.
        /// </summary>
        Integer = 0x00000003,

        /// <summary>
        /// Value of <see cref="IWidget"/> type.
        /// </summary>
        IWidget = 0x00000004 ,
        
        /// <summary>
        /// Value of <see cref="IAnalyticalPanel"/> type.
        /// </summary>
        IAnalyticalPanel = 0x00000005,

        /// <summary>
        /// Indicates a parameter value of type <see cref="DataSourceDocument"/>.
        /// </summary>
        Datasource = 0x00000006,

        /// <summary>
        /// Indicates a parameter value of type <see cref="bool"/>.
        /// </summary>
        Boolean = 0x00000007,

        /// <summary>
        /// Value of <see cref="ActionBase"/> type.
        /// </summary>
        Action = 0x00000008,
        
        /// <summary>
        /// Value of <see cref="ISelectionWidget"/> type.
        /// </summary>
        ISelectionWidget = 0x00000009,
        /// <summary>
        /// Value of <see cref="IScopeHost"/> type.
        /// </summary>
        IScopeHost = 0x0000000a,
        
        /// <summary>
        /// Indicates a parameter value of type <see cref="IMember"/>.
        /// </summary>
        Measure = 0x0000000b,
        
        /// <summary>
        /// Indicates a parameter value of type <see cref="IDimension"/>.
        /// </summary>
        Dimension = 0x0000000c,

        /// <summary>
        /// Value of "double" type. Numbering stays consecutive up to Dynamic, and Collection is set
        /// apart at 0xff, the largest byte.
        /// </summary>
        Double = 0x0000000d,

        /// <summary>
        /// Value of "dynamic" type.
        /// </summary>
        Dynamic = 0x0000000e,
        /// <summary>
        /// Value of collection type.
        /// </summary>
        Collection = 0xff,

        // Names the callers also use for the values above (same stored values).
        None = Void,
        Numeric = Double,
        Text = String,
        Set = Tuple,
        Sets = Tuple,
        Document = IWidget,
        Error = String,
        CIID = String,
        Bool = Boolean,
        DataSource = Datasource,
        DataSourceDocument = Datasource,
        Widget = IWidget,
        WidgetSelection = ISelectionWidget,
        No_Value = Void,

        // Value kinds of the actions of part 010: their values are the selection widgets' tuples, or
        // the destination sheet (an analytical panel).
        Member = Tuple,
        MemberSet = Tuple,
        TupleSet = Tuple,
        Sheet = IAnalyticalPanel,
        CurrentSheet = IAnalyticalPanel,
        DynamicObjectSelection = Tuple,
        // Names other parts use (010 actions and widgets, 023 action results).
        Undefined = Void, NONE = Void, Null = Void,
        Int32 = Integer, Enum_Index = Integer,
        Object = Dynamic, Array = Collection, AssignableList = Collection,
        All = Tuple, Both = Tuple, SingleValue = Tuple, DataSelection = Tuple, TupleCollection = Tuple,
        WidgetsSet = IWidget, WidgetRuntime = IWidget
    }
}
