/*
 * Runs the action attached to an action widget and returns its scalar result to the client.
 * HandleRequest first validates the widget named by the "widgetdid" argument. It then aborts if
 * the widget is not an ActionDocument, has no action, or has a disabled action. Otherwise it
 * passes the action's execution to RequestHandlerToolset.DetermineAsyncRefreshActive, whose return
 * value becomes the result's active flag. A failed execution aborts with the result's text. A
 * successful one is wrapped by GenerateActionResult, and that same object is both raised as a
 * dashboard event and returned.
 */
using System;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Parameters;
using System.Dynamic;

namespace Prism.Service
{
    [Prism.Service.ServiceHandler]
    public class ExecuteActionHandler : DashboardHandlerBase, IRequestHandler
    {
        /// <summary>
        /// Builds the response object. It stays empty when there is no result. Otherwise the key
        /// "actionResult" holds null, the raw value for Bool, Int32, Double and String, or a
        /// message naming the type for Object and Array. Any value type outside these cases leaves
        /// the object empty.
        /// </summary>
        private obj GenerateActionResult(ActionResult nativeResult)
        {
            obj actionResult = new obj();

            if ((nativeResult == null) || (nativeResult.Result == null))
                return actionResult;

            switch (nativeResult.Result.ValueType)
            {
                case IntelliValueType.Null:
                    actionResult["actionResult"] = null;
                    break;

                case IntelliValueType.Bool:
                case IntelliValueType.Int32:
                case IntelliValueType.Double:
                case IntelliValueType.String:
                    actionResult["actionResult"] = nativeResult.Result.Value;
                    break;

                case IntelliValueType.Object:
                case IntelliValueType.Array:
                    actionResult["actionResult"] = string.Format("unsupported result type, '{0}'.", nativeResult.Result.ValueType);
                    break;
            }

            return actionResult;
        }

        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            HandlerResult result;

            // The handler returns early when validation fails or the widget is not an
            // ActionDocument, which has no action to run.
            if ((!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
                || (widget as ActionDocument == null))
                return result ?? HandlerResult.Abort(this, string.Format(HandlersAbortMessages.InvalidActionExecute_NullAction, widget.Title));
            
            ActionDocument widgetOfActionType = (ActionDocument)widget;
            if (widgetOfActionType.Action == null)
                return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.InvalidActionExecute_NullAction, widget.Title));

            if (!widgetOfActionType.Action.Enabled)
                return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.InvalidActionExecute_DisabledAction, widgetOfActionType.Action.Caption));

            ActionResult nativeResult = null;

            // The delegate fills nativeResult through the closure, so the checks below see a value
            // only once the delegate has run.
            var active = RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, delegate
            {
                nativeResult = ((ActionDocument)widget).Action.Execute();
            });

            // A null nativeResult skips this abort and yields an empty response object.
            if ((nativeResult != null) && (!nativeResult.SuccessfullyExecuted))
                return HandlerResult.Abort(this, nativeResult.Result.ValueAsString);

            obj response = GenerateActionResult(nativeResult);
            // The event carries the widget's DID and the same response instance that is returned
            // below.
            widget.GetDashboard().RaiseDashboardEvent(new WidgetActionExecutedEventArgs(widget.DID, null, response));
            
            return HandlerResult.Valid(this, response, active, true);
        }
    }
}
