using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Serialization;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations {
	/// <summary>
	/// Collection of objects bound to a parsed calculation tree.
	/// </summary>
	public class BoundObjectCollection : DictionaryBase, ISerializableEnumerator, IEnumerable<KeyValuePair<string, object>> {
		private Hashtable indexedByKey;

		/// <summary>
		/// Element stored in both the base list and indexedByKey; the key is always lower-cased
		/// before it gets here.
		/// </summary>
		private sealed class BO : IDictionaryElement {
			private string key;
			private object bo;
			public BO(string key, object bo) {
				this.key = key;
				this.bo = bo;
			}
			public object Key {
				get { return key; }
			}

			public object BoundObject {
				get { return bo; }
			}
		}

		/// <summary>
		/// Keys are compared case-insensitively because every public entry point lower-cases them
		/// before lookup or insertion.
		/// </summary>
		public BoundObjectCollection() :  base() {
			list = new ArrayList();
			hashtable = new Hashtable();
			caseSensitive = false;
			indexedByKey = new Hashtable();
		}

		/// <summary>
		/// Enumerates in insertion order from the base list, not from the hashtable.
		/// </summary>
		IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator() {
			return list.Cast<BO>().Select(bo => new KeyValuePair<string, object>((string)bo.Key, bo.BoundObject)).GetEnumerator();
		}

		/// <summary>
		/// Adds a bound object to the collection
		/// </summary>
		/// <param name="key">The name with which the bound object was defined.</param>
		/// <param name="boundObject">The object to add.</param>
		public new void Add(string key, object boundObject) {
			// Lower-casing uses the current culture, so the same key must be lower-cased the same
			// way on lookup; a null key throws here.
			key = key.ToLower();
			BO element = new BO(key, boundObject);
			BAdd(element);
			// Hashtable.Add throws on a duplicate key, so adding the same name twice, in any
			// letter case, fails.
			indexedByKey.Add(element.Key, element);
		}

		/// <summary>
		/// Adds a range of bound objects to the collection.
		/// </summary>
		/// <param name="range">The range of bound objects to add.</param>
		public void AddRange(BoundObjectCollection range) {
			// Keys from another collection are already lower-case, so calling Add again leaves
			// them unchanged.
			for(int i = 0; i < range.Count; i++) {
				Add(range.GetKey(i), range[i]);
			}
		}

		/// <summary>
		/// Adds a Hashtable containing bound objects to the collection.
		/// </summary>
		/// <param name="hashtable">The Hashtable to add.</param>
		public void AddFromHashtable(Hashtable hashtable) {
			foreach(DictionaryEntry entry in hashtable) {
				// The key is lower-cased here and again in Add; a null value is stored as it is.
				Add(entry.Key.ToString().ToLower(), entry.Value);
			}
		}

		/// <summary>
		/// Removes a bound object from the collection.
		/// </summary>
		/// <param name="key">The name with which the bound object was added.</param>
		public new void Remove(string key) {
			if(key == null) {
				return;
			} 
			key = key.ToLower();
			// Unknown keys leave both stores unchanged.
			BO element = indexedByKey[key] as BO;
			if(element != null) {
				indexedByKey.Remove(key);
				BRemove(element);
			}		
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		public new void Clear() {
			// Both stores must be emptied together, or later Add calls would throw on keys that
			// are no longer listed.
			base.BClear();
			indexedByKey.Clear();
		}

		/// <summary>
		/// Returns the index of a bound object in the collection.
		/// </summary>
		/// <param name="key">The key with which the object was defined.</param>
		/// <returns>The index of the bound object, or -1 if the bound object does not exist.</returns>
		public int IndexOf(string key) {
			if(key == null) {
				return -1;
			} 
			key = key.ToLower();
			BO element = indexedByKey[key] as BO;
			if(element != null) {
				return BIndexOfKey(element);
			}
			return -1;
		}

		/// <summary>
		/// Determines whether the collection contains a bound object that has been defined with the specified name.
		/// </summary>
		
		/// <param name="key">The key to locate in the collection.</param>
		/// <returns>true if the collection contains an element with the specified key; otherwise, false.</returns>
		public bool Contains(string key) {
			if(key == null) {
				return false;
			} 
			key = key.ToLower();

			BO element = indexedByKey[key] as BO;
			// The key must be in both indexedByKey and the base store to count as present.
			return (element != null) && BContainsKey(key);
		}

		/// <summary>
		/// Returns the key of an element in the collection.
		/// </summary>
		/// <param name="index">The index of an element.</param>
		/// <returns>The key name that is associated with the element.</returns>
		public string GetKey(int index) {
			// Throws a NullReferenceException if the element at that index is not a BO.
			BO element = BGetElementAt(index) as BO;
			return element.Key.ToString();
		}

		/// <summary>
		/// Gets the bound object at the specified index.
		/// </summary>
		/// <param name="index">The index value.</param>
		public object this[int index] {
			get {	
				BO element = BGetElementAt(index) as BO;
				return element.BoundObject;
			}
		}

		/// <summary>
		/// Gets the bound object that is associated with the specified name.
		/// </summary>
		/// <param name="key">The name to locate in the collection.</param>
		/// <returns>The bound object.</returns>
		public object this[string key] {
			get {
				// The key is passed through without lower-casing, so a lookup only matches when
				// the caller already gives lower-case text.
				BO element = BGetElementByKey(key) as BO;
				return element.BoundObject;
			}
		}

		/// <summary>
		/// Returns null for bound objects that do not implement ISerializable.
		/// </summary>
		ISerializable ISerializableEnumerator.this[int index] {
			get { return this[index] as ISerializable; }
		}

		int ISerializableEnumerator.Count {
			get { return this.Count; }
		}
	}
}
