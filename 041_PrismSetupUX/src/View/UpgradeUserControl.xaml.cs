/*
 * Code-behind for the upgrade view, whose two button handlers switch the bound
 * InstallationViewModel's State; the DataContext must already be an InstallationViewModel when
 * either button is clicked.
 */
using Prism.Setup.UX.ViewModel;
using Prism.Setup.UX.ViewModel.Mvvm;
using System.Windows.Controls;

namespace Prism.Setup.UX.View
{
    /// <summary>
    /// Interaction logic for UpgradeUserControl.xaml
    /// </summary>
    public partial class UpgradeUserControl : UserControl
    {
        public UpgradeUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting State to Applying starts the installation directly.
        /// </summary>
        private void BtnTypicalIstall_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as InstallationViewModel).State = InstallationState.Applying;
        }

        /// <summary>
        /// Setting State to AdvanceInstallation moves to advanced installation.
        /// </summary>
        private void btnAdvance_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as InstallationViewModel).State = InstallationState.AdvanceInstallation;
        }
    }
}
