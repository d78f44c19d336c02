using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Process.ViewModel;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Dravovex.Windows;
using Prism.Dravovex.Windows.Messaging;
using RenneTia.Shared.Types;
using ProcessWindow_Resource = LanveRel.Abacus.UI.Resources.Localized.ProcessWindow;

namespace LanveRel.Abacus.UI.Process.View
{
    /// <summary>
    /// Interaction logic for ProcessWindow.xaml
    /// </summary>
    public partial class ProcessWindow : WindowBase
    {
        #region .ctor

        public ProcessWindow()
        {
            this.InitializeComponent();
        }

        public ProcessWindow(ProcessVM vm)
            : this()
        {
            this.ViewModel = vm;
        }

        #endregion  /.ctor

        #region Methods

        #region Public Properties

        /// <summary>
        /// Gets or sets the related ProcessVM object.
        /// </summary>
        public ProcessVM ViewModel
        {
            get
            {
                return this.DataContext as ProcessVM;
            }
            set
            {
                // The title is rebuilt on every assignment, so a null view model or a cloud
                // without a name still gives a title, formatted with an empty name.
                this.DataContext = value;
                string name = string.Empty;
                if (this.ViewModel != null && 
                    this.ViewModel.CloudVM != null && 
                    !string.IsNullOrEmpty(this.ViewModel.CloudVM.Name))
                {
                    name = this.ViewModel.CloudVM.Name;
                }
                this.Title = string.Format(ProcessWindow_Resource.window_title, name);
            }
        }

        #endregion  /Public Properties

        #region Validations & Callbacks

        /// <summary>
        /// Shows a message box asking user to select a server from the list.
        /// </summary>
        private void ShowServerNotSelected()
        {
            MessageCustomBoxArgs args = new MessageCustomBoxArgs(ProcessWindow_Resource.message_noServer_title,
                string.Format(ProcessWindow_Resource.message_noServer_body),
                new ButtonsWrapper(new List<ButtonWrapper>(new ButtonWrapper[] { ButtonsWrapper.DefaultButtons.ButtonOK })));

            MessageCustomBox box = new MessageCustomBox(args);
            this.ViewModel.CloudVM.Environment.ApplicationWindow.ShowChildDialog(box);
        }

        /// <summary>
        /// Shows a message box indicating that current cloud does not match the name 
        /// of already existing one at the target server.
        /// </summary>
        /// <param name="cloudName">Current cloud name.</param>
        /// <param name="serverName">Target server name.</param>
        /// <returns>Resulting decision.</returns>
        private bool ShowInvalidNameMessage(string cloudName, string serverName)
        {
            ButtonWrapper btn = new ButtonWrapper("btnReplace", 
                ProcessWindow_Resource.btnReplace_Caption,
                BrandStringFormatter.Convert(
                    ProcessWindow_Resource.btnReplace_Tooltip, Brand.Brand_rennetia, serverName),
                true, true, true, false, true, null);
            var args = new MessageCustomBoxArgs(
                ProcessWindow_Resource.message_invalidName_title,
                BrandStringFormatter.Convert(
                    ProcessWindow_Resource.message_invalidName_body, serverName, Brand.Brand_rennetia, cloudName),
                new ButtonsWrapper(new List<ButtonWrapper>(new ButtonWrapper[] { btn, ButtonsWrapper.DefaultButtons.ButtonCancel })));

            MessageCustomBox box = new MessageCustomBox(args);
            // The waiting indicator is released so the user can answer the dialog, then restored,
            // because the caller is still inside its waiting block.
            this.ViewModel.CloudVM.Environment.WaitingHandler.ReleaseWaiting();
            this.ViewModel.CloudVM.Environment.ApplicationWindow.ShowChildDialog(box);
            this.ViewModel.CloudVM.Environment.WaitingHandler.SetWaiting(true, true, true);
            // Only the replace button counts as consent; cancel or closing the box gives false.
            return args.ResultButton == btn;
        }

