/*
 * Code-behind for a WPF window that manages logs, holding a LogsVM and an AbacusEnvironment as
 * dependency properties. The public constructor loads the XAML and then sets Environment before
 * VM, so Environment is already set when the VM change callback runs. Assigning a VM makes it the
 * DataContext and, for a LogsVM, starts its refresh command.
 */
namespace LanveRel.Abacus.UI.Management.Logs.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using LanveRel.Abacus.UI.Browser.Data;
    using Prism.Dravovex.Windows;

    /// <summary>
    /// Interaction logic for ManageLogsWindow.xaml
    /// </summary>
    public partial class ManageLogsWindow : WindowBase
    {
        #region Public Static Fields

        /// <summary>
        /// VM_Changed runs each time the stored value actually changes, including a change back to
        /// null.
        /// </summary>
        public static readonly DependencyProperty VMProperty =
            DependencyProperty.Register(
            "VM",
            typeof(LogsVM),
            typeof(ManageLogsWindow),
            new PropertyMetadata(null, VM_Changed));

        public static readonly DependencyProperty EnvironmentProperty =
            DependencyProperty.Register(
            "Environment",
            typeof(AbacusEnvironment),
            typeof(ManageLogsWindow));

        #endregion

        #region Constructors

        private ManageLogsWindow()
        {
            InitializeComponent();
        }

        // ReSharper disable once MemberCanBeProtected.Global
        public ManageLogsWindow(
            AbacusEnvironment env,
            LogsVM vm)
            : this()
        {
            Environment = env;
            // The old value here is null, so any non-null vm raises VM_Changed, which binds the
            // window to it and starts a refresh.
            VM = vm;
        }

        #endregion

        #region Public Properties

        public LogsVM VM
        {
            get { return (LogsVM)GetValue(VMProperty); }

            set { SetValue(VMProperty, value); }
        }

        public AbacusEnvironment Environment
        {
            get { return (AbacusEnvironment)GetValue(EnvironmentProperty); }

            set { SetValue(EnvironmentProperty, value); }
        }

        #endregion

        #region Dependency property call backs

        private static void VM_Changed(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var window = (ManageLogsWindow)d;
            // DataContext is replaced before the type check, so a null value still unbinds the
            // previous view model.
            window.DataContext = e.NewValue;

            if (!(e.NewValue is LogsVM))
            {
                return;
            }

            var vm = e.NewValue as LogsVM;
            vm.RefreshAsyncCommand.Execute();
        }

        #endregion
    }
}
