/*
 * Abstract base for menu entries that act on a set item. It holds the item, the widget data two
 * Host levels above the item, and the matching hierarchy and hierarchy item. Those two are either
 * passed in or found through HierarchyManager.GetFirstMatchHierarchyData.
 */
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills {

    public abstract class SetBaseItem : SEItem {

        /// <summary>
        /// The hierarchy and hierarchy item are stored as given, without null checks.
        /// </summary>
        public SetBaseItem(string caption, SetItem item, Hierarchy hierarchy, HierarchyItem hierarchyItem) 
            : base(caption, caption) {

            PrismNullArgumentException.VerifyNotNull(item, "item");

            this.Item = item;
            this.Hierarchy = hierarchy;
            this.HierarchyItem = hierarchyItem;
            this.WidgetData = item.Host.Host;
        }

        public SetBaseItem(string caption, SetItem item) : base(caption, caption) {
            PrismNullArgumentException.VerifyNotNull(item, "item");

            this.Item = item;
            this.WidgetData = item.Host.Host;

            this.ConnectHierarchy();
        }

        void ConnectHierarchy() {
            Hierarchy hierarchy;
            HierarchyItem hitem;
            Data.HierarchyManager.GetFirstMatchHierarchyData(Item, out hierarchy, out hitem);

            this.Hierarchy = hierarchy;
            this.HierarchyItem = hitem;
        }

        /// <summary>
        /// Subclasses test this for null to choose between running the widget's refresh command and
        /// refreshing the host.
        /// </summary>
        public IWidget WidgetToRefresh { get; set; }
        public Hierarchy Hierarchy { get; internal set; }
        public HierarchyItem HierarchyItem { get; internal set; }
        public SetItem Item { get; private set; }

        public WidgetData WidgetData { get; private set; }

    }
}
