/*
 * Shared helpers for request handlers. Handlers call them as extensions on IRequestHandler, and
 * each check turns bad input into an abort HandlerResult instead of throwing. The bool validators
 * return true on success and give the abort through an out parameter, while the ValidateUAL and
 * ValidateJaql overloads return null on success. The UAL overloads chain: the widget overload
 * takes the widget's datasource, the datasource overload runs ValidateJaql, and only if that
 * passes does it parse the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Service
{
    public static class RequestHandlerToolset
    {
        /// <summary>
        /// Runs the body on the calling thread before returning and always returns false, so
        /// handlers always report that no async refresh started; an exception from the body
        /// propagates to the caller.
        /// </summary>
        public static bool DetermineAsyncRefreshActive(PrismDashboard dashboard, Action body)
        {
            body();

            return false;
        }

        /// <summary>
        /// Extension form that lets handlers write this.DetermineAsyncRefreshActive(...).
        /// </summary>
        public static bool DetermineAsyncRefreshActive(this IRequestHandler handler, PrismDashboard dashboard, System.Action body)
        {
            return DetermineAsyncRefreshActive(dashboard, body);
        }


        public static HandlerResult ValidateUAL(this IRequestHandler handler, Prism.Runtime.Base.ObjectModel.PropertyBag bag, IServiceWidget widget, string valuePropertyName, bool acceptsnull, out IEnumerable<IAssignable> assignables)
        {

            return ValidateUAL(handler, bag, widget.Data.Datasource, valuePropertyName, acceptsnull, out assignables);
        }

        /// <summary>
        /// Returns the first abort hit; assignables stays null whenever the jaql check fails.
        /// </summary>
        public static HandlerResult ValidateUAL(this IRequestHandler handler, Prism.Runtime.Base.ObjectModel.PropertyBag bag, LanveRel.InformationSourceManager.Documents.DataSourceDocument dsdoc, string valuePropertyName, bool acceptsnull, out IEnumerable<IAssignable> assignables)
        {
            assignables = null;
            object jaql = null;

            HandlerResult validateJaql = ValidateJaql(handler, bag, valuePropertyName, acceptsnull, out jaql);
            if (null != validateJaql)
            {
                return validateJaql;
            }

            return ValidateUAL(handler, dsdoc, jaql, valuePropertyName, out assignables);

        }
        /// <summary>
        /// A parse exception is logged and turned into an ErrorDeserializing abort that carries the
        /// property name and the exception message.
        /// </summary>
        public static HandlerResult ValidateUAL(this IRequestHandler handler, LanveRel.InformationSourceManager.Documents.DataSourceDocument dsdoc, object jaql, string valuePropertyName, out IEnumerable<IAssignable> assignables)
        {
            assignables = null;
            try
            {
                assignables = UalFactory.GetAssignables(jaql, new UalContext(dsdoc));
            }
            catch (Exception ex)
            {
                Prism.Runtime.Base.Tools.Logger.Instance.AppendException(ex, "ValidateUAL");
                return HandlerResult.Abort(handler, string.Format(HandlersAbortMessages.ErrorDeserializing, valuePropertyName, ex.Message));
            }

            return null;
        }


        /// <summary>
        /// A missing key always aborts. When acceptsnull is false, a null value or any null element
        /// of an IEnumerable&lt;object&gt; also aborts: [1, null] is rejected. A string is not an
        /// IEnumerable&lt;object&gt;, so its characters are not checked.
        /// </summary>
        public static HandlerResult ValidateJaql(this IRequestHandler handler, Prism.Runtime.Base.ObjectModel.PropertyBag bag, string valuePropertyName, bool acceptsnull, out object jaql)
        {
            jaql = null;
            if (!bag.TryGetValue(valuePropertyName, out jaql))
            {
                return HandlerResult.Abort(handler, string.Format(HandlersAbortMessages.MissingProperty, valuePropertyName));
            }

            if (!acceptsnull)
            {
                if (jaql == null || (jaql is IEnumerable<object> && ((IEnumerable<object>)jaql).Any(o => o == null)))
                {
                    return HandlerResult.Abort(handler, string.Format(HandlersAbortMessages.NullPropertyValue, valuePropertyName));
                }
            }

            return null;
        }
        public static bool ValidateDashboard(this IRequestHandler handler, PrismDashboard dboard, out HandlerResult result)
        {
            result = null;
            if (dboard == null)
            {
                result = HandlerResult.Abort(handler, HandlersAbortMessages.NullDashboard);
            }

            return result == null;
        }
        /// <summary>
        /// The dashboard is checked first, and its abort result is kept. A missing widget key and a
        /// widget name that does not resolve give different messages.
        /// </summary>
        public static bool ValidateWidget(this IRequestHandler handler,
                Prism.Runtime.Base.ObjectModel.PropertyBag bag, PrismDashboard dboard, string widgetPropertyName,
                out IServiceWidget widget, out HandlerResult result)
        {
            result = null;
            widget = null;

            if (ValidateDashboard(handler, dboard, out result))
            {
                string widgetName;
                if (!bag.TryGetValue<string>(widgetPropertyName, out widgetName))
                {
                    result = HandlerResult.Abort(handler, HandlersAbortMessages.NullWidgetKey);
                    
                }
                else
                {
                    widget = dboard.GetWidget(widgetName);
                    if (widget == null)
                    {
                        result = HandlerResult.Abort(handler, string.Format(HandlersAbortMessages.NullWidget, widgetName));
                    }
                }
            }

            return result == null;
        }


        /// <summary>
        /// The panel is looked up through Panels.TryGetValue, and a null return is treated as not
        /// found.
        /// </summary>
        internal static bool ValidateWidgetPanel(this IRequestHandler handler,
            Prism.Runtime.Base.ObjectModel.PropertyBag bag, IServiceWidget widget, string panelPropertyName,
             out  DataPanel panel, out HandlerResult result)
        {
            result = null;
            panel = null;
            string panelName;
            if (!bag.TryGetValue<string>(panelPropertyName, out panelName))
            {
                result = HandlerResult.Abort(handler, HandlersAbortMessages.NullPanelName);
            }
            else
            {
                panel = widget.Data.Panels.TryGetValue(panelName);
                if (panel == null)
                {
                    result = HandlerResult.Abort(handler, string.Format(HandlersAbortMessages.NullPanel, panelName));
                }
            }

            return result == null;
        }
        /// <summary>
        /// Background items are searched only when allowBackgroundItem is true, measure set items
        /// are always excluded, and the first item whose caption matches ignoring case wins, so
        /// "region" finds "Region". The cast through object is what lets the generic item be tested
        /// as a SetItem.
        /// </summary>
        internal static bool ValidateWidgetField<TItemType>(this IRequestHandler handler,
            Prism.Runtime.Base.ObjectModel.PropertyBag bag, IServiceWidget widget, string fieldPropertyName, bool allowBackgroundItem,
             out TItemType field, out HandlerResult result) where TItemType : DataPanelItem
        {
            result = null;
            field = null;
            string fieldName;
            if (!bag.TryGetValue<string>(fieldPropertyName, out fieldName))
            {
                result = HandlerResult.Abort(handler, HandlersAbortMessages.NullFieldName);
            }
            else
            {
                var ritems = widget.Data.Panels.EnumerateNonBackgroundItems();
                if (allowBackgroundItem)
                {
                    ritems = widget.Data.Panels.EnumerateAll();

                }

                var fields = ritems.OfType<TItemType>().
                    Where(dpi => !(dpi is SetItem) || !((SetItem)(object)dpi).IsMeasures);

                field = fields.FirstOrDefault(
                    dpi =>
                      dpi.Caption.Equals(fieldName, StringComparison.OrdinalIgnoreCase));

                if (field == null)
                {
                    result = HandlerResult.Abort(handler, string.Format(HandlersAbortMessages.NullField, fieldName));
                }
            }

            return result == null;
        }
        /// <summary>
        /// Returns the first hierarchy in AllAvailableHierarchies whose name matches ignoring case.
        /// </summary>
        internal static bool ValidateWidgetHierarchy(this IRequestHandler handler,
            Prism.Runtime.Base.ObjectModel.PropertyBag bag, IServiceWidget widget, string hierarchyPropertyName,
            out Hierarchy h, out HandlerResult result)
        {
            result = null;
            h = null;
            string hierarchyName;
            if (!bag.TryGetValue<string>(hierarchyPropertyName, out hierarchyName))
            {
                result = HandlerResult.Abort(handler, HandlersAbortMessages.NullHierarchyName);
            }
            else
            {
                var hierarchies = widget.Data.HierarchyManager.AllAvailableHierarchies;
                h = hierarchies.FirstOrDefault(hh => hh.Name.Equals(hierarchyName, StringComparison.OrdinalIgnoreCase));
                if (h == null)
                {
                    result = HandlerResult.Abort(handler, string.Format(HandlersAbortMessages.NullHierarchy, hierarchyName));
                }
            }

            return result == null;
        }


    }

}
