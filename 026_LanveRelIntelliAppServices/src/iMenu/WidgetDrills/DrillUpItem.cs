/*
 * Menu command that undoes a drill by drilling up the parent of a set item. CanDrillUp reports
 * whether the command applies: the item exists, is not root, and its parent is drilled. The
 * constructor rejects only a root item.
 */
using System;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.iMenu.Resources;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Tools;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills
{
    public class DrillUpItem : SetBaseItem
    {
        public DrillUpItem(SetItem item)
            : base(Resources.WidgetDrills.DrillUp, item)
        {
            if (item.IsRoot)
                throw new InvalidOperationException(item.Caption + " is root and cannot be drilled up");

            Tooltip = Resources.WidgetDrills.DrillUpTooltip;
        }

        public static bool CanDrillUp(SetItem item)
        {
            // The cast expects a non-root item's parent to be a SetItem; any other type throws
            // InvalidCastException.
            return item != null && !item.IsRoot && ((SetItem)item.Parent).IsDrilled;
        }

        protected override void ExecutionBody()
        {
            // With a widget to refresh, the first DrillUp flag is false and the widget refresh
            // follows; without one the flag is true.
            if (WidgetToRefresh != null)
            {
                ((SetItem)Item.Parent).DrillUp(false, true);
                WidgetToRefresh.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            }
            else
            {
                ((SetItem)Item.Parent).DrillUp(true, true);
            }
        }
    }
}
