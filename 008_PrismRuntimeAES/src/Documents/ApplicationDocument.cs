/*
 * Builds the document and context hierarchy. AbstractDocumentsCollection keeps documents in a list
 * for order and in a DID-keyed dictionary for lookup. ApplicationDocument is a top-level node: its
 * constructors take the DID and title from ApplicationDocumentInitAttribute or from arguments,
 * register the document with its ApplicationInstance, create the commands named by
 * AttachCommandAttribute, and link it into a parent's Children. Dispose reverses these links.
 * ContextCollection keeps IContext items the same list-plus-table way and calls ActivateContext or
 * DeactivateContext on add and remove unless its parent suspends context notifications.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Collections;

using DevComponents.DotNetBar;


using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base.ObjectModel;

using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Documents
{
    public abstract class AbstractDocumentsCollection : BindableObject, IEnumerable<IDocument>
    {
        /// <summary>
        /// Two protected views of the same documents: the list gives order and index access, the
        /// table gives lookup by DID. Subclasses must update both together.
        /// </summary>
        protected List<IDocument> _list;
        protected Dictionary<string, IDocument> _table;

        public AbstractDocumentsCollection(BindableObject owner) : base(owner)
        {
            _list = new List<IDocument>();
            _table = new Dictionary<string, IDocument>();
        }
        /// <summary>
        /// If two documents share a DID, both go into the list but the table keeps only the later
        /// one, so Count can exceed the number of keys.
        /// </summary>
        public AbstractDocumentsCollection(BindableObject owner, ICollection documents)
            :this(owner)
        {
            foreach (IDocument doc in documents)
            {
                _list.Add(doc);
                _table[doc.DID] = doc;
            }
        }

        public T GetDocument<T>(int index)
        {
            // Casting through object lets any T compile. A mismatched T fails at runtime with
            // InvalidCastException.
            return (T)(object)this[index];
        }
        public T GetDocument<T>(String did)
        {
            return (T)(object)this[did];
        }
        /// <summary>
        /// A null DID throws and an unknown DID returns -1. Otherwise the document is fetched from
        /// the table and then found by a linear search of the list.
        /// </summary>
        public virtual int IndexOf(String did)
        {
            if (did == null)
				throw new NullReferenceException("Non null DID");

            if (!_table.ContainsKey(did))
                return -1;

            return _list.IndexOf(this[did]);
        }
        public virtual int IndexOf(IDocument document)
        {
            return _list.IndexOf(document);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #region IEnumerable<IDocument> Members

        public IEnumerator<IDocument> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        public virtual int Count
        {
            get { return _list.Count; }
        }
        public virtual bool Contains(IDocument document)
        {
            // Membership is by DID, not by reference, so a different document with the same DID
            // counts as contained.
            return _table.ContainsKey(document.DID);
        }
        public virtual bool ContainsKey(String key)
        {
            return _table.ContainsKey(key);
        }

        public virtual IDocument this[int index]
        {
            get { return _list[index]; }
        }
        public IDocument this[String key]
        {
            // Uses the Dictionary indexer, so an unknown key throws KeyNotFoundException instead
            // of returning null.
            get { return _table[key]; }
        }
    }
    /// <summary>
    /// Represents a top application document that can handle many view instances
    /// at the same time.
    /// </summary>
    public abstract class ApplicationDocument : BindableObject, IDocument, IDocumentSerialize
    {
        /// <summary>
        /// The dirty and remove-process flags are only stored here and are set by callers through
        /// the public properties.
        /// </summary>
        bool _isDirty;
        bool _isInRemoveProcess;

        protected long _lastModified;
        protected string _title;
        protected string _name;
        CommandsCollection _commands;
        DocumentsCollection _docChildren;
        ApplicationInstance _app;
        ApplicationDocument _parent;
        string _did;
        bool _disposed;

        /// <summary>
        /// The DID and title come only from exactly one ApplicationDocumentInitAttribute. With
        /// none, or with more than one, did stays null and InitDocument throws.
        /// </summary>
        public ApplicationDocument(ApplicationInstance app) : base(app)
        {
            if (app == null)
                throw new NullReferenceException("non null params");

            ApplicationDocumentInitAttribute[] attr =
                (ApplicationDocumentInitAttribute[])
                GetType().GetCustomAttributes(typeof(ApplicationDocumentInitAttribute), true);
            String ttl = null;
            String did = null;
            if (attr != null && attr.Length == 1)
            {
                ttl = attr[0].Title;
                did = attr[0].DID;
            }
            InitDocument(app, did, ttl);
        }
        /// <summary>
        /// Builds the document through the attribute-based constructor and then links it under the
        /// parent.
        /// </summary>
        public ApplicationDocument(ApplicationDocument parent)
            : this(parent.Application)
        {
            SetParent(parent);
        }
        /// <summary>
        /// The parent is checked only after base(parent) has run. The explicit DID and title are
        /// used instead of any attribute.
        /// </summary>
        public ApplicationDocument(ApplicationDocument parent, string did, string title) : base(parent)
        {
            if (parent == null)
				throw new NullReferenceException("Non null parent document");

            InitDocument(parent.Application, did, title);
            SetParent(parent);
        }

        #region Constructors helper method
        /// <summary>
        /// A null application or DID is rejected here, which covers every constructor path.
        /// </summary>
        private void InitDocument(ApplicationInstance app, string did, string title)
        {
            if (app == null || did == null)
				throw new NullReferenceException("non null params");

            // Deserialization friendly assign
            _did = did;
            _title = title;
            _name = title;
            _app = app;
            // The document is registered with the application before commands are created, so it
            // is already registered if command creation then throws.
            app.AddAppDoc(this);

            try
            {
                _commands = new CommandsCollection();
                // Each attribute's type name is resolved through the package manager and
                // constructed with this document as its only argument. The resulting instances are
                // the prototypes that CreateCommand clones.
                AttachCommandAttribute[] commands = (AttachCommandAttribute[])GetType().GetCustomAttributes(typeof(AttachCommandAttribute), true);
                if (commands.Length > 0)
                {
                    object[] p = new object[] { this };
                    Type docType = GetType();
                    Assembly a = Assembly.GetAssembly(docType);
                    ApplicationCommand cmd;
                    for (int i = 0; i < commands.Length; i++)
                    {
                        cmd = (ApplicationCommand)Activator.CreateInstance(_app.PackageManager.FindType(commands[i].Type), p);
                        _commands.Add(cmd);
                    }
                }
            }
            catch (ApplicationException)
            {
                // Only ApplicationException is converted to AESException. Any other exception
                // propagates unchanged.
                throw new AESException("Failed to create document. Make sure that all attributes contain valid type names");
            }
        }
        #endregion

        public bool IsInitializing
        {
            get { return false; }
        }
        public ApplicationInstance Application
        {
            get { return _app; }
        }
        /// <summary>
        /// Both the removal from the old parent and the addition to the new one are skipped while
        /// the DID is null. Passing null detaches the document without attaching it anywhere.
        /// </summary>
        protected void SetParent(ApplicationDocument parent)
        {
            // This removes from the current Parent before the new parent is assigned.
            if (Parent != null && _did != null)
                Parent.Children.Remove(this as IDocument);
            _parent = parent;
            if (Parent != null && _did != null)
                parent.Children.Add(this as IDocument);
        }

        /// <summary>
        /// The only way to change the title, since the public Title setter throws. It also
        /// overwrites Name.
        /// </summary>
        protected void UpdateTitle(String title)
        {
            _name = _title = title;
        }
        /// <summary>
        /// When a DID already exists, it is re-keyed in the parent's Children and in the
        /// application registry before the field changes. For a first assignment, only the field is
        /// set.
        /// </summary>
        protected void UpdateDID(String newId)
        {
            if (_did != null)
            {
                if (Parent != null && Parent.Children.ContainsKey(_did))
                    Parent.Children.ChangeKey(_did, newId);
                ApplicationInstance.Instance.ChangeAppDocId(_did, newId);
            }
            _did = newId;
        }

        // ==========================================================================
        // Register view methods
        //

        #region IDocument Members

        public void RegisterView(IView view)
        {
            // Application documents hold no views, so all three view methods throw.
            throw new InvalidOperationException("View cannot be registered to application document!");
        }
        public void UnRegisterView(IView view)
        {
            throw new InvalidOperationException("View cannot be unregistered to application document!");
        }
        public void UnregisterAllViews()
        {
            throw new InvalidOperationException("View cannot be unregistered to application document!");
        }
        #endregion

        #region IDocument Members

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        #endregion

        #region IDocument Members

        public virtual long LastModified
        {
            get
            {
                return _lastModified;
            }
            set
            {
                _lastModified = value;
            }
        }

        #endregion

        #region IDocument Members

        public virtual void Delete()
        {
            this.Dispose();
        }

        #endregion

        #region IDocument Members

        public virtual bool HandleCommandException(ICommand cmd, Exception e)
        {
            return false;
        }

        #endregion

        #region IDocument Members


        public bool IsInRemoveProcess
        {
            get
            {
                return _isInRemoveProcess;
            }
            set
            {
                _isInRemoveProcess = value;
            }
        }

        #endregion

        /// <summary>
        /// Always reports false. The setter ignores its value.
        /// </summary>
        public virtual bool ReadOnly
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool Disposed
        {
            get
            {
                return _disposed;
            }
        }

        /// <summary>
        /// This ContextDocument overload always throws. Parenting works only through the protected
        /// SetParent(ApplicationDocument).
        /// </summary>
        public void SetParent(ContextDocument parent)
        {
            throw new InvalidOperationException("Cannot set parent to application document");
        }

        #region IDocument Members

        public virtual void Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer)
        {
            // Every call throws unless a subclass overrides it.
            throw new InvalidOperationException(this.GetType() + " Does not support serialization");
        }

        #endregion

        #region IDocument Members

        public string DID
        {
            get { return _did; }
        }


        #endregion
        #region IDocument Members


        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                _isDirty = value;
            }
        }

        #endregion


        #region IDocument Members

        public virtual string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // Titles can be changed only through UpdateTitle.
                throw new InvalidOperationException("only ApplicationDocument instances have access to update the document title");
            }
        }

        #endregion


        #region IDocument Members

        public CommandsCollection Commands
        {
            get { return _commands; }
        }

        #endregion

        #region IDocument Members

        public IDocument Parent
        {
            get { return _parent; }
        }

        public IDocument Root
        {
            get
            {
                // Walks up the Parent chain recursively, so a document with no parent is its own
                // root.
                return (Parent != null) ? Parent.Root : this;
            }
        }

        public DocumentsCollection Children
        {
            get 
            {
                // Created lazily on first access, so every read of Children, including inside
                // Dispose, allocates it if it is missing.
                if (_docChildren == null)
                    _docChildren = new DocumentsCollection(this);
                return _docChildren;
            }
        }

        public ICommand CreateCommand(String key)
        {
            // Returns a clone of the stored prototype, so callers never execute the shared
            // instance held in Commands.
            return (ICommand)((ICloneable)_commands[key]).Clone();
        }
        #endregion

        #region IDocument Members

        public virtual void OnProcessCommand(ICommand command, CommandEventArgs e)
        {
        }

        public virtual void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            // OnDocumentUpdated fires only for commands not executed silently and only when there
            // are subscribers.
            if (!source.ExecutedSilently)
                if (OnDocumentUpdated != null)
                    OnDocumentUpdated(this, source, e);
        }

        public virtual void OnCommandBeforeExecution(ICommand source, CommandBeforeExecutionArgs e)
        {
        }

        public virtual void Dispose()
        {
            // The flag is set before anything is detached, so a nested call to Dispose returns at
            // once.
            if (_disposed)
                return;
            _disposed = true;
            if (Parent != null)
            {
                if (Parent.Children.ContainsKey(DID))
                    Parent.Children.Remove(this);
            }
            // For ApplicationDocument children, each Dispose removes the child from this
            // collection, which is what moves the loop forward.
            while (Children.Count > 0)
                Children[0].Dispose();
            // Unregistering from the application is the final step, after all children are gone.
            if (Application.ContainsAppDoc(this.DID))
                Application.RemoveAppDoc(this);
        }
        #endregion

        #region IDocument Members

        public event DocumentUpdatedDelegate OnDocumentUpdated;

        #endregion

        #region IHierarchy Members

        public Environment GetEnvironment()
        {
            // Always returns null.
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Holds context documents in a list for order and a Hashtable keyed by DID. Add, Remove and
    /// Clear notify the items unless the owning context suspends notifications.
    /// </summary>
    public class ContextCollection : ICloneable, IEnumerable<IContext>
    {
        List<IContext> _list;
        Hashtable _table;
        IContext _parent;

        public ContextCollection(IContext parent)
        {
            _list = new List<IContext>();
            _table = new Hashtable();
            _parent = parent;
        }
        public ContextCollection(IContext parent, ContextCollection items)
        {
            _list = new List<IContext>(items.Count);
            _table = new Hashtable(items.Count);
            _parent = parent;

            for(int i=0; i<items.Count; i++)
            {
                _list.Add(items[i]);
                // Hashtable.Add throws ArgumentException if the source contains two items with the
                // same DID.
                _table.Add(items[i].DID, items[i]);
            }
        }
		public bool IsEmpty
		{
			get { return (_list.Count == 0); }
		}
        public int Count
        {
            get { return _list.Count; }
        }

        public IContext this[string key]
        {
            get
            {
                return (IContext)_table[key];
            }
        }
        public IContext this[int index]
        {
            get 
            {
                return _list[index];
            }
        }
        public String[] DIDArray
        {
            get
            {
                // The DIDs are returned in list order, which MoveToLastIndex can change.
                string[] didarray = new string[_list.Count];
                for (int i = 0; i < didarray.Length; i++)
                    didarray[i] = _list[i].DID;
                return didarray;
            }
        }

        public IContext First
        {
            get
            {
                if (_list.Count == 0)
                    return null;
                return this[0];
            }
        }

        internal void MoveToLastIndex(IContext document)
        {
            if (document == null)
                return;
            // No change when the document is already last. A document not in the list is still
            // appended at the end, without a table entry.
            if (_list.Count > 0 && _list[_list.Count-1] == document)
                return;
            _list.Remove(document);
            _list.Insert(_list.Count, document);
        }
        /// <summary>
        /// Same filter as GetDocuments, but T is constrained to IDocument.
        /// </summary>
        public List<T> GetDocumentsCollection<T>() where T : IDocument
        {
            List<T> collection = new List<T>();

            for(int i=0; i<_list.Count; i++)
                if (_list[i] is T)
                    collection.Add((T)_list[i]);
            return collection;
        }
        public List<T> GetDocuments<T>()
        {
            List<T> collection = new List<T>();

            for (int i = 0; i < _list.Count; i++)
                if (_list[i] is T)
                    collection.Add((T)_list[i]);
            return collection;
        }

        public void Add(IContext item)
        {
            // An item whose DID is already present is not stored again, but it is still activated
            // below.
            if (!_table.Contains(item.DID))
                
            {
                _list.Add(item);
                _table.Add(item.DID, item);
            }
            if (!_parent.SuspendContextNotifications)
                (item as ContextDocument).ActivateContext();
        }
        public void Remove(IContext item)
        {
            // Deactivation runs even when the item was not in the collection.
            _table.Remove(item.DID);
            _list.Remove(item);
            if (!_parent.SuspendContextNotifications)
                (item as ContextDocument).DeactivateContext(); 
        }
        public void Remove(String key)
        {
            // An unknown key yields a null item, which is then passed on to the list removal and
            // deactivation.
            IContext item = (IContext)_table[key];
            _table.Remove(key);
            _list.Remove(item);
            if (!_parent.SuspendContextNotifications)
                (item as ContextDocument).DeactivateContext(); 
        }
        public void Clear()
        {
            // Items are deactivated before both stores are cleared, while they can still be
            // reached by index.
            if (!_parent.SuspendContextNotifications)
                for (int i = 0; i < _list.Count; i++)
                    (this[i] as ContextDocument).DeactivateContext();

            _table.Clear();
            _list.Clear();
        }

        public bool Contains(IContext item)
        {
            return _table.ContainsKey(item.DID);
        }
        public bool ContainsKey(string key)
        {
            return _table.ContainsKey(key);
        }

        #region ICloneable Members
        public object Clone()
        {
            // The copy shares the same parent and item references, so it is a shallow copy.
            return new ContextCollection(_parent, this);
        }
        #endregion

        #region IEnumerable<IComponent> Members

        public IEnumerator<IContext> GetEnumerator()
        {
            // The boxed List enumerator already implements IEnumerator<IContext>, so this cast
            // succeeds.
            return (IEnumerator<IContext>)_list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion
    }
}
