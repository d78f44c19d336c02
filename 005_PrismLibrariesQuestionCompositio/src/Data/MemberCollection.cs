/*
 * Mutable, ordered and keyed collection of members that the rest of the library reads through
 * several interfaces: as a member enumerator, as a sequence of member expressions, as a
 * serializable enumerator, and as a tuple whose dimensions are its members. Every public mutator
 * forwards to a DictionaryBase helper, and those helpers work on the list and hashtable that the
 * constructors create. GetReadOnlyCollection hands out an independent snapshot for callers that
 * must not modify it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class MemberCollection : DictionaryBase, IMemberEnumerator, IEnumerable<IMemberExpression>, ISerializableEnumerator, ITuple
    {
        public MemberCollection() {
            list = new System.Collections.ArrayList();
            hashtable = new System.Collections.Hashtable();
        }

        /// <summary>
        /// Presizes both the list and the hashtable to the same capacity, so neither grows while
        /// the first capacity members are added.
        /// </summary>
        public MemberCollection(int capacity) {
            list = new System.Collections.ArrayList(capacity);
            hashtable = new System.Collections.Hashtable(capacity);
        }

        public void Add(IMember member) {
            BAdd(member);
        }

        public void Remove(IMember member) {
            BRemove(member);
        }

        public void Remove(string memberUniqueName) {
            BRemoveKey(memberUniqueName);
        }

        public void RemoveAt(int index) {
            BRemoveAt(index);
        }

        public void RemoveRange(int index, int count) {
            BRemoveRange(index, count);
        }

        public void Insert(int index, IMember member) {
            BInsert(index, member);
        }

        public void Replace(IMember oldMember, IMember newMember) {
            BReplace(oldMember, newMember);
        }

        public void Clear() {
            BClear();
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

        /// <summary>
        /// Copies the members in index order into a new MemberReadOnlyCollection. The member
        /// objects are shared, but adding to or removing from either collection afterwards does not
        /// affect the other.
        /// </summary>
        public MemberReadOnlyCollection GetReadOnlyCollection() {
            MemberReadOnlyCollection mrc = new MemberReadOnlyCollection();

            for (int i = 0; i < Count; i++) {
                mrc.Add(this[i]);
            }

            return mrc;
        }

        #region ISerializable Members

        ISerializable ISerializableEnumerator.this[int index] {
            get {
                return this[index];
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Enumerates the underlying ArrayList directly, so changing the collection during a
        /// foreach throws InvalidOperationException.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator() {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable<IMemberExpression> Members

        /// <summary>
        /// OfType skips any element that is not an IMemberExpression, so this sequence can be
        /// shorter than Count.
        /// </summary>
        IEnumerator<IMemberExpression> IEnumerable<IMemberExpression>.GetEnumerator() {
            return list.OfType<IMemberExpression>().GetEnumerator();
        }

        #endregion

        #region ITuple Members

        IMember ITuple.this[int index] {
            get {
                return this[index];
            }
        }

        /// <summary>
        /// Each member counts as one dimension; for example, a collection of three members is a
        /// three-dimensional tuple.
        /// </summary>
        int ITuple.DimensionCount {
            get {
                return Count;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The getter uses an 'as' cast, so an element that is not an IMember reads as null.
        /// </summary>
        public IMember this[int index] {
            get {
                return (BGetElementAt(index) as IMember);
            }
            set {
                BSetElementAt(index, value);
            }
        }

        public IMember this[string memberUniqueName] {
            get {
                return (BGetElementByKey(memberUniqueName) as IMember);
            }
            set {
                BSetElementByKey(memberUniqueName, value);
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
    }
}
