using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace LanveRel.IntelliAppServices.Data.Panels.Items
{
    /// <summary>
    /// A Data Panel Items collection that encapsulates a certain list
    /// of <see cref="DataPanelItem"/>
    /// It preserves no duplicate items in it. ID's must be unique.
    /// </summary>
    public class DataPanelItems :
        BindableCollection<DataPanelItem>,
        IDictionary<string, DataPanelItem>,
        Iobject
    {
        #region Fields
        /// <summary>
        /// The host may be null when the parameterless constructor is used. VerifyItemDatasource
        /// dereferences it once an item carries a datasource id.
        /// </summary>
        private DataPanel _host;
        /// <summary>
        /// Key-to-item index kept alongside the list. Every insert, remove, set and clear override
        /// updates both, so they stay in step.
        /// </summary>
        private Dictionary<string, DataPanelItem> _map;
        #endregion

        #region Constructor
        /// <summary>
        /// Empty constructor
        /// </summary>
        public DataPanelItems() : this(null) { }

        /// <summary>
        /// Constructor
        /// </summary>
        public DataPanelItems(DataPanel host)
        {
            _host = host;
            _map = new Dictionary<string, DataPanelItem>();
        }
        #endregion 

        #region Private/Protected Members

        /// <summary>
        /// Verify that the item is within the domain of the host
        /// </summary>
        private void VerifyItemDatasource(DataPanelItem item)
        {
            if (item == null)
            {
                return;
            }

            // Check that the item is on the same datasource
            string datasource = item.DatasourceId;
            if (string.IsNullOrEmpty(datasource))
            {
                return;
            }

            string hostDatasource = _host.Host.DatasourceId;
            // An empty id on either side means unconstrained. Only two non-empty ids that differ
            // are rejected.
            if (!string.IsNullOrEmpty(hostDatasource) && hostDatasource != datasource)
            {
                throw new InvalidOperationException("item of 2nd datasource cannot be added to dataPanelItems");
            }
        }

        /// <summary>
        /// Verify that the item is not duplicated
        /// </summary>
        private void VerifyKeyNonExistance(DataPanelItem item)
        {
            if (item == null)
            {
                return;
            }

            DataPanelItem dup;
            if (_map.TryGetValue(item.Key, out dup))
            {
                throw new KeyAlreadyExistsException(item.Key + " already exists");
            }
        } 
        #endregion

        #region Public/Protected Members

        /// <summary>
        /// Host Data Panel
        /// </summary>
        public DataPanel Host { get { return _host; } }

        /// <summary>
        /// Indicate whether this DataPanelItem is empty by setting
        /// </summary>
        public bool IsEmpty
        {
            get { return this.Count == 0; }
        }

        /// <summary>
        /// Datasource Id of the DataPanelItems
        /// </summary>
        public string DatasourceId
        {
            get
            {
                // The collection's datasource is taken from its first item. An empty collection
                // reports an empty id, which the indexer treats as no constraint.
                if (IsEmpty)
                {
                    return string.Empty;
                }

                return (this[0].DatasourceId);
            }
        }

        /// <summary>
        /// Datasource of the current DataPanelItems
        /// </summary>
        public DataSourceDocument Datasource
        {
            get
            {
                return InformationSourceManagerDocument.GetManager().GetDataSource(DatasourceId);
            }
        }

        #region Assignable Specific
        /// <summary>
        /// Copy the contents of the DataPanelItems to the specified
        /// AssignableCollection.
        /// </summary>
        public void CopyAssignables(IAssignableCollection collection)
        {
            PrismNullArgumentException.VerifyNotNull(collection, "collection");

            for (var i = 0; i < this.Count; i++)
            {
                this[i].CopyAssignables(collection);
            }
        }
        /// <summary>
        /// Return the assignable enumerator representing the structure of the lement
        /// </summary>
        public IAssignableEnumerator GetAssignables()
        {
            AssignableCollection oAssignables = new AssignableCollection();
            CopyAssignables(oAssignables);
            return oAssignables;
        }
        /// <summary>
        /// Get the associated assignables with the specified dimension
        /// </summary>
        public IEnumerable<IAssignable> GetAssignables(IDimension dim)
        {
            if (dim == null)
            {
                return new List<IAssignable>(0);
            }

            var assignables = new List<IAssignable>();
            for (var i = 0; i < Count; i++)
            {
                assignables.AddRange(this[i].GetAssignables(dim));
            }
            return assignables;
        }
        #endregion

        #region Structural
        /// <summary>
        /// Replace the child item 
        /// </summary>
        public void ReplaceChild(DataPanelItem a, DataPanelItem b)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            PrismNullArgumentException.VerifyNotNull(b, "b");

            // The replacement takes a's index, so the order is kept. Insert runs the duplicate-key
            // and datasource checks on b after a is already gone, which lets b reuse a's key.
            int index = this.IndexOf(a);
            if (index < 0)
            {
                throw new ArgumentException("item " + a.Caption + " not found in Panel " + this.Host.ID);
            }

            this.RemoveAt(index);
            this.Insert(index, b);
            // The children of a non-leaf item move under b, so the subtree survives the swap.
            if (!a.IsLeaf)
            {
                a.Children.ForEach(dpi => b.AddChild(dpi));
            }
        }
        #endregion

        #region Iobject Interface
        /// <summary>
        /// Deserialize the current panel and its items
        /// dpi : data panel item
        /// </summary>
        /// <param name="reader"></param>
        public virtual void Deserialize(System.Xml.XmlTextReader reader,
            System.Collections.Generic.Dictionary<string, string> attributes, string ssid)
        {
            // The "count" attribute written by GetAttributes tells how many child elements to
            // read. A missing or non-numeric value throws.
            int itemCount = int.Parse(attributes["count"]);
            // Each item is constructed with the owning panel as its single constructor argument.
            object[] oParams = new object[] { _host };

            for (int i = 0; i < itemCount; i++)
            {
                this.Add((DataPanelItem)IobjectTools.Create(reader, ssid, oParams));
            }
        }


        /// <summary>
        /// Get serialization attributes. For attribute.
        /// </summary> <param name="attributes"></param>
        public virtual void GetAttributes(Dictionary<string, string> attributes)
        {
            attributes.Add("count", this.Count.ToString());
        }


        /// <summary>
        /// Serialize the DataPanelItems.
        /// </summary>
        /// <param name="writer"></param>
        public virtual void Serialize(System.Xml.XmlTextWriter writer, string ssid)
        {
            foreach (var item in this)
            {
                IobjectTools.Save(item, writer, ssid);
            }
        }
        #endregion 
        #endregion

        #region IDictionary<string,DataPanelItem> Members
        /// <summary>
        /// Index of the key within the collection.
        /// Returns -1 if key doesn't exist exist in the collection
        /// </summary>
        /// <param name="key">Key whose index within the collection we'll seek</param>
        /// <returns>Index of the key within the collection</returns>
        public int IndexOf(string key)
        {
            DataPanelItem value;
            if (!_map.TryGetValue(key, out value))
            {
                return -1;
            }
            return IndexOf(value);
        }

        /// <summary>
        /// Indicates whether the collection contains an item with the specified ID.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsKey(string id)
        {
            return _map.ContainsKey(id);
        }

        /// <summary>
        /// Removes an item with the specified ID from the collection.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            DataPanelItem dpi = null;
            if (!_map.TryGetValue(id, out dpi))
            {
                return false;
            }
            return Remove(dpi);
        }

        /// <summary>
        /// Attempts to get a value from the collection based on the specified
        /// or returns false and uses the out paramter to pass the value
        /// </summary>
        public bool TryGetValue(string key, out DataPanelItem value)
        {
            return _map.TryGetValue(key, out value);
        }

        /// <summary>
        /// Gets or sets the DataPanelItem with the specified ID.
        /// </summary>
        /// <param name="key">ID of the item to get or set.</param>
        /// <returns>DataPanelItem of the specified id</returns>
        public DataPanelItem this[string key]
        {
            get
            {
                return _map[key];
            }
            set
            {
                DataPanelItem item;
                // The datasource check runs only when the key is being replaced. A new key relies
                // on the checks in InsertItem.
                if (_map.TryGetValue(key, out item))
                {
                    if (!string.IsNullOrEmpty(DatasourceId) && !string.IsNullOrEmpty(value.DatasourceId)
                        && value.DatasourceId != DatasourceId)
                    {
                        throw new InvalidOperationException("Item must have the same datasource as the Collection hold");
                    }
                    Remove(item);
                }

                Add(value);
            }
        }
        #endregion

        #region IDictionary Members
        /// <summary>
        /// The key argument is ignored; the item's own Key is used.
        /// </summary>
        void IDictionary<string, DataPanelItem>.Add(string key, DataPanelItem value)
        {
            Add(value);
        }

        ICollection<string> IDictionary<string, DataPanelItem>.Keys
        {
            get { return _map.Keys; }
        }

        ICollection<DataPanelItem> IDictionary<string, DataPanelItem>.Values
        {
            get { return _map.Values; }
        } 
        #endregion 

        #region Explicit Members
        /// <summary>
        /// These explicit members act only on the map and bypass the list, so using them breaks the
        /// list-to-map correspondence.
        /// </summary>
        void ICollection<KeyValuePair<string, DataPanelItem>>.Add(KeyValuePair<string, DataPanelItem> item)
        {
            ((ICollection<KeyValuePair<string, DataPanelItem>>)_map).Add(item);
        }

        bool ICollection<KeyValuePair<string, DataPanelItem>>.Contains(KeyValuePair<string, DataPanelItem> item)
        {
            return ((IDictionary<string, DataPanelItem>)_map).Contains(item);
        }

        void ICollection<KeyValuePair<string, DataPanelItem>>.CopyTo(KeyValuePair<string, DataPanelItem>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, DataPanelItem>>)_map).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, DataPanelItem>>.Remove(KeyValuePair<string, DataPanelItem> item)
        {
            return ((ICollection<KeyValuePair<string, DataPanelItem>>)_map).Remove(item);
        }

        System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, DataPanelItem>> System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, DataPanelItem>>.GetEnumerator()
        {
            return _map.GetEnumerator();
        }

        bool ICollection<KeyValuePair<string, DataPanelItem>>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// The checks run before anything changes, so a rejected item leaves both the list and the
        /// map untouched.
        /// </summary>
        protected override void InsertItem(int index, DataPanelItem item)
        {
            VerifyKeyNonExistance(item);
            VerifyItemDatasource(item);

            base.InsertItem(index, item);
            _map.Add(item.Key, item);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // A new map is assigned instead of clearing the old one, so a Keys or Values
            // collection obtained earlier keeps its old contents.
            _map = new Dictionary<string, DataPanelItem>();
        }

        protected override void RemoveItem(int index)
        {
            // The key is read before the base removal, while this[index] still holds the outgoing
            // item.
            _map.Remove(this[index].Key);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, DataPanelItem item)
        {
            // The key check is skipped for the replaced item's own key, so replacing an item with
            // one of the same key passes. The checks run before anything changes, so a rejected
            // item leaves both the list and the map untouched.
            if (item.Key != this[index].Key) VerifyKeyNonExistance(item);
            VerifyItemDatasource(item);

            _map.Remove(this[index].Key);
            base.SetItem(index, item);

            _map[item.Key] = item;
        }
        #endregion
    }
}
