using System;
using System.Threading;
using System.Xml;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Views;

using LanveRel.InformationSourceManager;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Query
{
	public abstract class QueryWrapBase : BindableObject, IQueriable, IIntelliDataObject, IContext, IDocument, IHierarchy, IDocumentSerialize
	{

		#region Class Properties And Attributes

		private Environment	_env;

		private string _dsdid;
		private string _id;
		private bool _error;
		private bool _disposed;
		private IntelliQuery _result;
		private IQuery _query;

		protected QueryThread _qthread;
		private object _tag;

		private WeakEvent<EventArgs> _beforeExecutionFinished;
		private WeakEvent<EventArgs> _executionFinished;

		/// <summary>
		/// Describes behavior when the IsInScopeHierarchy flag is set true
		/// </summary>
		public bool IsInScopeHierarchy { get; set; }

		/// <summary>
		/// once a query is done executing, this property will be valid
		/// </summary>
		public IntelliQuery Result
		{
			get { return _result; }
		}

        public object Tag
        {
            set { _tag = value; }
            get { return _tag; }
        }
		#endregion

		/// <summary>
		/// The environment is handed to BindableObject and also kept for GetEnvironment.
		/// </summary>
		protected QueryWrapBase(Environment env, string id, string dsdid) : base(env)
		{
			// All three arguments are required; the id backs DID and cannot change after
			// construction, while DataSourceDID may be reassigned.
			PrismNullArgumentException.VerifyNotNull(env, "env");
			PrismNullArgumentException.VerifyNotNull(id, "id");
			PrismNullArgumentException.VerifyNotNull(dsdid, "dsdid");
			_id = id;
			_dsdid = dsdid;
			_env = env;
		}

		#region IIntell...

		/// <summary>
		/// Stores the thread in _qthread; thread_ExecutionFinished unsubscribes from the thread
		/// that finished, so a second call on another thread before completion is reported too.
		/// </summary>
		public virtual void RunQuery(QueryThread thread, bool async, bool isThreadSafe)
		{
			PrismNullArgumentException.VerifyNotNull(thread, "thread");
			_qthread = thread;
			// The handler is attached before the query starts so that a run finishing
			// synchronously still reaches it; if the thread refuses the query, it is detached
			// again so no stale subscription remains.
			_qthread.ExecutionFinished += thread_ExecutionFinished;
			// The query is wrapped as a single-item collection built from this object, so the
			// thread later reports the outcome back through UpdateQueriable.
			if(!_qthread.Query(new IntelliQueryCollection(IntelliQuery.Create(this)), async, isThreadSafe))
				_qthread.ExecutionFinished -= thread_ExecutionFinished;
		}

        /// <summary>
        /// Event is raised immediately before ExecutionFinished is raised.
        /// </summary>
        public event EventHandler BeforeExecutionFinished
		{
			add
			{
                // The weak event is created lazily on the first subscription and discarded when
                // the last one leaves, so a null field means no listeners.
                if (_beforeExecutionFinished == null)
                {
                    _beforeExecutionFinished = new WeakEvent<EventArgs>("beforeExecutionFinished");
                }
                _beforeExecutionFinished.Add(value);
            }
			remove
			{
                if (_beforeExecutionFinished == null)
                {
                    return;
                }
                _beforeExecutionFinished.Remove(value);
                if (_beforeExecutionFinished.IsEmpty)
                {
                    _beforeExecutionFinished = null;
                }
            }
		}

        public event EventHandler ExecutionFinished
        {
			add
			{
                // Same lazy create and discard rule as BeforeExecutionFinished;
                // thread_ExecutionFinished relies on the null check.
                if (_executionFinished == null)
                {
                    _executionFinished = new WeakEvent<EventArgs>("executionFinished");
                }
                _executionFinished.Add(value);
            }
			remove
			{
                if (_executionFinished == null)
                {
                    return;
                }
                _executionFinished.Remove(value);
                if (_executionFinished.IsEmpty)
                {
                    _executionFinished = null;
                }
            }
        }

		public virtual void UpdateQueriable(IIntelliQuery queryResult, QueryResult result)
		{
			// Result and the error flag are set before BeforeExecutionFinished is raised, so
			// listeners of both events already see the final state.
			_result = queryResult as IntelliQuery;
			_error = queryResult.IsError;
			if (_beforeExecutionFinished != null)
			{
				_beforeExecutionFinished.Raise(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Settable so callers can clear or force the error state between runs; UpdateQueriable
		/// overwrites it on every result.
		/// </summary>
		public bool InQueryErrorState
		{
			get { return _error; }
			set { _error = value; }
		}

		#endregion

		#region IIntelliQueriable

		public IQuery Query
		{
			get { return _query; }
			protected set { _query = value; }
		}

		public virtual string DataSourceDID
		{
			get { return _dsdid; }
			set { _dsdid = value; }
		}

		#endregion

		#region IIntelliDataObject Implementation
		
		#region IContext Implementation
		
		/// <summary>
		/// Gets a value indicating whether this document restricts its context to its linked panel.
		/// </summary>
		/// <value>
		/// true if restrict context; otherwise, false.
		/// </value>
		public bool RestrictedContext
		{
			get { return false; }
		}

		/// <summary>
		/// Creates a context sensitive command, this is were you will get commands like Load More from the context document.
		/// </summary>
		/// <param name="key">Use the key to select the command.</param>
		/// <returns>Returns the command.</returns>
		public virtual ICommand CreateContextCommand(string key)
		{
			return null;
		}

		bool IContext.IsUpdatingContext
		{
			get { return false; }
		}

		string[] IContext.NextContextedChildren
		{
			// A new empty array is returned on every read, never null.
			get { return new string[]{}; }
		}

		void IContext.ActivateContext()
		{
		}

		void IContext.UpdateContext(string[] values)
		{
		}

		void IContext.RemoveDocumentChildrenInContext()
		{
		}

		bool IContext.SuspendContextNotifications
		{
			get { return false; }
			set { }
		}

		#region Events
		/// <summary>
		/// The event that is triggered when an Context on this Document is updated.
		/// </summary>
		public event DocumentChangedContext	OnContextChanged;
		/// <summary>
		/// The event that is triggered when an Context on this Document is lost.
		/// </summary>
		public event DocumentLostContext	OnContextLost; 
		/// <summary>
		/// The event that is triggered when an Context on this Document is gained.
		/// </summary>
		public event DocumentGainedContext	OnContextGained;        
		#endregion
        CommandsCollection IContext.ContextCommands
        {
            // Unlike NextContextedChildren, these collections are null rather than empty, so
            // callers must check for null.
            get { return null; }

        }
        ContextCollection IContext.ContextDocuments
        {
           get { return null; }

        }


        bool IContext.IsActiveContext
        {
            get { return false; }
        }

        bool IContext.HasChildrenInContext
        {
            get { return false; }
        }
        #endregion
        public bool IsInitializing
		{
			get { return false; }
		}

		public void Delete()
		{

		}

		public bool HandleCommandException(ICommand cmd, Exception e)
		{
			return false;
		}
		
		public long LastModified
		{
			get
			{
				// 0 is returned regardless of any assigned value, since the setter discards it.
				return 0; // indicates our query doesn't ever expire.
			}
			set { }
		}

		public bool IsInRemoveProcess
		{
			get { return false; }
			set { }
		}

        public virtual bool ReadOnly
        {
            get { return false; }
            set { }
        }

        public virtual void OnCommandBeforeExecution(ICommand source, CommandBeforeExecutionArgs e)
        {
        }
        #endregion

        #region IDocument Implementation
        #region Properties

        /// <summary>
		/// Indicates if the document has been disposed
		/// </summary>
        public bool Disposed
        {
            get { return _disposed; }
        }

        bool IDocument.IsDirty
        {
            get { return false; }
            set { }
        }
		/// <summary>
		/// ID for document
		/// </summary>
		public string DID
		{
			get { return _id; }
		}

		/// <summary>
		/// Gets or sets the Title for this document.
		/// It will be retrieved in a document tree
		/// </summary>
		string IDocument.Title
		{
			get { return null;}
			set {  }
		}

		/// <summary>
		/// Gets or sets the name for this document.
		/// </summary>
		string IDocument.Name
		{
			get { return null; }
			set {  }
		}

        /// <summary>
		/// Gets the available Commands (a Collection object), that can be exected on
		/// this document.
		/// </summary>
		CommandsCollection IDocument.Commands
		{
			// The document members below return null or do nothing; this type takes no part in the
			// document tree, views or commands.
			get { return null;}
		}

		/// <summary>
		/// The parent document, may be null if this document is a root document
		/// </summary>
		IDocument IDocument.Parent
		{
			get { return null; }
		}

		/// <summary>
		/// The root document, there always is a root document, even if it is this document
		/// </summary>
		IDocument IDocument.Root
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the children for this document.
		/// </summary>
		DocumentsCollection IDocument.Children
		{
			get { return null; }  
		}


		void IDocument.SetParent(ContextDocument parent)
		{
			
		}

		#endregion

		#region Command implementation
		/// <summary>
		/// Creates command for a certain document.
		/// </summary>
		/// <param name="key">The key to define which command to be created</param>
		/// <returns></returns>
		ICommand IDocument.CreateCommand(string key)
		{
			return null;
		}

		void IDocument.RegisterView(IView view)
		{
			
		}

		void IDocument.UnRegisterView(IView view)
		{
			
		}

		void IDocument.UnregisterAllViews()
		{
			
		}
			
		void IDocument.OnProcessCommand(ICommand command, CommandEventArgs e)
		{
			
		}

		public virtual void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
        }

		/// <summary>
		/// The Disposal method. Can be overridden in IntelliApps to dispose resources
		/// </summary>
		public virtual void Dispose()
		{
			// Only the flag is set; the thread subscription and result are left as they are, so
			// overrides that hold resources must release them and call this base.
			_disposed = true;
		}
		#endregion

		#region Events

		/// <summary>
		/// Raised when the document is updated.
		/// </summary>
		public event DocumentUpdatedDelegate OnDocumentUpdated;
		#endregion
		
		#endregion

		#region IHierarchy Implementation

		public Environment GetEnvironment()
		{
			return _env;
		}

		#endregion

		#region Serialization

		void IDocumentSerialize.Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer)
		{
		}

		#endregion

		#region Thread Event Handlers

		protected void thread_ExecutionFinished(object sender, EventArgs e)
		{
			// Detaching here makes each RunQuery call raise ExecutionFinished at most once per
			// thread run, and lets a later RunQuery on another thread start with no leftover
			// subscription.
			((QueryThread)sender).ExecutionFinished -= thread_ExecutionFinished;
            // The weak event field is null whenever no listener is attached, because the remove
            // accessor drops it once it becomes empty.
            if (_executionFinished != null)
            {
                _executionFinished.Raise(this, EventArgs.Empty);
            }
        }

		#endregion
	}
}
