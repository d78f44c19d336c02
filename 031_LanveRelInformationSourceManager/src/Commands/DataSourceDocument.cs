/*
 * Defines the data-source document's commands, each registered under a "DSD." key through its
 * CommandSettings attribute. ReplaceDatasourceCommand reruns the synchronization pipeline it
 * inherits against a given database and table schema. Most of the other change commands only store
 * their argument, check it for null, and run an empty or validating body. ConnectDataSourceCommand
 * runs asynchronously and reuses a live connection when it can, otherwise reconnecting in a retry
 * loop under a progress hint. It also refreshes Abacus metadata at most once a minute per document
 * DID, through a static timestamp table shared by every instance. DisconnectDataSourceCommand
 * closes the data source and the parent's UAL connection.
 */
using System;
using System.Linq;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Databases;
using System.IO;
using LanveRel.Visualization.Canvas.Hints;
using Prism.Runtime.Base.Online;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Controls;
using Prism.Runtime.Common;
using LanveRel.Repository;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.Resources;
using LanveRel.RepositoryServices;
using System.Collections.Concurrent;

namespace LanveRel.InformationSourceManager.Commands
{
    #region ReplaceDatasourceCommand

    [CommandSettings(Key)]
    public class ReplaceDatasourceCommand : SyncDatasourceCommand
    {
        public const string Key = "DSD.Replace";

        public ReplaceDatasourceCommand(ApplicationDocument document)
            : base(document)
        { }

        /// <summary>
        /// Stores the description in SyncDescription before delegating, so the sync pipeline
        /// started by the two-argument overload can read it.
        /// </summary>
        public void Execute(IDatabase database, ITableSchema tableSchema, string description)
        {
            SyncDescription = description;
            Execute(database, tableSchema);
        }

        public void Execute(IDatabase database, ITableSchema tableSchema)
        {
            // Configures the sync with the Append option and a new SlicerCollection(0), then calls
            // base.Execute() directly. Calling this.Execute() here would go back through the
            // parameterless override, reset both arguments to null and recurse without end.
            Sync_SetCustomData(database, tableSchema, SynchronizationOption.Append, new SlicerCollection(0));
            base.Execute();
        }

        /// <summary>
        /// The parameterless entry point passes null for both the database and the schema, so a
        /// plain Execute() still configures the sync before the base pipeline runs.
        /// </summary>
        public override void Execute()
        {
            Execute(null, null);
        }

        protected override string DefaultStatusPrefixText
        {
            get {return "Replacing data for " + Document.Title;}
        }

        /// <summary>
        /// The order matters: Sync_Init prepares state, Sync_MakeSureConnectionEstablished ensures
        /// a live connection, and only then does Sync_Body do the synchronization work.
        /// </summary>
        public override void ExecutionBody()
        {
            Sync_Init();
            Sync_MakeSureConnectionEstablished();
            Sync_Body();
        }

        /// <summary>
        /// Only a successful run sets _saveIsm and resets the dimension-visibility flag. A failed
        /// run goes straight to the base handling and leaves both untouched.
        /// </summary>
        protected override void Sync_End(bool successfullyEnded)
        {
            if(successfullyEnded)
            {
                _saveIsm = true;

                // Reset flag: dimensions hidden
                DataSourceDocument.SetSynchronizationDimsVisibility(Document.DataSource, false);
            }
            base.Sync_End(successfullyEnded);
        }

        public override object Clone()
        {
            // The clone is bound to the same document only; database, schema and description are
            // not carried over and must be supplied again through Execute.
            return new ReplaceDatasourceCommand(Document);
        }
    }
    #endregion

    #region DimensionHidden

    [CommandSettings(Key)]
    public class DimensionHidden : ApplicationCommand
    {
        public const string Key = "DSD.DimensionHidden";

        private IDimension oDimension;

