/*
 * Handles the "removeFilter" request by removing slicer filters, given as jaql under "items",
 * either from one widget's BgPanel or from the dashboard sheet's scope. The jaql is resolved
 * against the widget's datasource when "widgetdid" validates, otherwise against the dashboard's
 * single datasource. The removal runs inside the callback given to DetermineAsyncRefreshActive,
 * whose return value is passed into the HandlerResult.
 */
using System.Linq;
using System.Collections.Generic;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Documents;

namespace Prism.Service
{
  [ServiceHandler("removeFilter")]
  public class RemoveFilterHandler : DashboardHandlerBase
  {
    /// <summary>
    /// Removes each slicer's dimension from the sheet's scope container with refresh turned off for
    /// each removal, then refreshes state once at the end if requested; non-slicer assignables are
    /// ignored.
    /// </summary>
    private void RemoveDashboardScope(
      PrismDashboard dashboard,
      IEnumerable<IAssignable> filters,
      bool refresh)
    {
        foreach (var filter in filters.OfType<ISlicer>())
          dashboard.UnderlyingSheet.ScopeContainer.RemoveValueBy(
            filter.Dimensionality, refresh: false);

        if (refresh) RefreshCommand.ExecuteUpdateStateOnly(
          dashboard.UnderlyingSheet, dashboard.Widgets);
    }

    private void RemoveWidgetScope(
      PrismDashboard dashboard,
      IServiceWidget widget,
      IEnumerable<IAssignable> filters,
      bool refresh)
    {
      BgPanel p = widget.Data.Panels.Get<BgPanel>();
      // A widget without a BgPanel has nothing to remove, so the method returns without
      // refreshing.
      if (p == null) return;

      // Used as a set of dimensions, so several filters on the same dimension collapse into one
      // key.
      Dictionary<IDimension, bool> dimmap = new Dictionary<IDimension, bool>();
      foreach (var filter in filters.OfType<ISlicer>())
        dimmap[filter.Dimensionality] = true;

      // Drops every BgPanel item whose dimension is in the set; the widget is refreshed only when
      // something was actually removed and refresh was requested.
      bool anyremoved = p.RemoveAll((dpi) => dimmap.ContainsKey(dpi.Dimensionality));
      if (refresh) if (anyremoved) widget.Refresh(false, true);
    }

    public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
    {
      HandlerResult hr;
      object jaql; IServiceWidget widget; IEnumerable<IAssignable> filters;
      if ((hr = RequestHandlerToolset.ValidateJaql(this, requestArguments, "items", false, out jaql)) != null)
        return hr;

      // get the datasourceelement, first from the widget if it's there
      DataSourceDocument dsd;
      if (RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out hr))
        dsd = widget.Data.Datasource;
      else
      {
        // assuming our logic holds and we really do expect a single as per the documentation of HandlerRequestProperties.Jaql
        DataSourceDocument[] dsds = dashboard.UnderlyingDocument.DataSources;
        // Reached only when the widget does not validate, so a missing widget is not an error by
        // itself; a dashboard with zero or several datasources gives no single one to use, and the
        // request aborts.
        if (dsds.Length != 1) return HandlerResult.Abort(this, HandlersAbortMessages.DatasourceMissing);
        dsd = dsds[0];
      }

      if ((hr = RequestHandlerToolset.ValidateUAL(this, dsd, jaql, "items", out filters)) != null)
        return hr;

      var asyncRefreshActive = RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard,
        () =>
        {
          // A missing "refresh" argument counts as true; only an explicit false skips the refresh.
          bool refresh = !requestArguments.TryGetValue("refresh", out refresh) || refresh;

          if (widget != null)
            RemoveWidgetScope(dashboard, widget, filters, refresh);
          else
            RemoveDashboardScope(dashboard, filters, refresh);
        });

      return new HandlerResult(this, null, asyncRefreshActive, true);
    }
  }
}
