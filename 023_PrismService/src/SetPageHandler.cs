/*
 * Handles "Widget__SetPage". It validates the widget, reads a non-negative page index from
 * "value", and aborts with NoChange when that index equals the current PagedResultPageIndex.
 * Otherwise it sets the row offset from the index and page size and refreshes inside the
 * async-refresh helper.
 */
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices;

namespace Prism.Service
{
    [ServiceHandler("Widget__SetPage")]
    public class SetPageHandler : DashboardHandlerBase, IRequestHandler
    {
        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            HandlerResult result;
            if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
                return result;

            long pageIndex;
            // A missing or negative index aborts with the InvalidPageSize message, the same one
            // SetPageSizeHandler uses.
            if (!requestArguments.TryGetValue<long>("value", out pageIndex) || pageIndex < 0)
                return HandlerResult.Abort(this, HandlersAbortMessages.InvalidPageSize);

            if (widget.Data.QueryBuilder.PagedResultPageIndex == pageIndex)
                return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.NoChange, "value"));

            var refreshactive = RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, delegate
            {
                // Offset equals index times rows per page. For example, page 3 with 25 rows per
                // page starts at row 75.
                widget.Data.QueryBuilder.PagedResultRowOffset = (int)pageIndex * widget.Data.QueryBuilder.PagedResultRowCount;
                widget.Refresh(true, false);
            });

            return new HandlerResult(this, null, refreshactive, true);
        }
    }
}
