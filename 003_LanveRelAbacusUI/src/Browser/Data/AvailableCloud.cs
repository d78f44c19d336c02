/*
 * Wraps one cloud listed under a server node, holding either a full Cloud model or only the id and
 * name the server reported, and exposes WPF commands that act on it through the parent server's
 * cloudManager. Loading goes through MakeSureModelAttached, which downloads the cloud XML
 * (compressed first, plain as fallback) and hands it to AttachModel; AttachModel also gives the
 * model a DiagramViewModel. A build runs through Process_Execute on a worker thread.
 * FetchLogs_Execute then opens a PublishSession, and that session's Completed event triggers a
 * clear handler that resets IsProcessing, IsFetchingLogs and the session. Most CanExecute handlers
 * read IsProcessing, IsOffline or RemoteData, so setters raise dependent properties or call
 * CommandManager.InvalidateRequerySuggested to refresh buttons.
 */
namespace LanveRel.Abacus.UI.Browser.Data
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.ServiceModel;
    using System.Text;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Xml;
    using System.Xml.Linq;
    using RenneTia.Shared;
    using RenneTia.Shared.DataContext;
    using RenneTia.Shared.Types;
    using global::Abacus;
    using LanveRel.Abacus.UI.CloudConnectivity;
    using LanveRel.Abacus.UI.Diagram;
    using LanveRel.Abacus.UI.Diagram.ViewModels;
    using LanveRel.Abacus.UI.Management.Logs.Views;
    using LanveRel.Abacus.UI.Process.View;
    using LanveRel.Abacus.UI.Process.ViewModel;
    using LanveRel.Abacus.UI.ProgressMonitoring.ViewModels;
    using LanveRel.Abacus.UI.ProgressMonitoring.Views;
    using LanveRel.Abacus.UI.Scheduler;
    using LanveRel.InformationSourceManager.Abacus;
    using LanveRel.InformationSourceManager.Abacus.Model;
    using Prism.Runtime.AES.Managers.Timelines;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.Branding;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.Base.Tools;
    using AbacusTools = LanveRel.Abacus.UI.AbacusTools;
    using Prism.Runtime.Common.Resources.Branding;
    using Prism.Dravovex.ViewModels;
    using Prism.Dravovex.Windows.Messaging;
    using MessageBox = System.Windows.Forms.MessageBox;
    using vmRoot = LanveRel.Abacus.UI.CloudConnectivity.vmRoot;

    public partial class AvailableCloud : ViewModelHierarchyItem<AbacusEnvironment, AvailableServer, Cloud>
    {
        #region Fields and properties section

        // -------------------------------------------------------------------

        #region Constants

        
        private const string ObjectID = "AvailableCloud";
        public const long DefaultNumberOfRowsForQuickProcess = 100;

        private const string KEY_SCHEDULE_INFO = "SI";

        #endregion
        #region ProcessInfo

        private Service.PreBuildStepIndications _preBuildStep;
        /// <summary>
        /// Reports the stage a build has reached before it starts. Process_Execute sets it to
        /// CreatingSession, the step callback given to Service.Process moves it forward, and both
        /// the completion path and the error path of the build thread set it to Done.
        /// </summary>
        public Service.PreBuildStepIndications PreBuildStep
        {
            get
            {
                return this._preBuildStep;
            }

            set
            {
                base.UpdateOnChangeAndRaise(ref this._preBuildStep, value, "PreBuildStep");
            }
        }

        private ProgressIndications _indication;
        /// <summary>
        /// Process_Execute never changes it; only SetDataContext(path) does. It is set to None
        /// before a data context file is uploaded and to ContextSet after the server call returns,
        /// so an upload that throws leaves it at None.
        /// </summary>
        public ProgressIndications ProgressIndication
        {
            get
            {
                return _indication;
            }

            set
            {
                UpdateOnChangeAndRaise(ref _indication, value, "ProgressIndication");
            }
        }

        /// <summary>
        /// Sets or Returns the remote cube data.
        /// </summary>
        private ECube _RemoteData;
        /// <summary>
        /// Export, detach, start, stop and restart all pass this descriptor to the server. Its
        /// Status flags decide which of the start, stop and restart commands are enabled. Only code
        /// in this assembly can replace it.
        /// </summary>
        public ECube RemoteData
        {
            get
            {
                return this._RemoteData;
            }

            internal set
            {
                this.UpdateOnChangeAndRaise(ref this._RemoteData, value, "RemoteData");
            }
        }

        
        #endregion

        #region Diagram

        private LanveRel.Abacus.UI.Diagram.ViewModels.DiagramViewModel _diagramViewModel;
        /// <summary>
        /// AttachModel assigns it from the model's Attachment. The reference check means
        /// reattaching the same diagram instance raises no change event.
        /// </summary>
        public LanveRel.Abacus.UI.Diagram.ViewModels.DiagramViewModel DiagramViewModel
        {
            get { return this._diagramViewModel; }
            internal set
            {
                if (this._diagramViewModel == value)
                {
                    return;
                }

                this._diagramViewModel = value;
                this.RaisePropertyChanged("DiagramViewModel");
            }
        }

        #endregion

        #region Properties

        private int _cancelProcessID = 0;
        /// <summary>
        /// Holds the id returned when a build starts. Process_Execute and StopBuildCommand set it
        /// to -1, and StopBuildVisible reads -1 as "hide the stop button", so the setter also
        /// raises StopBuildVisible. Process_Execute treats a value of int.MinValue from
        /// Service.Process as a cancelled build.
        /// </summary>
        public int CancelProcessID
        {
            get
            {
                return this._cancelProcessID;
            }

            set
            {
                this.UpdateOnChangeAndRaise(ref this._cancelProcessID, value, "CancelProcessID");
                this.RaisePropertyChanged("StopBuildVisible");
            }
        }

        /// <summary>
        /// True once a save path is known. IsEqual uses it to decide whether two offline items must
        /// also match by file. The Filename setter raises it together with Filename.
        /// </summary>
        public bool HasFilename
        {
            get { return !string.IsNullOrEmpty(this._filename); }
        }

        private bool _isAddressingBIStudio = false;
        /// <summary>
        /// Set while the new-dashboard launch runs on its worker thread. NewDashboard_CanExecute
        /// reads it, so the command cannot be started again until that launch finishes or fails.
        /// </summary>
        public bool IsAddressingBIStudio
        {
            get
            {
                return this._isAddressingBIStudio;
            }

            set
            {
                base.UpdateOnChangeAndRaise(ref this._isAddressingBIStudio, value, "IsAddressingBIStudio");
            }
        }

        /// <summary>
        /// Representing the state of whether or not the cube is processed.
        /// </summary>
        private bool _isProcessed = false;
        /// <summary>
        /// Gates the data context commands. AttachParent resets this flag to false, which is why
        /// both constructors set it again after attaching the parent.
        /// </summary>
        public bool IsProcessed
        {
            get { return this._isProcessed; }
            private set
            {
                if (value == this._isProcessed)
                {
                    return;
                }

                this._isProcessed = value;
                this.RaisePropertyChanged("IsProcessed");
            }
        }

        /// <summary>
        /// True when there is no parent server or when the parent is an OfflineServer. IsEqual,
        /// Save As and several CanExecute handlers branch on it.
        /// </summary>
        public bool IsOffline
        {
            get { return this.ParentViewModel == null || this.ParentViewModel is OfflineServer; }
        }
        #endregion

        #region Filename

        private string _filename;
        /// <summary>
        /// Path of the local file this cloud is saved to. When it is null or empty,
        /// SaveCloudCommand falls back to Save As.
        /// </summary>
        public string Filename
        {
            get
            {
                return this._filename;
            }

            set
            {
                this.UpdateOnChangeAndRaise(ref this._filename, value, new string[] { "Filename", "HasFilename" });
            }
        }

        #endregion

        #region Cloud

        /// <summary>
        /// Alias for the attached model. It is null while only server metadata is known.
        /// </summary>
        public Cloud Cloud
        {
            get { return this.Model; }
        }

        public ECube ECube
        {
            // Builds a new descriptor on every read. Reading it needs an attached model, because
            // it dereferences Cloud for the title.
            get { return new ECube { ID = this.CloudID, Title = this.Cloud.Name }; }
        }

        private bool _isCreatingDatasource = true;
        public bool IsCreatingDatasource
        {
            get
            {
                return this._isCreatingDatasource;
            }

            set
            {
                base.UpdateOnChangeAndRaise(ref this._isCreatingDatasource, value, "IsCreatingDatasource");
            }
        }
        #endregion

        #region ID

        /// <summary>
        /// Uses the attached model's ID when there is one, and falls back to IdFromServer
        /// otherwise. The metadata constructor, AttachModel(null) and saving all fill IdFromServer,
        /// so the id survives while no model is attached.
        /// </summary>
        public string CloudID
        {
            get
            {
                if (this.Cloud != null)
                {
                    return this.Cloud.ID;
                }

                return this.IdFromServer;
            }
        }

        /// <summary>
        /// Builds a new CloudInfo on every read, passing CloudID in both id positions and Name as
        /// the third argument. The manager calls that load the cloud XML and remove the cloud take
        /// this value.
        /// </summary>
        public CloudInfo CloudInfo
        {
            get { return new CloudInfo(this.CloudID, this.CloudID, this.Name); }
        }

        /// <summary>
        /// Filled by the metadata constructor, by AttachModel when the model is detached, and by
        /// SaveCloudCommand after the model is renamed.
        /// </summary>
        public string IdFromServer { get; set; }

        #endregion

        #region Name

        string _name;
        /// <summary>
        /// Same fallback rule as CloudID. The model's name wins, otherwise the cached _name is
        /// returned; AttachModel and SaveCloudCommand keep _name in step with the model.
        /// </summary>
        public string Name
        {
            get
            {
                if (Cloud != null)
                {
                    return Cloud.Name;
                }

                return this._name;
            }
        }

        #endregion

        #region PublishSession

        private PublishSession _publishSession;
        /// <summary>
        /// Before a new session is assigned, both completion handlers are removed from the old
        /// session and that session is ended. This stops an old session from firing clear logic on
        /// this item once a new one is in place. Assigning null therefore also ends the current
        /// session, which many callers rely on. The requery at the end refreshes commands such as
        /// the save-logs commands.
        /// </summary>
        public PublishSession PublishSession
        {
            get { return this._publishSession; }
            private set
            {
                if (value == this._publishSession)
                {
                    return;
                }

                if (this._publishSession != null)
                {
                    // - In case Clear is called after stopping updating, we have to remove the synchronized event.
                    this._publishSession.Completed -= Process_ClearAfterExecute;
                    this._publishSession.Completed -= FetchLogs_ClearAfterExecute;
                    this._publishSession.EndSession();
                    this._publishSession = null;
                }

                this._publishSession = value;
                this.RaisePropertyChanged("PublishSession");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        #endregion

        #region IsProcessing

        private bool _isProcessing = false;
        /// <summary>
        /// The main busy flag, read by most CanExecute handlers. The setter also raises
        /// StopBuildVisible because that property is derived from this flag.
        /// </summary>
        public bool IsProcessing
        {
            get { return this._isProcessing; }
            set
            {
                if (this._isProcessing == value)
                {
                    return;
                }

                this._isProcessing = value;
                this.RaisePropertyChanged("IsProcessing");
                this.RaisePropertyChanged("StopBuildVisible");
            }
        }

        public bool StopBuildVisible
        {
            // Example: with IsProcessing true and CancelProcessID 42 the stop button shows. Once
            // StopBuildCommand sets the id to -1, the button hides even though processing
            // continues until a clear handler runs.
            get { return this.IsProcessing && (this.CancelProcessID != -1); }
        }

        private bool _isLogsProvided = false;
        /// <summary>
        /// Set to true when a build or a log fetch starts. Every failure path of those two flows
        /// sets it back to false.
        /// </summary>
        public bool IsLogsProvided
        {
            get { return this._isLogsProvided; }
            set
            {
                base.UpdateOnChangeAndRaise(ref this._isLogsProvided, value, "IsLogsProvided");
            }
        }

        private bool _isFetchingLogs = false;
        /// <summary>
        /// True from the start of FetchLogs_Execute until a clear handler or a failure path resets
        /// it. The setter is private, so only this class changes it.
        /// </summary>
        public bool IsFetchingLogs
        {
            get { return this._isFetchingLogs; }
            private set
            {
                if (this._isFetchingLogs == value)
                {
                    return;
                }

                this._isFetchingLogs = value;
                this.RaisePropertyChanged("IsFetchingLogs");
            }
        }

        #endregion

        #region LastLogEntries

        private PublishSessionLogEntries _lastLogs;
        /// <summary>
        /// Points at the session's DisplayLevel entries. The save-logs commands need it to be
        /// non-null. The setter does not compare old and new values, so every assignment, even null
        /// over null, raises the change event and requeries commands.
        /// </summary>
        public PublishSessionLogEntries LastLogEntries
        {
            get { return this._lastLogs; }
            private set
            {
                this._lastLogs = value;
                this.RaisePropertyChanged("LastLogEntries");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private bool _isProcessedOnce = false;
        public bool IsProcessedOnce
        {
            get
            {
                return this._isProcessedOnce;
            }

            set
            {
                base.UpdateOnChangeAndRaise(ref this._isProcessedOnce, value, "IsProcessedOnce");
            }
        }

        private LogsVM _logsVM;
        /// <summary>
        /// ManageLogsCommand creates it the first time it runs. Save As clears it when the file
        /// name differs from the cloud name.
        /// </summary>
        public LogsVM LogsVM
        {
            get
            {
                return this._logsVM;
            }

            set
            {
                base.UpdateOnChangeAndRaise(ref this._logsVM, value, "LogsVM");
            }
        }

        #endregion

        #endregion

        #region CTORs

        /// <summary>
        /// The order of calls matters. AttachModel runs first and skips copying login data because
        /// there is no parent yet. AttachParent then adds this item to the server's Clouds, copies
        /// the server login into the model and resets IsProcessed, so the flag passed in is written
        /// once more afterwards.
        /// </summary>
        internal AvailableCloud(AbacusEnvironment env, AvailableServer server, Cloud cloud, bool isProcessed)
            : base(env)
        {
            this.IsProcessed = isProcessed;
            this.AttachModel(cloud);
            this.AttachParent(server);
            this.IsProcessed = isProcessed;
        }

        /// <summary>
        /// Used for clouds known only from server metadata. The name and id are kept in fields
        /// because Cloud stays null until MakeSureModelAttached loads it.
        /// </summary>
        internal AvailableCloud(AbacusEnvironment env, AvailableServer server, CloudMetaData metadata)
            : base(env)
        {
            // Throws before any field is touched when metadata is null.
            PrismNullArgumentException.VerifyNotNull(metadata, "metadata");

            this._name = metadata.CloudName;
            this.IdFromServer = metadata.CloudID;

            // Available Clouds are clouds that has already been processed and don't have any model attached thus no logs are available => don't block them from querying
            IsProcessed = true;

            this.AttachParent(server);

            // Available Clouds are clouds that has already been processed and don't have any model attached thus no logs are available => don't block them from querying
            IsProcessed = true;
        }
        #endregion

        #region Events

        /// <summary>
        /// Null on either side, including two nulls, returns false. Two offline items match on
        /// their model names ignoring case; when both have a file they must also match on path, and
        /// an item without a file matches any item with the same name. Online items match on
        /// CloudID and on the parent server's name. Example: offline "Sales" saved at C:\a and
        /// offline "sales" with no file are equal; if both had files at different paths they would
        /// not be. The offline branch reads Cloud.Name, so both items need models.
        /// </summary>
        public static bool IsEqual(AvailableCloud a, AvailableCloud b)
        {
            if ((a == null) || (b == null))
            {
                return false;
            }

            if (a.IsOffline && b.IsOffline)
            {
                var sameName = a.Cloud.Name.Equals(b.Cloud.Name, StringComparison.OrdinalIgnoreCase);

                // Is local cloud
                var sameHdd = true;
                if (a.HasFilename && b.HasFilename)
                {
                    sameHdd = a.Filename.Equals(b.Filename, StringComparison.OrdinalIgnoreCase);
                }

                return sameName ? sameHdd : false;
            }

            // Mixing one offline and one online item reaches this line. The comparison then
            // depends on CloudID and on the parent's name.
            return a.CloudID.Equals(b.CloudID, StringComparison.OrdinalIgnoreCase) && a.ParentViewModel.Name.Equals(b.ParentViewModel.Name, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Wraps AbacusTools.ExecuteWithErrorHandling, tagging the call with the class name plus
        /// the given name (for example "AvailableCloud.Save"; an empty name becomes "NA") and
        /// passing this item's server and environment. A null action returns false without running
        /// anything. Otherwise the helper's bool is returned; FetchLogs_Execute and Process_Execute
        /// treat true as success.
        /// </summary>
        bool ExecuteWithErrorHandling(bool allowEditConnection, string name, Action a)
        {
            if (a == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(name))
            {
                name = "NA";
            }

            return AbacusTools.ExecuteWithErrorHandling(a, allowEditConnection, this.ParentViewModel, this.Environment, this.GetType().Name + '.' + name);
        }

        /// <summary>
        /// Passes the environment on to the diagram as well, so the item and its diagram always
        /// share one environment.
        /// </summary>
        public override void AttachEnvironment(AbacusEnvironment env, bool attachOwningThread = true)
        {
            base.AttachEnvironment(env, attachOwningThread);
            if (this.DiagramViewModel != null)
            {
                this.DiagramViewModel.AttachEnvironment(env, attachOwningThread);
            }
        }

        /// <summary>
        /// Passing null detaches the model. The old model's name and id are first copied into the
        /// cached fields so Name and CloudID keep working, then the session and busy flags are
        /// dropped. Attaching copies the parent's server and login into the model and makes sure
        /// the model carries a DiagramViewModel in Attachment. That diagram is then rewired to this
        /// environment, this item and the model, and the Cloud change is raised in both cases.
        /// </summary>
        public override void AttachModel(Cloud model, bool attachOwningThread = true)
        {
            if (model == null && this.Model != null)
            {
                this._name = this.Model.Name;
                this.IdFromServer = this.Model.ID;
            }

            this.Model = model;
            if (model == null)
            {
                // Setting the session to null also ends any session that is still running.
                this.PublishSession = null;
                this.IsProcessing = false;
                this.IsFetchingLogs = false;

                // The modle may have changed, so we Raise the change event.
                // This will make the diagram refresh and update the trees.
                this.RaisePropertyChanged("Cloud");

                return;
            }

            this._name = model.Name;
            // The parent is null during the first constructor. In that case AttachParent copies
            // the connection data into the model later.
            if (ParentViewModel != null)
            {
                model.ConnectivityProperties.Server = ParentViewModel.Name;
                model.ConnectivityProperties.UserName = ParentViewModel.User;
                model.ConnectivityProperties.Password = ParentViewModel.Password;
            }

            // An existing DiagramViewModel on the model is reused, keeping its view state. A new
            // one is created only when the attachment is missing or of another type.
            if (!(model.Attachment is DiagramViewModel))
            {
                model.Attachment = new DiagramViewModel(this.Environment, this, model);
                // Saved view settings (log panel flags, logger row height, scroll position, zoom)
                // are copied into the new diagram once. AttachedData is then cleared, so these
                // settings are never applied to a later diagram.
                if (model.AttachedData is vmCloudVisual)
                {
                    (model.Attachment as DiagramViewModel).IsLogViewVisible = (model.AttachedData as vmCloudVisual).IsLogViewVisible;
                    (model.Attachment as DiagramViewModel).IsLogViewButtonTipVisible = (model.AttachedData as vmCloudVisual).IsLogViewButtonTipVisible;
                    (model.Attachment as DiagramViewModel).LoggerRowHeight = (model.AttachedData as vmCloudVisual).LoggerRowHeight;
                    (model.Attachment as DiagramViewModel).ScrollPosition = (model.AttachedData as vmCloudVisual).ScrollPosition;
                    (model.Attachment as DiagramViewModel).ZoomFactor = (model.AttachedData as vmCloudVisual).ZoomFactor;
                    model.AttachedData = null;
                }
            }

            // The cast cannot fail here, because the block above guarantees that Attachment holds
            // a DiagramViewModel.
            this.DiagramViewModel = (LanveRel.Abacus.UI.Diagram.ViewModels.DiagramViewModel)model.Attachment;
            this.DiagramViewModel.AttachEnvironment(this.Environment, true);
            this.DiagramViewModel.AttachParent(this);
            this.DiagramViewModel.AttachModel(model);

            // The modle may have changed, so we Raise the change event.
            // This will make the diagram refresh and update the trees.
            this.RaisePropertyChanged("Cloud");
        }

        /// <summary>
        /// Moves the item from one server to another. It leaves the old server's Clouds list and
        /// resets the session, busy and processed flags. With no new parent, the model's login data
        /// is cleared. With a parent, the item joins that parent's Clouds and copies its server
        /// name, user and password into the model. IsOffline is compared before and after the move,
        /// so its change event is raised only when the result changes, for example when moving from
        /// a live server to an OfflineServer.
        /// </summary>
        public override void AttachParent(AvailableServer parent, bool attachOwningThread = true)
        {
            if (this.ParentViewModel != null)
            {
                this.ParentViewModel.Clouds.Remove(this);
            }

            // Must be read before the base call replaces ParentViewModel, since IsOffline is
            // derived from it.
            var oldIsOffline = this.IsOffline;
            base.AttachParent(parent, attachOwningThread);
            this.PublishSession = null;
            this.IsProcessing = false;
            this.IsFetchingLogs = false;
            this.IsProcessed = false;

            if (parent == null)
            {
                if (this.Model != null)
                {
                    this.Model.ConnectivityProperties.ResetLoginInfo();
                }

                return;
            }

            parent.Clouds.Add(this);

            if (this.Model != null)
            {
                this.Cloud.ConnectivityProperties.Server = parent.Name;
                this.Cloud.ConnectivityProperties.UserName = parent.User;
                this.Cloud.ConnectivityProperties.Password = parent.Password;
            }

            if (this.IsOffline != oldIsOffline)
            {
                this.RaisePropertyChangedSafe("IsOffline");
            }
        }

        /// <summary>
        /// Returns whether a usable model exists. An item that is already loaded returns at once.
        /// Offline or parentless items cannot fetch anything, so they just report whether a model
        /// exists. Otherwise the cloud is downloaded inside the error-handling wrapper, which
        /// reports failures itself, so the final Cloud check is the only signal of success.
        /// </summary>
        public bool MakeSureModelAttached()
        {
            if (this.IsLoaded)
            {
                return true;
            }

            if (this.IsOffline || this.ParentViewModel == null)
            {
                return this.Cloud != null;
            }

            Cloud cloud = null;
            this.ExecuteWithErrorHandling(
                true,
                "MakeSureModelAttached",
                () =>
                {
                    try
                    {
                        // First calls well to the compressed stream if implemented by the server. if not it goes to the catch
                        var res = ParentViewModel.Manager.cloudManager.GetCloudXmlCompressed(CloudInfo);
                        // The compressed reply is a GZip stream. Cloud.Create reads the
                        // decompressed XML while the using block keeps the stream open.
                        using (var ds = new GZipStream(res, CompressionMode.Decompress))
                        {
                            cloud = Cloud.Create(ds);
                        }

                        // The model is attached only after parsing has finished, so a stream
                        // failure never leaves a half-read model attached.
                        this.AttachModel(cloud);
                        Tracking.Rennetia_LoadedFromServer(cloud);
                    }
                    catch (ActionNotSupportedException)
                    {
                        // If caught, the server is not updated with the new method, and revert to the old xml, which is not compressed.
                        using (var res = ParentViewModel.Manager.cloudManager.GetCloudXML(CloudInfo))
                        {
                            cloud = Cloud.Create(res);
                        }

                        AttachModel(cloud);
                        Tracking.Rennetia_LoadedFromServer(cloud);
                    }
                });
            
            return this.Cloud != null;
        }

        /// <summary>
        /// Asks for a target path, stores its folder for the next dialog, shows a progress monitor
        /// window and then asks the server to export RemoteData to that path. With no application
        /// window the dialog is not shown, and a string parameter supplies the path instead. If
        /// there is neither a window nor a string, FileName stays empty and the method returns
        /// null. Otherwise it returns the monitor, with any error message placed on it.
        /// </summary>
        object Export(object parameter)
        {
            var dialog = new SaveFileDialog();
            dialog.Filter = BrandStringFormatter.Convert(
                Resources.Localized.Browser.FileDialog_filter_ecdata, // - .ecdata files
                Brand.Brand_rennetia //// - RenneTia
                );

            dialog.DefaultExt = ".ecdata";
            dialog.AddExtension = true;
            dialog.CheckPathExists = true;
            dialog.OverwritePrompt = true;
            dialog.RestoreDirectory = true;
            dialog.ValidateNames = true;

            dialog.InitialDirectory = AbacusSettings.Instance.LastExportImportubeDialogPath;

            dialog.Title = BrandStringFormatter.Convert(
                Resources.Localized.Browser.FileDialog_export_title,
                Brand.Brand_rennetia
                );

            dialog.ValidateNames = true;
            // The dialog needs an owner window. Code running without a window passes the path as
            // the command parameter.
            if ((this.Environment.ApplicationWindow != null))
            {
                if (dialog.ShowDialog(this.Environment.ApplicationWindow) != DialogResult.OK)
                {
                    return null;
                }
            }
            else if (parameter != null && parameter is string)
            {
                dialog.FileName = parameter as string;
            }

            if (string.IsNullOrEmpty(dialog.FileName))
            {
                return null;
            }

            // - Update the export dialog path settings
            var f = new FileInfo(dialog.FileName);
            // The next export or import dialog opens in this folder.
            AbacusSettings.Instance.LastExportImportubeDialogPath = f.Directory.FullName;

            // - Export the cube
            ExportMonitorVM exportMonitor = null;
            try
            {
                // - Show the monitoring export page.
                exportMonitor = new ExportMonitorVM(this.Name, dialog.FileName);
                var w = new ProgressMonitorWindow(exportMonitor);
                if (Environment.ApplicationWindow != null)
                {
                    this.Environment.ApplicationWindow.ShowChildWindow(w);
                }

                // Runs on the calling thread after the monitor window is shown, so the window is
                // open while the server export runs.
                ParentViewModel.Manager.cloudManager.Export(this.RemoteData, dialog.FileName);
            }
            catch (FaultException<LicensingFault> e)
            {
                // Licensing faults are formatted with ExceptionTools.GetMessage; other exceptions
                // use Exception.Message.
                var s =
                    BrandStringFormatter.Convert(
                        Resources.Localized.ErrorMessages.ExportFailed, //// Export failed. Failed to export "{1}" to "{2}".\rMessage: {3}.
                        Brand.Brand_rennetia,                         //// RenneTia
                        this.Name,                                      //// {1} - the View Model item name
                        dialog.FileName,                                //// {2} - the filename
                        ExceptionTools.GetMessage(e)                    //// {3} - the error message.
                    );
                // The monitor is null only if its own construction threw. In that case the message
                // goes to a plain message box.
                if (exportMonitor == null)
                {
                    MessageBox.Show(s);
                }
                else
                {
                    exportMonitor.ErrorMessage = s;
                }
            }
            catch (Exception ex)
            {
                var s =
                    BrandStringFormatter.Convert(
                        Resources.Localized.ErrorMessages.ExportFailed, //// Export failed. Failed to export "{1}" to "{2}".\rMessage: {3}.
                        Brand.Brand_rennetia,                         //// RenneTia
                        this.Name,                                      //// {1} - the View Model item name
                        dialog.FileName,                                //// {2} - the filename
                        ex.Message                                      //// {3} - the error message.
                    );
                if (exportMonitor == null)
                {
                    MessageBox.Show(s);
                }
                else
                {
                    exportMonitor.ErrorMessage = s;
                }
            }

            return exportMonitor;
        }

        /// <summary>
        /// Follows the same pattern as Export, but with no file. It shows a DetachMonitorVM window
        /// bound to this item's owning thread and asks the server to detach RemoteData. A failure
        /// is shown on the monitor, or in a message box if the monitor could not be built.
        /// </summary>
        object Detach(object parameter)
        {
            DetachMonitorVM detachMonitor = null;
            try
            {
                // - Show the monitoring export page.
                detachMonitor = new DetachMonitorVM(this.Name);
                detachMonitor.SetOwningThread(this);
                var w = new ProgressMonitorWindow(detachMonitor);
                if (this.Environment.ApplicationWindow != null)
                {
                    this.Environment.ApplicationWindow.ShowChildWindow(w);
                }

                ParentViewModel.Manager.cloudManager.Detach(this.RemoteData);
            }
            catch (FaultException<LicensingFault> e)
            {
                var s =
                    BrandStringFormatter.Convert(
                        Resources.Localized.ErrorMessages.DetachFailed, //// Detach failed. Failed to detach "{1}".\rMessage: {3}.
                        Brand.Brand_rennetia,                         //// RenneTia
                        this.Name,                                      //// {1} - the View Model item name
                        ExceptionTools.GetMessage(e)                    //// {3} - the error message.
                    );

                if (detachMonitor == null)
                {
                    MessageBox.Show(s);
                }
                else
                {
                    detachMonitor.ErrorMessage = s;
                }
            }
            catch (Exception ex)
            {
                var s =
                    BrandStringFormatter.Convert(
                        Resources.Localized.ErrorMessages.DetachFailed, //// Detach failed. Failed to detach "{1}".\rMessage: {3}.
                        Brand.Brand_rennetia,                         //// RenneTia
                        this.Name,                                      //// {1} - the View Model item name
                        ex.Message                                      //// {3} - the error message.
                    );

                if (detachMonitor == null)
                {
                    MessageBox.Show(s);
                }
                else
                {
                    detachMonitor.ErrorMessage = s;
                }
            }

            return detachMonitor;
        }

        /// <summary>
        /// Opens a single-file picker for delimited files, starting in the user's Documents folder,
        /// and returns null on cancel. It needs the application window as the dialog's owner.
        /// </summary>
        private string GetDataContextFile()
        {
            var dialog = new OpenFileDialog()
            {
                Filter = Resources.Localized.Browser.FileDialog_filter_delimited_files,
                InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                RestoreDirectory = true,
                Title = Resources.Localized.Browser.FileDialog_title_LoadContextFile,
                Multiselect = false
            };

            if (dialog.ShowDialog(this.Environment.ApplicationWindow) != DialogResult.OK)
            {
                return null;
            }

            return dialog.FileName;
        }

        /// <summary>
        /// The file is opened with read-write sharing so that a CSV another program still has open
        /// for writing can be read. The whole file is loaded into memory.
        /// </summary>
        string GetTextFileContent(string filePath)
        {
            // In certain clients the csv can be an open file for write, so the stream shares read and write access.
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(fs))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Interactive overload. It shows the picker and forwards the chosen file to the path
        /// overload; a blank result means the user cancelled.
        /// </summary>
        private void SetDataContext()
        {
            var filePath = this.GetDataContextFile();
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return;
            }

            SetDataContext(filePath);
        }

        /// <summary>
        /// Does nothing when the path does not exist, which includes the null a cancelled picker
        /// yields in the async command. Otherwise it resets ProgressIndication, sends the whole
        /// file text to the server under CloudID, and marks ContextSet only after the server call
        /// returns.
        /// </summary>
        private void SetDataContext(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return;
            }

            ProgressIndication = ProgressIndications.None;
            ParentViewModel.Manager.cloudManager.SetDataContext(CloudID, GetTextFileContent(filePath));

            ProgressIndication = ProgressIndications.ContextSet;

            Tracking.Rennetia_DataContext(Model);
        }

        /// <summary>
        /// Pass-through to the parent server's manager. It needs a parent, and it returns the
        /// context stored on the server for the given cloud id and user.
        /// </summary>
        public UserContext GetDataContext(string cid, string userName)
        {
            return ParentViewModel.Manager.cloudManager.GetDataContext(cid, userName);
        }

        /// <summary>
        /// Builds nested XML for one log entry. A "Children" element is added to the entry's own
        /// Xml only when the entry has children. Each child is preceded by its grouped previous
        /// siblings in stored order, and the method recurses through the whole tree. Example: an
        /// entry whose child C has GroupedPrevSiblings [A, B] produces Children containing A, B, C.
        /// </summary>
        XElement GetChildLogs(PublishSessionLogEntry log)
        {
            var localLog = log.Xml;
            var children = new XElement("Children");
            if ((log.Children != null) && (log.Children.Count > 0))
            {
                localLog.Add(children);
            }

            foreach (PublishSessionLogEntry child in log.Children)
            {
                if (child.GroupedPrevSiblings != null)
                {
                    foreach (var sibling in child.GroupedPrevSiblings)
                    {
                        children.Add(GetChildLogs(sibling as PublishSessionLogEntry));
                    }
                }

                children.Add(GetChildLogs(child));
            }

            return localLog;
        }

        /// <summary>
        /// Prompts for an .xml target file. It returns null on cancel or on an empty name, so
        /// callers can return early.
        /// </summary>
        string GetSaveLogsFileName()
        {
            var dialog = new SaveFileDialog();
            dialog.Filter = Resources.Localized.Browser.FileDialog_filter_xml;
            dialog.DefaultExt = ".xml";
            dialog.AddExtension = true;
            dialog.CheckPathExists = true;
            dialog.OverwritePrompt = true;
            dialog.RestoreDirectory = true;
            dialog.ValidateNames = true;

            dialog.Title = Resources.Localized.Browser.FileDialog_saveLogs_title;
            dialog.ValidateNames = true;
            if (dialog.ShowDialog(this.Environment.ApplicationWindow) != DialogResult.OK)
            {
                return null;
            }

            if (string.IsNullOrEmpty(dialog.FileName))
            {
                return null;
            }

            return dialog.FileName;
        }

        /// <summary>
        /// Creates a document with one LogsRoot element stamped with the local generation time.
        /// GenerateLogs later appends the entries to that root.
        /// </summary>
        XDocument GetBasicLogsXml()
        {
            var doc = new XDocument();
            var root = new XElement("LogsRoot");
            root.Add(new XAttribute("XmlGeneratedAt", DateTime.Now.ToString()));
            doc.Add(root);

            return doc;
        }

        /// <summary>
        /// Appends each top-level entry of the last fetched logs under the root. It relies on
        /// LogsRoot being the document's first node, as GetBasicLogsXml creates it, and on
        /// _lastLogs being set, which the save-logs CanExecute handler requires.
        /// </summary>
        private void GenerateLogs(XDocument doc)
        {
            var root = doc.FirstNode as XElement;
            foreach (PublishSessionLogEntry child in _lastLogs)
            {
                root.Add(GetChildLogs(child));
            }
        }

        #region Plugins

        /// <summary>
        /// Opens the pre/post execution editor for the attached model as a modal child dialog and
        /// records tracking after it closes. It always returns null.
        /// </summary>
        private object EditPlugins()
        {
            var vm = new PrePostExecution.ViewModels.PrePostExecutionVM(this.Environment, this.Cloud);
            var w = new PrePostExecution.PrePostExecutionWindow(vm, this.Environment);
            this.Environment.ApplicationWindow.ShowChildDialog(w);

            Tracking.Rennetia_Plugins(Model);
            return null;
        }
        #endregion

        #endregion

        #region Commands

        #region SaveAsCommand

        GenericCommand _saveAsCommand;
        /// <summary>
        /// Created on first read and cached. Every command property below follows the same lazy
        /// pattern.
        /// </summary>
        public GenericCommand SaveAsCommand
        {
            get
            {
                if (this._saveAsCommand == null)
                {
                    this._saveAsCommand = new GenericCommand(this, new GenericArgReturnCallback<object, object>(this.SaveAsCommand_Execute), null);
                }

                return this._saveAsCommand;
            }
        }

        /// <summary>
        /// Makes sure a model is loaded, then shows the save dialog until the chosen path is not
        /// open in another item or the user agrees to continue. Saving goes through
        /// SaveCloudCommand. If the item is online and the file name differs from the cloud name,
        /// the item is first moved under an OfflineServer so it can keep the new name locally. Its
        /// log state is then cleared after the save.
        /// </summary>
        private object SaveAsCommand_Execute(object parameter)
        {
            object saveResult = null;
            if (!this.MakeSureModelAttached())
            {
                return null;
            }

            string path;
            // Repeats only when another open item already uses the chosen path and the user picks
            // Continue. Cancel, or closing the save dialog, ends the command with null.
            while (true)
            {
                var dialog = new Microsoft.Win32.SaveFileDialog();

                dialog.Title = string.Format(
                    Resources.Localized.Diagram.SaveAsWindow_Title, //// Save as - '{0}'
                    Name                                                          //// '{0}' - model name.
                );

                dialog.Filter = BrandStringFormatter.Convert(
                    Resources.Localized.Diagram.FileDialogFilter, //// RenneTia files(*.ecube) | *.ecube
                    Brand.Brand_rennetia                        //// RenneTia
                    );

                dialog.FileName = Cloud.Name + '.' + Resources.Localized.Diagram.FileDialogCloudExtension;

                //// setting the dialog's initial directory, by LastSavingDialogPath.
                //// if none exists, by MyClouds location.
                MyClouds.SetDialogAttributes(dialog);

                var result = dialog.ShowDialog(this.Environment.ApplicationWindow);
                // The WPF dialog returns a nullable bool, and false means the user cancelled.
                if (result.Value == false)
                {
                    return null;
                }

                path = dialog.FileName;

                // Stores the folder so the next cloud dialog opens there.
                AbacusSettings.Instance.LastCloudDialogPath = Path.GetDirectoryName(path);

                // Finding this same item for the path (re-saving in place) is accepted. Only a
                // different item triggers the warning.
                var ac = this.Environment.GetCloudByFile(path);
                if (ac == null || ac == this)
                {
                    break;
                }

                var buttonsWrap = new MessageCustomBoxArgs(
                    BrandStringFormatter.Convert(
                        Resources.Localized.Window.SaveAsAlreadyOpened_Title,    //// An Rennetia with the same path is already open!
                        Brand.Brand_rennetia                                   //// RenneTia
                        ),
                    string.Format(
                        Resources.Localized.Window.SaveAsAlreadyOpened_Body,    //// You are already working on an rennetia which is located in '{0}'.  
                        path                                                    //// {0} - full path.
                    ),
                    new ButtonsWrapper(new[]
                        {
                            ButtonsWrapper.DefaultButtons.ButtonContinue,
                            ButtonsWrapper.DefaultButtons.ButtonCancel
                        }
                    )
                );

                this.Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(buttonsWrap));
                if (buttonsWrap.ResultButton.IsCancel)
                {
                    return null;
                }
            }

            var fileName = Path.GetFileNameWithoutExtension(path);
            // Example: online cloud "Sales" saved to a file named Sales_copy gives true. A file
            // named "sales" gives false, because the comparison ignores case. Offline items never
            // count as renamed.
            var isNameChanged = !this.IsOffline && !fileName.Equals(this.Name, StringComparison.OrdinalIgnoreCase);

            if (isNameChanged)
            {
                // - Handle the case that cube is to be serialized under a different name.
                // - Draft the model (set in it the right connectivity properties).
                // - Save the model to a new file.

                // - 1. The model is an open model attached to a remote cube.
                // - 2. Setup the model to have a different name than the remote cube's.
                // - 3. In order to keep it open and be able to edit it:
                //      - 3A. Change model's parent to offline.
                //      - 3B. Change the model's attached cube to become offline remote cube.
                var parent = this.ParentViewModel;

                // Attaching to an OfflineServer removes this item from the live server's list and
                // clears its session, busy and processed flags.
                this.AttachParent(new OfflineServer(this.Environment));

                // Its constructor attaches the new item to the original server, which adds it to
                // that server's Clouds, so the remote cube stays listed there under the same id
                // and name.
                var remoteCube = new AvailableCloud(this.Environment, parent, new CloudMetaData(Cloud.ID, Cloud.ID, Cloud.Name)); //// symmetric creation. used in effects propagation.
            }

            // Set before saving, so SaveCloudCommand writes to this path instead of calling Save
            // As again.
            this.Filename = path;
            saveResult = this.SaveCloudCommand.Execute(null);

            // - Reset stranded logs view if name has changed.
            if (isNameChanged)
            {
                // The log panel showed the server-side cube's logs. It is hidden, and the session,
                // entries and logs view model are dropped along with it.
                DiagramViewModel.IsLogViewVisible = false;
                DiagramViewModel.IsLogViewButtonTipVisible = false;
                LastLogEntries = null;
                PublishSession = null;
                this.LogsVM = null;
                this.IsLogsProvided = false;
            }

            return saveResult;
        }

        #endregion

        #region SaveCloudCommand

        GenericCommand _saveCloudCommand;
        public GenericCommand SaveCloudCommand
        {
            get
            {
                if (this._saveCloudCommand == null)
                {
                    this._saveCloudCommand = new GenericCommand(this.SaveCloudCommand_Execute);
                    // Ctrl+S is attached to the command itself, so any view that binds this
                    // command gets the shortcut.
                    this._saveCloudCommand.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
                }

                return this._saveCloudCommand;
            }
        }

        /// <summary>
        /// With no file name it delegates to Save As, which returns here after setting Filename.
        /// Otherwise it renames the model to the file name and saves an encrypted clone whose
        /// server and login fields are blanked. It then adds the path to the recent files and
        /// clears the dirty flag. It returns the live Cloud, or null when loading or writing
        /// failed.
        /// </summary>
        private object SaveCloudCommand_Execute(object parameter)
        {
            if (string.IsNullOrEmpty(this.Filename))
            {
                return this.SaveAsCommand.Execute(null);
            }

            object result = null;

            this.ExecuteWithErrorHandling(
                true, 
                "Save",
                () =>
                {
                    if (!MakeSureModelAttached())
                    {
                        return;
                    }

                    // Example: saving to a file named Q3 sets both the model name and the cached
                    // _name to "Q3". This keeps Name consistent whether or not a model is
                    // attached.
                    this._name = this.Cloud.Name = Path.GetFileNameWithoutExtension(this.Filename);
                    this.IdFromServer = this.Cloud.ID;

                    // Blanking is done on the clone, so the live model keeps its server connection
                    // while the file holds no login data.
                    var c = this.Cloud.Clone();
                    c.LastUpdatedTime = DateTime.Now.ToUniversalTime();

                    c.ConnectivityProperties.Server = string.Empty;
                    c.ConnectivityProperties.UserName = string.Empty;
                    c.ConnectivityProperties.Password = string.Empty;

                    // FileMode.Create truncates an existing file, and FileShare.None blocks other
                    // access while the file is written.
                    using (var fs = new FileStream(this.Filename, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        c.SaveEncrypted(fs);
                    }

                    RecentClouds.Instance.Add(this.Filename);
                    // An exception inside the wrapper skips these lines, so the recent list and
                    // the dirty flag change only after a successful write.
                    this.Cloud.IsDirty = false;

                    result = this.Cloud;
                    Tracking.RennetiaFile_Save(c);
                });

            return result;
        }

        #endregion

        #region StopBuildCommand

        GenericCommand _stopBuildCommand;
        public GenericCommand StopBuildCommand
        {
            get
            {
                if (this._stopBuildCommand == null)
                {
                    this._stopBuildCommand = new GenericCommand(StopBuildCommand_Execute);
                }

                return this._stopBuildCommand;
            }
        }

        /// <summary>
        /// Saves the settings only when the cancel-build tip was dismissed. It sets CancelProcessID
        /// to -1 to hide the stop button and asks the server to stop building this cube by id and
        /// name. Everything runs on the calling thread.
        /// </summary>
        object StopBuildCommand_Execute(object parameter)
        {
            if (AbacusSettings.Instance.IsShowCancelBuildTipDismissed)
            {
                AbacusSettings.Instance.Save();
            }

            this.CancelProcessID = -1;
            this.ParentViewModel.Manager.cloudManager.StopBuildCube(new ECube(this.CloudID, this.Name), true);

            return null;
        }
        #endregion

        #region SaveLogsCommand

        GenericCommand _saveLogsXmlCommand;
        public GenericCommand SaveLogsXmlCommand
        {
            get
            {
                if (this._saveLogsXmlCommand == null)
                {
                    this._saveLogsXmlCommand = new GenericCommand(this, this.SaveLogsXmlCommand_Execute, this.SaveLogsXmlCommand_CanExecute);
                }

                return this._saveLogsXmlCommand;
            }
        }

        GenericCommand _saveLogsXmlAsyncCommand;
        public GenericCommand SaveLogsXmlAsyncCommand
        {
            get
            {
                if (this._saveLogsXmlAsyncCommand == null)
                {
                    this._saveLogsXmlAsyncCommand = new GenericCommand(this, this.SaveLogsXmlAsyncCommand_Execute, this.SaveLogsXmlCommand_CanExecute);
                }

                return this._saveLogsXmlAsyncCommand;
            }
        }

        /// <summary>
        /// Both save-logs commands share this rule: no running build, and fetched logs must exist.
        /// </summary>
        private bool SaveLogsXmlCommand_CanExecute(object parameter)
        {
            return !this.IsProcessing && this.LastLogEntries != null;
        }

        /// <summary>
        /// Builds the whole document on the calling thread, then saves it inside the error-handling
        /// helper, which reports write failures.
        /// </summary>
        private object SaveLogsXmlCommand_Execute(object parameter)
        {
            var fileName = GetSaveLogsFileName();
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            var doc = GetBasicLogsXml();
            GenerateLogs(doc);
            AbacusTools.ExecuteWithErrorHandling(() => { doc.Save(fileName); }, false, this.ParentViewModel, this.Environment, "AvailableCloud.SaveLogsAsync");
            return null;
        }

        /// <summary>
        /// GenerateLogs runs on a worker thread through ThreadTools.Run, and the file is written in
        /// the completion callback under the error-handling helper.
        /// </summary>
        private object SaveLogsXmlAsyncCommand_Execute(object parameter)
        {
            var fileName = GetSaveLogsFileName();
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            var doc = GetBasicLogsXml();

            ThreadTools.Run("AvailableCloud.SaveLogsAsync", () => GenerateLogs(doc), () => AbacusTools.ExecuteWithErrorHandling(() => { doc.Save(fileName); }, false, this.ParentViewModel, this.Environment, "AvailableCloud.SaveLogsAsync"), (ex) => { });
            
            return null;
        }

        #endregion

        #region EditCloudCommand

        private GenericCommand _editCloudCommand;
        public GenericCommand EditCloudCommand
        {
            get
            {
                if (_editCloudCommand == null)
                {
                    _editCloudCommand = new GenericCommand(EditCloudCommand_Execute);
                }

                return _editCloudCommand;
            }
        }

        /// <summary>
        /// Hands this item to the environment's own edit command and returns that command's result.
        /// </summary>
        private object EditCloudCommand_Execute(object parameter)
        {
            return this.Environment.EditCloudCommand.Execute(this);
        }
        #endregion

        #region EditCloudTablesConnectivityCommand

        private GenericCommand _editCloudTablesConnectivityCommand;
        public GenericCommand EditCloudTablesConnectivityCommand
        {
            get
            {
                if (_editCloudTablesConnectivityCommand == null)
                {
                    _editCloudTablesConnectivityCommand = new GenericCommand(EditCloudTablesConnectivity_Execute, EditCloudTablesConnectivity_CanExecute);
                }

                return _editCloudTablesConnectivityCommand;
            }
        }

        /// <summary>
        /// Requires an attached model that has at least one table.
        /// </summary>
        private bool EditCloudTablesConnectivity_CanExecute(object parameter)
        {
            return this.Cloud != null && !Cloud.Tables.IsEmpty;
        }

        /// <summary>
        /// Opens the table connectivity window over the model as a modal child dialog and records
        /// tracking after it closes.
        /// </summary>
        private object EditCloudTablesConnectivity_Execute(object parameter)
        {
            var window = new CloudConnectivityWindow();
            window.DataContext = new vmRoot(this.Cloud, this.Environment);
            this.Environment.ApplicationWindow.ShowChildDialog(window);

            Tracking.Rennetia_TableConnectivity(Model);

            return null;
        }
        #endregion

        #region ManageLogsCommand

        GenericCommand _manageLogsCommand;
        public GenericCommand ManageLogsCommand
        {
            get
            {
                if (this._manageLogsCommand == null)
                {
                    this._manageLogsCommand = new GenericCommand(this, this.ManageLogsCommand_Execute, this.ManageLogsCommand_CanExecute);
                }

                return this._manageLogsCommand;
            }
        }

        private bool ManageLogsCommand_CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Creates LogsVM the first time and reuses it afterwards. The window opens without a view
        /// model and receives LogsVM from a timer callback scheduled 100 ms later.
        /// </summary>
        private object ManageLogsCommand_Execute(object parameter)
        {
            if (this.LogsVM == null)
            {
                this.LogsVM = new LogsVM(this);
            }
                       
            var window = new ManageLogsWindow(this.Environment, null);
            this.Environment.ApplicationWindow.ShowChildWindow(window);

            TimerService.Run(
                TimeSpan.FromMilliseconds(100), 
                (o) => 
                {
                    window.VM = this.LogsVM;
                    return false;
                }, 
                this);

            return null;
        }

        #endregion

        #region EditPlugins

        GenericCommand _editPluginsCommand;
        public GenericCommand EditPluginsCommand
        {
            get
            {
                if (this._editPluginsCommand == null)
                {
                    this._editPluginsCommand = new GenericCommand(this.EditPluginsCommand_Execute, this.EditPluginsCommand_CanExecute);
                }

                return this._editPluginsCommand;
            }
        }

        /// <summary>
        /// Needs an attached model, because the plugin editor is built over it.
        /// </summary>
        private bool EditPluginsCommand_CanExecute(object parameter)
        {
            return this.Cloud != null;
        }

        private object EditPluginsCommand_Execute(object parameter)
        {
            return EditPlugins();
        }
        #endregion

        #region ScheduleBuildCommand

        GenericCommand _scheduleBuildCommand;
        public GenericCommand ScheduleBuildCommand
        {
            get
            {
                if (this._scheduleBuildCommand == null)
                {
                    this._scheduleBuildCommand = new GenericCommand(this.ScheduleBuildCommand_Execute, this.ScheduleBuildCommand_CanExecute);
                }

                return this._scheduleBuildCommand;
            }
        }

        /// <summary>
        /// Only online items that are not building can be scheduled.
        /// </summary>
        private bool ScheduleBuildCommand_CanExecute(object parameter)
        {
            return !this.IsProcessing && !this.IsOffline;
        }

        /// <summary>
        /// A ScheduleInfo parameter is used as given. Otherwise the schedule XML is fetched from
        /// the server and parsed, and the empty ScheduleInfo is kept when the reply is blank or
        /// cannot be parsed. With an application window, the schedule dialog edits the object and
        /// must be confirmed; without one, the info is applied directly. Confirmed info is copied
        /// into a loaded model and, for online items, sent to the server. The ScheduleInfo is
        /// returned whether or not the dialog was confirmed.
        /// </summary>
        private object ScheduleBuildCommand_Execute(object parameter)
        {
            var scheduleInfo = new ScheduleInfo();

            // The parameter must be of type ScheduleInfo and is passed from the messaging in case of a curented schedule time met.
            if (parameter != null && parameter is ScheduleInfo)
            {
                scheduleInfo = parameter as ScheduleInfo;
            }
            else
            {
                var fetchingFromServer = new Action(() => 
                { 
                    var si = this.ParentViewModel.Manager.cloudManager.GetSchedulingXML(this.CloudID); 
                    if (!string.IsNullOrWhiteSpace(si))
                    {
                        try 
                        {
                            var doc = XDocument.Parse(si);
                            var scNode = doc.Root;
                            // The root element is turned back into a ScheduleInfo by
                            // XmlAble.Create. Any parse failure is swallowed by the catch, and the
                            // previous instance stays.
                            scheduleInfo = (ScheduleInfo)Prism.Runtime.Base.ObjectModel.XmlAble.Create(scNode, true);
                        }
                        catch
                        {
                        }
                    }
                });

                // Runs on the calling thread. The helper reports errors, and the method continues
                // with whatever scheduleInfo holds.
                AbacusTools.ExecuteWithErrorHandling(fetchingFromServer, true, this.ParentViewModel, this.Environment, "FetchScheduleInfoFromServer", new List<IBusy> { ParentViewModel });

                if (scheduleInfo == null)
                {
                    return null;
                }
            }

            {
                ScheduleWindow w = null;
                if (Environment.ApplicationWindow != null)
                {
                    w = new ScheduleWindow(scheduleInfo, this.Environment, this);
                    Environment.ApplicationWindow.ShowChildDialog(w);
                }

                // w is null only when there is no application window, and then the info is applied
                // without confirmation.
                if ((w == null) || w.DialogResult.GetValueOrDefault(false))
                {
                    if (IsLoaded)
                    {
                        Model.ScheduleSyncInfo.ScheduleInfo = scheduleInfo.ScheduleInfo;
                    }

                    if (!this.IsOffline)
                    {
                        this.ExecuteWithErrorHandling(
                            true, 
                            "EditCloudScheduleSync",
                            () => 
                            {
                                Service.SetCloudScheduleSyncInfo(this.ParentViewModel.Manager, this.CloudID, scheduleInfo);
                            });
                    }
                }

                // Tracking is recorded even when the dialog was cancelled.
                Tracking.Rennetia_Schedule(Model);

                return scheduleInfo;
            }
        }

        #endregion

        #region FetchLogsCommand

        GenericCommand _fetchLogsCommand;
        public GenericCommand FetchLogsCommand
        {
            get
            {
                if (this._fetchLogsCommand == null)
                {
                    this._fetchLogsCommand = new GenericCommand(this.FetchLogs_Execute, this.FetchLogs_CanExecute);
                }

                return this._fetchLogsCommand;
            }
        }

        /// <summary>
        /// Needs a loaded model and a live server to open a session against.
        /// </summary>
        private bool FetchLogs_CanExecute(object parameter)
        {
            return this.IsLoaded && !this.IsOffline;
        }

        #region FetchLogs

        /// <summary>
        /// Drops any current session and entries, marks logs as provided and being fetched, and
        /// creates a new PublishSession for the model on a worker thread. On success, the
        /// completion callback adopts the session, hooks its Completed event to the handler chosen
        /// up front, stores an optional CloudProcessInfo and exposes the entries. If no local build
        /// is running, it asks the server whether this cube is processing and sets IsProcessing if
        /// so. A failure, or an error on the worker, resets all five log and busy fields.
        /// </summary>
        private object FetchLogs_Execute(object parameter)
        {
            // The handler is chosen before anything is reset. While a build runs, completion goes
            // through Process_ClearAfterExecute so the build result is checked; otherwise only the
            // fetch state is cleared.
            EventHandler sessionCompletedHandler = this.FetchLogs_ClearAfterExecute;

            // - When getting logs and cloud is processing, attatch the clear event to that call
            if (this.IsProcessing)
            {
                sessionCompletedHandler = this.Process_ClearAfterExecute;
            }

            this.PublishSession = null;
            this.LastLogEntries = null;
            this.IsLogsProvided = true;
            this.IsFetchingLogs = true;

            // Captured by both lambdas: the worker sets it and the completion callback reads it.
            bool isFetchCalledProperly = false;
            PublishSession newSession = null;

            ThreadTools.Run(
                "FetchLogs_Execute",
                () =>
                {
                    isFetchCalledProperly = this.ExecuteWithErrorHandling(
                        true,
                        "FetchLogs",
                        () => { newSession = new PublishSession(this.Cloud); });
                },
                () =>
                {
                    if (isFetchCalledProperly)
                    {
                        newSession.SetOwningThread(this);
                        PublishSession = newSession;
                        this.PublishSession.Completed += sessionCompletedHandler;
                        if (parameter is CloudProcessInfo)
                        {
                            // Stored under the key "processInfo", which Process_ClearAfterExecute
                            // reads back for build-end tracking.
                            this.PublishSession.AttachedProperties.SetValue("processInfo", parameter);
                        }

                        this.LastLogEntries = PublishSession.Entries.DisplayLevel;
                        if (!this.IsProcessing)
                        {
                            try
                            {
                                if (this.ParentViewModel.Manager.cloudManager.GetCubeMetadataOnly(CloudID).IsProcessing)
                                {
                                    this.IsProcessing = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                // This is not good, this try catch is here so that the commandmanager.invalidaterequery will not do anything
                            }
                        }
                    }
                    else
                    {
                        this.IsProcessing = false;
                        this.IsFetchingLogs = false;
                        this.IsLogsProvided = false;
                        this.PublishSession = null;
                        this.LastLogEntries = null;
                    }
                },
                (o) =>
                {
                    this.IsProcessing = false;
                    this.IsFetchingLogs = false;
                    this.IsLogsProvided = false;
                    this.PublishSession = null;
                    this.LastLogEntries = null;
                });

            return null;
        }

        /// <summary>
        /// Completion handler for a plain log fetch. Setting the session to null also unhooks this
        /// handler and ends the session through the PublishSession setter.
        /// </summary>
        void FetchLogs_ClearAfterExecute(object sender, EventArgs e)
        {
            this.PublishSession = null;
            this.IsFetchingLogs = false;
            this.IsProcessing = false;
        }

        #endregion

        #endregion

        #region NewDashboardCommand

        GenericCommand _newDashboardCommand;
        public GenericCommand NewDashboardCommand
        {
            get
            {
                if (this._newDashboardCommand == null)
                {
                    this._newDashboardCommand = new GenericCommand(this.NewDashboard_Execute, this.NewDashboard_CanExecute);
                }

                return this._newDashboardCommand;
            }
        }

        private bool NewDashboard_CanExecute(object parameter)
        {
            // Requires an online item with a model, no running build and no dashboard launch still
            // in progress.
            return !this.IsProcessing && this.IsOffline == false && this.Cloud != null && !this.IsAddressingBIStudio;
        }

        /// <summary>
        /// Sets the launch flag, then starts the external designer executable on a worker thread
        /// with arguments that open a new dashboard on this cube. Both the completion callback and
        /// the error callback clear the flag, so the command becomes available again either way.
        /// </summary>
        private object NewDashboard_Execute(object parameter)
        {
            this.IsAddressingBIStudio = true;
            ThreadTools.Run(
                "NewDashboard_Execute",
                () =>
                {
                    this.ExecuteWithErrorHandling(
                        true,
                        "NewDashboard",
                        () =>
                        {
                            var args = string.Format("/newdashboard /connect=cube://{0}/{1}", Cloud.ConnectivityProperties.Server, Cloud.Name);

                            // In debug builds the designer's exe is found by replacing
                            // "RenneTiaManager" with "BIStudio" in the application path.
                            if (Prism.Runtime.Base.CommonConstants.IsDebug)
                            {
                                System.Diagnostics.Process.Start(
                                    new System.Diagnostics.ProcessStartInfo(
                                        System.IO.Path.Combine(Prism.Runtime.Base.CommonConstants.ApplicationPath.Replace("RenneTiaManager", "BIStudio"), Prism.Runtime.Common.Resources.Branding.Brand.EXE_BiStudio), //// BIStudio.exe
                                        args
                                    )
                                );
                                return;
                            }

                            // In non-debug builds the executable is expected in the application's
                            // own folder.
                            System.Diagnostics.Process.Start(
                                new System.Diagnostics.ProcessStartInfo(
                                    System.IO.Path.Combine(Prism.Runtime.Base.CommonConstants.ApplicationPath, Prism.Runtime.Common.Resources.Branding.Brand.EXE_BiStudio), //// BIStudio.exe
                                    args
                                )
                            );
                        });
                },
                () =>
                {
                    this.IsAddressingBIStudio = false;
                },

                (e) =>
                {
                    this.IsAddressingBIStudio = false;
                }
            );
            
            return null;
        }

        #endregion

        #region ProcessCommand
        GenericCommand _processCommand;
        public GenericCommand ProcessCommand
        {
            get
            {
                if (this._processCommand == null)
                {
                    this._processCommand = new GenericCommand(this.Process_Execute, this.Process_CanExecute);
                }

                return this._processCommand;
            }
        }

        private bool Process_CanExecute(object parameter)
        {
            // Needs a CloudProcessInfo parameter and no running build. A cloud with no model is
            // allowed and is built by id on the server, but a loaded model must have at least one
            // table.
            return parameter is CloudProcessInfo && !this.IsProcessing && (this.Cloud == null || !this.Cloud.Tables.IsEmpty);
        }

        /// <summary>
        /// Clones the process info, optionally lets the user adjust it in the process dialog,
        /// writes server, database, login and row limit into the model, then builds. Synchronous
        /// runs either build by id and fetch logs (no model) or call Service.ProcessSync. Async
        /// runs reset log state, set IsProcessing and start the build on a worker thread; on
        /// success the completion callback fetches logs with the process info. Returns -1 when the
        /// dialog is cancelled, otherwise the sync result or CancelProcessID as it stands when the
        /// worker has been started.
        /// </summary>
        private object Process_Execute(object parameter)
        {
            // The info is cloned, so assigning Cloud and Environment does not change the caller's
            // object.
            var processInfo = (parameter as CloudProcessInfo).Clone();
            processInfo.Cloud = this;
            processInfo.Environment = Environment;
            // Derived tables are skipped, so the default row limit comes from the first
            // non-derived table.
            LanveRel.InformationSourceManager.Abacus.Model.Table underivedTable = (this.Cloud == null) ? null : this.Cloud.Tables.FirstOrDefault(t => !t.IsDerived);
            var allTablesEqual = false;
            var defaultQueryRowLimit = 0L;
            if ((this.Cloud != null) && (underivedTable != null))
            {
                // A default is offered only when all non-derived tables share one limit. Example:
                // limits 500, 500 and 500 give 500, while 500 and 1000 give 0, which the dialog
                // receives as "no limit set".
                allTablesEqual = this.Cloud.Tables.Where(t => !t.IsDerived).All(t => t.Query.RowLimit == underivedTable.Query.RowLimit);
                if (allTablesEqual)
                {
                    defaultQueryRowLimit = underivedTable.Query.RowLimit;
                }
            }

            if (processInfo.ShowPreProcessWindow)
            {
                // The flags tell the dialog whether any table uses Sync or AccumulativeSync build
                // behavior and whether a positive common row limit exists. Math.Max turns a
                // negative common limit into 0.
                ProcessVM processVM = new ProcessVM(
                    true,
                    false,
                    false,
                    (Model != null && Model.Tables.Any(t => t.BuildBehavior == TableBuildBehavior.Sync)),
                    (Model != null && Model.Tables.Any(t => t.BuildBehavior == TableBuildBehavior.AccumulativeSync)),
                    (defaultQueryRowLimit > 0),
                    AbacusSettings.Instance.IsAdvancedBuildSettingsAvailable,
                    Math.Max(0, defaultQueryRowLimit),
                    AbacusSettings.Instance.LogsTraceLevel,
                    this);

                var processVMWindow = new ProcessWindow(processVM);
                var dialogResult = this.Environment.ApplicationWindow.ShowChildDialog(processVMWindow);
                // A dialog that returns false or is closed gives -1, without touching the model or
                // starting anything.
                if (!(dialogResult.HasValue && dialogResult.Value))
                {
                    return -1;
                }

                processInfo.ProcessType = processVM.ProcessType;
                processInfo.TraceLevel = (int)processVM.TraceLevel;

                // The chosen trace level and advanced-settings choice are saved, so the next
                // dialog opens with them.
                AbacusSettings.Instance.LogsTraceLevel = processVM.TraceLevel;
                AbacusSettings.Instance.IsAdvancedBuildSettingsAvailable = processVM.IsAdvancedSettingsAvailable;
                AbacusSettings.Instance.Save();

                // -1 is stored when no row limit is chosen. When the dialog is skipped, the
                // caller's NumberOfRows is kept; the loop below copies it into the tables.
                processInfo.NumberOfRows = processVM.IsRowLimitSet ? processVM.RowLimit : -1;
            }

            // If we need to push data to a cube that doesn't exist we need to draft the cloud
            if (this.Cloud != null)
            {
                this.Cloud.ConnectivityProperties.Server = this.ParentViewModel.Name;
                this.Cloud.ConnectivityProperties.Database = this.Cloud.ID;
                this.Cloud.ConnectivityProperties.UserName = this.ParentViewModel.User;
                this.Cloud.ConnectivityProperties.Password = this.ParentViewModel.Password;

                // GetAllTables also reaches derived tables, so every table gets the limit, unlike
                // the default computed above from non-derived tables only.
                foreach (var table in this.Cloud.GetAllTables())
                {
                    table.Query.RowLimit = processInfo.NumberOfRows;
                }

                this.Cloud.LastUpdatedTime = DateTime.Now.ToUniversalTime();
            }

            if (!processInfo.IsAsync)
            {
                if (this.Cloud == null)
                {
                    try
                    {
                        // Any exception resets IsProcessing and is rethrown to the caller, because
                        // no wrapper catches it on this path.
                        this.ParentViewModel.Manager.cloudManager.BuildCube(new ECube(this.CloudID, this.Name), processInfo.GetAbacusProcessInfo(this), true);
                    }
                    catch
                    {
                        this.IsProcessing = false;
                        throw;
                    }

                    // The EventHandler parameter is not a CloudProcessInfo, so the fetch stores no
                    // process info for tracking.
                    this.FetchLogsCommand.Execute(new EventHandler(Process_ClearAfterExecute));
                    return null;
                }
                else
                {
                    return Service.ProcessSync(ParentViewModel.Manager, Cloud, processInfo.GetAbacusProcessInfo());
                }
            }

            // -1 keeps the stop button hidden until the worker stores the real id.
            this.CancelProcessID = -1;

            // We clear the current logs so that two runs won't mix between themselves
            if (this.PublishSession != null && this.PublishSession.Entries != null && this.PublishSession.Entries.DisplayLevel != null)
            {
                this.PublishSession.Entries.DisplayLevel.Clear();
                this.PublishSession = null;
            }

            this.PublishSession = null;
            this.LastLogEntries = null;
            this.IsProcessing = true;
            this.IsLogsProvided = true;

            bool isBuildCalledProperly = false;
            bool isCancelled = false;

            // This stage is shown until Service.Process reports further steps or the build thread
            // finishes.
            this.PreBuildStep = Service.PreBuildStepIndications.CreatingSession;

            Action doProcess = () =>
            {
                if (this.ExecuteWithErrorHandling(
                        true,
                        "Execute",
                        () =>
                        {
                            // With a loaded model, Service.Process runs the build and reports
                            // pre-build steps through the first callback. When Service.Process
                            // calls the second callback, it switches to the UI thread, releases
                            // the waiting indicator and shows a conflict dialog. It returns true
                            // only when the build-changes button was chosen, and in that case the
                            // waiting indicator is switched back on.
                            if (this.IsLoaded)
                            {
                                Tracking.Rennetia_BuildStart(Model);

                                this.CancelProcessID = Service.Process(
                                    this.ParentViewModel.Manager,
                                    this.Cloud,
                                    processInfo.GetAbacusProcessInfo(), 
                                    (step) => this.PreBuildStep = step,
                                    () =>
                                    {
                                        bool res = false;
                                        AbacusTools.CheckAccessAndInvoke(
                                            this.Environment,
                                            new Action(() =>
                                                {
                                                    this.Environment.WaitingHandler.ReleaseWaiting();
                                                    var btn = new ButtonWrapper("btnBuildDelta", Resources.Localized.Browser.btn_BuildChanges_caption, Resources.Localized.Browser.btn_BuildChnages_tooltip, true, true, true, false, true, null);
                                                    var buttonBack = ButtonsWrapper.DefaultButtons.ButtonCancel;
                                                    var t = Resources.Localized.Browser.BuildConflict_Title;
                                                    var s = BrandStringFormatter.Convert(Resources.Localized.Browser.BuildConflict_Description, Brand.Brand_rennetia);
                                                    var m = new MessageCustomBoxArgs(t, s, new ButtonsWrapper(new[] { btn, buttonBack }));
                                                    this.Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(m));
                                                    if (m.ResultButton == btn)
                                                    {
                                                        res = true;
                                                        this.Environment.WaitingHandler.SetWaiting(true, true, true);
                                                    }
                                                }));

                                        return res;
                                    });

                                // int.MinValue from Service.Process counts as cancelled. The flags
                                // are reset below and no logs are fetched.
                                isCancelled = int.MinValue == this.CancelProcessID;
                            }
                            else
                            {
                                // Without a model, the server builds the cube by id and name, and
                                // the returned id becomes the cancel id.
                                CancelProcessID = this.ParentViewModel.Manager.cloudManager.BuildCube(new ECube(this.CloudID, this.Name), processInfo.GetAbacusProcessInfo(this), true);
                            }
                        }))
                {
                    // Reached only when the wrapper returned true, meaning the build call did not
                    // throw; only then is cancellation checked.
                    if (isCancelled)
                    {
                        isBuildCalledProperly = false;
                        this.IsProcessing = false;
                        this.IsFetchingLogs = false;
                        this.IsLogsProvided = false;
                        return;
                    }

                    isBuildCalledProperly = true;
                }
                else
                {
                    // The build call failed inside the wrapper. That failure is tracked, and the
                    // busy and log flags are cleared so the commands become available again.
                    Tracking.Rennetia_BuildFail_ECSConnectivity(Model);
                    isBuildCalledProperly = false;
                    this.IsProcessing = false;
                    this.IsFetchingLogs = false;
                    this.IsLogsProvided = false;
                }
            };

            // Runs after the worker finishes. It always marks the pre-build stage as Done. It then
            // either fetches logs with processInfo or clears IsLogsProvided; IsProcessing is still
            // true at that point, so the fetch routes its completion to Process_ClearAfterExecute.
            Action clearAfter = () =>
            {
                this.PreBuildStep = Service.PreBuildStepIndications.Done;

                if (isBuildCalledProperly)
                {
                    this.FetchLogsCommand.Execute(processInfo);
                }
                else
                {
                    this.IsLogsProvided = false;
                }
            };

            ThreadTools.Run(
                "Process_Execute",
                () => doProcess(),
                () => clearAfter(),
                (o) =>
                {
                    this.PreBuildStep = Service.PreBuildStepIndications.Done;
                    this.IsLogsProvided = false;
                });

            return CancelProcessID;
        }

        /// <summary>
        /// Completion handler of the session fetched after a build. The application is updated only
        /// if the session fetched without failure and the service reports success for that cube and
        /// process id. Build-end tracking then receives the process info stored by
        /// FetchLogs_Execute, and finally the busy state and the session are cleared. It reads
        /// _publishSession, so it must run before the session is replaced.
        /// </summary>
        void Process_ClearAfterExecute(object sender, EventArgs e)
        {
            if (!this._publishSession.HasFailedToFetch && Service.IsProcessSuccessfull(this._publishSession.ECube, this._publishSession.ProcessId, this.ParentViewModel.Manager))
            {
                Process_UpdateApplicationAfterExecute();
            }

            Tracking.Rennetia_BuildEnd(Model, PublishSession, PublishSession.AttachedProperties.TryGetValue<CloudProcessInfo>("processInfo"));

            this.IsFetchingLogs = false;
            this.IsProcessing = false;
            // Clearing the session last also ends it and removes both completion handlers through
            // the setter.
            this.PublishSession = null;
        }

        #endregion

        #region RemoveCloudFromServerCommand

        GenericCommand _removeCloudFromServerCommand;
        public GenericCommand RemoveCloudFromServerCommand
        {
            get
            {
                if (this._removeCloudFromServerCommand == null)
                {
                    this._removeCloudFromServerCommand = new GenericCommand(this, this.RemoveCloudFromServerCommand_Execute, this.RemoveCloudFromServerCommand_CanExecute);
                }

                return this._removeCloudFromServerCommand;
            }
        }

        private bool RemoveCloudFromServerCommand_CanExecute(object parameter)
        {
            // Only clouds on a local-host server that are not building can be removed.
            return this.ParentViewModel != null && this.ParentViewModel.IsLocalHost && !this.IsProcessing;
        }

        /// <summary>
        /// When prompting is on and a window exists, asks for confirmation and adds a note if the
        /// cloud is open in the diagram. Ticking "don't show again" turns the prompt off in the
        /// saved settings. The server then removes the cloud. An item also open in the environment
        /// is kept but moved under an OfflineServer; otherwise it is dropped from the server's
        /// list.
        /// </summary>
        private object RemoveCloudFromServerCommand_Execute(object parameter)
        {
            if (AbacusSettings.Instance.PromptCloudRemovalFromServer && this.Environment.ApplicationWindow != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(BrandStringFormatter.Convert(Resources.Localized.Browser.Dialog_RemoveCloud_Confirmation_BodyQuestion, Brand.Brand_rennetia, Name));

                if (Environment.ContainsCloud(this))
                {
                    sb.Append(System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine);
                    sb.Append(BrandStringFormatter.Convert(Resources.Localized.Browser.Dialog_RemoveCloud_Confirmation_Body_IsInDiagram, Brand.Brand_rennetia));
                }

                var dontShow = new MessageCustomBoxArgs.DontShowMeAgainHandler();

                var btnYes = ButtonsWrapper.DefaultButtons.ButtonYes;
                var custom = new MessageCustomBoxArgs(
                            Resources.Localized.Browser.Dialog_RemoveCloud_Confirmation_Title, 
                            sb.ToString(), 
                            new ButtonsWrapper(new List<ButtonWrapper> { btnYes, ButtonsWrapper.DefaultButtons.ButtonNo }), 
                            dontShow
                        );

                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(custom));
                // Any result other than Yes cancels, and in that case the "don't show again"
                // choice is not saved.
                if (!custom.ResultButton.Equals(btnYes))
                {
                    return null;
                }

                if (dontShow.IsDontShow)
                {
                    AbacusSettings.Instance.PromptCloudRemovalFromServer = false;
                    AbacusSettings.Instance.Save();
                }
            }

            ExecuteWithErrorHandling(
                true,
                "RemoveCloud",
                () =>
                {
                    this.ParentViewModel.Manager.cloudManager.RemoveCloud(this.CloudInfo);
                    if (Environment.Clouds.Contains(this))
                    {
                        AttachParent(new OfflineServer(this.Environment));
                    }
                    else
                    {
                        this.ParentViewModel.Clouds.Remove(this);
                    }
                });

            return null;
        }

        #endregion

        #region DetachCommand

        GenericCommand _detachCommand;
        public GenericCommand DetachCommand
        {
            get
            {
                if (this._detachCommand == null)
                {
                    this._detachCommand = new GenericCommand(this, this.DetachCommand_Execute, this.DetachCommand_CanExecute);
                }

                return this._detachCommand;
            }
        }

        private bool DetachCommand_CanExecute(object parameter)
        {
            // Only clouds on a local-host server that are not building can be detached.
            return this.ParentViewModel.IsLocalHost && !this.IsProcessing;
        }

        private object DetachCommand_Execute(object parameter)
        {
            return this.Detach(parameter);
        }
        #endregion

        #region ExportCommand

        GenericCommand _exportCommand;
        public GenericCommand ExportCommand
        {
            get
            {
                if (this._exportCommand == null)
                {
                    this._exportCommand = new GenericCommand(this, this.ExportCommand_Execute, this.ExportCommand_CanExecute);
                }

                return this._exportCommand;
            }
        }

        private bool ExportCommand_CanExecute(object parameter)
        {
            // Only clouds on a local-host server that are not building can be exported.
            return this.ParentViewModel.IsLocalHost && !this.IsProcessing;
        }

        private object ExportCommand_Execute(object parameter)
        {
            return this.Export(parameter);
        }
        #endregion

        #region StartCommand

        GenericCommand _startCommand;
        public GenericCommand StartCommand
        {
            get
            {
                if (this._startCommand == null)
                {
                    this._startCommand = new GenericCommand(this, this.StartCommand_Execute, this.StartCommand_CanExecute);
                }

                return this._startCommand;
            }
        }

        GenericCommand _startAsyncCommand;
        public GenericCommand StartAsyncCommand
        {
            get
            {
                if (this._startAsyncCommand == null)
                {
                    this._startAsyncCommand = new GenericCommand(this, this.StartAsyncCommand_Execute, this.StartCommand_CanExecute);
                }

                return this._startAsyncCommand;
            }
        }

        private bool StartCommand_CanExecute(object parameter)
        {
            // Stopped is tested as a bit flag, so other status bits set alongside it do not block
            // the command.
            return this.RemoteData != null && (this.RemoteData.Status & RenneTiaStatus.Stopped) == RenneTiaStatus.Stopped;
        }

        /// <summary>
        /// Starts the cube on the calling thread, then asks WPF to re-evaluate CanExecute for all
        /// commands so the start and stop buttons can update.
        /// </summary>
        private object StartCommand_Execute(object parameter)
        {
            this.ParentViewModel.Manager.cloudManager.StartRenneTia(this.RemoteData);
            CommandManager.InvalidateRequerySuggested();
            return null;
        }

        /// <summary>
        /// Runs the start on a worker thread inside the error-handling helper, which reports
        /// failures. The completion callback requeries commands, and the error callback does
        /// nothing.
        /// </summary>
        private object StartAsyncCommand_Execute(object parameter)
        {
            // Used both as the worker thread's name and as the error context label.
            const string tag = ObjectID + ".StartAsync";

            void doStart() =>
                AbacusTools.ExecuteWithErrorHandling(
                    () => { this.ParentViewModel.Manager.cloudManager.StartRenneTia(this.RemoteData); },
                    true,
                    this.ParentViewModel,
                    this.Environment,
                    tag,
                    false);

            ThreadTools
                .Run(tag,
                     () => doStart(),
                     () => CommandManager.InvalidateRequerySuggested(),
                     (ex) => { });

            return null;
        }

        #endregion

        #region StopCommand

        GenericCommand _stopCommand;
        public GenericCommand StopCommand
        {
            get
            {
                if (this._stopCommand == null)
                {
                    this._stopCommand = new GenericCommand(this, this.StopCommand_Execute, this.StopCommand_CanExecute);
                }

                return this._stopCommand;
            }
        }

        GenericCommand _stopAsyncCommand;
        public GenericCommand StopAsyncCommand
        {
            get
            {
                if (this._stopAsyncCommand == null)
                {
                    this._stopAsyncCommand = new GenericCommand(this, this.StopAsyncCommand_Execute, this.StopCommand_CanExecute);
                }

                return this._stopAsyncCommand;
            }
        }

        private bool StopCommand_CanExecute(object parameter)
        {
            // Requires no local build and no remote build, and a status with Loaded, Restarting or
            // Orphan set.
            return !this.IsProcessing && this.RemoteData != null
                && !this.RemoteData.IsProcessing && ((this.RemoteData.Status & RenneTiaStatus.Loaded) == RenneTiaStatus.Loaded
                || (this.RemoteData.Status & RenneTiaStatus.Restarting) == RenneTiaStatus.Restarting || (this.RemoteData.Status & RenneTiaStatus.Orphan) == RenneTiaStatus.Orphan);
        }

        /// <summary>
        /// Synchronous stop, followed by a command requery, on the calling thread.
        /// </summary>
        private object StopCommand_Execute(object parameter)
        {
            this.ParentViewModel.Manager.cloudManager.StopRenneTia(this.RemoteData);
            CommandManager.InvalidateRequerySuggested();
            return null;
        }

        /// <summary>
        /// Same shape as StartAsyncCommand_Execute: the stop runs on a worker under the
        /// error-handling helper, and commands are requeried on completion.
        /// </summary>
        private object StopAsyncCommand_Execute(object parameter)
        {
            const string tag = ObjectID + ".StopAsync";

            void doStop() => AbacusTools.ExecuteWithErrorHandling(() => { this.ParentViewModel.Manager.cloudManager.StopRenneTia(this.RemoteData); }, true, this.ParentViewModel, this.Environment, tag, false);

            ThreadTools.Run(tag,
                () => doStop(),
                () => CommandManager.InvalidateRequerySuggested(),
                (ex) => { });

            return null;
        }

        #endregion

        #region RestartCommand

        GenericCommand _restartCommand;
        public GenericCommand RestartCommand
        {
            get
            {
                if (this._restartCommand == null)
                {
                    this._restartCommand = new GenericCommand(this, this.RestartCommand_Execute, this.RestartCommand_CanExecute);
                }

                return this._restartCommand;
            }
        }

        GenericCommand _restartAsyncCommand;
        public GenericCommand RestartAsyncCommand
        {
            get
            {
                if (this._restartAsyncCommand == null)
                {
                    this._restartAsyncCommand = new GenericCommand(this, this.RestartAsyncCommand_Execute, this.RestartCommand_CanExecute);
                }

                return this._restartAsyncCommand;
            }
        }

        private bool RestartCommand_CanExecute(object parameter)
        {
            // Restart needs the cube to be Loaded, with no local or remote build running.
            return !this.IsProcessing && this.RemoteData != null && !this.RemoteData.IsProcessing && (this.RemoteData.Status & RenneTiaStatus.Loaded) == RenneTiaStatus.Loaded;
        }

        /// <summary>
        /// Synchronous restart, followed by a command requery, on the calling thread.
        /// </summary>
        private object RestartCommand_Execute(object parameter)
        {
            this.ParentViewModel.Manager.cloudManager.RestartRenneTia(this.RemoteData, true);
            CommandManager.InvalidateRequerySuggested();
            return null;
        }

        /// <summary>
        /// Same shape as the async start and stop commands: the restart runs on a worker, and
        /// commands are requeried on completion.
        /// </summary>
        private object RestartAsyncCommand_Execute(object parameter)
        {
            const string tag = ObjectID + ".RestartAsync";
            
            void doRestart() => AbacusTools.ExecuteWithErrorHandling(() => { ParentViewModel.Manager.cloudManager.RestartRenneTia(RemoteData, true); }, true, ParentViewModel, Environment, tag, false);
            
            ThreadTools
                .Run(tag,
                     () => doRestart(),
                     () => CommandManager.InvalidateRequerySuggested(),
                     (ex) => { });

            return null;
        }

        #endregion

        #region SetDataContextCommand
        GenericCommand _setDataContextCommand;
        public GenericCommand SetDataContextCommand
        {
            get
            {
                if (this._setDataContextCommand == null)
                {
                    this._setDataContextCommand = new GenericCommand(this, this.SetDataContextCommand_Execute, this.SetDataContext_CanExecute);
                }

                return this._setDataContextCommand;
            }
        }

        GenericCommand _setDataContextCommandAsync;
        public GenericCommand SetDataContextCommandAsync
        {
            get
            {
                if (this._setDataContextCommandAsync == null)
                {
                    this._setDataContextCommandAsync = new GenericCommand(this, this.SetDataContextCommandAsync_Execute, this.SetDataContext_CanExecute);
                }

                return this._setDataContextCommandAsync;
            }
        }

        private bool SetDataContext_CanExecute(object parameter)
        {
            // Only processed clouds that are not building accept a data context. Metadata-only
            // clouds are constructed with IsProcessed true.
            return this.IsProcessed && !this.IsProcessing;
        }

        /// <summary>
        /// Both the picker and the upload run on the calling thread inside the error-handling
        /// helper.
        /// </summary>
        private object SetDataContextCommand_Execute(object parameter)
        {
            AbacusTools.ExecuteWithErrorHandling(
                () =>
                {
                    this.SetDataContext();
                },
                true,
                this.ParentViewModel,
                this.Environment,
                ObjectID + ".RestartAsync");

            return null;
        }

        /// <summary>
        /// The file is chosen on the calling thread, where the dialog has its owner window, and
        /// only the upload runs on the worker. A cancelled picker passes null, which
        /// SetDataContext(path) ignores.
        /// </summary>
        private object SetDataContextCommandAsync_Execute(object parameter)
        {
            var fileName = GetDataContextFile();
            ThreadTools.Run("AvailableCloud.SetDataContextCommandAsync",
                () =>
                {
                    AbacusTools.ExecuteWithErrorHandling(
                        () =>
                        {
                            this.SetDataContext(fileName);         
                        },
                        true,
                        this.ParentViewModel,
                        this.Environment,
                        ObjectID + ".RestartAsync",
                        false);
                },
                () =>
                {
                    CommandManager.InvalidateRequerySuggested()
                    ;
                },
                (ex) => { });
            return null;
        }
        #endregion
        #endregion

        #region Enums

        public enum Result
        {
            /// <summary>
            /// Indicate the cube building failed due to runtime errors
            /// </summary>
            Fail,

            /// <summary>
            /// Indicate the cube building finished successfully
            /// </summary>
            Success
        }

        /// <summary>
        /// Values of ProgressIndication around a data context upload: None before the upload and
        /// after a failed one, ContextSet after the server accepted it.
        /// </summary>
        public enum ProgressIndications
        {
            None,
            ContextSet
        }
        #endregion
    }
}
