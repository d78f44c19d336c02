/*
 * Ordered, keyed collection of members that outside code mostly reads: adding and the in-place
 * Sort are internal, while lookup, removal by name and SortByCaption are public. The same contents
 * are exposed as assignables, member expressions, serializable items and a non-generic IList, and
 * every view reads the one list that DictionaryBase maintains. The two caption sorts differ: Sort
 * is a stable bubble sort that goes through the base class setters, while SortByCaption sorts the
 * list directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class MemberReadOnlyCollection : DictionaryBase, IAssignableEnumerator, IEnumerable<IAssignable>, IMemberEnumerator, IEnumerable<IMemberExpression>, ISerializableEnumerator, System.Collections.IList
    {
        /// <summary>
        /// Builds a new instance on every read, so code that fills one Empty result never changes
        /// what the next caller gets.
        /// </summary>
        public static MemberReadOnlyCollection Empty {
            get {
                return new MemberReadOnlyCollection();
            }
        }

        internal MemberReadOnlyCollection() {
            list        = new System.Collections.ArrayList();
            hashtable   = new System.Collections.Hashtable();
            // Turns on the base class's case-sensitive flag for this collection; the other
            // collections in these files do not set it.
            caseSensitive = true;
        }

        /// <summary>
        /// The dimension of the members (that of the first one); null when there are none.
        /// </summary>
        public IDimension Dimension
        {
            get { return Count > 0 ? this[0].ParentDimension : null; }
        }

        internal void Add(IMember member)
        {
            BAdd(member);
        }

        /// <summary>
        /// Bubble sort by Caption that repeats passes until a pass makes no swap. With captions b,
        /// a, c, the first pass swaps positions 0 and 1 to give a, b, c, the second pass swaps
        /// nothing, and the loop ends. Swapping only on a strictly greater comparison keeps equal
        /// captions in their original order, and every move goes through BSetElementAt so the base
        /// class sees each change.
        /// </summary>
        internal void Sort() {
            for (bool swapped = false;;) {
                swapped = false;

                for (int i = 0; i < Count - 1; i++) {
                    // string.Compare is culture-sensitive and orders a null caption before any
                    // non-null one.
                    if (string.Compare(this[i].Caption, this[i + 1].Caption) > 0) {
                        IMember temp = this[i];
                        BSetElementAt(i, this[i + 1]);
                        BSetElementAt(i + 1, temp);

                        swapped = true;
                    }
                }

                if (!swapped) break;
            }
        }

        /// <summary>
        /// Sorts the underlying ArrayList in place with MemberCaptionComparer, bypassing the base
        /// class setters. ArrayList.Sort is not stable, so members with equal captions may change
        /// order, unlike with Sort.
        /// </summary>
        public void SortByCaption()
        {
            list.Sort(new MemberCaptionComparer());
        }

        public void Remove(string uniqueName) {
            BRemoveKey(uniqueName);
        }

        public bool Contains(IMember member) {
            return BContains(member);
        }

        public bool Contains(string memberUniqueName) {
            return BContainsKey(memberUniqueName);
        }

        public int IndexOf(IMember member) {
            return BIndexOf(member);
        }

        public int IndexOf(string memberUniqueName) {
            return BIndexOfKey(memberUniqueName);
        }

        #region Properties

        // These properties are shadowed because we want to type-cast 
        // the return type

        public IMember this[int index] {
            get {
                return (BGetElementAt(index) as IMember);
            }
        }

        /// <summary>
        /// Checks the key first and returns null for an unknown name instead of passing that name
        /// to BGetElementByKey.
        /// </summary>
        public IMember this[string uniqueName] {
            get {
                if (Contains(uniqueName)) {
                    return (BGetElementByKey(uniqueName) as IMember);
                }
                else {
                    return null;
                }
            }
        }

        #endregion

        #region IAssignableEnumerator Members

        /// <summary>
        /// Copies the members in index order into a new AssignableCollection presized to Count, so
        /// later changes to this collection do not reach the copy.
        /// </summary>
        AssignableCollection IAssignableEnumerator.ToCollection() {
            AssignableCollection assignCol = new AssignableCollection(Count);
            for (int i = 0; i < Count; i++) {
                assignCol.Add(this[i]);
            }
            return assignCol;
        }

        Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable[] IAssignableEnumerator.ToArray() {
            Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable[] assignArr = new IAssignable[Count];
            for (int i = 0; i < Count; i++) {
                assignArr[i] = this[i];
            }
            return assignArr;
        }

        IAssignable IAssignableEnumerator.this[int index] {
            get {
                return this[index];
            }
        }

        #endregion

        #region ISerializable Members

        ISerializable ISerializableEnumerator.this[int index] {
            get {
                return this[index];
            }
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Only IDictionaryElement values are added, always at the end, so the returned index is
        /// Count - 1; adding to a collection of 4 returns 4. Any other value is ignored and -1 is
        /// returned.
        /// </summary>
        int System.Collections.IList.Add(object value) {
            if (value is IDictionaryElement) {
                BAdd(value as IDictionaryElement);
                return Count - 1;
            }

            return -1;
        }

        void System.Collections.IList.Clear() {
            BClear();
        }

        /// <summary>
        /// Values that are not IDictionaryElement are never contained, so this returns false for
        /// them without consulting the base class.
        /// </summary>
        bool System.Collections.IList.Contains(object value) {
            return (value is IDictionaryElement) && 
               BContains(value as IDictionaryElement);
        }

        int System.Collections.IList.IndexOf(object value) {
            if (value is IDictionaryElement) {
                return BIndexOf(value as IDictionaryElement);
            }
            else {
                return -1;
            }
        }

        /// <summary>
        /// Values that are not IDictionaryElement are silently dropped, as they are in Remove and
        /// in the indexer setter.
        /// </summary>
        void System.Collections.IList.Insert(int index, object value) {
            if (value is IDictionaryElement) {
                BInsert(index, value as IDictionaryElement);
            }
        }

        bool System.Collections.IList.IsFixedSize {
            get {
				throw new System.Exception("The method or operation is not implemented.");
            }
        }

        bool System.Collections.IList.IsReadOnly {
            get {
				throw new System.Exception("The method or operation is not implemented.");
            }
        }

        void System.Collections.IList.Remove(object value) {
            if (value is IDictionaryElement) {
                BRemove(value as IDictionaryElement);
            }
        }

        void System.Collections.IList.RemoveAt(int index) {
            BRemoveAt(index);
        }

        object System.Collections.IList.this[int index] {
            get {
                return BGetElementAt(index);
            }
            set {
                if (value is IDictionaryElement) {
                    BSetElementAt(index, value as IDictionaryElement);
                }
            }
        }
        #endregion

        #region ICollection Members

		    void System.Collections.ICollection.CopyTo(Array array, int index)
        {
				throw new System.Exception("The method or operation is not implemented.");
		    }

		    int System.Collections.ICollection.Count
        {
            get {
                return Count;
            }
		    }

		    bool System.Collections.ICollection.IsSynchronized
        {
            get {
            	return false;
            }
		    }

		    object System.Collections.ICollection.SyncRoot
        {
            get {
					throw new System.Exception("The method or operation is not implemented.");
            }
		    }
	
		#endregion

        #region IEnumerable<IMemberExpression> Members

        /// <summary>
        /// OfType drops elements that do not implement IMemberExpression, so this sequence may be
        /// shorter than Count.
        /// </summary>
        IEnumerator<IMemberExpression> IEnumerable<IMemberExpression>.GetEnumerator() {
            return list.OfType<IMemberExpression>().GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Forwards to the public GetEnumerator inherited from DictionaryBase, since this class
        /// declares none of its own.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
		
        #endregion

        #region IEnumerable<IAssignable> Members

        /// <summary>
        /// Filters the same way as above, keeping only elements that implement IAssignable.
        /// </summary>
        IEnumerator<IAssignable> IEnumerable<IAssignable>.GetEnumerator() {
            return list.OfType<IAssignable>().GetEnumerator();
        }

        #endregion

        #region Properties

        // This is necessary to provide the IAssignableEnumerator functionality
        int IAssignableEnumerator.Count {
            get {
                return Count;
            }
        }

        int IMemberEnumerator.Count {
            get {
                return Count;
            }
        }

        int ISerializableEnumerator.Count {
            get {
                return Count;
            }
        }

        #endregion

        #region MemberCaptionComparer Class

        /// <summary>
        /// Non-generic comparer used by SortByCaption. It compares with CompareTo, so an argument
        /// that is not an IMember throws NullReferenceException, and so does a null Caption on the
        /// first argument.
        /// </summary>
        internal class MemberCaptionComparer : System.Collections.IComparer
        {
            internal MemberCaptionComparer() { }

            public int Compare(object x, object y)
            {
                return ((x as IMember).Caption.CompareTo((y as IMember).Caption));
            }
        }

        #endregion
    }
}
