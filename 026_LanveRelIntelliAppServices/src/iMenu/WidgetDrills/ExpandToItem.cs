/*
 * Menu command that expands a set item through several hierarchy levels in one step. It follows a
 * chain of hierarchy items whose last entry names the command. Construction puts the command's
 * hierarchy item at the front of the chain if it is missing. Execution recursively expands each
 * result by the first child set of the current level, then refreshes the widget or the host once.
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
    public class ExpandToItem : DrillDownBaseItem
    {
        /// <summary>
        /// Last() and First.Value require a non-empty list. The caller's list is kept by reference
        /// and may gain a first node here.
        /// </summary>
        public ExpandToItem(SetItem item, IEnumerable<IMember> selection, Hierarchy hierarchy, HierarchyItem hierarchyItem, LinkedList<HierarchyItem> itemsToDrill)
            : base(itemsToDrill.Last().Set.Caption, item, selection, hierarchy, hierarchyItem)
        {
            Tooltip = Resources.WidgetDrills.DrillDownTooltip;

            ItemsToDrill = itemsToDrill;

            if (itemsToDrill.First.Value != hierarchyItem)
                ItemsToDrill.AddFirst(HierarchyItem);
        }

        public ExpandToItem(SetItem item, IEnumerable<IMember> selection, LinkedList<HierarchyItem> itemsToDrill)
            : base(itemsToDrill.Last().Set.Caption, item, selection)
        {
            Tooltip = Resources.WidgetDrills.DrillDownTooltip;

            ItemsToDrill = itemsToDrill;

            if (itemsToDrill.First.Value != HierarchyItem)
                ItemsToDrill.AddFirst(HierarchyItem);
        }

        public LinkedList<HierarchyItem> ItemsToDrill { get; private set; }

        /// <summary>
        /// Example with chain [A, B, C]: Item is expanded by A's first child set, the first result
        /// is expanded by B's first child set, and the walk stops at C. A null item or node, or a
        /// leaf, also ends it.
        /// </summary>
        private void Expand(SetItem item, IEnumerable<IMember> selection, LinkedListNode<HierarchyItem> current)
        {
            if (item == null || current == null)
                return;

            if (current.List.Last == current)
                return;

            if (current.Value.IsLeaf)
                return;

            var sets = Prism.Runtime.Base.Tools.Collections.CreateList(current.Value.Children.First().Set);

            // FirstOrDefault gives null when the expansion yields nothing, so the next call
            // returns at once and the chain ends without an exception. Levels after the first
            // receive a null selection.
            var nextitem = item.Expand(selection, sets, true, false, false).FirstOrDefault();

            Expand(nextitem, null, current.Next);
        }

        protected override void ExecutionBody()
        {
            var count = ItemsToDrill.Count();

            if (HierarchyItem == null)
                throw new InvalidOperationException("Cannot drill down without hierarchy");

            if (ItemsToDrill == null || count < 1)
                throw new InvalidOperationException("Cannot drill-to without hierarchy items");

            // All levels are expanded with false as the last flag, so one refresh follows at the
            // end.
            Expand(Item, Selection, ItemsToDrill.First);

            if (WidgetToRefresh != null)
                WidgetToRefresh.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            else
                Item.Host.Host.Refresh();
        }
    }
}
