using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    public partial class WidgetNavigatedWarningControl : UserControl
    {
        /// <summary>
        /// Formats the label text with the title of widgetToRefresh, so that argument must not be null
        /// even though only w is checked.
        /// </summary>
        public WidgetNavigatedWarningControl(IWidgetV2 w, IWidget widgetToRefresh) : this()
        {

            PrismNullArgumentException.VerifyNotNull(w, "w");

            Widget = w;
            WidgetToRefresh = widgetToRefresh;
            label1.Text = string.Format(label1.Text, WidgetToRefresh.Title);
        }

        public WidgetNavigatedWarningControl()
        {
            InitializeComponent();
        }

        public IWidget WidgetToRefresh { get; private set; }
        public IWidgetV2 Widget { get; private set; }

        private void reset_Click(object sender, EventArgs e)
        {
            ResetWidget();
        }

        /// <summary>
        /// Collapses expanded items and drills up drilled ones on every non-leaf set item in all
        /// panels, then refreshes only the state of widgetToRefresh.
        /// </summary>
        public void ResetWidget()
        {
            IEnumerable<SetItem> allItems = from DataPanel panel in Widget.Data.Panels
                                            from item in panel
                                            where item is SetItem && item.IsLeaf == false
                                            select item as SetItem;

            foreach (SetItem item in allItems)
            {
                // An expanded item is collapsed here; if it is also drilled, it is drilled up
                // as well.
                if (item.IsExpanded)
                {
                    item.Collapse(false, true);
                }
                if (item.IsDrilled)
                {
                    item.DrillUp(false, true);
                }
            }

            // Runs only after the loop, so the refresh sees all items already reset.
            RefreshCommand.ExecuteUpdateStateOnly(WidgetToRefresh);
        }
    }
}
