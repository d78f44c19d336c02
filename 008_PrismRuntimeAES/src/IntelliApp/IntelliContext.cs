using System;
using System.Windows;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Managers.Clipboard;
using Prism.Runtime.Common.Win32;

namespace Prism.Runtime.AES.IntelliApp
{
    // ---------------------------------------------------------
    /// <summary>
    /// Represents the most recent window context.
    /// </summary>
    // ---------------------------------------------------------
    public class IntelliContext : BindableObject, IDisposable
    {
        /// <summary>
        /// Holds the last focused sources by interface role. Each field is cleared when its source
        /// loses focus or is removed.
        /// </summary>
        private ICommandsManagedThemed _contextedManagedThemed;
        private ICopyPasteConsumer _contextedCopyPaste;
        private IIntelliPage _intelliPage;
        private IContext _currContext;
        private IIntelliDataObject _intelliDataObject;
        private Environment _env;
        private EnvironmentDocument _activeEnvDocument;
        private ToolDocument _currentToolDoc;
        private IContext _currentContextDocument;

        internal IntelliContext(Environment env)
            : base(env)
        {
            if (env == null)
                throw (Exceptions.NullReference("env"));

            _env = env;
        }

        /// <summary>
        /// Releases the references held by the context.
        /// </summary>
        public void Dispose()
        {
            _currentContextDocument = null;
            _currentToolDoc = null;
            _activeEnvDocument = null;
            _env = null;
            _intelliDataObject = null;
            _intelliPage = null;
            _contextedCopyPaste = null;
            _contextedManagedThemed = null;
        }

        #region Internal methods

        /// <summary>
        /// Called when a document is removed.
        /// </summary>
        /// <param name="document"></param>
        internal void TriggerDocumentRemoved(IDocument document)
        {
            // During shutdown, context changes are dropped so no events fire into closing
            // documents.
            if (_env.Closing || _env.Closed)
                return;

                // marshall the call
            if (_env.InvokeRequired)
            {
                // All context state changes on the host's UI thread.
                _env.Invoke(new IDocumentHandler(TriggerDocumentRemoved), document);
                return;
            }

            // remove theme if removed document
            if (document == this._contextedManagedThemed)
                _contextedManagedThemed = null;

            // remove copy/paste if removed document
            if (document == this._contextedCopyPaste)
            {
                // The clipboard must stop targeting the removed document before the reference is
                // dropped.
                ApplicationInstance.Instance.Clipboard.UpdateCopyPasteContext(null);
                _contextedCopyPaste = null;
            }

            // remove tool document context
            if (document == _currentToolDoc)
                _currentToolDoc = null;

            // Reported only when the removed document held the context.
            if (document == _currContext)
                OnContextChanged(null);

            if (document == _intelliPage)
                OnPageContextChanged(null);

            if (document == _intelliDataObject)
                OnDataObjectContextChanged(null);

            // When the active environment document goes, its page and data object contexts go with
            // it. They are cleared before ActiveEnvDocument so listeners never see a page without
            // its document.
            if (document == _activeEnvDocument)
            {
                OnPageContextChanged(null);
                OnDataObjectContextChanged(null);
                // uses non-standard event
                ActiveEnvDocument = null;
            }
        }

        /// <summary>
        /// Called when a document gains the ongoing context.
        /// </summary>
        /// <param name="source"></param>
        internal void TriggerDocumentGainedContext(IContext source)
        {
            if (_env.Closing || _env.Closed)
                return;

            // marshall the call
            if (_env.InvokeRequired)
            {
                _env.Invoke(new IContextHandler(TriggerDocumentGainedContext), source);
                return;
            }

            if (source == null)
                return;

            // The previous tool document is deactivated first when a different tool document
            // gains context, so its lost-context handling does not clear the new context.
            if (source is ToolDocument && _currentToolDoc != null && !_currentToolDoc.Equals(source))
                _currentToolDoc.Deactivate();

            // The theme target is tracked only in the desktop host.
            if (source is ICommandsManagedThemed && ApplicationInstance.Instance.ApplicationType == HostApplicationType.Desktop)
            {
                _contextedManagedThemed = source as ICommandsManagedThemed;
            }

            if (source is ICopyPasteConsumer)
            {
                _contextedCopyPaste = source as ICopyPasteConsumer;
                ApplicationInstance.Instance.Clipboard.UpdateCopyPasteContext(_contextedCopyPaste);
            }

            // Order matters here. The environment document is switched first, then the general
            // context, then the data object and page, so listeners to the later events see the new
            // active document.
            if (source is EnvironmentDocument)
                OnEnvDocContextChanged(source as EnvironmentDocument);

            OnContextChanged(source);

            if (source is IIntelliDataObject)
                OnDataObjectContextChanged(source as IIntelliDataObject);

            if (source is IIntelliPage)
                OnPageContextChanged(source as IIntelliPage);

            if (source is ToolDocument)
                _currentToolDoc = (ToolDocument)source;

            if (source is IPrismContext)
            {
                IPrismContext context = source as IPrismContext;
                if (context.UpdateTaskPane)
                {
                    if (_env.GetEnvironmentWindow().Taskpane != null)
                        _env.GetEnvironmentWindow().Taskpane.UpdateContext(context.ContextType);
                }
            }

            // Recorded before listeners run, so ActiveContextDocument already points to the new
            // source inside their callbacks.
            _currentContextDocument = source;

            // trigger notifications
            string typeName = source.GetType().ToString();
            // Listeners are keyed by the full runtime type name, so a listener registered for a
            // base type or interface is not notified.
            if (_env.RDT.DocumentListenerTable.ContainsKey(typeName))
            {
                DocumentListenerCollection collection = _env.RDT.DocumentListenerTable[typeName];

                for (int i = 0; i < collection.Count; i++)
                    collection[i].OnDocumentGainedContext(source, EventArgs.Empty);
            }

            // refresh the menus when the environment document gains focus IF
            // this new context belongs to an environment document.
            if (_env.CommandManager != null && source.Root is EnvironmentDocument)
            {
                _env.CommandManager.RefreshCommandHandlers();
            }
        }

