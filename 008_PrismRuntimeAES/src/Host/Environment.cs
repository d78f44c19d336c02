namespace Prism.Runtime.AES.Host
{
    using System;
    using System.Windows;
    using System.Threading;
    using System.Reflection;
    using System.Collections.Concurrent;

    using Prism.Runtime.Base;
    using Prism.Runtime.Base.Online;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.AES.Views;
    using Prism.Runtime.AES.Managers;
    using Prism.Runtime.AES.Packages;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.AES.Windows;
    using Prism.Runtime.AES.IntelliApp;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.Common.Controls;

    /// <summary>
    /// Represents a Prism environment, which is a window that hosts a "Document editing U/I"
    /// </summary>
    public class Environment : BindableObject
    {
        #region Fields
        /// <summary>
        /// Whether user has tried to close the environment
        /// </summary>
        protected bool _closed = false;

        /// <summary>
        /// Whether environment is being closed
        /// </summary>
        protected bool _closing = false;

        /// <summary>
        /// RVT
        /// Keeps track of the views opened inside the environment,
        /// including registered floating views.
        /// </summary>
        protected RVT _rvt;

        /// <summary>
        /// Default Window type
        /// </summary>
        protected Type _defaultWindowType;

        /// <summary>
        /// IntelliApp context manager of the current environment
        /// </summary>
        protected IntelliContext _intelliContext;

        /// <summary>
        /// This environment's status bar control
        /// </summary>
        protected StatusBar _statusBar;

        /// <summary>
        /// Environment tooltip manager control
        /// </summary>
        protected EnvTooltipManager _tooltipManager;

        /// <summary>
        /// Command Manager keeps track of commands invoked within this environment
        /// and handles the relationship between UI elements and commands.
        /// </summary>
        protected CommandManager _commandManager;

        /// <summary>
        /// Metaframe manager
        /// </summary>
        protected FrameManager _frameManager;

        /// <summary>
        /// Package Manager gives access to all Packages collected by the runtime,
        /// provides access to preloading packages and loading Manifest for this environment
        /// </summary>
        protected PackageManager _packageManager;

        /// <summary>
        /// Handles user history on this environment
        /// </summary>
        protected HistoryManager _historyManager;

        /// <summary>
        /// RDT
        /// Running Document Table keeps track of documents opened inside the
        /// environment. It handles events from documents,
        /// and serves as mediator between environment and document/package layer.
        /// </summary>
        protected RDT _RDT;

        /// <summary>
        /// Window that hosts this environment
        /// </summary>
        protected IEnvironmentWindow _envWindow;

        /// <summary>
        /// Environment type
        /// </summary>
        protected PrismEnvironmentType _type;

        /// <summary>
        /// Something that handles the OLE IMessageFilter interface.  This class will handle Windows OLE
        /// messages and be able to respond to waiting for a call to return or to issue a call.
        /// </summary>
        protected WaitingStateMessageFilter _waitingStateMessageFilter;

        /// <summary>
        /// Commands collections
        /// </summary>
        protected CommandsCollection _commands;

        /// <summary>
        /// Environment lock state
        /// </summary>
        protected EnvironmentLockState lockState = EnvironmentLockState.None;

        private WeakEvent<DocumentEventArgs> _contextDocumentConstructedEvent;

        private WeakEvent<DocumentEventArgs> _documentConstructedEvent;

        private WeakEvent<EventArgs> _environmentClosedEvent;

        private WeakEvent<EventArgs> _environmentClosingEvent;
        #endregion


        #region Event Members
        /// <summary>
        /// Event raised right after a context document is successfully constructed inside this environment.
        /// </summary>
        public event DocumentEventHandler ContextDocumentConstructed
        {
            add
            {
                // Null handlers are ignored; the weak event is created lazily on first
                // subscription.
                if (value == null) return;

                if (this._contextDocumentConstructedEvent == null)
                {
                    this._contextDocumentConstructedEvent = new WeakEvent<DocumentEventArgs>("ContextDocumentConstructed");
                }
                this._contextDocumentConstructedEvent.Add(value);
            }

            remove
            {
                if (this._contextDocumentConstructedEvent == null) return;

                if (value == null) return;

                this._contextDocumentConstructedEvent.Remove(value);

                // Releases the weak event once its last handler is removed, so raising becomes a
                // null check only.
                if (this._contextDocumentConstructedEvent.IsEmpty)
                {
                    this._contextDocumentConstructedEvent = null;
                }
            }
        }

        internal void OnContextDocumentConstructed(IContext doc)
        {
            if (this._contextDocumentConstructedEvent != null)
            {
                this._contextDocumentConstructedEvent.Raise(this, new DocumentEventArgs(doc));
            }
        }

        /// <summary>
        /// Event raised right after a document is successfully constructed inside this environment.
        /// </summary>
        public event DocumentEventHandler DocumentConstructed
        {
            add
            {
                if (value == null) return;

                if (this._documentConstructedEvent == null)
                {
                    this._documentConstructedEvent = new WeakEvent<DocumentEventArgs>("DocumentConstructed");
                }
                this._documentConstructedEvent.Add(value);
            }

            remove
            {
                if (this._documentConstructedEvent == null) return;

                if (value == null) return;

                this._documentConstructedEvent.Remove(value);

                if (this._documentConstructedEvent.IsEmpty)
                {
                    this._documentConstructedEvent = null;
                }
            }
        }

        internal void OnDocumentConstructed(IDocument doc)
        {
            if (this._documentConstructedEvent != null)
            {
                this._documentConstructedEvent.Raise(this, new DocumentEventArgs(doc));
            }
        }

        /// <summary>
        /// Event raised when this Environment is closed.
        /// </summary>
        public event EventHandler EnvironmentClosed
        {
            add
            {
                if (value == null) return;

                if (this._environmentClosedEvent == null)
                {
                    this._environmentClosedEvent = new WeakEvent<EventArgs>("EnvironmentClosed");
                }
                this._environmentClosedEvent.Add(value);
            }

            remove
            {
                if (this._environmentClosedEvent == null) return;

                if (value == null) return;

                this._environmentClosedEvent.Remove(value);

                if (this._environmentClosedEvent.IsEmpty)
                {
                    this._environmentClosedEvent = null;
                }
            }
        }

        /// <summary>
        /// Allows the responder to perform any operations where public access must happen.
        /// Always call base version unless you are completely replacing the method or logic!
        /// </summary>
        protected virtual void OnEnvironmentClosed()
        {
            // _closing is cleared and _closed set before raising, so handlers already observe
            // Closed as true.
            _closing = false;
            _closed = true;
            if (this._environmentClosedEvent != null)
            {
                this._environmentClosedEvent.Raise(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Event raised just before this Environment is closed.
        /// </summary>
        public event EventHandler EnvironmentClosing
        {
            add
            {
                if (value == null) return;

                if (this._environmentClosingEvent == null)
                {
                    // The closing event's weak event is created under the name
                    // "EnvironmentClosed", the same name used by the closed event.
                    this._environmentClosingEvent = new WeakEvent<EventArgs>("EnvironmentClosed");
                }
                this._environmentClosingEvent.Add(value);
            }

            remove
            {
                if (this._environmentClosingEvent == null) return;

                if (value == null) return;

                this._environmentClosingEvent.Remove(value);

                if (this._environmentClosingEvent.IsEmpty)
                {
                    this._environmentClosingEvent = null;
                }
            }
        }

        /// <summary>
        /// Allows the responder to perform any operations where public access must happen.
        /// Always call base version unless you are completely replacing the method or logic!
        /// </summary>
        protected virtual void OnEnvironmentClosing()
        {
            // Set before raising so handlers, and any re-entrant Close call, see the environment
            // as closing.
            _closing = true;
            if (this._environmentClosingEvent != null)
            {
                this._environmentClosingEvent.Raise(this, EventArgs.Empty);
            }
        }
        #endregion


        #region Constructors
        /// <summary>
        /// Creates an instance of environment
        /// </summary>
        /// <param name="threadContext">The threading context to use for this component.  The component runs under this context</param>
        /// <param name="owningThread">The thread that will own the window handle, message pump, and context for this component</param>
        public Environment(SynchronizationContext threadContext, Thread owningThread)
            : this(threadContext, owningThread, System.Guid.NewGuid().ToString())
        {
        }

        /// <summary>
        /// Creates an instance of environment
        /// </summary>
        /// <param name="threadContext">The threading context to use for this component.  The component runs under this context</param>
        /// <param name="owningThread">The thread that will own the window handle, message pump, and context for this component</param>
        /// <param name="guid">A guid that identifies the new environment. This may be set externally to a predefined value</param>
        public Environment(SynchronizationContext threadContext, Thread owningThread, string guid)
            : base(threadContext, owningThread)
        {
            this.Guid = guid;
            // The command collection exists from construction, so commands can be added before
            // Init runs.
            _commands = new CommandsCollection();
        }

        /// <summary>
        /// Creates an instance of environment
        /// </summary>
        /// <param name="threadContext">The threading context to use for this component.  The component runs under this context</param>
        /// <param name="owningThread">The thread that will own the window handle, message pump, and context for this component</param>
        /// <param name="guid">A guid that identifies the new environment. This may be set externally to a predefined value</param>
        /// <param name="type">Environment type</param>
        /// <param name="windowType">Type of the window that hosts this environment</param>
        public Environment(SynchronizationContext threadContext, Thread owningThread, string guid, PrismEnvironmentType type, Type windowType)
            : this(threadContext, owningThread, guid, type, windowType, WindowLoadBehavior.Show, true)
        {}

        public Environment(SynchronizationContext threadContext, Thread owningThread, 
            PrismEnvironmentType type, Type windowType)
            : this(threadContext, owningThread, System.Guid.NewGuid().ToString(), type, windowType, WindowLoadBehavior.Show, true)
        { }

        public Environment(SynchronizationContext threadContext, Thread owningThread,
            PrismEnvironmentType type, Type windowType, WindowLoadBehavior windowLoadBehavior, bool initEnvironment)
            : this(threadContext, owningThread, System.Guid.NewGuid().ToString(), type, windowType, windowLoadBehavior, initEnvironment)
        { }

        public Environment(SynchronizationContext threadContext, Thread owningThread,
            string guid, PrismEnvironmentType type, Type windowType, WindowLoadBehavior windowLoadBehavior, 
            bool initEnvironment)
            : this(threadContext, owningThread, guid)
        {
            _type = type;
            _defaultWindowType = windowType;

            // When initEnvironment is false, no window, managers or registration exist until Init
            // is called by the caller or a subclass.
            if (initEnvironment)
            {
                Init(windowLoadBehavior);
            }
        }
        #endregion


        /// <summary>
        /// Init the environment
        /// </summary>
        protected virtual void Init(WindowLoadBehavior windowLoadBehavior)
        {
            _waitingStateMessageFilter = new WaitingStateMessageFilter(this);

            // The window must exist before Initialize, because the status bar and taskpane view
            // loading both read _envWindow.
            CreateWindow();

            Initialize();

            // register the environment
            ApplicationInstance.Instance.Environments.Add(this);
            ApplicationInstance.Instance.OnEnvironmentCreated(this);

            if (_envWindow != null)
            {
                _envWindow.LoadWindow(this, windowLoadBehavior);
            }
        }

        /// <summary>
        /// Initialize the instance context. This function creates the IntelliContext, Package and integrates the Managers..etc
        /// </summary>
        protected internal virtual void Initialize()
        {
            _packageManager = ApplicationInstance.Instance.PackageManager;
            _intelliContext = new IntelliContext(this);

            _commandManager = new CommandManager(this);
            _frameManager = new FrameManager(this);
            _RDT = new RDT(this);
            _rvt = new RVT(this);
            _historyManager = new HistoryManager(this);
            // The status bar takes the window, so CreateWindow must already have run; when
            // Initialize is called without Init, it receives whatever _envWindow currently holds,
            // possibly null.
            _statusBar = new StatusBar(_envWindow);
            _tooltipManager = new EnvTooltipManager(this);

            // Manifests are loaded in package-manager order, and each manifest loads templates
            // first, then auto-created documents, so a startup document can rely on templates
            // registered earlier in the same or a previous manifest.
            for (int i = 0; i < _packageManager.Manifests.Length; ++i)
            {
                LoadManifest(_packageManager.Manifests[i]);
            }

            // Runs only after every manifest has been loaded, so commands from all packages are
            // present; handlers are created only for commands that support UI.
            for (int i = 0; i < _commands.Count; ++i)
            {
                if (_commands[i].SupportUI)
                {
                    _commandManager.CreateCommandHandler(_commands[i], CommandHandlerType.Context);
                }
            }

            // Show and Hide are added after the handler loop above, so no context command handler
            // is created for them here even if they support UI.
            _commands.Add(new ShowCommand(this));
            _commands.Add(new HideCommand(this));
        }

        /// <summary>
        /// Creates the window that hosts the instance
        /// </summary>
        protected virtual void CreateWindow()
        {
            _envWindow = (IEnvironmentWindow)Activator.CreateInstance(_defaultWindowType);
        }

        /// <summary>
        /// Loads and registers an Manifest in this instance
        /// </summary>
        /// <param name="manifest">Manifest to load and initalize</param>
        protected virtual void LoadManifest(Manifest manifest)
        {
            LoadDocumentTemplates(manifest);
            LoadAutoCreatedDocument(manifest);
            LoadTaskpaneViews(manifest);
            LoadFloatingViews(manifest);
            LoadEnvCommands(manifest);
        }

        /// <summary>
        /// Loads and registers the Manifest AutoCreatedDocuments in this instance
        /// </summary>
        /// <param name="manifest">Manifest to load and initalize</param>
        protected virtual void LoadAutoCreatedDocument(Manifest manifest)
        {
            Type[] docTypes = manifest.GetTypes(ManifestDeclarationType.AutoCreatedDocument);

            for (int j = 0; j < docTypes.Length; j++)
            {
                // Each declared type must expose a constructor taking this environment as its only
                // argument; the same holds for templates, taskpane views and commands.
                _RDT.AddDocument((IDocument)Activator.CreateInstance(docTypes[j], new object[] { this }));
            }
        }

        /// <summary>
        /// Loads and registers the Manifest DocumentTemplates in this instance
        /// </summary>
        /// <param name="manifest">Manifest to load and initalize</param>
        protected virtual void LoadDocumentTemplates(Manifest manifest)
        {
            foreach (Type docTypes in manifest.GetTypes(ManifestDeclarationType.DocumentTemplate))
            {
                IDocumentTemplate tempInstance = (IDocumentTemplate)Activator.CreateInstance(docTypes, new object[] { this });
                _RDT.AddDocumentTemplate(tempInstance);
            }
        }

        /// <summary>
        /// Determines whether a Taskpane view type is supported by this environment.
        /// Overwrite this function to hide/filter taskpane views for a specific Environment instance
        /// </summary>
        /// <returns>True if viewType should be shown</returns>
        protected virtual bool IsSupportedTaskpaneView(Type viewType)
        {
            return true;
        }

        /// <summary>
        /// Creates instances of Taskpane views contained in a manifest
        /// </summary>
        /// <param name="manifest">Manifest to load and initalize</param>
        protected virtual void LoadTaskpaneViews(Manifest manifest)
        {
            // Taskpane views are skipped entirely when there is no window or taskpane, so they are
            // neither created nor registered in the RVT.
            if (_envWindow == null || _envWindow.Taskpane == null)
                return;

            Type[] viewTypes = manifest.GetTypes(ManifestDeclarationType.TaskpaneView);

            for (int i = 0; i < viewTypes.Length; ++i)
            {
                // Inherited attributes count; only the first ViewHostTypeAttribute is consulted.
                ViewHostTypeAttribute[] viewHostTypes = (ViewHostTypeAttribute[])viewTypes[i].GetCustomAttributes(typeof(ViewHostTypeAttribute), true);

                if (IsSupportedTaskpaneView(viewTypes[i]))
                {
                    // A view with no host attribute is shown in every environment type; otherwise
                    // its SupportedHosts flags must overlap this environment's type.
                    if (viewHostTypes.Length == 0 || (viewHostTypes[0].SupportedHosts & _type) != 0)
                    {
                        ITaskPaneView tpView = (ITaskPaneView)Activator.CreateInstance(viewTypes[i], new object[] { this });

                        //order matters
                        _rvt.AddView(tpView);
                        _envWindow.Taskpane.AddView(tpView);
                    }
                }
            }
        }

        /// <summary>
        /// Load Environment commands
        /// </summary>
        /// <param name="manifest">Manifest to load and initalize</param>
        protected virtual void LoadEnvCommands(Manifest manifest)
        {
            Type[] commandTypes = manifest.GetTypes(ManifestDeclarationType.EnvironmentCommand);

            for (int i = 0; i < commandTypes.Length; ++i)
            {
                _commands.Add((EnvCommand)Activator.CreateInstance(commandTypes[i], new object[] { this }));
            }
        }

        /// <summary>
        /// Creates instances of floating views contained in a manifest
        /// </summary>
        /// <param name="manifest">Manifest to load and initalize</param>
        protected virtual void LoadFloatingViews(Manifest manifest)
        {
            Type[] viewTypes = manifest.GetTypes(ManifestDeclarationType.FloatingView);

            for (Int32 i = 0; i < viewTypes.Length; ++i)
            {
                // Floating views are only registered by type here; no instance is created.
                _rvt.RegisterFloatingView(viewTypes[i]);
            }
        }

        /// <summary>
        /// Closes this environment.
        /// </summary>
        public virtual void Close()
        {
            // Makes Close idempotent and prevents re-entry while closing handlers are still
            // running.
            if (_closing || _closed)
                return;

            //If the close was called from a different thread. Invoke it on the owning thread context
            if (!CheckThreadAccess())
            {
                // Send blocks until the owning thread has finished closing, so callers on other
                // threads see the environment closed when this returns.
                SynchronizationContext.Send((o) =>
                {
                    this.Close();
                }, null);

                return;
            }

            // Each close step is isolated in its own try block so a failure is reported and the
            // remaining steps still run; the closed event is raised even if disposal fails.
            try
            {
                OnEnvironmentClosing();
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true,
                    "Environment.Close.OnEnvironmentClosing"));
            }

            try
            {
                // Managers are disposed before the window, so documents and views are torn down
                // while their host window still exists.
                DisposeManagers();
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true,
                    "Environment.Close.DisposeManagers"));
            }

            try
            {
                DisposeCommands();
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true,
                    "Environment.Close.DisposeCommands"));
            }

            try
            {
                DisposeWindow();
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true,
                    "Environment.Close.DisposeWindow"));
            }

            try
            {
                OnEnvironmentClosed();
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true,
                    "Environment.Close.OnEnvironmentClosed"));
            }

            // The message filter outlives OnEnvironmentClosed so closed handlers can still reach
            // WaitingHandler.
            if (_waitingStateMessageFilter != null)
            {
                _waitingStateMessageFilter.Dispose();
                _waitingStateMessageFilter = null;
            }

            // Dropping the close events after they have been raised releases subscribers; the
            // document-constructed events are left in place.
            _environmentClosedEvent = null;
            _environmentClosingEvent = null;
        }

        /// <summary>
        /// Dispose UI window
        /// </summary>
        protected virtual void DisposeWindow()
        {
            if (_envWindow != null)
            {
                _envWindow.Close();

                _envWindow = null;
            }
        }

        /// <summary>
        /// Dispose managers
        /// </summary>
        protected virtual void DisposeManagers()
        {
            if (_statusBar != null)
            {
                _statusBar.Dispose();
                _statusBar = null;
            }

            if (_tooltipManager != null)
            {
                _tooltipManager.Dispose();
                _tooltipManager = null;
            }

            if (_RDT != null)
            {
                _RDT.Dispose();
                _RDT = null;
            }

            if (_rvt != null)
            {
                _rvt.Dispose();
                _rvt = null;
            }

            if (_commandManager != null)
            {
                _commandManager.Dispose();
                _commandManager = null;
            }

            if (_frameManager != null)
            {
                _frameManager.Dispose();
                _frameManager = null;
            }
            if (_historyManager != null)
            {
                _historyManager.Dispose();
                _historyManager = null;
            }

            if (_intelliContext != null)
            {
                _intelliContext.Dispose();
                _intelliContext = null;
            }

            _packageManager = null;
        }

        /// <summary>
        /// Disposes this environment's commands
        /// </summary>
        protected virtual void DisposeCommands()
        {
            // Commands are disposed and removed from the front one at a time, so the collection
            // shrinks as each one is released; afterwards _commands is null and CreateCommand can
            // no longer be used.
            while (_commands.Count > 0)
            {
                _commands[0].Dispose();
                _commands.RemoveAt(0);
            }

            _commands = null;
        }

        /// <summary>
        /// Gets this environment package manager
        /// </summary>
        public PackageManager PackageManager
        {
            get
            {
                return _packageManager;
            }
        }

        /// <summary>
        /// Gets this environment RDT manager
        /// </summary>
        public RDT RDT
        {
            get
            {
                return _RDT;
            }
        }

        /// <summary>
        /// Gets this environment frame manager
        /// </summary>
        public FrameManager FrameManager
        {
            get
            {
                return _frameManager;
            }
        }

        /// <summary>
        /// Gets this environment command manager
        /// </summary>
        public CommandManager CommandManager
        {
            get
            {
                return _commandManager;
            }
        }

        /// <summary>
        /// Gets this environment RVT manager
        /// </summary>
        public RVT RVT
        {
            get
            {
                return _rvt;
            }
        }

        /// <summary>
        /// Gets this environment status bar manager
        /// </summary>
        public StatusBar StatusBar
        {
            get
            {
                return _statusBar;
            }
        }


        /// <summary>
        /// Gets this environment tooltip manager
        /// </summary>
        public EnvTooltipManager TooltipManager
        {
            get
            {
                return _tooltipManager;
            }
        }

        #region Public Methods
        /// <summary>
        /// Gets the IntelliApp context of this environment.
        /// </summary>
        public IntelliContext IntelliContext
        {
            get
            {
                return this._intelliContext;
            }
        }

        /// <summary>
        /// Adds this environment to the registry without raising the created notification that Init
        /// raises.
        /// </summary>
        protected void Register()
        {
            ApplicationInstance.Instance.Environments.Add(this);
        }

        /// <summary>
        /// Activates the environment
        /// </summary>
        public virtual void Activate()
        {
            if (_closing || _closed)
                return;

            if (!CheckThreadAccess())
            {
                SynchronizationContext.Send((o) =>
                {
                    this.Activate();
                }, null);

                return;
            }

            // A Forms window is activated before being shown; a WPF Window is deliberately left
            // untouched here.
            if (_envWindow is System.Windows.Forms.Form)
            {
                (_envWindow as System.Windows.Forms.Form).Activate();
                _envWindow.Show();
            }
            else if (_envWindow is Window)
            {
            }

            else if (_envWindow != null)
            {
                _envWindow.Show();
            }
        }

        public void RegisterDocument(IDocument document)
        {
            _RDT.AddDocument(document);
        }

        public void RegisterDocumentListener(IDocumentListener docListener)
        {
            RDT.AddDocumentListener(docListener);
        }

        public void UnRegisterDocumentListener(IDocumentListener docListener, Type docType)
        {
            RDT.RemoveDocumentListener(docListener);
        }

        public void RegisterView(IView view)
        {
            _rvt.AddView(view);
        }

        /// <summary>
        /// Show the window if loaded
        /// </summary>
        public void Show()
        {
            if (this._envWindow != null)
            {
                _envWindow.Show();
            }
        }

        /// <summary>
        /// Hide the window if loaded
        /// </summary>
        public void Hide()
        {
            if (this._envWindow != null)
            {
                _envWindow.Hide();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the unique identifier of this environment
        /// </summary>
        public string Guid { get; private set; }

        /// <summary>
        /// Gets the stateless message filter handler for everything that is inside this environment
        /// </summary>
        public WaitingStateMessageFilter WaitingHandler
        {
            get
            {
                return _waitingStateMessageFilter;
            }
        }

        /// <summary>
        /// Returns whether this environment is read-only
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _type == PrismEnvironmentType.ReadOnly;
            }
        }

        /// <summary>
        /// Gets/sets the EnvironmentLockState of this environment
        /// </summary>
        public EnvironmentLockState LockState
        {
            get { return this.lockState; }
            set { this.lockState = value; }
        }

        public bool Closing
        {
            get
            {
                return _closing;
            }
        }

        public bool Closed
        {
            get
            {
                return _closed;
            }
        }

        public WaitingStateMessageFilter WaitingStateMessageFilter
        {
            get
            {
                return _waitingStateMessageFilter;
            }
        }

        public PrismEnvironmentType Type
        {
            get
            {
                return _type;
            }
        }

        public IEnvironmentWindow GetEnvironmentWindow()
        {
            return _envWindow;
        }

        public ApplicationInstance ApplicationInstance
        {
            get
            {
                return global::Prism.Runtime.AES.ApplicationInstance.Instance;
            }
        }

        public HistoryManager HistoryManager
        {
            get
            {
                return _historyManager;
            }
        }

        /// <summary>
        /// Trigger an execution handler with the command key as parameter.
        /// If the command is null or the command is not of type TCommand 
        /// the function will return null
        /// </summary>
        public TCommand TryExecute<TCommand>(string key) where TCommand : EnvCommand
        {
            // CreateCommand clones the registered command, so Execute runs on a fresh copy; null
            // is returned when the key is unknown or the command is not a TCommand.
            EnvCommand envCommand = CreateCommand(key);

            if (envCommand is TCommand)
            {
                envCommand.Execute();

                return envCommand as TCommand;
            }
            return null;
        }

        /// <summary>
        /// Trigger an execution handler with the command key as parameter.
        /// If the commmand is null or the command is not of type TCommand 
        /// the function will return null
        /// </summary>
        public TCommand TryExecute<TCommand>(string key, Action<TCommand> executionHandler) where TCommand : EnvCommand
        {
            // The handler runs instead of Execute; it receives a clone, and it is skipped when the
            // key is unknown or the type does not match.
            EnvCommand envCommand = CreateCommand(key);

            if (envCommand is TCommand)
            {
                executionHandler((TCommand)envCommand);

                return envCommand as TCommand;
            }
            return null;
        }

        /// <summary>
        /// Creates a clone instance of a command based on its Unique key
        /// If the key could not be resolved the function will return null
        /// </summary>
        public EnvCommand CreateCommand(string key)
        {
            EnvCommand outCommand;

            // Returns a clone, never the registered instance, so executing or mutating the result
            // cannot alter the copy held in the command collection. An unknown key yields null.
            if (!_commands.TryGet(key, out outCommand))
            {
                return null;
            }

            return outCommand.Clone() as EnvCommand;
        }

        internal void RefreshCommandHandlers()
        {
            CommandHandler outCommandHandler = null;

            // Rebinds each existing handler to the current command instance by name; commands
            // without a handler are skipped.
            for (int i = 0; i < _commands.Count; ++i)
            {
                outCommandHandler = CommandManager.FindCommandHandler(_commands[i].Name);

                if (outCommandHandler != null)
                {
                    outCommandHandler.Command = _commands[i];
                }
            }
        }
        #endregion
    }

    public class Environments : System.Collections.Generic.IEnumerable<Environment>
    {
        ConcurrentDictionary<string, Environment> _map = new ConcurrentDictionary<string, Environment>();

        /// <summary>
        /// Retrieves the number of environments registered
        /// </summary>
        public int Count
        {
            get
            {
                return _map.Count;
            }
        }

        /// <summary>
        /// Adds an environment to the collection
        /// </summary>
        internal void Add(Environment environment)
        {
            // Null and already-registered guids are ignored, so the first environment registered
            // under a guid is kept and later ones are dropped.
            if (environment == null || _map.ContainsKey(environment.Guid))
                return;

            // The check and the write are not a single atomic step; two concurrent adds with the
            // same guid leave the later write in place.
            _map[environment.Guid] = environment;
        }

        /// <summary>
        /// Removes an environment from the collection
        /// </summary>
        public bool Remove(Environment environment)
        {
            if (environment == null)
                return false;

            return Remove(environment.Guid);
        }

        /// <summary>
        /// Removes an environment from the collection
        /// </summary>
        internal bool Remove(string key)
        {
            // A null or empty key removes nothing and returns false instead of reaching the
            // dictionary.
            if (String.IsNullOrEmpty(key))
                return false;

            Environment removedEnvironment;
            return _map.TryRemove(key, out removedEnvironment);
        }

        /// <summary>
        /// Determines wether an environment exists
        /// </summary>
        public bool ContainsKey(string guid)
        {
            return _map.ContainsKey(guid);
        }

        /// <summary>
        /// Tries to get an cast an environment from a Guid
        /// </summary>
        public bool TryGet<T>(string key, out T env) where T : Environment
        {
            env = default(T);

            Environment result = null;

            // Fails when the key is missing or when the stored environment is not of type T.
            if (!_map.TryGetValue(key, out result))
            {
                return false;
            }

            if (result is T)
            {
                env = result as T;

                if (env == default(T))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to find an environment by its Guid
        /// </summary>
        public bool TryGet(string key, out Environment env)
        {
            return _map.TryGetValue(key, out env);
        }

        /// <summary>
        /// Determines wether an environment exists
        /// </summary>
        public bool Contains(Environment environment)
        {
            return _map.ContainsKey(environment.Guid);
        }

        #region IEnumerable Members
        /// <summary>
        /// Returns an enumerator that iterates through the environments collection
        /// </summary>
        public System.Collections.Generic.IEnumerator<Environment> GetEnumerator()
        {
            // Enumerates a snapshot of the values taken when this call is made, so environments
            // added or removed during iteration do not affect it.
            return _map.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _map.Values.GetEnumerator();
        }
        #endregion
    }
}
