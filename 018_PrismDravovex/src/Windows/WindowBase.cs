using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Shell;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Win32;
using LanveRel.Visualization;
using Prism.Dravovex.Effects;

namespace Prism.Dravovex.Windows
{
    /// <summary>
    /// Base window that also acts as a Win32 owner for Windows Forms. It tracks a chain of modal
    /// child dialogs, so each new child is owned by the innermost open dialog.
    /// </summary>
    public class WindowBase : Window, IWindow, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// IsGlassSupported read-only dependency property
        /// </summary>
        public static readonly DependencyPropertyKey IsGlassSupportedPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                                      "IsGlassSupported",
                                                                                      typeof(bool),
                                                                                      typeof(WindowBase),
                                                                                      new FrameworkPropertyMetadata(
                                                                                            Hwnds.IsGlassEnabled));

        /// <summary>
        /// IsGlassSupported dependency property
        /// </summary>
        public static readonly DependencyProperty IsGlassSupportedProperty =
            IsGlassSupportedPropertyKey.DependencyProperty;

        WindowInteropHelper _win32window;

        /// <summary>
        /// Static constructor
        /// </summary>
        static WindowBase()
        {
            // Makes the theme style keyed on WindowBase apply instead of the plain Window style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowBase),
                                                     new FrameworkPropertyMetadata(typeof(WindowBase)));
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public WindowBase()
            : base()
        {
            Focusable = true;
            ShowActivated = true;
            AllowsTransparency = false;
            SnapsToDevicePixels = true;

            // Created up front so Handle and OwnerHandle can be read at any time. The handle stays
            // zero until the native window exists.
            _win32window = new WindowInteropHelper(this);
        }
        #region Fields

        /// <summary>
        /// Innermost dialog opened through ShowChildDialog, or null when none is open. Each nested
        /// dialog is owned by the one before it.
        /// </summary>
        private Window _topMostDialog = null;

        #endregion

        #region Properties
        /// <summary>
        /// Gets whether or not the Aero Glass effect is supported.
        /// </summary>
        public bool IsGlassSupported
        {
            get { return (bool)GetValue(IsGlassSupportedProperty); }
            set { SetValue(IsGlassSupportedPropertyKey, value); }
        }
        #endregion
        #region Child Window Helpers

        /// <summary>
        /// Called when a child window is opened.
        /// </summary>
        /// <param name="window">The window being opened.</param>
        protected virtual void HandleChildOpen(Window window)
        {
        }

        /// <summary>
        /// Called when a child window is closed.
        /// </summary>
        /// <param name="window">The window being closed.</param>
        protected virtual void HandleChildClosed(Window window)
        {
        }

        /// <summary>
        /// Helper method for updating the location of a child window when it closes.
        /// </summary>
        /// <param name="window">The window to register.</param>
        /// <param name="ownerWindow"></param>
        protected virtual void RegisterChildWindowBoundsUpdate(Window window, Window ownerWindow)
        {
            if (ownerWindow == null)
            {
                return;
            }

            // If the owner window is minimized, we need to restore it (Center on owner does not handle this scenario)
            if (ownerWindow.WindowState == WindowState.Minimized)
            {
                // A minimized owner cannot center a child. If restoring does not take effect, fall
                // back to CenterOwner and skip the manual placement below.
                ownerWindow.WindowState = WindowState.Normal;

                if (ownerWindow.WindowState == WindowState.Minimized)
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    return;
                }
            }

            window.WindowStartupLocation = WindowStartupLocation.Manual;
            // Park the window off-screen until Loaded, when its actual size is known, so it never
            // flashes at a default position.
            window.Top = -32000;
            window.Left = -32000;

            RoutedEventHandler windowLoadedHandler = null;
            windowLoadedHandler = (o, e) =>
            {
                // Detach first so the centering runs only on the first load.
                window.Loaded -= windowLoadedHandler;

                Rect screen = Visuals.GetScreenBounds(this);
                Rect rect = Rects.Center(ownerWindow.Left, ownerWindow.Top, ownerWindow.ActualWidth, ownerWindow.ActualHeight, window.Left, window.Top, window.ActualWidth, window.ActualHeight);
                // Could going over the edge, then put it back on the screen
                if (!screen.Contains(rect))
                {
                    // If centering on the owner would cross the edge of the screen holding this
                    // window, center on that screen instead.
                    rect = Rects.Center(screen.Left, screen.Top, screen.Width, screen.Height, window.Left, window.Top, window.ActualWidth, window.ActualHeight);
                }
                // set the window to the adjusted rect
                window.Left = (int)rect.X;
                // The casts drop the fractional part, so the window lands on whole units.
                window.Top = (int)rect.Y;
            };

            window.Loaded += windowLoadedHandler;
        }

        /// <summary>
        /// Shows a child of this window.  The Owner of the window will be set to this window, and the WindowStartupLocation will be
        /// set to CenterOwner if WindowStartupLocation is not Manual.
        /// </summary>
        /// <param name="window">The window to show.</param>
        public void ShowChildWindow(Window window)
        {
            // Non-modal. Returns as soon as the window is shown, so closing is handled through
            // events.
            PrismNullArgumentException.VerifyNotNull(window, "window");

            Window tempOwner = this;

            if (_topMostDialog != null)
            {
                tempOwner = _topMostDialog;
            }

            window.Owner = tempOwner;
            RegisterChildWindowBoundsUpdate(window, tempOwner);

            // Drops the owner link before the window closes.
            window.Closing += (o, e) => { window.Owner = null; };
            // Unregisters only when the window has actually closed, which may be long after Show
            // returns.
            window.Closed += (o, e) => { HandleChildClosed(window); };

            HandleChildOpen(window);
            window.Show();
        }

        /// <summary>
        /// Shows a child of this window.  The Owner of the window will be set to this window, and the WindowStartupLocation will be
        /// set to CenterOwner if WindowStartupLocation is not Manual.
        /// </summary>
        /// <param name="window">The window to show.</param>
        public bool? ShowChildDialog(Window window)
        {
            PrismNullArgumentException.VerifyNotNull(window, "window");

            Window tempOwner = this;
            
            if (_topMostDialog != null)
            {
                tempOwner = _topMostDialog;
            }

            window.Owner = tempOwner;
            RegisterChildWindowBoundsUpdate(window, tempOwner);

            if (_topMostDialog == null)
            {
                // Only the outermost dialog level sets the grey effect. Nested dialogs leave it in
                // place.
                Effect = new GrayscaleEffect { DesaturationFactor = 0 };
            }

            // Pushes this dialog, so any child opened while it is shown is owned by it.
            _topMostDialog = window;

            bool? retVal = null;

            HandleChildOpen(window);
            // retVal keeps null unless ShowDialog returns a value.
            new ExceptionHandler("Window" + window.GetType().Name, true, true)
                .RunSafe(delegate
                 {
                    retVal = window.ShowDialog();
                 });

            // Pops one level. If this dialog was owned directly by this window, it was the
            // outermost one: remove the effect, take back activation and clear the chain.
            // Otherwise step back to its owner.
            if (_topMostDialog.Owner == this)
            {
                Effect = null;
                Activate();

                _topMostDialog = null;
            }
            else
            {
                _topMostDialog = _topMostDialog.Owner;
            }

            HandleChildClosed(window);

            return retVal;
        }
        #endregion
        #region WPF PropertyChanged Event Handlers
        /// <summary>
        /// The native handle exists only from here on, so glass can be extended now. Padding serves
        /// as the glass margins. With empty Padding, IsGlassSupported keeps its default.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (!ThicknessTools.IsEmpty(Padding))
            {
                WindowTools.ExtendGlassRequestResult result = WindowTools.ExtendWindowGlass(this, Padding);
                IsGlassSupported = (result != WindowTools.ExtendGlassRequestResult.NotSupported);
            }
        }
        #endregion
        #region IWin32Window members
        /// <summary>
        /// Sets a native owner, for when the owner is not a WPF window.
        /// </summary>
        public void SetOwner(IntPtr ownerHandle)
        {
            if (_win32window == null)
            {
                _win32window = new WindowInteropHelper(this);
            }
            _win32window.Owner = ownerHandle;
        }
        /// <summary>
        /// Zero until the native window has been created.
        /// </summary>
        public IntPtr Handle
        {
            get 
            {
                if (_win32window == null)
                {
                    _win32window = new WindowInteropHelper(this);
                }

                return _win32window.Handle; 
            }
        }

        /// <summary>
        /// Prefers the WPF Owner, then a native owner set through SetOwner, and otherwise zero.
        /// </summary>
        public IntPtr OwnerHandle
        {
            get 
            {
                if (Owner != null)
                {
                    return new WindowInteropHelper(Owner).Handle;
                }
                else if (_win32window != null)
                {
                    return _win32window.Owner;
                }

                return IntPtr.Zero;
            }
        }

        void IWindow.Show()
        {
            Show();
        }

        void IWindow.Close()
        {
            Close();
        }

        void IWindow.Hide()
        {
            Hide();
        }
        #endregion

        /// <summary>
        /// Gets the command acting as the close button handler
        /// </summary>
        public GenericCommand CloseCommand
        {
            get
            {
                // Created once on first access. Executing it closes the window and returns null.
                if (_closeCommand == null)
                {
                    _closeCommand = new GenericCommand(delegate
                    {
                        Close();

                        return null;
                    });
                }

                return _closeCommand;
            }
        }
        private GenericCommand _closeCommand;

    }
}
