#region

using System.Windows.Controls;

#endregion

namespace Prism.Setup.UX.View
{
    /// <summary>
    /// Interaction logic for InstallationCompleteControl.xaml
    /// </summary>
    public partial class InstallationCompleteControl : UserControl
    {
        /// <summary>
        /// This screen has no code-behind logic; all behaviour comes from its XAML bindings.
        /// </summary>
        public InstallationCompleteControl()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
