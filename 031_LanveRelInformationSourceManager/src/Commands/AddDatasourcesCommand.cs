/*
 * Adds a new data source to an information source, built either from a view or from metadata, and
 * sees the addition through to the end. ExecutionBody creates the DataSourceDocument, then either
 * finishes at once or hands off to a synchronization run whose finish and cancel callbacks remove
 * the data source on failure. The command finishes only through explicit TriggerExecutionFinished
 * calls; ExecutionFinished then connects the new source, runs DSD.Activate and sends the wizard
 * tracer report. If an exception occurs, the added data source is removed before the error window
 * is shown.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using LanveRel.InformationSourceManager.Properties;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Serialization;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.Common;
using Prism.Runtime.Base;


namespace LanveRel.InformationSourceManager.Commands
{
    [CommandSettings(Key)]
    public class AddDatasourcesCommand : ApplicationCommand
    {
        public const string Key = "ISD.AddDatasources";

        #region Class Members
        /// <summary>
        /// Metadata input, set by Execute(MetaDataDefinition) and also named in the error message;
        /// it is used only when no view is set.
        /// </summary>
        Prism.Libraries.QuestionComposition.Metadata.MetaDataDefinition _metadata;

        /// <summary>
        /// View input, set by Execute(View); ExecutionBody checks it before the metadata.
        /// </summary>
        Abacus.Model.View _view;
        /// <summary>
        /// The data source created by this run. It is null before ExecutionBody and after
        /// RemoveAddedDatasource, and ExecutionFinished does nothing while it is null.
        /// </summary>
        DataSourceDocument _dsdoc;
        /// <summary>
        /// When false and the new source's parent is independent, synchronization is skipped
        /// entirely.
        /// </summary>
        bool _setToLocal;
        WizardTracer _tracer;
        #endregion


        #region Class Ctors and Dtors
        /// <summary>
        /// CTOr
        /// </summary>
        /// <param name="document"></param>
        public AddDatasourcesCommand(ApplicationDocument document)
            : base(document)
        {
            // Completion may come later, from the synchronization callbacks, so finishing is
            // signalled by TriggerExecutionFinished instead of by the end of ExecutionBody.
            this.CustomExecutionFinished = true;
            this.SaveExecutingEnvironment = true;
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        } // ctor

        #endregion

        #region Class  Methods

        /// <summary>
        /// Hadnels canceled sync dialog command
        ///  - adds wizard tracker step "SyncError" with ammount 100 - wizard ends with success
        ///  and show our "synchronization was canceled dialog"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SynchErrorsDialogCanceled(object sender, CancelableEventArgs e)
        {
            var msg = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "AddEmbedded.SynchCanceled.Text.Line1") + System.Environment.NewLine +
                                      System.Environment.NewLine + ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "AddEmbedded.SynchCanceled.Text.Line2");

            var res = ApplicationInstance.Instance.ActiveEnvironment.FrameManager.ShowWarningMessageBox(msg,
                                ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "AddEmbedded.SynchCanceled.Title"),
                                            MessageBoxButtons.YesNo);


            // Yes accepts the cancellation. With a tracer set, a SyncError step with amount 100
            // for the tracer's last provider is recorded and the report is sent.
            if (res == DialogResult.Yes && this.Tracer != null)
            {

                this.Tracer.AddStep(new Step("SyncError", 100, _tracer.LastProvider));

                this.Tracer.SendReport();
            }

            // Cancel ends up true on Yes and false on No.
            e.Cancel = (res == DialogResult.Yes);
        } // SynchErrorsDialogCanceled

        /// <summary>
        /// Undoes the addition by running RemoveDataSourceCommand on the created document with no
        /// confirmation dialog and no closing of other documents. It then clears the executed flag
        /// and _dsdoc, so later steps see no data source.
        /// </summary>
        private void RemoveAddedDatasource()
        {
            if (_dsdoc == null)
                return;

            RemoveDataSourceCommand rmcmd = (RemoveDataSourceCommand)this.Document.CreateCommand(RemoveDataSourceCommand.Key);
            rmcmd.CloseAllDocuments = false;
            rmcmd.ShowBeforeRemovalDialog = false;
            rmcmd.DisconnectSource = true;
            rmcmd.Execute(_dsdoc);

            // The command's result was removed, so it is no longer marked as executed.
            this._alreadyExecuted = false;

            _dsdoc = null;
        } // RemoveAddedDatasource

        #endregion

        #region CommandOverridenMethods


        /// <summary>
        /// The half-added data source is removed first. The message names the metadata, or nothing
        /// when adding from a view, and the extra info names the provider in upper case.
        /// </summary>
        protected override void HandleCommandException(Exception e)
        {
            RemoveAddedDatasource();

            this._executionException = true;

            var msg = "An unexpected error occured while Adding <b>" + (_metadata != null ? _metadata.Name : string.Empty) + "</b>.";

            PrismExceptionWrap ew = new PrismExceptionWrap(e, true, "Command.AddDatasourcesCommand");
            ew.AdditionalInfo = "Provider: " + this.Document.Provider.ToUpper();

            ExceptionWindow.ShowWindow(ew, msg);
        } // HandleCommandException

        /// <summary>
        /// Reached only through TriggerExecutionFinished; after a rollback _dsdoc is null and the
        /// wizard is left open.
        /// </summary>
        protected override void ExecutionFinished(CommandEventArgs e)
        {
            if (_dsdoc == null)
                return;

            //-- connect and active
            _dsdoc.ConnectSynch(true, _env);

            // Activation runs in the same environment this command executed in.
            ActivateDatasource act = _dsdoc.CreateCommand("DSD.Activate") as ActivateDatasource;
            act.Env = _env;
            act.Execute();

            if (_tracer != null)
            {
                // The tracer report is tied to the DID of the new data source.
                _tracer.DataSourceID = _dsdoc.DID;
                _tracer.SendReport();
            }

            //--Close Wizard
            base.ExecutionFinished(e);
        }

        #region overriden ctors



        /// <summary>
        /// With null metadata and no view set, ExecutionBody throws NotImplementedException.
        /// </summary>
        public void Execute(Prism.Libraries.QuestionComposition.Metadata.MetaDataDefinition metadata)
        {
            _metadata = metadata;
            this.Execute();
        } // Execute


        public void Execute(Abacus.Model.View view)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");

            _view = view;
            this.Execute();
        } // Execute


        #endregion overriden ctors


        /// <summary>
        /// The view takes priority over the metadata. Example: if both Execute overloads were used
        /// on one instance, the data source is created from the view.
        /// </summary>
        public override void ExecutionBody()
        {
            if (_view != null)
                _dsdoc = DataSourceDocument.CreateDatasource(this.Document, _view);
            else if (_metadata != null)
                _dsdoc = DataSourceDocument.CreateDatasource(this.Document, _metadata);
            else
                throw new NotImplementedException("invalid arguments");


            // Independent parent and not set to local: no synchronization runs. Datasources on
            // this document's parent is set to null and the command finishes at once, keeping the
            // new source.
            if (_dsdoc.Parent.IsIndependent && !_setToLocal)
            {
                this.Document.Parent.Datasources = null;
                TriggerExecutionFinished();
                return;
            }


            // NOTE - in wizard on non indepted 
            // check if synch will be performed in synch  manager

            if (!SyncDatasourceCommand.SyncDatasourceOnAddition(_env, this, this.DataSourceDocument, true,
                new CancelableEventHandler(SynchErrorsDialogCanceled),
                new CommandExecuteFinishedDelegate(synchcmd_OnExecutionFinished),
                new CommandExecuteDelegate(synchcmd_OnExecutionFinished)))
            {
                //--wizard didnt start
                RemoveAddedDatasource();
                TriggerExecutionFinished();
            }

        } // ExecutionCommandLogic

        /// <summary>
        /// First detaches itself and the cancel callback from the sync command, so later events of
        /// that command no longer reach this one. Cancel, exception or abort removes the added
        /// source. Either way the command then finishes; after a removal, ExecutionFinished returns
        /// early because _dsdoc is null.
        /// </summary>
        void synchcmd_OnExecutionFinished(ICommand source, CommandEventArgs e)
        {
            SyncDatasourceCommand synchcmd = source as SyncDatasourceCommand;
            synchcmd.OnExecutionFinished -= synchcmd_OnExecutionFinished;
            synchcmd.ExecutionCanceled -= synchcmd_OnExecutionFinished;
            synchcmd.BeforeSynchErrorsCancelCallback = null;

            if (synchcmd.Canceled ||
                synchcmd.ExecutionException ||
                synchcmd.ExecutionAborted)
            {
                // synchronization wasn't successful - remove datasource from manager

                RemoveAddedDatasource();
            }

            this.TriggerExecutionFinished();
        } // synchcmd_OnExecutionFinished


        /// <summary>
        /// Getter to the document as DataSourceDocument
        /// </summary>
        public DataSourceDocument DataSourceDocument
        { get { return this._dsdoc; } }

        public InformationSourceDocument Document
        { get { return base.Document as InformationSourceDocument; } }


        #endregion CommandOverridenMethods

        #region properties

        /// <summary>
        /// Lets an independent source go through synchronization like the others; defaults to
        /// false.
        /// </summary>
        public bool SetToLocal
        {
            get { return _setToLocal; }
            set { _setToLocal = value; }
        }

        /// <summary>
        /// Optional; when null, no tracer steps or reports are produced.
        /// </summary>
        public WizardTracer Tracer
        {
            get { return _tracer; }
            set { _tracer = value; }
        }

        #endregion properties

        #region ICloneable Members

        public override object Clone()
        {
            // Only the document is copied; the view, metadata, SetToLocal and Tracer are not
            // carried over.
            return new AddDatasourcesCommand(this.Document);
        }
        #endregion
    }
}
