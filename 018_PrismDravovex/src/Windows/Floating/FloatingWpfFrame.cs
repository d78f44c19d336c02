/*
 * Hosts a floating tool view in a WPF window. The protected constructor rejects a null environment
 * and makes a non-resizable, content-sized frame that stays out of the taskbar. The public
 * constructor also requires a FrameworkElement view and uses it as Content. The view is told once
 * when the frame first becomes visible. It can cancel the frame's closing. Subclasses override the
 * startup-position, size and bounds methods.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Forms;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Windows.Floating
{
    public class FloatingWpfFrame : Window, IFloatingToolFrame
    {
        /// <summary>
        /// Set the first time Visibility becomes Visible and never reset, so hiding and showing
        /// again does not notify the view again.
        /// </summary>
        private bool _wasShownBefore = false;
        /// <summary>
        /// Environment passed to the protected constructor, which rejects null.
        /// </summary>
        private Prism.Runtime.AES.Host.Environment _env;

        public FloatingWpfFrame()
            : base()
        {
        }

        protected FloatingWpfFrame(Prism.Runtime.AES.Host.Environment env)
            : this()
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");

            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;

            WindowStyle = WindowStyle.SingleBorderWindow;

            _env = env;
        }

        public FloatingWpfFrame(Prism.Runtime.AES.Host.Environment env, IFloatingView view)
            : this(env)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            // Views that are not FrameworkElement throw ArgumentException before FloatingView or
            // Content are assigned.
            if (!(view is FrameworkElement))
            {
                throw new ArgumentException("Floating tool support only FrameworkElement based views!");
            }

            FloatingView = view;

            Title = view.Title;
            Content = view as FrameworkElement;
        }

        /// <summary>
        /// Default placement centers the frame on its owner. The WinForms frame overrides this with
        /// the view's StartPosition.
        /// </summary>
        internal virtual void RecalcStartupPosition()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Sets the size through Visuals.TrimDpi but leaves SizeToContent as it is, unlike the
        /// WinForms override.
        /// </summary>
        public virtual void UpdateFrameSize(System.Drawing.Size s)
        {
            Width = Visuals.TrimDpi(s.Width);
            Height = Visuals.TrimDpi(s.Height);
        }

        public virtual void RecalcFrameBounds()
        {
        }

        #region IFloatingToolFrame interface implementation

        /// <summary>
        /// Stays null when the parameterless constructor is used. The visibility and closing
        /// handlers check for that.
        /// </summary>
        public IFloatingView FloatingView { get; protected set; }

        /// <summary>
        /// Forwards to Window.Close, which runs OnClosing so the view can still cancel.
        /// </summary>
        void IFloatingToolFrame.Close()
        {
            Close();
        }

        #endregion

        #region WPF PropertyChanged Event Handlers

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == VisibilityProperty)
            {
                if (FloatingView != null)
                {
                    // Only a change to Visible counts; Hidden and Collapsed are ignored.
                    if ((Visibility)e.NewValue == Visibility.Visible)
                    {
                        if (!_wasShownBefore)
                        {
                            FloatingView.TriggerAfterShown();

                            _wasShownBefore = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets the floating view cancel the closing of this frame.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (FloatingView != null)
            {
                // The arguments start from the current e.Cancel, and the view's answer then
                // replaces it.
                FormClosingEventArgs args = new FormClosingEventArgs(CloseReason.None, e.Cancel);
                FloatingView.TriggerBeforeClosure(this, args);
                e.Cancel = args.Cancel;
            }

            // The base runs after the view's decision, so handlers of the Closing event see the
            // updated Cancel value.
            base.OnClosing(e);
        }
        #endregion
    }
}
