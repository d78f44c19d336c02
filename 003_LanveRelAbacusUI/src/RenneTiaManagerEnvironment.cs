/*
 * Holds the open clouds of one manager environment and tracks which cloud and server are active,
 * passing each change on to the diagram window when there is one. Clouds come in through AddCloud,
 * ActivateCloud, the new-cloud command or the open-cloud command. Opening loads an encrypted file
 * and sends it through the edit-cloud command, so a file that is already open is reused instead of
 * added twice. Setting ActiveCloud also sets ActiveServer to the cloud's parent, and both setters
 * run inside registered operations that drop nested sets while one is running. Close removes every
 * cloud before closing the base environment, and several commands live in static fields shared by
 * all environments.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using Microsoft.Win32;

using Prism;
using Prism.Runtime.Base;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;

using Prism.Dravovex;
using Prism.Dravovex.Windows.Messaging;

using Prism.Runtime.Common.Controls;
using LanveRel.Abacus.UI.Window;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using System.Xml.Linq;

using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;



// ReSharper disable CheckNamespace
namespace LanveRel.Abacus.UI
// ReSharper restore CheckNamespace
{
    public class RenneTiaManagerEnvironment : AbacusEnvironment
    {
        #region Operations

        /// <summary>
        /// Registered against AbacusEnvironment; the setters use these operations to detect that an
        /// activation is already running for this environment.
        /// </summary>
        public static readonly Operation ActivateCloudOperation = Operations.Register("ActivateCloud", typeof(AbacusEnvironment));
        public static readonly Operation ActivateServerOperation = Operations.Register("ActivateServer", typeof(AbacusEnvironment));

        #endregion Operations

        private AvailableCloud _activeCloud;
        private AvailableServer _activeServer;

        /// <summary>
        /// Uses the UnhideOnly window load behavior.
        /// </summary>
        public RenneTiaManagerEnvironment()
            : this(WindowLoadBehavior.UnhideOnly)
        {
        }

        /// <summary>
        /// Binds the environment to the application instance's synchronization context and thread,
        /// and sets DiagramWindow as its window type.
        /// </summary>
        public RenneTiaManagerEnvironment(WindowLoadBehavior windowLoadBehavior)
            : base(ApplicationInstance.Instance.SynchronizationContext, ApplicationInstance.Instance.Thread, windowLoadBehavior, typeof(DiagramWindow))
        {
        }

        /// <summary>
        /// Virtual so that a derived environment can replace activation entirely.
        /// </summary>
        public virtual AvailableCloud ActiveCloud 
        {
            get { return _activeCloud; }
            set
            {
                // Assigning the current cloud again does nothing: no operation runs, the window is
                // not called and no event is raised.
                if (_activeCloud == value)
                {
                    return;
                }
                // A set made while an activation is already running for this environment, such as
                // one triggered from inside the window's handling, is dropped.
                if (ActivateCloudOperation.IsRunning(this))
                {
                    return;
                }
                ActivateCloudOperation.Run(this, () =>
                {
                    _activeCloud = value;
                    if (value != null)
                    {
                        // Keeps the active server in step with the active cloud; clearing the
                        // cloud with null leaves the previous server in place.
                        ActiveServer = value.ParentViewModel;
                    }
                    // The cloud is still recorded when there is no window, even though nothing can
                    // show it.
                    if (DiagramWindow != null)
                    {
                        DiagramWindow.ActivateCloud(_activeCloud);
                    }

                    RaisePropertyChanged("ActiveCloud");
                });
            }
        }

        public AvailableServer ActiveServer 
        { 
            get { return _activeServer; }
            set
            {
                if (_activeServer == value)
                {
                    return;
                }
                if (ActivateServerOperation.IsRunning(this))
                {
                    return;
                }
                ActivateServerOperation.Run(this, () =>
                    {
                        _activeServer = value;

                        RaisePropertyChanged("ActiveServer");
                    });
            }
        }

        public DiagramWindow DiagramWindow
        {
            // Null when the environment has no window or its window is not a DiagramWindow, which
            // is why callers check it before use.
            get { return GetEnvironmentWindow() as DiagramWindow; }
        }

        public override void RemoveCloud(AvailableCloud cloud)
        {
            if (cloud == null)
            {
                return;
            }
            // Activation is cleared first, so the window is not left showing a cloud that is about
            // to be removed.
            if (cloud == ActiveCloud)
            {
                ActiveCloud = null;
            }
            if (DiagramWindow != null)
            {
                DiagramWindow.RemoveCloud(cloud);
            }
            // The base removal runs last, after the active cloud and the window have let go of the
            // cloud.
            base.RemoveCloud(cloud);
        }
        public void ActivateCloud(AvailableCloud cloud)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");

            // A new cloud goes through AddCloud, which calls back into this method after adding
            // it, so the activation happens on that second call.
            if (!ContainsCloud(cloud))
            {
                AddCloud(cloud);
            }
            else
            {
                ActiveCloud = cloud;
            }

        }

        public void AddCloud(AvailableCloud cloud)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
            // The wrapped model must be present too; both checks throw before any state changes.
            PrismNullArgumentException.VerifyNotNull(cloud.Cloud, "cloud.Cloud");

            // A cloud that is already present is not added again, but it is still activated.
            if (!ContainsCloud(cloud))
            {
                _clouds.Add(cloud);
                if (DiagramWindow != null)
                {
                    DiagramWindow.AddCloud(cloud);
                }
            }
            ActivateCloud(cloud);
        }

        public override void Activate()
        {
            // A closing or closed environment ignores activation requests.
            if (_closing || _closed)
            {
                return;
            }
            if (!CheckThreadAccess())
            {
                // When called from another thread, the request is sent synchronously to the
                // environment's thread and the whole method runs again there.
                SynchronizationContext.Send(delegate { Activate(); }, null);
                return;
            }

            base.Activate();

            if (DiagramWindow == null)
                return;
            DiagramWindow.Show();

            // Try to activate the window...
            // First attempt may not be successful...
            if (!DiagramWindow.Activate() &&
                !DiagramWindow.Activate() &&
                !DiagramWindow.Activate())
            {
                // Last try activation. Ignore return value:
                DiagramWindow.Activate();
            }
        }

        public override void Close()
        {
            // Always takes the first entry and relies on each RemoveCloud call to shrink _clouds,
            // so the loop ends when the list is empty.
            while (_clouds.Count > 0)
            {
                RemoveCloud(_clouds[0]);
            }

            // Only reached when a cloud is still active after the loop; its parent server view
            // model is disposed before the activation is cleared.
            if (ActiveCloud != null)
            {
                ActiveCloud.ParentViewModel.Dispose();
                ActiveCloud = null;
            }
            // The server is cleared through the field, so no operation and no change notification
            // run during close.
            _activeServer = null;

            base.Close();
        }

        #region Commands

        /// <summary>
        /// Static, so one About command is shared by all environments; it does nothing and returns
        /// null.
        /// </summary>
        private static GenericCommand _about;
        public GenericCommand AboutCommand
        {
            get
            {
                if (_about == null)
                {
                    _about = new GenericCommand(o =>
                    {
                        return null;
                    });
                }
                return _about;
            }
        }

        

        /// <summary>
        /// Static and shared like the About command; any failure while showing the license screen
        /// is swallowed, so the command never throws.
        /// </summary>
        private static GenericCommand _accountCommand;
        public GenericCommand AccountCommand
        {
            get
            {
                if (_accountCommand == null)
                {
                    _accountCommand = new GenericCommand(o =>
                    {
                        try
                        {
                            OxygenLicense.Instance.Info.ShowReactivateLicenseScreen();
                        }
                        catch
                        {
                                
                        }
                        return null;
                    });
                }
                return _accountCommand;
            }
        }


        #region CreateNewCloud

        private GenericCommand _createNewCloud;
        public GenericCommand CreateNewCloudCommand
        {
            get
            {
                if (_createNewCloud == null)
                {
                    _createNewCloud = new GenericCommand(Cmd_CreateNewCloud_Execute);
                    // Ctrl+N is attached as the command's input gesture.
                    _createNewCloud.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
                }
                return _createNewCloud;
            }
        }

        private object Cmd_CreateNewCloud_Execute(object param)
        {
            var cloud = CreateOfflineCloud(this);

            // A non-empty string parameter becomes the requested name; any other parameter keeps
            // the name the new cloud was created with.
            if (param is string && !string.IsNullOrEmpty((string)param))
                cloud.Cloud.Name = (string)param;

            // The name is then made unique against the names of the clouds already open, so asking
            // for an existing name does not produce a duplicate.
            cloud.Cloud.Name = cloud.Name.GetUnique(_clouds.Select(c => c.Name));

            // AddCloud both lists and activates the new cloud, which is then returned to the
            // caller.
            AddCloud(cloud);
            Tracking.RennetiaFile_New(cloud.Model);
            return cloud;
        }

        #endregion CreateNewCloud

        #region EditCloud

        protected override bool Cmd_EditCloud_CanExecute(object param)
        {
            // Only an AvailableCloud parameter enables editing; null or any other type disables
            // it.
            return param is AvailableCloud;
        }

        protected override object Cmd_EditCloud_Execute(object param)
        {
            AvailableCloud cloud = param as AvailableCloud;
            AvailableCloud activeCloud;

            try
            {
                // The waiting indicator is pushed here and popped in finally, so every exit,
                // including the early return and exceptions, releases it.
                WaitingHandler.SetWaitingStacked(true);

                // If the model cannot be attached, nothing is added or activated and null is
                // returned.
                if (!cloud.MakeSureModelAttached())
                    return null;

                // An equivalent cloud that is already open is activated instead of adding this
                // instance, and that existing instance is what the command returns. OpenCloud
                // compares the result with its own instance to detect a file that is already open.
                if (TryGetCloud(cloud, out activeCloud))
                {
                    ActivateCloud(activeCloud);
                }
                else
                {
                    AddCloud(cloud);
                }
            }
            finally
            {
                WaitingHandler.ReleaseWaitingStacked();
            }
            // Returns whatever TryGetCloud put out, which is the existing instance when there is a
            // match.
            return activeCloud;
        }

        #endregion EditCloud

        #region OpenCloud
        private GenericCommand _openCloudCommand;
        public GenericCommand OpenCloudCommand
        {
            get
            {
                if (_openCloudCommand == null)
                {
                    _openCloudCommand = new GenericCommand(Cmd_OpenCloud_Execute);
                    _openCloudCommand.ThrowExceptions = true;
                    // Ctrl+O is attached as the command's input gesture.
                    _openCloudCommand.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
                }
                return _openCloudCommand;
            }
        }

        private object Cmd_OpenCloud_Execute(object param)
        {
            #region filename
            var filename = param as string;
            // The dialog is shown only when no file name was passed and a window exists to own it;
            // with no window and no name, the check below throws.
            if (string.IsNullOrEmpty(filename) && DiagramWindow != null)
            {
                var ofd = new OpenFileDialog
                {
                    Title = BrandStringFormatter.Convert(Resources.Localized.Diagram.OpenWindow_Title, Brand.Brand_rennetia),
                    Multiselect = false,
                    CheckFileExists = true,
                };

                MyClouds.SetDialogAttributes(ofd);


                // Cancelling the dialog returns null before anything is loaded or recorded.
                if (!ofd.ShowDialog(DiagramWindow).Value)
                    return null;

                filename = ofd.FileName;

                // The chosen folder is stored so that the next dialog can start there.
                AbacusSettings.Instance.LastCloudDialogPath = Path.GetDirectoryName(ofd.FileName);
            }
            #endregion filename

            PrismNullArgumentException.VerifyNotNullOrEmpty(filename, "filename");

            // A missing file is removed from the recent list before the exception is thrown, so it
            // is no longer offered.
            if (!File.Exists(filename))
            {
                RecentClouds.Instance.Remove(filename);
                throw new FileNotFoundException(BrandStringFormatter.Convert("The {0} file, '{1}' was not found.",Brand.Brand_rennetia, filename), filename);
            }

            AvailableCloud cloud = null;
            try
            {
                WaitingHandler.SetWaitingStacked(true);

                // The cloud is named after the file without its extension; for example,
                // "Sales.dat" gives "Sales".
                string cloudName = Path.GetFileNameWithoutExtension(filename);

                cloud = GetCloudByFile(filename);
                // Loading happens when no cloud is registered for the file, or when the registered
                // one has no model; an existing entry without a model is reused rather than
                // replaced.
                if (cloud == null || cloud.Model == null)
                {
                    #region load cloud

                    Cloud cloudModel = null;
                    using (var stream = File.OpenRead(filename))
                        cloudModel = Cloud.CreateEncrypted(stream);

                    cloudModel.Name = cloudName;

                    if (cloud == null)
                        cloud = CreateOfflineCloud(this);

                    cloud.AttachModel(cloudModel, false);

                    cloud.Filename = filename;
                    #endregion load cloud
                }

                // The edit command handles both adding and activating; a result that differs from
                // cloud means an equivalent cloud was already open.
                var editedCloud = EditCloudCommand.Execute(cloud);
                if (editedCloud != null && editedCloud != cloud)
                {
                    // Released here because this branch returns early and never reaches the later
                    // release.
                    WaitingHandler.ReleaseWaitingStacked();

                    if (DiagramWindow == null)
                        return cloud;

                    var button = ButtonsWrapper.DefaultButtons.ButtonClose;
                    button.IsCancel = true;
                    button.IsDefault = true;

                    MessageCustomBox message = new MessageCustomBox(
                        new MessageCustomBoxArgs(Resources.Localized.Diagram.Message_ECubeAlreadyOpened_Title,
                        BrandStringFormatter.Convert(Resources.Localized.Diagram.Message_ECubeAlreadyOpened, Brand.Brand_rennetia,cloudName),
                        new ButtonsWrapper(new[] { button })));
                    DiagramWindow.ShowChildDialog(message);

                    // The newly loaded instance is returned, not the one already open, and the
                    // file is not added to the recent list.
                    return cloud;
                }

                // Only a fresh open is recorded in the recent list and tracked.
                RecentClouds.Instance.Add(filename);

                WaitingHandler.ReleaseWaitingStacked();

                Tracking.RennetiaFile_Opened(cloud.Model);
            }
            catch (Exception ex)
            {
                // Released in the catch because the try block has no finally.
                WaitingHandler.ReleaseWaitingStacked();

                // With no window there is nowhere to show the error, so the exception is rethrown
                // to the caller.
                if (DiagramWindow == null)
                    throw ex;

                // With a window, the failure is reported and shown to the user instead, and
                // execution continues to the return below.
                ErrorReporting.ReportException(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(ex, true, "DiagramWindow.LoadCloud"));

                var button = ButtonsWrapper.DefaultButtons.ButtonClose;
                button.IsCancel = true;
                button.IsDefault = true;

                MessageCustomBox message = new MessageCustomBox(
                    new MessageCustomBoxArgs(Resources.Localized.Diagram.OpenWindow_ErrorTitle,
                    string.Format(Resources.Localized.Diagram.OpenWindow_ErrorMessage, Path.GetFileName(filename), ex.Message),
                    new ButtonsWrapper(new[] { button })));
                DiagramWindow.ShowChildDialog(message);
            }

            // After a handled failure, this may be null or a cloud that was only partly set up.
            return cloud;
        }

        #endregion OpenCloud

        #region Dismiss Command
        /// <summary>
        /// Static, so shared across environments; each dismissal updates the shared settings
        /// instance.
        /// </summary>
        private static GenericCommand _dismissTipCommand;
        public GenericCommand DismissTipCommand
        {
            get
            {
                if (_dismissTipCommand == null)
                {
                    _dismissTipCommand = new GenericCommand(p =>
                    {
                        if (p == null)
                            return null;

                        // Keys are matched after lowercasing, so "AddData", "Build" and
                        // "NewDashboard" all match; any other key does nothing.
                        switch (p.ToString().ToLower())
                        {
                            case "adddata":
                                // Saving only when the flag actually changes avoids rewriting the
                                // settings for a tip that is already dismissed.
                                if (!AbacusSettings.Instance.IsAddDataTipDismissed)
                                {
                                    AbacusSettings.Instance.IsAddDataTipDismissed = true;
                                    AbacusSettings.Instance.Save();
                                }
                                break;
                            case "build":
                                if (!AbacusSettings.Instance.IsBuildTipDismissed)
                                {
                                    AbacusSettings.Instance.IsBuildTipDismissed = true;
                                    AbacusSettings.Instance.Save();
                                }
                                break;

                            case "newdashboard":
                                {
                                    if (!AbacusSettings.Instance.IsNewDashboardTipDismissed)
                                    {
                                        AbacusSettings.Instance.IsNewDashboardTipDismissed = true;
                                        AbacusSettings.Instance.Save();
                                    }
                                    break;
                                }
                           
                        }
                        return null;

                    });
                }
                return _dismissTipCommand;
            }
        }
        #endregion Dismiss Command

        #endregion Commands
    }
}
