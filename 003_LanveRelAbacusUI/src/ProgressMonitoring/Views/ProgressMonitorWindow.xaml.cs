/*
 * Hosts a progress monitor view model as its DataContext and follows its change notifications.
 * When IsEnded turns true, the window either closes or brings itself forward, depending on
 * IsShutOnEnded. When IsErrored turns true, it always brings itself forward. In both cases it
 * first stops listening, so only the first outcome is acted on. Closing the window schedules the
 * model's Dispose in a timer callback.
 */
using System;
using System.Windows;
using LanveRel.Abacus.UI.ProgressMonitoring.ViewModels;
using Prism.Dravovex.Windows;
using Prism.Runtime.Base;
using System.ComponentModel;

namespace LanveRel.Abacus.UI.ProgressMonitoring.Views
{
    public partial class ProgressMonitorWindow : WindowBase
    {
        /// <summary>
        /// Reached only through the public constructor, which chains here so the XAML is loaded
        /// before the DataContext is assigned.
        /// </summary>
        private ProgressMonitorWindow()
            : base()
        {
            InitializeComponent();
        }

        public ProgressMonitorWindow(ProgressMonitorBase vm)
            : this()
        {
            DataContext = vm;
            // With a null model no handler is attached, and OnClosed skips the disposal.
            if (vm != null)
                vm.PropertyChanged += new PropertyChangedEventHandler(vm_PropertyChanged);
        }

        // =================================================================================
        // OVERRIDES

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // We need to give it a delay before disposing, so the client doesn't dispose
            // right in the middle of a ping to the instance
            if (DataContext != null)
                TimerService.Run(TimeSpan.FromSeconds(0),
                    delegate(object o)
                    {
                        (DataContext as ProgressMonitorBase).Dispose();
                        return false;
                    });
        }

        // =================================================================================
        // EVENT HANDLERS

        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // if the operation is completed and the default mode is to close - close the window
            if (e.PropertyName.Equals("IsEnded") && (DataContext as ProgressMonitorBase).IsEnded)
            {
                (DataContext as ProgressMonitorBase).PropertyChanged -= vm_PropertyChanged;
                // Reached after unsubscribing, so this runs at most once. Attach and detach
                // monitors built with the parameterless constructor have IsShutOnEnded true and
                // close here.
                if ((DataContext as ProgressMonitorBase).IsShutOnEnded)
                {
                    Close();
                    return;
                }
                // otherwise, make sure the focus is set to the window
                if (!IsLoaded || !IsVisible)
                    Show();

                // A window hidden by RunInBackground_Click is shown again, restored if minimized,
                // and activated so the finished result is visible.
                WindowState = WindowState.Normal;
                Activate();
                Focus();
            }
            else 
                if (e.PropertyName.Equals("IsErrored") && (DataContext as ProgressMonitorBase).IsErrored)
                {
                    (DataContext as ProgressMonitorBase).PropertyChanged -= vm_PropertyChanged;
                    // An error never closes the window, whatever IsShutOnEnded says; the window is
                    // redisplayed so the error text can be read.
                    if (!IsLoaded || !IsVisible)
                        Show();

                    WindowState = WindowState.Normal;
                    Activate();
                    Focus();
                }
        }

        private void RunInBackground_Click(object sender, RoutedEventArgs e)
        {
            // Only hides the window. The model keeps receiving events, and a later end or error
            // shows the window again through vm_PropertyChanged.
            Hide();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ProgressMonitorBase).PropertyChanged -= vm_PropertyChanged;
            // The handler is detached first, so no later end or error reopens the window; OnClosed
            // then schedules the model's Dispose.
            Close();
        }
    }
}
