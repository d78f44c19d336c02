/*
 * Stores custom scripts for dashboards and widgets. Reads and writes take a user id, but templates
 * are fetched by dashboard and widget ids alone. Deletions work per widget, for a listed set, for
 * every widget not in a list, or for a whole dashboard. GetAllDashboardScripts returns string
 * pairs in a dictionary.
 */
using System.Collections.Generic;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface IScriptingController
    {
        string GetWidgetScript(string userid, string dashboardid, string widgetdid);
        string GetWidgetScriptTemplate(string dashboardid, string widgetdid);
        void DeleteWidgetScript(string dashboardid, string widgetdid);
        void DeleteWidgetScripts(string dashboardid, IEnumerable<string> widgetids);
        void DeleteWidgetScriptsNotIn(string dashboardid, IEnumerable<string> widgetids);
        void SetWidgetScript(string userid, string dashboardid, string widgetdid, string script);

        string GetDashboardScriptTemplate(string dashboardid);
        string GetDashboardScript(string userid, string dashboardid);
        void SetDashboardScript(string userid, string dashboardid, string script);

        IDictionary<string, string> GetAllDashboardScripts(string userid, string dashboardid);
        void DeleteAllDashboardScripts(string dashboardid);
    }
}
