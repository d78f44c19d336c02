/*
 * Handles "DataHierarchy__InsertAfter" with its own HandleRequest, bypassing the base class's
 * flow. It validates the widget ("widgetdid"), then the SetItem field ("field"), then the
 * hierarchy ("target"), and returns the first failing validation result unchanged. It then hands
 * WidgetDataNavigationService.InsertAfter to the async-refresh helper and returns a result with no
 * payload.
 */
using System.Collections.Generic;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service
{
    [ServiceHandler("DataHierarchy__InsertAfter")]
    public class InsertAfterDataItemHandler : WidgetDataHierarchyHandlerBase
    {
        /// <summary>
        /// Returns null; the overridden HandleRequest below never calls it.
        /// </summary>
        protected override HandlerResult HandleRequestCore(IServiceWidget widget, SetItem item, IEnumerable<object> members, string targetItem)
        {
            return null;
        }

        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            HandlerResult result;

            if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
                return result;

            SetItem field;
            // The field must resolve to a SetItem. A panel item of any other type fails validation
            // here.
            if (!RequestHandlerToolset.ValidateWidgetField<SetItem>(this, requestArguments, widget, "field", false, out field, out result))
                return result;
                       
            Hierarchy target;
            if (!RequestHandlerToolset.ValidateWidgetHierarchy(this, requestArguments, widget, "target", out target, out result))
                return result;
                     
            // The helper's return value is passed on as the result's active flag. The insert
            // itself happens inside the delegate.
            var active = RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, () =>
            {
                WidgetDataNavigationService.InsertAfter(field, target, true);
            });

            return new HandlerResult(this, null, active, true);
        }
    }
}
