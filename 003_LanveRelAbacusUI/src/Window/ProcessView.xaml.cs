/*
 * Lets the user choose a target server and a processing mode for one cloud, and keeps a
 * CloudProcessInfo in step with those choices. Assigning ProcessInfo drives the rest. It sets
 * Environment, which fills Servers. It then sets Cloud, which fills CloudName, Server and
 * IsProcessedCloud, and finally the mode flags and the row count. The four mode flags act as one
 * radio group through their change callbacks: each one turned on switches the others off and
 * writes its ProcessType back into ProcessInfo. A server change decides whether Delta is allowed,
 * and withdrawing Delta forces Full. The row option writes either the count or -1 back into
 * ProcessInfo.
 */
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Scheduler;
using LanveRel.Abacus.UI.Wizard.Views.Connectivity;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Dravovex.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LanveRel.Abacus.UI.Resources.Localized;
using RenneTia.Shared.Types;

namespace LanveRel.Abacus.UI.Window
{
    public partial class ProcessView : UserControl
    {
        #region Properties

        public static readonly DependencyProperty CloudProperty = DependencyProperty.Register("Cloud", typeof(AvailableCloud), typeof(ProcessView), new PropertyMetadata(null, Cloud_Changed));
        public static readonly DependencyProperty CloudNameProperty = DependencyProperty.Register("CloudName", typeof(string), typeof(ProcessView), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Defaults to true but is set to false when Cloud is cleared, so a view with no cloud
        /// reads as not processed.
        /// </summary>
        public static readonly DependencyProperty IsProcessedCloudProperty = DependencyProperty.Register("IsProcessedCloud", typeof(bool), typeof(ProcessView), new PropertyMetadata(true));
        public static readonly DependencyProperty ServersProperty = DependencyProperty.Register("Servers", typeof(AvailableServers), typeof(ProcessView), new PropertyMetadata(null));
        public static readonly DependencyProperty ServerProperty = DependencyProperty.Register("Server", typeof(AvailableServer), typeof(ProcessView), new PropertyMetadata(null, Server_Chnanged));
        public static readonly DependencyProperty ProcessInfoProperty = DependencyProperty.Register("ProcessInfo", typeof(CloudProcessInfo), typeof(ProcessView), new PropertyMetadata(null, ProcessInfo_ValueChanged));
        public static readonly DependencyProperty EnvironmentProperty = DependencyProperty.Register("Environment", typeof(AbacusEnvironment), typeof(ProcessView), new PropertyMetadata(null, Environment_Changed));

        /// <summary>
        /// Defaults to true, so the Full Update Existing option starts selected. WPF runs a change
        /// callback only when the value actually changes, so setting this flag to true again does
        /// not clear the other flags.
        /// </summary>
        public static readonly DependencyProperty IsFullUpdateExistingProcessProperty = DependencyProperty.Register("IsFullUpdateExistingProcess", typeof(bool), typeof(ProcessView), new PropertyMetadata(true, IsFullUpdateExistingProcess_ValueChanged));
        public static readonly DependencyProperty IsFullProcessProperty = DependencyProperty.Register("IsFullProcess", typeof(bool), typeof(ProcessView), new PropertyMetadata(false, IsFullProcess_ValueChanged));
        public static readonly DependencyProperty IsCustomProcessProperty = DependencyProperty.Register("IsCustomProcess", typeof(bool), typeof(ProcessView), new PropertyMetadata(false, IsCustomProcess_ValueChanged));
        public static readonly DependencyProperty IsDeltaProcessProperty = DependencyProperty.Register("IsDeltaProcess", typeof(bool), typeof(ProcessView), new PropertyMetadata(false, IsDeltaProcess_ValueChanged));
        /// <summary>
        /// Defaults to true, so Delta stays allowed until a loaded view sees a server change that
        /// rules it out.
        /// </summary>
        public static readonly DependencyProperty AllowDeltaProcessProperty = DependencyProperty.Register("AllowDeltaProcess", typeof(bool), typeof(ProcessView), new PropertyMetadata(true, AllowDeltaProcess_ValueChanged));

        public static readonly DependencyProperty IsQuickProcessProperty = DependencyProperty.Register("IsQuickProcess", typeof(bool), typeof(ProcessView), new PropertyMetadata(false, IsQuickProcess_ValueChanged));
        /// <summary>
        /// A count of 100 is shown until a ProcessInfo with a positive NumberOfRows replaces it. A
        /// ProcessInfo with zero or a negative count leaves the current value unchanged.
        /// </summary>
        public static readonly DependencyProperty NumberOfRowsProperty = DependencyProperty.Register("NumberOfRows", typeof(long), typeof(ProcessView), new PropertyMetadata(100L, NumberOfRows_ValueChanged));

        #endregion

        #region ClrProperties

        public AvailableCloud Cloud
        {
            get { return (AvailableCloud)GetValue(CloudProperty); }
            set { SetValue(CloudProperty, value); }
        }

        public string CloudName
        {
            get { return (string)GetValue(CloudNameProperty); }
            set { SetValue(CloudNameProperty, value); }
        }

        public bool IsProcessedCloud
        {
            get { return (bool)GetValue(IsProcessedCloudProperty); }
            set { SetValue(IsProcessedCloudProperty, value); }
        }

        public AvailableServers Servers
        {
            get { return (AvailableServers)GetValue(ServersProperty); }
            set { SetValue(ServersProperty, value); }
        }

        public AvailableServer Server
        {
            get { return (AvailableServer)GetValue(ServerProperty); }
            set { SetValue(ServerProperty, value); }
        }

        public CloudProcessInfo ProcessInfo
        {
            get { return (CloudProcessInfo)GetValue(ProcessInfoProperty); }
            set { SetValue(ProcessInfoProperty, value); }
        }

        public AbacusEnvironment Environment
        {
            get { return (AbacusEnvironment)GetValue(EnvironmentProperty); }
            set { SetValue(EnvironmentProperty, value); }
        }

        public bool IsFullUpdateExistingProcess
        {
            get { return (bool)GetValue(IsFullUpdateExistingProcessProperty); }
            set { SetValue(IsFullUpdateExistingProcessProperty, value); }
        }

        public bool IsFullProcess
        {
            get { return (bool)GetValue(IsFullProcessProperty); }
            set { SetValue(IsFullProcessProperty, value); }
        }

        public bool IsCustomProcess
        {
            get { return (bool)GetValue(IsCustomProcessProperty); }
            set { SetValue(IsCustomProcessProperty, value); }
        }

        public bool IsDeltaProcess
        {
            get { return (bool)GetValue(IsDeltaProcessProperty); }
            set { SetValue(IsDeltaProcessProperty, value); }
        }

        public bool AllowDeltaProcess
        {
            get { return (bool)GetValue(AllowDeltaProcessProperty); }
            set { SetValue(AllowDeltaProcessProperty, value); }
        }

        public bool IsQuickProcess
        {
            get { return (bool)GetValue(IsQuickProcessProperty); }
            set { SetValue(IsQuickProcessProperty, value); }
        }

        public long NumberOfRows
        {
            get { return (long)GetValue(NumberOfRowsProperty); }
            set { SetValue(NumberOfRowsProperty, value); }
        }

        #endregion

        #region Constructor

        public ProcessView()
        {
            InitializeComponent();
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Opens the connectivity dialog and, if it succeeds, either refreshes the credentials of a
        /// server already in the environment or registers and selects a new one.
        /// </summary>
        private void btnAddServer_Click(object sender, RoutedEventArgs e)
        {
            ConnectionArgs connArgs = new ConnectionArgs(Environment);
            var window = new ConnectivityWindow(connArgs);

            // The dialog is modal, so connArgs holds the user's outcome once this returns.
            Environment.ApplicationWindow.ShowChildDialog(window);

            if (connArgs.Result != ConnectionArgs.ConnectivityResult.Success)
                return;

            // Looks the server up by address and descriptive name together. A match on only one of
            // the two counts as a new server.
            AvailableServer server = Environment.Servers[connArgs.Server, connArgs.ServerDescriptiveName];

            // For a known server only the credentials are replaced. The Server selection is not
            // changed and ServerHistory is not updated.
            if (server != null)
            {
                server.User = connArgs.User;
                server.Password = connArgs.Password;
                return;
            }

            ServerHistory.Update(new ServerCredentials(connArgs.ServerDescriptiveName, connArgs.Server, connArgs.User, connArgs.Password));
            // Servers is the collection that Environment_Changed copied from the environment. The
            // new entry becomes the selected Server, which runs Server_Chnanged.
            this.Server = this.Servers.Add(Environment, connArgs.ServerDescriptiveName, connArgs.Server, connArgs.User, connArgs.Password);
        }

        private void txtSchedule_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HandleScheduling();
        }

        private void txtPlugins_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HandlePlugins();
        }

