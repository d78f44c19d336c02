// BEGIN using declarations
using System;
using System.ComponentModel;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using System.Windows.Forms;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base;
using Prism.Runtime.AES.Properties;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Base.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online.Tools;
using Prism.Runtime.AES.Commands;
using Environment = Prism.Runtime.AES.Host.Environment;
// END using declarations

namespace Prism.Runtime.AES.Commands
{
  /// <summary>
  /// Represent system wide operation (like about and help).
  /// </summary>
  public abstract class ApplicationCommand : ICommand, ICloneable, IDisposable, IRestricted
  {
    /// <summary>
    /// Creates a new instance of the command and associates it with a document.
    /// </summary>
    /// <param name="doc">The associated document - Element needs to be directed to.</param>
    public ApplicationCommand(ApplicationDocument doc)
      : this()
    {
      _doc = doc;
    }

    /// <summary>
    /// Creates a new instance of the command and initializes it from its command settings.
    /// </summary>
    public ApplicationCommand()
    {
      // Every concrete subclass must carry CommandSettingsAttribute, inherited or its own. Without
      // it, attributes[0] throws IndexOutOfRangeException when the command is constructed.
      object[] attributes = this.GetType().GetCustomAttributes(typeof(CommandSettingsAttribute), true);
      CommandSettingsAttribute settings = (CommandSettingsAttribute)attributes[0];
      this._name = settings.Name;
      // CID defaults to the full type name, and Name comes from the attribute.
      this._cid = this.GetType().ToString();
    }

    private PropertyBag _attachedProperties;

    /// <summary>
    /// Additional parameters to be used for the command execution.
    /// </summary>
    public PropertyBag AttachedProperties
    {
      get
      {
        // The bag is created the first time it is read.
        if (_attachedProperties == null)
          _attachedProperties = new PropertyBag();
        return _attachedProperties;
      }
    }

    /// <summary>
    /// The origin of the command (this can be everything .. it's a simple container/holder delegate etc.)
    /// </summary>
    public object Source { get; set; }

    /// <summary>
    /// Determines whether the event and rendering callbacks will be
    /// executed on the applciation's main thread even if the command is executed asynchronously.
    /// </summary>
    bool _syncWithApplicationInstance;
    public bool SyncWithApplicationInstance
    {
      get
      {
        return _syncWithApplicationInstance;
      }
      set
      {
        _syncWithApplicationInstance = value;
      }
    }

    private string _commandParameter = "";
    private string _commandDescription = "";
    protected LicenseRestriction _restriction;


    protected bool _executionAborted, _executionException;
    private bool _asynch;
    private BackgroundWorker _asynchWorker;
    private bool showHourGlass = false;
    private bool _supportUI;
    private bool _enabled = true;
    private string _name;
    private string _cid;
    private bool _executedSilently;
    protected bool _alreadyExecuted = false;
    private ApplicationDocument _doc;
    protected Environment _env;
    private bool _cursorModified;
    private bool _saveExecutingEnvironment;
    private bool _customExecutionFinished;
    protected bool _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet;

    /// <summary>
    /// Internal use to determine whether the command is currently executing.
    /// </summary>
    protected bool _running;

    /// <summary>
    /// The currently executing state of the command.
    /// </summary>
    public virtual bool Running
    {
      get
      {
        return _running;
      }
      set
      {
        // Setting the same value does nothing. This also stops endless recursion when the
        // document's command points back to this instance.
        if (value == _running)
          return;
        _running = value;
        if (_doc == null)
          return;
        // The running state is mirrored to the command that the document registers under this
        // Name. The indexer throws if no command is registered under that name.
        ICommand cmd = Document.Commands[Name];
        if (cmd.Running != value)
          cmd.Running = value;
      }
    }


    /// <summary>
    /// Determines whether the command was aborted (not executed) during the rulebook.
    /// </summary>
    public bool ExecutionAborted
    {
      get
      {
        return _executionAborted;
      }
    }

    /// <summary>
    /// Determines whether the command had any exception during it's execution.
    /// </summary>
    public bool ExecutionException
    {
      get
      {
        return _executionException;
      }
    }

    /// <summary>
    /// Determines whether Exeucition finished method would call ExecutionFinished or wait for an external method to call that.
    /// </summary>
    public bool CustomExecutionFinished
    {
      get
      {
        return _customExecutionFinished;
      }
      set
      {
        _customExecutionFinished = value;
      }
    }

    #region Regarding the environment used during the saved command
    /// <summary>
    /// Allows to determine to save the environment the command was originally executed on.
    /// </summary>
    public bool SaveExecutingEnvironment
    {
      get
      {
        return _saveExecutingEnvironment;
      }
      set
      {
        _saveExecutingEnvironment = value;
      }
    }

