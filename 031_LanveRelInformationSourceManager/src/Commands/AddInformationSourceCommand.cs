/*
 * Adds an information source to the manager document and ends with its first data source connected
 * and active. The caller passes either an InfosourceInfo or a View to an Execute overload, which
 * stores it and then calls the base Execute. ExecutionBody then creates or reuses the
 * InformationSourceDocument and its DataSourceDocument. Sources that need a sync hand completion
 * to synchcmd_OnExecutionFinished, which keeps the addition or rolls it back. All other sources
 * finish at once. ExecutionFinished connects, activates and reports only when no step aborted,
 * failed or rolled back. RemoveAddedInfosource is the shared rollback for the cancel, failure and
 * exception paths.
 */
using System;
using System.Text;

using Prism;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.Documents;
using System.Windows.Forms;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Controls;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using LanveRel.InformationSourceManager.Tools;

namespace LanveRel.InformationSourceManager.Commands
{
    [CommandSettings(Key)]
	public class AddInformationSourceCommand: ApplicationCommand
	{
        /// <summary>
        /// Registration key for CommandSettings. RemoveAddedInfosource creates its counterpart
        /// command through Document.CreateCommand with that command's Key in the same way.
        /// </summary>
        public const string Key = "AddInformationSource";

		#region Private Members

        /// <summary>
        /// When true, ExecutionBody runs the sync step even for an independent information source.
        /// </summary>
        private bool _setToLocal;
        /// <summary>
        /// Source description stored by an Execute overload. ExecutionBody asserts that it is
        /// non-null before doing anything.
        /// </summary>
        private InfosourceInfo oISource;
        /// <summary>
        /// Set only by the View overloads. When non-null, ExecutionBody builds the data source from
        /// the view and first looks for one already registered under the view's unique name.
        /// </summary>
        private LanveRel.InformationSourceManager.Abacus.Model.View _view;
        /// <summary>
        /// Information source document created or reused by ExecutionBody. Null means there is
        /// nothing to finish or roll back, and RemoveAddedInfosource resets it to null after
        /// removing it.
        /// </summary>
        private InformationSourceDocument oISourceDoc;
        /// <summary>
        /// Optional tracer. On a confirmed sync cancel it gets a SyncError step, and on success it
        /// gets the new data source id; a report is sent in both cases.
        /// </summary>
        private WizardTracer _tracer;

		#endregion Private Members

		#region Constructors

        /// <summary>
        /// Connecting after addition is on by default. CustomExecutionFinished pairs with the
        /// explicit TriggerExecutionFinished calls made in ExecutionBody and in the sync callback.
        /// </summary>
        public AddInformationSourceCommand( InformationSourceManagerDocument doc)
            : base( doc )
        {
            this.IsConnectingDatasource = true;
            this.SaveExecutingEnvironment = true;
            this.CustomExecutionFinished = true;
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

		#endregion Constructors

        /// <summary>
        /// Cancelable handler passed to SyncDatasourceOnAddition, which the sync callback later
        /// clears from BeforeSynchErrorsCancelCallback. It shows a Yes/No warning built from two
        /// resource lines separated by a blank line. Only Yes sets e.Cancel, and only then is a
        /// SyncError step at 100 under the tracer's last provider recorded and reported.
        /// </summary>
        private void SynchErrorsDialogCanceled(object sender, CancelableEventArgs e)
        {
            string caption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "AddEmbedded.SynchCanceled.Title");

            string message = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "AddEmbedded.SynchCanceled.Text.Line1")
                                + System.Environment.NewLine + System.Environment.NewLine + ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "AddEmbedded.SynchCanceled.Text.Line2");

            DialogResult r = ApplicationInstance.Instance.ActiveEnvironment.FrameManager.ShowWarningMessageBox(message, caption, MessageBoxButtons.YesNo);

            if (r == DialogResult.Yes && _tracer != null)
            {
                _tracer.AddStep(new Step("SyncError", 100, _tracer.LastProvider));
                _tracer.SendReport();
            }

