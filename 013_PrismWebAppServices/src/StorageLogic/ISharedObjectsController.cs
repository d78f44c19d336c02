/*
 * Store contract for tags, folders, dashboards and widgets kept as shared objects. Most calls take
 * the acting user's id first, while IsPublicTag and IsPublicDashboard take only an object id.
 * CreateDashboard places the new dashboard in a folder passed as a shared object model. The psmx
 * XML of an existing dashboard can be set or reset.
 */
using System.Collections.Generic;

using Prism.Web.AppServices.StorageLogic.ORM.Controllers;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface ISharedObjectsController
    {
        ISharedObjectModel CreateTag(string userid, string title, params string[] tags);
        IEnumerable<ISharedObjectModel> GetTags(string userid);
        void DeleteFolder(string userid, string id);
        ISharedObjectModel GetTag(string userid, string id);
        bool CheckTagAccess(string userid, string id);
        bool IsPublicTag(string id);

        IDashboardModel CreateDashboard(string userid, ISharedObjectModel folder, string did, string title, string psmx);
        IDashboardModel ResetDashboardPsmx(string userid, string folderid, string id, string psmx);
        IDashboardModel SetDashboardPsmx(string userid, string folderid, string id, string psmx);
        IDashboardModel GetDashboard(string userid, string dashboardid, bool fetchWidgets);
        void DeleteDashboard(string userid, string id);
        bool IsPublicDashboard(string id);
        bool CheckDashboardAccess(string userid, string id);
        IEnumerable<IWidgetModel> GetWidgets(string dashboardid);

        [System.Obsolete("temporary support for old /dashboardid url along with tab navigation")]
        dynamic dep_GetDashboardSiblings(string id);

        void DeleteWidget(string userid, string id);
        /// <summary>
        /// Listing calls page with offset and count and order results by the sortby value, and
        /// GetSharedObjects also filters by type and title.
        /// </summary>
        IEnumerable<ISharedObjectModel> GetSharedObjectsByTagId(string userid, string tagid, string type, int offset, int count, string sortby);
        IEnumerable<ISharedObjectModel> GetSharedObjects(string userid, int offset, int count, string typefilter, string titlefilter, string sortby);
        IEnumerable<IUserModel> GetShares(string id);

        /// <summary>
        /// Applies a share list given as dynamic entries, along with a protection level and url,
        /// and returns SharedUser records.
        /// </summary>
        IEnumerable<ORMSharedObjectsController.SharedUser> SetShares(string id, string type, string protectionLevel, string url, IEnumerable<dynamic> shares);
    }
}
