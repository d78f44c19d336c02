/*
 * Per-user dashboard state, with most calls scoped by user and dashboard id. It covers a user's
 * psmx XML, widget layout, and widget attributes passed as obj. Deletion works at three scopes:
 * one user's dashboard, everything for a user, or a dashboard id alone.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface IUserDashboardController
    {
        void SetPsmx(string userid, string dashboardid, string xml);
        IDashboardModel GetDashboard(string userid, string dashboardid, bool fetchWidgets);
        void SetUserWidgetLayout(string userid, string dashboardid, string widgetid, string widgetdid, obj layout);
        void SetWidgetAtts(string userid, string dashboardid, string widgetid, obj properties);
        void ResetWidgetAtt(string userid, string dashboardid, string widgetid, string attName, obj attValue);
        obj GetWidgetAtts(string userid, string dashboardid, string widgetid, obj propertyNames);
        IEnumerable<IWidgetModel> GetWidgets(string userid, string tagid);
        void DeleteUserDashboard(string userid, string dashboardid);
        void DeleteByUser(string userid);
        void DeleteAll(string dashboardid);
    }
}
