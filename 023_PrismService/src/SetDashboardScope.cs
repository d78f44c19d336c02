/*
 * Handles "setscope" requests. After validating the dashboard, it passes a full dashboard refresh
 * to DetermineAsyncRefreshActive and returns that result together with the document's IsDirty
 * flag. No request arguments other than the dashboard are read.
 */
using LanveRel.IntelliAppServices;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Documents;

namespace Prism.Service
{
    [ServiceHandler("setscope")]
    public class SetDashboardScope : DashboardHandlerBase
    {
        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            HandlerResult hres;
            // When validation fails, the handler result that validation produced is returned as
            // is.
            if (!RequestHandlerToolset.ValidateDashboard(this, dashboard, out hres))
                return hres;

            var asyncRefreshActive = RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, () =>
            {
                dashboard.Refresh(true, true);
            });

            return HandlerResult.Valid(this, null, asyncRefreshActive, dashboard.UnderlyingDocument.IsDirty);
        }
    }
}
