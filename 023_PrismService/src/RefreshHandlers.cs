/*
 * Refreshes one widget or the whole dashboard after validating the request through
 * RequestHandlerToolset, running the refresh inside DetermineAsyncRefreshActive. A widget refresh
 * always reports not dirty, and a dashboard refresh reports the underlying document's IsDirty,
 * read after the refresh has run.
 */
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices;
using ValvaRo;

namespace Prism.Service
{
    [ServiceHandler]
    public class RefreshWidgetHandler : DashboardHandlerBase, IRequestHandler
    {
        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            HandlerResult result;

            if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
            {
                return result;
            }

            // The widget is looked up by its "widgetdid" argument; a failed lookup returns the
            // toolset's abort result unchanged.
            bool asyncRefreshInitated = this.DetermineAsyncRefreshActive(dashboard, () =>
            {
                RefreshExtensions.Refresh(widget, true, true);

            });

            return new HandlerResult(this, null, asyncRefreshInitated, false);
        }
    }

    [ServiceHandler]
    public class RefreshDashboardHandler : DashboardHandlerBase
    {
        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            HandlerResult result;
            if (!RequestHandlerToolset.ValidateDashboard(this, dashboard, out result))
            {
                return result;
            }

            bool asyncRefreshInitated = this.DetermineAsyncRefreshActive(dashboard, () =>
            {
                RefreshExtensions.Refresh(dashboard, true, true);

            });

            return HandlerResult.Valid(this, null, asyncRefreshInitated, dashboard.UnderlyingDocument.IsDirty);
        }
    }
}
