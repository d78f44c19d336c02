/*
 * Base class for host commands that run one fixed sequence of steps and report its outcome to
 * subscribers, the environment and the command manager. The constructor takes a host environment,
 * gets a generated ID with the "CMD" prefix, and reads its name, enabled state and hourglass flag
 * from a CommandSettingsAttribute. Execute wraps the whole run in an ExceptionHandler and calls,
 * in order, BeforeExecution, the optional wait state, Executing, and ExecutionBody, either inline
 * or on a worker thread. It then calls TriggerExecutionFinished, which leads to ExecutionFinished.
 * A refusal or an exception goes instead to HandleCommandException and OnExecutionCanceled, which
 * clear Running and release the wait state. Subclasses override these protected hooks and
 * ExecutionBody, calling the base versions to keep the sequence intact.
 */
#region Namespaces


using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Imaging;
using System.Windows.Input;
using System.Xml.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Runtime.Base.Online.Tools;
using Prism.Runtime.Base.Exceptions;
using System.ComponentModel;
using Prism.Runtime.Base.Tools;


#endregion

namespace Prism.Runtime.AES.Commands
{
    public abstract class Command : ICommand, System.ICloneable
    {
        #region Constants

        /// <summary>
        /// Prefix handed to the key generator, so every command ID produced in the constructor
        /// carries it.
        /// </summary>
        public const string _CommandIdPrefix = "CMD";

        #endregion

        #region Privates

        /// <summary>
        /// When true, Execute runs ExecutionBody on a separate thread and leaves finishing or
        /// cancelling to that thread's callbacks instead of doing it inline.
        /// </summary>
        bool _asynch = false;
        /// <summary>
        /// Disposed and cleared in Dispose whenever it has been set.
        /// </summary>
        BackgroundWorker _asynchWorker = null;
        /// <summary>
        /// Seeded from CommandSettingsAttribute. When true, Execute turns on the environment's
        /// waiting state unless the wait cursor is already showing.
        /// </summary>
        bool _showHourGlass = false;
        protected string _CID;
        protected bool _running = false;
        protected bool _enabled = false;
        protected string _name;
        protected object[] _args;
        protected Prism.Runtime.AES.Host.Environment _env;
        /// <summary>
        /// Set only in TriggerExecutionFinished, just before ExecutionFinished runs. Execute never
        /// resets it, so it stays true after the first successful run.
        /// </summary>
        protected bool _alreadyExecuted = false;
        protected bool _executedSilentrly = false;
        protected bool _supportUI = false;
        /// <summary>
        /// Set by EmulatedExecute and never cleared here, so every later Execute on the same
        /// instance also skips ExecutionBody.
        /// </summary>
        protected bool ignoreExecutionBody = false;
        /// <summary>
        /// True only when this run itself started the waiting state, so finishing or cancelling
        /// releases only a wait this command started and not one set by an outer caller.
        /// </summary>
        bool _cursorModified = false;
        /// <summary>
        /// When true, a synchronous Execute does not call TriggerExecutionFinished, and the
        /// subclass must call it itself.
        /// </summary>
        bool _customExecutionFinished = false;
        protected string _commandParameter = string.Empty;
        protected string _commandDescription = string.Empty;
        /// <summary>
        /// Execute resets this flag and the next one at the start of every run. Either one being
        /// true makes TriggerExecutionFinished return without finishing.
        /// </summary>
        protected bool _executionAborted = false;
        protected bool _executionException = false;
        /// <summary>
        /// Consulted by BeforeExecution, where null means no license check. There is no setter, so
        /// only derived classes can assign it.
        /// </summary>
        protected Prism.Runtime.Base.Online.Tools.LicenseRestriction _restriction = null;
        bool _syncWithApplicationInstance = false;

        #endregion

        #region Events

        public event CommandBeforeExecuteDelegate OnBeforeExecute;
        public event CommandExecuteDelegate OnExecute;
        public event CommandExecuteFinishedDelegate OnExecutionFinished;
        public event CommandExecuteDelegate ExecutionCanceled;

        #endregion

        #region Constructors

