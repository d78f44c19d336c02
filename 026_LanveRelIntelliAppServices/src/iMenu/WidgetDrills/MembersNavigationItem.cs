/*
 * Builds the context-menu entries for drilling and expanding a selected set item. The constructors
 * record the item, the selected members and the hierarchies the item takes part in, and collect
 * the dimensions already shown on the widget's panels. They then call CreateItems, which groups
 * commands under a Drill label and, when expansion is allowed, under an Expansion label. Tools
 * supplies the recursive walkers and the path builder that CreateItems relies on.
 */
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.iMenu.Resources;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills
{
	public class MembersNavigationItem : PrismContextMenuItem
	{
		public IWidget WidgetToRefresh { get; set; }

		protected IEnumerable<IMember> SelectedMembers { get; private set; }

		protected SetItem Item { get; private set; }

		protected IEnumerable<IDimension> WidgetDimensions { get; private set; }

		public bool IsExpandSupported { get; private set; }

		protected IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> ParticipatingHierarchies
		{
			get
			{
				return _participatingHierarchies;
			}
		}

		private IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> _participatingHierarchies;

		public MembersNavigationItem(SetItem item, IEnumerable<IMember> memberSelection, bool isExpandSupported, IWidget widgetToRefresh)
			: base(Resources.WidgetDrills.Navigation)
		{
			PrismNullArgumentException.VerifyNotNull(item, "item");

			Item = item;
			IsExpandSupported = isExpandSupported;
			SelectedMembers = memberSelection;

			// This fills _participatingHierarchies, which CreateItems iterates, so it must run
			// before CreateItems.
			HierarchyManager.GetHierarchyData(item, out _participatingHierarchies);

			// This is a deferred LINQ query over the panels except "BG" and read-only measures
			// panels, so it is re-evaluated on each Intersect and Contains call in CreateItems.
			WidgetDimensions =
				item.Host.Host.Panels.Where<DataPanel>(p => !p.ID.Equals("BG") &&
				!(p is MeasuresPanel && ((MeasuresPanel)p).IsReadonly)).SelectMany(p => p.GetDimensions());

			WidgetToRefresh = widgetToRefresh;

			// This runs last because the child items copy WidgetToRefresh and the other properties
			// at creation.
			CreateItems();
		}

		/// <summary>
		/// WidgetToRefresh is still null when CreateItems runs here, so every child item gets null,
		/// and setting the property later does not reach them.
		/// </summary>
		public MembersNavigationItem(SetItem item, IEnumerable<IMember> memberSelection)
			: base(Resources.WidgetDrills.Navigation)
		{
			PrismNullArgumentException.VerifyNotNull(item, "item");

			Item = item;
			IsExpandSupported = true;
			SelectedMembers = memberSelection;

			HierarchyManager.GetHierarchyData(item, out _participatingHierarchies);

			WidgetDimensions =
				item.Host.Host.Panels.Where<DataPanel>(p => !p.ID.Equals("BG") &&
				!(p is MeasuresPanel && ((MeasuresPanel)p).IsReadonly)).SelectMany(p => p.GetDimensions());

			CreateItems();
		}

		private void CreateItems()
		{
			ExpandItem ei = null;
			DrillDownItem di = null;

			// If every hierarchy is a leaf, this yields the default pair, and the null check below
			// skips the direct Expand and Drill Down entries.
			var dimless = _participatingHierarchies.FirstOrDefault(kvp => !kvp.Value.IsLeaf);
			if (dimless.Key != null && dimless.Value != null)
			{
				var children = dimless.Value.Children.Select(child => child.Dimensionality);
				// Plain Expand and Drill Down are offered only when none of the next level's
				// dimensions is already placed on the widget.
				if (WidgetDimensions.Intersect(children).Count() == 0)
				{
					ei = new ExpandItem(Item, SelectedMembers, dimless.Key, dimless.Value)
					{
						WidgetToRefresh = WidgetToRefresh,
					};
					di = new DrillDownItem(Item, SelectedMembers, dimless.Key, dimless.Value)
					{
						WidgetToRefresh = WidgetToRefresh,
					};
				}
			}

			var expandTo = new PrismContextMenuItem(Resources.WidgetDrills.ExpandTo);
			var drillDownTo = new PrismContextMenuItem(Resources.WidgetDrills.DrillDownTo);

			bool invalidDrill = false;

			ItemsCollection currExpandToItems = null;
			ItemsCollection currDrillDownToItems = null;

			foreach (var kvp in _participatingHierarchies)
			{
				if (kvp.Value.IsLeaf)
					continue;

				// The flag and both collections are reset so that one hierarchy's result does not
				// affect the next.
				invalidDrill = false;
				currExpandToItems = new ItemsCollection();
				currDrillDownToItems = new ItemsCollection();

				// Once a descendant is found whose dimension differs from the root's and is
				// already on the widget, the stop predicate ends the rest of the walk, and entries
				// added before that point are kept.
				Tools.DrillDownHelper(kvp.Value,
					curr =>
					{
						// The root itself is not a target, so only its descendants become entries.
						if (curr == kvp.Value)
							return;

						if (curr.Dimensionality != kvp.Value.Dimensionality &&
							WidgetDimensions.Contains(curr.Dimensionality))
						{
							invalidDrill = true;
							return;
						}

						currExpandToItems.Add(new ExpandToItem(Item, SelectedMembers, kvp.Key, kvp.Value, Tools.GetDrillDownToParents(curr, kvp.Value))
						{
							WidgetToRefresh = WidgetToRefresh
						});
						currDrillDownToItems.Add(new DrillDownToItem(Item, SelectedMembers, kvp.Key, kvp.Value, Tools.GetDrillDownToParents(curr, kvp.Value))
						{
							WidgetToRefresh = WidgetToRefresh
						});
					},
					curr => invalidDrill);

				// Both collections are filled together, so checking one is enough, and the
				// hierarchy name is inserted as the heading at index 0.
				if (!currExpandToItems.IsEmpty)
				{
					currExpandToItems.Insert(0, new PrismLabelItem(kvp.Key.Name));
					currDrillDownToItems.Insert(0, new PrismLabelItem(kvp.Key.Name));

					expandTo.Items.Add(currExpandToItems);
					drillDownTo.Items.Add(currDrillDownToItems);
				}
			}

			// An empty submenu is set to null so that it neither triggers nor fills a group below.
			if (expandTo.Items.IsEmpty)
				expandTo = null;

			if (drillDownTo.Items.IsEmpty)
				drillDownTo = null;

			DrillUpItem du = null;
			CollapseItem dc = null;
			PrismContextMenuItem collapseToParent = null;
			PrismContextMenuItem drillUpTo = null;

			if (Item.IsExpanded)
				dc = new CollapseItem(Item)
				{
					WidgetToRefresh = WidgetToRefresh
				};

			if (CollapseToItem.CanCollapseTo(Item))
			{
				collapseToParent = new PrismContextMenuItem(Resources.WidgetDrills.CollapseToParent);
				collapseToParent.Items.Add(new PrismLabelItem(Resources.WidgetDrills.CollapseToParentLbl));
				collapseToParent.Items.Add(
					CollapseToItem.CreateItems(Item, WidgetToRefresh).Cast<
						PrismContextMenuItem>());
			}

			if (DrillUpItem.CanDrillUp(Item))
			{
				du = new DrillUpItem(Item)
				{
					WidgetToRefresh = WidgetToRefresh
				};
				drillUpTo = new PrismContextMenuItem(Resources.WidgetDrills.DrillUpTo);
				drillUpTo.Items.Add(new PrismLabelItem(Resources.WidgetDrills.DrillUpInHierarchy));
				drillUpTo.Items.Add(
					DrillUpToItem.CreateItems(Item, WidgetToRefresh).Cast<
						PrismContextMenuItem>());
			}

			// The Drill label is added only if at least one drill entry exists.
			if (di != null || du != null || drillDownTo != null || drillUpTo != null)
			{
				Items.Add(new PrismLabelItem(Resources.WidgetDrills.Drill, false));
				Items.Add(di);
				Items.Add(drillDownTo);
				Items.Add(du);
				Items.Add(drillUpTo);
			}

			// When IsExpandSupported is false, the whole expansion group is left out even if its
			// entries were built.
			if (IsExpandSupported)
			{
				if (ei != null || dc != null || expandTo != null || collapseToParent != null)
				{
					Items.Add(new PrismLabelItem(Resources.WidgetDrills.Expansion, false));
					Items.Add(ei);
					Items.Add(dc);
					Items.Add(expandTo);
					Items.Add(collapseToParent);
				}
			}
		}
	}

	public static class Tools
	{
		/// <summary>
		/// Returns the ancestors of leaf within the root's dimension with leaf appended last,
		/// giving the full path; a null root passes a null dimension to GetParents.
		/// </summary>
		public static LinkedList<HierarchyItem> GetDrillDownToParents(this HierarchyItem leaf, HierarchyItem root)
		{
			IDimension dim = null;
			if (root != null)
			{
				dim = root.Dimensionality;
			}

			var list = leaf.GetParents(dim);
			list.AddLast(leaf);
			return list;
		}

		/// <summary>
		/// Applies action to item and then to each ancestor in turn, stopping at a null parent or
		/// at the first item that meets stopCondition.
		/// </summary>
		public static void DrillUpHelper(SetItem item, System.Action<SetItem> action, System.Predicate<SetItem> stopCondition)
		{
			if (item == null)
				return;

			if (stopCondition != null && stopCondition(item))
				return;

			action(item);
			DrillUpHelper((SetItem)item.Parent, action, stopCondition);
		}

		/// <summary>
		/// A pre-order depth-first walk: stopCondition is tested before action, so a node that
		/// meets it is skipped along with its whole subtree.
		/// </summary>
		public static void DrillDownHelper(this HierarchyItem item, System.Action<HierarchyItem> action, System.Predicate<HierarchyItem> stopCondition)
		{
			if (item == null)
				return;

			if (stopCondition != null && stopCondition(item))
				return;

			action(item);

			if (item.IsLeaf)
				return;

			foreach (var child in item.Children)
			{
				DrillDownHelper(child, action, stopCondition);
			}
		}
	}
}
