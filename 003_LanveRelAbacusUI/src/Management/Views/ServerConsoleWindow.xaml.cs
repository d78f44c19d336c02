/*
 * Hosts the server console view model in a WPF window and supplies three static multi-value
 * converters that the window's bindings can use to turn pairs of booleans into a visibility or a
 * status text. `LoadWindow` takes the view model from the console environment and assigns it as
 * `DataContext`. `OnPropertyChanged` mirrors that value into the read-only `Model` dependency
 * property. Once the window is shown, the first `Loaded` event selects the environment's local
 * server. Closing the window clears that selection again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.Windows;
using Environment = Prism.Runtime.AES.Host.Environment;
using LanveRel.Abacus.UI.Management.ViewModels;
using System.ComponentModel;

namespace LanveRel.Abacus.UI.Management.Views
{
    /// <summary>
    /// Interaction logic for ServerConsoleWindow.xaml
    /// </summary>
    public partial class ServerConsoleWindow : AppWindow
    {
        /// <summary>
        /// Visible only when it gets exactly two booleans, the first true and the second false. For
        /// example, (true, false) gives Visible and (true, true) gives Collapsed. A wrong count or
        /// a non-boolean argument also gives Collapsed.
        /// </summary>
        public static readonly GenericMultiValueConverter ConnectionErrorVisibilityResolver = new GenericMultiValueConverter(args =>
        {
            Visibility visible = Visibility.Collapsed;
            if (args.Length != 2 || !(args[0] is bool) || !(args[1] is bool))
            {
                return visible;
            }

            // first arg - mode
            // second arg - connection error

            bool mode = (bool)args[0];
            bool isConnError = (bool)args[1];

            if (mode && !isConnError)
            {
                visible = Visibility.Visible;
            }

            return visible;
        });

        /// <summary>
        /// Visible when either flag is true, so (false, true) gives Visible. Two false flags or
        /// malformed arguments give Collapsed.
        /// </summary>
        public static readonly GenericMultiValueConverter StartingStoppingServerVisibilityProvider = new GenericMultiValueConverter(args =>
        {
            Visibility visible = Visibility.Collapsed;
            if (args.Length != 2 || !(args[0] is bool) || !(args[1] is bool))
            {
                return visible;
            }

            // first arg - starting
            // second arg - stopping

            bool isNowStarting = (bool)args[0];
            bool isNowStopping = (bool)args[1];

            if (isNowStarting || isNowStopping)
            {
                visible = Visibility.Visible;
            }

            return visible;
        });
        /// <summary>
        /// The starting flag wins: (true, true) yields "Starting...". When neither flag is set, or
        /// the arguments are malformed, it yields an empty string.
        /// </summary>
        public static readonly GenericMultiValueConverter StartingStoppingServerTextProvider = new GenericMultiValueConverter(args =>
        {
            string text = string.Empty;
            const string starting = "Starting...";
            const string stopping = "Stopping...";
            if (args.Length != 2 || !(args[0] is bool) || !(args[1] is bool))
            {
                return text;
            }

            // first arg - starting
            // second arg - stopping

            bool isNowStarting = (bool)args[0];
            bool isNowStopping = (bool)args[1];

            if (isNowStarting)
            {
                text = starting;
            }
            else if (isNowStopping)
            {
                text = stopping;
            }

            return text;
        });

        #region Dependency Properties
        //Registering a ViewModel as a DependencyProperty
        public static readonly DependencyPropertyKey ModelPropertyKey =
            DependencyProperty.RegisterReadOnly("Model", typeof(ServerConsoleVM), typeof(ServerConsoleWindow),
                new PropertyMetadata(null,
                    new PropertyChangedCallback(ServerConsoleWindow.HandleModelChanged)
                    ));

        /// <summary>
        /// Public identifier for reading and binding. Writing needs `ModelPropertyKey`, which only
        /// the private setter uses.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = ModelPropertyKey.DependencyProperty;

        private static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets the ViewModel of the server console.
        /// </summary>
        public ServerConsoleVM Model
        {
            get { return (ServerConsoleVM)GetValue(ModelProperty); }
            private set { SetValue(ModelPropertyKey, value); }
        }

        #endregion //Dependency Properties

        #region .ctor
        public ServerConsoleWindow()
            : base()
        {
            this.InitializeComponent();
            // The handler reads `Model`, so `DataContext` must already hold a `ServerConsoleVM`
            // when the window first loads.
            this.Loaded += HandleLoaded;
        }

        #endregion //.ctor

        public ServerConsoleEnvironment ConsoleEnvironment
        {
            // Null when the hosting environment is not a `ServerConsoleEnvironment`; `LoadWindow`
            // would then fail when it reads the view model from it.
            get { return this.Environment as ServerConsoleEnvironment; }
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // Detaching first makes the local-server selection run only on the first load.
            this.Loaded -= this.HandleLoaded;
            this.Model.Servers.Selected = this.Model.Environment.LocalServer;
        }

        #region Events callbacks

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Keeps `Model` in sync with `DataContext`. Any value that is not a `ServerConsoleVM`
            // sets `Model` to null through the `as` cast.
            if (e.Property == FrameworkElement.DataContextProperty)
            {
                this.Model = e.NewValue as ServerConsoleVM;              
            }
        }

        /// <summary>
        /// Clearing the selected server before the base closing logic runs means the shared view
        /// model no longer points at a server after this window goes away.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Clean leftovers
            this.Model.Servers.Selected = null;

            // Just pass the message forward
            base.OnClosing(e);
        }

        /// <summary>
        /// Predicative check whether we can close current window.
        /// </summary>
        protected override bool CanCloseWindow()
        {
            return true;
        }

        #endregion //Events callbacks

        #region Overrides

        public override void LoadWindow(Environment environment, WindowLoadBehavior loadBehavior)
        {
            base.LoadWindow(environment, loadBehavior);
            // `DataContext` is assigned before `Show`, so `Model` is already populated when
            // `Loaded` fires and selects the local server.
            this.DataContext = this.ConsoleEnvironment.ServerConsoleViewModel;
            this.Show();
            this.Activate();
        }

        #endregion //Overrides

        #region Private methods

        /// <summary>
        /// Handles property changes of the licensing view model.
        /// </summary>
        private void HandleLicensingViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        #endregion //Private methods
    }
}
