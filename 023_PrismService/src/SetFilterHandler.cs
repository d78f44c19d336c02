/*
 * Handles "filter" requests. It validates the JAQL under "items" and picks the data source, either
 * from the named widget or the dashboard's only data source. It then turns the items into
 * assignable filters against that source and applies them to the widget or to the whole dashboard.
 * Widget filters go into the widget's "filters" or "BG" panel. Dashboard filters become slicer
 * sets merged into the sheet's scope container. The applying step runs inside the callback passed
 * to DetermineAsyncRefreshActive, and both scope methods are virtual so ResetFilterHandler can
 * clear before applying.
 */
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Service
{
    [ServiceHandler("filter")]
    public class SetFilterHandler : DashboardHandlerBase
    {
        protected virtual void SetDashboardScope(
            PrismDashboard dashboard, IEnumerable<IAssignable> filters, bool refresh)
        {
            var sc = new SetCollection();
            // Only filters that are slicers become sets; other assignables are dropped at
            // dashboard level, whereas the widget path adds every filter.
            foreach (ISlicer slicer in filters.OfType<ISlicer>())
            {
                sc.Add(new Set(slicer));
            }

            // The widgets are refreshed only when a refresh was requested and Update reports a
            // change, so an unchanged scope triggers no refresh.
            var changed = dashboard.UnderlyingSheet.ScopeContainer.Update(
                null, sc, LanveRel.IntelliAppServices.Data.JoinBehavior.Advanced, true);

            if (refresh)
            {
                if (changed)
                {
                    RefreshCommand.ExecuteUpdateStateOnly(
                        dashboard.UnderlyingSheet, dashboard.Widgets);
                }
            }

        }

        protected virtual void SetWidgetScope(PrismDashboard dashboard, IServiceWidget widget,
            IEnumerable<IAssignable> filters, bool refresh)
        {
            DataPanel dp = widget.Data.Panels.TryGetValue("filters");
            if (dp == null)
                dp = widget.Data.Panels.TryGetValue("BG");
            if (dp == null)
                return;

            // Every filter goes through AddOrReplaceByDimensionality. Unlike the dashboard path,
            // the widget is refreshed whenever refresh is requested, with no change check.
            foreach (var f in filters)
            {
                dp.AddOrReplaceByDimensionality(f);
            }

            if (refresh)
            {
                widget.Refresh(false, true);
            }
        }

        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            IEnumerable<IAssignable> filters;
            HandlerResult hres;

            object jaql;
            // A non-null result means validation failed, and it is returned directly without
            // touching the dashboard.
            if ((hres = RequestHandlerToolset.ValidateJaql(this, requestArguments, "items", false, out jaql)) != null)
                return hres;

            DataSourceDocument dsDocuemnt;
            // If no valid widget is named, the request falls back to the dashboard, which must
            // have exactly one data source. Zero or several sources abort with DatasourceMissing.
            if (RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out hres))
                dsDocuemnt = widget.Data.Datasource;
            else
            {
                var dss = dashboard.UnderlyingDocument.DataSources;
                if (dss.Length != 1)
                    return HandlerResult.Abort(this, HandlersAbortMessages.DatasourceMissing);
                dsDocuemnt = dss[0];
            }

            // Filters are resolved against the chosen data source, so a widget request uses that
            // widget's own source.
            if ((hres = RequestHandlerToolset.ValidateUAL(this, dsDocuemnt, jaql,"items", out filters)) != null)
                return hres;

            var asyncRefreshActive = RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, () =>
            {
                bool refresh;
                // A missing "refresh" argument means true; a value that is present is used as
                // given.
                refresh = !requestArguments.TryGetValue<bool>("refresh", out refresh) ? true : refresh;
                if (widget != null)
                {
                    this.SetWidgetScope(dashboard, widget, filters, refresh);
                }
                else
                {
                    this.SetDashboardScope(dashboard, filters, refresh);
                }

            });
            // Unlike the setscope handler, the last argument here is always true rather than the
            // document's IsDirty value.
            return new HandlerResult(this, null, asyncRefreshActive, true);
        }


    }
}
