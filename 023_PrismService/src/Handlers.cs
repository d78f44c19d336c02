/*
 * Request handlers for a widget's data hierarchy (collapse, expand, drill down, drill up) and for
 * its selection panel (set, clear, select all), plus the HandlerResult type they all return. The
 * hierarchy handlers override HandleRequestCore, which receives the widget, the set item, a member
 * list and an optional target item name. Each one branches on widget.Data.HasPanelHierarchy: with
 * panels it acts on SetItem objects and their host panels directly, and otherwise it goes through
 * WidgetDataNavigationService. The selection handlers first resolve the widget from the
 * "widgetdid" request argument through RequestHandlerToolset.ValidateWidget, then make the change
 * inside DetermineAsyncRefreshActive. A request that does not fit the current state gets an abort
 * result instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.ServiceModel.Web;
using LanveRel.Abacus.UI;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.Data.Parameterization;


namespace Prism.Service
{
    using LanveRel.IntelliAppServices.Parameters;
    using Prism.Service.UDD;

    /// <summary>
    /// Collapses an expanded item; an item that is not expanded is rejected with an abort message
    /// that names its caption.
    /// </summary>
    [ServiceHandler("DataHierarchy__Collapse")]
    public class CollapseHandler : WidgetDataHierarchyHandlerBase
    {
        protected override HandlerResult HandleRequestCore(IServiceWidget widget, SetItem item, IEnumerable<object> members, string targetItem)
        {
            if (!item.IsExpanded)
            {
                return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.InvalidCollapse_ItemIsntExpanded, item.Caption));
            }

            if (widget.Data.HasPanelHierarchy)
            {
                // With panel hierarchies, every expanded set item in the host's descendant panels
                // is collapsed before the item itself, and only the item's own collapse passes
                // true as its first argument.
                foreach (var alreadyopenitem in item.Host.DescendantPanels.SelectMany(p => p.Items).OfType<SetItem>().Where(dpi => dpi.IsExpanded))
                {
                    alreadyopenitem.Collapse(false, true);
                }

                item.Collapse(true, true);
            }
            else
            {
                WidgetDataNavigationService.Collapse(item, targetItem, true);
            }


            // The result always reports an async operation as started and the dashboard as dirty,
            // whichever branch ran.
            return HandlerResult.Valid(this, null, true, true);
        }
    }

    [ServiceHandler]
    public class SetSelectionHandler : DashboardHandlerBase, IRequestHandler
    {
        public const string PropertyName__Selection = "selection";

        /// <summary>
        /// True only when the selection casts to System.Dynamic.obj and its "isAll" entry reads as
        /// true; a failed cast or a missing or false entry gives false.
        /// </summary>
        private bool IsAll(IServiceWidget widget, object selection)
        {
            selection = selection as System.Dynamic.obj;

            if (selection == null)
            {
                return false;
            }

            return ((System.Dynamic.obj)selection).Get<bool?>("isAll") == true;
        }
        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {

            IServiceWidget widget;
            HandlerResult result;
            if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
            {
                return result;
            }


            object selection = null;

            // The return value of TryGetValue is ignored, so a missing key and an explicit null
            // both leave selection null and lead to the clear path.
            requestArguments.TryGetValue(PropertyName__Selection, out selection);
            if (selection == null)
            {
                // A null selection is handed to ClearSelectionHandler, which validates the widget
                // again from the same arguments.
                var handler = new ClearSelectionHandler();
                return handler.HandleRequest(dashboard, requestArguments);
            }

            bool asyncrefresh = this.DetermineAsyncRefreshActive(dashboard, () =>
            {
                bool enableAutoUpdate = widget.Data != null && widget.Data.SelectionPanel != null &&
                        widget.Data.SelectionPanel.IsAutoUpdateEnabled;


                // The value type is checked before IsAll, so a Double or String panel always wraps
                // the raw selection in an IntelliValue, even when it carries an "isAll" entry.
                if (widget.Data.SelectionPanel.ValueType == IntelliValueType.Double ||
                        widget.Data.SelectionPanel.ValueType == IntelliValueType.String)
                {
                    widget.Data.SelectionPanel.SetSelection(SelectionChangedSources.None,
                        new IntelliValue((Prism.Runtime.AES.Host.Environment)widget.GetDashboard().Environment, widget.Data.SelectionPanel.ValueType, selection),
                        true, true, enableAutoUpdate);
                }
                else if (IsAll(widget, selection))
                {
                    widget.Data.SelectionPanel.SelectAll(SelectionChangedSources.None, true, true, enableAutoUpdate);
                }
                else
                {
                    // Other selections are parsed into assignables against the widget's
                    // datasource; unlike RequestHandlerToolset.ValidateUAL, this call has no
                    // catch, so a parse exception leaves the handler.
                    var selectionValue = UalFactory.GetAssignables(selection, new UalContext(widget.Data.Datasource));

                    widget.Data.SelectionPanel.SetSelection(SelectionChangedSources.None, selectionValue, true, true, enableAutoUpdate);
                }
            });

            return new HandlerResult(this, null, asyncrefresh, true);
        }
    }

    /// <summary>
    /// Overrides HandleRequest completely, so none of SetSelectionHandler's selection parsing runs
    /// here.
    /// </summary>
    [ServiceHandler("WidgetSelection_Clear")]
    public class ClearSelectionHandler : SetSelectionHandler, IRequestHandler
    {
        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            HandlerResult result;
            if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
            {
                return result;
            }


            var asyncrefresh = this.DetermineAsyncRefreshActive(dashboard, () =>
            {
                widget.Data.SelectionPanel.ClearSelection(SelectionChangedSources.None, true, true, true);
            });

            return new HandlerResult(this, null, asyncrefresh, true);
        }


    }

    /// <summary>
    /// In the argument position where SetSelectionHandler's select-all path passes the panel's
    /// IsAutoUpdateEnabled, this handler always passes true.
    /// </summary>
    [ServiceHandler("WidgetSelection_SelectAll")]
    public class SelectAllHandler : SetSelectionHandler, IRequestHandler
    {
        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            HandlerResult result;
            if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
            {
                return result;
            }


            var asyncrefresh = this.DetermineAsyncRefreshActive(dashboard, () =>
            {
                widget.Data.SelectionPanel.SelectAll(SelectionChangedSources.None, true, true, true);

            });

            return new HandlerResult(this, null, asyncrefresh, true);
        }


    }

    [ServiceHandler("DataHierarchy__Expand")]
    public class ExpandHandler : WidgetDataHierarchyHandlerBase
    {
        protected override HandlerResult HandleRequestCore(IServiceWidget widget, SetItem item, IEnumerable<object> members, string targetItem)
        {
            if (widget.Data.HasPanelHierarchy)
            {
                // With panel hierarchies, every unexpanded set item in the host's parent panels is
                // first expanded with a null member list; the item then expands through members
                // converted by TEXT2UAL using its own mask format.
                foreach (var alreadyopenitem in item.Host.GetParents().SelectMany(p => p.Items).OfType<SetItem>().Where(dpi => !dpi.IsExpanded))
                {
                    alreadyopenitem.Expand((IEnumerable<IMember>)null, false, false);
                }

                item.ExpandThrough(TEXT2UAL.CreateMembers(item.Dimensionality, members, item.MaskFormatProvider, item.MaskFormatString), true);

            }
            else
            {
                // Without panels, a leaf item is rejected, the target is looked up only for a
                // non-empty name, and the expansion starts at the hierarchy item's first child.
                var hitem = WidgetDataNavigationService.GetHierarchyItem(item);

                if (hitem.IsLeaf)
                {
                    return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.InvalidExpand_ItemIsLeaf, item.Caption));
                }

                HierarchyItem target = null;
                if (!string.IsNullOrEmpty(targetItem))
                {
                    target = hitem.Get(targetItem);
                }

                WidgetDataNavigationService.Expand(item, hitem.Children.First(), members, target, item.MaskFormatProvider, item.MaskFormatString, true);
            }

            return HandlerResult.Valid(this, null, true, true);

        }
    }

    [ServiceHandler("DataHierarchy__DrillDown")]
    public class DrillDownHandler : WidgetDataHierarchyHandlerBase
    {
        /// <summary>
        /// Same lookup as ExpandHandler, but the panel branch drills the item directly and does not
        /// touch the parent panels.
        /// </summary>
        protected override HandlerResult HandleRequestCore(IServiceWidget widget, SetItem item, IEnumerable<object> members, string targetItem)
        {
            if (widget.Data.HasPanelHierarchy)
            {
                item.DrillThrough(TEXT2UAL.CreateMembers(item.Dimensionality, members, item.MaskFormatProvider, item.MaskFormatString), true);
            }
            else
            {
                var hitem = WidgetDataNavigationService.GetHierarchyItem(item);
                if (hitem.IsLeaf)
                {
                    return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.InvalidDrillDown_ItemIsLeaf, item.Caption));
                }

                HierarchyItem target = null;
                if (!string.IsNullOrEmpty(targetItem))
                {
                    target = hitem.Get(targetItem);
                }

                WidgetDataNavigationService.DrillDown(item, hitem.Children.First(), members, target, item.MaskFormatProvider, item.MaskFormatString, true);
            }

            return HandlerResult.Valid(this, null, true, true);

        }
    }

    [ServiceHandler("DataHierarchy__DrillUp")]
    public class DrillUpHandler : WidgetDataHierarchyHandlerBase
    {
        protected override HandlerResult HandleRequestCore(IServiceWidget widget, SetItem item, IEnumerable<object> members, string targetItem)
        {
            if (widget.Data.HasPanelHierarchy)
            {
                SetItem p = null;
                var panelchain = item.Host;
                // Walks up by parent panel name, starting with the host's parent rather than the
                // host itself, and stops at a panel with an empty Parent, at a name missing from
                // widget.Data.Panels, or at the first panel with a drilled set item. For example,
                // if C's parent B has no drilled item and B's parent A does, A's first drilled
                // item is drilled up.
                while (!string.IsNullOrEmpty(panelchain.Parent))
                {
                    panelchain = widget.Data.Panels[panelchain.Parent];
                    if (panelchain == null) break;

                    if (
                        (p =
                                panelchain.Items.OfType<SetItem>().Where(sitem => sitem.IsDrilled).
                                    FirstOrDefault()) != null)
                    {
                        break;
                    }
                }

                // If no drilled ancestor is found, nothing changes, yet the handler still returns
                // a valid, dirty result.
                if (p != null)
                {
                    p.DrillUp(true, true);
                }
            }
            else
            {
                // Without panels, a root item or an item whose parent is not drilled is rejected;
                // the parent is cast to SetItem, and it is the parent that is drilled up.
                if (item.IsRoot)
                {
                    return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.InvalidDrillUp_ItemIsRoot, item.Caption));
                }

                var parent = (SetItem)item.Parent;
                if (!parent.IsDrilled)
                {
                    return HandlerResult.Abort(this, string.Format(HandlersAbortMessages.InvalidDrillUp_ParentIsntDrilled, item.Caption));
                }

                WidgetDataNavigationService.DrillUp(parent, targetItem, true);
            }

            return HandlerResult.Valid(this, null, true, true);

        }
    }


    /// <summary>
    /// Outcome of one handler call: the handler, a payload, whether an async operation started,
    /// whether the dashboard became dirty, and an optional abort message.
    /// </summary>
    public class HandlerResult
    {
        public HandlerResult(IRequestHandler handler, object result, bool isAsyncOperationStarted, bool isdirty)
        {
            this.Handler = handler;
            this.IsAsyncOperationStarted = isAsyncOperationStarted;
            IsDirty = isdirty;

            this.Result = result;
        }



        public IRequestHandler Handler { get; private set; }

        public bool IsDirty { get; private set; }

        public string AbortMessage { get; private set; }
        /// <summary>
        /// Derived from AbortMessage alone, so Abort(handler, "") or Abort(handler, null) reads as
        /// not aborted.
        /// </summary>
        public bool IsOperationAborted
        {
            get
            {
                return !string.IsNullOrEmpty(AbortMessage);
            }
        }

        /// <summary>
        /// The setter is internal, so code in this assembly can change this flag after
        /// construction.
        /// </summary>
        public bool IsAsyncOperationStarted { get; internal set; }

        public object Result { get; private set; }



        public static HandlerResult Valid(IRequestHandler handler, object result, bool isAsyncOperationStarted, bool isdirty)
        {
            return new HandlerResult(handler, result, isAsyncOperationStarted, isdirty);
        }


        /// <summary>
        /// The message is stored both as Result and as AbortMessage, and an aborted result never
        /// reports an async operation or a dirty state.
        /// </summary>
        public static HandlerResult Abort(IRequestHandler handler, string message)
        {
            return new HandlerResult(handler, message, false, false) { AbortMessage = message };
        }

    }

}
