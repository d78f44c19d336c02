/*
 * Inserts a set into a data panel at a chosen position, then refreshes either the widget through
 * its context command or the panel's host.
 */
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using Resources = LanveRel.IntelliAppServices.iMenu.Resources.WidgetDrills;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills {

    public class InsertSet : SEItem {

        public InsertSet(DataPanel panel, int index, Set item)
            : base(item.Caption, item.Caption) {

            PrismNullArgumentException.VerifyNotNull(panel, "panel");
            PrismNullArgumentException.VerifyNotNull(item, "item");

            // Count itself is allowed, which appends. For example, with 3 sets, indexes 0 to 3
            // pass and 4 throws.
            if (index < 0 || index > panel.Count)
                throw Prism.Runtime.Base.Exceptions.Exceptions.IndexOutOfRange("index", index, panel.Count);

            this.Panel = panel;
            this.Item = item;
            this.Index = index;
            this.Tooltip = Resources.WidgetDrills.HideSets_Tooltip;
        }

        public IWidget WidgetToRefresh { get; set; }
        public DataPanel Panel { get; private set; }
        public int Index { get; private set; }
        public Set Item { get; private set; }

        #region protected members

        /// <summary>
        /// Index was checked against the panel's size only at construction, not here.
        /// </summary>
        protected override void ExecutionBody() {
            Panel.Insert(Index, Item);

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
