namespace Prism.Libraries.QuestionComposition.Data.Calculations
{    
    using System;
    using System.Collections;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Common.Collections;
    using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

    /// <summary>
    /// A collection of <see cref="CalculatedMember"/> objects.
    /// </summary>
    public class CalculatedMemberCollection : CollectionBase, ISerializableEnumerator
    {
        /// <summary>
        /// Constructs a CalculatedMemberCollection.
        /// </summary>
        public CalculatedMemberCollection()
        {
            this.list = new ArrayList();
        }

        /// <summary>
        /// Adds a member to the end of the collection.
        /// </summary>
        public void Add(CalculatedMember calculatedMember)
        {
            this.BAdd(calculatedMember);
        }

        /// <summary>
        /// Adds all the items contained within a collection to this collection.
        /// </summary>
        public void AddRange(CalculatedMemberCollection calculatedMembers)
        {
            // Appends by inserting at the current count, so members keep their order after any
            // already present.
            this.InsertRange(Count, calculatedMembers);
        }

        /// <summary>
        /// Removes the given member from the collection.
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
        /// Removes the member at the specified index.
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
        /// Inserts all the calculated members from a collection, starting at the specified index.
        /// </summary>
        public void InsertRange(Int32 index, CalculatedMemberCollection calculatedMembers)
        {
            // Inserts the other collection's backing list, so both collections then hold the same
            // member references.
            this.BInsertRange(index, calculatedMembers.list);
        }

        /// <summary>
        /// Returns the index of the specified calculated member
        /// </summary>
        public Int32 IndexOf(CalculatedMember calculatedMember)
        {
            return this.BIndexOf(calculatedMember);
        }

        /// <summary>
        /// Returns true if the calculated member argument is found in this collection.
        /// </summary>
        public Boolean Contains(CalculatedMember calculatedMember)
        {
            return this.BContains(calculatedMember);
        }

        /// <summary>
        /// Returns a collection containing elements in this collection from start inclusive, to stop exclusive.
        /// </summary>
        public CalculatedMemberCollection GetRange(Int32 index, Int32 count)
        {
            CalculatedMemberCollection c = new CalculatedMemberCollection();
            // The range is filled into the new collection c, so later changes to c leave this
            // collection as it was.
            this.BGetRange(index, count, c);
            return c;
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
        /// A shallow copy of this collection is returned.
        /// </summary>
        public Object Clone()
        {
            CalculatedMemberCollection copy = new CalculatedMemberCollection();
            // The copy holds the same CalculatedMember references, so editing a member through
            // either collection changes it in both.
            this.BClone(copy);
            return copy;
        }

        #region ISerializableEnumerator Members

        /// <summary>
        /// Provides data indexing into this collection.
        /// </summary>
        ISerializable ISerializableEnumerator.this[Int32 index]
        {
            // Exposes members as ISerializable so writers can walk the collection by index and
            // count alone.
            get { return this[index]; }
        }

        /// <summary>
        /// Returns the number of items in this collection.
        /// </summary>
        Int32 ISerializableEnumerator.Count
        {
            get { return this.Count; }
        }

        #endregion
    }
}
