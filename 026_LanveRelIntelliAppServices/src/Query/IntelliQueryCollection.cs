/*
 * Keeps IIntelliQuery objects both in a dictionary keyed by each query's Key and in a list that
 * keeps insertion order. The dictionary gives lookups by key, and the list gives positional access
 * and enumeration. Every add or remove updates both stores, so Count, which reads the dictionary,
 * also matches the list length. Null queries are ignored on add. A second query with a key already
 * present is rejected with an exception.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Query {
    public class IntelliQueryCollection: IEnumerable<IIntelliQuery>{
        Dictionary<string, IIntelliQuery> _table = null;
        List<IIntelliQuery> _list = null;
        
        #region Constructors
        /// <summary>
        /// Both stores start empty. The capacity constructor only presizes them.
        /// </summary>
        public IntelliQueryCollection() {
            _table = new Dictionary<string, IIntelliQuery>();
            _list = new List<IIntelliQuery>();
        }
        public IntelliQueryCollection(int capacity) {
            _table = new Dictionary<string, IIntelliQuery>(capacity);
            _list = new List<IIntelliQuery>(capacity);
        }

        /// <summary>
        /// Unlike Add, which silently skips null, this constructor rejects a null query.
        /// </summary>
        public IntelliQueryCollection(IIntelliQuery query):this() {
            if (query == null) {
                throw Exceptions.NullReference("query");
            }

            this.Add(query);
        }
        #endregion

        #region Properties
        public int Count {
            get { 
                return _table.Count; 
            }
        }
        
        public bool IsEmpty {
            get {
                return _table.Count == 0;
            }
        }      
        #endregion

        #region Methods
        public void Clear() { 
            _list.Clear();
            _table.Clear(); 
        }

        /// <summary>
        /// The key check comes before either store changes, so a rejected duplicate leaves the
        /// dictionary and the list untouched.
        /// </summary>
        public void Add(IIntelliQuery query) {
            if (query == null) return;
             
            if (_table.ContainsKey(query.Key))
                throw new KeyAlreadyExistsException();

            _list.Add(query);
            _table.Add(query.Key, query);
        }

        /// <summary>
        /// Items are added one at a time. If a duplicate key throws partway through, the queries
        /// before it stay added.
        /// </summary>
        public void Add(IntelliQueryCollection queries) {
            if (queries == null) return;

            for (int i = 0; i < queries.Count; i++) {
                this.Add(queries[i]);
            }
        }

        public bool Remove(IIntelliQuery query) {
            if (query == null) return false;            

            return Remove(query.Key);
        }

        /// <summary>
        /// An out-of-range index returns false rather than throwing. Removing an item shifts every
        /// later index down by one.
        /// </summary>
        public bool RemoveAt(int index) {
            if (index < 0 || index >= _list.Count) {
                return false;
            }
            return Remove(this[index]);
        }

        /// <summary>
        /// The key is looked up first, so the same stored instance is removed from the list. A null
        /// key makes Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        public bool Remove(string key) {                                    

            IIntelliQuery query;
            
            if (!(_table.TryGetValue(key, out query))) {
                return false;
            }
            _list.Remove(query);
            _table.Remove(key);
            return true;
        }

        public IIntelliQuery this[string key] {
            get { 
                return _table[key]; 
            }
            // Null key or value is ignored. Any query under key is removed, then value is added
            // under its own Key.
            set {
                if (key == null || value == null) return;

                if (this.Contains(key))
                    this.Remove(this[key]);
                this.Add(value);
            }
        }
        
        /// <summary>
        /// Indexes follow insertion order with removals closed up, e.g. after adding A, B, C and
        /// removing B, index 1 is C.
        /// </summary>
        public IIntelliQuery this[int index] {
            get { 
                return _list[index]; 
            }
        }
            
        public bool Contains(IIntelliQuery query) {
            if (query == null) return false;
            return _table.ContainsKey(query.Key);
        }

        public bool Contains(string key) {
            return _table.ContainsKey(key);
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Enumerates the ordered list. Adding or removing while enumerating makes List&lt;T&gt;'s
        /// enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator<IIntelliQuery> GetEnumerator() {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return ((System.Collections.IEnumerable)_list).GetEnumerator();
        }

        #endregion
    }
}
