using System;
using System.Windows.Forms;

using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Online.Tools;
using System.ComponentModel;
using Prism.Runtime.Common.Resources;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Commands
{
	/// <summary>
	/// Base class for environment commands.
	/// </summary>
	public abstract class EnvCommand: ICommand, ICloneable, IDisposable, IRestricted
	{
        /// <summary>
        /// Restriction object
        /// </summary>
        protected LicenseRestriction _restriction;

		#region Fields
		/// <summary>
		/// True while the command is running.
		/// </summary>
		protected bool _running = false;

        /// <summary>
        /// The command parameter
        /// </summary>
        private string _commandParameter = string.Empty;

        /// <summary>
        /// The command description property
        /// </summary>
        private string _commandDescription = string.Empty;

        /// <summary>
        /// Command is enabled.
        /// </summary>
        bool _enabled = true;

        /// <summary>
        /// Command is asynchronous.
        /// </summary>
        bool _asynch = false;

        /// <summary>
        /// Background worker for execution in asynchronous mode.
        /// </summary>
        BackgroundWorker _asynchWorker;

        /// <summary>
        /// Show Hour Glass
        /// </summary>
        private bool showHourGlass;

        /// <summary>
        /// Support user interface (menus, toolbars and so on).
        /// </summary>
        bool _supportUI = false;

        /// <summary>
        /// Name of the command.
        /// </summary>
        string _name;

        /// <summary>
        /// Command ID.
        /// </summary>
        string _cid;

        /// <summary>
        /// Command executed silently.
        /// </summary>
        bool _executedSilently = false;

        /// <summary>
        /// Command already executed.
        /// </summary>
        bool _alreadyExecuted = false;

        /// <summary>
        /// Running environment instance.
        /// </summary>
        protected Environment _env = null;

        /// <summary>
        /// Cursor changed.
        /// </summary>
        bool _cursorModified = false;

        /// <summary>
        /// True if command execution finish is handled from other function than BaseCmd class.
        /// </summary>
        bool _customExecutionFinished = false;

        /// <summary>
        /// Is true if execution has been aborted.
        /// </summary>
        protected bool _executionAborted = false;

        /// <summary>
        /// Is true if some exception has raised during command execution.
        /// </summary>
        protected bool _executionException = false;

        /// <summary>
        /// Is true if command synchronizes with application instance.
        /// </summary>
        private bool _syncWithApplicationInstance;

		#endregion
		#region Events
		/// <summary>
		/// Raised before the command executes.
		/// </summary>
		public event CommandBeforeExecuteDelegate OnBeforeExecute;
		/// <summary>
		/// Raised when the command starts executing.
		/// </summary>
		public event CommandExecuteDelegate OnExecute;
		/// <summary>
		/// Raised when the command execution has finished.
		/// </summary>
		public event CommandExecuteFinishedDelegate OnExecutionFinished;
		/// <summary>
		/// Raised when the command execution has been canceled.
		/// </summary>
		public event CommandExecuteDelegate ExecutionCanceled;

        /// <summary>
        /// Called when execution has been canceled (execution abortion by user or by error).
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnExecutionCanceled(CommandEventArgs e)
        {
            // Set before the event fires, so handlers of ExecutionCanceled already see
            // ExecutionAborted as true.
            _executionAborted = true;

            if (ExecutionCanceled != null)
                ExecutionCanceled(this, e);
            Running = false;
        }
		#endregion

        /// <summary>
        /// Handles before execution stage.
        /// </summary>
        protected virtual void BeforeExecution(ref bool continueExecution)
        {
            // A restricted user stops the command here: no OnBeforeExecute, Running stays false,
            // and Execute then raises ExecutionCanceled.
            if (this.Restriction != null)
            {
                if (this.Restriction.IsRestrictedUser)
                {
                    continueExecution = false;
                    this.Restriction.BrowseToLandingPage();
                    return;
                }
            }

            // Commands started without an explicit source report the environment as their source.
            if (Source == null)
                Source = Env;

            // Subscribers can veto execution by clearing continueExecution; Running is still set
            // to true below even when they do, and OnExecutionCanceled resets it.
            if (this.OnBeforeExecute != null)
                this.OnBeforeExecute(this, ref continueExecution);

            Running = true;
        }

		/// <summary>
		/// Finalize execution (environment instance may be accessed only from this function).
		/// </summary>
		protected virtual void TriggerExecutionFinished()
		{
            // When syncing with the application instance from another thread, the whole method
            // re-enters itself on that instance's thread, so the finish handlers and the cursor
            // reset run there.
            if (this.SyncWithApplicationInstance && ApplicationInstance.Instance.InvokeRequired)
            {
                ApplicationInstance.Instance.Invoke(new NullHandler(this.TriggerExecutionFinished));
            }
            else
            {
                // Marked executed before the finish handlers run, so they already see
                // AlreadyExecuted as true.
                _alreadyExecuted = true;
                ExecutionFinished(new CommandEventArgs(this));
                // Only restores the cursor if this command set it; a wait cursor that was already
                // showing is left to whoever set it.
                if (ShowHourGlass && _cursorModified)
                {
                    Cursor.Current = Cursors.Default;
                }
            }
		}

        /// <summary>
        /// Handles command after execution.
        /// </summary>
        protected virtual void ExecutionFinished(CommandEventArgs e)
        {
            // A window method named "CommandExecutionFinished_" plus the command's class name
            // takes priority; for ShowCommand that is CommandExecutionFinished_ShowCommand(cmd,
            // args). Otherwise the generic HandleCommandAfterExecution is used.
            if (_env.GetEnvironmentWindow() != null)
            {
                System.Reflection.MethodInfo executivefinishedMethod = _env.GetEnvironmentWindow().GetType().GetMethod("CommandExecutionFinished_" + this.GetType().Name);
                if (executivefinishedMethod != null)
                {
                    try
                    {
                        executivefinishedMethod.Invoke(_env.GetEnvironmentWindow(), new object[] { this, e });
                    }
                    catch (Exception ex)
                    {
                        // A failing per-command handler is reported but does not stop the
                        // remaining finish steps.
                        ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, this.GetType().Name));
                    }
                }
                else
                {
                    _env.GetEnvironmentWindow().HandleCommandAfterExecution(this, e);
                }
            }

            if (OnExecutionFinished != null)
                OnExecutionFinished(this, e);

            if (_env != null)
            {
                if (_env as Environment != null)
                {
                    // A closed environment is not notified.
                    if (!((Environment) _env).Closed)
                    {
                        if (((Environment) _env).RDT != null)
                        {
                            ((Environment) _env).RDT.OnCommandExecutionFinished(this, e);
                        }
                    }
                }
            }

            // Cleared last, so every finish handler above still sees the command as running.
            Running = false;

            return;
        }

		/// <summary>
		/// Raises the execute event.
		/// </summary>
        /// <param name="e"></param>
        protected virtual void Executing(CommandEventArgs e)
		{
            if (OnExecute != null)
                OnExecute(this, e);
		}

		#region ICommand Members
		/// <summary>
		/// Executes the command.
		/// </summary>
        public virtual void Execute()
        {
            // Any exception escaping the steps below makes RunSafe return false, which marks the
            // command as failed and cancelled.
            ExceptionHandler handler = new ExceptionHandler("Command." + GetType().Name, true, true);
            if(!handler.RunSafe(delegate
                               {
                                   bool continueExecution = true;
                                   BeforeExecution(ref continueExecution);

                                   if (continueExecution)
                                   {
                                       // Reset on every run so a cursor change from an earlier run
                                       // is never undone twice.
                                       _cursorModified = false;
                                       if (ShowHourGlass)
                                       {
                                           // Compared with the current cursor so that nested
                                           // commands do not restore the default cursor while an
                                           // outer one still waits.
                                           _cursorModified = Cursor.Current != Cursors.WaitCursor;
                                           if (_cursorModified)
                                           {
                                               Cursor.Current = Cursors.WaitCursor;
                                           }
                                       }

                                       Executing(new CommandEventArgs(this));

                                       // A fresh worker per run; RunWorkerCompleted disposes it
                                       // and triggers the finish stage.
                                       if (Asynch)
                                       {
                                           _executionException = false;
                                           _asynchWorker = new BackgroundWorker();
                                           _asynchWorker.WorkerReportsProgress = false;
                                           _asynchWorker.WorkerSupportsCancellation = false;
                                           _asynchWorker.DoWork += _asynchWorker_DoWork;
                                           _asynchWorker.RunWorkerCompleted += _asynchWorker_RunWorkerCompleted;
                                           _asynchWorker.RunWorkerAsync();
                                       }
                                       else
                                       {
                                           ExecutionBody();
                                       }

                                       // Asynchronous commands finish from the worker completion
                                       // handler; with CustomExecutionFinished set, the subclass
                                       // must call TriggerExecutionFinished itself or the finish
                                       // events never fire.
                                       if ((!Asynch) && (!CustomExecutionFinished))
                                       {
                                           TriggerExecutionFinished();
                                       }
                                   }
                                   else
                                   {
                                       OnExecutionCanceled(new CommandEventArgs());
                                   }
                               }))
            {
                _executionException = true;

                OnExecutionCanceled(new CommandEventArgs());
            }
        }

		/// <summary>
		/// Executes the command silently.
		/// </summary>
        public virtual void SilentExecute()
        {
            // The flag is never cleared, so a later normal Execute on this instance still reports
            // ExecutedSilently.
            _executedSilently = true;
            this.Execute();
        }

		/// <summary>
		/// The body of the command.
		/// </summary>
		public virtual void ExecutionBody()
        {}

		/// <summary>
		/// Not supported.
		/// </summary>
		public void Undo()
        {
            throw new InvalidOperationException("Cannot undo an EnvCommand");
        }
		/// <summary>
		/// Not supported.
		/// </summary>
		public void Redo()
        {
            throw new InvalidOperationException("Cannot redo an EnvCommand");
        }

        /// <summary>
        /// Gets the license restriction of the command.
        /// </summary>
        public LicenseRestriction Restriction
        {
            get { return _restriction; }
        }

		#region Properties

        /// <summary>
        /// Source object.
        /// </summary>
        public object Source
        {
            get;
            set;
        }

        /// <summary>
        /// Execution is aborted.
        /// </summary>
        public bool ExecutionAborted
        {
            get { return _executionAborted; }
        }

        /// <summary>
        /// Execution has been aborted due to an error.
        /// </summary>
        public bool ExecutionException
        {
            get { return _executionException; }
        }

        /// <summary>
        /// Command ID.
        /// </summary>
        public string CID
        {
            get { return _cid; }
            set { _cid = value; }
        }

        /// <summary>
        /// Command name.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// True if command is run asynchronously.
        /// </summary>
        public bool Asynch
        {
            get { return _asynch; }
            set { _asynch = value; }
        }

        /// <summary>
        /// True if command support UI.
        /// </summary>
        public virtual bool SupportUI
        {
            get { return _supportUI; }
            set { _supportUI = value; }
        }

        /// <summary>
        /// True if command is enabled for the user to interact with.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; RefreshUI(); }
        }

        /// <summary>
        /// True if command is visible for the user.
        /// </summary>
        public bool Visible
        {
            get { return true; }
            set { /*is ignored*/ }
        }

        /// <summary>
        /// True if command supports undo/redo.
        /// </summary>
        public bool SupportUndo
        {
            get { return false; }
            set { /*is ignored*/ }
        }

		/// <summary>
		/// True if the command has already been executed.
		/// </summary>
		public virtual bool AlreadyExecuted
		{
			get
			{
				return _alreadyExecuted;
			}
		}

        /// <summary>
        /// Command has been executed silently.
        /// </summary>
        public bool ExecutedSilently
        {
            get { return _executedSilently; }
        }

        /// <summary>
        /// True if command changes document contents.
        /// </summary>
        public bool IsChangingDocument
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the command parameter; always null, assignments are ignored.
        /// </summary>
        public string CommandParameter
        {
            get { return null; }
            set { /*ignore*/ }
        }

        /// <summary>
        /// Gets or sets the command description.
        /// </summary>
        public string CommandDescription
        {
            get { return _commandDescription; }
            set { _commandDescription = value; }
        }

        /// <summary>
        /// Gets the environment associated wit this command
        /// </summary>
        public Environment Environment
        {
            get { return _env; }
        }
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the command.
		/// </summary>
		/// <param name="env"></param>
        public EnvCommand(Environment env)
        {
            // The command keeps env for its whole life; ExecutionFinished and RefreshUI
            // dereference it without a check.
            PrismNullArgumentException.VerifyNotNull(env, "env");
            _env = env;
            // Every concrete command needs a CommandSettingsAttribute; without one, att[0] throws
            // IndexOutOfRangeException.
            CommandSettingsAttribute[] att = (CommandSettingsAttribute[])GetType().GetCustomAttributes(typeof(CommandSettingsAttribute), true);
            _name = att[0].Name;
            // The default ID is the full type name, so all instances of one command class share it
            // until CID is set.
            _cid = GetType().ToString();
        }
		#endregion

        #region Private methods

        /// <summary>
        /// Copy delegate references to a clone object.
        /// </summary>
        /// <param name="cmd"></param>
        protected void CloneRegisteredHandlers(EnvCommand cmd)
        {
            // Assignment copies the delegate chains, so the clone shares subscribers with this
            // instance; ExecutionCanceled is not copied.
            cmd.OnBeforeExecute = OnBeforeExecute;
            cmd.OnExecute = OnExecute;
            cmd.OnExecutionFinished = OnExecutionFinished;
        }

        #endregion

        /// <summary>
        /// Notifies the command manager that the command UI must be refreshed.
        /// </summary>
        public virtual void RefreshUI()
        {
            // Commands without UI support never notify the command manager.
            if (!SupportUI)
                return;

            if (_env.CommandManager != null)
                _env.CommandManager.CommandRefreshed(this);
        }

        /// <summary>
        /// Gets or sets a value that indicates if the command has to be invoked
        /// in the context of the Application Instance thread.
        /// </summary>
        public bool SyncWithApplicationInstance
        {
            get { return _syncWithApplicationInstance; }
            set { _syncWithApplicationInstance = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating if the command is running
        /// </summary>
        public bool Running
        {
            get { return _running; }
            set 
            { 
                _running = value;
            }
        }

        /// <summary>
        /// True if command execution finish is handled from other function than BaseCmd class.
        /// </summary>
        public bool CustomExecutionFinished
        {
            get { return _customExecutionFinished; }
            set { _customExecutionFinished = value; }
        }

        /// <summary>
        /// Gets the running environment instance.
        /// </summary>
        public Environment Env
        {
            get { return _env; }
        }

        #region IEnvCommand Members

        /// <summary>
        /// Always returns null.
        /// </summary>
        /// <returns></returns>
        public string GetSerializationData()
        {
            return null;
        }

        /// <summary>
        /// Ignored.
        /// </summary>
        /// <param name="data"></param>
        public void SetSerializationData(string[,] data)
        {
            /*ignored*/
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public bool ContainsSerializationData
        {
            get { return false; }
        }
        #endregion


        #region Cloning

        #region ICloneable Members

        /// <summary>
        /// Creates a new instance of the command for the same environment.
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // Requires a public constructor taking exactly one Environment; only a fresh command
            // is made, with no state or handlers copied.
            return Activator.CreateInstance(GetType(), this._env);
        }

        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the command.
        /// </summary>
        public virtual void Dispose()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating if the command should show the hour glass
        /// </summary>
        public bool ShowHourGlass
        {
            get
            {
                return showHourGlass;
            }
            set
            {
                showHourGlass = value;
            }
        }
        #endregion


        /// <summary>
        /// Runs the command body in the background worker.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _asynchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; failures are only recorded here and turned into a
            // cancellation on completion.
            ExceptionHandler handler = new ExceptionHandler(string.Intern("Command." + GetType().Name), true, true);
            if(!handler.RunSafe(delegate{ExecutionBody();}))
            {
                _executionException = true;
            }
        }

        /// <summary>
        /// Finalizes the asynchronous execution.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _asynchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompleted is raised on the thread that started the worker if that thread
            // has a synchronization context, so UI-bound finish handlers run there.
            if (!_executionException)
            {
                ExceptionHandler handler = new ExceptionHandler(string.Intern("Command." + GetType().Name), true, true);
                if(!handler.RunSafe(delegate{TriggerExecutionFinished();}))
                {
                    _executionException = true;
                    OnExecutionCanceled(new CommandEventArgs());
                }
            }
            else
            {
                OnExecutionCanceled(new CommandEventArgs());
            }

            // Cleared so a later Execute builds a new worker with fresh handlers.
            _asynchWorker.Dispose();
            _asynchWorker = null;
        }
    }
}