        /// <summary>
        /// Shows a message box about version incompatibility.
        /// </summary>
        /// <param name="msg">Exception message.</param>
        private void ShowUnsupportedServerVersion(string msg)
        {
            var box = new MessageCustomBox(
                new MessageCustomBoxArgs(ProcessWindow_Resource.InvalidVersion_Title,
                    msg,
                    new ButtonsWrapper(new List<ButtonWrapper>(new ButtonWrapper[] { ButtonsWrapper.DefaultButtons.ButtonOK }))));

            // The waiting state is released before the dialog is shown, so the message is not
            // covered by the busy indicator.
            this.ViewModel.CloudVM.Environment.WaitingHandler.ReleaseWaiting();
            this.ViewModel.CloudVM.Environment.ApplicationWindow.ShowChildDialog(box);
        }

        /// <summary>
        /// Shows a message box about version compatibility failuer.
        /// </summary>
        /// <param name="msg">Exception message.</param>
        private void ShowGeneralVersionFailure(string msg)
        {
            var box = new MessageCustomBox(
                new MessageCustomBoxArgs(ProcessWindow_Resource.VersionGeneralError_Title,
                    msg,
                    new ButtonsWrapper(new List<ButtonWrapper>(new ButtonWrapper[] { ButtonsWrapper.DefaultButtons.ButtonOK }))));

            this.ViewModel.CloudVM.Environment.WaitingHandler.ReleaseWaiting();
            this.ViewModel.CloudVM.Environment.ApplicationWindow.ShowChildDialog(box);
        }

        /// <summary>
        /// Predicative method testing whether selected item in the view is of AvailableServer type.
        /// If yes returns true. Otherwise false.
        /// </summary>
        /// <returns>Boolean indicating whether item is of type AvailableServer.</returns>
        private bool IsServerSelected()
        {
            // Any selection that is not an OfflineServer counts as selected, including a null
            // SelectedServer.
            return !(this.ViewModel.SelectedServer is OfflineServer);
        }

        /// <summary>
        /// Test whether target server has an item with the same given name.
        /// </summary>
        /// <param name="cloudName">Name to search for.</param>
        /// <param name="server">Server item to test.</param>
        /// <param name="isHandleMissmatches">Indicate whether we want to see a message or not.</param>
        /// <returns>Resulting decision.</returns>
        private bool IsValidCloudName(string cloudName, AvailableServer server, bool isHandleMissmatches)
        {
            // Every name is accepted, so HandleServerChanges always goes on to replace an existing
            // cloud.
            return true;
        }

        /// <summary>
        /// Handle changes when finishing the dialog.
        /// </summary>
        /// <param name="cloud">Current cloud being processed.</param>
        /// <param name="sourceServer">Parent server before change.</param>
        /// <param name="targetServer">Newly selected server.</param>
        /// <returns>Returns true if we need to close the dialog, otherwise false.</returns>
        private bool HandleServerChanges(AvailableCloud cloud, AvailableServer sourceServer, AvailableServer targetServer)
        {
            if (!this.IsValidCloudName(cloud.Name, targetServer, true))
            {
                return false;
            }

            //check for existing cloud to remove it
            var existing = targetServer.Clouds.FirstOrDefault(c => c.CloudID == cloud.CloudID);
            // A cloud with the same CloudID on the target is detached first, so the target never
            // holds two entries for one cube.
            if (existing != null)
            {
                // A copy that is still listed in the environment is parked on an offline server
                // and removed from the list; an unlisted copy has its model, parent and
                // environment cleared.
                if (cloud.Environment.Clouds.Contains(existing))
                {
                    existing.AttachParent(new OfflineServer(cloud.Environment), false);
                    cloud.Environment.RemoveCloud(existing);
                }
                else
                {
                    existing.AttachModel(null, false);
                    existing.AttachParent(null, false);
                    existing.AttachEnvironment(null, false);
                }
            }

            //handle move/copy cloud instance
            cloud.AttachParent(targetServer, false);
            // Moving away from a real server leaves a metadata-only placeholder there, so the cube
            // still shows on the source; a cube that comes from the offline server is only moved.
            if (!(sourceServer is OfflineServer))
            {
                new AvailableCloud(cloud.Environment, sourceServer, new CloudMetaData(cloud.Cloud.ID, cloud.Cloud.ID, cloud.Cloud.Name));
            }

            return true;
        }

