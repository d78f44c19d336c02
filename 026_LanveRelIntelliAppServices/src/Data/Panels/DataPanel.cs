using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace LanveRel.IntelliAppServices.Data.Panels
{
    /// <summary>
    /// Holds the ordered items of one panel and tells the host widget about each add, insert,
    /// replace and remove. It is also the item list that the widget saves and loads. A panel can
    /// point to a parent panel through its id, so that panels form a tree inside the host.
    /// </summary>
    public class DataPanel : BindableObject, IList<DataPanelItem>, Iobject
    {

        #region members

        /// <summary>
        /// Part of the basic skeleton of a data panel.
        /// Represents Default data panel.
        /// </summary>
        public static readonly DataPanel Dummy = new DataPanel(new WidgetData());

        private string _id;
        private int? _minItems;
        private int? _maxItems;

        private WidgetData _host;
        private DataPanelItems _data;

        #endregion

        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="host"></param>
        public DataPanel(WidgetData host)
            : this(host, "DUMMY", null, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPanel"/> class.
        /// </summary>
        /// <param name="id">The_id.</param>
        /// <param name="host">The host.</param>
        protected DataPanel(WidgetData host, string id, int? minItems, int? maxItems)
            : base(host)
        {
            // With no id given, a new generated key with the "DP" prefix is used. The public
            // constructor always passes "DUMMY", so every panel built through it shares that id.
            if (id == null)
                id = KeyGen.Instance.GenerateNewGuid("DP");
            _id = id;

            _host = host;
            // The item store is created after the id and host are set and receives this panel as
            // its owner. Deserialize later replaces it with the loaded store.
            _data = new DataPanelItems(this);
        }

        #endregion

        /// <summary>
        /// Generate instance of WidgetPanel from 3.2 version. 
        /// </summary>
        /// <returns></returns>
        public virtual WidgetPanel oGetOldPanelInstace()
        {
            return new WidgetPanel(PanelType.INVISIBLE, "N/A");
        }


        /// <summary>
        /// Creates the item.
        /// </summary>
        /// <param name="assignable"></param>
        /// <returns></returns>
        public virtual DataPanelItem CreateItem(IAssignable assignable)
        {
            return null;
        }

        /// <summary>
        /// Determines whether [is supported] [the specified assignable].
        /// </summary>
        /// <param name="assignable">The assignable.</param>
        /// <returns>
        ///   <c>true</c> if [is supported] [the specified assignable]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsSupported(IAssignable assignable)
        {
            return true;
        }

        /// <summary>
        /// Gets or sets the UAL panel.
        /// </summary>
        /// <value>The UAL panel.</value>
        public PanelType TargetUalPanel { get; set; }

        /// <summary>
        /// Walks up the tree from the nearest parent to the root. It stops at an empty Parent or at
        /// a parent id the host does not know. Union also drops repeated panels. For example, C
        /// with parent B and B with parent A yields B, then A.
        /// </summary>
        public IEnumerable<DataPanel> AncestorPanels
        {
            get
            {
                // An empty or null Parent marks a top-level panel, so that panel has no ancestors.
                if (String.IsNullOrEmpty(this.Parent)) return Enumerable.Empty<DataPanel>();
                var parentPanel = this.Host.Panels.TryGetValue(this.Parent);
                if (parentPanel == null) return Enumerable.Empty<DataPanel>();
                return new[] { parentPanel }.Union(parentPanel.AncestorPanels);
            }
        }

        /// <summary>
        /// Depth-first search that appends into the caller's list and returns that same list. Each
        /// panel's direct children come before any grandchildren. A child is any panel in the host
        /// whose Parent equals this panel's id.
        /// </summary>
        protected virtual List<DataPanel> CollectDescendants(List<DataPanel> panels)
        {
            var childPanels = this.Host.Panels.OfType<DataPanel>().Where(p => !string.IsNullOrEmpty(p.Parent) && p.Parent == this._id).ToArray();
            panels.AddRange(childPanels);
            foreach (DataPanel childPanel in childPanels)
            {
                // Recursion has no visited set, so the parent links are expected to form a tree
                // without cycles.
                childPanel.CollectDescendants(panels);
            }
            return panels;
        }

        public IEnumerable<DataPanel> DescendantPanels
        {
            // A new list is built on each read, so the result reflects the host's panels at the
            // time of the call.
            get { return CollectDescendants(new List<DataPanel>()); }
        }

        public string Parent { get; set; }

        public bool IsEmpty
        {
            get { return _data.IsEmpty; }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public IEnumerable<DataPanelItem> Items
        {
            get { return this._data; }
        }

        /// <summary>
        /// Gets the host.
        /// </summary>
        /// <value>The host.</value>
        public WidgetData Host
        {
            get { return _host; }
        }

        /// <summary>
        /// Gets the intelli app.
        /// </summary>
        /// <value>The intelli app.</value>
        public IntelliAppManagerDocument IntelliApp
        {
            get { return _host.IntelliApp; }
        }

        public int? MinItems
        {
            get { return _minItems; }
            set { _minItems = value; }
        }

        public int? MaxItems
        {
            get { return _maxItems; }
            set { _maxItems = value; }
        }

        public string ID
        {
            get { return _id; }
            internal set
            {
                PrismNullArgumentException.VerifyNotNullOrEmpty(value, "ID");
                _id = value;
            }
        }

        /// <summary>
        /// Gets the datasource id.
        /// </summary>
        /// <value>The datasource id.</value>
        public string DatasourceId { get { return _data.DatasourceId; } }

        /// <summary>
        /// Gets the datasource.
        /// </summary>
        /// <value>The datasource.</value>
        public DataSourceDocument Datasource { get { return _data.Datasource; } }

        /// <summary>
        /// Gets the parents.
        /// </summary>
        /// <returns></returns>
        public IList<DataPanel> GetParents()
        {
            var parents = new List<DataPanel>();

            DataPanel current = this, parent;
            string parentId = Parent;
            // Collects ancestors with the root first. Each parent is inserted at index 0, so for C
            // with parent B and B with parent A the result is A, B. The walk stops early when a
            // parent id cannot be resolved.
            while (!string.IsNullOrEmpty(parentId))
            {
                parent = Host.Panels[current.Parent];
                if (parent == null)
                    break;

                parents.Insert(0, parent);
                current = parent;
                parentId = current.Parent;
            }

            return parents;
        }

        /// <summary>
        /// Enumerates descendant data panel items of data panel.
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<DataPanelItem> Enumerate()
        {
            return this.Items.SelectMany(item => item.Enumerate());
        }

        /// <summary>
        /// Gets this[IDimension].
        /// </summary>
        /// <value>The <see cref="DataPanelItem"/>.</value>
        public DataPanelItem this[IDimension d]
        {
            // Returns the first match found by drilling into each top-level item in order. The
            // result is null for a null dimension or when no item matches.
            get
            {
                DataPanelItem dpi = null;
                if (d == null) return dpi;

                foreach (DataPanelItem i in this._data)
                {
                    dpi = i.DrillFor(d);
                    if (dpi != null) break;
                }
                return dpi;
            }
        }

        /// <summary>
        /// Gets this[IAssignable].
        /// </summary>
        /// <value>The <see cref="DataPanelItem"/>.</value>
        public DataPanelItem this[IAssignable assignable]
        {
            // Same first-match search as the dimension indexer, keyed by assignable. A null
            // assignable returns null without searching.
            get
            {
                DataPanelItem dpi = null;
                if (assignable == null)
                    return dpi;

                foreach (DataPanelItem i in _data)
                {
                    dpi = i.DrillFor(assignable);
                    if (dpi != null)
                        break;
                }
                return dpi;
            }
        }

        /// <summary>
        /// Gets the dimensions.
        /// </summary>
        /// <returns></returns>
        public IDimensionEnumerator GetDimensions()
        {

            DimensionDictionary collection = new DimensionDictionary();
            CopyDimensions(collection);

            return collection;
        }

        /// <summary>
        /// Copies the dimensions.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public void CopyDimensions(DimensionDictionary collection)
        {
            PrismNullArgumentException.VerifyNotNull(collection, "collection");

            foreach (DataPanelItem panelItem in this)
                panelItem.CopyDimensions(collection);
        }

        /// <summary>
        /// Looks only at top-level items, not nested ones. Matching uses the item key, so an item
        /// with a null key would throw here.
        /// </summary>
        public bool TryGetById(string id, out DataPanelItem dpi)
        {
            dpi = this.Items.FirstOrDefault(d => d.Key.Equals(id));
            return dpi != null;
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <param name="caption">The caption.</param>
        /// <returns></returns>
        public DataPanelItem GetItem(string caption)
        {
            // An empty or null caption returns null without searching. Otherwise the first item
            // whose subtree matches the caption wins.
            if (String.IsNullOrEmpty(caption))
                return null;

            DataPanelItem rev = null;
            foreach (DataPanelItem panelItem in this.Items)
            {
                rev = panelItem.DrillFor(caption);
                if (rev != null)
                    break;
            }

            return rev;
        }

        /// <summary>
        /// Determines whether this instance contains the assignable.
        /// </summary>
        /// <param name="assignableId">The assignable id.</param>
        /// <returns>
        ///   <c>true</c> if the specified assignable id contains assignable; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(string assignableId)
        {
            // Checks top-level keys in the item store only.
            return _data.ContainsKey(assignableId);
        }

        /// <summary>
        /// Determines whether the specified dimension contains dimension.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <returns>
        ///   <c>true</c> if the specified dimension contains dimension; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(IDimension dimension)
        {
            // Builds the full dimension dictionary on every call, so the cost grows with the
            // number of items.
            return ((DimensionDictionary)this.GetDimensions()).Contains(dimension);
        }

        /// <summary>
        /// Copies the assignables.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public void CopyAssignables(IAssignableCollection collection)
        {
            _data.CopyAssignables(collection);
        }

        /// <summary>
        /// Gets the assignables.
        /// </summary>
        /// <returns></returns>
        public IAssignableEnumerator GetAssignables()
        {
            return _data.GetAssignables();
        }

        /// <summary>
        /// Moves the item.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        public void MoveItem(int from, int to)
        {
            _data.Move(from, to);
        }

        /// <summary>
        /// Updates the item.
        /// </summary>
        /// <param name="previtem"></param>
        /// <param name="newitem"></param>
        /// <returns></returns>
        public bool UpdateItem(DataPanelItem previtem, DataPanelItem newitem)
        {
            PrismNullArgumentException.VerifyNotNull(previtem, "previtem");
            PrismNullArgumentException.VerifyNotNull(newitem, "newitem");

            // A top-level item is replaced in place through the indexer, which raises the replaced
            // notification. Otherwise each item is asked to replace the item within its own
            // subtree, stopping at the first one that succeeds.
            int index = this.IndexOf(previtem);
            if (index < 0)
            {
                foreach (DataPanelItem panelItem in this)
                {
                    if (panelItem.UpdateItem(previtem, newitem))
                        return true;
                }

                return false;
            }

            this[index] = newitem;

            return true;
        }

        /// <summary>
        /// Updates the assignable.
        /// </summary>
        /// <param name="assignable"></param>
        /// <param name="updateCaption"></param>
        /// <returns></returns>
        public bool UpdateAssignable(IAssignable assignable, bool updateCaption)
        {
            PrismNullArgumentException.VerifyNotNull(assignable, "assignable");

            // Every item is visited, and the result is always true whether or not anything
            // changed.
            foreach (DataPanelItem panelItem in this)
                panelItem.UpdateAssignable(assignable, updateCaption);

            return true;
        }

        /// <summary>
        /// Removes the specified predicate.
        /// </summary>
        /// <param name="p">The p.</param>
        /// <returns></returns>
        public bool RemoveAll(Predicate<DataPanelItem> p)
        {
            int index = 0;
            List<DataPanelItem> removedItems = new List<DataPanelItem>();

            // The index is advanced only when nothing is removed, because RemoveAt shifts later
            // items down. For example, with items [a, b, c] where a and b match, a and then b are
            // removed at index 0 and c is kept.
            while (index < Count)
            {
                if (p(this[index]))
                {
                    removedItems.Add(this[index]);
                    // RemoveAt raises its own notification for each item. The host then also
                    // receives one combined notification listing every removed item.
                    RemoveAt(index);
                }
                else
                    ++index;
            }

            if (removedItems.Count > 0)
                Host.HandleDataPanelItemsRemoved(-9999, removedItems);

            return removedItems.Count > 0;
        }

        /// <summary>
        /// Removes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public bool Remove(string key)
        {
            bool ret = false;
            DataPanelItem dpi;
            // Removal by key applies to top-level items only. The index is read before removing,
            // so the notification reports where the item used to be. This path always notifies the
            // host, even when the panel is not registered there.
            if (this._data.TryGetValue(key, out dpi))
            {
                int index = this._data.IndexOf(dpi);
                this._data.Remove(key);
                Host.HandleDataPanelItemsRemoved(index, Prism.Runtime.Base.Tools.Collections.CreateList(dpi));

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Removes the specified dimensions.
        /// </summary>
        /// <param name="dimensions">The dimensions.</param>
        public void Remove(IEnumerable<IDimension> dimensions)
        {
            if (dimensions == null)
                return;

            // Removes every top-level item whose assignable belongs to each given dimension. A
            // null sequence does nothing.
            foreach (IDimension dim in dimensions)
                foreach (IAssignable asgn in _data.GetAssignables(dim))
                    Remove(asgn);
        }

        /// <summary>
        /// Removes the specified dimensions.
        /// </summary>
        /// <param name="dimensions">The dimensions.</param>
        public void Remove(DimensionDictionary dimensions)
        {
            if (dimensions == null)
                return;

            for (int i = 0; i < dimensions.Count; ++i)
                foreach (IAssignable asgn in _data.GetAssignables(dimensions[i]))
                    Remove(asgn);
        }

        /// <summary>
        /// Removes the specified assignable.
        /// </summary>
        /// <param name="assignable">The assignable.</param>
        /// <returns></returns>
        public bool Remove(IAssignable assignable)
        {
            if (assignable == null)
                return false;

            return this.Remove(assignable.UniqueID);
        }

        /// <summary>
        /// Inserts the specified assignable.
        /// </summary>
        /// <param name="assignable">The assignable.</param>
        /// <returns></returns>
        public DataPanelItem Add(IAssignable assignable)
        {
            if (assignable == null)
                return null;

            // An unsupported assignable throws instead of being skipped. A null assignable is
            // skipped and null is returned.
            if (!this.IsSupported(assignable))
                throw new InvalidOperationException(assignable.GetType().Name + " Could'nt be converted to DPI instance (" + this.GetType().Name + ")");

            // CreateItem may return null, and Add then ignores it silently while the null is still
            // returned to the caller.
            DataPanelItem dpi = this.CreateItem(assignable);
            this.Add(dpi);
            return dpi;
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="iterator">The iterator.</param>
        public void AddRange(IEnumerable<DataPanelItem> iterator)
        {
            foreach (DataPanelItem item in iterator)
                Add(item);
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="iterator">The iterator.</param>
        public void AddRange(IEnumerable<IAssignable> iterator)
        {
            // Unlike Add(IAssignable), this skips the IsSupported check. Items that cannot be
            // created come back as null and are dropped by Add.
            foreach (IAssignable assignable in iterator)
                this.Add(this.CreateItem(assignable));
        }

        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="assignable">The assignable.</param>
        public void Insert(int index, IAssignable assignable)
        {
            if (assignable == null)
                return;

            if (!this.IsSupported(assignable))
                throw new InvalidOperationException(assignable.GetType().Name + " Could'nt be converted to DPI instance (" + this.GetType().Name + ")");

            Insert(index, CreateItem(assignable));
        }

        /// <summary>
        /// Sets the specified assignables.
        /// </summary>
        /// <param name="assignables">The assignables.</param>
        public void Set(IEnumerable<IAssignable> assignables)
        {
            // The store is cleared directly, so no removed notification is raised for the old
            // items. Only the adds that follow are reported.
            this._data.Clear();
            this.AddRange(assignables);
        }

        /// <summary>
        /// Replaces the by dimensionality.
        /// </summary>
        /// <param name="assignable"></param>
        public bool ReplaceByDimensionality(IAssignable assignable)
        {
            PrismNullArgumentException.VerifyNotNull(assignable, "assignable");

            // Items are matched by reference equality of their dimensionality. Top-level items are
            // tried first, then the nested children of each item. Only the first match is
            // replaced, and the host is notified once.
            IDimension dimensionality = DataSourceDocument.GetDimensionality(assignable);
            // The new item is created before any match is known. If nothing matches, it is
            // discarded and Add creates another one.
            DataPanelItem dpi = CreateItem(assignable), child = null;
            for (int i = 0; i < this._data.Count; ++i)
            {
                if (this._data[i].Dimensionality == dimensionality)
                {
                    child = this._data[i];
                    this._data.ReplaceChild(child, dpi);
                    break;
                }
            }

            if (child == null)
            {
                foreach (DataPanelItem item in this)
                {
                    child = item.ReplaceChildByDimensionality(dpi);
                    if (child != null)
                        break;
                }
            }

            if (child != null)
                Host.HandleDataPanelItemReplaced(child, dpi);

            return child != null;
        }

        /// <summary>
        /// Falls back to Add when no item shares the assignable's dimensionality. This means the
        /// IsSupported check runs only on the add path.
        /// </summary>
        public void AddOrReplaceByDimensionality(IAssignable assignable)
        {
            if (ReplaceByDimensionality(assignable))
                return;
            Add(assignable);
        }

        #region IList<Item> Members

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return _data.Count; }
        }

        /// <summary>
        /// Gets or sets the <see cref="DataPanelItem"/> at the specified index.
        /// </summary>
        /// <value>The <see cref="DataPanelItem"/>.</value>
        public DataPanelItem this[int index]
        {
            get { return _data[index]; }
            set
            {
                // The old item is removed by key and the new one is inserted at the same index,
                // which keeps the order. This raises a replaced notification rather than remove
                // and add notifications.
                PrismNullArgumentException.VerifyNotNull(value, "this[index]");
                DataPanelItem dpi = this[index];
                _data.Remove(dpi.Key);
                _data.Insert(index, value);
                Host.HandleDataPanelItemReplaced(dpi, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this panel is read only.
        /// </summary>
        /// <returns><see langword="true"/> if this <see cref="ICollection{T}"/> is read-only; otherwise, <see langword="false"/>.</returns>
        bool ICollection<DataPanelItem>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Adds the specified <see cref="DataPanelItem"/> to the end of collection.
        /// </summary>
        /// <param name="dpi">The DataPanelItem to be added.</param>
        public virtual void Add(DataPanelItem dpi)
        {
            if (dpi == null)
                return;

            // Appending is done as an insert at Count, so every add goes through the datasource
            // check and the notification in Insert.
            Insert(Count, dpi);
        }

        /// <summary>
        /// Inserts an item to the <see cref="IList{T}"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="dpi"/> should be inserted.</param>
        /// <param name="dpi">The <see cref="DataPanelItem"/> to insert into the <see cref="IList{T}"/>.</param>
        public virtual void Insert(int index, DataPanelItem dpi)
        {
            if (dpi == null)
                return;

            // specific checking
            string dpiDsId = dpi.DatasourceId;
            string ddId = _host.DatasourceId;
            // An item and the host must share a datasource only when both have one. If either id
            // is empty, the item is accepted.
            if (!string.IsNullOrEmpty(dpiDsId) && !string.IsNullOrEmpty(ddId) && dpiDsId != ddId)
                throw new InvalidOperationException("DPI must have same datasource as already defined to the data panel.");

            // add item to list
            this._data.Insert(index, dpi);

            // set host if needed
            if (dpi.Host != this)
                dpi.Host = this;

            // raise event after add appropriate item
            if (!Host.Panels.ContainsKey(ID)) return;
            // The add is reported only for panels already registered in the host. This avoids
            // notifications while a panel is still being built.
            Host.HandleDataPanelItemsAdded(index, Prism.Runtime.Base.Tools.Collections.CreateList(dpi));
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="ICollection{T}"/>.
        /// </summary>
        /// <param name="dpi">The <see cref="DataPanelItem"/> to remove from the <see cref="ICollection{T}"/>.</param>
        /// <returns>
        /// True if item was successfully removed from the <see cref="ICollection{T}"/>; otherwise, false. This method also returns false if <paramref name="dpi"/> is not found in the original <see cref="ICollection{T}"/>.
        /// </returns>
        public bool Remove(DataPanelItem dpi)
        {
            if (dpi == null)
                return false;

            return Remove(dpi.Key);
        }

        /// <summary>
        /// Removes the at.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            // The item is read before removal so it can be passed to the notification.
            DataPanelItem dpi = this._data[index];
            this._data.RemoveAt(index);

            if (!Host.Panels.ContainsKey(ID)) return;
            Host.HandleDataPanelItemsRemoved(index, Prism.Runtime.Base.Tools.Collections.CreateList(dpi));
        }

        /// <summary>
        /// Clear panel data in Panel.
        /// </summary>
        public void Clear()
        {
            // The items are copied before clearing so the notification can list them. An empty or
            // unregistered panel raises no notification.
            DataPanelItem[] data = this.Items.ToArray();
            this._data.Clear();

            if (Host.Panels.ContainsKey(ID) && data.Length > 0)
                Host.HandleDataPanelItemsRemoved(0, data);
        }

        /// <summary>
        /// Determines whether the <see cref="ICollection{T}"/> contains a specific value.
        /// </summary>
        /// <param name="dpi">The <see cref="DataPanelItem"/> to check.</param>
        /// <returns>
        /// True if item is found in the <see cref="ICollection{T}"/>; otherwise, false.
        /// </returns>
        public bool Contains(DataPanelItem dpi)
        {
            return this._data.Contains(dpi);
        }

        void ICollection<DataPanelItem>.CopyTo(DataPanelItem[] array, int arrayIndex)
        {
            this._data.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public int IndexOf(DataPanelItem item)
        {
            return this._data.IndexOf(item);
        }

        #endregion

        #region IEnumerable<Item> Members

        IEnumerator<DataPanelItem> IEnumerable<DataPanelItem>.GetEnumerator()
        {
            return this._data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._data.GetEnumerator();
        }

        #endregion

        #region Iobject Members

        /// <summary>
        /// Deserializes the data panel from XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="ssid">The SSID.</param>
        public virtual void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            // The "_id" attribute is required, and a missing one throws KeyNotFoundException. "_p"
            // is optional and leaves Parent unchanged when absent.
            _id = attributes["_id"];

            string parent;
            if (attributes.TryGetValue("_p", out parent))
                Parent = parent;

            // The loaded item store replaces the one created by the constructor.
            _data = (DataPanelItems)IobjectTools.Create(reader, ssid, new object[] { this });
        }

        /// <summary>
        /// Retrieves atributes of data panel to be serialized.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        public virtual void GetAttributes(Dictionary<string, string> attributes)
        {
            // The "_caption" attribute holds the id, and "_desc" is always empty. "_p" is written
            // only for a non-empty Parent, to match the optional read in Deserialize.
            attributes.Add("_isMultiValue", IobjectTools.GetStringValue(true));
            attributes.Add("_caption", ID);
            attributes.Add("_desc", "");
            attributes.Add("_id", _id);

            if (!String.IsNullOrEmpty(this.Parent))
                attributes["_p"] = this.Parent;
        }

        /// <summary>
        /// Writes the data panel as INTELLIAPP XML format. 
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="ssid">The SSID.</param>
        public virtual void Serialize(XmlTextWriter writer, String ssid)
        {
            IobjectTools.Save(_data, writer, ssid);
        }

        #endregion

    }
}
