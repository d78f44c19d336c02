/*
 * Removes selected sets from a data panel, then refreshes either the widget through its context
 * command or the panel's host. Only a root item whose host holds more than one item qualifies.
 * CanHide and the execution loop both go through IsRootHide, and other selected items stay in
 * place.
 */
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using System.Collections.Generic;
using System.Linq;
using Resources =
    LanveRel.IntelliAppServices.iMenu.Resources.WidgetDrills;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills {
    public class HideSets : SEItem {

        public HideSets(DataPanel panel, IEnumerable<SetItem> items)
            : base(Resources.WidgetDrills.HideSets, Resources.WidgetDrills.HideSets) {

            PrismNullArgumentException.VerifyNotNull(panel, "panel");
            PrismNullArgumentException.VerifyNotNull(items, "items");
            // FirstOrDefault returns null for an empty selection, so an empty selection is
            // rejected here under the name "items.Count".
            PrismNullArgumentException.VerifyNotNull(items.FirstOrDefault(), "items.Count");

            this.Panel = panel;
            this.Selection = items;

            this.Tooltip = Resources.WidgetDrills.HideSets_Tooltip;
        }

        public static bool IsDrillUpHide(SetItem item) {
            return item != null && item.IsRoot == false && ((SetItem)item.Parent).IsDrilled;
        }

        public static bool IsParentCollapseHide(SetItem item) {
            return item != null && item.IsRoot == false && ((SetItem)item.Parent).IsExpanded;
        }

        public static bool IsRootHide(SetItem item) {
            // Requiring more than one item keeps the host from being emptied. With a single root,
            // the check is false.
            return item != null && item.IsRoot && item.Host.Count > 1;
        }

        public static bool CanHide(SetItem item) {
            return IsRootHide(item);
        }

        public IWidget WidgetToRefresh { get; set; }
        public DataPanel Panel { get; private set; }
        public IEnumerable<SetItem> Selection { get; private set; }

        #region private members
        /// <summary>
        /// Drills up each ancestor in turn while it is drilled, stopping at the first ancestor that
        /// is not drilled or after the root.
        /// </summary>
        void DrillUpHideCore(SetItem item) {
            var parent = (SetItem)item.Parent;

            while (parent != null) {
                if (parent.IsDrilled == false)
                    break;

                parent.DrillUp(false, true);
                parent = (SetItem)parent.Parent;
            }
        }

        void RootHideCore(SetItem item) {
            Panel.Remove(item);
        }

        void ParentCollapseHideCore(SetItem item) {
            var parent = (SetItem)item.Parent;

            parent.Collapse(false, true);
        }
        #endregion

        #region protected members
        protected override void ExecutionBody() {
            // Iterates over an array copy of Selection. IsRootHide is checked again for each item
            // after the earlier removals. If those removals shrink item.Host from 3 to 1, the last
            // selected root fails the Count > 1 test and is kept.
            foreach (var item in Selection.ToArray()) {
                if (HideSets.IsRootHide(item))
                    RootHideCore(item);
            }

            if (WidgetToRefresh != null) {
                var cmd = WidgetToRefresh.CreateContextCommand("IntelliApp_RefreshElement");
                cmd.Execute();
            } else {
                Panel.Host.Refresh();
            }

        }
        #endregion

    }
}
