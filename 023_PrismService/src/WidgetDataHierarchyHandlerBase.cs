/*
 * Runs the shared request flow for data-hierarchy handlers. It validates the widget, then resolves
 * a SetItem from the "source" panel or, failing that, the "field" argument. It normalizes
 * "Members" into a sequence and reads an optional "target" string. It then calls the derived
 * HandleRequestCore inside the async-refresh helper. An aborted core result is returned as is; any
 * other core result is replaced by a new one carrying the helper's active flag.
 */
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices.Data.Panels.Items;

namespace Prism.Service
{
    public abstract class WidgetDataHierarchyHandlerBase : DashboardHandlerBase, IRequestHandler
    {
        public const string PropertyName__Members = "Members";
        
        #region IRequestHandler Members

        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            SetItem field = null;
            HandlerResult result;

            if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
                return result;

            // An empty source, an unknown panel, or a panel with no SetItem leaves field null, and
            // the "field" argument is used instead.
            string source = requestArguments.TryGetValue<string>("source");
            if (!string.IsNullOrEmpty(source))
            {
                var panel = widget.Data.Panels.TryGetValue(source);
                if (panel != null)
                    field = panel.Items.OfType<SetItem>().FirstOrDefault();
            }

            if ((field == null) 
                && (!RequestHandlerToolset.ValidateWidgetField<SetItem>(this, requestArguments, widget, "field", false, out field, out result)))
                        return result;
       
            object tmpMembers = null;
            IEnumerable<object> members = null;

            if ((requestArguments.TryGetValue(PropertyName__Members, out tmpMembers)) && (tmpMembers != null))
            {
                if (tmpMembers is IEnumerable<object>)
                    members = (IEnumerable<object>)tmpMembers;
                else
                    members = new object[] { tmpMembers };
            }
      
            string targetItem;          
            requestArguments.TryGetValue<string>("target", out targetItem);
            
            HandlerResult coreResult = null;
            // coreResult is set through the closure and stays null if the delegate has not run.
            var active = RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, delegate 
            {
                coreResult = HandleRequestCore(widget, field, members, targetItem);
            });

            // A refusal of the item (not expanded, a leaf, a root) reaches the client as the abort.
            if (coreResult != null && coreResult.IsOperationAborted)
                return coreResult;
            return new HandlerResult(this, null, active, true);
        }

        #endregion

        /// <summary>
        /// Derived handlers return an aborted result to reject the request. Null or a non-aborted
        /// result is replaced by the base's result.
        /// </summary>
        protected abstract HandlerResult HandleRequestCore(IServiceWidget widget, SetItem item, IEnumerable<object> members, string targetItem);
    }
}
