/*
 * Keeps the registry that links views and floating views to the documents they serve, driven by
 * attributes read through reflection. A document's AttachViewAttribute names the views it wants;
 * if no instance of that view type has been added yet, the document's DID waits in
 * _unregViewsTable until AddView supplies the first one. A view's AttachDocumentAttribute is read
 * once into two maps, document type name to view types and view type to document type names.
 * RegisterDocumentListener walks these maps up each document's base types, and LoadFloatingView
 * uses them to reach open documents through the environment's RDT. Loaded floating views are held
 * per type and VID, so documents opened later can still be attached to them.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Tools.XSAES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base;


namespace Prism.Runtime.AES.Managers
{
    /// <summary>
    /// Represents a view table repository
    /// </summary>
	public class RVT : IDisposable
	{
        /// <summary>
        /// Each collection holds distinct instances of one view type, and its presence tells
        /// RegisterAttachedViews that views of that type can be attached at once instead of being
        /// deferred.
        /// </summary>
        internal Dictionary<string, ViewCollection> _viewsTable;                                                    // Key is the type of the control
        /// <summary>
        /// Filled only by RegisterFloatingView, and IsLoaded(string) resolves names through it, so
        /// a name never registered there reports not loaded.
        /// </summary>
        internal Dictionary<string, Type> _floatingViewsTable;                                                      // Key is the type of the floating view
        /// <summary>
        /// View type name to the DIDs of documents that asked for that view before any instance
        /// existed; AddView reads it when the first instance arrives, and entries are not removed
        /// afterwards.
        /// </summary>
        internal Dictionary<string, List<string>> _unregViewsTable;
        private Host.Environment _env;
        private Dictionary<string, List<Type>> _attachedDocsMapFromDocType;
        /// <summary>
        /// Reverse of the map above, holding only view types with at least one
        /// AttachDocumentAttribute; it also marks that a type's attributes were already read.
        /// </summary>
        private Dictionary<Type, List<string>> _attachedDocsMapFromViewType;
        /// <summary>
        /// An inner dictionary stays after its last instance is unloaded, which is why IsLoaded
        /// checks Count rather than the key alone.
        /// </summary>
        private Dictionary<Type, Dictionary<string, IFloatingView>> _loadedFloatingViews;

        #region close and initializations

        internal RVT(Host.Environment env)
		{
            _viewsTable = new Dictionary<string, ViewCollection>();
            _unregViewsTable = new Dictionary<string, List<string>>();
            _floatingViewsTable = new Dictionary<string, Type>();
            _attachedDocsMapFromDocType = new Dictionary<string, List<Type>>();
            _attachedDocsMapFromViewType = new Dictionary<Type, List<string>>();
            _loadedFloatingViews = new Dictionary<Type, Dictionary<string, IFloatingView>>();

            _env = env;

            // XSOR's document attachments are therefore mapped at construction, before any
            // document is registered.
            RegisterFloatingView(typeof(XSOR));
        }

        /// <summary>
        /// <see cref="IDisposable"/>
        /// </summary>
        public void Dispose()
        {
            // Disposes each view in every collection and then drops the table; after this, AddView
            // or GetView would throw a NullReferenceException on the null table.
            foreach (KeyValuePair<string, ViewCollection> kv in _viewsTable)
            {
                for (int i = 0; i < kv.Value.Count; i++)
                    kv.Value[i].Dispose();
            }

            _viewsTable = null;
        }

        #endregion

        #region register views

        internal void RegisterAttachedViews(IDocument document)
        {
            Type type = document.GetType(); string did = document.DID;
            string dnt = type.ToString();

            // Passing true includes inherited attributes, so a document also asks for views
            // declared on its base classes.
            AttachViewAttribute[] att = (AttachViewAttribute[])type.GetCustomAttributes(typeof(AttachViewAttribute), true);

            // do the document has any attached views?
            if (att.Length > 0)
            {
                List<string> list;

                // Attributes whose SupportedHosts flags share no bit with the current environment
                // type (the AND is zero) are skipped entirely.
                for (int i = 0; i < att.Length; i++)
                {
                    // is the document supporting the environment ?
                    if ((att[i].SupportedHosts & _env.Type) != 0)
                    {
                        // the document supports the environment therefore attach the views into the document
                        if (!_viewsTable.ContainsKey(att[i].Type))
                        {
                            // for lazy loading
                            if (!_unregViewsTable.ContainsKey(att[i].Type))
                            {
                                // First document waiting for this view type starts the pending
                                // list that AddView reads when the first instance of the type
                                // appears.
                                list = new List<string>();
                                list.Add(did);
                                _unregViewsTable.Add(att[i].Type, list);
                            }
                            else
                            {
                                list = _unregViewsTable[att[i].Type];
                                // The Contains check keeps a document from being queued twice, for
                                // instance when it is registered again.
                                if (!list.Contains(did))
                                    list.Add(did);
                            }
                        }
                        else
                        {
                            // create the views and attach it to the document
                            ViewCollection views = _viewsTable[att[i].Type];

                            // Views of this type already exist, so every instance is registered
                            // with the document immediately.
                            for (int j = 0; j < views.Count; j++)
                                document.RegisterView(views[j]);
                        }
                    }
                }
            }

            // do any floating windows were attached to the document type?
            RegisterDocumentListener(document);
        }

        /// <summary>
        /// Detaches every instance whose type the document's attributes list; this does not test
        /// SupportedHosts, and a DID queued in _unregViewsTable stays there.
        /// </summary>
        internal void UnRegisterAttachedViews(IDocument document)
        {
            Type type = document.GetType(); string did = document.DID;

            string dnt = type.ToString();
            AttachViewAttribute[] att = (AttachViewAttribute[])type.GetCustomAttributes(typeof(AttachViewAttribute), true);

            // do the document has any attached views?
            if (att.Length > 0)
            {
                for (int i = 0; i < att.Length; i++)
                {
                    // detach the views from the document
                    if (_viewsTable.TryGetValue(att[i].Type, out ViewCollection views))
                    {
                        if (views != null)
                        {
                            for (int j = 0; j < views.Count; j++)
                                document.UnRegisterView(views[j]);
                        }
                    }
                }
            }
        }

        internal void ExtractAttachedDocuments(Type viewType)
        {
            // A view type with attached documents is read only once, which keeps it from being
            // appended twice to the lists in _attachedDocsMapFromDocType.
            if (_attachedDocsMapFromViewType.ContainsKey(viewType))
                return;

            AttachDocumentAttribute[] att = (AttachDocumentAttribute[])viewType.GetCustomAttributes(typeof(AttachDocumentAttribute), true);
            List<string> documentTypes = new List<string>(att.Length);

            for (int i = 0; i < att.Length; i++)
            {
                documentTypes.Add(att[i].Type);

                if (!_attachedDocsMapFromDocType.ContainsKey(att[i].Type))
                    _attachedDocsMapFromDocType.Add(att[i].Type, new List<Type>());

                _attachedDocsMapFromDocType[att[i].Type].Add(viewType);
            }

            // A view type without AttachDocumentAttribute is not recorded, so later calls read its
            // attributes again but add nothing.
            if (documentTypes.Count > 0)
                _attachedDocsMapFromViewType.Add(viewType, documentTypes);
        }

        internal void RegisterDocumentListener(IDocument document)
        {
            Type systemType = document.GetType();
            // do any floating windows were attached to the document type?
            while (true)
            {
                // Climbing the base types lets a view attached to a base document type serve
                // derived documents; for a document of type B derived from A, mappings for B and
                // then A are applied.
                if (systemType == typeof(System.Object))
                    break;

                if (_attachedDocsMapFromDocType.ContainsKey(systemType.ToString()))
                    RegisterDocumentListener(document, systemType);

                systemType = systemType.BaseType;
            }
        }

        private void RegisterDocumentListener(IDocument document, Type mappedType)
        {
            // Each view type mapped to this document type contributes its instances in _viewsTable
            // and also its loaded floating instances.
            List<Type> floatingViewTypes = _attachedDocsMapFromDocType[mappedType.ToString()];

            for (int i = 0; i < floatingViewTypes.Count; i++)
            {
                // register the floating view :
                if (_viewsTable.ContainsKey(floatingViewTypes[i].ToString()))
                {
                    ViewCollection views = _viewsTable[floatingViewTypes[i].ToString()];
                    for (int j = 0; j < views.Count; j++)
                        document.RegisterView(views[j]);
                }

                //if floating view is registered then register :
                if (_loadedFloatingViews.ContainsKey(floatingViewTypes[i]))
                {
                    Dictionary<string, IFloatingView> views = _loadedFloatingViews[floatingViewTypes[i]];
                    foreach (KeyValuePair<string, IFloatingView> kv in views)
                        document.RegisterView(kv.Value);
                }
            }
        }

        #endregion

        #region floating views

        internal void RegisterFloatingView(Type viewType)
        {
            if (viewType == null || viewType.IsSubclassOf(typeof(IFloatingView)))
                return;

            // Dictionary.Add throws an ArgumentException on a repeated key, so each floating view
            // type can be registered only once.
            _floatingViewsTable.Add(viewType.ToString(), viewType);

            ExtractAttachedDocuments(viewType);
        }

        /// <summary>
        /// loads a floating view
        /// </summary>
        /// <param name="view"></param>
        public void LoadFloatingView(IFloatingView view)
        {
            if (view == null)
                return;

            if (!_loadedFloatingViews.ContainsKey(view.GetType()))
                _loadedFloatingViews.Add(view.GetType(), new Dictionary<string, IFloatingView>());

            Dictionary<string, IFloatingView> views = _loadedFloatingViews[view.GetType()];
            // Add throws if an instance with the same VID is already loaded for this type.
            views.Add(view.VID, view);

            // The lookup uses the view's exact runtime type, so a class never passed to
            // RegisterFloatingView or AddView gets an empty list and is attached to no document.
            List<string> documentTypes = GetRegisteredDocTypes(view.GetType());
            for (int i = 0; i < documentTypes.Count; i++)
            {
                // Documents of each attached type that are already open get the view here;
                // documents opened later get it through RegisterDocumentListener.
                DocumentsCollection documents = _env.RDT.GetDocuments(Base.Types.GetType(documentTypes[i]), false);
                for (int j = 0; j < documents.Count; j++)
                    documents[j].RegisterView(view);
            }

            // is there any command listener ?
            CommandListenerAttribute[] types = (CommandListenerAttribute[])view.GetType().GetCustomAttributes(typeof(CommandListenerAttribute), true);
            string[] strings = new string[types.Length];

            // A CommandsListener keyed by the VID is added only when the view type carries at
            // least one CommandListenerAttribute, whose Type strings are passed to it.
            if (strings.Length > 0)
            {
                for (int i = 0; i < types.Length; i++)
                    strings[i] = types[i].Type;

                ICommandsListener listener = new CommandsListener(view.VID, strings);
                _env.RDT.AddCommandsListener(listener);
            }
        }

        /// <summary>
        /// unloads a floating view
        /// </summary>
        /// <param name="view"></param>
        public void UnLoadFloatingView(IFloatingView view)
        {
            if (view == null)
                return;

            // Unloading a type that was never loaded does nothing; Remove also ignores a VID that
            // is not present.
            if (!_loadedFloatingViews.ContainsKey(view.GetType()))
                return;

            _loadedFloatingViews[view.GetType()].Remove(view.VID);

            List<string> documentTypes = GetRegisteredDocTypes(view.GetType());

            if (documentTypes != null)
            {
                for (int i = 0; i < documentTypes.Count; i++)
                {
                    DocumentsCollection documents = _env.RDT.GetDocuments(Base.Types.GetType(documentTypes[i]), false);

                    if (documents != null)
                    {
                        for (int j = 0; j < documents.Count; j++)
                            documents[j].UnRegisterView(view);
                    }
                }
            }

            // Runs for every unloaded view, including those whose type declared no
            // CommandListenerAttribute and so added no listener.
            _env.RDT.RemoveCommandsListener(view.VID);
        }

        /// <summary>
        /// checks if the floating view is loaded into prism
        /// </summary>
        /// <param name="floatingView">floating view type</param>
        /// <returns>load status</returns>
        public bool IsLoaded(Type floatingView)
        {
            if (floatingView == null)
                return false;

            if (!_loadedFloatingViews.ContainsKey(floatingView))
                return false;

            return _loadedFloatingViews[floatingView].Count > 0;
        }

        /// <summary>
        /// checks if the floating view is loaded into prism
        /// </summary>
        /// <param name="floatingView">floating view type</param>
        /// <returns>load status</returns>
        public bool IsLoaded(string floatingView)
        {
            // The name must equal Type.ToString() of a registered floating type; a null name makes
            // ContainsKey throw an ArgumentNullException.
            if (!_floatingViewsTable.ContainsKey(floatingView))
                return false;

            return IsLoaded(_floatingViewsTable[floatingView]);
        }

        /// <summary>
        /// gets the list of registered document types
        /// </summary>
        /// <param name="viewType">the view type</param>
        /// <returns></returns>
        public List<string> GetRegisteredDocTypes(Type viewType)
        {
            if (viewType == null)
                return new List<string>();

            if (!_attachedDocsMapFromViewType.ContainsKey(viewType))
                return new List<string>();

            // The stored list itself is returned, so a caller that changes it changes the mapping;
            // the empty results are new lists.
            return _attachedDocsMapFromViewType[viewType];
        }

        #endregion

        #region AddView & GetView

        /// <summary>
        /// adds a view to the table (once per instance) and registers it with the documents
        /// that are waiting for views of its type
        /// </summary>
        /// <param name="view"></param>
        public void AddView(IView view)
        {
            if (view == null)
                throw Base.Exceptions.Exceptions.NullReference("view");

            ViewCollection views = null;

            if (!_viewsTable.ContainsKey(view.GetType().FullName))
            {
                views = new ViewCollection();
                _viewsTable.Add(view.GetType().FullName, views);

                // Only this first instance is registered with the queued documents here; later
                // instances join the collection and reach documents registered afterwards through
                // RegisterAttachedViews.
                if (_unregViewsTable.ContainsKey(view.GetType().FullName))
                {
                    List<string> docsType = _unregViewsTable[view.GetType().FullName];
                    for (int i = 0; i < docsType.Count; i++)
                    {
                        IDocument document = _env.RDT.GetDocument(docsType[i]);
                        document.RegisterView(view);
                    }
                }
            }
            else
                views = _viewsTable[view.GetType().FullName];

            if (!views.Contains(view))
                views.Add(view);

            // Maps the view's AttachDocumentAttribute so RegisterDocumentListener can attach it to
            // matching documents.
            ExtractAttachedDocuments(view.GetType());
        }

        /// <summary>
        /// returns the view of the given type if exactly one instance of it is registered,
        /// otherwise null
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IView GetView(Type type)
        {
            if (type == null)
                throw Base.Exceptions.Exceptions.NullReference("type");

            string fullname = type.ToString();
            if (!_viewsTable.ContainsKey(fullname))
                return null;

            ViewCollection views = _viewsTable[fullname];
            // An unknown type and a type with several instances both return null, so a caller
            // cannot tell the two apart.
            if (views.Count != 1)
                return null;

            return views[0];
        }
        #endregion
    }
}
