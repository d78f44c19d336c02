/*
 * Opens a cloud for editing in the manager window, starting from a Cloud object, a local file path
 * or a cloud URI passed as message parameters. ExecutionBody finds or creates the manager
 * environment and disables its window behind a waiting indicator. It then hands three delegates to
 * ThreadTools.Run: one loads the cloud through GetCloud, one acts on the result, and one handles
 * an exception. GetCloud sets _filename and IsLive as side effects, and the result delegate reads
 * them to choose between reopening a file and editing a server cloud.
 */
using System;
using System.Linq;
using System.Windows;
using LanveRel.Abacus.UI.Browser.Commands;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Dravovex.Windows.Messaging;

namespace LanveRel.Abacus.UI
{
    [CommandSettings(Key)]
    [MessageParameter(CloudParameterName, typeof(Cloud), true)]
    [MessageParameter(CloudUriParameterName, typeof(string), true)]
    public class EditCloudMessage : Message
    {
        #region Constants

        public const string CloudParameterName = "cloud";
        public const string CloudUriParameterName = "cloudUri";

        public const string Key = "AbacusManager_EditCloud";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Set by GetCloud only when the cloud is read from a local file. It drives IsFile and is
        /// the path later handed to OpenCloudCommand.
        /// </summary>
        private string _filename;

        #endregion Fields

        #region Constructor

        public EditCloudMessage(Messenger messenger)
            : base(messenger)
        { }

        public EditCloudMessage()
        { }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// The manager environment the cloud is shown in: the first existing one, or a newly
        /// created one.
        /// </summary>
        public RenneTiaManagerEnvironment NewEnvironment { get; private set; }

        /// <summary>
        /// Set only when the cloud was fetched through a cloud URI, and passed to CreateCloud when
        /// the server has no matching entry.
        /// </summary>
        public bool IsLive { get; private set; }

        public bool IsFile { get { return !string.IsNullOrEmpty(_filename); } }
        #endregion Properties
        #region Implementation

