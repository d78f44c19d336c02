/*
 * Puts a Windows Forms control view into a WPF floating frame by wrapping the control in a
 * WindowsFormsHost that becomes the window content. The base constructor checks the environment
 * and sets the frame style. This constructor then requires the view to be a Control. FloatingView
 * instances also give the host its size and are linked back to the frame. Their StartPosition sets
 * where the frame first appears, and explicit resizes turn off content sizing.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Forms;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.Views;
using System.Windows.Forms.Integration;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Windows.Floating
{
    public class FloatingWinformsHostFrame : FloatingWpfFrame
    {
        public WindowsFormsHost _ctrlHost;

        public FloatingWinformsHostFrame()
            : base()
        {
        }

        /// <summary>
        /// If view is null the null check throws. If it is not a Control, ArgumentException is
        /// thrown before FloatingView, Title or Content are set.
        /// </summary>
        public FloatingWinformsHostFrame(Prism.Runtime.AES.Host.Environment env, IFloatingView view)
            : base(env)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            if (!(view is System.Windows.Forms.Control))
            {
                throw new ArgumentException("FloatingWinformsHostFrame support only System.Windows.Forms.Control based views!");
            }

            FloatingView = view;

            Title = view.Title;

            AllowsTransparency = false;
            Background = System.Windows.Media.Brushes.White;
            // The frame sizes itself to the host, so the host size set below decides the initial
            // window size.
            SizeToContent = SizeToContent.WidthAndHeight;
            SnapsToDevicePixels = true;

            _ctrlHost = new WindowsFormsHost();
            _ctrlHost.Background = System.Windows.Media.Brushes.White;

            // Only FloatingView instances are sized and linked to this frame; every control is
            // placed in the host.
            if (view is FloatingView)
            {
                FloatingView floatingView = view as FloatingView;

                // Only FloatingView instances get an explicit host size, taken from the view's
                // Width and Height through Visuals.TrimDpi. Other controls leave the host at its
                // default size.
                _ctrlHost.Width = Visuals.TrimDpi(floatingView.Width);
                _ctrlHost.Height = Visuals.TrimDpi(floatingView.Height);

                // Links the view back to this frame so the view can reach the window hosting it.
                floatingView.Window = this;
            }
            _ctrlHost.Child = view as System.Windows.Forms.Control;

            Content = _ctrlHost;

            InvalidateVisual();
        }

        /// <summary>
        /// Maps CenterParent to CenterOwner and CenterScreen to CenterScreen. Any other value, such
        /// as WindowsDefaultLocation, falls through to Manual.
        /// </summary>
        private static WindowStartupLocation Convert(FormStartPosition s)
        {
            switch (s)
            {
                case FormStartPosition.CenterParent: return WindowStartupLocation.CenterOwner;
                case FormStartPosition.CenterScreen: return WindowStartupLocation.CenterScreen;
            }

            return WindowStartupLocation.Manual;
        }

        /// <summary>
        /// Replaces the base default of CenterOwner. For a view that is not a FloatingView the
        /// current WindowStartupLocation is left unchanged.
        /// </summary>
        internal override void RecalcStartupPosition()
        {
            if (FloatingView is FloatingView)
            {
                FormStartPosition frmPos = (FloatingView as FloatingView).StartPosition;

                WindowStartupLocation = Convert(frmPos);
            }
        }

        #region IFloatingToolFrame interface implementation

        /// <summary>
        /// Switches content sizing off first, so the Width and Height below are the frame size
        /// rather than the control's measured size.
        /// </summary>
        public override void UpdateFrameSize(System.Drawing.Size s)
        {
            SizeToContent = SizeToContent.Manual;

            Width = Visuals.TrimDpi(s.Width);
            Height = Visuals.TrimDpi(s.Height);
        }

        #endregion

        #region WPF PropertyChanged Event Handlers

        /// <summary>
        /// Only calls the base, so the FloatingWpfFrame first-show notification to the view still
        /// runs.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
        #endregion

        public override void RecalcFrameBounds()
        {
        }
    }
}