        /// <summary>
        /// Needs Cloud and Environment to be set. Opens a modal ScheduleWindow with the cloud's
        /// schedule info.
        /// </summary>
        private void HandleScheduling()
        {
            var scheduleWindow = new ScheduleWindow(Cloud.Cloud.ScheduleSyncInfo, Environment, Cloud);

            Environment.ApplicationWindow.ShowChildDialog(scheduleWindow);
        }

        private void HandlePlugins()
        {
            Cloud.EditPluginsCommand.Execute();
        }
        #endregion

        #region Logic
        /// <summary>
        /// Returns null for any object that is not a ProcessView.
        /// </summary>
        private static ProcessView This(DependencyObject d)
        {
            return d as ProcessView;
        }

        /// <summary>
        /// Clearing the cloud also clears the server and marks the view as not processed. Otherwise
        /// the server is derived from where the cloud lives.
        /// </summary>
        private static void Cloud_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var v = This(d);
            var cloud = e.NewValue as AvailableCloud;

            if (cloud == null)
            {
                v.CloudName = null;
                v.Server = null;
                v.IsProcessedCloud = false;

                return;
            }

            v.CloudName = cloud.Name;
            // A cloud whose parent is an OfflineServer is pointed at the local server from
            // Environment.Servers.GetLocal(). This reads Environment, which is why
            // ProcessInfo_ValueChanged sets Environment before Cloud.
            v.Server = cloud.ParentViewModel as OfflineServer != null ? v.Environment.Servers.GetLocal() : cloud.ParentViewModel;
            v.IsProcessedCloud = cloud.IsProcessed;
        }