        private Cloud GetCloud(AbacusEnvironment env)
        {
            // A Cloud supplied directly is returned as it is, leaving IsFile and IsLive false.
            var cloud = GetValue(CloudParameterName) as Cloud;
            if (cloud == null)
            {
                try
                {
                    var uriText = GetValue(CloudUriParameterName) as string;
                    Uri uri;
                    // An absolute file URI or local path is read from disk. For example,
                    // C:\data\Sales.cub gives a cloud named Sales and sets _filename to that path.
                    if (Uri.TryCreate(uriText, UriKind.Absolute, out uri) && uri.IsFile)
                    {
                        using (var stream = System.IO.File.OpenRead(uri.LocalPath))
                        {
                            //encrypted cube
                            cloud = Cloud.CreateEncrypted(stream);
                            cloud.Name = System.IO.Path.GetFileNameWithoutExtension(uri.LocalPath);
                            _filename = uri.LocalPath;
                        }
                    }
                    else if (!string.IsNullOrEmpty(uriText))
                    { //we have a cloud URI
                        // Any other non-empty text is parsed as a cloud URI. An invalid one
                        // throws; a valid one supplies the server, user name, password and cloud
                        // name used to fetch the cloud.
                        LanveRel.InformationSourceManager.Abacus.CloudUri cloudUri = LanveRel.InformationSourceManager.Abacus.CloudUri.Parse(uriText);
                        if (!cloudUri.IsValid)
                            throw new Exception("Invalid RenneTia URI");

                        //live cube
                        IsLive = true;
                        cloud = LanveRel.InformationSourceManager.Abacus.Service.GetCloud(cloudUri.Server, cloudUri.UserName, cloudUri.Password, cloudUri.CloudName);
                    }
                }
                catch (Exception) { throw; }
            }

            // The result is null when neither parameter yields a cloud, and the result delegate
            // then returns early.
            return cloud;
        }
        public override void ExecutionBody()
        {
            // Reuses the first RenneTiaManagerEnvironment already open in the application and
            // creates one only if none exists.
            NewEnvironment = ((ApplicationDocument)Document).
                                Application.Environments.OfType<RenneTiaManagerEnvironment>().
                    FirstOrDefault();

            if (NewEnvironment == null)
                NewEnvironment = (RenneTiaManagerEnvironment)RenneTiaManagerApplication.ECMApplication.CreateNewEnvironmentCommand.Execute(null);

            NewEnvironment.ApplicationWindow.Show();
            NewEnvironment.ApplicationWindow.Activate();
            NewEnvironment.ApplicationWindow.Activate(); //weird bug
            NewEnvironment.ApplicationWindow.Show();
            // The window stays disabled, with the waiting indicator set, until one of the
            // delegates below re-enables it.
            NewEnvironment.ApplicationWindow.IsEnabled = false;
            NewEnvironment.WaitingHandler.SetWaitingStacked(true, true);

            Cloud cloud = null;
            // The second delegate reads the cloud variable that the first assigns, so it relies on
            // running after it. The third receives an exception.
            ThreadTools.Run("EditCloudMessage.GetCloud",
                            () =>
                            {
                                cloud = GetCloud(NewEnvironment);
                            },
                            () =>
                            {
                                try
                                {
                                    // A null cloud means neither parameter supplied one. The
                                    // finally block still re-enables the window.
                                    if (cloud == null)
                                        return;

                                    if (!IsFile)
                                    {
                                        // For a non-file cloud the matching server entry is looked
                                        // up first, because EditCloudCommand is given an
                                        // AvailableCloud from a server's list rather than the
                                        // Cloud itself.
                                        AvailableCloud availableCloud = null;
                                        {
                                            //get server
                                            AvailableServer server = NewEnvironment.Servers.GetServer(cloud);

                                            //create a server for the case where no server has be set:
                                            //the case happens for a live cloud
                                            if (server == null && !string.IsNullOrEmpty(cloud.ConnectivityProperties.Server))
                                            {
                                                // A live cloud with a server name but no known
                                                // server gets a new AvailableServer named after that
                                                // server. The server is added to the environment's
                                                // list, linked back to it and recorded in history.
                                                server = new AvailableServer(NewEnvironment, cloud.ConnectivityProperties.Server,
                                                                             cloud.ConnectivityProperties.Server, null, null);

                                                NewEnvironment.Servers.Add(server);
                                                server.Servers = NewEnvironment.Servers;
                                                server.UpdateHistory(); //save as file history
                                            }

                                            // When the cloud has no server name at all, an
                                            // OfflineServer is used.
                                            if (server == null)
                                                server = new OfflineServer(NewEnvironment);

                                            // The server's cloud list is fetched only when it is
                                            // empty, and the fetch goes through
                                            // AbacusTools.ExecuteWithErrorHandling.
                                            if (server.Clouds.Count == 0)
                                                AbacusTools.ExecuteWithErrorHandling(() => server.FetchClouds(),
                                                                                     false,
                                                                                     server,
                                                                                     NewEnvironment,
                                                "editCloudMessage"
                                                                                    );

                                            // If the list has no entry for this cloud, CreateCloud
                                            // builds one and is passed IsLive.
                                            availableCloud = server[cloud];
                                            if (availableCloud == null)
                                            {
                                                //for edit cloud message this should never happen...
                                                //we should always find cloud 
                                                availableCloud = AbacusEnvironment.CreateCloud(NewEnvironment, server, cloud, IsLive);
                                            }
                                        }

                                        // The window is enabled and the wait released before
                                        // EditCloudCommand runs, so the command executes with an
                                        // active window. The finally block repeats both calls
                                        // afterwards.
                                        NewEnvironment.ApplicationWindow.IsEnabled = true;
                                        NewEnvironment.WaitingHandler.ReleaseWaitingStacked();
                                        NewEnvironment.EditCloudCommand.Execute(availableCloud);
                                    }
                                    else
                                    {//handle file
                                        // A file cloud is reopened by its path. On this branch the
                                        // window is re-enabled only afterwards, in finally.
                                        NewEnvironment.OpenCloudCommand.Execute(_filename);
                                    }

                                }
                                finally
                                {
                                    NewEnvironment.ApplicationWindow.IsEnabled = true;
                                    NewEnvironment.WaitingHandler.ReleaseWaitingStacked();
                                }
                            },
                            (ex) =>
                            {
                                // The window is re-enabled and the waiting state released before
                                // the error dialog is shown.
                                NewEnvironment.ApplicationWindow.IsEnabled = true;
                                NewEnvironment.WaitingHandler.ReleaseWaitingStacked();
                                // Missing clouds, and errors the service marks as ignorable, are
                                // not sent to error reporting. The dialog below is still shown for
                                // them.
                                if (!(ex is LanveRel.InformationSourceManager.Abacus.Model.Exceptions.CloudNotFoundException)
                                    && !LanveRel.InformationSourceManager.Abacus.Service.IsIgnorable(ex))
                                    Prism.Runtime.Base.Online.ErrorReporting.ReportException(
                                        new PrismExceptionWrap(ex, true, "EditCloudMessage.GetCloud"));

                                var okButton = ButtonsWrapper.DefaultButtons.ButtonClose;
                                // The single Close button is marked as both cancel and default, so
                                // it answers either role.
                                okButton.IsCancel = okButton.IsDefault = true;
                                MessageCustomBoxArgs m = new MessageCustomBoxArgs(Resources.Localized.Diagram.OpenWindow_ErrorTitle,
                                    ex.Message,
                                    new ButtonsWrapper(new ButtonWrapper[] {okButton}));


                                NewEnvironment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(m));
                            }
                           );
        }

        #endregion Implementation
    }
}
