/*
 * A toolbar item that shows an inline editor for naming a new cube and then asks the environment
 * to create it. The ShowNewCubeEditor command sets a read-only visibility property. Its change
 * handler clears the editor's name and starts two named timers, one to focus the editor and one to
 * check whether it should close. Rename events raised by the editor close it or pass the typed
 * name to the environment's CreateNewCloudCommand. Environment is read from the inherited
 * AppWindow.EnvironmentProperty and copied into DataContext.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Windows;

namespace LanveRel.Abacus.UI.Window
{
	/// <summary>
	/// Interaction logic for NewCubeToolbarItem.xaml
	/// </summary>
    public partial class NewCubeToolbarItem
    {
        #region Commands

        /// <summary>
        /// Created on the first read of ShowNewCubeEditor, so later reads return the same instance;
        /// executing it only sets IsNewCubeEditorVisible to true and returns null.
        /// </summary>
        private GenericCommand _showNewCubeEditor;
        public GenericCommand ShowNewCubeEditor
        {
            get
            {
                if (_showNewCubeEditor == null)
                    _showNewCubeEditor = new GenericCommand(o => { IsNewCubeEditorVisible = true; return null; });

                return _showNewCubeEditor;
            }
        }

        #endregion

        #region IsNewCubeEditorVisible

        /// <summary>
        /// Registered read-only, so only code holding this key, the private setter here, can change
        /// it; the default is false and every change goes to HandleIsNewCubeEditorVisibleChanged.
        /// </summary>
        public static DependencyPropertyKey IsNewCubeEditorVisiblePropertyKey =
            DependencyProperty.RegisterReadOnly("IsNewCubeEditorVisible", typeof(bool), typeof(NewCubeToolbarItem), new FrameworkPropertyMetadata(false, HandleIsNewCubeEditorVisibleChanged));

        public static DependencyProperty IsNewCubeEditorVisibleProperty = IsNewCubeEditorVisiblePropertyKey.DependencyProperty;

        private static void HandleIsNewCubeEditorVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (NewCubeToolbarItem)d;

            if ((bool)e.NewValue)
            {
                // The name is cleared on each show, so a name left from an earlier attempt is not
                // shown again.
                control._newCubeEditor.CurrentName = string.Empty;
                TimeSpan timeout = TimeSpan.FromMilliseconds(100);
                // The callback returns true while the editor is not yet loaded and returns false
                // once it has been given focus.
                TimerService.Run(timeout, o =>
                {
                    if (!control._newCubeEditor.IsLoaded)
                        return true;
                    control._newCubeEditor.Focus();
                    return false;
                }
                , "abacusUI_toolbar_GiveFocus");

                timeout = TimeSpan.FromMilliseconds(250);
                TimerService.Run(timeout, o =>
                {
                    // When the item is unloaded or has no environment, the editor is hidden and
                    // its rename ended.
                    if (!control.IsLoaded || control.Environment == null)
                    {
                        control.IsNewCubeEditorVisible = false;
                        control._newCubeEditor.EndRenameCommand.Execute(null);
                        return false;
                    }

                    // When the item is not visible within the application window, only the
                    // editor's rename is ended here.
                    if (!DependencyTools.IsVisible(control, control.Environment.ApplicationWindow))
                    {
                        control._newCubeEditor.EndRenameCommand.Execute(null);
                        return false;
                    }

                    return true;
                }
                , "abacusUI_toolbar_NewCubeCheckup");
            }
            else
            {
                // Timers are killed by the same names they were started with, so hiding stops both
                // the focus attempt and the checkup.
                TimerService.Kill("abacusUI_toolbar_GiveFocus");
                TimerService.Kill("abacusUI_toolbar_NewCubeCheckup");
            }
        }

        [Bindable(true)]
        public bool IsNewCubeEditorVisible
        {
            get { return (bool)GetValue(IsNewCubeEditorVisibleProperty); }
            private set { SetValue(IsNewCubeEditorVisiblePropertyKey, value); }
        }

        #endregion

        public NewCubeToolbarItem()
		{
            InitializeComponent();

            // Limits the cube name to characters that are valid in a file name.
            _newCubeEditor.InvalidCharacters = System.IO.Path.GetInvalidFileNameChars();

            AddHandler(RenameControl.RenameAppliedEvent, new RoutedGenericHandler<string>(HandleNewCubeApplied));
            AddHandler(RenameControl.RenameEndedEvent, new RoutedEventHandler(HandleNewCubeEnded));
            AddHandler(RenameControl.RenameStartedEvent, new RoutedEventHandler(HandleNewCubeStarted));
        }

        public RenneTiaManagerEnvironment Environment
        {
            get { return (RenneTiaManagerEnvironment)GetValue(AppWindow.EnvironmentProperty); }
        }

        #region Overrides

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Copying the environment into DataContext lets the XAML bind directly to its members.
            if (e.Property == AppWindow.EnvironmentProperty)
                DataContext = e.NewValue;
        }
        #endregion

        #region Popup Actions

        private void HandleRemovalFromPopup(object sender, RoutedEventArgs e)
        {
            IsNewCubeEditorVisible = false;
        }

        private void HandleNewCubeStarted(object sender, RoutedEventArgs e)
        {
        }

        private void HandleNewCubeEnded(object sender, RoutedEventArgs e)
        {
            IsNewCubeEditorVisible = false;
        }

        private void HandleNewCubeApplied(object sender, RoutedGenericArgs<string> e)
        {
            var environment = Environment;

            // When the item sits inside a FlyingPopup that has a host, that host is hidden before
            // the command runs.
            FlyingPopup popup = DependencyTools.FindAncestorPopup<FlyingPopup>(this);
            if (popup != null && popup.Host != null)
                popup.Host.Hide();

            // e.Args is the name applied in the editor.
            environment.CreateNewCloudCommand.Execute(e.Args);
        }

        #endregion
    }
}
