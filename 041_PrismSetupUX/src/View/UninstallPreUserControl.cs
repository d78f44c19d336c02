/*
 * Shows the step before uninstalling. The code only builds the markup-defined content.
 */
namespace Prism.Setup.UX.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UninstallPreUserControl.xaml
    /// </summary>
    public partial class UninstallPreUserControl : UserControl
    {
        public UninstallPreUserControl()
        {
            InitializeComponent();
        }
    }
}
