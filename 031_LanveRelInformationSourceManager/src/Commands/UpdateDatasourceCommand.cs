/*
 * Updates a data source's title and/or metadata and saves it. ExecutionBody records whether the
 * source was connected, then UpdateDatasource disconnects it, applies a title made unique among
 * its siblings and any MetaDataUpdateInfo, stamps LastModified and saves through
 * LocalManagerService. It reconnects synchronously if the source had been connected, then triggers
 * completion itself. ExecutionFinished sends the tracer report when metadata was given and runs
 * DSD.Refreshed.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Serialization;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Metadata;

namespace LanveRel.InformationSourceManager.Commands
{
    [CommandSettings(_Key)]
    public class UpdateDatasourceCommand : ApplicationCommand
    {
        #region ClassMembers

        /// <summary>
        /// Key and _Key hold the same value, so the command can be looked up by either name.
        /// </summary>
        public const string _Key = "DSD.Update";
        public const string Key = _Key;

        private bool _autoSync = true;
        /// <summary>
        /// Set in UpdateDatasource when metadata or a title is applied; read through
        /// IsMetadataUpdated and IsTitleUpdated.
        /// </summary>
        private bool _isMddUpdated = false;
        private bool _isTitleUpdated = false;
        private bool _isSyncInfoUpdated = false;
        /// <summary>
        /// Connection state captured in ExecutionBody before UpdateDatasource disconnects the
        /// source; it decides whether to reconnect.
        /// </summary>
        private bool _wasConnected;
        private string _title;
        private WizardTracer _tracer;
        MetaDataUpdateInfo _mddInfo;
        SyncInfo _syncInfo;

        #endregion


        #region ClassCtorsAndDtors

        public UpdateDatasourceCommand(DataSourceDocument document)
            : base(document)
        {
            this.ShowHourGlass = true;
            this.SaveExecutingEnvironment = true;
            // Finishing is signalled by the TriggerExecutionFinished call at the end of
            // UpdateDatasource.
            this.CustomExecutionFinished = true;
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        #endregion


        #region ClassProperties

        public WizardTracer Tracer
        {
            get { return _tracer; }
            set { _tracer = value; }
        }

        public bool AutoSync
        {
            get { return _autoSync; }
            set { _autoSync = value; }
        }

        public bool IsMetadataUpdated
        { get { return _isMddUpdated; } }

        public bool IsSyncInfoUpdated
        { get { return _isSyncInfoUpdated; } }

        public bool IsTitleUpdated
        { get { return _isTitleUpdated; } }

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
            }
        }

        public SyncInfo SyncInfo
        {
            get
            {
                return _syncInfo;
            }
            set
            {
                _syncInfo = value;
            }
        }

        public MetaDataUpdateInfo MetadataUpdateInfo
        {
            get { return _mddInfo; }
            set { _mddInfo = value; }
        } // MetadataUpdateInfo

        #endregion


        #region ClassOverridenMethods

        /// <summary>
        /// The Execute overloads only assign inputs before running. Inputs not passed keep whatever
        /// earlier calls or the properties set.
        /// </summary>
        public void Execute(string title)
        {
            _title = title;
            this.Execute();
        }

        public void Execute(MetaDataUpdateInfo mddInfo, string title)
        {
            _mddInfo = mddInfo;
            _title = title;

            this.Execute();
        }

        public void Execute(MetaDataUpdateInfo mddInfo, SyncInfo syncInfo, string title)
        {
            _syncInfo = syncInfo;
            _mddInfo = mddInfo;
            _title = title;

            this.Execute();
        }

        public void Execute(SyncInfo syncInfo)
        {
            _syncInfo = syncInfo;
            this.Execute();
        }


        public void Execute(MetaDataUpdateInfo mddInfo, SyncInfo syncInfo)
        {
            _syncInfo = syncInfo;
            _mddInfo = mddInfo;
            this.Execute();
        }

        public void Execute(MetaDataUpdateInfo mddInfo)
        {
            _mddInfo = mddInfo;
            this.Execute();
        }

        // ExecutionBody
        public override void ExecutionBody()
        {
            DataSourceDocument ds = this.Document;

            // Captured here because UpdateDatasource disconnects the source before it checks this
            // value.
            _wasConnected = ds.IsConnected;

            UpdateDatasource();
        }




        private void UpdateDatasource()
        {

            DataSourceDocument ds = this.Document;

            if (ds.IsConnected)
                ds.CreateCommand("DSD.Disconnect").Execute();

            // A null or empty title leaves the title unchanged. Otherwise the generator returns a
            // title unique among the sibling data sources, so the stored title may differ from the
            // one passed, and _title then holds the adjusted value.
            if (!string.IsNullOrEmpty(_title))
            {
                _title = Prism.Runtime.AES.Tools.TitleGeneratorFactory.GenerateNewTitle(ds.Parent.Children, _title);
                ds.Title = _title;
                _isTitleUpdated = true;
            }
            if (_mddInfo != null)
            {
                // Execute Update
                ds.DataSource.UpdateMetadata(_mddInfo);
                // Set only after UpdateMetadata returns.
                _isMddUpdated = true;
            }

            // UTC ticks of the current time, stamped even when only the title changed.
            this.Document.LastModified = System.DateTime.Now.ToUniversalTime().Ticks;
            LocalManagerService.SaveDatasource(ds);

            //reconect
            if (_wasConnected)
            {
                // Reconnects without asynchronous execution or automatic embedded sync; the result
                // is not checked.
                ConnectDataSourceCommand cnstCmd;
                cnstCmd = ds.CreateCommand("DSD.Connect") as ConnectDataSourceCommand;
                cnstCmd.Asynch = false;
                cnstCmd.AutoSynchEmbedded = false;

                cnstCmd.Execute();
            }
            TriggerExecutionFinished();
        }

        /// <summary>
        /// The report is sent only when metadata was given and a tracer is set; DSD.Refreshed runs
        /// in every case, after the base finish.
        /// </summary>
        protected override void ExecutionFinished(CommandEventArgs e)
        {
            base.ExecutionFinished(e);

            if (_mddInfo != null && _tracer != null)
            {
                _tracer.DataSourceID = this.Document.DID;
                _tracer.SendReport();
            }

            this.Document.CreateCommand("DSD.Refreshed").Execute();
        }

        #endregion

        void Sync_ExecutionDone(ICommand source, CommandEventArgs e)
        {
            source.ExecutionCanceled -= new CommandExecuteDelegate(Sync_ExecutionDone);
            source.OnExecutionFinished -= new CommandExecuteFinishedDelegate(Sync_ExecutionDone);

            if (source.ExecutionAborted || source.ExecutionException)
            {
                this.OnExecutionCanceled(new CommandEventArgs(this));
                return;

            }

            UpdateDatasource();
        } // Sync_ExecutionDone

        #region ICloneable Members

        public override object Clone()
        {
            // Only the document is copied; title, metadata, sync info and tracer are not carried
            // over.
            return new UpdateDatasourceCommand(Document);
        }
        #endregion

        public DataSourceDocument Document
        {
            get { return base.Document as DataSourceDocument; }
        }
    }
}