            e.Cancel = (r == DialogResult.Yes);             
        }

        /// <summary>
        /// Rolls back an addition by running RemoveInformationSourceCommand on the new document
        /// with no confirmation dialog, without closing consumer documents, and disconnecting its
        /// data sources. It then marks this command aborted and not executed, so ExecutionFinished
        /// skips connecting. Clearing oISourceDoc makes a second call return at once.
        /// </summary>
        private void RemoveAddedInfosource()
        {
            if (oISourceDoc == null)
            {
                return;
            }

            RemoveInformationSourceCommand cmd = Document.CreateCommand(RemoveInformationSourceCommand.Key) as RemoveInformationSourceCommand;
            cmd.CloseAllDocuments = false;
            cmd.ShowBeforeRemovalDialog = false;
            cmd.DisconnectSource = true;
            cmd.Execute(oISourceDoc);
            _alreadyExecuted = false;
            _executionAborted = true;
            oISourceDoc = null;
        }

        /// <summary>
        /// Rolls back the partial addition first, then sets _executionException so
        /// ExecutionFinished returns early. The exception window names the source caption and shows
        /// its provider in upper case as extra info.
        /// </summary>
        protected override void HandleCommandException(Exception e)
        {
            RemoveAddedInfosource();
            _executionException = true;
            string message = "An unexpected error occured while Adding <b>" + oISource.Caption + "</b>.";
            ExceptionWindow.ShowWindow(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(e, true, "Command.AddInformationSourceCommand") { AdditionalInfo = "Provider: " + oISource.Provider.ToUpper() }, message.ToString());
        }

        /// <summary>
        /// Runs its steps only after a successful addition. It connects with embedded auto-sync off
        /// when IsConnectingDatasource is true, then always activates in the saved environment
        /// _env. Both steps act on Children[0] of the information source, not on the dsdoc variable
        /// used in ExecutionBody.
        /// </summary>
        protected override void ExecutionFinished(CommandEventArgs e)
        {
            if (oISourceDoc == null || _executionException || _executionAborted)
            {
                return;
            }

            if (IsConnectingDatasource)
            {
                ConnectDataSourceCommand connCmd = oISourceDoc.Children[0].CreateCommand("DSD.Connect") as ConnectDataSourceCommand;
                connCmd.Env = _env;
                connCmd.AutoSynchEmbedded = false;
                connCmd.Execute();
            }

            ActivateDatasource actCmd = oISourceDoc.Children[0].CreateCommand("DSD.Activate") as ActivateDatasource;
            actCmd.Env = _env;
            actCmd.Execute();

            if (_tracer != null)
            {
                _tracer.DataSourceID = oISourceDoc.Children[0].DID;
                _tracer.SendReport();
            }

            base.ExecutionFinished(e);
        }

		#region ICommand Members

        /// <summary>
        /// With this overload _view is not set, so ExecutionBody needs a DataDeclaration with at
        /// least one definition or it throws.
        /// </summary>
        public void Execute(InfosourceInfo iSource)
        {
            this.oISource = iSource;
            base.Execute();
        }

        /// <summary>
        /// Builds the InfosourceInfo from the view's Cloud. The caption is replaced only when
        /// overridenCaption is non-empty, so null or an empty string keeps the generated caption.
        /// </summary>
        public void Execute(LanveRel.InformationSourceManager.Abacus.Model.View view, string overridenCaption)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(view, "view");
            _view = view;
            this.oISource = DatasourceTools.CreateInfosourceInfo(view.Cloud);

            if (!string.IsNullOrEmpty(overridenCaption))
            {
                this.oISource.Caption = overridenCaption;
            }

            base.Execute();
        }

        /// <summary>
        /// Same as the two-argument overload with no caption override.
        /// </summary>
        public void Execute(LanveRel.InformationSourceManager.Abacus.Model.View view)
        {
            this.Execute(view, null);
        }

        /// <summary>
        /// With a view, a data source already registered under the view's unique name is reused
        /// together with its parent, so adding the same view again does not create a second one.
        /// Without a view, the first definition of the source's data declaration is used. A source
        /// that has neither throws NotImplementedException.
        /// </summary>
        public override void ExecutionBody()
        {
            // Assert reports and returns false when oISource is null, and the command then returns
            // without creating any document.
            if (!Prism.Runtime.Base.Online.ErrorReporting.Assert( this.oISource != null, "AddInformationSourceCommand", "ExecutionBody", "oISource is null" ))
            {
                return;
            }

            DataSourceDocument dsdoc = null;
            if (_view != null)
            {
                //check if infosource already added -- case of multiple cascades
                if ((dsdoc = Document.GetDataSource(ISMNames.GetUniqueName(_view))) == null)
                {
                    oISourceDoc = new InformationSourceDocument(this.Document, this.oISource);
                    dsdoc = DataSourceDocument.CreateDatasource(oISourceDoc, _view);
                }
                else
                {
                    oISourceDoc = dsdoc.Parent;
                }
            }
            else if (this.oISource.DataDeclaration != null && this.oISource.DataDeclaration.Definitions.Count > 0)
            {
                oISourceDoc = new InformationSourceDocument(this.Document, this.oISource);
                dsdoc = DataSourceDocument.CreateDatasource(oISourceDoc, this.oISource.DataDeclaration.Definitions[0]);                
            }
            else
            {
                throw new NotImplementedException("invalid command arguments");
            }

            // Dependent sources, and any source when SetToLocal is true, must be synced.
            // synchcmd_OnExecutionFinished is given as both the finish and the cancel handler. On
            // a false return the addition is rolled back and completion is raised here instead of
            // in the callback.
            if (!oISourceDoc.IsIndependent || _setToLocal)
            {
                if (!SyncDatasourceCommand.SyncDatasourceOnAddition(this._env, this, dsdoc, true, new CancelableEventHandler(SynchErrorsDialogCanceled), synchcmd_OnExecutionFinished, synchcmd_OnExecutionFinished))
                {
                    RemoveAddedInfosource();
                    TriggerExecutionFinished();
                }                
            }
            else
            {
                //to make sure its immediately refreshed - sometimes the question ajax db update happens before the update was commited, and as a result we'll get a wrong list of updated questions
                Document.Datasources = null;
                TriggerExecutionFinished(); 
            }
        }

        /// <summary>
        /// Forces the sync step in ExecutionBody for independent sources too.
        /// </summary>
        public bool SetToLocal
        {
            set
            {
                _setToLocal = value;
            }
            get
            {
                return _setToLocal;
            }
        }

        /// <summary>
        /// Typed view of the base document, null when the base document is of another type because
        /// of the as-cast.
        /// </summary>
        public InformationSourceManagerDocument Document
        {
            get
            {
                return base.Document as InformationSourceManagerDocument;
            }
        }

        /// <summary>
        /// Document created or reused by the last execution. It is null before execution and after
        /// a rollback.
        /// </summary>
        public InformationSourceDocument InformationSourceDocument
        {
            get
            {
                return oISourceDoc;
            }
        }

        public InfosourceInfo InformationSource
        {
            get
            {
                return this.oISource;
            }
        }

        public WizardTracer Tracer
        {
            get
            {
                return _tracer;
            }
            set
            {
                _tracer = value;
            }
        }

        /// <summary>
        /// The constructor sets this to true. When false, ExecutionFinished activates the data
        /// source without connecting it.
        /// </summary>
        public bool IsConnectingDatasource
        {
            get;
            set;
        }

        /// <summary>
        /// The clone carries only the document. View, source, tracer and SetToLocal return to their
        /// defaults, and IsConnectingDatasource is set back to true by the constructor.
        /// </summary>
        public override object Clone()
        {
            return new AddInformationSourceCommand( this.Document );
        }
		#endregion ICommand Members

        /// <summary>
        /// Shared finish and cancel callback of the sync. It unsubscribes from both events and
        /// clears the error-cancel callback so a later run of that sync command does not call back
        /// here. It rolls back the addition when the sync was canceled, aborted or threw. In every
        /// case it raises this command's completion.
        /// </summary>
        private void synchcmd_OnExecutionFinished(ICommand source, CommandEventArgs e)
        {
            SyncDatasourceCommand synchCmd = source as SyncDatasourceCommand;
            synchCmd.OnExecutionFinished -= synchcmd_OnExecutionFinished;
            synchCmd.ExecutionCanceled -= synchcmd_OnExecutionFinished;
            synchCmd.BeforeSynchErrorsCancelCallback = null;            

            if (synchCmd.Canceled || synchCmd.ExecutionAborted || synchCmd.ExecutionException)
            {                
                RemoveAddedInfosource();
            }

            TriggerExecutionFinished();
        }
	}
}
