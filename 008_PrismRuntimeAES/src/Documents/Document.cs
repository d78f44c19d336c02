using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml;
using System.Reflection;

using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base.Online;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.IntelliTheme;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Documents
{
    /// <summary>
    /// Represents a Host Agnostic Document.
    /// </summary>
    [AttachContextCommandAttribute("Prism.Runtime.AES.Commands.RefreshDocument")]
    public abstract class Document : Hierarchy, IDocument
    {
        protected bool _isInitializing;
        protected string _name = string.Empty;
        protected string _title = string.Empty;

        long _lastUpdated;
       
        bool _readOnly = false;

        bool _isInRemoveProcess = false;
        bool _disposed = false;
        protected bool _isDirty = false;
        protected string _DID;
        protected StringCollection _attachedViewsID = null;

        /// <summary>
        /// The commands collection for the document
        /// </summary>
        protected CommandsCollection _commands;

        /// <summary>
        /// this documents parent
        /// </summary>
        protected IDocument _parent;

        /// <summary>
        /// The documents children
        /// </summary>
        protected DocumentsCollection _docChildren;

        /// <summary>
        /// Moves the document under the given parent
        /// </summary>
        /// <param name="parent">the new parent</param>
        public abstract void SetParent(ContextDocument parent);

        /// <summary>
        /// Occurs when document is removed 
        /// </summary>
        internal void OnDocumentRemoved()
        {
            if (DocumentRemoved != null)
                DocumentRemoved(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the document was removed to unregister the document.
        /// </summary>
        public event EventHandler DocumentRemoved;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="env">the document environment</param>
        /// <param name="did">the DID of the document</param>
        public Document(Environment env, string did)
            : base(env)
        {
            // If the environment is closing or closed, construction stops here, so DID, views list
            // and commands all stay null; members that use them must cope with a half-built
            // document.
            if (env.Closing || env.Closed)
                return;

            _DID = did;

            _attachedViewsID = new StringCollection();
            _commands = new CommandsCollection();
            
            // get commands attached to this document type 
            AttachCommandAttribute[] attach = (AttachCommandAttribute[])GetType().GetCustomAttributes(typeof(AttachCommandAttribute), true);
            // Each AttachCommandAttribute on the type, including inherited ones, creates a command
            // instance constructed with this document, plus its Args when set; unlike
            // InitializeCommands, no host mask is checked here.
            if (attach.Length > 0)
            {
                Type type = GetType();
                Assembly assembly = Assembly.GetAssembly(type);
                for (int i = 0; i < attach.Length; i++)
                {
                    if (attach[i].Args != null)
                    {
                        object[] op = new object[] { this, attach[i].Args };
                        // FindType resolves the type name through the package manager; the command
                        // type needs a constructor that matches (document) or (document, Args).
                        ICommand element = (ICommand)System.Activator.CreateInstance(_env.PackageManager.FindType(attach[i].Type), op);
                        _commands.Add(element);
                    }
                    else
                    {
                        object[] op = new object[] { this };
                        ICommand element = (ICommand)System.Activator.CreateInstance(_env.PackageManager.FindType(attach[i].Type), op);
                        _commands.Add(element);
                    }
                }

            }

            //initailize all the attached command listeners
            CommandListenerAttribute[] listen = (CommandListenerAttribute[])GetType().GetCustomAttributes(typeof(CommandListenerAttribute), true);
            // Listener registration happens only when at least one CommandListenerAttribute is
            // present, so a type without them adds no listener to the RDT.
            String[] cmd = new String[listen.Length];
            if (cmd.Length > 0)
            {
                for (int i = 0; i < listen.Length; i++)
                {
                    cmd[i] = listen[i].Type;
                }
                // The listener is keyed by DID, so _DID must already be assigned before this line.
                ICommandsListener listener = new CommandsListener(DID, cmd);
                _env.RDT.AddCommandsListener(listener);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="env">the documentManager</param>
        /// <param name="parent">the parent of this document</param>
        /// <param name="did">the DID of the document</param>
        public Document(Environment env, IDocument parent, string did)
            : this(env, did)
        {
            // Same early exit as the chained constructor; a document built while closing is never
            // added to its parent.
            if (env.Closing || env.Closed)
                return;

            _parent = parent;
            // Adding to the parent's Children makes the parent hold this document; Delete and
            // SetParent remove it again.
            parent.Children.Add(this);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">the parent of this document</param>
        /// <param name="did">the DID of the document</param>
        public Document(IDocument parent, string did)
            : this(parent.GetEnvironment(), parent, did)
        {
        }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="env">the documentManager</param>
        public Document(Environment env)
            : base(env)
        {
            if (env.Closing || env.Closed)
                return;

            // IsInitializing stays true while commands are built and the environment is notified,
            // so handlers can tell construction apart from later changes.
            _isInitializing = true;
            // This constructor generates its own DID instead of taking one from the caller.
            _DID = KeyGen.Instance.GenerateNewGuid();
            _attachedViewsID = new StringCollection();
            _commands = new CommandsCollection();

            // Virtual call from a base constructor: a derived override runs before the derived
            // constructor body, so it must not depend on derived fields.
            InitializeCommands();

            // The environment is told about the document before IsInitializing is reset and before
            // any parent link is set by chained constructors.
            _env.OnDocumentConstructed(this);

            _isInitializing = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="env">the documentManager</param>
        /// <param name="parent">the parent of this document</param>
        public Document(Environment env, IDocument parent)
            : this(env)
        {
            if (env.Closing || env.Closed)
                return;

            _parent = parent;
            parent.Children.Add(this);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">the parent of this document</param>
        public Document(IDocument parent)
            : this(parent.GetEnvironment(), parent)
        {

        }
        #endregion

        /// <summary>
        /// Determines if the document is initializing
        /// </summary>
        public bool IsInitializing
        {
            get { return _isInitializing; }
            set { _isInitializing = value; }
        }


        /// <summary>
        /// Depending on the document this method will setup specific commands and 
        /// command listeners that are suppost to handle changes in the document
        /// </summary>
        protected virtual void InitializeCommands()
        {
            // get commands attached to this document type 
            AttachCommandAttribute[] attach = (AttachCommandAttribute[])GetType().GetCustomAttributes(typeof(AttachCommandAttribute), true);
            Type type = GetType();
            Assembly assembly = Assembly.GetAssembly(type);
            if (attach.Length > 0)
            {
                for (int i = 0; i < attach.Length; i++)
                {
                    //match mask with current host 
                    if ((attach[i].SupportedHosts & _env.Type) > 0)
                    {
                        if (attach[i].Args != null)
                        {
                            object[] op = new object[] { this, attach[i].Args };
                            // If FindType returns null, CreateInstance throws, unlike
                            // InitializeContextCommands, which skips unknown types.
                            ICommand element = (ICommand)System.Activator.CreateInstance(_env.PackageManager.FindType(attach[i].Type), op);

                            _commands.Add(element);
                        }
                        else
                        {
                            object[] op = new object[] { this };
                            ICommand element = (ICommand)System.Activator.CreateInstance(_env.PackageManager.FindType(attach[i].Type), op);

                            _commands.Add(element);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depending on the document this method will setup specific 
        /// command listeners that are suppost to handle changes in the document
        /// </summary>
        protected virtual void InitializeCommandListeners()
        {
            //initailize all the attached command listeners
            CommandListenerAttribute[] listen = (CommandListenerAttribute[])GetType().GetCustomAttributes(typeof(CommandListenerAttribute), true);
            string[] cmd = new string[listen.Length];
            if (cmd.Length > 0)
            {
                for (int i = 0; i < listen.Length; i++)
                {
                    cmd[i] = listen[i].Type;
                }
                // Needs DID; a subclass calling this before _DID is set would register a listener
                // with a null key.
                ICommandsListener listener = new CommandsListener(DID, cmd);
                _env.RDT.AddCommandsListener(listener);
            }
        }

        /// <summary>
        /// Deletes the document from the document manager
        /// </summary>
        public virtual void Delete()
        {
            // The parent's collection is updated first, then the RDT drops the document.
            if (_parent != null)
            {
                //parent removes it self from this document
                _parent.Children.Remove(this);
            }
            //document manager removes the document
            _env.RDT.RemoveDocument(this);
        }

        /// <summary>
        /// Handles unhandled command internal exceptions
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual bool HandleCommandException(ICommand cmd, Exception e)
        {
            return false;
        }

        /// <summary>
        /// Determines if the document is disposed
        /// </summary>
        public bool Disposed
        {
            get { return _disposed; }
        }


        /// <summary>
        /// Gets the document by the given document title
        /// </summary>
        /// <param name="title"></param>
        /// <returns>
        /// Returns the document with the given 
        /// document title, else it will return null if not found.
        /// </returns>
        /// <exception cref="System.NullReferenceException">Title is null</exception>   
        /// <exception cref="System.ArgumentException">Title is empty</exception>        
        virtual public IDocument GetDocumentByTitle(string title)
        {
            if (title == null)
                throw new NullReferenceException();

            // Null and empty titles are rejected before the search; the search compares titles
            // case-sensitively and only over direct children.
            if (title.Equals(string.Empty))
                throw new System.ArgumentException();

            for (int i = 0; i < Children.Count; ++i)
            {
                // A child whose Title is null throws here.
                if (Children[i].Title.Equals(title))
                {
                    return Children[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Registers a document listener to listen to document update events 
        /// like context changes and document updates type events
        /// </summary>
        /// <param name="docListener">the object to register</param>
        virtual public void RegisterDocumentListener(IDocumentListener docListener)
        {
        }

        /// <summary>
        /// Unregister a document listener from listening to document events
        /// </summary>
        /// <param name="docListener">the listener to unregister</param>
        virtual public void UnRegisterListener(IDocumentListener docListener)
        {
        }

        /// <summary>
        /// Registers a view to populate with updates
        /// </summary>
        /// <param name="view"></param>
        virtual public void RegisterView(IView view)
        {
            // Each call adds another handler, so registering the same view twice delivers every
            // update to it twice.
            OnDocumentUpdated += new Prism.Runtime.AES.Documents.DocumentUpdatedDelegate(view.OnDocumentUpdated);
            // The view's VID is recorded on register but not removed on UnRegisterView, so the
            // list keeps growing.
            _attachedViewsID.Add(view.VID);
        }
      
        /// <summary>
        /// Unregisters a view from a document
        /// </summary>
        /// <param name="view"></param>
        virtual public void UnRegisterView(IView view)
        {
            OnDocumentUpdated -= new Prism.Runtime.AES.Documents.DocumentUpdatedDelegate(view.OnDocumentUpdated);
        }

        /// <summary>
        /// Unregisters all registered views
        /// </summary>
        virtual public void UnregisterAllViews()
        {
        }

        /// <summary>
        /// This message handler is only raised when the command is not executed silently
        /// </summary>
        /// <param name="command"></param>
        /// <param name="e"></param>
        public virtual void OnProcessCommand(ICommand command, CommandEventArgs e)
        {

        }

        /// <summary>
        /// This message handler should be implemented to listen 
        /// to all commands before execution. This method is not raised
        /// when commands execute silently.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public virtual void OnCommandBeforeExecution(ICommand source, CommandBeforeExecutionArgs e)
        {
            // Looks up a public method named "CommandBeforeExecution_" followed by the command's
            // class name, e.g. CommandBeforeExecution_SaveCommand for a SaveCommand source.
            MethodInfo method = GetType().GetMethod("CommandBeforeExecution_" + source.GetType().Name);
            if (method != null)
            {
                try
                {
                    method.Invoke(this, new object[] { source, e });
                }
                catch (Exception ex)
                {
                    // Exceptions from the handler are reported and swallowed so one faulty handler
                    // does not abort command processing.
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, GetType().Name + "." + source.GetType().Name));                
                }
            }
        }

        /// <summary>
        /// This message handler is only raised when the command is not executed silently
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public virtual void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            // Same naming convention as before execution, with the "CommandExecutionFinished_"
            // prefix.
            MethodInfo method = GetType().GetMethod("CommandExecutionFinished_" + source.GetType().Name);
            if (method != null)
            {
                try
                {
                    method.Invoke(this, new object[] { source, e });
                }
                catch (Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, GetType().Name + "." + source.GetType().Name));
                }
            }


            // The RDT is notified even for silent executions; only the views' event below is
            // skipped when the command ran silently.
            if (_env != null && _env.RDT != null)
            {
                _env.RDT.OnDocumentUpdated(this, source, e);
            }

            if (source.ExecutedSilently == false)
            {
                if (OnDocumentUpdated != null)
                    OnDocumentUpdated(this, source, e);
            }
        }

        /// <summary>
        /// Occurs when an document updates
        /// </summary>
        public event DocumentUpdatedDelegate OnDocumentUpdated;

        /// <summary>
        /// Determines the last modified flag
        /// </summary>
        public long LastModified
        {
            get { return _lastUpdated; }
            set 
            { 
                _lastUpdated = value;
                // The timestamp propagates up to the root; the self-parent check stops a document
                // that is its own parent from recursing forever.
                if (Parent != null && Parent != this)
                {
                    Parent.LastModified = value;
                }
                RaisePropertyChanged("LastModified");
            }
        }


        /// <summary>
        /// Determines if the current document is dirty.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                _isDirty = value;
                if (value)
                {
                    // document is dirty, update timestamp
                    LastModified = System.DateTime.Now.ToUniversalTime().Ticks;
                    //mark parent as dirty
                    if (Parent != null && Parent != (IDocument)this)
                    {
                        // Dirty spreads upward to every ancestor, while clean spreads downward to
                        // every descendant; clearing a child does not clear its parent.
                        Parent.IsDirty = true;
                    }
                }
                else
                {
                    // document is not dirty, clean any children as dirty
                    foreach (IDocument child in this.Children)
                    {
                        child.IsDirty = false;
                    }
                }
            }
        }

        /// <summary>
        /// Determines if the document is read-only
        /// </summary>
        public virtual bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;

                //enforce readonly down th only for now
                for (int n = 0; n < Children.Count; ++n)
                {
                    // Read-only is pushed to all descendants; a later change on a child can
                    // override it only until the parent is set again.
                    Children[n].ReadOnly = value;
                }

                RaisePropertyChanged("ReadOnly");
            }
        }

        /// <summary>
        /// Determines if the Document is in remove state.Used to prevent childs 
        /// from removing itself and upadating the parent while it may delete it's chidlen
        /// and the parent.
        /// </summary>
        public bool IsInRemoveProcess
        {
            get { return _isInRemoveProcess; }
            set { _isInRemoveProcess = value; }
        }

        /// <summary>
        /// Gets the did
        /// </summary>
        virtual public string DID
        {
            get { return _DID; }
        }

        /// <summary>
        /// Determines if the document has children
        /// </summary>
        public bool HasChildren
        {
            // Checks the field instead of Children so that asking does not create the collection.
            get { return _docChildren != null && _docChildren.Count > 0; }
        }


        /// <summary>
        /// Determines the name of the document, 
        /// this is rather used for internal business
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == null)
                    value = string.Empty;

                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Determines the title of the document, 
        /// this is rather presented to the user
        /// </summary>
        virtual public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Returns a collection of commands
        /// </summary>
        public CommandsCollection Commands
        {
            get { return _commands; }
        }

        /// <summary>
        /// Returns this document's parent
        /// </summary>
        public IDocument Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Returns this documents root
        /// </summary>
        public IDocument Root
        {
            get
            {
                if (_parent == null)
                {
                    return this;
                }
                else
                {
                    // Stops at a document that is its own parent; longer cycles would still
                    // recurse without end.
                    if (_parent.Equals(this)) //no circle reference
                        return this;
                    else return Parent.Root;
                }
            }
        }

        /// <summary>
        /// Returns the document children collection
        /// </summary>
        public DocumentsCollection Children
        {
            get
            {
                if (_docChildren == null)
                {
                    // The collection is created lazily on first access and is owned by this
                    // document.
                    _docChildren = new DocumentsCollection(this);
                }

                return _docChildren;
            }
        }

        /// <summary>
        /// Creates an instance of a command with the given key by cloning a cached instance
        /// </summary>
        /// <param name="key"></param>
        /// <returns>      
        /// </returns>
        virtual public ICommand CreateCommand(string key)
        {
            // Throws if the key is missing; the cached command is cloned so callers never run the
            // shared instance.
            return (ICommand)_commands[key].Clone();
        }

        /// <summary>
        /// Refresh all the commands
        /// </summary>
        virtual public void RefreshCommands()
        {
        }

        /// <summary>
        /// Occurs when a command is executed successfully
        /// silently. This affects any document or view that is updated
        /// using command. Use it to communicate with the command.
        /// </summary>
        /// <param name="source"></param>
        virtual protected void CommandSilentExecutionFinished(ICommand source)
        {
        
        }

        /// <summary>
        /// Dipsose the document
        /// </summary>
        public virtual void Dispose()
        {
            // Repeated calls return at once; after the first call most fields are null and other
            // members may throw.
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // us foreach loop to dispose the commands
            if (_commands != null)
            foreach (ICommand command in _commands)
            {
                // Commands are disposed before the references are cleared; children are dropped
                // but not disposed here.
                command.Dispose();
            }

            _commands = null;
            _env = null;
            _parent = null;

            _attachedViewsID = null;
            _docChildren = null;
            RaisePropertyChanged("Disposed");
        }

        public virtual void Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer)
        {
        }
        
        /// <summary>
        /// Prints the document
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0} (name: {1}, did: {2})", Title, Name, DID);
        }
    }
}
