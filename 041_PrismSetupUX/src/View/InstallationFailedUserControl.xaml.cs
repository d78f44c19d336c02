#region

using System.Windows;
using System.Windows.Controls;
using Prism.Setup.UX.Branding;
using Prism.Setup.UX.Enviorments;
using Prism.Setup.UX.ViewModel;

#endregion

namespace Prism.Setup.UX.View
{
    /// <summary>
    /// Interaction logic for InstallationFailedUserControl.xaml
    /// </summary>
    public partial class InstallationFailedUserControl : UserControl
    {
        /// <summary>
        /// This screen has no code-behind logic; all behaviour comes from its XAML.
        /// </summary>
        public InstallationFailedUserControl()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
