/*
 * Handles "DataItem__SetAggregation", which turns one primitive aggregation on or off for a
 * SetItem field. The aggregation type comes from the "Type" argument. The target state comes from
 * "State" or, failing that, from toggling. Adding happens only when no aggregation of that type
 * exists, and removal drops every match. A refresh is requested only when the collection actually
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data.Panels.Items;


using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Service
{
    [ServiceHandler("DataItem__SetAggregation")]
    public class SetAggregationHandler : DashboardHandlerBase, IRequestHandler
    {
        #region Consts
 
        public const string States_Hide = "hide";
        public const string States_Show = "show";
        public const string States_Toggle = "toggle";

        public const string PropertyName__State = "State";
        public const string PropertyName__Type = "Type";
        #endregion

        #region IRequestHandler Members

        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            SetItem field;
            HandlerResult result;

            if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
                return result;

            if (!RequestHandlerToolset.ValidateWidgetField<SetItem>(this, requestArguments, widget, "field", false, out field, out result))
                return result;

            string typeStr;
            // Both branches of the fallback below overwrite this initial value.
            AggregationTypes aggregationType = AggregationTypes.Count;
            // The parse ignores case, so "count" gives Count. A missing or unparseable Type falls
            // back to the field's first aggregation type, or to Count when the field has none.
            if (!requestArguments.TryGetValue<string>(PropertyName__Type, out typeStr) || !Enum.TryParse<AggregationTypes>(typeStr, true, out aggregationType))
            {
                if (field.HasAggregations)
                    aggregationType = field.Aggregations.First().PrimitiveType;
                else
                    aggregationType = AggregationTypes.Count;
            }

            bool? newState = null;

            bool anychanged = false;

            string stateStr;
            // Only "show" and "hide" (any case) set a state. A missing, null or other value leaves
            // newState null, which means toggle.
            if (requestArguments.TryGetValue<string>(PropertyName__State, out stateStr))
            {
                if ((stateStr != null))
                {
                    if (stateStr.Equals(States_Show, StringComparison.OrdinalIgnoreCase))
                        newState = true;
                    else if (stateStr.Equals(States_Hide, StringComparison.OrdinalIgnoreCase))
                        newState = false;
                }
            }

            if (newState == null)
                newState = field.Aggregations.Where(a => (a.PrimitiveType == aggregationType)).FirstOrDefault() == null;

            if (newState.Value)
            {
                // The assignment inside the condition records whether an add happened. "show" for
                // a type already present changes nothing and leaves anychanged false.
                if (anychanged = (field.Aggregations.Where(a => (a.PrimitiveType == aggregationType)).FirstOrDefault() == null))
                    field.Aggregations.Add(AggregationBase.CreatePrimitive(aggregationType));
            }
            else
            {
                // ToArray snapshots the matches first; removing while the deferred Where query is
                // still enumerating would modify the collection under it.
                var toBeRemoved = field.Aggregations.Where(a => (a.PrimitiveType == aggregationType)).ToArray();

                foreach (var it in toBeRemoved)
                    field.Aggregations.Remove(it);

                anychanged = (toBeRemoved.Length > 0);
            }

            // The && short-circuits, so when nothing changed the helper is not called, no refresh
            // happens, and active is false.
            var active = anychanged && RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, delegate
            {
                widget.Refresh(true, false);
            });

            return new HandlerResult(this, null, active, true);
        }

        #endregion
    }
}
