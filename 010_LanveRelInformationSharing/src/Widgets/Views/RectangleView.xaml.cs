/*
 * Code-behind for the RectangleView control; it only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanveRel.InformationSharing.Widgets.Views
{
    /// <summary>
    /// Interaction logic for RectangleView.xaml
    /// </summary>
    public partial class RectangleView : UserControl
    {
        public RectangleView()
        {
            InitializeComponent();
        }
    }
}
