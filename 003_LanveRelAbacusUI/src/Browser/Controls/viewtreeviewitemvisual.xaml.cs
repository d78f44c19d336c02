/*
 * Code-behind for a tree-view item control. Its constructor only loads the XAML layout through
 * InitializeComponent and holds no state or handlers.
 */
using System.Windows.Controls;
using LanveRel.Abacus.UI.Browser.Data;
using System.Windows;

namespace LanveRel.Abacus.UI.Browser.Controls
{
    /// <summary>
    /// Interaction logic for ViewTreeViewItemVisual.xaml
    /// </summary>
    public partial class ViewTreeViewItemVisual : System.Windows.Controls.UserControl
    {
        
        #pragma warning disable 618
        public ViewTreeViewItemVisual()
        {
            this.InitializeComponent();
        }
    }
}
