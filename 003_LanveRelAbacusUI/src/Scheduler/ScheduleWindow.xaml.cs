/*
 * Shows a modal dialog for editing a schedule and copies the edited schedule back into the
 * ScheduleInfo it was given. Every public constructor goes through the private one so that
 * InitializeComponent runs first, then sets ScheduleInfo and optionally Environment and the title.
 * The two values are dependency properties, so bindings in the XAML can see them. The Update
 * button validates the embedded scheduleView against Environment and closes with DialogResult true
 * only when validation passes.
 */
namespace LanveRel.Abacus.UI.Scheduler
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using LanveRel.Abacus.UI.Browser.Data;
    using LanveRel.InformationSourceManager.Abacus.Model;
    using LanveRel.Abacus.UI.Resources.Localized;
    using Prism.Dravovex.Windows;

    /// <summary>
    /// Interaction logic for ScheduleWindow.xaml
    /// </summary>
    public partial class ScheduleWindow : WindowBase
    {
        #region Dependency Properties.
        public static readonly DependencyProperty ScheduleInfoProperty =
            DependencyProperty.Register("ScheduleInfo", typeof(ScheduleInfo), typeof(ScheduleWindow), new PropertyMetadata(null, new PropertyChangedCallback(ScheduleInfo_ValueChanged)));
        public static readonly DependencyProperty EnvironmentProperty =
            DependencyProperty.Register("Environment", typeof(AbacusEnvironment), typeof(ScheduleWindow), new PropertyMetadata(null));       
        #endregion

        private ScheduleWindow()
        {
            this.InitializeComponent();
        }
        public ScheduleWindow(ScheduleInfo info)
            : this()
        {
            // Set after InitializeComponent so that bindings on ScheduleInfo in the XAML are
            // already in place when the value arrives.
            ScheduleInfo = info;
        }

        public ScheduleWindow(ScheduleInfo info, AbacusEnvironment env)
            : this(info)
        {
            Environment = env;
        }
        /// <summary>
        /// Chains to the one-argument constructor and then sets Environment itself. When cloud is
        /// null, the title stays as the XAML sets it; otherwise the cloud name is formatted into
        /// the localized title.
        /// </summary>
        public ScheduleWindow(ScheduleInfo info, AbacusEnvironment env, AvailableCloud cloud)
            : this(info)
        {
            Environment = env;
            if (cloud != null)
                this.Title = string.Format(Scheduler.window_title, cloud.Name);
        }
        static ScheduleWindow This(DependencyObject d)
        {
            return d as ScheduleWindow;
        }
        #region Event Handlers
        private static void ScheduleInfo_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region Properties
        public ScheduleInfo ScheduleInfo
        {
            get { return (ScheduleInfo)GetValue(ScheduleInfoProperty); }
            set { SetValue(ScheduleInfoProperty, value); }
        }

        public AbacusEnvironment Environment
        {
            get { return (AbacusEnvironment)GetValue(EnvironmentProperty); }
            set { SetValue(EnvironmentProperty, value); }
        }

        #endregion

        #region - Buttons Events -
        /// <summary>
        /// Setting DialogResult needs the window to have been opened with ShowDialog, as WPF
        /// requires, and the caller reads false as cancelled.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The window stays open when validation fails, so the user can correct the form.
            // ScheduleInfo is left untouched in that case.
            if (!scheduleView.IsValidForm(true, Environment))
            {
                return;
            }
            // ScheduleInfo must be non-null here, because the edited result is written into its
            // inner ScheduleInfo rather than replacing the property.
            ScheduleInfo.ScheduleInfo = scheduleView.Result;
            this.DialogResult = true;
            this.Close();
        }
        #endregion
    }
}
