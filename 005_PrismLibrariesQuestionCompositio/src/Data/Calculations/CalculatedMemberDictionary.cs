namespace Prism.Libraries.QuestionComposition.Data.Calculations
{
    using System;
    using System.Collections;
    using Prism.Runtime.Common.Collections;
    using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

    /// <summary>
    /// A collection of <see cref="CalculatedMember"/>s accessible by ordinal and "key" position.
    /// </summary>
    public class CalculatedMemberDictionary : DictionaryBase
    {
        /// <summary>
        /// Constructs a CalculatedMemberDictionary.
        /// </summary>
        public CalculatedMemberDictionary()
        {
            // Keeps an ordered list next to a hash table, so members can be read by position and
            // by name.
            this.list = new ArrayList();
            this.hashtable = new Hashtable();
            // Name lookups are case-sensitive, so two names that differ only in case are different
            // keys.
            this.caseSensitive = true;
        }

        /// <summary>
        /// Adds a calculated member to this dictionary.
        /// </summary>
        public void Add(CalculatedMember calculatedMember)
        {
            this.BAdd(calculatedMember);
        }

        /// <summary>
        /// Removes a calculated member from this dictionary.
        /// </summary>
        public void Remove(CalculatedMember calculatedMember)
        {
            this.BRemove(calculatedMember);
        }

        /// <summary>
        /// Removes a range from this collection.
        /// </summary>
        public void RemoveRange(Int32 index, Int32 count)
        {
            this.BRemoveRange(index, count);
        }

        /// <summary>
        /// Removes a calculated member from this dictionary at the specified index.
        /// </summary>
        public void RemoveAt(Int32 index)
        {
            this.BRemoveAt(index);
        }

        /// <summary>
        /// Clears the contents of the collection.
        /// </summary>
        public void Clear()
        {
            this.BClear();
        }

        /// <summary>
        /// Inserts a member into the collection at the specified index.
        /// </summary>
        public void Insert(Int32 index, CalculatedMember calculatedMember)
        {
            this.BInsert(index, calculatedMember);
        }

        /// <summary>
        /// Returns the index of the calulated member within the dictionary.
        /// </summary>
        public Int32 IndexOf(CalculatedMember calculatedMember)
        {
            return this.BIndexOf(calculatedMember);
        }

        /// <summary>
        /// Determines if the calculated member is contained in this dictionary.
        /// </summary>
        public Boolean Contains(CalculatedMember calculatedMember)
        {
            return this.BContains(calculatedMember);
        }

        /// <summary>
        /// Determines if a calculated member exists with the specified name
        /// </summary>
        public Boolean Contains(String calculatedMemberName)
        {
            // Looks up by key rather than by object reference, so a different instance with the
            // same name is still found.
            return this.BContainsKey(calculatedMemberName);
        }

        /// <summary>
        /// Provides data indexing into this collection.
        /// </summary>
        public CalculatedMember this[Int32 index]
        {
            get { return this.BGetElementAt(index) as CalculatedMember; }
            set { this.BSetElementAt(index, value); }
        }

        /// <summary>
        /// Provides data indexing into this collection by key.
        /// </summary>
        public CalculatedMember this[String name]
        {
            get { return this.BGetElementByKey(name) as CalculatedMember; }
            set { this.BSetElementByKey(name, value); }
        }
    }
}
