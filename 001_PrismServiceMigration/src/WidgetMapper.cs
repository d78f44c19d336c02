using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Tools.ProgressReporting;

namespace Prism.Service.Migration
{
    /// <summary>
    /// Holds no members; the widget names used for conversion are in WidgetTypes.
    /// </summary>
    public class WidgetMapper
    {
    }

    /// <summary>
    /// Converts one desktop widget kind into its server counterpart.
    /// </summary>
    public interface IWidgetMigrator
    {
        /// <summary>Source widget type</summary>
        Type SourceType { get; }
        /// <summary>Destination widget type</summary>
        Type TargetType { get; }
        /// <summary>
        /// Lets a migrator refuse a widget of the right type whose settings it cannot convert.
        /// </summary>
        bool CanMigrate(object desktopWidget);
        /// <summary>
        /// The new widget is created for the given target page; both arguments are untyped, so
        /// callers must pass the kinds matching SourceType and TargetType.
        /// </summary>
        object Migrate(object desktopWidget, object targetPage);
    }

    

    /// <summary>
    /// Server depended 
    /// </summary>
    public static class WidgetTypes
    {
        public static class Actions
        {
            ///<summary>Name of action widget</summary>
            public const string Button = "action/button";
        }

        public static class Charts
        {
            ///<summary>Previous api</summary>
            public const string V1 = "chart";

            ///<summary>Name of point chart</summary>
            public const string Point = "chart/point";
            ///<summary>Name of line chart</summary>
            public const string Line = "chart/line";
            ///<summary>Name of spline chart</summary>
            public const string Spline = "chart/spline";
            ///<summary>Name of column chart</summary>
            public const string Column = "chart/column";
            ///<summary>Name of column range chart</summary>
            public const string ColumnRange = "chart/columnrange";
            ///<summary>Name of stacked column chart</summary>
            public const string StackedColumn = "chart/stackedcolumn";
            ///<summary>Name of 100 percentage stacked column chart</summary>
            public const string StackedColumn100 = "chart/stackedcolumn100";
            ///<summary>Name of bar chart</summary>
            public const string Bar = "chart/bar";
            ///<summary>Name of bar range chart</summary>
            public const string BarRange = "chart/barrange";
            ///<summary>Name of stacked bar chart</summary>
            public const string StackedBar = "chart/stackedbar";
            ///<summary>Name of 100 percentage stacked bar chart</summary>
            public const string StackedBar100 = "chart/stackedbar100";
            ///<summary>Name of area chart</summary>
            public const string Area = "chart/area";
            ///<summary>Name of area range chart</summary>
            public const string AreaRange = "chart/arearange";
            ///<summary>Name of stacked area chart</summary>
            public const string StackedArea = "chart/stackedarea";
            ///<summary>Name of 100 percentage stacked area chart</summary>
            public const string StackedArea100 = "chart/stackedarea100";
            ///<summary>Name of area spline chart</summary>
            public const string AreaSpline = "chart/areaspline";
            ///<summary>Name of stacked area spline chart</summary>
            public const string StackedAreaSpline = "chart/stackedareaspline";
            ///<summary>Name of 100 percentage stacked area spline chart</summary>
            public const string StackedAreaSpline100 = "chart/stackedareaspline00";
            ///<summary>Name of pie chart</summary>
            public const string Pie = "chart/pie";
            ///<summary>Name of donut chart</summary>
            public const string Donut = "chart/donut";
            ///<summary>Name of ring chart</summary>
            public const string Ring = "chart/ring";
            ///<summary>Name of wind rose chart</summary>
            public const string WindRose = "chart/windrose";
            ///<summary>Name of spider web chart</summary>
            public const string SpiderWeb = "chart/spiderweb";
            ///<summary>Name of polar chart</summary>
            public const string Polar = "chart/polar";
            ///<summary>Name of radar chart</summary>
            public const string Radar = "chart/radar";
        }

        public static class Formatting
        {
            ///<summary>Name of image widget</summary>
            public const string Image = "formatting/image";
            /// <summary>Name of panel widget</summary>
            public const string Panel = "formatting/panel";
            /// <summary>Name of label widget</summary>
            public const string Label = "formatting/label";
            /// <summary>Name of title widget</summary>
            public const string Title = "formatting/title";
            /// <summary>Name of subtitle widget</summary>
            public const string Subtitle = "formatting/subtitle";
        }

        /// <summary>
        /// Key indicator widgets; all names start with "kpi/".
        /// </summary>
        public static class KPIS
        {
            ///<summary>Name of number widget</summary>
            public const string Number = "kpi/number";
            ///<summary>Name of round scale widget</summary>
            public const string RoundScale = "kpi/roundscale";
            /// <summary>Name of round color widget</summary>
            public const string RoundColor ="kpi/roundcolor";
            /// <summary>Name of round number widget</summary>
            public const string RoundNumber= "kpi/roundnumber";
        }

        
        /// <summary>
        /// Map names repeat "map" in the kind part, for example "map/scattermap".
        /// </summary>
        public static class Maps
        {
            ///<summary>Name of scatter map widget</summary>
            public const string Scatter = "map/scattermap";
            ///<summary>Name of choropleth map widget</summary>
            public const string Choropleth = "map/choroplethmap";
        }
        
        public static class Selectors
        {
            ///<summary>Name of combobox selector</summary>
            public const string ComboBox = "selector/combobox";
            ///<summary>Name of list box widget</summary>
            public const string ListBox = "selector/listbox";
            ///<summary>Name of text box widget</summary>
            public const string TextBox = "selector/textbox";
            ///<summary>Name of numeric box widget</summary>
            public const string NumericBox = "selector/numericbox";
            ///<summary>Name of calendar widget</summary>
            public const string Calendar = "selector/calendar";
            /// <summary>Name of date picker widget</summary>
            public const string DatePicker= "selector/datepicker";
            ///<summary>Name of range picker widget</summary>
            public const string RangePicker = "selector/rangepicker";
        }

        /// <summary>
        /// Table names, for example "table/pivottable" for a pivot table.
        /// </summary>
        public static class Tables
        {
            ///<summary>Name of pivot table widget</summary>
            public const string Pivot = "table/pivottable";
            /// <summary>Name of grouped table widget</summary>
            public const string GroupedTable = "table/groupedtable";
            /// <summary>Name of table table widget</summary>
            public const string Table = "table/table";
        }
    }
}
