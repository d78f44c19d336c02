/*
 * Collects MetadataItem objects for one owner, indexed two ways: a Hashtable by MetadataItem.Key
 * for lookups and an ArrayList in insertion order for access by position. Add and Remove update
 * both, and Count reads the Hashtable. The position indexer's range check therefore depends on
 * both holding the same items.
 */
using System;
using System.Linq;
using System.Collections;

using Prism.Runtime.Base.Exceptions; 

namespace LanveRel.InformationSourceManager.MetadataRefresh
{
    public class MetadataItems
    {
        private IPrismMetadataOwner _owner;
        /// <summary>
        /// _table and _list hold the same items: _table for key lookup, _list for order.
        /// </summary>
        private Hashtable _table;
        private ArrayList _list;

        public MetadataItems(IPrismMetadataOwner owner)
        {
            if (owner == null)
            {
                throw Exceptions.NullReference("owner");
            }

            this._owner = owner;
            this._table = new Hashtable();
            this._list = new ArrayList();
        }

        /// <summary>
        /// capacity only pre-sizes both collections.
        /// </summary>
        public MetadataItems(IPrismMetadataOwner owner, int capacity)
        {
            if (owner == null)
            {
                throw Exceptions.NullReference("owner");
            }
            this._owner = owner;
            this._table = new Hashtable(capacity);
            this._list = new ArrayList(capacity);
        }

        public int Count
        {
            get
            {
                return this._table.Count;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return this._table.Count == 0;
            }
        }

        public IPrismMetadataOwner Owner
        {
            get
            {
                return this._owner;
            }
        }

        public void Clear()
        {
            this._list.Clear();
            this._table.Clear();
        }

        /// <summary>
        /// Appends the item to the list, then indexes it under o.Key, which must not already be
        /// present.
        /// </summary>
        public void Add(MetadataItem o)
        {
            if (o == null)
            {
                throw Exceptions.NullReference("o");
            }
           
            this._list.Add(o);
            this._table.Add(o.Key, o);
        }

        /// <summary>
        /// Adds the other collection's items one at a time, in its index order.
        /// </summary>
        public void Add(MetadataItems objects)
        {
            if (objects == null)
            {
                throw Exceptions.NullReference("objects");
            }
            
            for (int i = 0; i < objects.Count; i++)
            {
                this.Add(objects[i]);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an absent key. The stored instance is fetched by key
        /// first, so passing a different object with the same Key removes the stored one from both
        /// collections.
        /// </summary>
        public void Remove(MetadataItem o)
        {
            if (o == null)
            {
                throw Exceptions.NullReference("o");
            }
            if (!this._table.ContainsKey(o.Key))
            {
                throw KeyNotFoundException.Generate(o.Key);
            }

            o = this[o.Key];
            this._list.Remove(o);
            this._table.Remove(o.Key);
        }

        /// <summary>
        /// Same as the item overload, with the key given directly.
        /// </summary>
        public void Remove(string key)
        {
            if (key == null)
            {
                throw Exceptions.NullReference("key");
            }
            if (!this._table.ContainsKey(key))
            {
                throw KeyNotFoundException.Generate(key);
            }

            MetadataItem item = this[key];
            this._list.Remove(item);
            this._table.Remove(key);
            
        }

        /// <summary>
        /// A null or unknown key throws instead of returning null.
        /// </summary>
        public MetadataItem this[string key]
        {
            get
            {
                if (key == null)
                {
                    throw Exceptions.NullReference("key");
                } 
                if (!this._table.ContainsKey(key))
                {
                    throw KeyNotFoundException.Generate(key);
                } 

                return this._table[key] as MetadataItem;
            }
        }

        /// <summary>
        /// Valid indexes run from 0 to Count-1 in insertion order; a removal shifts later items
        /// down by one.
        /// </summary>
        public MetadataItem this[int index]
        {
            get
            {
                if (index < 0 || index >= this.Count)
                {
                    throw Exceptions.IndexOutOfRange("index", index, this.Count);
                }
                return this._list[index] as MetadataItem;
            }
        }

        public bool Contains(MetadataItem o)
        {
            if (o == null)
            {
                throw Exceptions.NullReference("o");
            }

            // Membership is by Key, not by reference.
            return _table.ContainsKey(o.Key);
        }

        public bool Contains(string key)
        {
            if (key == null)
            {
                throw Exceptions.NullReference("key");
            }

            return this._table.ContainsKey(key);
        }
    }
}