        /// <summary>
        /// Called when a document loses the context.
        /// </summary>
        /// <param name="source"></param>
        internal void TriggerDocumentLostContext(IContext source)
        {
            if (_env.Closing || _env.Closed)
                return;

            // marshall the call
            if (_env.InvokeRequired)
            {
                _env.Invoke(new IContextHandler(TriggerDocumentLostContext), source);
                return;
            }

            if (source == null)
                return;

            // Checked again because a marshalled call can arrive after shutdown began.
            if (_env.Closing || _env.Closed)
                return;

            // remove theme if removed document
            if (source is ICommandsManagedThemed)
                _contextedManagedThemed = null;

            // remove copy/paste if removed document
            if (source is ICopyPasteConsumer)
            {
                ApplicationInstance.Instance.Clipboard.UpdateCopyPasteContext(null);
                _contextedCopyPaste = null;
            }

            if (source is EnvironmentDocument)
            {
                OnPageContextChanged(null);
                OnDataObjectContextChanged(null);
                ActiveEnvDocument = null;

                // clear task pane context
                if (_env.GetEnvironmentWindow() != null &&
                    _env.GetEnvironmentWindow().Taskpane != null)
                    _env.GetEnvironmentWindow().Taskpane.UpdateContext(PrismContextType.Empty);
            }

            OnContextChanged(null);

            if (source is IIntelliDataObject)
                OnDataObjectContextChanged(null);

            if (source is IIntelliPage)
            {
                OnPageContextChanged(null);
                OnDataObjectContextChanged(null);
            }

            if (source is ToolDocument)
                _currentToolDoc = null;

            // trigger notifications
            string typeName = source.GetType().ToString();
            if (_env.RDT.DocumentListenerTable.ContainsKey(typeName))
            {
                DocumentListenerCollection collection = _env.RDT.DocumentListenerTable[typeName];

                for (int i = 0; i < collection.Count; i++)
                    collection[i].OnDocumentLostContext(source, EventArgs.Empty);
            }

            // refresh the menus when the environment document loses focus and there is no other
            // environment context on the desktop.
            if (source.Root is EnvironmentDocument && _env.CommandManager != null)
            {
                // Menus refresh only when no sibling still holds context. This avoids a refresh
                // between two children of the same parent.
                if (source.Parent == null || 
                    (source.Parent as IContext).NextContextedChildren == null ||
                     (source.Parent as IContext).NextContextedChildren.Length == 0)
                {
                    _env.CommandManager.RefreshCommandHandlers();
                }
            }
        }

