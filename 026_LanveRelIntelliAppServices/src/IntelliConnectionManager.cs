/*
 * Starts a connect command on a data source document, asynchronous unless forced synchronous, and
 * reports the outcome to a caller-supplied callback. The callback travels with the command in its
 * attached properties, so a single shared handler serves every call.
 */
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using System;
using LanveRel.InformationSourceManager.Commands;

namespace LanveRel.IntelliAppServices
{
    public class IntelliConnectionManager
    {
        /// <summary>
        /// The key under which the callback is stored on the command.
        /// </summary>
        private string EstablishConnectionCallbackProperty = "cb";

        /// <summary>
        /// Establishes a connection to a dsdoc and invokes the callback when the connect command finishes or is canceled.
        /// </summary>
        public virtual void EstablishConnection(DataSourceDocument dsdoc, Prism.Runtime.AES.Host.Environment executingEnvironment,
                                                Boolean updateMetadata, Action<DataSourceDocument, Boolean> callback)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            ConnectDataSourceCommand connectCommand = dsdoc.CreateCommand("DSD.Connect") as ConnectDataSourceCommand;
            connectCommand.AutoSynchEmbedded = false;
            // Runs synchronously only when RefreshCommand.ForceSyncRefresh equals true.
            connectCommand.Asynch = !(RefreshCommand.ForceSyncRefresh == true);
            connectCommand.Env = executingEnvironment;
            connectCommand.SaveExecutingEnvironment = false;
            connectCommand.IsUpdatingAbacusMetadata = updateMetadata;
            // Finishing and canceling both route to the same handler, so the callback fires in
            // either case.
            connectCommand.OnExecutionFinished += new CommandExecuteFinishedDelegate(ConnectCommand_Finished);
            connectCommand.ExecutionCanceled += new CommandExecuteDelegate(ConnectCommand_Finished);
            connectCommand.AttachedProperties.SetValue(EstablishConnectionCallbackProperty, callback);
            connectCommand.Execute();
        }

        private void ConnectCommand_Finished(ICommand source, CommandEventArgs e)
        {
            var connectCommand = source as ConnectDataSourceCommand;
            // Both handlers are detached on whichever event arrives first.
            connectCommand.OnExecutionFinished -= new CommandExecuteFinishedDelegate(ConnectCommand_Finished);
            connectCommand.ExecutionCanceled -= new CommandExecuteDelegate(ConnectCommand_Finished);
            Action<DataSourceDocument, Boolean> cb;
            if (connectCommand.AttachedProperties.TryGetValue(EstablishConnectionCallbackProperty, out cb) && cb != null)
            {
                // The callback gets the document and its IsConnected value as read at this moment,
                // whichever event fired; a missing or null callback is skipped.
                cb(connectCommand.Document, connectCommand.Document.IsConnected);
            }
        }
    }
}