    /// <summary>
    /// The environment the command was used in.
    /// </summary>
    public Environment Env
    {
      get
      {
        return _env;
      }
      set
      {
        _env = value;
      }
    }
    #endregion

    /// <summary>
    /// Determines whether a wait cursor is shown while the command executes.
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

    /// <summary>
    /// Allows to determine if the command is associated with a document.
    /// </summary>
    public virtual ApplicationDocument Document
    {
      get
      {
        return _doc;
      }
    }

    internal void SetDocument(ApplicationDocument doc)
    {
      _doc = doc;
    }

    /// <summary>
    /// Copies the registered execution handlers to another command.
    /// </summary>
    /// <param name="cmd">The command to copy the handlers to.</param>
    protected void CloneRegisteredHandlers(ApplicationCommand cmd)
    {
      cmd.OnBeforeExecute = OnBeforeExecute;
      cmd.OnExecute = OnExecute;
      cmd.OnExecutionFinished = OnExecutionFinished;
    }

    /// <summary>
    /// Event fired when the command execution was aborted.
    /// </summary>
    public event CommandExecuteDelegate ExecutionCanceled;

    /// <summary>
    /// Event fired before the ProcessCommand and ExecutionCommand was fired.
    /// </summary>
    public event CommandBeforeExecuteDelegate OnBeforeExecute;

    /// <summary>
    /// Event fired when the command is being executed.
    /// </summary>
    public event CommandExecuteDelegate OnExecute;

    /// <summary>
    /// Event fired when the command execution was finished.
    /// </summary>
    public event CommandExecuteFinishedDelegate OnExecutionFinished;

    /// <summary>
    /// This method is called from the HandleCommand method after it has
    /// been validated that the command belongs to this document and the command system has been
    /// called successfully with clearance code. The method also can suggest whether to continue the command
    /// execution.
    /// </summary>
    protected virtual void BeforeExecution(ref bool continueExecution)
    {
      // A restricted license cancels the run before anything else happens. Source, Running and the
      // OnBeforeExecute handlers are then never touched.
      if (Restriction != null && Restriction.IsRestrictedUser)
      {
        continueExecution = false;
        Restriction.BrowseToLandingPage();
      }
      else
      {
        if (Source == null)
          Source = Document;
        Running = true;

        // The active environment is captured only once. A value set earlier, or set on an earlier
        // run, is kept.
        if (this.SaveExecutingEnvironment && _env == null)
          _env = ApplicationInstance.Instance.ActiveEnvironment;

        if (OnBeforeExecute != null)
          OnBeforeExecute(this, ref continueExecution);
      }
    }

    /// <summary>
    /// Executed when the command execution was aborted.
    /// </summary>
    protected virtual void OnExecutionCanceled(CommandEventArgs e)
    {
      _executionAborted = true;
      if (ExecutionCanceled != null)
        ExecutionCanceled(this, e);
      // The cursor is only restored if this command changed it, so a wait cursor set by an outer
      // operation is left alone.
      if (ShowHourGlass && _cursorModified)
        Cursor.Current = Cursors.Default;
      Running = false;
    }

