using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.CanvasViews.Integration
{
    /// <summary>
    /// Wrapper class for <see cref="Popup"/>.
    /// </summary>
    public class WpfPopup:Popup
    {
        /// <summary>
        /// Initializes the <see cref="WpfPopup"/> class.
        /// </summary>
        static WpfPopup()
        {
            // Without this override the popup would keep looking up the base Popup style instead
            // of a style keyed to WpfPopup.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WpfPopup),
                                                                      new FrameworkPropertyMetadata(
                                                                          typeof(WpfPopup)));
        }
        
        /// <summary>
        /// Stores whether the environment is active coordinated with <see cref="PopupService.ShellWindow"/>
        /// with popup open/close. <see cref="IMoonlightCanvasHost.TriggerEnvironment"/> is inactive
        /// while popup is opened.
        /// </summary>
        private bool _isEnvironmentActive = true;

        private readonly Environment _env;

        /// <summary>
        /// Initializes a new instance of the <see cref="WpfPopup"/> class.
        /// </summary>
        /// <param name="env">The environment.</param>
        public WpfPopup(Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            // Deactivation is watched through the WinForms Form.Deactivate event, so any other
            // kind of environment window is refused up front.
            if (!(env.GetEnvironmentWindow() is Form))
                throw new NotImplementedException("wpfPopup supports only winforms.Form environment windows");

            _env = env;
        }

        /// <summary>
        /// Gets whether the environment is active coordinated with <see cref="PopupService.ShellWindow"/>
        /// with popup open/close. <see cref="IMoonlightCanvasHost.TriggerEnvironment"/> is inactive
        /// while popup is opened.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is environment active; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnvironmentActive
        {
            get { return _isEnvironmentActive; }
        }

        /// <summary>
        /// Raises the <see cref="DependencyPropertyChangedEventArgs"/> for <see cref="DependencyObject.GetValue"/> changed.
        /// </summary>
        /// <param name="e">Event data</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsOpenProperty)
                HandleIsOpenChanged();
        }

        /// <summary>
        /// Handles the is open changed. Sync with <see cref="PopupService.HandleShellClosing"/> functionality.
        /// </summary>
        private void HandleIsOpenChanged()
        {

            // Subscribing on open and unsubscribing on close keeps at most one handler attached
            // while the popup is shown, and none once it is closed.
            if (IsOpen)
            {
                _isEnvironmentActive = true;
                (_env.GetEnvironmentWindow() as Form).Deactivate += HandleApplicationDeactivation;
            }
            else
                (_env.GetEnvironmentWindow() as Form).Deactivate -= HandleApplicationDeactivation;
        }

        /// <summary>
        /// Handles the application deactivation (lost focus).
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"></see> 
        /// that contains no event data.</param>
        private void HandleApplicationDeactivation(object sender, EventArgs e)
        {
            // Recorded before closing, so code reacting to the close can tell that the main window
            // lost focus.
            _isEnvironmentActive = false;
            // Setting IsOpen raises OnPropertyChanged again, which unsubscribes this handler.
            IsOpen = false;
        }
    }
}
