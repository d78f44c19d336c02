/*
 * Collapses the set item this entry was built for. If a widget is set, it then runs the widget's
 * refresh command. Otherwise it passes true as the first Collapse argument and runs no command.
 */
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Common.Menus;
using Resources =
    LanveRel.IntelliAppServices.iMenu.Resources.WidgetDrills;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills {

    public class CollapseItem : SetBaseItem {

        public CollapseItem(SetItem item) 
            : base(Resources.WidgetDrills.Collapse, item) {

            this.Tooltip = Resources.WidgetDrills.Collapse;
        }

        protected override void ExecutionBody() {
            if (WidgetToRefresh != null) {
                Item.Collapse(false, true);

                var cmd = WidgetToRefresh.CreateContextCommand("IntelliApp_RefreshElement");
                cmd.Execute();
            } else {
                Item.Collapse(true, true);
            }
        }
    }
}
