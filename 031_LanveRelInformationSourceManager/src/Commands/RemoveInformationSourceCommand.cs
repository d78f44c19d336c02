/*
 * Removes an information source document from the manager. BeforeExecution can ask the user to
 * confirm, and can close every root consumer document. It can also disconnect the connected data
 * sources and close the source connection. A No answer, or a consumer that does not close, stops
 * the command before anything is removed. ExecutionBody records the child data source ids, exposed
 * as RemovedDatasourcesIds, and then calls LocalManagerService.Remove. After a successful run,
 * ExecutionFinished clears the history of each environment that has a history manager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Prism;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Controls;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSourceManager.Commands
{
    [CommandSettings(Key)]
	public class RemoveInformationSourceCommand: ApplicationCommand
	{
        public const string Key = "RemoveInformationSource";

        #region Private Members

        private InformationSourceDocument oISource;
        /// <summary>
        /// All three switches default to true and are read only by BeforeExecution. The addition
        /// rollback turns off the dialog and document closing.
        /// </summary>
        private bool _closeAllDocuments = true;
        private bool _disconnectSource = true;
        private bool _showBeforeRemovalDialog = true;
         #endregion Private Members


        #region Constructors

        /// <summary>
        /// Keeps the executing environment and notifies all environments even when one is set.
        /// </summary>
        public RemoveInformationSourceCommand( InformationSourceManagerDocument document )
            : base( document )
        {
            base.SaveExecutingEnvironment = true;
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }

        #endregion Constructors

        /// <summary>
        /// Runs before ExecutionBody. Setting continueExecution to false cancels the command before
        /// the source is removed.
        /// </summary>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            // A disposed manager document is reported through the assert, and the command stops.
            if (this.Document.Disposed)
            {
                Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "RemoveInformationSourceCommand", "BeforeExecution", "Document already disposed!");
                continueExecution = false;
                return;
            }

            // Root consumers decide the wording of the dialog and are the documents closed below.
            LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument infomanager = Documents.InformationSourceManagerDocument.GetManager();
            List<EnvironmentDocument> rootconsumers = infomanager.GetRootConsumers(oISource);
            
            //
            // Show a before removal confirmation
            //
            if (_showBeforeRemovalDialog)
            {
                StringBuilder message = new StringBuilder();
                // With consumers, the text is a two-part resource warning. Without them, it asks
                // about the source by title, e.g. AltText 'Sales'?
                if (rootconsumers.Count > 0)
                {
                    message.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "RemoveInfosource.Text1"));
                    message.Append(System.Environment.NewLine);
                    message.Append(System.Environment.NewLine);
                    message.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "RemoveInfosource.Text2"));
                }
                else
                {
                    message.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "RemoveInfosource.AltText"));
                    message.Append(" '");
                    message.Append(this.oISource.Title);
                    message.Append("'?");
                }

                string caption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "RemoveInfosource.Caption");
                DialogResult result = MessageBox.Show(message.ToString(), caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

                if (result == DialogResult.No)
                {
                    continueExecution = false;
                    return;
                }
            }

            //
            // Close all the documents that use this infosource
            //
            if (_closeAllDocuments)
            {
                // Closes consumers in list order. If one does not reach AlreadyExecuted, the
                // command stops, and consumers closed before it stay closed.
                for (int cnt = 0; cnt < rootconsumers.Count; cnt++)
                {
                    ICommand cmd = rootconsumers[cnt].CreateContextCommand("ClosePrismDocument");
                    cmd.Execute();

                    if (!cmd.AlreadyExecuted)
                    {
                        continueExecution = false;
                        return;
                    }
                }
            }

            //
            // Disconnect the all of this source's datasources
            //
            if (this.oISource.UalConnection.IsOpen && _disconnectSource)
            {
                // Runs only when the connection is open and DisconnectSource is true. Each
                // connected child is disconnected through its DSD.Disconnect command before the
                // source connection itself is closed.
                for (int cnt = 0; cnt < this.oISource.Children.Count; cnt++)
                {
                    DataSourceDocument dsdoc = this.oISource.Children[cnt] as DataSourceDocument;
                    if (dsdoc.IsConnected)
                    {
                        dsdoc.CreateCommand("DSD.Disconnect").Execute();
                    }
                }

                 this.oISource.UalConnection.Close();
            }

            // The base call runs only after every preparation step has gone through.
            base.BeforeExecution(ref continueExecution);
        }

		#region ICommand Members

        /// <summary>
        /// Both entry points store the document to remove before delegating; this one uses the base
        /// silent path.
        /// </summary>
        public void SilentExecute(InformationSourceDocument iSource)
        {
            this.oISource = iSource;
            base.SilentExecute();
        }

        public void Execute(InformationSourceDocument iSource)
        {
            this.oISource = iSource;
            base.Execute();
        }

        /// <summary>
        /// Takes a snapshot of the child ids before LocalManagerService.Remove so
        /// RemovedDatasourcesIds can still list them afterwards. For two children the array holds
        /// their two DIDs in child order; with no children it is empty.
        /// </summary>
        public override void ExecutionBody()
        {
            //
            //  What if iS is null?
            //
            if (this.oISource == null)
            {
                throw new InvalidOperationException("Cannot execute the remove source command without supplying a valid information source document to remove");
            }

            _datasourceids = new string[this.oISource.Children.Count];
            for(int cnt = 0; cnt < this.oISource.Children.Count; cnt++)
            {
                _datasourceids[cnt] = this.oISource.Children[cnt].DID;
            }            

            LocalManagerService.Remove(oISource);
        }

        /// <summary>
        /// History is cleared only when the removal neither aborted nor threw. Environments without
        /// a HistoryManager are skipped.
        /// </summary>
        protected override void ExecutionFinished(CommandEventArgs e)
        {
            if (!_executionAborted && !_executionException)
            {
                //Clear history data                
                foreach (Prism.Runtime.AES.Host.Environment env in ApplicationInstance.Instance.Environments)
                {
                    if (env.HistoryManager != null)
                    {
                        env.HistoryManager.ClearHistory();
                    }
                }
            }
            base.ExecutionFinished(e);
        }

        public InformationSourceManagerDocument Document
        {
            get
            {
                return base.Document as InformationSourceManagerDocument;
            }
        }

        public bool ShowBeforeRemovalDialog
        {
            get
            {
                return _showBeforeRemovalDialog;
            }
            set
            {
                _showBeforeRemovalDialog = value;
            }
        }

        public bool DisconnectSource
        {
            set
            {
                _disconnectSource = value;
            }
            get
            {
                return _disconnectSource;
            }
        }
        public bool CloseAllDocuments
        {
            get
            {
                return _closeAllDocuments;
            }
            set
            {
                _closeAllDocuments = value;
            }
        }

        private string[] _datasourceids;
        /// <summary>
        /// Null until ExecutionBody runs, then holds one DID per child.
        /// </summary>
        public string[] RemovedDatasourcesIds
        {
            get
            {
                return _datasourceids;
            }
        }

        public InformationSourceDocument InformationSourceDocument
        {
            get
            {
                return this.oISource;
            }
        }

        /// <summary>
        /// The clone keeps only the document, so all three switches return to true and no source is
        /// set.
        /// </summary>
        public override object Clone()
        {
            return new RemoveInformationSourceCommand(Document);
        }

		#endregion ICommand Members
	}
}