        /// <summary>
        /// Set the context for the page.
        /// </summary>
        /// <param name="page">The page that has the focus.</param>
        internal void OnPageContextChanged(IIntelliPage page)
        {
            // Each On...ContextChanged raises its event only on an actual change. Setting the same
            // value twice raises it once.
            if (page != _intelliPage)
            {
                _intelliPage = page;

                if (this.PageContextChanged != null)
                    this.PageContextChanged(page, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set the current context.
        /// </summary>
        /// <param name="document">The context that has the focus.</param>
        internal void OnContextChanged(IContext document)
        {
            if (document != _currContext)
            {
                _currContext = document;

                if (this.ContextChanged != null)
                    this.ContextChanged(document, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set the context for the data object
        /// </summary>
        /// <param name="dataObject">The data object that has the focus.</param>
        internal void OnDataObjectContextChanged(IIntelliDataObject dataObject)
        {
            if (dataObject != _intelliDataObject)
            {
                _intelliDataObject = dataObject;

                if (this.DataObjectContextChanged != null)
                    this.DataObjectContextChanged(dataObject, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Deactivates the previous environment document before switching. The event reports the
        /// new one, which may be null.
        /// </summary>
        internal void OnEnvDocContextChanged(EnvironmentDocument doc)
        {
            if (_env.Closing || _env.Closed)
                return;

            if (this.ActiveEnvDocument != doc)
            {
                if (ActiveEnvDocument != null &&!ActiveEnvDocument.Equals(doc))
                    ActiveEnvDocument.Deactivate();
                
                ActiveEnvDocument = doc;

                if (this.EnvDocContextChanged != null)
                    this.EnvDocContextChanged(ActiveEnvDocument, EventArgs.Empty);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Return matching trackable command bound to the IntelliAppContext
        /// </summary>
        /// <param name="name">Command Name.</param>
        /// <param name="leafOnly">Flag specifying if search should be limited to leaf docs.</param>
        /// <returns>ICommand.</returns>
        public ICommand GetContextedCommand(string name, bool leafOnly)
        {
            if (this.ActiveEnvDocument == null || _env.CommandManager == null)
                return null;

            // Only the name is used. leafOnly does not affect the lookup, and the lookup happens
            // only while an environment document is active.
            CommandHandler committer = _env.CommandManager.FindCommandHandler(name);

            if (committer == null)
                return (null);

            return (committer.Command);
        }

        /// <summary>
        /// Returns true if the supplied command is trackable and located in the IntelliAppContext.
        /// </summary>
        /// <param name="name">Command name.</param>
        /// <param name="leafOnly">Flag specifying if search should be limited to leaf docs.</param>
        /// <returns></returns>
        public bool HasContextedCommand(string name, bool leafOnly)
        {
            return !(GetContextedCommand(name, leafOnly) == null);
        }

        /// <summary>
        /// Triggers whenever the context has changed.
        /// </summary>
        public event EventHandler ContextChanged;

        /// <summary>
        /// Triggers whenever the data object context is changed.
        /// </summary>
        public event EventHandler DataObjectContextChanged;

        /// <summary>
        /// Triggers whenever the page context has changed.
        /// </summary>
        public event EventHandler PageContextChanged;

        /// <summary>
        /// Triggers whenever the environment document context has changed.
        /// </summary>
        public event EventHandler EnvDocContextChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets flag representing whether or not we are in a "restricted" context.
        /// </summary>
        public bool IsRestrictedContext
        {
            get { return (_currentContextDocument != null && _currentContextDocument.RestrictedContext); }
        }

        /// <summary>
        /// Get the contexted Managed Themed object.  May be null is context provided doesn't support this interface.
        /// </summary>
        public ICommandsManagedThemed ContextManagedThemed
        {
            get { return _contextedManagedThemed; }
        }

        /// <summary>
        /// Get the contexted copy/paste consumer.
        /// </summary>
        public ICopyPasteConsumer ICopyPasteConsumer
        {
            get { return _contextedCopyPaste; }
        }

        /// <summary>
        /// Gets/Set the current user context.
        /// </summary>
        public EnvironmentDocument ActiveEnvDocument
        {
            get
            {
                return _activeEnvDocument;
            }

            private set
            {
                if (_activeEnvDocument == value)
                    return;

                _activeEnvDocument = value;

                RaisePropertyChanged("ActiveEnvDocument");
            }
        }

        /// <summary>
        /// Gets the current document context.
        /// </summary>
        public IContext ActiveContextDocument
        {
            get { return _currentContextDocument; }
        }

        /// <summary>
        /// Gets IThemed object that is the managed theme context.
        /// </summary>
        /// <remarks>
        /// Covers naked themed objects and the case of a single frameless
        /// host for a themed object.
        /// </remarks>
        public IThemed ContextedThemed
        {
            get 
            {
                // Reads through _env.IntelliContext rather than this instance's own fields.
                if (_env == null || _env.IntelliContext.ActiveEnvDocument == null || _env.Closed)
                    return (null); 

                // must be exactly one child of the env document 
                // and that child must be either IThemed or a FramelessHosted IThemed.
                if (_env.IntelliContext.ActiveEnvDocument.ContextDocuments.Count != 1)
                    return null;

                IThemed t = _env.IntelliContext.ActiveEnvDocument.ContextDocuments[0] as IThemed;

                if (t == null)
                    return null;

                // One level of unwrapping: a host whose first child is themed yields that child.
                if (t.ContextDocuments.Count > 0 &&
                    t.ContextDocuments[0] is IThemed)
                    t = t.ContextDocuments[0] as IThemed;

                return t;
            }
        }

        /// <summary>
        /// Delegate for a context observer.
        /// </summary>
        public delegate void IContextHandler(IContext document);

        /// <summary>
        /// Delegate for a document observer.
        /// </summary>
        public delegate void IDocumentHandler(IDocument document);


        /// <summary>
        /// Gets the type of the current Intelli Page.
        /// </summary>
        public IntelliPageType PageType
        {
            get
            {
                if (IntelliPage == null)
                    return IntelliPageType.None;

                return IntelliPage.PageType;
            }
        }

        /// <summary>
        /// Retrieves the page context object.
        /// </summary>
        public IIntelliPage IntelliPage
        {
            get { return this._intelliPage; }
        }

        /// <summary>
        /// Gets the DID of the current data source.
        /// </summary>
        public string DataSourceDID
        {
            get
            {
                if (IntelliDataObject == null)
                    return null;

                return IntelliDataObject.DataSourceDID;
            }
        }

        /// <summary>
        /// Retrieves the data object context.
        /// </summary>
        public IIntelliDataObject IntelliDataObject
        {
            get { return this._intelliDataObject; }
        }

        #endregion
    }
}