        /// <summary>
        /// Throws unless the document is a DataSourceDocument, so the typed Document property below
        /// never returns null for a constructed command. The notify flag is set in every command of
        /// this file.
        /// </summary>
        public DimensionHidden(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        /// <summary>
        /// Modified dimension
        /// </summary>
        public IDimension Dimension
        {
            get {return oDimension;}
        }

        /// <summary>
        /// Records the dimension and then runs the command. Reading Dimension after the run returns
        /// the same object.
        /// </summary>
        internal void Execute(IDimension dimension)
        {
            oDimension = dimension;
            this.Execute();
        }

        public DataSourceDocument Document
        {
            get {return base.Document as DataSourceDocument;}
        }

        /// <summary>
        /// The body only rejects a missing dimension and changes no state itself. A bare Execute()
        /// or a run on a clone, which carries no dimension, ends in CommandArgsNullException.
        /// </summary>
        public override void ExecutionBody()
        {
            if(oDimension == null)
            {

                throw CommandArgsNullException.Generate("Modified dimension");
            }
        }

        public override object Clone()
        {
            return new DimensionHidden(Document);
        }
    }
    #endregion

    #region DimensionShown

    [CommandSettings(Key)]
    public class DimensionShown : ApplicationCommand
    {
        public const string Key = "DSD.DimensionShown";

        private IDimension oDimension;

        /// <summary>
        /// Uses the same document-type check and notification flag as DimensionHidden.
        /// </summary>
        public DimensionShown(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        /// <summary>
        /// Modified dimension
        /// </summary>
        public IDimension Dimension
        {
            get {return oDimension;}
        }

        internal void Execute(IDimension dimension)
        {
            oDimension = dimension;
            this.Execute();
        }

        public DataSourceDocument Document
        {
            get {return base.Document as DataSourceDocument;}
        }

        /// <summary>
        /// Rejects a null dimension in the same way as DimensionHidden and does nothing else.
        /// </summary>
        public override void ExecutionBody()
        {
            if(oDimension == null)
            {

                throw CommandArgsNullException.Generate("Modified dimension");
            }
        }

        public override object Clone()
        {
            return new DimensionShown(Document);
        }
    }
    #endregion

    #region DefaultMemberChanged

    [CommandSettings(Key)]
    public class DefaultMemberChanged : ApplicationCommand
    {
        public const string Key = "DSD.DefaultMemberChanged";

        private IMember oPreviousMember;
        private IMember oNewMember;

        public DefaultMemberChanged(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        /// <summary>
        /// Previous dimension default member.
        /// </summary>
        public IMember PreviousMember
        {
            get {return oPreviousMember;}
        }

        /// <summary>
        /// New dimension default member.
        /// </summary>
        public IMember NewMember
        {
            get {return oNewMember;}
        }



        /// <summary>
        /// Both members are stored before the run, so handlers can read PreviousMember and
        /// NewMember together.
        /// </summary>
        public void Execute(IMember previousMember, IMember newMember)
        {
            oPreviousMember = previousMember;
            oNewMember = newMember;
            this.Execute();
        }

        public DataSourceDocument Document
        {
            get {return base.Document as DataSourceDocument;}
        }

        /// <summary>
        /// The new member is checked first, so when both are null the exception names "New member".
        /// Neither check compares the two members, so equal members are accepted.
        /// </summary>
        public override void ExecutionBody()
        {
            if(oNewMember == null)
            {

                throw CommandArgsNullException.Generate("New member");
            }
            if(oPreviousMember == null)
            {

                throw CommandArgsNullException.Generate("Previous member");
            }
        }

        public override object Clone()
        {
            return new DefaultMemberChanged(Document);
        }
    }
    #endregion

    #region LevelCaptionChanged

    [CommandSettings(Key)]
    public class LevelCaptionChanged : ApplicationCommand
    {
        public const string Key = "DSD.LevelCaptionChanged";

        private ILevel oLevel;

        /// <summary>
        /// Enforces the same document-type check and notification flag as the dimension commands.
        /// </summary>
        public LevelCaptionChanged(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        /// <summary>
        /// Modified level
        /// </summary>
        public ILevel Level
        {
            get { return oLevel; }
        }

        internal void Execute(ILevel level)
        {
            oLevel = level;
            this.Execute();
        }

        public DataSourceDocument Document
        {
            get { return base.Document as DataSourceDocument; }
        }

        /// <summary>
        /// Only a null level is rejected; the caption itself is not inspected.
        /// </summary>
        public override void ExecutionBody()
        {
            if (oLevel == null)
            {

                throw CommandArgsNullException.Generate("Modified level");
            }
        }

        public override object Clone()
        {
            return new LevelCaptionChanged(Document);
        }
    }
    #endregion

    #region DatasourceRefreshedCommand

