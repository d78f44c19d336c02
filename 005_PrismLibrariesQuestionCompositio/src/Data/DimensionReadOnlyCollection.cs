/*
 * Keeps dimensions in order in a list and by key in a hashtable, both inherited from
 * DictionaryBase. Adding, removing and clearing are internal to the assembly. Outside code reads
 * by position or unique name, sorts by caption, copies ranges and enumerates. Lookups by unique
 * name return null or false for missing names rather than throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Data 
{
    public class DimensionReadOnlyCollection : Prism.Runtime.Common.Collections.DictionaryBase, IDimensionDictionary, IDimensionEnumerator, IEnumerable<IDimension>, IEnumerable, ISerializableEnumerator
    {
		#region Internal Comparer
        internal class DimensionCaptionComparer : IComparer {
            internal DimensionCaptionComparer() {
            }

            public int Compare(object x, object y){
                return (x as IDimension).Caption.CompareTo((y as IDimension).Caption);
            }
        }
		#endregion

		#region Internal Construction
        internal DimensionReadOnlyCollection() {
        	list 		  = new ArrayList();
			hashtable	  = new Hashtable();
            caseSensitive = true;
        }

        internal DimensionReadOnlyCollection(int capacity) {
        	list 		  = new ArrayList(capacity);
			hashtable	  = new Hashtable();
            caseSensitive = true;
        }

        internal void Add(IDimension dimension) {
			base.BAdd(dimension);
		}

		internal void AddRange(DimensionReadOnlyCollection dimensions) {
			// Appends the other collection's entries after the current last one, sharing the same
			// dimension objects.
			base.BInsertRange(base.Count, dimensions.list);
		}

		internal void Remove(string dimensionUniqueName) {
			base.BRemoveKey(dimensionUniqueName);
		}

		internal void RemoveAt(int index) {
			base.BRemoveAt(index);
		}

		internal void Clear() 
		{
				base.BClear();
		}
		#endregion

		#region Methods
        /// <summary>
        /// Bubble sort by caption using culture-sensitive String.Compare, repeating passes until
        /// one makes no swap. Swaps go through BSetElementAt, and dimensions with equal captions
        /// keep their relative order.
        /// </summary>
        public void Sort() {
            bool flag;

            do {
                flag = false;
                for (int i = 0; i < base.Count - 1; i++) {
                    if( String.Compare(this[i].Caption, this[i + 1].Caption)  > 0) {
                        IDimension obj2 = this[i];
                        base.BSetElementAt(i, this[i + 1] as Prism.Runtime.Common.Collections.IDictionaryElement);
                        base.BSetElementAt(i + 1, obj2 as Prism.Runtime.Common.Collections.IDictionaryElement);
                        flag = true;
                    }
                }
            }
            while (flag);
        }

		public DimensionReadOnlyCollection Clone() 
		{
			// A shallow copy: the new collection holds the same dimension objects, so a change to
			// one dimension shows through both collections.
			DimensionReadOnlyCollection collection = new DimensionReadOnlyCollection(base.Count);
			collection.AddRange(this);
			return collection;
		}

		public bool Contains(IDimension dimension) {
			return base.BContains(dimension);
		}

		public bool Contains(string dimensionUniqueName) {
			return base.BContainsKey(dimensionUniqueName);
		}

		public int IndexOf(IDimension dimension) {
			return base.BIndexOf(dimension);
		}

		public int IndexOf(string dimensionUniqueName) {
			return base.BIndexOfKey(dimensionUniqueName);
		}

		public DimensionReadOnlyCollection GetRange(int index, int count) {
			DimensionReadOnlyCollection list = new DimensionReadOnlyCollection();
			base.BGetRange(index, count, list);
			return list;
		}

		public void SortByCaption(){
			// Sorts the underlying list directly with Caption.CompareTo, bypassing BSetElementAt.
			// The list sort is not stable, so dimensions with equal captions may change places.
			list.Sort(new DimensionCaptionComparer());
		}
		#endregion

		#region Properties
		public IDimension this[int index] {
			get { return (base.BGetElementAt(index) as IDimension); }
		}

		public IDimension this[string uniqueName] {
			get { 
				// A missing name gives null instead of an exception.
				if (this.Contains(uniqueName)) 
				{
					return (base.BGetElementByKey(uniqueName) as IDimension);
				}
				else
				{
					return null;
				}
			}
		}

		ISerializable ISerializableEnumerator.this[int index] {
			get { return this[index]; }
		}
		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		#endregion

		#region IEnumerable<IDimension> Members

		IEnumerator<IDimension> IEnumerable<IDimension>.GetEnumerator()
		{
			// OfType skips entries that are not IDimension, while the non-generic enumerator above
			// returns every list entry.
			return this.list.OfType<IDimension>().GetEnumerator();
		}

		#endregion

		#region Public
		public bool TryGet(string uniqueid, out IDimension d)
		{
			// Reads the hashtable directly; a missing key gives null, so the result is false and d
			// is null.
			d = hashtable[uniqueid] as IDimension;
			return d != null;
		}
		#endregion

		int IDimensionEnumerator.Count
		{
			get { return base.Count; }
		}

		int ISerializableEnumerator.Count
		{
			get { return base.Count; }
		}
	}
}
