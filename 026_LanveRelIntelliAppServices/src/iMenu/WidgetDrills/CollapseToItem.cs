/*
 * Offers one menu entry per expanded ancestor of a set item, and each entry collapses that
 * ancestor. CreateItems starts at the item's parent and hands each ancestor reached by
 * Tools.DrillUpHelper to a new entry; the predicate it passes tests for a collapsed ancestor.
 * Running an entry collapses the chosen ancestor, then refreshes either the widget through its
 * context command or the widget data's host.
 */
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using System;
using System.Collections.Generic;
using Resources =
        LanveRel.IntelliAppServices.iMenu.Resources.WidgetDrills;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills {
    public class CollapseToItem : SetBaseItem {

        /// <summary>
        /// Chains to the two-argument constructor, so its validation runs before WidgetToRefresh is
        /// set.
        /// </summary>
        public CollapseToItem(SetItem item, SetItem lastToCollapse, IWidget widgetToRefresh)
            : this(item, lastToCollapse) {

            WidgetToRefresh = widgetToRefresh;
        }

        public CollapseToItem(SetItem item, SetItem lastToCollapse) 
            : base(lastToCollapse.Caption, item) {

            PrismNullArgumentException.VerifyNotNull(lastToCollapse, "lastToCollapse");

            // Only an expanded ancestor can be a collapse target; any other throws
            // InvalidOperationException with its caption.
            if (lastToCollapse.IsExpanded == false)
                throw new InvalidOperationException(lastToCollapse.Caption + " must be expanded.");

            this.LastToCollapse = lastToCollapse;
            this.Tooltip = string.Format(Resources.WidgetDrills.CollapseToParent, lastToCollapse.Caption);
        }

        public SetItem LastToCollapse { get; private set; }

        /// <summary>Determines whether <paramref name="item"/> can be collapsed to.</summary>
        public static bool CanCollapseTo(SetItem item) {
            // A root item yields false, as does an item whose parent is collapsed, so CreateItems
            // returns an empty list in both cases.
            return item != null
                && !item.IsRoot
                && ((SetItem)item.Parent).IsExpanded;
        }

        public static IEnumerable<CollapseToItem> CreateItems(SetItem item) {
            return CreateItems(item, null);
        }

        public static IEnumerable<CollapseToItem> CreateItems(SetItem item, IWidget widgetToRefresh) {

            // Returns an empty list rather than null, so callers can enumerate the result
            // directly.
            if(CanCollapseTo(item) == false)
                return new List<CollapseToItem>(0);

            var parent = (SetItem)item.Parent;
            var result = new List<CollapseToItem>();

            Tools.DrillUpHelper(parent,
                (curr) => { result.Add(new CollapseToItem(item, curr, widgetToRefresh)); },
                (curr) => curr.IsExpanded == false);

            return result;
        }

        /// <summary>
        /// The ancestor chosen at construction is collapsed, not Item itself.
        /// </summary>
        protected override void ExecutionBody() {
            LastToCollapse.Collapse(false, true);

            if (WidgetToRefresh != null) {
                var cmd = WidgetToRefresh.CreateContextCommand("IntelliApp_RefreshElement");
                cmd.Execute();
            } else {
                this.Item.Host.Host.Refresh();
            }
        }
    }
}
