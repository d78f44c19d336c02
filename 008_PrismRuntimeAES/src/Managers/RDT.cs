/*
 * Keeps every registered document in a table keyed by its DID, alongside separate collections for
 * environment and tool documents, a registry of document templates keyed by type name, and the
 * listeners that react to document and command activity. AddDocument and RemoveDocument first
 * re-dispatch through the environment's Invoke when InvokeRequired is set, then update the tables,
 * raise events and settle pending addition callbacks; removal also takes out every child document
 * and disposes the document. Most lookups check the application instance's documents before the
 * local table. A snapshot keeps shallow copies of the tables so that later additions can be rolled
 * back. Finished commands and document updates are routed to the documents, views and listeners
 * registered under the command's or document's full type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Online;
using System.Collections.Specialized;
using Prism.Runtime.Base.Exceptions;


namespace Prism.Runtime.AES.Managers
{
    /// <summary>
    /// The Running Document Table.
    /// </summary>
    public class RDT : IDisposable
    {
        #region Fields

        // This maps document types names in string format to document template objects
        private List<IDocumentTemplate> _documentTemplatesList;
        /// <summary>
        /// Keys are the template's runtime type name from GetType().ToString(), the same form
        /// GetDocumentTemplate(Type) looks up.
        /// </summary>
        private Dictionary<string, IDocumentTemplate> _documentTemplatesMap;

        /// <summary>
        /// Outer key is the requested DID and inner key the requesting id, each mapped to its
        /// callback; an outer entry is consumed as soon as a document with that DID is added.
        /// </summary>
        private Dictionary<string, Dictionary<string, DocumentEventHandler>> _documentAdditionListeners;

        /// <summary>
        /// Holds every document passed to AddDocument, keyed by DID, until RemoveDocument or
        /// Dispose; the environment and tool collections below hold subsets of it.
        /// </summary>
        private Dictionary<string, IDocument> _docTable;
        private DocumentsCollection _envDocs;
        private DocumentsCollection _toolDocs;
        private DocumentsCollection _otherDocs;

        private Host.Environment _env;
        /// <summary>
        /// Keyed by a document's full runtime type name; OnDocumentUpdated notifies every listener
        /// in the matching collection.
        /// </summary>
        private Dictionary<string, DocumentListenerCollection> _documentListenerTable;

        /// <summary>
        /// Keyed by a command's full type name; each value holds document DIDs or view type keys,
        /// which OnCommandExecutionFinished resolves in that order.
        /// </summary>
        private Dictionary<string, StringCollection> _commandListenerTable;

        /// <summary>
        /// At most one snapshot is held; TakeSnapshot replaces the reference and RestoreSnapshot or
        /// ClearSnapshot releases it.
        /// </summary>
        private RDTSnapshot _currSnapshot;

        #endregion Fields 

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RDT"/> class.
        /// </summary>
        /// <param name="env">The env.</param>
        public RDT(Host.Environment env)
        {
            _docTable = new Dictionary<string, IDocument>();
            _envDocs = new DocumentsCollection(env);
            _toolDocs = new DocumentsCollection(env);
            _otherDocs = new DocumentsCollection(env);

            _documentAdditionListeners = new Dictionary<string, Dictionary<string, DocumentEventHandler>>();
 
            _documentTemplatesMap = new Dictionary<string, IDocumentTemplate>();
            _documentTemplatesList = new List<IDocumentTemplate>();

            _documentListenerTable = new Dictionary<string, DocumentListenerCollection>();
            _commandListenerTable = new Dictionary<string, StringCollection>();

            // Every other member reads _env, and AddDocument and RemoveDocument treat a null _env
            // (after Dispose) as a reason to do nothing.
            _env = env;
        }

        #endregion Constructors 

        #region Properties

        internal Dictionary<string, DocumentListenerCollection> DocumentListenerTable
        {
            get { return _documentListenerTable; }
        }

        internal DocumentsCollection EnvironmentDocuments
        {
            get { return _envDocs; }
        }

        internal List<IDocumentTemplate> DocTemplates
        {
            get { return _documentTemplatesList; }
        }

        internal DocumentsCollection ToolDocuments
        {
            get { return _toolDocs; }
        }

        /// <summary>
        /// Returns the live dictionary, so callers that change it change this table directly.
        /// </summary>
        internal Dictionary<string, IDocument> InternalDocsTable
        {
            get { return _docTable; }
        }

        #endregion Properties

        #region Delegates and Events

        /// <summary>
        /// Occurs when [document removed].
        /// </summary>
        public event DocumentEventHandler DocumentRemoved;
        /// <summary>
        /// Occurs when [document added].
        /// </summary>
        public event DocumentEventHandler DocumentAdded;

        #endregion Delegates and Events 

        #region Methods

        /// <summary>
        /// Adds the document.
        /// </summary>
        /// <param name="document">The document.</param>
        public void AddDocument(IDocument document)
        {
            // Once the environment is closing or closed the document is not registered at all and
            // no events fire.
            if (_env == null || _env.Closed || _env.Closing) return;

            // Off the environment's thread the same call is re-dispatched through Invoke and this
            // invocation returns, so the table updates below run only when InvokeRequired is
            // false.
            if (_env.InvokeRequired)
            {
                _env.Invoke(new IntelliApp.IntelliContext.IDocumentHandler(AddDocument), document);
                return;
            }

            Type type = document.GetType();

            if(_env.RVT!=null)
            {
                // Attached views are registered before the document enters any table, so this step
                // has already run if the Add below throws.
                _env.RVT.RegisterAttachedViews(document);
            }

            // Documents that are neither environment nor tool documents are kept only in
            // _docTable.
            if (document is EnvironmentDocument)
            {
                _envDocs.Add(document as IDocument);
            }
            else if (document is ToolDocument)
            {
                _toolDocs.Add(document as IDocument);
            }

            // Dictionary.Add throws on a DID that is already present; by then the views and the
            // typed collection have already been updated.
            _docTable.Add(document.DID, document);

            if (DocumentAdded != null)
            {
                // DocumentAdded fires before the pending addition callbacks below, with this table
                // as sender.
                DocumentAdded(this, new DocumentEventArgs(document));
            }

            Dictionary<string, DocumentEventHandler> listenerTable;
            // Callbacks waiting for this DID each run once, with the environment as sender, and
            // the whole entry is then dropped so they do not run for a later document with the
            // same DID.
            if (_documentAdditionListeners.TryGetValue(document.DID, out listenerTable))
            {
                DocumentEventArgs args = new DocumentEventArgs(document);
                foreach (KeyValuePair<string, DocumentEventHandler> subc in listenerTable)
                {
                    subc.Value(_env, args);
                }
                _documentAdditionListeners.Remove(document.DID);
            }
        }

        /// <summary>
        /// Collects the context documents of the specified type, recursively.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="document">The context whose documents are searched.</param>
        /// <param name="collection">The collection that receives the matches.</param>
        /// <returns></returns>
        internal DocumentsCollection IterateOverContextDocuments(Type type, IContext document, DocumentsCollection collection)
        {
            // Walks the context tree depth first, matching only the exact runtime type, so
            // subclasses are not collected; a match is added before its own context children are
            // searched, so parents precede children in the result.
            for (int i = 0; i < document.ContextDocuments.Count; i++)
            {
                if (type.Equals(document.ContextDocuments[i].GetType()))
                {
                    collection.Add((IDocument)document.ContextDocuments[i]);
                }

                if (document.ContextDocuments[i].ContextDocuments.Count > 0)
                {
                    IterateOverContextDocuments(type, document.ContextDocuments[i], collection);
                }
            }
            return collection;
        }

        /// <summary>
        /// Adds the document listener.
        /// </summary>
        /// <param name="docListener">The doc listener.</param>
        public void AddDocumentListener(IDocumentListener docListener)
        {
            // A listener naming several document types is added once under each type name,
            // creating the collection for a type on first use.
            for (int i = 0; i < docListener.DocumentType.Length; i++)
            {
                // use the document type as the unique key to map the documents
                // with an array of document listeners they like to be notified
                DocumentListenerCollection tmp = null;

                // check if the collection already exist
                if (!_documentListenerTable.TryGetValue(docListener.DocumentType[i], out tmp))
                {
                    // create a new collection
                    tmp = new DocumentListenerCollection();
                    // add it to the map
                    _documentListenerTable.Add(docListener.DocumentType[i], tmp);
                }
                // add the new document listener to the collection.
                tmp.Add(docListener);
            }
        }

        /// <summary>
        /// Adds the commands listener.
        /// </summary>
        /// <param name="cmdListener">The CMD listener.</param>
        public void AddCommandsListener(ICommandsListener cmdListener)
        {
            // Each command name is tied to the listener's DID, or to its ViewType when no DID is
            // set.
            string[] commmandNames = cmdListener.GetCommandNames();
            StringCollection tmp = null;

            for (int i = 0; i < commmandNames.Length; i++)
            {
                // For a first-seen command name an entry is created even when both DID and
                // ViewType are null, leaving an empty collection under that name.
                if (!_commandListenerTable.ContainsKey(commmandNames[i]))
                {
                    tmp = new StringCollection();
                    if(cmdListener.DocumentDID != null)
                    {
                        tmp.Add(cmdListener.DocumentDID);
                    }
                    else if(cmdListener.ViewType != null)
                    {
                        tmp.Add(cmdListener.ViewType);
                    }

                    _commandListenerTable.Add(commmandNames[i], tmp);
                }
                else
                {
                    tmp = _commandListenerTable[commmandNames[i]];

                    // For a known command name an id already present is not added again, so
                    // repeated registration leaves one entry.
                    if(cmdListener.DocumentDID != null)
                    {
                        if (!tmp.Contains(cmdListener.DocumentDID))
                        {
                            tmp.Add(cmdListener.DocumentDID);
                        }
                    }
                    else
                    {
                        if (!tmp.Contains(cmdListener.ViewType))
                        {
                            tmp.Add(cmdListener.ViewType);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes the command listener.
        /// </summary>
        /// <param name="cmdListener">The CMD listener.</param>
        public void RemoveCommandsListener(ICommandsListener cmdListener)
        {
            // The listener's DID, or its ViewType when no DID is set, is taken out of the entry
            // of each command name it declares.
            string[] commandNames = cmdListener.GetCommandNames();
            string id = cmdListener.DocumentDID != null ? cmdListener.DocumentDID : cmdListener.ViewType;
            StringCollection tmp = null;
            for (int i = 0; i < commandNames.Length; i++)
            {
                if (_commandListenerTable.TryGetValue(commandNames[i], out tmp))
                {
                    // StringCollection.Remove does nothing when the id is absent, and an entry
                    // left empty stays in the table.
                    tmp.Remove(id);
                }
            }
        }
        /// <summary>
        /// Removes the id from the entry of every command name, for callers that know only the id
        /// and not the listener's command list.
        /// </summary>
        public void RemoveCommandsListener(string id)
        {
            foreach (StringCollection ids in _commandListenerTable.Values)
            {
                ids.Remove(id);
            }
        }
        /// <summary>
        /// Removes the document listener.
        /// </summary>
        /// <param name="docListener">The doc listener.</param>
        public void RemoveDocumentListener(IDocumentListener docListener)
        {
            // Only this listener is taken out of the collection for each type, so other
            // listeners of the same type keep being notified.
            for (int i = 0; i < docListener.DocumentType.Length; i++)
            {
                DocumentListenerCollection tmp = null;
                // Types under which nothing was ever registered are skipped.
                if (!_documentListenerTable.TryGetValue(docListener.DocumentType[i], out tmp)) continue;

                // Builds a filtered copy and swaps it in rather than removing in place, so every
                // reference-equal occurrence of this listener is dropped while a snapshot holding
                // the old collection keeps its contents.
                DocumentListenerCollection kept = new DocumentListenerCollection();
                for (int j = 0; j < tmp.Count; ++j)
                {
                    if (tmp[j] != docListener)
                    {
                        kept.Add(tmp[j]);
                    }
                }
                _documentListenerTable[docListener.DocumentType[i]] = kept;
            }
        }


        /// <summary>
        /// Adds the document template.
        /// </summary>
        /// <param name="docTemplate">The doc template.</param>
        internal void AddDocumentTemplate(IDocumentTemplate docTemplate)
        {
            // Key is the template's full runtime type name; a second template of the same type
            // makes the map Add throw after the list has already received it.
            string type = docTemplate.GetType().ToString();

            this._documentTemplatesList.Add(docTemplate);
            this._documentTemplatesMap.Add(type, docTemplate);

            // Command handlers are created only if a CommandManager exists at registration time;
            // templates added earlier do not get handlers later.
            if (_env.CommandManager != null)
            {
                for (int i = 0; i < docTemplate.Commands.Count; ++i)
                {
                    _env.CommandManager.CreateCommandHandler(
                        docTemplate.Commands[i], CommandHandlerType.Document);
                }
            }

        }                
        /// <summary>
        /// Gets the document template.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public IDocumentTemplate GetDocumentTemplate(Type type)
        {
            // Uses the same ToString key form as AddDocumentTemplate, so a Type lookup matches the
            // template's own runtime type only.
            return GetDocumentTemplate(type.ToString());
        }

        /// <summary>
        /// Gets the document template.
        /// </summary>
        /// <param name="type">Name of the type.</param>
        /// <returns></returns>
        public IDocumentTemplate GetDocumentTemplate(string type)
        {
            if (type == null)
            {
                throw new NullReferenceException("Non null params");
            }

            // An unknown type name yields null rather than an exception.
            if (!_documentTemplatesMap.ContainsKey(type)) return null;

            return this._documentTemplatesMap[type];
        }

        /// <summary>
        /// Takes the snapshot.
        /// </summary>
        public void TakeSnapshot()
        {
            // The snapshot copies the current tables at this moment; a previous snapshot reference
            // is replaced.
            _currSnapshot = new RDTSnapshot(this);
        }

        /// <summary>
        /// Restores the snapshot.
        /// </summary>
        public void RestoreSnapshot()
        {
            // Without a snapshot this does nothing; after Restore the snapshot is disposed, so
            // each snapshot can be restored at most once.
            if (_currSnapshot == null) return;
            
            _currSnapshot.Restore();
            ClearSnapshot();
        }

        /// <summary>
        /// Clears the snapshot.
        /// </summary>
        public void ClearSnapshot()
        {
            if (_currSnapshot == null) return;

            _currSnapshot.Dispose();
            _currSnapshot = null;
        }

        /// <summary>
        /// Changes the key.
        /// </summary>
        /// <param name="currKey">The curr key.</param>
        /// <param name="newKey">The new key.</param>
        public void ChangeKey(string currKey, string newKey)
        {
            // Re-keys the entry without changing the document's own DID; if newKey is already
            // present, Add throws after currKey has already been removed.
            if (_docTable.ContainsKey(currKey))
            {
                object o = _docTable[currKey];

                _docTable.Remove(currKey);

                _docTable.Add(newKey,o as IDocument);
            }

            // Each typed collection is re-keyed only if it holds currKey, so a document keeps its
            // place in whichever collection it belongs to.
            if (_toolDocs.ContainsKey(currKey))
            {
                _toolDocs.ChangeKey(currKey, newKey);
            }
            if (_envDocs.ContainsKey(currKey))
            {
                _envDocs.ChangeKey(currKey, newKey);
            }
            if (_otherDocs.ContainsKey(currKey))
            {
                _otherDocs.ChangeKey(currKey, newKey);
            }
        }
        /// <summary>
        /// Containses the document.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public bool ContainsDocument(string key)
        {
            if (key == null)
            {
                throw new NullReferenceException("Non null params");
            }
            // Application-level documents are checked first; a key in either place counts.
            if (_env.ApplicationInstance.ContainsAppDoc(key)) return true;
            if (_docTable.ContainsKey(key)) return true;

            return false;
        }

        /// <summary>
        /// Trys the get document.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        public bool TryGetDocument<T>(string key, out T result)
        {
            if (key == null)
            {
                throw new NullReferenceException("Non null params");
            }
            // The local table is checked after the application documents and overwrites doc when
            // both have the key, so the local document wins here, while FindDocument returns the
            // application one.
            result = default(T);
            IDocument doc = null;
            if (_env.ApplicationInstance.ContainsAppDoc(key))
                doc = _env.ApplicationInstance.GetAppDoc(key);

            if (_docTable.ContainsKey(key))
                doc = _docTable[key];

            if (doc is T)
                result = (T)(object)doc;

            // Success means the found document was of type T; a document of another type leaves
            // result at its default and returns false.
            return result != null;
        }


        /// <summary>
        /// Finds the document.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public IDocument FindDocument(string key)
        {
            // A null or empty key returns null here, whereas the other lookups throw on null.
            if (String.IsNullOrEmpty(key)) return null;

            if (_env.ApplicationInstance.ContainsAppDoc(key))
                return _env.ApplicationInstance.GetAppDoc(key);

            if (_docTable.ContainsKey(key))
                return _docTable[key];

            return null;

        }
        public IEnumerable<T> OfType<T>()
        {
            // Only local documents are enumerated; application documents are not included.
            return _docTable.Values.OfType<T>();
        }

        public IEnumerable<T> Enumerate<T>() where T:IDocument
        {
            // Union merges the local matches with the application's and drops duplicates under
            // default equality.
            return _docTable.Values.OfType<T>().Union(_env.ApplicationInstance.Enumerate<T>());
        }

        /// <summary>
        /// Finds the document.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public T FindDocument<T>(string key)
        {
            if (key == null)
            {
                throw new NullReferenceException("Non null params");
            }
            // An application document with this key is returned even when the local table also
            // holds one; a local document of another type yields default(T).
            if (_env.ApplicationInstance.ContainsAppDoc(key))
                return (T)_env.ApplicationInstance.GetAppDoc<T>(key);

            IDocument doc = null;
            if(_docTable.TryGetValue(key, out doc))
                if (doc is T)
                    return (T)(object)doc;
            return default(T);
        }


        /// <summary>
        /// Gets all the documents of the specified type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetDocuments<T>()
        {
            // Only the local table is searched, using an is-check, so subclasses and implementers
            // of T match.
            List<T> result = new List<T>();
            foreach(KeyValuePair<string,IDocument> doc in _docTable)
            {
                if(doc.Value is T)
                    result.Add((T)(object)doc.Value);

            }
            return result;
        }
        /// <summary>
        /// Gets the root and its child documents that are of the specified type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="root">The root document.</param>
        /// <returns></returns>
        public List<T> GetChildDocuments<T>(IDocument root)
        {
            // The root itself is included when it is a T, followed by matching descendants in
            // preorder.
            PrismNullArgumentException.VerifyNotNull(root, "root");
            List<T> result = new List<T>();
            GetChildDocuments_Internal<T>(root, result);

            return result;
        }

        private void GetChildDocuments_Internal<T>(IDocument node, List<T> result)
        {
            if (node is T)
                result.Add((T)(object)node);

            // Recursion depth equals the depth of the Children tree.
            for (int i = 0; i != node.Children.Count; i++)
                GetChildDocuments_Internal<T>(node.Children[i], result);
        }

        /// <summary>
        /// Gets the documents of the specified type
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="isInterface">if set to <c>true</c> [is interface].</param>
        /// <returns>
        /// The list of documents that match the specified type
        /// </returns>
        public DocumentsCollection GetDocuments(Type type, bool isInterface)
        {
            // With isInterface false a document matches when its type equals the given type or
            // derives from it; with isInterface true it matches only on equality or when it
            // implements that interface, so a subclass of a class type is not matched in that
            // mode.
            System.Collections.IDictionaryEnumerator enumerator
                = _docTable.GetEnumerator() as System.Collections.IDictionaryEnumerator;
            DocumentsCollection result = new DocumentsCollection(_env);
            while (enumerator.MoveNext())
            {
                Type docType = enumerator.Value.GetType();

                if (docType.Equals(type))
                {
                    result.Add(enumerator.Value as IDocument);
                    continue;
                }
                else if (isInterface)
                {
                    Type[] types = docType.GetInterfaces();
                    // Only whether the interface is present matters, so the reverse order does not
                    // change the result.
                    for (int i = types.Length - 1; i > -1; i--)
                    {
                        if (types[i].Equals(type))
                        {
                            result.Add(enumerator.Value as IDocument);
                            break;
                        }
                    }

                    continue;
                }
                else if (docType.IsSubclassOf(type))
                {
                    result.Add(enumerator.Value as IDocument);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the document.
        /// </summary>
        /// <param name="did">The did.</param>
        /// <returns></returns>
        public IDocument GetDocument(string did)
        {
            if (did == null)
            {
                throw new NullReferenceException();
            }
            // Application documents win; for a DID found in neither place the indexer below throws
            // KeyNotFoundException, unlike FindDocument, which returns null.
            if (_env.ApplicationInstance.ContainsAppDoc(did))
                return _env.ApplicationInstance.GetAppDoc(did);

            return _docTable[did];
        }

        /// <summary>
        /// Requests the context documents.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public DocumentsCollection RequestContextDocuments(Type type)
        {
            // Returns null, not an empty collection, when there is no active environment document
            // to search.
            if (_env.IntelliContext != null && _env.IntelliContext.ActiveEnvDocument != null)
            {
                return IterateOverContextDocuments(type, _env.IntelliContext.ActiveEnvDocument,
                                                   new DocumentsCollection(_env));
            }
            else return null;
        }


        /// <summary>
        /// Gets the count of environment documents.
        /// </summary>
        /// <value>The environment docs count.</value>
        public int EnvironmentDocsCount
        {
            get { return _envDocs.Count; }
        }
        /// <summary>
        /// Gets the index of the environment document.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public EnvironmentDocument GetEnvironmentDocument(int index)
        {
            // Bounds are checked against the environment collection; the as-cast yields null for
            // an entry that is not an EnvironmentDocument.
            if (index < 0 || index >= this.EnvironmentDocsCount)
            {
                throw new IndexOutOfRangeException("Illegal Environment index");
            }

            return _envDocs[index] as EnvironmentDocument;
        }

        /// <summary>
        /// Gives the context.
        /// </summary>
        /// <param name="DID">The DID.</param>
        public void GiveContext(string DID)
        {
            // The indexer throws for an unknown DID, and a document that is not a ContextDocument
            // becomes null and is ignored by the overload.
            IDocument doc = InternalDocsTable[DID];

            GiveContext(doc as ContextDocument);
        }

        /// <summary>
        /// Gives the context.
        /// </summary>
        /// <param name="document">The document.</param>
        public void GiveContext(ContextDocument document)
        {
            if (document == null)
                return;

            // The parent is read before anything is activated, because the whole chain above the
            // document must be put in context first.
            ContextDocument doc = document.Parent as ContextDocument;

            if (document is EnvironmentDocument)
            {
                // An environment document is activated unless it is already the active one; with
                // no IntelliContext it is always activated.
                if (_env.IntelliContext == null ||
                    _env.IntelliContext.ActiveEnvDocument != document)
                        document.ActivateContext();
            }
            else
            {
                // Recursing on the parent first activates the chain top down: for E containing C1
                // containing C2, GiveContext(C2) activates E, then sets C1 in E's context, then C2
                // in C1's.
                GiveContext(doc);

                // If the parent already has this document in context, no command is run.
                if (doc.ContextDocuments.ContainsKey(document.DID)) return;

                SetChildrenInContextCommand cmd = doc.CreateContextCommand(
                    "SetChildrenInContext") as SetChildrenInContextCommand;

                // The change is made through a command the parent creates, run with Execute after
                // the target document is set.
                cmd.SetDocumentIDInContext(document);               
                

                cmd.Execute();
            }
        }

        /// <summary>
        /// Registers the document addition.
        /// </summary>
        /// <param name="requestingId">The requesting id.</param>
        /// <param name="requestedDID">The requested DID.</param>
        /// <param name="callback">The callback.</param>
        public void RegisterDocumentAddition(string requestingId, string requestedDID, DocumentEventHandler callback)
        {
            Dictionary<string, DocumentEventHandler> commands = null;
            if (!_documentAdditionListeners.TryGetValue(requestedDID, out commands))
            {
                commands = new Dictionary<string, DocumentEventHandler>();
                _documentAdditionListeners.Add(requestedDID, commands);
            }
            // Registering again with the same requesting id for the same DID replaces that
            // requester's earlier callback.
            commands[requestingId] = callback;
        }
        /// <summary>
        /// Removes the document.
        /// </summary>
        /// <param name="did">The did.</param>
        public void RemoveDocument(string did)
        {
            // An unknown DID is ignored.
            if (!_docTable.ContainsKey(did)) return;

            RemoveDocument(_docTable[did]);
        }
        /// <summary>
        /// Removes the document.
        /// </summary>
        /// <param name="document">The document.</param>
        public void RemoveDocument(IDocument document)
        {
            // Unlike AddDocument this checks only Closed, so documents can still be removed while
            // the environment is closing.
            if (_env == null || _env.Closed) return;

            if (_env.InvokeRequired)
            {
                _env.Invoke(new IntelliApp.IntelliContext.IDocumentHandler(
                    RemoveDocument), document);
                return;
            }

            if (document == null)
            {
                throw Exceptions.NullReference("document");
            }
            // Documents not in the table are ignored, which also stops a document already taken
            // out from being torn down again.
            if (!_docTable.ContainsKey(document.DID)) return;

            // DocumentRemoved fires before any teardown, while the document is still in every
            // table.
            if (DocumentRemoved != null)
            {
                DocumentRemoved(this, new DocumentEventArgs(document));
            }

            if (document is Document)
                (document as Document).OnDocumentRemoved();

            // Context notifications are suspended before deactivation and child removal begin.
            if (document is IContext)
                (document as IContext).SuspendContextNotifications = true;

            if (document is EnvironmentDocument)
            {
                // The document is deactivated when it is the active environment document or when
                // there is no IntelliContext.
                if (this._env.IntelliContext == null 
                    || this._env.IntelliContext.ActiveEnvDocument == document)
                    (document as EnvironmentDocument).Deactivate();

                (document as EnvironmentDocument)._isClosing = true;

                _envDocs.Remove(document);

                if(_env.HistoryManager!=null)
                    _env.HistoryManager.RemoveHistoryIndex((EnvironmentDocument)document);

                // A failure to update the window title is reported and removal continues.
                try
                {
                    _env.GetEnvironmentWindow().UpdateTitle(null);
                }
                catch(Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "AES.EnvDocumentRemoval"));
                }
            }
            else if (document is ToolDocument)
            {
                if (_toolDocs.ContainsKey(document.DID))
                {
                    _toolDocs.Remove(document);
                }                
            }

            // The parent leaves the table before its children are removed, so lookups of its DID
            // fail during the children's teardown.
            if (_docTable.ContainsKey(document.DID))
                _docTable.Remove(document.DID);
            
            if (_env.RVT != null)
            {
                _env.RVT.UnRegisterAttachedViews(document);
            }

            // Iterating over a copy keeps the loop unaffected if Children changes while each child
            // is removed.
            foreach(IDocument doc in document.Children.ToArray())
            {
                RemoveDocument(doc);
            }

            bool hasempty = false;
            // Drops callbacks whose requesting id is this document's DID from every pending entry,
            // and notes whether any entry became empty.
            foreach(KeyValuePair<string,Dictionary<string,DocumentEventHandler>> kvp in _documentAdditionListeners)
            {
                if(kvp.Value.ContainsKey(document.DID))
                {
                    kvp.Value.Remove(document.DID);
                }
                hasempty |= kvp.Value.Count == 0;
            }
            if(hasempty)
            {
                // Empty entries are pruned by building a new dictionary, since entries cannot be
                // removed while the table is being enumerated; entries waiting for this document's
                // own DID stay unless they became empty.
                Dictionary<string, Dictionary<string, DocumentEventHandler>> replace
                    = new Dictionary<string, Dictionary<string, DocumentEventHandler>>();

                foreach(KeyValuePair<string, Dictionary<string, DocumentEventHandler>> kvp in _documentAdditionListeners)
                {   
                    if(kvp.Value.Count > 0)
                    {
                       replace.Add(kvp.Key, kvp.Value);
                    }
                }
                _documentAdditionListeners = replace;
            }

            if(_env.IntelliContext!=null)
            {
                // Context listeners learn of the removal only after the tables, views and children
                // have been updated.
                _env.IntelliContext.TriggerDocumentRemoved(document);
            }

            try
            {
                // Dispose runs last, and a failure is reported with the document's type name
                // instead of being thrown.
                document.Dispose();
            }
            catch(Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Dispose." + document.GetType().Name));
            }
        }

        /// <summary>
        /// Called when [process command].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public virtual void OnProcessCommand(ICommand source, CommandEventArgs e)
        {
        }
        /// <summary>
        /// Called when [command execution finished].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public virtual void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            // Silently executed commands notify no document or view.
            if (source.ExecutedSilently) return;

            // Each id listed under the command's full type name is tried first as a DID in the
            // local table, otherwise as a key in the view table, where every view under that key
            // is notified.
            if (_commandListenerTable.ContainsKey(source.GetType().ToString()))
            {
                IDocument document = null;

                StringCollection documentList = _commandListenerTable[source.GetType().ToString()];

                for (int i = 0; i < documentList.Count; ++i)
                {
                    if (_docTable.TryGetValue(documentList[i], out document))
                    {
                        document.OnCommandExecutionFinished(source, e);
                    }
                    else if (_env.RVT != null && _env.RVT._viewsTable.ContainsKey(documentList[i]))
                    {
                        ViewCollection viewsColl = _env.RVT._viewsTable[documentList[i]];

                        for (int j = 0; j < viewsColl.Count; ++j)
                        {
                            viewsColl[j].OnCommandExecutionFinished(source, e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Called when [document updated].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="command">The command.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void OnDocumentUpdated(IDocument source, ICommand command, CommandEventArgs e)
        {
            // The document is marked dirty only when the command changes documents and targets
            // this exact one; its root environment document then stops being empty.
            if (command is IDocCommand)
            {
                IDocCommand documentCommand = command as IDocCommand;

                if (documentCommand.IsChangingDocument && documentCommand.Document == source)
                {
                    source.IsDirty = true;
                    EnvironmentDocument ed = source.Root as EnvironmentDocument;
                    if (ed != null)
                        ed.IsEmpty = false;
                }
            }

            // Listeners are found by exact runtime type name, so those registered for a base type
            // are not notified of updates to a subclass document.
            if (_documentListenerTable.ContainsKey(source.GetType().ToString()))
            {
                DocumentListenerCollection tmp = _documentListenerTable[source.GetType().ToString()];

                for (int i = 0; i < tmp.Count; ++i)
                {
                    tmp[i].OnDocumentUpdated(source, command, e);
                }
            }
        }

        #endregion Methods 

        #region Inner Types

        /// <summary>
        /// Captures the four tables by shallow copy: the dictionaries are new, but the documents,
        /// templates and listener collections in them are shared with the live table.
        /// </summary>
        internal class RDTSnapshot : IDisposable
        {
            private RDT _rdt;

            private Dictionary<string, DocumentListenerCollection> _imageDocumentListenerTable;

            private Dictionary<string, StringCollection> _imageCommandListenerTable;

            private Dictionary<string, IDocument> _imageDocTable;

            private Dictionary<string, IDocumentTemplate> _imageDocumentTemplatesMap;

            internal RDTSnapshot(RDT rdt)
            {
                _rdt = rdt;
                // Copying into new dictionaries means later adds and removes on the live tables do
                // not change the image, though changes made inside a shared collection do.
                _imageDocTable = new Dictionary<string, IDocument>(rdt._docTable);
                _imageDocumentTemplatesMap = new Dictionary<string, IDocumentTemplate>(rdt._documentTemplatesMap);
                _imageDocumentListenerTable = new Dictionary<string, DocumentListenerCollection>(rdt._documentListenerTable);
                _imageCommandListenerTable = new Dictionary<string, StringCollection>(rdt._commandListenerTable);
            }

            /// <summary>
            /// Collects documents first and removes them afterwards, because RemoveDocument changes
            /// _docTable, which cannot be modified while it is being enumerated.
            /// </summary>
            private void RemoveAddedDocuments()
            {
                if (_imageDocTable == null) return;

                List<IDocument> removeList = new List<IDocument>();
                // Only documents added after the snapshot are taken out; documents removed since
                // then are not brought back.
                foreach (KeyValuePair<string, IDocument> docKI in _rdt._docTable)
                {
                    if (!HasDocument(docKI.Key))
                    {
                        removeList.Add(docKI.Value);
                    }
                }

                for (int i = 0; i < removeList.Count; i++)
                {
                    _rdt.RemoveDocument(removeList[i]);
                }

            }

            internal void Restore()
            {
                if (_imageDocTable == null) return;

                RemoveAddedDocuments();

                // The maps are swapped for the saved images, while _documentTemplatesList keeps
                // any templates added later and every pending addition callback is discarded.
                _rdt._documentTemplatesMap = _imageDocumentTemplatesMap;
                _rdt._documentListenerTable = _imageDocumentListenerTable;
                _rdt._commandListenerTable = _imageCommandListenerTable;
                _rdt._documentAdditionListeners.Clear();

            }

            internal bool HasDocument(string did)
            {
                if (_imageDocTable == null) return false;

                return _imageDocTable.ContainsKey(did);
            }

            #region IDisposable Members

            /// <summary>
            /// Clears the image, after which Restore and HasDocument return early because the
            /// document image is null.
            /// </summary>
            public void Dispose()
            {
                _rdt = null;
                _imageDocTable = null;
                _imageDocumentTemplatesMap = null;
                _imageDocumentListenerTable = null;
                _imageCommandListenerTable = null;
            }

            #endregion
        }

        #endregion Inner Types 
        #region IDisposable Members

        /// <summary>
        /// Documents are disposed directly instead of through RemoveDocument, so no removal events
        /// or listener cleanup happen here.
        /// </summary>
        public void Dispose()
        {
            var docs = new IDocument[_docTable.Count];

            // Values are copied into an array before disposal starts, so the loop does not
            // enumerate the dictionary itself.
            _docTable.Values.CopyTo(docs,0);

            for (int i = 0; i < docs.Length; ++i)
            {
                docs[i].Dispose();
            }            

            if (_currSnapshot != null)
            {
                _currSnapshot.Dispose();
                _currSnapshot = null;
            }

            // With the fields nulled, AddDocument and RemoveDocument return early on the null
            // _env, while most lookups would throw.
            _docTable = null;
            _documentTemplatesList = null;
            _documentTemplatesMap = null;
            _documentAdditionListeners = null;
            _commandListenerTable = null;
            _documentListenerTable = null;
            _otherDocs = null;
            _toolDocs = null;
            _envDocs = null;
            _env = null;
        }

        #endregion
    }
}