    [CommandSettings(Key)]
    public class DatasourceRefreshedCommand : ApplicationCommand
    {
        public const string Key = "DSD.Refreshed";

        /// <summary>
        /// Unlike the other change commands here, this one also sets SyncWithApplicationInstance.
        /// </summary>
        public DatasourceRefreshedCommand(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            base.SyncWithApplicationInstance = true;
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        public DataSourceDocument Document
        {
            get {return base.Document as DataSourceDocument;}
        }

        /// <summary>
        /// The body is empty, so running this command performs no work of its own in this class.
        /// </summary>
        public override void ExecutionBody()
        {}

        public override object Clone()
        {
            return new DatasourceRefreshedCommand(Document);
        }
    }
    #endregion

    #region MeasureAggregationTypeChanged

    [CommandSettings(Key)]
    public class MeasureAggregationTypeChanged : ApplicationCommand
    {
        public const string Key = "DSD.MeasureAggregationTypeChanged";

        private IMeasure oMeasure;

        public MeasureAggregationTypeChanged(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        public IMeasure Measure
        {
            get {return oMeasure;}
        }

        /// <summary>
        /// Unlike the caption command, this measure command has no null check in its body, so a
        /// null measure is stored and accepted.
        /// </summary>
        public void Execute(IMeasure measure)
        {
            oMeasure = measure;
            this.Execute();
        }

        public DataSourceDocument Document
        {
            get {return base.Document as DataSourceDocument;}
        }

        public override void ExecutionBody()
        {}

        public override object Clone()
        {
            return new MeasureAggregationTypeChanged(Document);
        }
    }
    #endregion

    #region MeasureAdded

    [CommandSettings(Key)]
    public class MeasureAdded : ApplicationCommand
    {
        public const string Key = "DSD.MeasureAdded";

        private IMeasure oMeasure;

        public MeasureAdded(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        public IMeasure Measure
        {
            get {return oMeasure;}
        }

        /// <summary>
        /// Stores the measure and runs; the empty body means a null measure is accepted.
        /// </summary>
        public void Execute(IMeasure measure)
        {
            oMeasure = measure;
            this.Execute();
        }

        public DataSourceDocument Document
        {
            get {return base.Document as DataSourceDocument;}
        }

        public override void ExecutionBody()
        {}

        public override object Clone()
        {
            return new MeasureAdded(Document);
        }
    }
    #endregion

    #region MeasureShown

    [CommandSettings(Key)]
    public class MeasureShown : ApplicationCommand
    {
        public const string Key = "DSD.MeasureShown";

        private IMeasure oMeasure;

        public MeasureShown(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        public IMeasure Measure
        {
            get {return oMeasure;}
        }

        /// <summary>
        /// Same shape as MeasureAdded: stores the measure and runs an empty body with no argument
        /// check.
        /// </summary>
        public void Execute(IMeasure measure)
        {
            oMeasure = measure;
            this.Execute();
        }

        public DataSourceDocument Document
        {
            get {return base.Document as DataSourceDocument;}
        }

        public override void ExecutionBody()
        {}

        public override object Clone()
        {
            return new MeasureShown(Document);
        }
    }
    #endregion

    #region MeasureHidden

    [CommandSettings(Key)]
    public class MeasureHidden : ApplicationCommand
    {
        public const string Key = "DSD.MeasureHidden";

        private IMeasure oMeasure;

        public MeasureHidden(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        public IMeasure Measure
        {
            get {return oMeasure;}
        }

        /// <summary>
        /// Same shape as MeasureShown, with no validation of the measure.
        /// </summary>
        public void Execute(IMeasure measure)
        {
            oMeasure = measure;
            this.Execute();
        }

        public DataSourceDocument Document
        {
            get {return base.Document as DataSourceDocument;}
        }

        public override void ExecutionBody()
        {}

        public override object Clone()
        {
            return new MeasureHidden(Document);
        }
    }
    #endregion

    #region MeasureCaptionChanged

    [CommandSettings(Key)]
    public class MeasureCaptionChanged : ApplicationCommand
    {
        public const string Key = "DSD.MeasureCaptionChanged";

        private IMeasure oMeasure;

