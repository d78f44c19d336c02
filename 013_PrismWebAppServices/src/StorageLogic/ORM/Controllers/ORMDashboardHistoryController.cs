using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.ServiceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Service;
using ValvaRo;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
// (namespace Prism.Localization is declared nowhere and nothing from it is used) using Prism.Localization;

namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    /// <summary>
    /// Handles widget and dashboard history management
    /// </summary>
    public class ORMDashboardHistoryController : IDashboardHistoryController
    {
        private static string GetOriginalDashboardItemID(string dashboardid)
        {
            return "h|d|" + dashboardid + "|original";
        }
        private static string GetHistoryItemID(string userid, string widgetid, string widgettype)
        {
            if (string.IsNullOrEmpty(userid) && string.IsNullOrEmpty(widgettype))
            {
                return "h|" + widgetid;
            }
            if (string.IsNullOrEmpty(userid))
            {
                return "h|" + widgetid + "|" + widgettype;
            }
            return "h|" + widgetid + "|" + widgettype + "|" + userid;
        }
        private static string GetWidgetType(string itemid)
        {
            var parts = itemid.Split('|');
            if (parts.Length == 3 || parts.Length == 4)
            {
                return parts[2];
            }
            return null;
        }
        internal static string GetWidgetDID(string widgetid)
        {
            int iwidgetid;
            if (!int.TryParse(widgetid, NumberStyles.Any, System.Culture.Invariant, out iwidgetid))
                return null;
            var widget = RepositoryBase<MaestroObjectContextManager>.WidgetInstanceRepository.FindByID(iwidgetid);
            if (widget == null)
                return null;
            return widget.key;
        }

        private static void AddOrUpdate(psm_dsb dboard, string key, string value, bool save)
        {
            var res = dboard.psm_dsb_resource.Where(r => r.widget_resource_id == key).FirstOrDefault();
            if (res == null)
            {
                res = new psm_dsb_resource();
                res.widget_resource_id = key;
                dboard.psm_dsb_resource.Add(res);
            }
            res.resource = value;
            if (save)
                RepositoryBase<MaestroObjectContextManager>.DashboardRepository.SaveAllObjectChanges();
        }

        private static IEnumerable<psm_dsb_resource> Get(psm_dsb dboard, string widgetid)
        {
            return Get(dboard, null, widgetid);
        }

        private static IEnumerable<psm_dsb_resource> Get(psm_dsb dboard, string userid, string widgetid)
        {
            string key = GetHistoryItemID(userid, widgetid, null);
            return dboard.psm_dsb_resource.Where(r => r.widget_resource_id.StartsWith(key));
        }
        
        #region IDashboardHistoryController Members
        /// <summary>
        /// Loads the widget with the originally submitted content
        /// </summary>
        /// <param name="userid">
        /// Optional, the id of the user for whom to return the original content.
        /// If not specified, the default widget model stored for the dashboard is returned.
        /// </param>
        /// <param name="dashboardid">The id of the dashboard to which the widget belongs</param>
        /// <param name="widgetid">The id of the widget to retrieve</param>
        /// <returns>The original widget model</returns>
        /// <exception cref="WebProtocolException">Thrown if the dashboard id is not a valid number.</exception>
        public IWidgetModel GetOriginalWidget(string userid, string dashboardid, string widgetid)
        {
            int idashboardid;
            if (!int.TryParse(dashboardid, NumberStyles.Any, System.Culture.Invariant, out idashboardid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);
            var dboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.GetDashboard(idashboardid);
            if (dboard == null)
                return null;
            var dashboard = GetOriginalDashboard(dashboardid);
            if (dashboard == null)
                return null;

            IWidgetModel result = null;
            using (var odashboard = DashboardManager.GetDashboard(Guid.NewGuid().ToString(), dashboard, userid, false, true, false))
            {
                var widget = odashboard.GetWidget(GetWidgetDID(widgetid));
                if (widget == null)
                    return null;
                result = new ORMWidgetModel().UpdateFrom(widget);
            }
            return result;
        }

        /// <summary>
        /// Gets the original content of dashboards
        /// </summary>
        /// <param name="dashboardid">The dashboard id of the dashboard->content to retrieve</param>
        /// <seealso cref="SetOriginalDashboard(string, string)"/>
        public string GetOriginalDashboard(string dashboardid)
        {
            int idashboardid;
            if (!int.TryParse(dashboardid, NumberStyles.Any, System.Culture.Invariant, out idashboardid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);
            var dboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.GetDashboard(idashboardid);
            if (dboard == null)
                return null;
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard);
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard.psm_dsb_resource);
            dboard.psm_dsb_resource.Load(System.Data.Objects.MergeOption.OverwriteChanges);
            string key = GetOriginalDashboardItemID(dashboardid);
            var resource = dboard.psm_dsb_resource.Where(r => r.widget_resource_id == key).FirstOrDefault();
            if (resource == null)
                return null;
            return resource.resource;
        }

        /// <summary>
        /// Sets the original content of dashboards
        /// </summary>
        /// <param name="dashboardid">The dashboard id of the dashboard->content to save</param>
        /// <param name="content">The content of the dashboard to save</param>
        /// <seealso cref="GetOriginalDashboard(string)"/>
        public void SetOriginalDashboard(string dashboardid, string content)
        {
            int idashboardid;
            if (!int.TryParse(dashboardid, NumberStyles.Any, System.Culture.Invariant, out idashboardid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);
            var dboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.GetDashboard(idashboardid);
            if (dboard == null)
                return;

            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard);
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard.psm_dsb_resource);
            dboard.psm_dsb_resource.Load(System.Data.Objects.MergeOption.OverwriteChanges);
            string key = GetOriginalDashboardItemID(dashboardid);
            var resource = dboard.psm_dsb_resource.Where(r => r.widget_resource_id == key).FirstOrDefault();
            if (string.IsNullOrEmpty(content))
            {
                if (resource != null)
                    RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.DeleteObject(resource);
            }
            else
            {
                if (resource == null)
                {
                    resource = new psm_dsb_resource();
                    resource.widget_resource_id = key;
                    dboard.psm_dsb_resource.Add(resource);
                }
                resource.resource = content;
            }
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.SaveAllObjectChanges();
        }

        /// <summary>
        /// Gets list of widget types for which history has been stored
        /// </summary>
        /// <param name="userid">The id of the user for which to load widget history</param>
        /// <param name="dashboardid">The id of the dashboard on which the widget appears</param>
        /// <param name="widgetid">The id of the widget for which to load type history</param>
        /// <returns>A list of widget types</returns>
        public IEnumerable<string> GetWidgetTypeHistory(string userid, string dashboardid, string widgetid)
        {
            int idashboardid;
            if (!int.TryParse(dashboardid, NumberStyles.Any, System.Culture.Invariant, out idashboardid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);
            int iuserid;
            if (!int.TryParse(userid, NumberStyles.Any, System.Culture.Invariant, out iuserid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized);
            var dboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.GetDashboard(idashboardid);
            if (dboard == null)
                return null;
            if (!ORMSharedObjectsController.IsSharedWith(dboard.psm_dsb_container, iuserid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);

            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard);
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard.psm_dsb_resource);
            dboard.psm_dsb_resource.Load(System.Data.Objects.MergeOption.OverwriteChanges);
            string prefix = "h|" + GetWidgetDID(widgetid) + "|";
            IEnumerable<string> items = dboard.psm_dsb_resource
                .Where(r => r.widget_resource_id.StartsWith(prefix))
                .Select(r => r.widget_resource_id)
                .Select(rkey => new { key = rkey, type = GetWidgetType(rkey) })
                .Where(a => !string.IsNullOrEmpty(a.type)).Select(a => a.type);
            return items.Distinct().ToArray();
        }

        /// <summary>
        /// Gets the history of the specified widget
        /// </summary>
        /// <param name="userid">The id of the user for which to load widget history</param>
        /// <param name="dashboardid">The id of the dashboard on which the widget appears</param>
        /// <param name="widgetid">The id of the widget to load history</param>
        /// <param name="widgettype">The type of the widget to load history</param>
        /// <returns>History content</returns>
        /// <seealso cref="SetWidgetHistory(string, string, string, string, string)"/>
        /// <exception cref="WebProtocolException">Thrown if the widget type is null or empty, or the dashboard or user id is invalid.</exception>
        public string GetWidgetHistory(string userid, string dashboardid, string widgetid, string widgettype)
        {
            if (string.IsNullOrEmpty(widgettype))
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "widgettype"));

            int idashboardid;
            if (!int.TryParse(dashboardid, NumberStyles.Any, System.Culture.Invariant, out idashboardid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);
            int iuserid;
            if (!int.TryParse(userid, NumberStyles.Any, System.Culture.Invariant, out iuserid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized);
            var dboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.GetDashboard(idashboardid);
            if (dboard == null)
                return null;
            if (!ORMSharedObjectsController.IsSharedWith(dboard.psm_dsb_container, iuserid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);

            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard);
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard.psm_dsb_resource);
            dboard.psm_dsb_resource.Load(System.Data.Objects.MergeOption.OverwriteChanges);
            var widgetDID = GetWidgetDID(widgetid);
            string itemid = GetHistoryItemID(userid, widgetDID, widgettype);
            var resource = dboard.psm_dsb_resource.Where(r => r.widget_resource_id == itemid).FirstOrDefault();
            if (resource == null)
            {
                // Attempt to get general widget history if one does not exist
                // for the specified user
                itemid = GetHistoryItemID(null, widgetDID, widgettype);
                resource = dboard.psm_dsb_resource.Where(r => r.widget_resource_id == itemid).FirstOrDefault();
            }
            if (resource == null)
                return null;
            return resource.resource;
        }

        /// <summary>
        /// Sets the history of a widget
        /// </summary>
        /// <param name="userid">The id of the user for which to save widget history</param>
        /// <param name="dashboardid">The id of the dashboard on which the widget appears</param>
        /// <param name="widgetid">The id of the widget for which to save history</param>
        /// <param name="widgettype">The type of the widget for which to save history</param>
        /// <param name="content">The history content to save</param>
        /// <seealso cref="GetWidgetHistory(string, string, string, string)"/>
        /// <exception cref="WebProtocolException">Thrown if the widget type is null or empty, the dashboard or user id is invalid, or the dashboard is not found.</exception>
        public void SetWidgetHistory(string userid, string dashboardid, string widgetid, string widgettype, string content)
        {
            if (string.IsNullOrEmpty(widgettype))
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "widgettype"));

            int idashboardid;
            if (!int.TryParse(dashboardid, NumberStyles.Any, System.Culture.Invariant, out idashboardid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);
            int iuserid;
            if (!int.TryParse(userid, NumberStyles.Any, System.Culture.Invariant, out iuserid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized);
            var dboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.GetDashboard(idashboardid);
            if (dboard == null)
                throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));
            if (!ORMSharedObjectsController.IsSharedWith(dboard.psm_dsb_container, iuserid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);

            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard);
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard.psm_dsb_resource);
            dboard.psm_dsb_resource.Load(System.Data.Objects.MergeOption.OverwriteChanges);
            string widgetDID = GetWidgetDID(widgetid);
            AddOrUpdate(dboard, GetHistoryItemID(userid, widgetDID, widgettype), content, false);
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.SaveAllObjectChanges();
        }

        /// <summary>
        /// Deletes widgets history for the specified dashboard
        /// </summary>
        /// <param name="userid">The id of the user requesting the deletion.</param>
        /// <param name="dashboardid">The id of the dashboard for which to delete widget history.</param>
        /// <param name="widgetdids">The ids of the widgets for which to delete history.</param>
        public void DeleteWidgetsHistory(string userid, string dashboardid, IEnumerable<string> widgetdids)
        {
            int idashboardid;
            if (!int.TryParse(dashboardid, NumberStyles.Any, System.Culture.Invariant, out idashboardid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);
            int iuserid;
            if (!int.TryParse(userid, NumberStyles.Any, System.Culture.Invariant, out iuserid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized);
            var dboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.GetDashboard(idashboardid);
            if (dboard == null)
                throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));
            if (!ORMSharedObjectsController.IsSharedWith(dboard.psm_dsb_container, iuserid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);

            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard);
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard.psm_dsb_resource);
            dboard.psm_dsb_resource.Load(System.Data.Objects.MergeOption.OverwriteChanges);
            List<string> prefixes = new List<string>(widgetdids.Select(w => "h|" + w));
            var objects = new List<object>(dboard.psm_dsb_resource.Where(r =>
                prefixes.Any(w => r.widget_resource_id.StartsWith(w))));
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.DeleteAll(objects);
        }

        /// <summary>
        /// Deletes widget history for the specified dashboard 
        /// </summary>
        /// <param name="userid">The id of the user requesting the deletion.</param>
        /// <param name="dashboardid">The id of the dashboard for which to delete widget history.</param>
        public void DeleteDashboardWidgetsHistory(string userid, string dashboardid)
        {
            int idashboardid;
            if (!int.TryParse(dashboardid, NumberStyles.Any, System.Culture.Invariant, out idashboardid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);
            int iuserid;
            if (!int.TryParse(userid, NumberStyles.Any, System.Culture.Invariant, out iuserid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized);
            var dboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.GetDashboard(idashboardid);
            if (dboard == null)
                throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));
            if (!ORMSharedObjectsController.IsSharedWith(dboard.psm_dsb_container, iuserid))
                throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);

            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard);
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dboard.psm_dsb_resource);
            dboard.psm_dsb_resource.Load(System.Data.Objects.MergeOption.OverwriteChanges);

            var objects = dboard.psm_dsb_resource.Where(r => r.widget_resource_id.StartsWith("h|") && !r.widget_resource_id.StartsWith("h|d|")).ToArray();
            
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.DeleteAll(objects);

        }



        #endregion
    }
}
