/*
 * Builds the navigation context menu for the set items selected in a widget. Drill, expansion and
 * field commands are grouped under label items. The constructor first gathers the dimensions
 * already on the widget's data panels, then picks the single-selection or multi-selection builder.
 * For a single item the menu gets drill-up, expand, expand-to, collapse, insert, replace and hide
 * entries, each added only when it applies. For several items the menu gets only a hide entry. The
 * created commands receive WidgetToRefresh so they can refresh that widget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Menus;
using Resources = LanveRel.IntelliAppServices.iMenu.Resources;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills
{
    public class FieldsNavigationItem : PrismContextMenuItem
    {
        /// <summary>
        /// GetHierarchyData fills this field only in the single-selection path. For a
        /// multi-selection menu it stays null.
        /// </summary>
        private IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> _participatingHierarchies;

        public PrismContextMenuItem ReplaceItem { get; private set; }
        public PrismContextMenuItem InsertAfterItem { get; private set; }
        public PrismContextMenuItem InsertBeforeItem { get; private set; }
        /// <summary>
        /// The builders set these public items only in the single-selection path, and only when
        /// they apply. The multi-selection hide entry lives in a local variable instead, so
        /// HideItem stays null there.
        /// </summary>
        public HideSets         HideItem         { get; private set; }
        public IWidget WidgetToRefresh { get; set; }

        protected IEnumerable<SetItem>                    Selection     { get; private set; }
        protected Dictionary<IDimension, IDimension>      WidgetDimensionsMap { get; private set; }
        protected IEnumerable<IDimension>                 WidgetDimensions    { get; private set; }

        protected IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> ParticipatingHierarchies
        {
            get { return _participatingHierarchies; }
        }

        public FieldsNavigationItem(IEnumerable<SetItem> selection) : this(selection, null) { }

        public FieldsNavigationItem(IEnumerable<SetItem> selection, IWidget widgetToRefresh)
            : base(Resources.WidgetDrills.Navigation)
        {
            // The selection must be non-null and must have a non-null first element, because the
            // code below reads selection.First().Host.
            PrismNullArgumentException.VerifyNotNull(selection,         "item");
            PrismNullArgumentException.VerifyNotNull(selection.FirstOrDefault(), "item.Count");

            Selection     = selection;
            WidgetToRefresh = widgetToRefresh;
            //for axies of widget
            WidgetDimensions = selection.First().Host.Host.Panels.Where<DataPanel>(p =>
                {
                    // The panel with ID "BG" is skipped, and so are measures panels marked
                    // read-only. Their dimensions do not count as being on the widget.
                    return !p.ID.Equals("BG") && (!(p is MeasuresPanel) || !((MeasuresPanel)p).IsReadonly);
                }).SelectMany(p => p.GetDimensions());
            // WidgetDimensions is a deferred query, so each later Contains or Intersect enumerates
            // the panels again. This identity map is built once and serves ContainsKey lookups.
            // ToDictionary throws if two panels yield the same dimension.
            WidgetDimensionsMap = WidgetDimensions.ToDictionary(d => d, d => d);

            if (selection.Count() == 1)CreateSingleSelectionItems();
            else                     CreateMultiSelectionItems();
        }

        private void CreateSingleSelectionItems()
        {
            var             item               = Selection.First();
            DrillUpItem     drillUpItem        = null;
            PrismContextMenuItem     drillUpToItem      = null;

            if(DrillUpItem.CanDrillUp(item))
            {
                drillUpItem        = new DrillUpItem(item);
                drillUpItem.WidgetToRefresh = WidgetToRefresh;

                drillUpToItem      = new PrismContextMenuItem(Resources.WidgetDrills.DrillUpTo);
                drillUpToItem.Items.Add(new PrismLabelItem(Resources.WidgetDrills.DrillUpInHierarchy));
                drillUpToItem.Items.Add(DrillUpToItem.CreateItems(item, WidgetToRefresh).Cast<PrismContextMenuItem>());
            }

            // Both items are created together, so this condition holds exactly when the item can
            // drill up.
            if(drillUpToItem != null || drillUpItem != null)
            {
                Items.Add(new PrismLabelItem(Resources.WidgetDrills.Drill, false));
                Items.Add(drillUpItem);
                Items.Add(drillUpToItem);
            }

            ExpandItem             expandItem         = null;

            HierarchyManager.GetHierarchyData(item, out _participatingHierarchies);
            // If every participating hierarchy item is a leaf, FirstOrDefault returns a default
            // pair with a null Key and a null Value, and the check below catches it.
            var         nonLeafHierarchy   = _participatingHierarchies.FirstOrDefault(kvp => !kvp.Value.IsLeaf);

            if(nonLeafHierarchy.Key != null && nonLeafHierarchy.Value != null)
            {
                var set = nonLeafHierarchy.Value.Children.Select(child => child.Dimensionality);
                // The plain expand entry is offered only when none of the children's
                // dimensionalities is already on the widget. A single overlap suppresses it.
                if(WidgetDimensions.Intersect(set).Count() == 0)
                {
                    expandItem = new ExpandItem(item, null, nonLeafHierarchy.Key, nonLeafHierarchy.Value);
                    expandItem.WidgetToRefresh = WidgetToRefresh;
                }
            }

            var expandToItem       = new PrismContextMenuItem(Resources.WidgetDrills.ExpandTo);
            ItemsCollection currExpandToItems = null;
    
            foreach (var kvp in _participatingHierarchies)
            {
                if (!kvp.Value.IsLeaf)
                {
                    var invalidDrill = false;
                    currExpandToItems = new ItemsCollection();
                    
                    // The visitor skips the starting hierarchy item itself. For a descendant whose
                    // dimensionality differs from the start's but is already on the widget, it
                    // sets invalidDrill and adds nothing. The second callback hands that flag back
                    // to the helper.
                    Tools.DrillDownHelper(kvp.Value, (curr) =>
                        {
                            if (curr == kvp.Value) return;
                            
                            invalidDrill = curr.Dimensionality != kvp.Value.Dimensionality &&
                                           WidgetDimensions.Contains(curr.Dimensionality);

                            if (invalidDrill) return;

                            // Each entry carries the chain that Tools.GetDrillDownToParents builds
                            // from the visited item back to the starting item.
                            currExpandToItems.Add(new ExpandToItem(item, null, kvp.Key, kvp.Value, Tools.GetDrillDownToParents(curr, kvp.Value)){WidgetToRefresh = WidgetToRefresh});
                        },
                        (curr) =>
                            {
                                return invalidDrill;
                            });

                    // A hierarchy with no valid target contributes nothing. Otherwise its group is
                    // inserted headed by the hierarchy name.
                    if (!currExpandToItems.IsEmpty)
                    {
                        currExpandToItems.Insert(0, new PrismLabelItem(kvp.Key.Name));
                        expandToItem.Items.Add(currExpandToItems);
                    }
                }
            }

            // The submenu is dropped when no hierarchy contributed, so no empty submenu is added.
            if(expandToItem.Items.IsEmpty) expandToItem = null;
            CollapseItem           collapseItem       = null;

            if(item.IsExpanded)
            {
                collapseItem       = new CollapseItem(item);
                collapseItem.WidgetToRefresh = WidgetToRefresh;
            }

            PrismContextMenuItem   collapseToParentItem = null;

            if(CollapseToItem.CanCollapseTo(item))
            {
                collapseToParentItem = new PrismContextMenuItem(Resources.WidgetDrills.CollapseToParent);
                collapseToParentItem.Items.Add(new PrismLabelItem(Resources.WidgetDrills.CollapseToParentLbl));
                collapseToParentItem.Items.Add(CollapseToItem.CreateItems(item, WidgetToRefresh).Cast<PrismContextMenuItem>());
            }

            // Items.Add receives null for any entry that was not created. The Expansion label is
            // added only when at least one entry exists.
            if(expandItem != null || collapseItem != null || expandToItem != null || collapseToParentItem != null)
            {
                Items.Add(new PrismLabelItem(Resources.WidgetDrills.Expansion, false));
                Items.Add(expandItem);
                Items.Add(collapseItem);
                Items.Add(expandToItem);
                Items.Add(collapseToParentItem);
            }

            // Fields navigations...
            var hierarchies  = item.Host.Host.HierarchyManager.AllAvailableHierarchies.Where(h => !h.IsEmpty && !WidgetDimensionsMap.ContainsKey(h.Dimensionality));
            

            // The candidates are non-empty hierarchies whose dimensionality is not on the widget.
            // Count() runs the query here, and the foreach below runs it again.
            if(hierarchies.Count() > 0)
            {
                // This is the position of the item's root within its host. Insert-after uses the
                // next index and insert-before uses this one: a root at index 2 gives 3 and 2.
                var          itemIndex          = item.Host.IndexOf(item.Root);

                InsertAfterItem                 = new PrismContextMenuItem(Resources.WidgetDrills.InsertAfter);
                InsertBeforeItem                = new PrismContextMenuItem(Resources.WidgetDrills.InsertBefore);

                foreach (var h in hierarchies)
                {
                    InsertAfterItem.Items.Add(new InsertSet(item.Host,     itemIndex + 1, h.Root.Set){WidgetToRefresh = WidgetToRefresh});
                    InsertBeforeItem.Items.Add(new InsertSet(item.Host,     itemIndex,     h.Root.Set){WidgetToRefresh = WidgetToRefresh});
                }
            }

            // Replace candidates also exclude the item's own dimensionality, on top of the insert
            // filters.
            hierarchies    = item.Host.Host.HierarchyManager.AllAvailableHierarchies.Where(h => !h.IsEmpty && !WidgetDimensionsMap.ContainsKey(h.Dimensionality) && h.Dimensionality != item.Dimensionality);

            if(hierarchies.Count() > 0)
            {
                ReplaceItem                     = new PrismContextMenuItem(Resources.WidgetDrills.Replace);

                foreach (var h in hierarchies)
                    ReplaceItem.Items.Add(new ReplaceSet(item.Host, item, h.Root.Set){WidgetToRefresh = WidgetToRefresh});
            }

            if(HideSets.CanHide(item))
            {
                HideItem         = new HideSets(item.Host, Prism.Runtime.Base.Tools.Collections.CreateList(item));
                HideItem.WidgetToRefresh = WidgetToRefresh;
                // The flag marks hide as starting a new group whenever a replace or insert-after
                // entry is present.
                HideItem.IsFirstInGroup = (ReplaceItem != null || InsertAfterItem != null);
            }

            if(HideItem != null || InsertBeforeItem != null || InsertAfterItem != null || ReplaceItem != null)
            {
                Items.Add(new PrismLabelItem(Resources.WidgetDrills.Fields));
                Items.Add(InsertBeforeItem);
                Items.Add(InsertAfterItem);
                Items.Add(ReplaceItem);
                Items.Add(HideItem);
            }
        }

        private void CreateMultiSelectionItems()
        {
            HideSets               hideItem           = null;
            // The hide entry needs at least one selected root, and the host must hold more entries
            // than the selected roots. For example, a host of 3 with 2 selected roots gives 1, so
            // hide is offered. Selecting all 3 gives 0, so it is not.
            int                    rootCount          = Selection.Count(item => item.IsRoot);

            if(rootCount > 0 && Selection.First().Host.Count - rootCount > 0)
            {
                // The whole selection is passed to HideSets, including any non-root items.
                hideItem         = new HideSets(Selection.First().Host, Selection);
                hideItem.WidgetToRefresh = WidgetToRefresh;
            }

            if(hideItem != null)
            {
                Items.Add(new PrismLabelItem(Resources.WidgetDrills.Fields));
                Items.Add(hideItem);
            }
        }
    }
}
