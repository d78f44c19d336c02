/*
 * Hosts the ProcessView named processView in a dialog and, on confirmation, validates the chosen
 * server and moves the cloud to it if needed, then closes with DialogResult true. Setting
 * ProcessInfo, usually through the constructor, sets Environment and the window title. The Process
 * button holds the environment's waiting state while it works and refuses an offline server. It
 * checks for a same-named cloud on a new target server and turns a Delta request into Full when
 * the target has no cloud of that name. The finally block releases the waiting state on every exit
 * path.
 */
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Dravovex.Windows;
using Prism.Dravovex.Windows.Messaging;
using System;
using System.Collections.Generic;
using System.Windows;
using ProcessWindowStrings = LanveRel.Abacus.UI.Resources.Localized.ProcessWindow;

namespace LanveRel.Abacus.UI.Window
{
    /// <summary>
    /// Interaction logic for ProcessWindow.xaml
    /// </summary>
    public partial class ProcessWindow : WindowBase
    {
        #region Properties
        public static readonly DependencyProperty ProcessInfoProperty = DependencyProperty.Register("ProcessInfo", typeof(CloudProcessInfo), typeof(ProcessWindow), new PropertyMetadata(null, ProcessInfo_ValueChanged));
        public static readonly DependencyProperty EnvironmentProperty = DependencyProperty.Register("Environment", typeof(AbacusEnvironment), typeof(ProcessWindow), new PropertyMetadata(null));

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
        #endregion

        #region Constructor
        public ProcessWindow()
        {
            InitializeComponent();
        }

        public ProcessWindow(CloudProcessInfo info)
            : this()
        {
            ProcessInfo = info;
        }
        #endregion

        #region Logic
        private static ProcessWindow This(DependencyObject d)
        {
            return d as ProcessWindow;
        }

        /// <summary>
        /// Expects a non-null info with a Cloud. Its Environment supplies the application window
        /// and waiting handler that every dialog here uses.
        /// </summary>
        private static void ProcessInfo_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var info = e.NewValue as CloudProcessInfo;
            var v = This(d);

            v.Environment = info.Environment;
            v.Title = string.Format(ProcessWindowStrings.window_title, info.Cloud.Name);
        }

        private void ShowServerNotSelected()
        {
            MessageCustomBoxArgs args = new MessageCustomBoxArgs(ProcessWindowStrings.message_noServer_title, string.Format(ProcessWindowStrings.message_noServer_body)
                    , new ButtonsWrapper(new List<ButtonWrapper>
                        {
                            ButtonsWrapper.DefaultButtons.ButtonOK
                        })
                    );

            MessageCustomBox msgbox = new MessageCustomBox(args);
            Environment.ApplicationWindow.ShowChildDialog(msgbox);
        }

        /// <summary>
        /// Returns true only when the user clicks Replace. The waiting state is released so the
        /// dialog can be used, then set again because the caller is still mid-processing.
        /// </summary>
        private bool ShowInvalidNameMessage(string cloudName, string serverName)
        {
            ButtonWrapper btnReplace = new ButtonWrapper("btnReplace", ProcessWindowStrings.btnReplace_Caption, BrandStringFormatter.Convert(
                ProcessWindowStrings.btnReplace_Tooltip, Brand.Brand_rennetia, serverName), true, true, true, false);

            MessageCustomBoxArgs args = new MessageCustomBoxArgs(ProcessWindowStrings.message_invalidName_title,
                BrandStringFormatter.Convert(ProcessWindowStrings.message_invalidName_body, serverName, Brand.Brand_rennetia, cloudName),
                new ButtonsWrapper(new List<ButtonWrapper> { btnReplace, ButtonsWrapper.DefaultButtons.ButtonCancel }));

            MessageCustomBox msgbox = new MessageCustomBox(args);

            Environment.WaitingHandler.ReleaseWaiting();
            Environment.ApplicationWindow.ShowChildDialog(msgbox);
            Environment.WaitingHandler.SetWaiting(true, true, true);

            return (args.ResultButton == btnReplace);
        }

        /// <summary>
        /// An OfflineServer counts as no server chosen.
        /// </summary>
        private bool IsServerSelected()
        {
            return !(processView.Server is OfflineServer);
        }

        /// <summary>
        /// Refreshes the server and reports false if it is not connected. If the server has no
        /// cloud with this name, the name is valid. With a clash, a Delta process is accepted
        /// without asking, since it updates the existing cloud; any other mode needs the user to
        /// choose Replace.
        /// </summary>
        private bool IsValidCloudName(string cloudName, AvailableServer server, bool isHandleMissmatches)
        {
            server.Refresh(null);
            if (!server.IsConnected)
                return false;
            Environment.WaitingHandler.SetWaiting(true, true, true);

            AvailableCloud cloudOnServer = server.GetCloud(cloudName);

            if (cloudOnServer == null)
                return true;

            if (!isHandleMissmatches)
                return false;

            if (!processView.IsDeltaProcess && !ShowInvalidNameMessage(cloudName, server.Name))
                return false;

            return true;
        }

        /// <summary>
        /// Moves the cloud to the target server once the name check passes. Entries with the same
        /// CloudID are removed from both servers' lists before AttachParent, so neither list keeps
        /// a stale or duplicate entry.
        /// </summary>
        private bool HandleServerChanges(AvailableCloud cloud, AvailableServer sourceServer, AvailableServer targetServer)
        {
            if (!IsValidCloudName(cloud.Name, targetServer, true))
                return false;

            sourceServer.Clouds.RemoveAll(ac => ac.CloudID.Equals(cloud.CloudID));
            targetServer.Clouds.RemoveAll(ac => ac.CloudID.Equals(cloud.CloudID));

            cloud.AttachParent(targetServer, false);

            // The source list is fetched again, and any failure is ignored so that it cannot undo
            // a move that has already been made.
            try { sourceServer.FetchClouds(); }
            catch { }

            return true;
        }

        private bool ValidateAndHandleServerChanges()
        {
            AvailableCloud cloud = processView.Cloud;
            AvailableServer sourceServer = cloud.ParentViewModel;
            AvailableServer targetServer = processView.Server;

            // Compares the two servers by reference. When the cloud stays on its own server,
            // nothing needs to be checked or moved.
            return (sourceServer != targetServer) ? HandleServerChanges(cloud, sourceServer, targetServer) : true;
        }
        #endregion

        #region EventHandlers
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Environment.WaitingHandler.SetWaiting(true, true, true);

                if (!IsServerSelected())
                {
                    Environment.WaitingHandler.ReleaseWaiting();
                    ShowServerNotSelected();

                    return;
                }

                if (!ValidateAndHandleServerChanges())
                    return;

                // Delta needs the cloud to exist on the target. If it does not, the request is
                // changed to Full before closing.
                if (processView.IsDeltaProcess && processView.Server.Clouds[processView.CloudName] == null)
                {
                    ProcessInfo.ProcessType = RenneTia.Shared.Types.ProcessType.Full;
                }

                this.DialogResult = true;
                this.Close();
            }
            finally
            {
                Environment.WaitingHandler.ReleaseWaiting();
            }
        }
        #endregion
    }
}
