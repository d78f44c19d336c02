/*
 * Code-behind for a user control whose content and behaviour come entirely from its XAML, loaded
 * by InitializeComponent.
 */
using System.Windows.Controls;
using System.Windows;

namespace Prism.Setup.UX.View
{
    /// <summary>
    /// Interaction logic for CheckingComponentsControl.xaml
    /// </summary>
    public partial class CheckingComponentsControl : UserControl
    {
        public CheckingComponentsControl()
        {
            InitializeComponent();
        }
    }
}
