/*
 * Adapts the generic request-handler interface for dashboard handlers. The explicit implementation
 * takes the PrismDashboard stored under "PDI" in the request arguments and forwards it, with the
 * full bag, to the abstract HandleRequest.
 */
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service
{
    public abstract class DashboardHandlerBase : IRequestHandler
    {
        HandlerResult IRequestHandler.HandleRequest(PropertyBag requestArguments)
        {
            return this.HandleRequest(requestArguments.GetValue<PrismDashboard>("PDI"), requestArguments);
        }

        public abstract HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments);
    }
}
