using System;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Panels of a widget.
    /// </summary>
    [Flags]
    public enum PanelType : byte
    {
        /// <summary>
        /// A <see cref="PanelType"/> value
        /// not defined at all.
        /// </summary>
        /// <value>0</value>
        None = 0,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents the Rows panel.
        /// </summary>
        /// <value>1</value>
        Rows = 1,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents the Columns panel.
        /// </summary>
        /// <value>2</value>
        Columns = 2,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents the Selector panel.
        /// </summary>
        /// <value>3</value>
        Selection = 3,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents the Background panel.
        /// </summary>
        /// <value>4</value>
        Background = 4,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents the Measures panel.
        /// </summary>
        /// <value>8</value>
        Measures = 8,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents every panel.
        /// </summary>
        /// <value>15</value>
        All = 15,
        BG = Background,
        Date = 16,
        DocOnly = 32,
        INVISIBLE = 64,
        // Names other parts (010 widgets, 023 data panels, 004) use for the panels above.
        ROW = Rows, ROWS = Rows, RowPanel = Rows, RowsScope = Rows, RowsAvailable = Rows, Y = Rows, ListItems = Rows, Data = Rows, Axis = Rows, axes = Rows,
        COLUMN = Columns, COLUMNS = Columns, Column = Columns, ColumnPanel = Columns, X = Columns, Constant = Columns,
        BY = Background, Filter = Background, Filters = Background, filters = Background, StaticFilters = Background, DynamicScope = Background, StaticScope = Background,
        WidgetInputs = Background, Scope = Background, SLICERS = Background, ExternalSlicer = Background, InputSelector = Background,
        Z = Background, // a grid's third axis (X columns, Y rows): its background sets
        MEASURE = Measures, Values = Measures, Series = Measures, series = Measures, Body = Measures, CellPanel = Measures,
        Pages = Measures, Tension = Measures, Calculations = Measures, Aggregation = Measures, Results = Measures,
        Tool = Selection, Page = Selection, Sheet = Selection, Input = Selection, UniversalSelector = Selection, Header = Selection,
        NONE = None, NA = None, Any = All,
        // Panels that hold no query sets (images, maps, options).
        Image = 128, MapPanel = Image, OPTIONS = Image,
        // 001's migrators read a widget's background (base filter) panel under these names.
        KPI = Background, Banner = Background
    }
}