        public MeasureCaptionChanged(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        /// <summary>
        /// Modified measure
        /// </summary>
        public IMeasure Measure
        {
            get { return oMeasure; }
        }

        internal void Execute(IMeasure measure)
        {
            oMeasure = measure;
            this.Execute();
        }

        public DataSourceDocument Document
        {
            get { return base.Document as DataSourceDocument; }
        }

        /// <summary>
        /// Rejects only a null measure, which also makes a bare Execute() or a cloned instance fail
        /// here.
        /// </summary>
        public override void ExecutionBody()
        {
            if (oMeasure == null)
            {

                throw CommandArgsNullException.Generate("Modified measure");
            }
        }

        public override object Clone()
        {
            return new MeasureCaptionChanged(Document);
        }
    }
    #endregion

    #region DimensionCaptionChanged

    [CommandSettings(Key)]
    public class DimensionCaptionChanged : ApplicationCommand
    {
        public const string Key = "DSD.DimensionCaptionChanged";

        private IDimension oDimension;

        public DimensionCaptionChanged(ApplicationDocument document)
            : base(document)
        {
            TypeErrorException.CheckType<DataSourceDocument>(document);
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        /// <summary>
        /// Modified dimension
        /// </summary>
        public IDimension Dimension
        {
            get { return oDimension; }
        }

        /// <summary>
        /// Stores the dimension before running so the null check in the body sees it.
        /// </summary>
        internal void Execute(IDimension dimension)
        {
            oDimension = dimension;
            this.Execute();
        }

        public DataSourceDocument Document
        {
            get { return base.Document as DataSourceDocument; }
        }

        public override void ExecutionBody()
        {
            if (oDimension == null)
            {

                throw CommandArgsNullException.Generate("Modified dimension");
            }
        }

        public override object Clone()
        {
            return new DimensionCaptionChanged(Document);
        }
    }
    #endregion

    #region ConnectDataSourceCommand

