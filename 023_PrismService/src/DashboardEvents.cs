using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Host;

namespace Prism.Service
{
    /// <summary>
    /// Contains the extension methods for <see cref="DashboardEventArgs"/> class.
    /// </summary>
    public static class DashboardEvents
    {
        /// <summary>
        /// These names must match what the event source raises; the checks below compare them by
        /// exact, case-sensitive equality.
        /// </summary>
        public const string DashboardRefreshStartedEventName = "Dashboard_RefreshStarted";
        public const string DashboardRefreshEndedEventName = "Dashboard_RefreshEnded";
        public const string WidgetBeginUpdateEventName = "Widget_BeginUpdate";
        public const string WidgetEndUpdateEventName = "Widget_EndUpdate";
        public const string WidgetSelectionChangedEventName = "Widget_SelectionChanged";
        public const string WidgetActionExecutedEventName = "Widget_ActionExecuted";
        public const string Widget_Switched = "Widget_Switched";
        public const string Widget_ItemsAdded = "Widget_ItemsAdded";
        public const string Widget_ItemsRemoved = "Widget_ItemsRemoved";
        public const string Widget_ItemUpdated = "Widget_ItemUpdated";
        public const string Widget_ItemReplaced = "Widget_ItemReplaced";


        /// <summary>
        /// Specifies a value that indicates whether the specified <paramref name="e"/> is a dashboard refresh started event.
        /// </summary>
        /// <param name="e">The <see cref="DashboardEventArgs"/> instance.</param>
        /// <returns>True if it is a dashboard refresh started event.</returns>
        public static bool IsDashboardRefreshStarted(this DashboardEventArgs e)
        {
            // A null argument returns false instead of throwing, so these checks can run on
            // unfiltered event streams.
            return e != null && e.Name == DashboardRefreshStartedEventName;
        }

        /// <summary>
        /// Same null-tolerant name check as above, for the refresh-ended event.
        /// </summary>
        public static bool IsDashboardRefreshEnded(this DashboardEventArgs e)
        {
            return e != null && e.Name == DashboardRefreshEndedEventName;
        }

        /// <summary>
        /// Same null-tolerant name check, for the widget begin-update event.
        /// </summary>
        public static bool IsWidgetBeginUpdate(this DashboardEventArgs e)
        {
            return e != null && e.Name == WidgetBeginUpdateEventName;
        }

        /// <summary>
        /// Same null-tolerant name check, for the widget end-update event.
        /// </summary>
        public static bool IsWidgetEndUpdate(this DashboardEventArgs e)
        {
            return e != null && e.Name == WidgetEndUpdateEventName;
        }
    }
}
