/*
 * Provides a base for set commands bound to a hierarchy and one of its items, plus a drill-down
 * command built on it. DrillDown holds a linked chain of hierarchy items and makes sure the
 * command's own item heads it. On execution it drills the set item one step per chain node,
 * recursively. The first step uses the given member selection, and each later step drills the item
 * produced by the previous one with no selection. Recursion stops at the chain's last node, at a
 * leaf or at a null item, after which the host's host is refreshed.
 */
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using LanveRel.InformationSharing.Resources;
using Prism.Libraries.QuestionComposition.Data.Sets;
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Environment = Prism.Runtime.AES.Host.Environment;
using Hierarchy = LanveRel.IntelliAppServices.Data.Hierarchy;

namespace LanveRel.InformationSharing.UICommands
{
 	/// <summary>
	/// Hierarchy Command base class
	/// </summary>
    public class HierarchyCommandBase : SetCommandBase
    {
        public HierarchyCommandBase(Environment env, SetItem setItem, Hierarchy h, HierarchyItem hitem, ICommandHierarchyMember host)
            : base(env, setItem, host)
        {
            // Both the hierarchy and the hierarchy item are required; a null one throws before
            // anything is stored.
            PrismNullArgumentException.VerifyNotNull(h, "h");
            PrismNullArgumentException.VerifyNotNull(hitem, "hitem");

            Hierarchy = h;
            HierarchyItem = hitem;
        }

        public Hierarchy Hierarchy
        {
            get;
            private set;
        }

        public HierarchyItem HierarchyItem
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Drill Down command, which is executed to drill items to the specified hierarchy level 
	/// in the specified hierarchy
    /// </summary>
    public class DrillDown : HierarchyCommandBase
    {
		/// <summary>
		///  Static readonly field that returns standard drill down image
		/// </summary>
        public static readonly Uri ItemImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/drillDown_16.png", UriKind.RelativeOrAbsolute);

        private IEnumerable<IMember> _members;

        public DrillDown(Environment env, Hierarchy hierarchy, HierarchyItem hierarchyItem, SetItem setItem, IEnumerable<IMember> members, LinkedList<HierarchyItem> itemsToDrill, ICommandHierarchyMember host)
            : base(env, setItem, hierarchy, hierarchyItem, host)
        {
            // The chain must be non-null; a failure is reported under the parameter name lastItem.
            PrismNullArgumentException.VerifyNotNull(itemsToDrill, "lastItem");

            ExecuteHandler = ExecutionBodyCore;

            _members = members;
            ItemsToDrill = itemsToDrill;

            // The chain is made to start at this command's item, so drilling begins at the current
            // level; the caller's list object is modified in place, because it is stored, not
            // copied.
            if (itemsToDrill.First.Value != HierarchyItem)
            {
                ItemsToDrill.AddFirst(HierarchyItem);
            }

            // Caption and tooltip name the set of the chain's last item, the level the drill ends
            // at.
            Caption = itemsToDrill.Last.Value.Set.Caption;
            Tooltip = string.Format(WpfTooltulItems.DrillToTooltip, itemsToDrill.Last.Value.Set.Caption);
            ImageUri = ItemImageUri;
        }

        public LinkedList<HierarchyItem> ItemsToDrill
        {
            get;
            private set;
        }

        /// <summary>
        /// Each call drills the item once, toward the set of the current node's first child, then
        /// recurses with the resulting item and the next node. For a chain A→B→C, the call at A
        /// drills using A's first child, the call at B drills using B's first child, and the call
        /// at C returns because C is last.
        /// </summary>
        private void DrillItemCore(SetItem item, IEnumerable<IMember> selection, LinkedListNode<HierarchyItem> current)
        {
            if (item == null || current == null)
            {
                return;
            }

            if (current.List.Last == current)
            {
                return;
            }

            if (current.Value.IsLeaf)
            {
                return;
            }


            // Only the first child's set is offered as a drill target, and only the first
            // resulting item is followed further.
            var algebraicExpressionCandidates = Collections.CreateList<Set>(current.Value.Children.First().Set);
            SetItem nextItem = item.DrillDown(selection, algebraicExpressionCandidates, true, false, false).First();

            // The member selection applies only to the first step; deeper steps pass null.
            DrillItemCore(nextItem, null, current.Next);
        }

        private object ExecutionBodyCore(object o)
        {
            var itemsToDrillCount = ItemsToDrill.Count();

            if (HierarchyItem == null)
            {
                throw new InvalidOperationException("Cannot drill down without hierarchy");
            }

            if (ItemsToDrill == null || itemsToDrillCount < 1)
            {
                throw new InvalidOperationException("Cannot drill-to without hierarchy items");
            }

            // Starts at the chain head, which the constructor made this command's own hierarchy
            // item.
            DrillItemCore(SetItem, _members, ItemsToDrill.First);
            
            SetItem.Host.Host.Refresh();

            return null;
        }
    }
}
