/*
 * Abstract base for menu items that drill down from a set item. Each constructor stores the
 * selected members and throws InvalidOperationException when the hierarchy item is a leaf, because
 * a leaf cannot be expanded.
 */
using System.Collections.Generic;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills
{
    public abstract class DrillDownBaseItem : SetBaseItem
    {
        public IEnumerable<IMember> Selection { get; private set; }

        public DrillDownBaseItem(string caption, SetItem item, IEnumerable<IMember> selection, Hierarchy hierarchy, HierarchyItem hierarchyItem)
            : base(caption, item, hierarchy, hierarchyItem)
        {
            if (hierarchyItem.IsLeaf)
            {
                throw new System.InvalidOperationException(item.Caption + " is leaf and cannot be expanded");
            }

            Selection = selection;
        }

        public DrillDownBaseItem(string caption, SetItem item, IEnumerable<IMember> selection) : base(caption, item)
        {
            Selection = selection;

            // This constructor assigns Selection before the check. It then tests the HierarchyItem
            // property that the base constructor set up, not an argument.
            if (HierarchyItem.IsLeaf)
            {
                throw new System.InvalidOperationException(item.Caption + " is leaf and cannot be expanded");
            }
        }
    }
}
