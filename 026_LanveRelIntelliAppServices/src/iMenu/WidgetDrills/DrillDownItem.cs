/*
 * Menu command that drills a set item down one hierarchy level for the current member selection.
 * The target sets are those of every child of the command's hierarchy item. When a widget to
 * refresh is set, the drill passes false as its last flag and the widget's refresh command then
 * runs; otherwise the flag is true and no separate refresh is issued.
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

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills
{
    public class DrillDownItem : DrillDownBaseItem
    {
        public DrillDownItem(SetItem item, IEnumerable<IMember> selection, Hierarchy hierarchy, HierarchyItem hierarchyItem)
            : base(Resources.WidgetDrills.DrillDown, item, selection, hierarchy, hierarchyItem)
        {
            Tooltip = Resources.WidgetDrills.DrillDownTooltip;
        }

        public DrillDownItem(SetItem item, IEnumerable<IMember> selection)
            : base(Resources.WidgetDrills.DrillDown, item, selection)
        {
            Tooltip = Resources.WidgetDrills.DrillDownTooltip;
        }

        protected override void ExecutionBody()
        {
            // Either constructor builds the command, but executing it needs a hierarchy item,
            // because its children supply the target sets.
            if (HierarchyItem == null)
                throw new InvalidOperationException("Cannot drill down without hierarchy");

            // Deferred query: DrillDown enumerates it, giving one set per child hierarchy item.
            var sets = HierarchyItem.Children.Select(i => i.Set);

            if (WidgetToRefresh != null)
            {
                // The last flag is false here because the widget refresh on the next line follows.
                Item.DrillDown(Selection, sets, true, false, false);
                WidgetToRefresh.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            }
            else
            {
                // No widget is given, so the last flag is true and no refresh command is run
                // afterwards.
                Item.DrillDown(Selection, sets, true, false, true);
            }
        }
    }
}
