using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Tools;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Documents
{
    /// <summary>
    /// Represents an Agnosting IDocument
    /// </summary>
    public class ContextDocument : Document, IContext
    {
        /// <summary>
        /// Holds the requested child DIDs only while UpdateContext runs; null at all other times.
        /// </summary>
        private string[] _nextContextChildren = null;

        /// <summary>
        /// Determines if the document is currently mainting context,
        /// here in order to suspend indivudual updates for childrend items
        /// </summary>
        protected bool _isUpdatingContext = false;

        /// <summary>
        /// Determines if we should suspend context raise events
        /// </summary>
        private bool _suspendContextNotifications = false;

        /// <summary>
        /// List of all the content documents
        /// </summary>
        private ContextCollection _contextDocList = null;

        /// <summary>
        /// Determines if the document is in context 
        /// (i.e. the document was strangled to , DID property)
        /// </summary>
        protected bool _hasContext = false;

        /// <summary>
        /// The context commands of the document
        /// </summary>
        protected CommandsCollection _contextCommands;

        /// <summary>
        /// Determines if the document has a restricted contexted such
        /// as the case for primary windows documents.
        /// </summary>
        protected bool _restrictedContext = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="env">the documentManager</param>
        /// <param name="did">DID of the document</param>
        internal ContextDocument(Environment env, string did)
            : base(env, did)
        {

            // On a closing environment the context fields stay null, so context members must not
            // be used on such an instance.
            if (env.Closing || env.Closed)
                return;

            _contextCommands = new CommandsCollection();
            _contextDocList = new ContextCollection(this);
            _hasContext = false;
           

            InitializeContextCommands();

            _env.OnContextDocumentConstructed(this);

            // Setting ReadOnly also pushes the environment's value down to any children already
            // attached.
            this.ReadOnly = _env.ReadOnly;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="env">the documentManager</param>
        /// <param name="parent">the parent of this document</param>
        /// <param name="did">DID of the document</param>
        public ContextDocument(Environment env, IDocument parent, string did)
            : base(env, parent, did)
        {
            if (env.Closing || env.Closed)
                return;

            _contextCommands = new CommandsCollection();
            _contextDocList = new ContextCollection(this);
            _hasContext = false;
           
            InitializeContextCommands();

            _env.OnContextDocumentConstructed(this);

            this.ReadOnly = _env.ReadOnly;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">the parent document</param>
        /// <param name="did">the DID of the document</param>
        public ContextDocument(IDocument parent, string did) : this(parent.GetEnvironment(), parent, did)
        {
        }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="env">the documentManager</param>
        internal ContextDocument(Environment env)
            : base(env)
        {
            if (env.Closing || env.Closed)
                return;

            _contextCommands = new CommandsCollection();
            _contextDocList = new ContextCollection(this);
            _hasContext = false;

            InitializeContextCommands();

            _env.OnContextDocumentConstructed(this);

            this.ReadOnly = _env.ReadOnly;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="env">the documentManager</param>
        /// <param name="parent">the parent of this document</param>
        public ContextDocument(Environment env, IDocument parent)
            : base(env, parent)
        {
            // This overload leaves _hasContext at its default and notifies the environment through
            // the virtual OnContextDocumentContructed instead of calling it directly.
            if (env.Closing || env.Closed)
                return;

            _contextCommands = new CommandsCollection();
            _contextDocList = new ContextCollection(this);

            InitializeContextCommands();
            // Subclasses can override this hook; the base just reports construction to the
            // environment.
            OnContextDocumentContructed();

            this.ReadOnly = _env.ReadOnly;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">the parent of this document</param>
        public ContextDocument(IDocument parent)
            : this(parent.GetEnvironment(), parent)
        {

        }
        #endregion

        /// <summary>
        /// Determines if we are currently restraining the context
        /// of a document to a specific series of document children
        /// </summary>
        public bool RestrictedContext
        {
            get { return _restrictedContext; }
        }


        /// <summary>
        /// Determines the document is currently mainting context
        /// </summary>
        public bool IsUpdatingContext
        {
            get { return _isUpdatingContext; }
        }


        /// <summary>
        /// Returns the next set of children that we can update context 
        /// such as the case where the Document.UpdateContext is being used 
        /// with a new set of documents
        /// </summary>
        public string[] NextContextedChildren
        {
            get { return _nextContextChildren; }
        }


        /// <summary>
        /// Determines if we should suspend content changed notifications
        /// </summary>
        public bool SuspendContextNotifications
        {
            get { return _suspendContextNotifications; }
            set { _suspendContextNotifications = value; }
        }


        /// <summary>
        /// The context commands collection
        /// </summary>
        public CommandsCollection ContextCommands
        {
            get { return _contextCommands; }
        }

        /// <summary>
        /// Returns a collection of all the context documents
        /// </summary>
        public ContextCollection ContextDocuments
        {
            get { return _contextDocList; }
        }

        /// <summary>
        /// Returns a boolean determining if the document is in current context
        /// </summary>
        public bool IsActiveContext
        {
            get { return _hasContext; }
        }

        /// <summary>
        /// Determines if this document has a a context parent
        /// </summary>
        public bool IsInContext
        {
            get
            {
                if (Parent == null) return false;
                else
                {
                    if (Parent is ContextDocument)
                    {
                        // True only when the parent is a ContextDocument that lists this document
                        // among its context documents; being a plain child is not enough.
                        return (Parent as ContextDocument).ContextDocuments.Contains(this);
                    }
                    else return false;
                }
            }
        }

        /// <summary>
        /// Determines if the document as children in context
        /// </summary>
        public bool HasChildrenInContext
        {
            get { return ContextDocuments.Count > 0; }
        }

        /// <summary>
        /// Dispose the document
        /// </summary>
        public override void Dispose()
        {
            // no need to work here, already disposed
            if (Disposed)
            {
                return;
            }

            // The base sets Disposed first, so a second call returns at the check above.
            base.Dispose();

            //us foreach loop to dispose all  commands
            if (_contextCommands != null)
            {
                foreach (Prism.Runtime.AES.Commands.Command command in _contextCommands)
                {
                    command.Dispose();
                }
            }

            _contextCommands  = null;
            _contextDocList= null;
        }

        /// <summary>
        /// Executes a command of a specific type in the view
        /// </summary>
        /// <typeparam name="TCommand"></typeparam>
        public void Execute<TCommand>()
            where TCommand : ICommand
        {
            (this.Command<TCommand>()).Execute();
        }

        /// <summary>
        /// Gets an instance of the command of a specific type
        /// </summary>
        /// <typeparam name="TCommand"></typeparam>
        /// <returns></returns>
        public TCommand Command<TCommand>()
            where TCommand : ICommand
        {
            TCommand command =
                ContextCommands.OfType<TCommand>().FirstOrDefault();

            // The cached instance is never returned; each call gets a clone.
            if (command == null)
                throw new Exception(string.Format(
                    "The command, {0}, was not found in {1}",
                    typeof(TCommand).Name,
                    GetType().Name));
            else return (TCommand)command.Clone();
        }

        /// <summary>
        /// Updates the state of an attached command
        /// </summary>
        /// <param name="cmd"></param>
        public void UpdateAttachedCommandState(IStateCommand cmd)
        {
            if (cmd == null) return;

            // Missing keys are ignored, and a stored command that is not an IStateCommand causes a
            // null dereference.
            if (this.ContextCommands.ContainsKey(cmd.Name))
            {
                ((this.ContextCommands[cmd.Name]) as IStateCommand).State = cmd.State;
            }
        }

        /// <summary>
        /// Updates the command state
        /// </summary>
        /// <param name="key"></param>
        /// <param name="newstate"></param>
        public void UpdateCommandState(string key, bool newstate)
        {
            if (this.ContextCommands.ContainsKey(key))
            {
                ICommand ocmd = this.ContextCommands[key];
                // The setter runs only on a real change, so no change notification fires for equal
                // values.
                if (ocmd.Enabled != newstate)
                    ocmd.Enabled = newstate;
            }
        }

        /// <summary>
        /// Updates the state command
        /// </summary>
        /// <param name="key"></param>
        /// <param name="newstate"></param>
        public void UpdateStateCommand(string key, bool newstate)
        {
            IStateCommand scmd = null;
            if (this.ContextCommands.ContainsKey(key))
            {
                scmd = this.ContextCommands[key] as IStateCommand;
                if (scmd != null)
                {
                    if (scmd.State != newstate)
                        scmd.State = newstate;
                }
            }
        }

        /// <summary>
        /// Occurs when all plugins are loaded and we are ready to create a document
        /// </summary>
        virtual protected void OnContextDocumentContructed()
        {
            _env.OnContextDocumentConstructed(this);
        }

        /// <summary>
        /// Initialize the various contextual commands that belone to this ContextDocument
        /// </summary>
        virtual protected void InitializeContextCommands()
        {
            // the environment might close while we are still constructing
            // a contextual document (from a contstructor or something
            // else...) so just bail out
            if (_env.Closing || _env.Closed)
                return;


            // if this is a iThemeable document then attacht the iTheme commands
            if (this is Prism.Runtime.AES.IntelliTheme.IThemed)
            {
                // Themed documents get their theme commands before the attribute-based ones are
                // added.
                IntelliThemeDocument.AttachCommands((this as Prism.Runtime.AES.IntelliTheme.IThemed));
            }

            //get commands attached to the inherited class
            // get commands attached to this document type 
            AttachContextCommandAttribute[] attach = (AttachContextCommandAttribute[])GetType().GetCustomAttributes(typeof(AttachContextCommandAttribute), true);
            if (attach.Length > 0)
            {
                for (int i = 0; i < attach.Length; i++)
                {
                    //match mask with current host 
                    if ((attach[i].SupportedHosts & _env.Type) > 0)
                    {
                        Prism.Runtime.AES.Commands.ICommand cmd = null;
                        object[] op = null;
                        if (attach[i].Args != null)
                        {
                            op = new object[] { this, attach[i].Args };
                        }
                        else
                        {
                            op = new object[] { this };
                        }

                        //create instance of command
                        Type type = _env.PackageManager.FindType(attach[i].Type);
                        // Unknown command types are skipped silently rather than throwing.
                        if (type != null)
                        {
                            cmd = (Prism.Runtime.AES.Commands.ICommand)System.Activator.CreateInstance(type, op);
                            _contextCommands.Add(cmd);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Creates an instance of a context command with the given key
        /// </summary>
        /// <param name="key">the context command key to create</param>
        /// <returns>a context enabled command</returns>
        virtual public ICommand CreateContextCommand(string key)
        {
            if (!ContextCommands.ContainsKey(key))
                throw new KeyNotFoundException("Create Context Command for: " + GetType().Name + ", Command: " + key);

            ICommand command = (ICommand)_contextCommands[key].Clone();
            return command;
        }

        /// <summary>
        /// Registers a view to populate with updates
        /// </summary>
        /// <param name="view"></param>
        override public void RegisterView(IView view)
        {
            base.RegisterView(view);

            OnContextChanged += new DocumentChangedContext(view.OnDocumentChangedContext);
            OnContextGained += new DocumentGainedContext(view.OnDocumentGainedContext);
            OnContextLost += new DocumentLostContext(view.OnDocumentLostContext);

            view.OnDocumentAttached(this);
        }

        /// <summary>
        /// Unregisters a view from a document
        /// </summary>
        /// <param name="view"></param>
        override public void UnRegisterView(IView view)
        {
            base.UnRegisterView(view);

            OnContextChanged -= new DocumentChangedContext(view.OnDocumentChangedContext);
            OnContextGained -= new DocumentGainedContext(view.OnDocumentGainedContext);
            OnContextLost -= new DocumentLostContext(view.OnDocumentLostContext);

            view.OnDocumentDetached(this);
        }

        #region
        /// <summary>
        /// Occurs when a document chnages context
        /// </summary>
        public event DocumentChangedContext OnContextChanged;

        /// <summary>
        /// Occurs when a document has lostcontext
        /// </summary>
        public event DocumentLostContext OnContextLost;

        /// <summary>
        /// Occurse when a document has gained context
        /// </summary>
        public event DocumentGainedContext OnContextGained;
        #endregion

        public override void SetParent(ContextDocument parent)
        {
            // Reference comparison; moving to the current parent is a no-op.
            if (Parent == parent)
            {
                return;
            }

            if (Parent != null)
            {
                IContext oldContext = Parent as IContext;
                // Context is dropped before the child is removed, so lost-context handlers still
                // see the old parent.
                if (oldContext != null && oldContext.ContextDocuments.ContainsKey(this.DID))
                {
                    oldContext.ContextDocuments.Remove(this);
                    DeactivateContext();        
                }
            
                Parent.Children.Remove(this);
          
                _parent = null;

                if (this is IThemed)
                {
                    (this as IThemed).Theme.Host = null;
                }
            }

            if (parent != null)
            {
                // If the new parent already holds a child with this DID, _parent is not set and
                // the document stays parentless.
                if (!parent.Children.ContainsKey(this.DID))
                {
                    parent.Children.Add(this);
                    _parent = parent;
                }

                if (this is IThemed)
                {
                    (this as IThemed).Theme.Host = this as IThemed;
                }
            }
        }

        /// <summary>
        /// Deletes the document from the document manager
        /// </summary>
        public override void Delete()
        {
            // Removal from the parent's context list must happen before base.Delete clears it from
            // Children.
            if (Parent is IContext)
            {
                (Parent as IContext).ContextDocuments.Remove(this);
            }
            base.Delete();
        }

        /// <summary>
        /// Activates the document context
        /// </summary>
        virtual public void ActivateContext()
        {
            //move document to last parent context document index
            if (this != Root && Parent != null && Parent is IContext)
            {
                IContext icon = Parent as IContext;
                // Moving to the last index keeps the most recently activated child at the end of
                // the parent's context list.
                icon.ContextDocuments.MoveToLastIndex(this);
            }

            _hasContext = true;
            if (_env.IntelliContext != null)
                _env.IntelliContext.TriggerDocumentGainedContext(this);

            if (OnContextGained != null)
                OnContextGained(this, new EventArgs());

            //recursively activate context
            for (int i = 0; i < _contextDocList.Count; ++i)
            {
                // Assumes every context entry implements IContext; a null here throws.
                IContext c = _contextDocList[i] as IContext;
                c.ActivateContext();
            }
        }

        /// <summary>
        /// Dactivates the document context
        /// </summary>
        virtual public void DeactivateContext()
        {
            _hasContext = false;
            if (_env.IntelliContext != null)
                _env.IntelliContext.TriggerDocumentLostContext(this);

            if (OnContextLost != null)
                OnContextLost(this, new EventArgs());
        }

        /// <summary>
        /// Updates the contextual information of a document and all attached document children
        /// </summary>
        /// <param name="values"></param>
        virtual public void UpdateContext(params string[] values)
        {
            if (Disposed) return;

            // Null is treated as an empty list, which clears all context children.
            if (values == null) values = new string[0];

            _isUpdatingContext = true;
            _nextContextChildren = values;

            // The context list is rebuilt from scratch, so children not named in values leave
            // context without a lost-context event.
            _contextDocList.Clear();

            //check cominations for 
            if (values.Length == 0)
            {
                // With no values, this document reactivates itself only when its parent still
                // holds it in context.
                if (IsInContext)
                {
                    ActivateContext();
                }
            }
            else
            {
                for (int i = 0; i < values.Length; ++i)
                {
                    // Unknown DIDs are skipped; disposed children are reported and left out.
                    if (Children.ContainsKey(values[i]))
                    {
                        if (_docChildren[values[i]].Disposed == true)
                        {
                            ErrorReporting.Assert(false, "Document", "UpdateContext", _docChildren[values[i]].GetType().Name + " was already disposed");                           
                        }
                        else
                        {
                            // Children are added to the list but not activated here;
                            // ActivateContext must be called to cascade.
                            _contextDocList.Add(Children[values[i]] as IContext);
                        }
                    }
                }
            }


            _nextContextChildren = null;
            _isUpdatingContext = false;

        }

        /// <summary>
        /// Removes all the children in context from the document manager
        /// </summary>
        public void ClearChildDocuments()
        {
            _contextDocList.Clear();
            // Always removes index 0 until empty, since removal shifts the remaining children
            // down.
            while (Children.Count > 0)
            {
                string DID = _docChildren[0].DID;
                _docChildren.Remove(DID);
                GetEnvironment().RDT.RemoveDocument(DID);
            }
        }

        /// <summary>
        /// removes a documents children
        /// </summary>
        /// <param name="documents"></param>
        public void RemoveDocumentChildren(string[] documents)
        {
            if( documents==null) return;
            if( documents.Length ==0 ) return;

            for(int i=0;i<documents.Length;i++)
            {
                if( Children.ContainsKey(documents[i]) )
                {
                    Children.Remove(documents[i]);
                    // Context membership is cleared alongside the child so the two lists stay in
                    // step.
                    if(_contextDocList.ContainsKey(documents[i]) == true)
                    {
                        _contextDocList.Remove(documents[i]);
                    }
                    GetEnvironment().RDT.RemoveDocument(documents[i]);
                }

            }

        }

        /// <summary>
        /// removes all document children in context
        /// </summary>
        public void RemoveDocumentChildrenInContext()
        {
            if( ContextDocuments.Count ==0 ) return;

            // The loop reads ContextDocuments by index while removing from Children; the context
            // list itself is cleared only after the loop.
            for(int i=0;i<ContextDocuments.Count;i++)
            {
                Children.Remove(ContextDocuments[i]);
                GetEnvironment().RDT.RemoveDocument(ContextDocuments[i]);
            }
            ContextDocuments.Clear();
        }
    }
}
