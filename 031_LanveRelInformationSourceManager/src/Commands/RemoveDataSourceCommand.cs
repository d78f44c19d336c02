/*
 * Removes a data source from the local manager. BeforeExecution asks for confirmation, with a
 * different text when documents still consume the source. It then closes those root consumers one
 * by one, stopping if any close is declined, and disconnects the source if required. ExecutionBody
 * records the DID and removes the source through LocalManagerService; after a run with no abort or
 * exception, ExecutionFinished clears each environment's history. Three flags let callers such as
 * the add-datasource rollback skip the dialog, the document closing or the disconnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;

using LanveRel.InformationSourceManager.Properties;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Serialization;

namespace LanveRel.InformationSourceManager.Commands
{

    [CommandSettings(Key)]
    public class RemoveDataSourceCommand : ApplicationCommand
    {
        public const string Key = "ISD.RemoveDataSource";

        /// <summary>
        /// DID of the removed source, set in ExecutionBody and read through RemovedDocumentId; it
        /// is null until then.
        /// </summary>
        private string _did;

        //Members
        private DataSourceDocument _dsDoc;
        //For the Executor
        private bool _closeAllDocuments = true;
        /// <summary>
        /// This flag, the one below and _closeAllDocuments all default to true, which is the
        /// interactive behaviour; AddDatasourcesCommand turns off the dialog and the document
        /// closing.
        /// </summary>
        private bool _disconnectSource = true;
        private bool _showBeforeRemovalDialog = true;

        public RemoveDataSourceCommand(ApplicationDocument document)
            : base(document)
        {
            this.SaveExecutingEnvironment = true;
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }
        /// <summary>
        /// The order is dialog, then closing documents, then disconnecting. Answering No changes
        /// nothing. A declined close stops before disconnection, but documents closed before it
        /// stay closed.
        /// </summary>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            // Uses _dsDoc, so the target must already be set; Execute(DataSourceDocument) does
            // this.
            InformationSourceManagerDocument m = InformationSourceManagerDocument.GetManager();

            // rest - close all attached document
            List<EnvironmentDocument> rootConsumers = m.GetRootConsumers(_dsDoc);

            if (_showBeforeRemovalDialog)
            {
                StringBuilder sb = new StringBuilder();

                // With consumers, the text is the two resource lines separated by blank lines.
                // Without them, it is the alternative text followed by the title in quotes, e.g. a
                // title of Sales gives ... 'Sales'?
                if (rootConsumers.Count > 0)
                {
                    sb.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "RemoveDatasource.Text1"));
                    sb.Append(System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine);
                    sb.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "RemoveDatasource.Text2"));
                }
                else
                {
                    sb.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "RemoveDatasource.AltText"));
                    sb.Append(" '");
                    sb.Append(_dsDoc.Title);
                    sb.Append("'?");
                }

                string caption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "RemoveDatasource.Caption");
                // Yes is the default button; only No cancels the command.
                DialogResult result = MessageBox.Show(
                    sb.ToString(),
                    caption,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);

                if (result == DialogResult.No)
                {
                    continueExecution = false;
                    return;
                }
            }

            if (_closeAllDocuments)
            {
                // close all the documents
                for (int i = 0; i < rootConsumers.Count; i++)
                {
                    // A consumer counts as closed only if its ClosePrismDocument command reports
                    // AlreadyExecuted.
                    var cmd = rootConsumers[i].CreateContextCommand("ClosePrismDocument");
                    cmd.Execute();

                    // if user said "No" when asked to save a document
                    if (!cmd.AlreadyExecuted)
                    {
                        // we should stop here
                        continueExecution = false;
                        return;
                    }
                }
            }

            // Disconnects only when the source is connected and DisconnectSource is set; the
            // actual removal happens later, in ExecutionBody.
            if (_dsDoc.IsConnected && _disconnectSource)
            {
                ICommand cmd = _dsDoc.CreateCommand("DSD.Disconnect");
                cmd.Execute();
            }

            base.BeforeExecution(ref continueExecution);
        }



        /// <summary>
        /// Sets the target document before running; the inherited parameterless Execute does not
        /// set it.
        /// </summary>
        public void Execute(DataSourceDocument dsDoc)
        {
            _dsDoc = dsDoc;
            base.Execute();
        }

        public override void ExecutionBody()
        {
            // Thrown when no target document was supplied.
            if (_dsDoc == null)
                throw new NullReferenceException("Expecting valid data source document reference");

            _did = _dsDoc.DID;

            LocalManagerService.Remove(_dsDoc);
        }

        /// <summary>
        /// History is cleared only after a successful removal; environments without a
        /// HistoryManager are skipped.
        /// </summary>
        protected override void ExecutionFinished(CommandEventArgs e)
        {
            // clear history of every environment
            if (!this._executionAborted && !this._executionException)
            {
                foreach (Prism.Runtime.AES.Host.Environment env in ApplicationInstance.Instance.Environments)
                {
                    if (env.HistoryManager != null)
                        env.HistoryManager.ClearHistory();
                }

            }

            base.ExecutionFinished(e);
        }


        #region Overriden Commands ...

        public override object Clone()
        {
            // Only the owning document is copied; the target and the three flags are not carried
            // over.
            return new RemoveDataSourceCommand(this.Document);
        }

        #endregion

        #region getters and setters

        public bool ShowBeforeRemovalDialog
        {
            get { return this._showBeforeRemovalDialog; }
            set { this._showBeforeRemovalDialog = value; }
        }

        public bool DisconnectSource
        {
            get { return this._disconnectSource; }
            set { this._disconnectSource = value; }
        }

        public bool CloseAllDocuments
        {
            get { return this._closeAllDocuments; }
            set { this._closeAllDocuments = value; }
        }

        public string RemovedDocumentId
        {
            get { return _did; }
        }
        #endregion
    }
}