        /// <summary>
        /// Handle server changes.
        /// </summary>
        private bool ValidateAndHandleServerChanges()
        {
            AvailableCloud cloud = this.ViewModel.CloudVM;

            // handle changes
            AvailableServer sourceServer = cloud.ParentViewModel;
            AvailableServer targetServer = this.ViewModel.SelectedServer;

            // no changes
            if (sourceServer == targetServer)
            {
                // Keeping the same server needs no move and no name check.
                return true;
            }

            // try replace
            return this.HandleServerChanges(cloud, sourceServer, targetServer);            
        }

        /// <summary>
        /// Validating the target server against compatibility version.
        /// </summary>
        private bool ValidateServerVersion()
        {
            // only clouds with virtually merged columns require the version check
            if (!this.ViewModel.CloudVM.Cloud.Tables.Any(t => t.Columns.Any(c => c.IsVirtuallyMerged)))
            {
                // Clouds without virtually merged columns skip the server round trip altogether.
                return true;
            }

            try
            {
                AvailableServer server = this.ViewModel.SelectedServer;

                if (server is OfflineServer)
                {
                    // Throwing here sends the offline case to the general failure message through
                    // the catch below.
                    throw new NotSupportedException(
                        BrandStringFormatter.Convert(ErrorMessages.Version_NoServerDefined, Brand.Brand_rennetia));
                }

                this.ViewModel.CloudVM.Environment.WaitingHandler.SetWaiting(true, true, true);
                // This call goes to the server and can be slow or fail, which is why the waiting
                // indicator is set just before it.
                ServerInfo info = server.Manager.cloudManager.GetInfo();
                if (info == null || info.ServiceVersion == null)
                {
                    throw new System.IO.InvalidDataException(ErrorMessages.Version_InvalidOrEmptyDataReceived);
                }

                // The version check is an ordered comparison, so any server build below the last
                // supported one is rejected.
                if (info.ServiceVersion < this.ViewModel.VERSION_BUILD_LAST_SUPPORTED)
                {
                    throw new UnsupportedServerVersionException(this.ViewModel.VERSION_BUILD_LAST_SUPPORTED);
                }
            }
            catch (UnsupportedVersionException ex)
            {
                this.ShowUnsupportedServerVersion(ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                this.ShowGeneralVersionFailure(ex.Message);
                return false;
            }
            finally
            {
                // Release runs on every path, including after the message boxes, so the indicator
                // is never left on.
                this.ViewModel.CloudVM.Environment.WaitingHandler.ReleaseWaiting();
            }
            return true;

        }

        #endregion  /Validations & Callbacks

        #region Events

        /// <summary>
        /// User clicked on Process button, we should validate the chosen configuration.
        /// </summary>
        private void btnProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ViewModel.CloudVM.Environment.WaitingHandler.SetWaiting(true, true, true);
                if (!this.IsServerSelected())
                {
                    // Release happens before the message, because ShowServerNotSelected does not
                    // release the indicator itself.
                    this.ViewModel.CloudVM.Environment.WaitingHandler.ReleaseWaiting();
                    this.ShowServerNotSelected();
                    return;
                }

                // Order matters: the cloud is moved to the target before the version is checked,
                // so a version failure leaves the move already applied.
                if (!this.ValidateAndHandleServerChanges())
                {
                    return;
                }

                if (!this.ValidateServerVersion())
                {
                    return;
                }

                this.DialogResult = true;
                this.Close();
            }
            finally
            {
                // The outer release covers every early return; releasing twice is assumed to be
                // harmless.
                this.ViewModel.CloudVM.Environment.WaitingHandler.ReleaseWaiting();
            }
        }

        /// <summary>
        /// User clicked on Cancel button, we should close the dialog.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        #endregion  /Events

        #endregion  /Methods
    }
}
