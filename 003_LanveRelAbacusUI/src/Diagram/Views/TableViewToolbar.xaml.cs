/*
 * Code-behind for a table view's toolbar. It exposes the owning TableView as a dependency property
 * and gives each tooltip a custom top-left placement when the tooltip loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Prism.Dravovex.Tools;

namespace LanveRel.Abacus.UI.Diagram.Views
{
    /// <summary>
    /// Interaction logic for TableViewToolbar.xaml
    /// </summary>
    public partial class TableViewToolbar
    {
        public static DependencyProperty ParentViewProperty =
            DependencyProperty.Register("ParentView", typeof (TableView), typeof (TableViewToolbar));

        public TableViewToolbar()
        {
            InitializeComponent();
        }

        public TableView ParentView
        {
            get { return (TableView) GetValue(ParentViewProperty); }
            set { SetValue(ParentViewProperty, value); }
        }

        /// <summary>
        /// The sender is cast with as, so a sender that is not a ToolTip is passed on as null.
        /// </summary>
        private void ToolTip_Loaded(object sender, RoutedEventArgs e)
        {
            ToolTipTools.RegisterCustom(sender as System.Windows.Controls.ToolTip,
    ToolTipTools.CustomOrientations.TopLeft, false);
        }
    }
}
