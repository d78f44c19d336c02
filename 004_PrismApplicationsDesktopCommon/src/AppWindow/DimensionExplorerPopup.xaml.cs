/*
 * Code-behind for a WPF user control that loads its XAML content and exposes the _explorer element
 * through the DimensionExplorer property.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.UI.DimensionExplorer;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSourceManager;

namespace Prism.Applications.Desktop.Common.AppWindow
{
    /// <summary>
    /// Interaction logic for DimensionExplorerPopup.xaml
    /// </summary>
    public partial class DimensionExplorerPopup : UserControl
    {
        public DimensionExplorerPopup()
        {
            InitializeComponent();
        }

        public DimensionExplorer DimensionExplorer
        {
            get { return _explorer; }
        }
    }
}