    /// <summary>
    /// Executed when the command was finished.
    /// </summary>
    protected virtual void TriggerExecutionFinished()
    {
      // When synced and called off the UI thread, the call is re-posted to the application thread.
      // Everything below then runs there.
      if (_syncWithApplicationInstance && ApplicationInstance.Instance.InvokeRequired)
      {
        ApplicationInstance.Instance.Invoke(new NullHandler(TriggerExecutionFinished));
        return;
      }

      _alreadyExecuted = true;
      ExecutionFinished(new CommandEventArgs(this));

      if (ShowHourGlass && _cursorModified)
        Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// This method is called to inform that the relation document should process the
    /// command.
    /// </summary>
    protected virtual void ExecutionFinished(CommandEventArgs e)
    {
      if (_doc != null)
        Document.OnCommandExecutionFinished(this, e);
      if (OnExecutionFinished != null)
        OnExecutionFinished(this, e);

      // A captured environment is notified alone unless the flag asks for all environments. Closed
      // environments are reported through ErrorReporting and skipped.
      if (_env != null && !_notifyAllEnvironmentsEvenIfExecutingEnvironmentSet)
      {
        if (ErrorReporting.Assert(!_env.Closed, this.GetType().Name, "ExecutionFinished", "Environment was closed1"))
          _env.RDT.OnCommandExecutionFinished(this, e);
      }
      else
      {
        // For example when a command is executed in one instance the other instance 
        // should also update (like a doc property that was edited)
        foreach (Environment env in ApplicationInstance.Instance.Environments)
          if (ErrorReporting.Assert(!env.Closed, this.GetType().Name, "ExecutionFinished", "Environment was closed2"))
            env.RDT.OnCommandExecutionFinished(this, e);
      }
      if (ShowHourGlass && _cursorModified)
        Cursor.Current = Cursors.Default;
      // Running is cleared last, after every listener has seen the finished event.
      Running = false;
    }

    /// <summary>
    /// This method is called to inform that the relation document should process the
    /// command as long as no one else has processes the command.
    /// </summary>
    protected virtual void Executing(CommandEventArgs e)
    {
      // With no document, OnExecute handlers are not raised either.
      if (_doc != null)
      {
        Document.OnProcessCommand(this, e);
        if (OnExecute != null)
          OnExecute(this, e);
      }
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public virtual void Execute()
    {
      // Turn exception handling on.
      _executionException = false;
      ExceptionHandler e = new ExceptionHandler("Command." + GetType().Name, true, true);
      if (!e.RunSafe(delegate
      {
        bool continueExecution = true;
        BeforeExecution(ref continueExecution);

        if (continueExecution)
        {
          _cursorModified = false;
          if (ShowHourGlass)
          {
            // The cursor is changed only if it is not already a wait cursor, and that is
            // remembered so the same command restores it later.
            _cursorModified = Cursor.Current != Cursors.WaitCursor;
            if (_cursorModified)
              Cursor.Current = Cursors.WaitCursor;
          }

          // Executing runs on the calling thread before the body, even in asynchronous mode.
          Executing(new CommandEventArgs(this));

          if (Asynch)
          {
            _asynchWorker = new BackgroundWorker();
            _asynchWorker.WorkerReportsProgress = false;
            _asynchWorker.WorkerSupportsCancellation = false;
            _asynchWorker.DoWork += new DoWorkEventHandler(_asynchWorker_DoWork);
            _asynchWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_asynchWorker_RunWorkerCompleted);
            _asynchWorker.RunWorkerAsync();
          }
          else
            ExecutionBody();
          // In asynchronous mode, finishing happens in RunWorkerCompleted. With
          // CustomExecutionFinished, something outside must call TriggerExecutionFinished, or
          // Running stays true.
          if (!Asynch && !CustomExecutionFinished)
            this.TriggerExecutionFinished();
        }
        else
          OnExecutionCanceled(new CommandEventArgs());
        return;
      }))
      {
        // Handle exception to prevent the command from running
        HandleCommandException(e.LastException);
        // An exception from any earlier step is reported and then reported as a cancel. The cancel
        // also resets the cursor and Running.
        OnExecutionCanceled(new CommandEventArgs());
      }
    }

    /// <summary>
    /// Called when an exception was thrown during the command execution. The default behavior
    /// allow the document to handle the exception and if it doesn't, let the exception handler
    /// handle it.
    /// </summary>
    /// <param name="e">The exception that was thrown during execution.</param>
    protected virtual void HandleCommandException(Exception e)
    {
      _executionException = true;
      // Exception handling is moved to the UI thread because the document handler and error
      // reporting may show UI.
      if (ApplicationInstance.Instance.InvokeRequired)
      {
        ApplicationInstance.Instance.Invoke(new ExcpetionDelegate(HandleCommandException), new object[] { e });
        return;
      }


      // The document gets the first chance to handle the error. Reporting happens only when there
      // is no document or the document declines.
      if (Document == null || !Document.HandleCommandException(this, e))
        ErrorReporting.ReportException(new PrismExceptionWrap(e, true, this.Name));
    }

    public virtual void SilentExecute()
    {
      _executedSilently = true;
      Execute();
    }


    /// <summary>
    /// We do not allow to Undo commands. Only specific Documents
    /// should be allowed to undo.
    /// </summary>
    public void Undo()
    {
      throw new InvalidOperationException("Cannot undo an ApplicationCommand");
    }

    /// <summary>
    /// We do not allow to Undo commands. Only specific Documents
    /// should be allowed to undo.
    /// </summary>
    public void Redo()
    {
      throw new InvalidOperationException("Cannot redo an ApplicationCommand");
    }

    /// <summary>
    /// Returns the license restriction of a command (if at all).
    /// </summary>
    public LicenseRestriction Restriction
    {
      get
      {
        return _restriction;
      }
    }

    /// <summary>
    /// CID is the key given to this command.
    /// In most commands (unique) is the full name of the command including namespace.
    /// </summary>
    public string CID
    {
      get
      {
        return _cid;
      }
      set
      {
        _cid = value;
      }
    }

    /// <summary>
    ///Name of command - used as a caption.
    /// </summary>
    public string Name
    {
      get
      {
        return _name;
      }
    }

    /// <summary>
    /// Represents a command that can be executed asynchronously.
    /// </summary>
    public bool Asynch
    {
      get
      {
        return _asynch;
      }
      set
      {
        _asynch = value;
      }
    }

    /// <summary>
    /// Represents a command that should update the ui (true) or
    /// whether the command should be exectued silently in the background (false).
    /// </summary>
    public virtual bool SupportUI
    {
      get
      {
        return _supportUI;
      }
      set
      {
        _supportUI = value;
      }
    }

    /// <summary>
    /// Callback to execute the command.
    /// </summary>
    public abstract void ExecutionBody();

    /// <summary>
    /// Let the ui and controles know that the command's state changed and the UI needs to refresh.
    /// </summary>
    public virtual void RefreshUI()
    {
      if (SupportUI != false)
      {
        foreach (Environment env in ApplicationInstance.Instance.Environments)
        {
          if (env.CommandManager != null)
            env.CommandManager.CommandRefreshed(this);
        }
      }
    }

    /// <summary>
    ///Is the command enabled or grayed-out (disabled).
    /// </summary>
    public bool Enabled
    {
      get
      {
        return _enabled;
      }
      set
      {
        _enabled = value;
        RefreshUI();
      }
    }

    /// <summary>
    /// Indicates whether the command will be visible when visualized in a user interface.
    /// </summary>
    public bool Visible
    {
      get
      {
        return true;
      }
      set
      {
      }
    }
    /// <summary>
    /// 是否支援Undo操作
    /// </summary>
    public bool SupportUndo
    {
      get
      {
        return false;
      }
      set
      {
      }
    }

    /// <summary>
    /// Determines whether the command was already executed.
    /// </summary>
    public virtual bool AlreadyExecuted
    {
      get
      {
        return _alreadyExecuted;
      }
    }

    /// <summary>
    /// Determines whether the command was executed silently.
    /// </summary>
    public bool ExecutedSilently
    {
      get
      {
        return _executedSilently;
      }
    }

    /// <summary>
    /// 表示执行的是否是changedocument命令
    /// </summary>
    public bool IsChangingDocument
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    ///Additional parameters that can be used to extract more information regarding the event.
    /// </summary>
    public string CommandParameter
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    public string CommandDescription
    {
      get
      {
        return _commandDescription;
      }
      set
      {
        _commandDescription = value;
      }
    }

    public Environment Environment
    {
      get
      {
        return _env;
      }
    }

    /// <summary>
    /// Executes a command state.
    /// </summary>
    public virtual void UpdateState(int groupIndex, object obj)
    {
      return;
    }
    /// <summary>
    /// Retrives a command state.
    /// </summary>
    public object GetState(int groupIndex)
    {
      return null;
    }

    public string GetSerializationData()
    {
      return null;
    }

    public void SetSerializationData(string[,] data)
    {
    }

    public bool ContainsSerializationData
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Returns a clone of the command.
    /// </summary>
    /// <returns>A clone of the command.</returns>
    public virtual object Clone()
    {
      // Subclasses must have a public constructor taking a single ApplicationDocument, or
      // Activator throws. Handlers and attached properties are not copied.
      return Activator.CreateInstance(this.GetType(), new object[] { Document });
    }

    /// <summary>
    /// Disposes the reources associated with the object.
    /// </summary>
    public virtual void Dispose()
    {
    }


    #region "Asynch ececution"

    // This method will be called when the thread is started.
    private void _asynchWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      // Turn exception handling on.
      ExceptionHandler eh =
          new ExceptionHandler("Command." + GetType().Name, true, true);
      // The following code will run and any exception that will be thrown
      // will be handled and reported as defined through the ExceptionHandler.
      if (!eh.RunSafe(delegate
      {
        // Runs on a thread-pool thread. Only the body runs here, and its exception is recorded in
        // _executionException.
        ExecutionBody();
      })) // Handle exception to prevent the command from running
        HandleCommandException(eh.LastException);
    }

    // This method will be called when the thread is finished.
    private void _asynchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // A failure in the body skips the finishing step and raises a cancel instead.
      if (!_executionException)
      {
        ExceptionHandler eh =
          new ExceptionHandler("Command." + GetType().Name, true, true);
        // The following code will run and any exception that will be thrown
        // will be handled and reported as defined through the ExceptionHandler.
        if (!eh.RunSafe(delegate
        {
          TriggerExecutionFinished();
        })) // Handle exception to prevent the command from running
        {
          _executionException = true;
          HandleCommandException(eh.LastException);
          OnExecutionCanceled(new CommandEventArgs());
        }
      }
      else              
        OnExecutionCanceled(new CommandEventArgs());

      // The worker is released after each run, so the next Execute creates a new one.
      _asynchWorker.Dispose();
      _asynchWorker = null;
    }
    #endregion
  }
}
