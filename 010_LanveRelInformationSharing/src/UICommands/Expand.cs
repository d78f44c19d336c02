/*
 * Command that expands a set item through a chain of hierarchy levels. The constructor makes sure
 * the chain starts at the command's own hierarchy item, and it takes the caption and tooltip from
 * the last item's set. On execution it walks the chain recursively, expanding each level once, and
 * then refreshes the host.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSharing.Resources;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Environment = Prism.Runtime.AES.Host.Environment;
using Hierarchy = LanveRel.IntelliAppServices.Data.Hierarchy;

#endregion

namespace LanveRel.InformationSharing.UICommands
{
	public class Expand : HierarchyCommandBase
	{
		#region Attributes

		public static readonly Uri ItemImageUri = new Uri(@"/LanveRel.InformationSharing;component/Resources/images/expand_16.png", UriKind.RelativeOrAbsolute);

		private IEnumerable<IMember> _members;

		#endregion

		#region Properties

		/// <summary>
		/// Levels to drill through. After construction, the first node is HierarchyItem. It is the
		/// caller's list object, so AddFirst changes that list too.
		/// </summary>
		public LinkedList<HierarchyItem> ItemsToDrill { get; private set; }

		#endregion

		#region Constructors

		public Expand(Environment env, Hierarchy hierarchy, HierarchyItem hierarchyItem, SetItem setItem, IEnumerable<IMember> members, LinkedList<HierarchyItem> itemsToDrill, ICommandHierarchyMember host)
			: base(env, setItem, hierarchy, hierarchyItem, host)
		{
			PrismNullArgumentException.VerifyNotNull(itemsToDrill, "lastItem");
			ExecuteHandler = ExecutionBodyCore;
			_members = members;
			ItemsToDrill = itemsToDrill;
			// For example, if the passed list is [Month, Day] and HierarchyItem is Year, the list
			// becomes [Year, Month, Day], and the caption is Day's set caption.
			if (ItemsToDrill.First.Value != HierarchyItem)
			{
				ItemsToDrill.AddFirst(HierarchyItem);
			}

			Caption = itemsToDrill.Last.Value.Set.Caption;
			Tooltip = string.Format(WpfTooltulItems.ExpandToTooltip, itemsToDrill.Last.Value.Set.Caption);
			ImageUri = ItemImageUri;
		}

		#endregion

		/// <summary>
		/// Stops on a null item, on the last node of the chain, or on a leaf level. Each step
		/// expands item into the set of the current level's first child and keeps only the first
		/// new item. It then continues with the next node, passing the selection only on the first
		/// call.
		/// </summary>
		private void ExpandItemCore(SetItem item, IEnumerable<IMember> selection, LinkedListNode<HierarchyItem> current)
		{
			if ((item == null) || (current == null))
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
			var expansionSets = Collections.CreateList(current.Value.Children.First().Set);
			var newChild = item.Expand(selection, expansionSets, true, false, false).FirstOrDefault();
			ExpandItemCore(newChild, null, current.Next);
		}

		private object ExecutionBodyCore(object o)
		{
			int numOfItems = ItemsToDrill.Count();
			if (HierarchyItem == null)
			{
				throw new InvalidOperationException("Cannot drill down without hierarchy");
			}

			if ((ItemsToDrill == null) || numOfItems < 1)
			{
				throw new InvalidOperationException("Cannot drill-to without hierarchy items");
			}

			// Starts from the command's own set item and members at the head of the chain.
			ExpandItemCore(SetItem, _members, ItemsToDrill.First);
			SetItem.Host.Host.Refresh();

			return null;
		}
	}
}
