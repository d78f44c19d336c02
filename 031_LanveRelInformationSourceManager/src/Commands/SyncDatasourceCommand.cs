/*
 * Runs data source synchronization as an asynchronous application command and is the base for the
 * append and delete commands. BeforeExecution decides whether to run at all, using the document's
 * per-command Running flag, the Local flag, forced or custom syncs, the connection state and the
 * schedule. ExecutionBody loads the option and scope from the document's SynchronizationInfo,
 * ensures a connection and runs Sync_Body, which retries after connection errors or an unfinished
 * synchronize. Row errors reported by Synchronize come back through DatasourceErrorNotification,
 * which asks the user through a modal dialog. ExecutionFinished or OnExecutionCanceled call
 * Sync_End, which saves and removes the progress hint; after success the command reconnects and
 * runs the refresh command. Documents flagged IsDSV1 take an older embedded-data-source path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanveRel.Visualization.Canvas.Hints;
using LanveRel.RepositoryServices;
using LanveRel.Repository.Interfaces;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using LanveRel.InformationSourceManager.Controls;
using System.Windows.Forms;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.Visualization;
using System.Collections;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.InformationSourceManager.Commands
{
	[CommandSettings(Key)]
	public class SyncDatasourceCommand : ApplicationCommand
	{
		public const string Key = "DSD.Sync";

		#region members

		bool _canceledByUser;
		CancelableEventHandler _beforeSynchErrorsCancelCallback;
		ProgressHint _hint;
		bool _hideHint;
		bool _forceSync;
		bool _silentConnect;

		#endregion

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="document"></param>
		public SyncDatasourceCommand(ApplicationDocument document)
			: base(document)
		{
			SaveExecutingEnvironment = true;
			Asynch = true;
			SupportUndo = false;
			ShowHourGlass = false;
			// Together these settings make the command run asynchronously, without undo or an
			// hourglass cursor.
			_notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
		}

		#region StatusHost

		/// <summary>
		/// Override in inheritent to customize hint text.
		/// </summary>
		protected virtual string DefaultStatusPrefixText
		{
			get
			{
				return "Synchronizing " + Document.Title;
			}
		}

		void InitStatusHost()
		{
			// The hint is created only when an environment exists and CheckThreadAccess returns
			// false.
			if (_env == null || this.Document.CheckThreadAccess())
				return;

			_hint = new ProgressHint();
			_hint.FitToHost = true;
			_hint.ShowProgress = false;
			_hint.AllowCancelation = false;

			// _hideHint is set only when this command installs the waiting state itself. When a
			// handler was already installed, EndStatusHost leaves the hint in place.
			if (!_env.WaitingHandler.Installed)
			{
				_hideHint = true;
				_env.WaitingHandler.SetWaiting(true, true, true);
			}

			UpdateStatusHost(null);

			var showCommand = _env.CreateCommand("Env_Show") as ShowCommand;
			showCommand.Execute(_hint);
		}

		void UpdateStatusHost(string newStatus)
		{
			if (_env == null || _hint == null)
				return;

			// For a document titled "Sales", a null status shows "Synchronizing Sales", and
			// "Validating" shows "Synchronizing Sales: Validating".
			if (string.IsNullOrEmpty(newStatus))
				newStatus = DefaultStatusPrefixText;
			else
				newStatus = DefaultStatusPrefixText + ": " + newStatus;

			_hint.Text = newStatus;
		}

		void EndStatusHost()
		{
			// After the hint is disposed it is set to null, so later UpdateStatusHost and
			// EndStatusHost calls return early.
			if (_env == null || _hint == null || !_hideHint)
				return;

			_hint.Text = "done";
			_env.WaitingHandler.ReleaseWaiting();

			var hideCommand = _env.CreateCommand("Env_Hide") as HideCommand;
			hideCommand.Execute(_hint);
			_hint.Dispose();
			_hint = null;
		}

		#endregion

		#region Public members and properties

		/// <summary>
		/// Allows setting a callback that will be raised after errors are found during synchronization.
		/// </summary>
		public CancelableEventHandler BeforeSynchErrorsCancelCallback
		{
			get { return _beforeSynchErrorsCancelCallback; }
			set { _beforeSynchErrorsCancelCallback = value; }
		}

		public string SyncDescription
		{
			get { return _syncDesc; }
			set { _syncDesc = value; }
		}

		public bool Canceled
		{
			// Also true when the command never executed, so a run stopped by BeforeExecution reads
			// as canceled.
			get { return this._canceledByUser == true || AlreadyExecuted == false; }
		}

		public DataSourceDocument Document
		{
			get
			{
				// The cast yields null when the command was built for another document type.
				return base.Document as DataSourceDocument;
			}
		}

		public bool SilentConnect
		{
			get { return _silentConnect; }
			set { _silentConnect = value; }
		}

		public bool ForceSync
		{
			get { return _forceSync; }
			set { _forceSync = value; }
		}

		#endregion

		#region Members for AddTables and DeleteRows, should be better encapsulated.

		protected bool _saveIsm;
		protected SynchronizationOption _syncoption;
		protected SlicerCollection _syncscope;
		IDatabase _database;
		ITableSchema _tschema;
		string _syncDesc;

		/// <summary>
		/// allows inheritors to set custom data
		/// </summary>
		protected void Sync_SetCustomData(IDatabase database, ITableSchema tschema, SynchronizationOption syncoption, SlicerCollection syncscope)
		{
			// GenerateSyncInfo reads these fields. The base ExecutionBody overwrites the option
			// and scope from SynchronizationInfo, so they only survive in inheritors that replace
			// ExecutionBody.
			_database = database;
			_tschema = tschema;
			_syncoption = syncoption;
			_syncscope = syncscope;
		}

		/// <summary>
		/// Runs the synchronization cycle
		/// </summary>
		protected void Sync_Body()
		{
			// infinite loop to allow re-synch after connection errors.
			while (true)
			{
				// initialize status host
				InitStatusHost();
				// The loop repeats when Synchronize returns false without a user cancel, or when
				// Sync_HandleException asks for a retry. Every other outcome reaches the break.
				try
				{
					// Taking time snapshot                        
					DateTime now = DateTime.Now;

					// Update Last Try data to the Sync-Info
					this.Document.SynchronizationInfo.LastSyncedTry = now.Ticks;

					// Set before Synchronize so Sync_End saves the data source even when
					// synchronization fails.
					this._saveIsm = true;
					// Both fields receive the UTC ticks of the snapshot, while LastSyncedTry above
					// holds the local ticks of the same moment.
					if (this.Document.DataSource.Synchronize(GenerateSyncInfo(now)))
						this.Document.LastModified = this.Document.SynchronizationInfo.LastSynced = now.ToUniversalTime().Ticks;
					else
					{
						// _canceledByUser is set by DatasourceErrorNotification when the user
						// picks Cancel, which ends the loop instead of retrying.
						if (_canceledByUser == false)
							continue;
					}
				}
				catch (Exception exc)
				{
					// The hint is ended before error handling, which may show connection dialogs.
					EndStatusHost();
					if (Sync_HandleException(exc))
						continue;
				}
				break;
			}
		}

		/// <returns>true if it should retry</returns>
		protected bool Sync_HandleException(Exception ex)
		{

			// Has no effect when EndStatusHost has just disposed the hint.
			UpdateStatusHost("Error Synchronizing..");

			// Only BugException is reported. For a DatabaseException with an inner exception the
			// inner one is reported, and IO exceptions are not reported.
			if (ex is BugException)
			{
				Exception exToReport = ex;
				if (ex is DatabaseException && ex.InnerException != null)
					exToReport = ex.InnerException;
				if (!(exToReport is IOException))
					Prism.Runtime.Base.Online.ErrorReporting.ReportException(new PrismExceptionWrap(exToReport, true, "Command.SyncDatasourceCommand")
					{
						AdditionalInfo = "Provider: " + (this.Document as DataSourceDocument).Parent.Provider
					});
			}

			(this.Document as DataSourceDocument).Commands[Name].Running = false;
			// let's give it another chance to connect
			if (DB.HandleConnectionException(Document.Parent, Document, _env, ex, true))
			{
				(this.Document as DataSourceDocument).Commands[Name].Running = true;
				// The Running flag is cleared while the connection handler runs and restored only
				// when it asks for another attempt.
				return true;
			}
			// On giving up, syncing switches to manual mode. The abort and exception flags make
			// ExecutionFinished treat the run as failed, so it neither disconnects nor reconnects.
			this.Document.SynchronizationInfo.SyncMode = SyncInfo.SynchronizationMode.Manual;
			this._canceledByUser = true;
			this._executionException = true;
			this._executionAborted = true;
			return false;
		}

		/// <summary>
		/// Override to do things after a sync routine, NOTE should be called by inheritors
		/// </summary>
		/// <param name="successfullyEnded"></param>
		protected virtual void Sync_End(Boolean successfullyEnded)
		{
			if (successfullyEnded)
			{
				// Local is set only after a successful run. The save below depends on _saveIsm
				// alone, so it also happens after failures.
				this.Document.DataSource.Local = true;
			}

			if (_saveIsm)
				LocalManagerService.SaveDatasource(this.Document);

			// make sure hint is removed
			EndStatusHost();
		}

		protected void Sync_Init()
		{
		}

		protected void Sync_MakeSureConnectionEstablished()
		{
			// First, let's ensure we are connected to the BI Engine
			if (this.Document.IsConnected)
				return;

			// Runs with Asynch off so the connection attempt completes before Sync_Body starts.
			var connectCommand = this.Document.CreateCommand("DSD.Connect") as ConnectDataSourceCommand;
			connectCommand.AutoSynchEmbedded = false;
			connectCommand.Asynch = false;

			if (SilentConnect)
				connectCommand.SilentExecute();
			else
				connectCommand.Execute();
		}

		#endregion

		#region Message trapping

		void DatasourceErrorNotification(List<ErroneousRowItem> erroneousItems)
		{
			// Keeps the first message per column. Three errors in column 2 and one in column 5
			// produce two reports, while the dialog lists all four rows.
			Dictionary<int, string> dict = new Dictionary<int, string>();
			var errors = new List<SyncError>();
			for (int i = 0; i < erroneousItems.Count; i++)
			{
				var item = erroneousItems[i];
				errors.Add(new SyncError(this.Document.DataSource, item.Row, item.Message));
				if (!dict.ContainsKey(item.Column))
					dict[item.Column] = item.Message;
			}

			foreach (var pair in dict)
				ErrorReporting.ReportException(
					new PrismExceptionWrap(
						"Sync.Error", this.GetType().Name,
						"DatasourceErrorNotification",
						pair.Value, string.Empty, ProvidersService.GetProviderFriendlyNameDetailed(this.Document as DataSourceDocument)));


			// The hint is ended before the modal dialog. The status update that follows only shows
			// when the hint was not disposed.
			EndStatusHost();

			UpdateStatusHost((this.Document as DataSourceDocument).Title + ": Errors found..");
			var result = ApplicationInstance.Instance.ActiveEnvironment.FrameManager.ShowFloatingModal(typeof(SynchResultView), new SynchResultArgs(errors, _beforeSynchErrorsCancelCallback));

			// Yes skips the failed rows. Retry marks them Cancel without a user cancel, so
			// Sync_Body loops if Synchronize returns false. Cancel does the same but also sets the
			// user-cancel flags, which ends the loop. Any other result leaves the behaviours as
			// they were.
			if (result.DialogResult == System.Windows.Forms.DialogResult.Yes)
			{
				for (int i = 0; i < erroneousItems.Count; i++)
					erroneousItems[i].Behaviour = InsertionErrorBehaviour.Skip;
			}
			else if (result.DialogResult == System.Windows.Forms.DialogResult.Retry)
			{
				for (int i = 0; i < erroneousItems.Count; i++)
					erroneousItems[i].Behaviour = InsertionErrorBehaviour.Cancel;
			}
			else if (result.DialogResult == System.Windows.Forms.DialogResult.Cancel)
			{
				for (int i = 0; i < erroneousItems.Count; i++)
					erroneousItems[i].Behaviour = InsertionErrorBehaviour.Cancel;
				UpdateStatusHost("Canceling..");
				this._canceledByUser = true;
				this._executionAborted = true;
			}
		}

		private void DatasourceNotification(DatabaseNotification notification)
		{
			UpdateStatusHost((notification.Message));
		}

		internal static bool SyncDatasourceOnAddition(Prism.Runtime.AES.Host.Environment env, ICommand executingCommand, 
			DataSourceDocument dsdoc,
			bool setToLocal, CancelableEventHandler handler_beforeCancelSync, 
			CommandExecuteFinishedDelegate handler_exeFinished,
			CommandExecuteDelegate handler_exeCanceled)
		{
			// Set Datasource local property to True
			if (setToLocal)
				dsdoc.DataSource.Local = true;

			// Sync
			SyncDatasourceCommand command = dsdoc.CreateCommand(Key) as SyncDatasourceCommand;

			// Handlers are attached before Execute, so they are in place for the whole run.
			// ForceSync bypasses the schedule and connection checks. The method returns true
			// whatever the outcome.
			command.BeforeSynchErrorsCancelCallback = handler_beforeCancelSync;
			// make sure we sync anyway
			command.ForceSync = true;
			command.OnExecutionFinished += new CommandExecuteFinishedDelegate(handler_exeFinished);
			command.ExecutionCanceled += new CommandExecuteDelegate(handler_exeCanceled);
			command.Execute();

			return true;
		}

		#endregion

		SynchronizationInfo GenerateSyncInfo(DateTime syncStartTime)
		{
			// ErrorsCallback routes row errors back to DatasourceErrorNotification during
			// Synchronize.
			return new SynchronizationInfo()
			{
				Option = _syncoption,
				SourceDatabase = _database,
				SourceTableSchema = _tschema,
				SyncFilters = _syncscope,
				SynchronizationDescription = _syncDesc,
				SynchronizationTime = syncStartTime,
				ErrorsCallback = new InsertTableCallback(DatasourceErrorNotification)
			};
		}

		protected override void ExecutionFinished(CommandEventArgs e)
		{
			(this.Document as DataSourceDocument).Commands[Name].Running = false;
			// Success requires that the run was neither aborted nor failed with an exception.
			bool success = this.ExecutionAborted == false && this.ExecutionException == false;
			if (success)
			{
				// The data source and its parent's connection are closed before Sync_End saves,
				// and a fresh connection is opened below.
				this.Document.DataSource.Disconnect();
				this.Document.Parent.UalConnection.Close();
			}
			Sync_End(success);

			// Create a new UAL Connection
			if (this.ExecutionException == false && this.ExecutionAborted == false)
			{
				var cmd = this.Document.CreateCommand("DSD.Connect") as ConnectDataSourceCommand;
				cmd.Asynch = false;
				cmd.DisableHint = true;
				cmd.AutoSynchEmbedded = false;

				if (SilentConnect)
					cmd.SilentExecute();
				else
					cmd.Execute();
			}

			// The refresh command runs after every finish, whether or not the sync succeeded.
			if (SilentConnect)
				this.Document.CreateCommand("DSD.Refreshed").SilentExecute();
			else
				this.Document.CreateCommand("DSD.Refreshed").Execute();

			base.ExecutionFinished(e);
		}

		/// <summary>
		/// Hook for user that canceled the synch.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnExecutionCanceled(CommandEventArgs e)
		{
			// Passing false leaves the Local flag alone, but the data source is still saved when
			// _saveIsm was set.
			Sync_End(false);
			(this.Document as DataSourceDocument).Commands[Name].Running = false;
			base.OnExecutionCanceled(e);
		}

		protected override void BeforeExecution(ref bool continueExecution)
		{
			// A run already marked Running on this document stops the new one before any other
			// check.
			if ((this.Document as DataSourceDocument).Commands[Name].Running)
			{
				continueExecution = false;
				return;
			}
			base.BeforeExecution(ref continueExecution);

			if (this.Document.IsDSV1)
			{
				OLD_EMBEDDED_BEFOREEXECUTION(ref continueExecution);
				return;
			}

			(this.Document as DataSourceDocument).Commands[Name].Running = true;
			if ((this.Document as DataSourceDocument).DataSource.Local == false)
			{
				continueExecution = false;
				return;
			}

			// A custom database, as in an append, or a forced sync skips the remaining checks.
			// Otherwise the run needs a connection, a due schedule and an unsynchronized source,
			// so an unforced sync on a disconnected source is skipped.
			if (_database != null)
				return;

			if (_forceSync)
				return;

			if (this.Document.DataSource.IsConnected == false)
			{
				continueExecution = false;
				return;
			}
			// Check if it is time to Sync
			if (this.Document.SynchronizationInfo.ShouldSynchronize() == false)
			{
				continueExecution = false;
				return;
			}

			if (this.Document.DataSource.IsSynchronized)
			{
				continueExecution = false;
				return;
			}
		}

		public override void ExecutionBody()
		{
			Sync_Init();

			if (this.Document.IsDSV1)
			{
				OLD_EMBEDDED_EXECUTIONBODY();
				return;
			}

			#region user interface
			// Loaded on every run, replacing any values set through Sync_SetCustomData.
			_syncoption = Document.SynchronizationInfo.SyncOption;
			_syncscope = Document.SynchronizationInfo.Scope.ToSlicerCollection();

			Sync_MakeSureConnectionEstablished();

			Sync_Body();
			#endregion

			return;
		}

		public override object Clone()
		{
			return new SyncDatasourceCommand(this.Document);
		}

		protected void OLD_EMBEDDED_BEFOREEXECUTION(ref bool continueExecution)
		{
			base.BeforeExecution(ref continueExecution);

			// Null here means the document is not a DataSourceDocument.
			if (this.Document == null)
			{
				continueExecution = false;
				return;
			}

			var embedded = this.Document.DataSource as EmbeddedDataSource;
			if (embedded == null)
			{
				continueExecution = false;
				return;
			}

			// On this path, data sources from file providers are never synchronized.
			if (ProvidersService.IsFileProvider(this.Document.Parent))
			{
				continueExecution = false;
				return;
			}

			if (_forceSync)
				return;

			if (this.Document.SynchronizationInfo.ShouldSynchronize() == false)
			{
				continueExecution = false;
				return;
			}

			// Skips a source that is already synchronized or whose source data is unavailable.
			if (embedded.SourceDataStatus == SourceDataStatus.Synchronized || embedded.SourceDataStatus == SourceDataStatus.NotAvailable)
				continueExecution = false;
		}

		void OLD_EMBEDDED_EXECUTIONBODY()
		{
			var embedded = this.Document.DataSource as EmbeddedDataSource;

			while (true)
			{
				try
				{
					UpdateStatusHost(this.Document.Title + ": Validating data..");
					bool proceed = true;
					// Errors are tested first with DeleteAndAdd. Retry repeats this test, Yes
					// proceeds despite the errors, and Cancel sets the cancel flags and leaves the
					// loop without synchronizing.
					IList<SyncError> errors = embedded.TestSynchronization(SynchronizationOption.DeleteAndAdd, null, null, null, null, null);
					if (errors.Count > 0)
					{
						UpdateStatusHost(this.Document.Title + ": Errors found..");
						proceed = false;
						var result = ApplicationInstance.Instance.ActiveEnvironment.FrameManager.ShowFloatingModal(typeof(SynchResultView), new SynchResultArgs(errors, _beforeSynchErrorsCancelCallback));
						if (result.DialogResult == System.Windows.Forms.DialogResult.Yes)
							proceed = true;
						else if (result.DialogResult == System.Windows.Forms.DialogResult.Retry)
							continue;
						else if (result.DialogResult == System.Windows.Forms.DialogResult.Cancel)
						{
							UpdateStatusHost("Canceling..");
							this._canceledByUser = true;
							this._executionAborted = true;
						}
					}

					if (proceed)
					{
						UpdateStatusHost(this.Document.Title + ": Synchronizing..");
						embedded.Synchronize(SynchronizationOption.DeleteAndAdd, null, null, null, null, null);
						this.Document.SynchronizationInfo.LastSynced = DateTime.Now.ToUniversalTime().Ticks;
						LocalManagerService.SaveDatasource(this.Document);
					}
				}
				catch (Exception exc)
				{
					if (exc is BugException)
					{
						Exception exToReport = exc;
						if (exc is DatabaseException && exc.InnerException != null)
							exToReport = exc.InnerException;
						// On this path only FileNotFoundException is excluded from reporting.
						if (!(exToReport is FileNotFoundException))
							ErrorReporting.ReportException(new PrismExceptionWrap(exToReport, true, "Command.SyncDatasourceCommandOLD")
							{
								AdditionalInfo = "Provider: " + this.Document.Parent.Provider
							});
					}

					this.Document.Commands[Name].Running = false;
					if (DB.HandleConnectionException(Document.Parent, Document, _env, exc, true))
					{
						this.Document.Commands[Name].Running = true;
						continue;
					}
					this.Document.SynchronizationInfo.SyncMode = SyncInfo.SynchronizationMode.Manual;
					this._canceledByUser = true;
					this._executionException = true;
					this._executionAborted = true;
				}
				break;
			}

			// Saves the data source once more after the loop, whether the run succeeded, was
			// canceled or failed.
			LocalManagerService.SaveDatasource(this.Document);
		}
	}
}
