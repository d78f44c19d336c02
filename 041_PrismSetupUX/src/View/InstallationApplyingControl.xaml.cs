/*
 * Code-behind for the installation progress view. It loads its XAML and exposes the window that
 * hosts the control.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Prism.Setup.UX.Branding;

#endregion

namespace Prism.Setup.UX.View
{
    /// <summary>
    /// Interaction logic for InstallationApplyingControl.xaml
    /// </summary>
    public partial class InstallationApplyingControl
    {
        private Window _hostingWindow;
        public Window HostingWindow
        {
            get
            {
                // Looked up on first use and cached. If the control is not yet in a window, the
                // lookup returns null and is retried on the next get.
                if (_hostingWindow == null)
                {
                    _hostingWindow = Window.GetWindow(this);
                }
                return _hostingWindow;
            }
        }
        public InstallationApplyingControl()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
