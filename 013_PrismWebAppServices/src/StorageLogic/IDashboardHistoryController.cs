/*
 * Keeps history at two levels: the original dashboard content keyed by dashboard id, and widget
 * content keyed by user, dashboard, widget and widget type. Widget history is read and written one
 * widget type at a time. Deletes remove whole sets, either by a list of widget ids or by
 * dashboard.
 */
using System.Collections.Generic;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface IDashboardHistoryController
    {
        string GetOriginalDashboard(string dashboardid);
        void SetOriginalDashboard(string dashboardid, string content);
        IWidgetModel GetOriginalWidget(string userid, string dashboardid, string widgetdid);
        IEnumerable<string> GetWidgetTypeHistory(string userid, string dashboardid, string widgetdid);
        string GetWidgetHistory(string userid, string dashboardid, string widgetdid, string widgettype);
        void SetWidgetHistory(string userid, string dashboardid, string widgetdid, string widgettype, string content);
        void DeleteWidgetsHistory(string userid, string dashboardid, IEnumerable<string> widgetdids);
        void DeleteDashboardWidgetsHistory(string userid, string dashboardid);
    }
}
