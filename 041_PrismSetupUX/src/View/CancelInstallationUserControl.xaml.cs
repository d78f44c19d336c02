/*
 * Code-behind for the cancel-installation view that only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Prism.Setup.UX.View
{
    /// <summary>
    /// Interaction logic for CancelInstallationUserControl.xaml
    /// </summary>
    public partial class CancelInstallationUserControl : UserControl
    {
        public CancelInstallationUserControl()
        {
            InitializeComponent();
        }
    }
}
