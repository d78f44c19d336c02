/*
 * Reads and writes script text stored as psm_dsb_resource rows under a dashboard, one row per
 * widget_resource_id. The dashboard's own script goes through the same widget methods under the
 * fixed key dashboardExtension. The script methods parse the dashboard id and fetch the dashboard
 * from DashboardRepository. They then check with ORMSharedObjectsController.IsSharedWith that its
 * container is shared with CurrentUser.UserID, not the userid argument, and reload the resource
 * collection before searching it. The template methods return a client resource chosen by the
 * widget's type in the dashboard's psmx XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ValvaRo.Repository;
using ValvaRo;
using System.Data.Objects;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
using Prism.Web.AppServices.Http.Session;
using System.Linq;
// (namespace ValvaRo.MaestroExtensions is declared nowhere and nothing from it is used) using ValvaRo.MaestroExtensions;
using System.Net;
// (namespace Prism.CoreEx is declared nowhere and nothing from it is used) using Prism.CoreEx;
using System.Globalization;

// (namespace Prism.ContentManager.Stores is declared nowhere and nothing from it is used) using Prism.ContentManager.Stores;

namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
  public partial class ORMScriptingController : IScriptingController
    {
    /// <summary>
    /// Key for the dashboard-level script; GetAllDashboardScripts returns it alongside the widget
    /// entries.
    /// </summary>
    public const string dashboardScriptName = "dashboardExtension";

    public string GetDashboardScriptTemplate(string dashboardid)
    {
      return ClientApplication.GetResource("ext/dashboard_template");
    }

    public string GetWidgetScriptTemplate(string dashboardid, string widgetdid) {
      int dashboardId;
      // NumberStyles.Any with the invariant culture accepts padding and group separators, so "
      // 1,000 " parses to 1000; anything unparsable yields 400.
      if (!int.TryParse(dashboardid, NumberStyles.Any, Culture.Invariant, out dashboardId)) { throw new WebProtocolException(HttpStatusCode.BadRequest); }

      psm_dsb dboard = RepositoryBase.DashboardRepository.GetDashboard(dashboardId);
      if (dboard == null) { return null; }

      XElement xmlNes = null;
      Culture.RunInvariant(() => { xmlNes = XElement.Parse(dboard.psmx); });

      // Searches only the direct children of Pages/Sheet/Elements and takes the first whose did
      // attribute equals widgetdid exactly.
      var widget = xmlNes.Element("Pages").Element("Sheet").Element("Elements").Elements().FirstOrDefault(e => e.GetAttString("did").Equals(widgetdid));

      if (widget == null)
        {
        return ClientApplication.GetResource("ext/widget_template");
        }

      // Action-document widgets get the button template; unmatched widgets and all other types
      // fall back to the widget template.
      if (widget.GetAttString("type") == "Prism.Service.ActionDocument")
        {
        return ClientApplication.GetResource("ext/button_template");
        }

      return ClientApplication.GetResource("ext/widget_template");
      }

    public string GetWidgetScript(string userid, string dashboardid, string widgetid)
    {
      int dashboardId;
      if (!int.TryParse(dashboardid, NumberStyles.Any, Culture.Invariant, out dashboardId))
      { throw new WebProtocolException(HttpStatusCode.BadRequest); }

      int userId;
      // Access is checked against the signed-in user, and a non-numeric CurrentUser.UserID gives
      // 401.
      if (!int.TryParse(CurrentUser.UserID, NumberStyles.Any, Culture.Invariant, out userId))
      { throw new WebProtocolException(HttpStatusCode.Unauthorized); }

      psm_dsb dashboard = RepositoryBase.DashboardRepository.GetDashboard(dashboardId);
      if (dashboard == null) { return null; }

      // OverwriteChanges reloads the rows from the store, replacing in-memory values, so the
      // search below sees rows saved by other requests.
      dashboard.psm_dsb_resource.Load(MergeOption.OverwriteChanges);

      if (!ORMSharedObjectsController.IsSharedWith(dashboard.psm_dsb_container, userId))
      { throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized); }

      psm_dsb_resource resource = dashboard.psm_dsb_resource.Where(r => r.widget_resource_id == widgetid).FirstOrDefault();
      if (resource == null) { return null; }
      ((ObjectContext)RepositoryBase.DashboardRepository.ObjectContext).Refresh(RefreshMode.StoreWins, resource);

      // Returns the text after the StoreWins refresh has replaced the entity's values with the
      // database's; a missing row gives null above.
      return resource.resource;
    }

    public string GetDashboardScript(string userid, string dashboardid)
    {
      return GetWidgetScript(userid, dashboardid, dashboardScriptName);
    }

    public void SetWidgetScript(string userid, string dashboardid, string widgetid, string script)
    {
      int dashboardId;
      if (!int.TryParse(dashboardid, NumberStyles.Any, Culture.Invariant, out dashboardId))
      { throw new WebProtocolException(HttpStatusCode.BadRequest); }

      int userId;
      if (!int.TryParse(CurrentUser.UserID, NumberStyles.Any, Culture.Invariant, out userId))
      { throw new WebProtocolException(HttpStatusCode.Unauthorized); }

      psm_dsb dashboard = RepositoryBase.DashboardRepository.GetDashboard(dashboardId);
      if (dashboard == null) { throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard")); }

      if (!ORMSharedObjectsController.IsSharedWith(dashboard.psm_dsb_container, userId))
      { throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized); }

      // The collection is loaded only after the access check passes, so the lookup runs on current
      // rows.
      dashboard.psm_dsb_resource.Load(MergeOption.OverwriteChanges);

      // check an item exists in database for the widget or not
      psm_dsb_resource resource = dashboard.psm_dsb_resource.Where(r => r.widget_resource_id == widgetid).FirstOrDefault();

      // Create a new resource if there is no existed record.
      if(resource == null) {
        // A missing row is created and attached to the dashboard, so the first save for a widget
        // inserts it and later saves update the same row.
        resource = new psm_dsb_resource();
        resource.widget_resource_id = widgetid;
        dashboard.psm_dsb_resource.Add(resource);
        }

      resource.resource = script ;
      RepositoryBase.DashboardRepository.SaveAllObjectChanges();
    }

    public IDictionary<string, string> GetAllDashboardScripts(string userid, string dashboardid)
    {
      int dashboardId;
      if (!int.TryParse(dashboardid, NumberStyles.Any, Culture.Invariant, out dashboardId))
      { throw new WebProtocolException(HttpStatusCode.BadRequest); }

      psm_dsb dashboard = RepositoryBase.DashboardRepository.GetDashboard(dashboardId);
      // An unknown dashboard yields an empty dictionary, not null or 404, and is checked before
      // the user id.
      if (dashboard == null) { return new Dictionary<string, string>(0); }

      int userId;
      if (!int.TryParse(CurrentUser.UserID, NumberStyles.Any, Culture.Invariant, out userId))
      { throw new WebProtocolException(HttpStatusCode.Unauthorized); }

      if (!ORMSharedObjectsController.IsSharedWith(dashboard.psm_dsb_container, userId))
      { throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized); }

      dashboard.psm_dsb_resource.Load(MergeOption.OverwriteChanges);

      Dictionary<string, string> result = new Dictionary<string, string>();

      // Skips rows with no id, ids starting with h| and empty scripts. Rows a, h|b and c with
      // scripts x, y and empty give {a: x}.
      foreach (psm_dsb_resource r in dashboard.psm_dsb_resource.Where(r =>
          !string.IsNullOrEmpty(r.widget_resource_id) &&
          !r.widget_resource_id.StartsWith("h|") &&
          !string.IsNullOrEmpty(r.resource)))
        {

        // Indexer assignment lets a repeated id overwrite the earlier entry instead of throwing.
        result[r.widget_resource_id] = r.resource;
        }

      return result;
    }

    public void SetDashboardScript(string userid, string dashboardid, string script)
    {
      SetWidgetScript(userid, dashboardid, dashboardScriptName, script);
    }
    }
}
