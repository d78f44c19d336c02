/*
 * Code-behind for the advanced-options view that keeps its popups positioned beside the hosting
 * window when that window is moved.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Prism.Setup.UX.View
{
    /// <summary>
    /// Interaction logic for AdvanceUserControl.xaml
    /// </summary>
    public partial class AdvanceUserControl : UserControl
    {
        #region Fields

        // Reference to Window if hosted within a Window
        private Window _hostingWindow;

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public AdvanceUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Looked up lazily with Window.GetWindow and cached. If the control is not yet inside a
        /// window, it stays null and is looked up again on the next read.
        /// </summary>
        public Window HostingWindow
        {
            get
            {
                if (null == _hostingWindow)
                {
                    _hostingWindow = Window.GetWindow(this);
                }
                return _hostingWindow;
            }
        }

        private void Popup_Loaded(object sender, RoutedEventArgs e)
        {
            var popup = sender as Popup;
            if (popup == null || HostingWindow == null)
            {
                return;
            }
            
            // A WPF popup does not follow its owner window by itself. Shifting HorizontalOffset by
            // one and back forces the popup to recompute its screen position at the window's new
            // location.
            HostingWindow.LocationChanged += (s, a) =>
                {
                    double offset = popup.HorizontalOffset;
                    popup.HorizontalOffset = offset + 1;
                    popup.HorizontalOffset = offset;
                };
        }
    }
}
