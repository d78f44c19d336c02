/*
 * Replaces the whole top-level set that contains an existing item with a new set at the same
 * position in the panel. It then refreshes either the widget through its context command or the
 * panel's host.
 */
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using Resources = LanveRel.IntelliAppServices.iMenu.Resources.WidgetDrills;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills {

    public class ReplaceSet : SEItem {

        public ReplaceSet(DataPanel panel, SetItem existing, Set item)
            : base(item.Caption, item.Caption) {

            PrismNullArgumentException.VerifyNotNull(panel, "panel");
            PrismNullArgumentException.VerifyNotNull(item, "item");
            PrismNullArgumentException.VerifyNotNull(existing, "existing");

            this.Panel = panel;
            this.Item = item;
            this.SetItem = existing;
            this.Tooltip = Resources.WidgetDrills.Replace;
        }

        public IWidget WidgetToRefresh { get; set; }
        public DataPanel Panel { get; private set; }
        public SetItem SetItem { get; private set; }
        public Set Item { get; private set; }

        #region protected members

        protected override void ExecutionBody() {
            // Working from the root means that choosing a nested item still replaces its entire
            // top-level set.
            var root = (SetItem)SetItem.Root;
            // The index is read before Remove so the new set lands in the old slot. For example, a
            // root at position 2 of 4 is removed, and the new set is inserted at 2.
            int index = Panel.IndexOf(root);

            Panel.Remove(root);
            Panel.Insert(index, Item);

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