    [CommandSettings(Key)]
    public class ConnectDataSourceCommand : ApplicationCommand
    // Connects the data source
    // Now it is used asynchronously.
    // Now this command always can also update cubes metadata.
    {
        public const string Key = "DSD.Connect";

        /// <summary>
        /// One minute in milliseconds (1000 * 60 = 60000). This is the least gap between two Abacus
        /// metadata checks for the same DID.
        /// </summary>
        static readonly int MinMetadataUpdateInterval = 1000 * 60;
        /// <summary>
        /// Static, so the last check time per DID is shared by all command instances and threads.
        /// That is why a thread-safe dictionary is used.
        /// </summary>
        static readonly ConcurrentDictionary<string, DateTime> MetadataUpdateCheckTimes = new ConcurrentDictionary<string, DateTime>();
        static readonly object UpdateCubeMetadataSyncRoot = new object();

        /// <summary>
        /// Backs AutoSynchEmbedded, which the constructor sets to true.
        /// </summary>
        private bool oAutoSyncEmbedded;

        private bool oConnected;
        /// <summary>
        /// Set in BeforeExecution from Document.IsConnected. It is cleared again when an existing
        /// connection fails its test and is torn down.
        /// </summary>
        private bool _wasConnected;
        private bool oUpdateManager;
        /// <summary>
        /// Set only when ShowConnectStatus actually shows a hint, so HideConnectStatus never hides
        /// a hint this instance did not show.
        /// </summary>
        private bool _hideHint;
        private bool _disableHint;
        private ProgressHint _hint;
        /// <summary>
        /// Set when the user answers No to the credentials dialog. ExecutionBody then returns at
        /// once and oConnected stays false.
        /// </summary>
        private bool _skipExecution;

        #region Ctor & properties

        /// <summary>
        /// Runs asynchronously without undo and records the executing environment, which _env is
        /// later read from. Embedded sync and Abacus metadata updates start enabled.
        /// </summary>
        public ConnectDataSourceCommand(DataSourceDocument document)
            :base(document)
        {
            base.Asynch = true;
            base.SupportUndo = false;
            base.ShowHourGlass = true;
            AutoSynchEmbedded = true;
            base.SaveExecutingEnvironment = true;
            IsUpdatingAbacusMetadata = true;
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        /// <summary>
        /// Builds the hint text, for example "Connecting to Sales" for a document titled Sales. It
        /// is public so callers can produce the same text.
        /// </summary>
        public static string GetStatusString(string isourceCaption)
        {
            return "Connecting to " + isourceCaption;
        }

        /// <summary>
        /// When true, connection failures are rethrown to the caller instead of going through the
        /// retry and error handling.
        /// </summary>
        public bool IsThrowingfExceptions { get; set; }
        public bool IsUpdatingAbacusMetadata { get; set; }

        public bool WasConnected
        {
            get { return _wasConnected; }
            set { _wasConnected = value; }
        }

        public bool DisableHint
        {
            get { return _disableHint; }
            set { _disableHint = value; }
        }


        /// <summary>
        /// Document associated with Data Source Document"
        /// </summary>
        public DataSourceDocument Document
        {
            get { return base.Document as DataSourceDocument; }
        }

        /// <summary>
        /// True if the information source is connected when this command finished execution
        /// </summary>
        public bool Connected
        {
            get {return oConnected;}
        }

        public bool AutoSynchEmbedded
        {
            get {return oAutoSyncEmbedded;}
            set {oAutoSyncEmbedded = value;}
        }
        #endregion

        #region DialogHints

        /// <summary>
        /// Shows no hint when there is no environment, hints are disabled, or
        /// Document.CheckThreadAccess() returns true. The SetWaiting call here is balanced by
        /// ReleaseWaiting in HideConnectStatus.
        /// </summary>
        private void ShowConnectStatus()
        {
            if (_env == null || _disableHint || Document.CheckThreadAccess())
                return;
            _hint = new ProgressHint();
            _hint.ShowProgress = false;
            _hint.AllowCancelation = false;
			_hint.UpdateTextAndProgress(GetStatusString(Document.Title), 0);
            _hideHint = true;

            _env.WaitingHandler.SetWaiting(true, true, true);
            _env.TryExecute<ShowCommand>("Env_Show",
                c => c.Execute(_hint));

        }

        /// <summary>
        /// Returns early unless a hint shown by this instance is still alive, so the first call
        /// does the work and later calls do nothing. For example, after a failure the catch block
        /// hides the hint with "Error Occured." and then ExecutionFinished's "Error" call returns
        /// early because _hint is already null.
        /// </summary>
        private void HideConnectStatus(string goodbyeMsg)
        {
            if (_env == null || _env.Closed || _env.WaitingHandler == null || _disableHint || goodbyeMsg == null || _hint == null || !_hideHint)
                return;

            _hint.Text = goodbyeMsg;
            _env.WaitingHandler.ReleaseWaiting();

            _env.TryExecute<HideCommand>("Env_Hide",
                c => c.Execute(_hint));

            // Disposing and clearing _hint lets the next retry iteration's ShowConnectStatus build
            // a fresh hint.
            _hint.Dispose();
            _hint = null;
        }

        /// <summary>
        /// Only changes the text of a hint that is currently shown; with no hint the message is
        /// dropped.
        /// </summary>
        private void UpdateStatus(string msg)
        {
            if (_env == null || _disableHint)
                return;

            if (_hint != null)
                _hint.Text = msg;
        }
        #endregion

        /// <summary>
        /// Handles a connection exception
        /// </summary>
        /// <returns>True if operation needs to be retried/restarted</returns>
        private bool HandleException(Exception exception)
        {
            // Marks the command as not connected and disconnects the data source before asking
            // DB.HandleConnectionException. The answer decides whether ExecutionBody's loop tries
            // again.
            UpdateStatus("Error..");
            oConnected = false;
            Document.DataSource.Disconnect();
            return DB.HandleConnectionException(Document.Parent, Document, _env, exception, false);
        }

        private void TrySyncEmbedded()
        {
        }

        /// <summary>
        /// Runs only after a successful connection, for Abacus documents, and when
        /// IsUpdatingAbacusMetadata is set. Any failure is reported and swallowed, so it never
        /// changes the connection result.
        /// </summary>
        private void TryUpdateAbacusMetadata()
        {
            if (!Connected || !Document.IsAbacus || !IsUpdatingAbacusMetadata)
                return;
            DateTime lastCheckTime;
            try
            {
                // Prevent frequent Abacus checks for this datasource
                if (MetadataUpdateCheckTimes.TryGetValue(Document.DID, out lastCheckTime))
                {
                    var now = DateTime.Now;
                    var timeDiff = now.Subtract(lastCheckTime);
                    if (timeDiff.TotalMilliseconds < MinMetadataUpdateInterval)
                        return;
                }

                // The time is read again and the check repeated under the document lock, because
                // another thread may have recorded a check while this one waited.
                lock (Document.SyncRoot)
                {
                    var now = DateTime.Now;
                    if (MetadataUpdateCheckTimes.TryGetValue(Document.DID, out lastCheckTime))
                    {
                        if (now.Subtract(lastCheckTime).TotalMilliseconds < MinMetadataUpdateInterval)
                            return;
                    }

                    // Update timestamp even if the test fails.
                    MetadataUpdateCheckTimes.AddOrUpdate(Document.DID, now, (s, d) => now);
                    var cloudUpdateTime = Abacus.Service.GetLastUpdateTime(Document);
                    // If the cloud copy is newer than the locally recorded time, the whole view is
                    // fetched and applied. Otherwise cached measures are filled in only when the
                    // cache has none.
                    if (Document.AbacusData.Cloud.LastUpdatedTime < cloudUpdateTime)
                    {
                        DataSourceDocument.UpdateDatasource(Document, Abacus.Service.GetView(Document));
                    }
                    else if (!Cache.Tools.HasMeasures(Document))
                    {
                        // Refresh old cached information.
                        Cache.Tools.SyncMeasures(Document.AbacusData, Document);
                    }
                }
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(e, true, "ConnectDataSourceCommand.TryUpdateMetadata"));
            }
        }


        protected override void ExecutionFinished(CommandEventArgs e)
        {
            // A successful run hides the hint with "Connected..", and a failed or skipped one with
            // "Error". When no hint was shown, both calls return early.
            if (oConnected)
            {
                HideConnectStatus("Connected..");
                if (oUpdateManager) LocalManagerService.SaveDatasource(Document);
            }
            else
            {
                HideConnectStatus("Error");
            }
            base.ExecutionFinished(e);
        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            // Cancels this run while the same command on the document is still running, so two
            // connects never overlap.
            if (Document.Commands[Name].Running)
            {
                continueExecution = false;
                return;
            }
            base.BeforeExecution(ref continueExecution);
            // Captures the previous connection state and resets per-run flags, because a command
            // instance can be executed more than once.
            _wasConnected = Document.IsConnected;
            oConnected = false;
            _skipExecution = false;

            var loginData = Document.Parent.LoginData;
            // With no stored credentials the user is asked for them in a modal view. Only a No
            // result skips the connect; any other result proceeds.
            if (loginData.IsEmpty)
            {
                var res = _env.FrameManager.ShowFloatingModal(typeof (EnterUsernamePasswordView), Document.Parent);
                _skipExecution = res.DialogResult == DialogResult.No;
            }
        }


        protected override void HandleCommandException(Exception e)
        {
            // Clears Running before rethrowing so the command is not left marked as running when
            // the exception leaves the normal handling.
            if (IsThrowingfExceptions)
            {
                Running = false;
                throw e;
            }
            else
                base.HandleCommandException(e);
        }

        /// <summary>
        /// If already connected with a dependent provider - command does nothing.
        /// If already connected and the current connection passes a test - command does nothing.
        /// Otherwise the information source is disconnected and connection is established again.
        /// </summary>
        public override void ExecutionBody()
        {
            // Set by BeforeExecution when the credentials dialog was declined.
            if (_skipExecution)
                return;

            // Connected already?
            if (Document.IsConnected)
            {
                // Records whether this method installed the waiting state, so the finally block
                // releases only what it set itself.
                var connected = false;
                try
                {
                    if (_env != null && _env.WaitingHandler != null && !_env.WaitingHandler.Installed)
                    {
                        connected = true;
                        _env.WaitingHandler.SetWaiting(true, false, false);
                    }

                    //independent providers
                    if (!ProvidersService.IsIndependentProvider(Document.Parent.Provider))
                    {
                        oConnected = true;
                        return;
                    }

                    //Try connect - first use current data source connection
                    if (Document.DataSource.IsConnected && Document.DataSource.AnalyticDatabase != null)
                        try
                        {
                            Document.DataSource.AnalyticDatabase.TestConnection();
                            oConnected = true;
                            return;
                        }
                        catch
                        {
                        }

                    // The connection failed its test, so it no longer counts as previously
                    // connected. The disconnect is run as a command through Document.Invoke before
                    // reconnecting below.
                    _wasConnected = false;
                    Document.Invoke(new Action(() => Document.CreateCommand("DSD.Disconnect").Execute()));
                }
                finally
                {
                    // The finally block also runs on the early returns above, so an accepted
                    // existing connection still gets the throttled Abacus metadata check.
                    if (Connected) TryUpdateAbacusMetadata();
                    if (connected) _env.WaitingHandler.ReleaseWaiting();
                }
            }


            // Reached when the document was not connected, or its connection was found dead and
            // has just been disconnected.
            bool retry = false;
            do
            {
                // Each iteration shows a new hint, because a failure in the previous iteration hid
                // and disposed the last one.
                ShowConnectStatus();
                UpdateStatus(GetStatusString(Document.Title));
                retry = false;
                try
                {
                    // The parent's UAL connection is opened before the data source connects, and
                    // each is opened only if it is not already open.
                    if (!Document.Parent.UalConnection.IsOpen)
                        Document.Parent.UalConnection.Open();
                    // Create database connection
                    if (!Document.IsConnected)
                        Document.DataSource.Connect();

                    // Success is read back from the document rather than assumed. If Connect
                    // returns without an exception but the document is still not connected, retry
                    // stays false and the loop ends with oConnected false.
                    oConnected = Document.IsConnected;
                    // Was success (or changed BUT NO exceptions were thrown).

                    if (AutoSynchEmbedded)
                    {
                        TrySyncEmbedded();
                    }

                    TryUpdateAbacusMetadata();
                }
                catch (Exception e)
                {
                    HideConnectStatus("Error Occured.");
                    // Only BugException failures are reported. A DatabaseException is replaced by
                    // its inner exception when the messages differ, and a missing file on a DSV1
                    // document is not reported.
                    if (e is BugException)
                    {
                        var ex = e;
                        if (e is DatabaseException && e.InnerException != null &&
                            (e.Message != e.InnerException.Message))
                            ex = e.InnerException;

                        if (!(ex is FileNotFoundException && Document.IsDSV1)) // Skip missing DSV1 file error
                            ErrorReporting.ReportException(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(ex, true, "Command.ConnectDataSourceCommand")
                                                         { AdditionalInfo = "Provider: " + Document.Parent.Provider + ", IsLocal: " + Document.DataSource.Local });
                    }
                    // In throwing mode the data source is disconnected first, so the caller never
                    // sees a half-open connection, and the original exception is rethrown.
                    if (IsThrowingfExceptions)
                    {
                        oConnected = false;
                        Document.DataSource.Disconnect();
                        throw;
                    }
                    // Otherwise the user-facing handler decides: true restarts the loop with a
                    // fresh hint, false ends it with oConnected false.
                    retry = HandleException(e);
                }
            } while (!oConnected && retry != false);
        }

        public override object Clone()
        {
            return new ConnectDataSourceCommand(Document);
        }
    }
    #endregion

