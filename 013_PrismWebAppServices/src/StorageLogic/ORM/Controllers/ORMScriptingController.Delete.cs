/*
 * Removes a dashboard's widget script rows. Each public method turns its widget ids into a
 * predicate and hands it to DeleteScripts. DeleteScripts parses the dashboard id, reloads the
 * dashboard's resource rows, filters them and deletes the matches in one call on the repository's
 * object context.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects;
using System.Globalization;
using System.Linq;
using System.Net;
using ValvaRo;
using ValvaRo.Repository;

namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
  // Delete side of IScriptingController for the ORM store: scripts are the dashboard's psm_dsb_resource
  // rows keyed by widget id (the dashboard script under dashboardScriptName); "h|" rows are history and stay.
  public partial class ORMScriptingController
    {
    public void DeleteWidgetScript(string dashboardid, string widgetdid)
    {
      DeleteScripts(dashboardid, id => id == widgetdid);
    }

    public void DeleteWidgetScripts(string dashboardid, IEnumerable<string> widgetids)
    {
      var ids = new HashSet<string>(widgetids);
      DeleteScripts(dashboardid, id => ids.Contains(id));
    }

    public void DeleteWidgetScriptsNotIn(string dashboardid, IEnumerable<string> widgetids)
    {
      var ids = new HashSet<string>(widgetids);
      // Besides the listed widgets, the dashboard script is also kept; with an empty list every
      // other non-history script row is deleted.
      DeleteScripts(dashboardid, id => id != dashboardScriptName && !ids.Contains(id));
    }

    public void DeleteAllDashboardScripts(string dashboardid)
    {
      DeleteScripts(dashboardid, id => true);
    }

    static void DeleteScripts(string dashboardid, System.Func<string, bool> match)
    {
      int dashboardId;
      // A non-numeric id answers 400, whereas a numeric id that matches no dashboard returns
      // quietly below.
      if (!int.TryParse(dashboardid, NumberStyles.Any, Culture.Invariant, out dashboardId))
      { throw new WebProtocolException(HttpStatusCode.BadRequest); }

      psm_dsb dashboard = RepositoryBase.DashboardRepository.GetDashboard(dashboardId);
      if (dashboard == null) { return; }

      // OverwriteChanges refreshes the loaded collection from the store, so the filter works on
      // current rows rather than cached ones.
      dashboard.psm_dsb_resource.Load(MergeOption.OverwriteChanges);
      var rows = dashboard.psm_dsb_resource.Where(r => !string.IsNullOrEmpty(r.widget_resource_id) && !r.widget_resource_id.StartsWith("h|") && match(r.widget_resource_id)).ToList();
      if (rows.Count > 0) { ((ObjectContext)RepositoryBase.DashboardRepository.ObjectContext).DeleteAll(rows); }
    }
    }
}
