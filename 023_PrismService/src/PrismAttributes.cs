/*
 * Defines the string keys that client and server share when passing request arguments and results,
 * plus the key names used for pivot formatting. PropertyNames holds lowercase argument keys such
 * as panel, target and value. Beside them sit short uppercase keys for context objects such as the
 * dashboard model, the user and the output stream. PivotFormatting names the header, values and
 * subtotal sections.
 */
using System;
using System.Windows.Markup;
using System.Windows;
using SpreadsheetGear;
using Newtonsoft.Json;

namespace Prism.Service
{
    /// <summary>
    /// The property names used to pass the arguments between the client and the server.
    /// </summary>
    public static class PropertyNames
    {
        public const string Panel = "panel";
        public const string Target = "target";

        public const string TargetPanel = "targetPanel";
        public const string TargetIndex = "targetIndex";

        public const string Refresh = "refresh";

        public const string Value = "value";
        public const string Index = "index";

        public const string Jaql = "jaql";
        public const string Item = "item";
        public const string Items = "items";
        public const string Field = "field";

        /// <summary>
        /// The two widget keys differ only by one letter ("widgetid" against "widgetdid"), so a
        /// lookup must use the exact constant, or it reads the other entry or none.
        /// </summary>
        public const string WidgetID = "widgetid";
        public const string WidgetDID = "widgetdid";

        /// <summary>
        /// store the current context dashboard model in a result
        /// </summary>
        public const string DashboardModel = "DM";

        public const string User = "USER";
        public const string UserDashboardModel = "UDM";

        public const string PrismDashboardInstance = "PDI";
        public const string OutputStream = "OTSTR";
    }

    #region Chart/Indicator Appearance Strings

    public static class PivotFormatting
    {
        public const string MeasuresPanelHeader = "measures_xgaziuaz_header";
        public const string Header = "header";
        public const string Values = "values";
        public const string SubtotalMembers = "smembers";
        public const string SubtotalValues = "svalues";
        public const string StaticFormatting = "staticFormatting";
    }

    #endregion
}
