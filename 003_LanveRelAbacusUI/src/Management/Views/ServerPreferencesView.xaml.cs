/*
 * Code-behind for the server preferences panel. Its static converter fields turn values into
 * visibility, labels and tooltips. Its Model property follows whatever DataContext is assigned: it
 * holds that value when it is a ServerPreferencesVM and null otherwise. On the first Loaded event
 * it can ask that model to load itself. It also exposes a command that picks a data folder through
 * a folder dialog and writes the chosen path back into the model, so the model must be in place
 * before that command runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using LanveRel.Abacus.UI.Management.ViewModels;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.Windows.Messaging;
using FileBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using System.ComponentModel;

namespace LanveRel.Abacus.UI.Management.Views
{
    public partial class ServerPreferencesView
    {
        /// <summary>
        /// Takes two values: a Boolean loading flag and an UpdateStatus. The indicator is visible
        /// when either the flag is true or an update is in progress. For example, (false,
        /// Restarting) gives Visible and (false, NotUpdating) gives Collapsed. A wrong number of
        /// values or wrong types also collapse it.
        /// </summary>
        public static readonly GenericMultiValueConverter WaitInidactionVisibilityProvider = new GenericMultiValueConverter(args =>
        {
            if (args.Length == 2 && args[0] is Boolean && args[1] is ServerPreferencesVM.UpdateStatus)
            {
                return ((Boolean)args[0] || (ServerPreferencesVM.UpdateStatus)args[1] != ServerPreferencesVM.UpdateStatus.NotUpdating) ? Visibility.Visible : Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        });

        /// <summary>
        /// Loading takes priority over the update status: (true, Updating) still yields the loading
        /// title. With NotUpdating, or with values of the wrong shape, there is no title (null).
        /// </summary>
        public static readonly GenericMultiValueConverter WaitInidactionTitleProvider = new GenericMultiValueConverter(args =>
        {
            if (args.Length == 2 && args[0] is Boolean && args[1] is ServerPreferencesVM.UpdateStatus)
            {
                if ((Boolean)args[0]) return ServerPreferences.lbl_windowLoading;
                switch ((ServerPreferencesVM.UpdateStatus)args[1])
                {
                    case ServerPreferencesVM.UpdateStatus.Restarting:
                        return ServerPreferences.lbl_windowRestartServer;
                    case ServerPreferencesVM.UpdateStatus.Updating:
                        return ServerPreferences.lbl_windowSaving;
                    default:
                        return null;
                }
            }

            return null;
        });

        /// <summary>
        /// The tooltip depends on whether browsing is enabled: false gives the disabled tooltip and
        /// true gives the normal one.
        /// </summary>
        public static readonly GenericConverter<Boolean, string> BrowseDataDirectoryTooltipProvider = new GenericConverter<bool, string>(args =>
            {
                return !args.Value ? ServerPreferences.button_Browse_disabledTooltip : ServerPreferences.button_Browse_tooltip;
            });

        /// <summary>
        /// False yields the MoreSettings label and true yields LessSettings.
        /// </summary>
        public static readonly GenericConverter<Boolean, string> ExpanderTitleProvider = new GenericConverter<bool, string>(args =>
        {
            return !args.Value ? ServerPreferences.MoreSettings : ServerPreferences.LessSettings;
        });

        /// <summary>
        /// A positive core count is shown as a plain number, so 4 gives "4". Zero or a negative
        /// value shows the SafeMode text instead.
        /// </summary>
        public static readonly GenericConverter<Int32, string> CoresNumberValProvider = new GenericConverter<Int32, string>(args =>
        {
            if (args.Value > 0) return args.Value.ToString();
            return ServerPreferences.SafeMode;
        });

        /// <summary>
        /// Values of 80 or less get a percent sign, so 50 gives "50%". A value of 81 or more shows
        /// the Dynamic text. Negative values pass through as well, so -1 gives "-1%".
        /// </summary>
        public static readonly GenericConverter<Int32, string> MemPercentageValProvider = new GenericConverter<Int32, string>(args =>
        {
            if (args.Value < 81) return args.Value.ToString() + "%";
            return ServerPreferences.Dynamic;
        });

        private GenericCommand _browseDataLocationCommand;
        public GenericCommand BrowseDataLocationCommand
        {
            get
            {
                // The command is built once and cached. It can execute only when a model exists
                // and that model's parent view model reports IsLocalHost.
                return _browseDataLocationCommand ?? (_browseDataLocationCommand = new GenericCommand(o =>
                    {
                        // The dialog opens on the model's current data directory, so the user
                        // starts from the existing value.
                        var dialog = new FileBrowserDialog();
                        dialog.RootFolder = System.Environment.SpecialFolder.Desktop;
                        dialog.ShowNewFolderButton = true;
                        dialog.Description = ServerPreferences.DataFolderDialogDescription;
                        dialog.SelectedPath = Model.DefaultDataDirectory;

                        // If the dialog is cancelled or closed without OK, DefaultDataDirectory is
                        // left unchanged.
                        if (dialog.ShowDialog((IWin32Window)System.Windows.Window.GetWindow(this)) != System.Windows.Forms.DialogResult.OK)
                        {
                            return null;
                        }

                        // An empty selection is ignored, so the model never receives an empty path
                        // from this dialog.
                        if (String.IsNullOrEmpty(dialog.SelectedPath)) { return null; }

                        Model.DefaultDataDirectory = dialog.SelectedPath;
                        return null;
                    }, o => Model != null && Model.ParentViewModel.IsLocalHost));
            }
        }

        #region Model Property

        /// <summary>
        /// Read-only dependency property: the key stays inside this class, and only the private
        /// setter, driven by DataContext changes, assigns it.
        /// </summary>
        public static readonly DependencyPropertyKey ModelPropertyKey = DependencyProperty.RegisterReadOnly("Model", typeof(ServerPreferencesVM), typeof(ServerPreferencesView), new PropertyMetadata(null));
        public static readonly DependencyProperty ModelProperty = ModelPropertyKey.DependencyProperty;
        public ServerPreferencesVM Model
        {
            get { return (ServerPreferencesVM)GetValue(ModelProperty); }
            private set { SetValue(ModelPropertyKey, value); }
        }
        #endregion Model Property

        #region IsLoadingModelOnLoad Property
        /// <summary>
        /// Defaults to false. It is read only once, when the view is first loaded.
        /// </summary>
        public static readonly DependencyProperty IsLoadingModelOnLoadProperty = DependencyProperty.Register("IsLoadingModelOnLoad", typeof(Boolean), typeof(ServerPreferencesView), new PropertyMetadata(false));
        public Boolean IsLoadingModelOnLoad
        {
            get { return (Boolean)GetValue(IsLoadingModelOnLoadProperty); }
            set { SetValue(IsLoadingModelOnLoadProperty, value); }
        }
        #endregion IsLoadingModelOnLoad Property
        #region C'tors
        public ServerPreferencesView() : base()
        {
            this.InitializeComponent();

            // Loading of the model is deferred to the Loaded event so that DataContext, and with
            // it Model, has had a chance to be set.
            this.Loaded += HandleLoaded;
        }
        #endregion C'tors

        #region Methods
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Keeps Model in step with DataContext. A context of another type sets Model to null,
            // which also disables the browse command.
            if (e.Property == DataContextProperty) Model = (e.NewValue as ServerPreferencesVM);
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the load run at most once, even if the view is unloaded
            // and loaded again.
            this.Loaded -= HandleLoaded;

            // Both conditions must hold. Without a model, or with the flag left false, the view
            // never triggers LoadModelCommand itself.
            if (IsLoadingModelOnLoad && Model != null)
            {
                Model.LoadModelCommand.Execute();
            }

        }
        #endregion Methods
    }
}
