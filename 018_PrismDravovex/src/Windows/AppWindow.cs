using System;
using System.Windows;
using System.Collections.Generic;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Resources;


namespace Prism.Dravovex.Windows
{
    /// <summary>
    /// Main application window. It hosts one Environment and tracks open child windows and popups
    /// by their hash codes.
    /// </summary>
    public class AppWindow : WindowBase, IEnvironmentWindow, IPopupOwnerWindow
    {
        private FloatingViewHandler _viewHandler;
        private Dravovex.Windows.Menus.DummyContextMenuHost _contextMenuHost;

        /// <summary>
        /// Environment dependency property key
        /// </summary>
        public static readonly DependencyPropertyKey EnvironmentPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                                  "Environment",
                                                                                  typeof(Runtime.AES.Host.Environment),
                                                                                  typeof(FrameworkElement),
                                                                                  new FrameworkPropertyMetadata(null,
                                                                                             FrameworkPropertyMetadataOptions.
                                                                                                Inherits));

        /// <summary>
        /// Environment dependency property
        /// </summary>
        public static readonly DependencyProperty EnvironmentProperty = EnvironmentPropertyKey.DependencyProperty;

        /// <summary>
        /// Keyed by GetHashCode. Two objects with the same hash share one slot, and the later one
        /// replaces the earlier.
        /// </summary>
        private Dictionary<int, object> _registeredSubWindows = new Dictionary<int, object>();

        public AppWindow()
            : base()
        {
            ShowInTaskbar = true;

            // Starts hidden with manual placement, so nothing is shown or auto-positioned until
            // the caller shows the window.
            Visibility = Visibility.Hidden;
            WindowStartupLocation = WindowStartupLocation.Manual;
        }

        /// <summary>
        /// Gets a value indicating whether this window is in the process of closing or has closed
        /// </summary>
        public bool IsClosing { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this window has been closed
        /// </summary>
        public bool IsClosed { get; private set; }

        /// <summary>
        /// Retrieves the <see cref="Environment"/> this container is hosting
        /// </summary>
        public Prism.Runtime.AES.Host.Environment Environment
        {
            get { return GetValue(EnvironmentProperty) as Runtime.AES.Host.Environment; }
            private set { SetValue(EnvironmentPropertyKey, value); }
        }

        /// <summary>
        /// Taskpane expanded width dependency property
        /// </summary>
        public static readonly DependencyProperty TaskpaneExpandedWidthProperty = DependencyProperty.Register(
                                                                                      "TaskpaneExpandedWidth",
                                                                                      typeof(double),
                                                                                      typeof(AppWindow),
                                                                                      new FrameworkPropertyMetadata(256D));

        /// <summary>
        /// Gets or sets the taskpane expanded width
        /// </summary>
        public double TaskpaneExpandedWidth
        {
            get { return (double)GetValue(TaskpaneExpandedWidthProperty); }
            set { SetValue(TaskpaneExpandedWidthProperty, value); }
        }

        /// <summary>
        /// Called when it is appropriate to close this window.  This will return true unless overridden.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanCloseWindow()
        {
            return true;
        }

        #region WPF PropertyChanged Event Handlers

        /// <summary>
        /// Cancels the closing if the window may not be closed; otherwise closes the hosted environment.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // When CanCloseWindow refuses, the close is cancelled and the environment stays open.
            if (e.Cancel || !CanCloseWindow())
            {
                e.Cancel = true;

                return;
            }

            // Set before the environment is closed, so code running during CloseEnvironment can
            // see that the window is going away.
            IsClosing = true;

            ApplicationInstance.Instance.CloseEnvironment(Environment);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Content is cleared before Closed is raised. Environment and DataContext are cleared
            // only after base.OnClosed, so Closed handlers still see them.
            Content = null;
            IsClosed = true;
            IsClosing = false;

            base.OnClosed(e);

            Environment = null;
            DataContext = null;
        }

        #endregion

        #region IEnvironmentWindow Events

        /// <summary>
        /// Occurs when the window has been closed.
        /// </summary>
        event EventHandler IEnvironmentWindow.Closed
        {
            add { this.Closed += value; }
            remove { this.Closed -= value; }
        }

        /// <summary>
        /// Occurs when the window is activated.
        /// </summary>
        event EventHandler IEnvironmentWindow.Activated
        {
            add { this.Activated += value; }
            remove { this.Activated -= value; }
        }

        #endregion
        #region Child Window Helpers

        /// <summary>
        /// Called when a child window is opened.
        /// </summary>
        /// <param name="window">The window being opened.</param>
        protected override void HandleChildOpen(Window window)
        {
            // Child windows shown through WindowBase are tracked the same way as popups.
            RegisterSubWindow(window.GetHashCode());
        }

        /// <summary>
        /// Called when a child window is closed.
        /// </summary>
        /// <param name="window">The window being closed.</param>
        protected override void HandleChildClosed(Window window)
        {
            UnregisterSubWindow(window.GetHashCode());
        }

        #endregion
        #region IEnvironmentWindow interface implementation

        /// <summary>
        /// Method to get the environment this window currently hosts.
        /// </summary>
        /// <returns></returns>
        public Prism.Runtime.AES.Host.Environment GetEnvironment()
        {
            return Environment;
        }

        /// <summary>
        /// The context menu host for this window instance.
        /// </summary>
        public IContextMenuHost ContextMenuHost
        {
            // Created on first access and reused for the life of the window.
            get
            {
                if (_contextMenuHost == null)
                {
                    _contextMenuHost = new Dravovex.Windows.Menus.DummyContextMenuHost(this);
                }

                return _contextMenuHost;
            }
        }

        /// <summary>
        /// Gets the window taskpane.
        /// </summary>
        public virtual ITaskpane Taskpane
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the view handler for this window instance.
        /// </summary>
        public virtual IViewHandler ViewHandler
        {
            get
            {
                // Created on first access and reused for the life of the window.
                if (_viewHandler == null)
                {
                    _viewHandler = new FloatingViewHandler(this);
                }

                return _viewHandler;
            }
        }

        /// <summary>
        /// Popups are registered before they open and removed by hash code after they close, so
        /// HasSubWindow reports them while they are open.
        /// </summary>
        public void TriggerBeforePopupOpen(object window)
        {
            RegisterSubWindow(window);
        }

        public void TriggerAfterPopupClose(object window)
        {
            UnregisterSubWindow(window.GetHashCode());
        }

        #endregion
        #region Subwindow Management

        public virtual bool HasSubWindow(int hashcode)
        {
            return _registeredSubWindows.ContainsKey(hashcode);
        }

        /// <summary>
        /// A null window is ignored. Registering the same object again replaces its entry.
        /// </summary>
        public virtual void RegisterSubWindow(object window)
        {
            if (window == null)
            {
                return;
            }

            _registeredSubWindows[window.GetHashCode()] = window;
        }

        /// <summary>
        /// Removing a hash code that is not registered does nothing.
        /// </summary>
        public virtual void UnregisterSubWindow(int hashcode)
        {
            _registeredSubWindows.Remove(hashcode);
        }

        #endregion
        #region IEnvironmentWindow redirection interface implementation

        /// <summary>
        /// Throws on a null environment. Only the environment is stored; loadBehavior is not used
        /// here.
        /// </summary>
        public virtual void LoadWindow(Prism.Runtime.AES.Host.Environment environment, WindowLoadBehavior loadBehavior)
        {
            PrismNullArgumentException.VerifyNotNull(environment, "environment");

            Environment = environment;
        }

        public void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
        {
        }

        public virtual void UpdateTitle(EnvironmentDocument envdoc)
        {
        }
        #endregion

    }
}
