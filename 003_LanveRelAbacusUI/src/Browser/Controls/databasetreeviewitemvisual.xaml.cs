/*
 * Code-behind for a tree-view item control. Its constructor only loads the XAML layout through
 * InitializeComponent and adds no state or handlers of its own.
 */
using System.Windows.Controls;
using LanveRel.Abacus.UI.Browser.Data;
using System.Windows;
using Prism.Dravovex;
using Prism.Runtime.Base.Branding;

namespace LanveRel.Abacus.UI.Browser.Controls
{
    /// <summary>
    /// Interaction logic for DatabaseTreeViewItemVisual.xaml
    /// </summary>
    public partial class DatabaseTreeViewItemVisual : System.Windows.Controls.UserControl
    {
    #pragma warning disable 618
        public DatabaseTreeViewItemVisual()
        {
            this.InitializeComponent();
        }
    }
}
