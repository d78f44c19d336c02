/*
 * Menu command that drills a set item through several hierarchy levels in one step. It follows a
 * chain of hierarchy items that ends at a target, and the target set's caption labels the command.
 * Construction makes sure the chain starts at the command's own hierarchy item. Execution walks
 * the chain recursively, drilling each result into the first child set of the current level, then
 * refreshes the widget or the host once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.iMenu.Resources;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Tools;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills
{
    public class DrillDownToItem : DrillDownBaseItem
    {
        /// <summary>
        /// The list must be non-empty, since Last() gives the caption and First.Value is read. The
        /// caller's own list is stored and may gain a new first node.
        /// </summary>
        public DrillDownToItem(SetItem item, IEnumerable<IMember> selection, Hierarchy hierarchy, HierarchyItem hierarchyItem, LinkedList<HierarchyItem> itemsToDrill)
            : base(itemsToDrill.Last().Set.Caption, item, selection, hierarchy, hierarchyItem)
        {
            Tooltip = Resources.WidgetDrills.DrillDownTooltip;

            ItemsToDrill = itemsToDrill;

            if (itemsToDrill.First.Value != hierarchyItem)
                ItemsToDrill.AddFirst(HierarchyItem);
        }

        public DrillDownToItem(SetItem item, IEnumerable<IMember> selection, LinkedList<HierarchyItem> itemsToDrill)
            : base(itemsToDrill.Last().Set.Caption, item, selection)
        {
            Tooltip = Resources.WidgetDrills.DrillDownTooltip;

            ItemsToDrill = itemsToDrill;

            if (itemsToDrill.First.Value != HierarchyItem)
                ItemsToDrill.AddFirst(HierarchyItem);
        }

        public LinkedList<HierarchyItem> ItemsToDrill { get; private set; }

        /// <summary>
        /// Example with chain [A, B, C]: Item is drilled into A's first child set, the first result
        /// is drilled into B's first child set, and the walk stops at C, the last node. It also
        /// stops on a null item or node, or on a leaf.
        /// </summary>
        private void Drill(SetItem item, IEnumerable<IMember> selection, LinkedListNode<HierarchyItem> current)
        {
            if (item == null || current == null)
                return;

            if (current.List.Last == current)
                return;

            if (current.Value.IsLeaf)
                return;

            // Only the first child set of the current level is used, wrapped as a single-element
            // list.
            var sets = Prism.Runtime.Base.Tools.Collections.CreateList(current.Value.Children.First().Set);

            // First() throws if the drill yields no items. The member selection applies only to
            // the first level, and later levels receive null.
            var nextitem = item.DrillDown(selection, sets, true, false, false).First();

            Drill(nextitem, null, current.Next);
        }

        protected override void ExecutionBody()
        {
            var count = ItemsToDrill.Count();

            if (HierarchyItem == null)
                throw new InvalidOperationException("Cannot drill down without hierarchy");

            if (ItemsToDrill == null || count < 1)
                throw new InvalidOperationException("Cannot drill-to without hierarchy items");

            // The whole chain is drilled with false as the last flag, so one refresh follows at
            // the end.
            Drill(Item, Selection, ItemsToDrill.First);

            if (WidgetToRefresh != null)
                WidgetToRefresh.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            else
                Item.Host.Host.Refresh();
        }
    }
}