    #region DisconnectDataSourceCommand

    [CommandSettings(Key)]
    public class DisconnectDataSourceCommand : ApplicationCommand
    // Disconnect data source from this session
    {
        public const string Key = "DSD.Disconnect";

        public DisconnectDataSourceCommand(DataSourceDocument document)
            : base(document)
        {
            base.SupportUndo = false;
            base.SaveExecutingEnvironment = true;
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        private bool oWasConnected;

        /// <summary>
        /// Closes the data source and then the parent's UAL connection. Each is closed only if it
        /// was open, and either one being open sets the WasConnected result.
        /// </summary>
        public override void ExecutionBody()
        {
            if(Document.IsConnected)
            {
                oWasConnected = true;
                Document.DataSource.Disconnect();
            }
            if(Document.Parent.UalConnection.IsOpen)
            {
                oWasConnected = true;
                Document.Parent.UalConnection.Close();
            }
        }

        public DataSourceDocument Document
        {
            get {return base.Document as DataSourceDocument;}
        }

        /// <summary>
        /// True if disconnect actually made information source disconnected.
        /// False if it was already disconnected when this command was called.
        /// </summary>
        public bool WasConnected
        {
            get {return oWasConnected;}
        }

        /// <summary>
        /// The clone is bound to the same document; the new instance has its own WasConnected flag,
        /// which starts false.
        /// </summary>
        public override object Clone()
        {
            return new DisconnectDataSourceCommand(Document);
        }
    }
    #endregion
}
