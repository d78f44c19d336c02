/*
 * Code-behind that positions a popup beside its target and keeps it attached to the window as the
 * window moves. When a popup raises Loaded, the handler installs a placement callback if none
 * exists yet. It also subscribes to the hosting window's LocationChanged event so that the popup's
 * offset can be nudged whenever the window is dragged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Prism.Setup.UX.View
{
    /// <summary>
    /// Interaction logic for WelcomeScreenUserControl.xaml
    /// </summary>
    public partial class WelcomeScreenUserControl : UserControl
    {
        private Window _hostingWindow;
        public WelcomeScreenUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window lookup is cached only once it succeeds, so a null result before the control
        /// enters a window is retried on the next access.
        /// </summary>
        public Window HostingWindow { get { if (null == _hostingWindow) { _hostingWindow = Window.GetWindow(this); } return _hostingWindow; } }
        private void Popup_Loaded(object sender, RoutedEventArgs e)
        {
            var pp = sender as Popup;
            if (pp == null || HostingWindow == null) { return; }

            if (pp.CustomPopupPlacementCallback == null)
            {
                pp.CustomPopupPlacementCallback = (ppSize, targetSize, offset) =>
                {
                    // The popup's left edge sits 17 units inside the target's right edge and is
                    // vertically centred on the target's top. For example, a target 100 wide and a
                    // popup 40 high give the point (83, -20).
                    return new CustomPopupPlacement[] {
            new CustomPopupPlacement(new Point(targetSize.Width - 17, -ppSize.Height * 0.5), PopupPrimaryAxis.None),
        };
                };
            }

            HostingWindow.LocationChanged += (s, a) =>
            {
                // this triggers the popup to move with the hostingwindow
                double offset = pp.HorizontalOffset;
                // Assigning the unchanged value would raise no change, so the offset is moved by
                // one and then restored, which forces the popup to recompute its placement.
                pp.HorizontalOffset = offset + 1;
                pp.HorizontalOffset = offset;
            };
        }
    }
}
