/*
 * Ordered, keyed and freely mutable collection of metadata elements, with removal and lookup by
 * unique name or by position, built on the list and hashtable that DictionaryBase works with.
 */
using System.Collections;

using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class MetadataCollection : DictionaryBase
    {
        public MetadataCollection() {
            hashtable = new System.Collections.Hashtable();
            list      = new System.Collections.ArrayList();
        }

        public void Add(IMetadataElement element) {
            BAdd(element);
        }

        /// <summary>
        /// Appends by inserting the other collection's list at position Count; with 3 elements here
        /// and 2 in collection, the new ones land at indexes 3 and 4. A null collection throws
        /// NullReferenceException when its list is read.
        /// </summary>
        public void AddRange(MetadataCollection collection) {
            BInsertRange(Count, collection.list);
        }

        public void Insert(int index, IMetadataElement element) {
            BInsert(index, element);
        }

        public void InsertRange(int index, MetadataCollection collection) {
            BInsertRange(index, collection.list);
        }

        public void Remove(string uniqueName) {
            BRemoveKey(uniqueName);
        }

        public void RemoveAt(int index) {
            BRemoveAt(index);
        }

        public void Clear() {
            BClear();
        }

        public int IndexOf(string uniqueName) {
            return BIndexOfKey(uniqueName);
        }

        public bool Contains(string uniqueName) {
            return BContainsKey(uniqueName);
        }

        /// <summary>
        /// The 'as' cast makes an entry that is not an IMetadataElement read as null.
        /// </summary>
        public IMetadataElement this[int index] {
            get {
                return (BGetElementAt(index) as IMetadataElement);
            }
        }

        public IMetadataElement this[string uniqueName] {
            get {
                return (BGetElementByKey(uniqueName) as IMetadataElement);
            }
        }
    }
}