        /// <summary>
        /// Throws on a null environment. Values from the first CommandSettingsAttribute found
        /// override the field defaults. With no attribute the name stays null and the command
        /// starts disabled.
        /// </summary>
        public Command(Prism.Runtime.AES.Host.Environment env)
        {
            if (env == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("env");

            _env = env;
            _CID = Prism.Runtime.AES.Tools.KeyGen.Instance.GenerateNewGuid(_CommandIdPrefix);

            // Passing true to GetCustomAttributes lets an attribute declared on a base command
            // class apply to derived commands.
            CommandSettingsAttribute[] attrs = (CommandSettingsAttribute[])GetType().GetCustomAttributes(typeof(CommandSettingsAttribute), true);
            if (attrs.Length > 0)
            {
                _name = attrs[0].Name;
                _enabled = attrs[0].Enabled;
                _showHourGlass = attrs[0].ShowHourGlass;
            }
        }

        public Command(Prism.Runtime.AES.Host.Environment env, object[] args)
            : this(env)
        {
            // Stored as given for derived commands and dropped in Dispose.
            _args = args;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// A restricted user stops the run and is sent to the landing page before Running is set.
        /// Otherwise Running becomes true and OnBeforeExecute subscribers can turn
        /// continueExecution off. Overrides call this first and then check continueExecution.
        /// </summary>
        protected virtual void BeforeExecution(ref bool continueExecution)
        {
            if (Restriction != null)
            {
                if (Restriction.IsRestrictedUser == true)
                {
                    continueExecution = false;
                    Restriction.BrowseToLandingPage();
                    return;
                }
            }

            Running = true;

            if (OnBeforeExecute != null)
                OnBeforeExecute(this, ref continueExecution);
        }

        /// <summary>
        /// If the environment is missing or closed, only Running is cleared and nobody is notified.
        /// Otherwise the order is: environment RDT, OnExecutionFinished subscribers, command
        /// manager refresh when SupportUI, clearing Running, and releasing the wait state.
        /// </summary>
        protected virtual void ExecutionFinished(CommandEventArgs e)
        {
            if (_env == null || _env.Closed == true)
            {
                Running = false;
                return;
            }

            if (_env != null)
                _env.RDT.OnCommandExecutionFinished(this, e);

            if (this.OnExecutionFinished != null)
                this.OnExecutionFinished(this, e);

            if (SupportUI == true)
                RefreshUI();

            Running = false;

            // Releases the waiting state only if this run set it, and clears the marker so it is
            // not released twice.
            if (_showHourGlass == true && _cursorModified == true)
            {
                if (_env != null && _env.Closed == false)
                {
                    _env.WaitingHandler.ReleaseWaiting();
                    _cursorModified = false;
                }
            }
        }

        /// <summary>
        /// Marks the run aborted, which also blocks any later TriggerExecutionFinished. It then
        /// notifies ExecutionCanceled subscribers, restores the default cursor, clears Running and
        /// releases the waiting state if this run started it.
        /// </summary>
        protected virtual void OnExecutionCanceled(CommandEventArgs e)
        {
            _executionAborted = true;

            if (ExecutionCanceled != null)
                this.ExecutionCanceled(this, e);

            if (_showHourGlass == true && _cursorModified == true)
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

            Running = false;

            if (_showHourGlass == true && _cursorModified == true)
            {
                if (_env != null && _env.Closed == false)
                {
                    _env.WaitingHandler.ReleaseWaiting();
                    _cursorModified = false;
                }
            }
        }

        /// <summary>
        /// Raises OnExecute immediately before ExecutionBody. It also runs in emulated mode, where
        /// the body is skipped.
        /// </summary>
        protected virtual void Executing(CommandEventArgs e)
        {
            if (OnExecute != null)
                OnExecute(this, e);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Object which executes the command
        /// </summary>
        public object Source { get; set; }

        /// <summary>
        /// Identifies whether to run the commad in the context of application thread
        /// </summary>
        public bool SyncWithApplicationInstance
        {
            get { return _syncWithApplicationInstance; }
            set { _syncWithApplicationInstance = value; }
        }

        public Prism.Runtime.Base.Online.Tools.LicenseRestriction Restriction
        {
            get { return _restriction; }
        }

        /// <summary>
        /// Virtual so a derived command can pass the running state on to related commands whenever
        /// it changes.
        /// </summary>
        public virtual bool Running
        {
            get { return _running; }

            set { _running = value; }
        }

        public bool ExecutionAborted
        {
            get { return _executionAborted; }
        }

        public bool ExecutionException
        {
            get { return _executionException; }
        }

        /// <summary>
        /// Denotes whether the normal finishing process of the command
        /// is followed or the developer himself does that in the inherited classes
        /// </summary>
        public bool CustomExecutionFinished
        {
            get { return _customExecutionFinished; }
            set { _customExecutionFinished = value; }
        }

        public bool Asynch
        {
            get { return _asynch; }
            set { _asynch = value; }
        }

        public bool ShowHourGlass
        {
            get { return _showHourGlass; }
            set { _showHourGlass = value; }
        }

        /// <summary>
        /// Parameter string of the command
        /// </summary>
        public virtual string CommandParameter 
        {
            get { return _commandParameter; }
            set { _commandParameter = value; }
        }

        public string CommandDescription
        {
            get { return _commandDescription; }
            set { _commandDescription = value; }
        }

        /// <summary>
        /// Denotes whether the command refreshes its UI through the command manager
        /// </summary>
        public bool SupportUI
        {
            get { return _supportUI; }
            set { _supportUI = value; }
        }

        public virtual bool AlreadyExecuted
        {
            get { return _alreadyExecuted; }
        }

        public bool ExecutedSilently
        {
            get { return _executedSilentrly; }
        }

        /// <summary>
        /// Command ID generated during construction time and uniquelly identifies the instance
        /// of the command in the host
        /// </summary>
        public string CID
        {
            get { return _CID; }
            set { _CID = value; }
        }

        /// <summary>
        /// Only a real change is stored and, with SupportUI, reported to the command manager.
        /// Assigning the current value triggers no refresh.
        /// </summary>
        public virtual bool Enabled
        {
            get { return _enabled; }

            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;

                if (SupportUI == true)
                    RefreshUI();
            }
        }

        /// <summary>
        /// Gets command unique identifier in the host
        /// </summary>
        public string Name
        {
            get { return _name; }

            set { _name = value; }
        }

        #endregion

        /// <summary>
        /// Runs the actual logic of the command
        /// </summary>
        public virtual void ExecutionBody()
        {
        }

        public Prism.Runtime.AES.Host.Environment Environment
        {
            get { return _env; }
        }

        /// <summary>
        /// Hook for derived commands to supply extra text describing a failure; the base returns an
        /// empty string.
        /// </summary>
        protected virtual string GetAdditionalCrashInfo()
        {
            return string.Empty;
        }

        /// <summary>
        /// The base only records that the run failed. Execute calls this with the captured
        /// exception just before OnExecutionCanceled, and overrides add recovery after calling it.
        /// </summary>
        protected virtual void HandleCommandException(PrismExceptionWrap exwrap, Exception e)
        {
            _executionException = true;
        }

        /// <summary>
        /// Does nothing after an exception or an abort, or when the environment is missing or
        /// closed. With SyncWithApplicationInstance set and the caller off the application thread,
        /// it calls itself again on that thread. ExecutionFinished and its UI notifications then
        /// run there.
        /// </summary>
        protected virtual void TriggerExecutionFinished()
        {
            if (_executionException == true)
                return;

            if (this._executionAborted == true)
                return;

            if (_env == null || _env.Closed == true)
                return;

            if (_syncWithApplicationInstance)
            {
                if (ApplicationInstance.Instance.InvokeRequired)
                    ApplicationInstance.Instance.Invoke(new NullHandler(TriggerExecutionFinished));
                else
                {
                    _alreadyExecuted = true;

                    ExecutionFinished(new CommandEventArgs(this));
                }
                return;
            }

            _alreadyExecuted = true;

            ExecutionFinished(new CommandEventArgs(this));
        }


        /// <summary>
        /// Run the command as it was executed. Use this method while ensuring topology of existing document
        /// </summary>
        public virtual void EmulatedExecute()
        {
            ignoreExecutionBody = true;
            Execute();
        }

        /// <summary>
        /// Runs the command 
        /// </summary>
        public virtual void Execute()
        {
            // Clears the flags left by an earlier failed or aborted run, which would otherwise
            // block TriggerExecutionFinished for this run.
            _executionException = false;
            _executionAborted = false;

            // RunSafe returns false when the delegate failed. The handler then holds the failure
            // in LastException and LastExceptionWrap, which the branch at the end passes on.
            ExceptionHandler runSafeHandlerBody = new ExceptionHandler("Command." + this.GetType().Name, true, false);

            if (runSafeHandlerBody.RunSafe(delegate()
            {
                bool continueExecution = true;

                BeforeExecution(ref continueExecution);

                if (continueExecution == true)
                {
                    _cursorModified = false;
                    if (_showHourGlass == true)
                    {
                        // The waiting state is taken only when the wait cursor isn't already
                        // current. For example, a command started while another command shows the
                        // wait cursor leaves _cursorModified false and never releases that wait.
                        _cursorModified = System.Windows.Forms.Cursor.Current != System.Windows.Forms.Cursors.WaitCursor;

                        if (_cursorModified == true)
                            _env.WaitingHandler.SetWaiting(true, true, true);
                    }

                    Executing(new CommandEventArgs(this));

                    if (ignoreExecutionBody == false)
                    {
                        // With Asynch, this call returns right after starting the thread, and
                        // finishing happens later in the callbacks below.
                        if (Asynch == true)
                        {
                            // The thread name is built from the command's Name. The second
                            // delegate is the completion callback and the third receives an
                            // exception thrown by the body.
                            Prism.Runtime.Base.Tools.ThreadTools.Run(
                                "Command." + this.Name + ".Async",
                                delegate()
                                {
                                    this.ExecutionBody();
                                },
                                delegate()
                                {
                                    // The body may set the aborted or exception flag to fail. The
                                    // cancel path then runs, and the TriggerExecutionFinished call
                                    // that follows returns at once because of those flags.
                                    if (this._executionAborted == true || this._executionException == true)
                                        this.OnExecutionCanceled(new CommandEventArgs());

                                    // Finishing is wrapped separately because this callback runs
                                    // outside the outer RunSafe, so a failure in ExecutionFinished
                                    // would otherwise not reach HandleCommandException.
                                    ExceptionHandler safeExecution = new ExceptionHandler("Command." + this.GetType().Name, true, false);
                                    if (safeExecution.RunSafe(delegate()
                                        {
                                            this.TriggerExecutionFinished();
                                        }) == false)
                                    {
                                        _executionException = true;
                                        HandleCommandException(safeExecution.LastExceptionWrap, safeExecution.LastException);
                                        this.OnExecutionCanceled(new CommandEventArgs());
                                    }

                                },
                                (ex) =>
                                {
                                    // Same failure handling as the synchronous path: flag,
                                    // HandleCommandException, then cancel.
                                    _executionException = true;
                                    HandleCommandException(new PrismExceptionWrap(ex, true, "Command." + Name), ex);
                                    this.OnExecutionCanceled(new CommandEventArgs());
                                }
                                );
                        }
                        else
                            ExecutionBody();
                    }

                    // Finishing here applies only to the synchronous path. Asynchronous runs
                    // finish in their callback, and CustomExecutionFinished leaves it to the
                    // subclass.
                    if ((Asynch == false) && (CustomExecutionFinished == false))
                        TriggerExecutionFinished();
                }
                else
                    OnExecutionCanceled(new CommandEventArgs());
            }
                ) == false
            )
            {
                // Covers any exception from BeforeExecution, Executing, a synchronous body or
                // synchronous finishing.
                _executionException = true;
                HandleCommandException(runSafeHandlerBody.LastExceptionWrap, runSafeHandlerBody.LastException);
                OnExecutionCanceled(new CommandEventArgs());
            }
        }
        
        
        /// <summary>
        /// Undo the command operation and return the source object as it was before execution
        /// </summary>
        public virtual void Undo()
        {
        }

        /// <summary>
        /// Redo the command and restores the source object as it was executed the first time
        /// </summary>
        public virtual void Redo()
        {
        }

        /// <summary>
        /// Runs the command and marks it as executed silently
        /// </summary>
        public virtual void SilentExecute()
        {
            // The flag is never cleared, so ExecutedSilently stays true for any later run of this
            // instance.
            _executedSilentrly = true;
            Execute();
        }

        public override string ToString()
        {
            // For example, a command named "Save" yields "Save Command"; a null name yields "
            // Command".
            return Name + " Command";
        }

        /// <summary>
        /// Drops the arguments and the environment, so afterwards ExecutionFinished only clears
        /// Running.
        /// </summary>
        public virtual void Dispose()
        {
            _args = null;
            _env = null;

            if (_asynchWorker != null)
            {
                _asynchWorker.Dispose();
                _asynchWorker = null;
            }
        }

        /// <summary>
        /// Creates a deep cloned object that is exact copy of current object
        /// </summary>
        /// <returns>Cloned object</returns>
        public abstract object Clone();

        /// <summary>
        /// Notifies the command manager that this command has to be refreshed
        /// </summary>
        public void RefreshUI()
        {
            // Needs the environment set; a missing command manager is skipped.
            if (_env.CommandManager != null)
                _env.CommandManager.CommandRefreshed(this);
        }
    }
}
