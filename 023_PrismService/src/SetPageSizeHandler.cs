/*
 * Handles "Widget__SetPageSize". It validates the widget and reads a page size of at least 1 from
 * "value". It aborts with NoChange when the size already matches PagedResultRowCount. Otherwise it
 * sets the new row count and refreshes inside the async-refresh helper.
 */
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices;

namespace Prism.Service
{
    [ServiceHandler("Widget__SetPageSize")]
    public class SetPageSizeHandler : DashboardHandlerBase, IRequestHandler
    {
        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            HandlerResult result;
            if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
                return result;

            long pageSize;
            // A missing value, zero, or a negative size aborts here.
            if (!requestArguments.TryGetValue<long>("value", out pageSize) || pageSize < 1)
                return HandlerResult.Abort(this, HandlersAbortMessages.InvalidPageSize);

            if (widget.Data.QueryBuilder.PagedResultRowCount == pageSize)
                return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.NoChange, "value"));

            var refreshactive = RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, delegate
            {
                // Only the row count changes; PagedResultRowOffset keeps its earlier value.
                widget.Data.QueryBuilder.PagedResultRowCount = (int)pageSize;
                widget.Refresh(true, true);
            });

            return new HandlerResult(this, null, refreshactive, true);
        }
    }
}