        /// <summary>
        /// Does nothing before the control is loaded, so a Server assigned while ProcessInfo is
        /// applied to an unloaded view leaves AllowDeltaProcess as it was.
        /// </summary>
        private static void Server_Chnanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var v = This(d);

            if (!v.IsLoaded)
                return;

            var server = e.NewValue as AvailableServer;

            // Delta stays allowed only for a real server that already holds a cloud named
            // CloudName. For example, switching to a server without that cloud sets
            // AllowDeltaProcess to false, and its callback then selects Full.
            v.AllowDeltaProcess = server != null && !(server is OfflineServer) && server.Clouds[v.CloudName] != null;
        }

        /// <summary>
        /// Copies a new ProcessInfo into the view's properties. Each mode flag set to true runs its
        /// radio callback, which clears the others and writes the type back. Flags set to false
        /// trigger nothing beyond the stored change.
        /// </summary>
        private static void ProcessInfo_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var v = This(d);
            var info = e.NewValue as CloudProcessInfo;

            // Environment is set before Cloud because Cloud_Changed needs Environment.Servers when
            // the cloud sits on an OfflineServer.
            v.Environment = (info == null) ? null : info.Environment;

            if (info == null)
                return;

            v.Cloud = info.Cloud;
            v.IsCustomProcess = info.ProcessType == ProcessType.Custom;
            // A cloud on an OfflineServer always ends up as Full Update Existing, whatever
            // ProcessType says.
            v.IsFullUpdateExistingProcess = info.ProcessType == ProcessType.FullUpdateExisting || (info.Cloud.ParentViewModel as OfflineServer != null);
            v.IsFullProcess = info.ProcessType == ProcessType.Full;
            // Delta is never selected for a cloud on an OfflineServer.
            v.IsDeltaProcess = info.ProcessType == ProcessType.Delta && !(info.Cloud.ParentViewModel is OfflineServer);
            // A positive row count ticks the Rows option. Zero or a negative count leaves it
            // unticked.
            v.IsQuickProcess = info.NumberOfRows > 0;

            if (info.NumberOfRows > 0)
                v.NumberOfRows = info.NumberOfRows;
        }

        private static void Environment_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProcessView v = This(d);
            AbacusEnvironment env = e.NewValue as AbacusEnvironment;
            v.Servers = env == null ? null : env.Servers;
        }

        #region Radio Buttons
        /// <summary>
        /// Ignores being turned off. Turning on clears the other three flags, whose own callbacks
        /// ignore false, then writes FullUpdateExisting and a row count of 0 into ProcessInfo if
        /// one is set.
        /// </summary>
        private static void IsFullUpdateExistingProcess_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!((bool)e.NewValue))
                return;

            ProcessView v = This(d);

            v.IsCustomProcess = false;
            v.IsFullProcess = false;
            v.IsDeltaProcess = false;

            if (v.ProcessInfo == null)
                return;

            v.ProcessInfo.ProcessType = ProcessType.FullUpdateExisting;
            v.ProcessInfo.NumberOfRows = 0;
        }

        /// <summary>
        /// Same pattern for Full. It also resets ProcessInfo.NumberOfRows to 0.
        /// </summary>
        private static void IsFullProcess_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!((bool)e.NewValue))
                return;

            ProcessView v = This(d);

            v.IsFullUpdateExistingProcess = false;
            v.IsDeltaProcess = false;
            v.IsCustomProcess = false;

            if (v.ProcessInfo == null)
                return;

            v.ProcessInfo.ProcessType = ProcessType.Full;
            v.ProcessInfo.NumberOfRows = 0;
        }

        /// <summary>
        /// Same pattern for Custom. Unlike the Full modes, it leaves ProcessInfo.NumberOfRows as it
        /// is.
        /// </summary>
        private static void IsCustomProcess_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
                return;

            ProcessView v = This(d);

            v.IsDeltaProcess = false;
            v.IsFullUpdateExistingProcess = false;
            v.IsFullProcess = false;

            if (v.ProcessInfo == null)
                return;

            v.ProcessInfo.ProcessType = ProcessType.Custom;
        }

        /// <summary>
        /// Same pattern for Delta. It also leaves ProcessInfo.NumberOfRows unchanged.
        /// </summary>
        private static void IsDeltaProcess_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
                return;

            ProcessView v = This(d);

            v.IsFullProcess = false;
            v.IsFullUpdateExistingProcess = false;
            v.IsCustomProcess = false;

            if (v.ProcessInfo == null)
                return;

            v.ProcessInfo.ProcessType = ProcessType.Delta;
        }

        /// <summary>
        /// Only a change to false acts: it selects Full, whose callback clears Delta. A change back
        /// to true selects nothing.
        /// </summary>
        private static void AllowDeltaProcess_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProcessView v = This(d);

            if (!((bool)e.NewValue))
                v.IsFullProcess = true;
        }
        #endregion

        #region Process By Rows
        /// <summary>
        /// Writes the row choice into ProcessInfo only once the control is loaded and ProcessInfo
        /// is set. A tick copies the current NumberOfRows, for example 100; an untick writes -1.
        /// </summary>
        private static void IsQuickProcess_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProcessView v = This(d);

            if (v.ProcessInfo == null)
                return;

            if (v.IsLoaded)
            {
                if ((bool)e.NewValue)
                {
                    v.ProcessInfo.NumberOfRows = v.NumberOfRows;
                }
                else
                {
                    v.ProcessInfo.NumberOfRows = -1;
                }
            }
        }

        /// <summary>
        /// Passes a new row count straight into ProcessInfo, with no lower or upper bound applied
        /// here.
        /// </summary>
        private static void NumberOfRows_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProcessView v = This(d);

            if (v.ProcessInfo == null)
                return;

            // An edit is written into ProcessInfo only while the Rows box is ticked.
            if (!v.IsQuickProcess)
                return;

            v.ProcessInfo.NumberOfRows = (long)e.NewValue;
        }
        #endregion
        #endregion
    }
}
