#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Tools.Collections;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

#endregion //Using Directives

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    /// <summary>
    /// Class AssignableCollection implements interface IAssignableCollection
    /// </summary>
    public class AssignableCollection : CollectionBase, IAssignableCollection, ISerializableEnumerator, ISerializable
    {
        #region Construction & Destruction
        /// <summary>
        /// Starts empty with the default ArrayList capacity; every other constructor here also
        /// assigns the inherited list field, so none leaves it null.
        /// </summary>
        public AssignableCollection()
        {
            list = new ArrayList();
        }//AssignableCollection()

        public AssignableCollection(int capacity)
        {
            list = new ArrayList(capacity);
        }//AssignableCollection(int)

        /// <summary>
        /// Copies the members in index order into a new list; later changes to the source
        /// collection do not reach this one.
        /// </summary>
        public AssignableCollection(MemberCollection memberCollection)
        {
            if (memberCollection == null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("memberCollection"));

            // Sizing the list to the source count avoids regrowth during the copy; a count of zero
            // gives an empty list.
            list = new ArrayList(memberCollection.Count);

            for (int i = 0; i < memberCollection.Count; ++i)
                list.Add(memberCollection[i]);
        }//AssignableCollection(MemberCollection)

        /// <summary>
        /// Reads the dictionary through its integer indexer, so the copy keeps the dictionary's
        /// insertion order rather than any key order.
        /// </summary>
        public AssignableCollection(MemberDictionary memberDictionary)
        {
            if (memberDictionary == null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("memberDictionary"));

            list = new ArrayList(memberDictionary.Count);

            for (int i = 0; i < memberDictionary.Count; ++i)
                list.Add(memberDictionary[i]);
        }//AssignableCollection(MemberDictionary)

        public AssignableCollection(LevelCollection levelCollection)
        {
            if (levelCollection == null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("levelCollection"));

            list = new ArrayList(levelCollection.Count);

            for (int i = 0; i < levelCollection.Count; ++i)
                list.Add(levelCollection[i]);
        }//AssignableCollection(LevelCollection)

        public AssignableCollection(LevelDictionary levelDictionary)
        {
            if (levelDictionary == null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("levelDictionary"));

            list = new ArrayList(levelDictionary.Count);

            for (int i = 0; i < levelDictionary.Count; ++i)
                list.Add(levelDictionary[i]);
        }//AssignableCollection(LevelDictionary)

        public AssignableCollection(DimensionCollection dimensionCollection)
        {
            if (dimensionCollection == null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("dimensionCollection"));

            list = new ArrayList(dimensionCollection.Count);

            for (int i = 0; i < dimensionCollection.Count; ++i)
                list.Add(dimensionCollection[i]);
        }//AssignableCollection(DimensionCollection)

        public AssignableCollection(DimensionDictionary dimensionDictionary)
        {
            if (dimensionDictionary == null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("dimensionDictionary"));

            list = new ArrayList(dimensionDictionary.Count);

            for (int i = 0; i < dimensionDictionary.Count; ++i)
                list.Add(dimensionDictionary[i]);
        }//AssignableCollection(DimensionDictionary)

        /// <summary>
        /// A null array throws, while an empty array gives an empty collection; elements are copied
        /// by reference and null elements are kept.
        /// </summary>
        public AssignableCollection(IAssignable[] assignables)
        {
            if (assignables == null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("assignables"));

            if (assignables.Length == 0)
            {
                list = new ArrayList();
            }//if
            else
            {
                list = new ArrayList(assignables.Length);

                for (int i = 0; i < assignables.Length; ++i)
                    list.Add(assignables[i]);
            }//else
        }//AssignableCollection(IAssignable[])

        /// <summary>
        /// Takes a snapshot of the enumerator by index; Count is read again on each pass, so the
        /// source must not change during the copy.
        /// </summary>
        public AssignableCollection(IAssignableEnumerator assignables)
        {
            if (assignables == null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("assignables"));

            if (assignables.Count == 0)
            {
                list = new ArrayList();
            }//if
            else
            {
                list = new ArrayList(assignables.Count);

                for (int i = 0; i < assignables.Count; ++i)
                    list.Add(assignables[i]);
            }//else
        }//AssignableCollection(IAssignableEnumerator)

        #endregion //of Construction & Destruction

        #region Methods

        public void Add(IAssignable assignable)
        {
            this.BAdd(assignable);
        }//Add(IAssignable)

        /// <summary>
        /// Unlike the constructor, this overload has no null check, so a null enumerator fails on
        /// the first read of Count.
        /// </summary>
        public void Add(IAssignableEnumerator assignables)
        {
            for (int i = 0; i < assignables.Count; ++i)
                this.BAdd(assignables[i]);
        }//Add(IAssignableEnumerator)

        public void AddRange(IEnumerable<IAssignable> c)
        {
            foreach (IAssignable item in c)
            {
                BAdd(item);
            }//foreach
        }//AddRange(IEnumerable<IAssignable>)

        /// <summary>
        /// Appends by inserting at the current Count, which puts the other collection's elements
        /// after the existing ones in their original order.
        /// </summary>
        public void AddRange(AssignableCollection assignables)
        {
            this.BInsertRange(Count, assignables.list);
        }//AddRange(AssignableCollection)

        public void Remove(IAssignable assignable)
        {
            this.BRemove(assignable);
        }//Remove(IAssignable)

        public void RemoveAt(int index)
        {
            this.BRemoveAt(index);
        }//RemoveAt(int index);

        public void RemoveRange(int index, int count)
        {
            this.BRemoveRange(index, count);
        }//RemoveRange(int index, int count)

        public void Insert(int index, IAssignable assignable)
        {
            this.BInsert(index, assignable);
        }//Insert(int index, IAssignable assignable)

        /// <summary>
        /// Inserts the other collection's backing list as one range; passing this collection to
        /// itself hands BInsertRange its own list.
        /// </summary>
        public void InsertRange(int index, AssignableCollection ac)
        {
            this.BInsertRange(index, ac.list);
        }//InsertRange(int index, AssignableCollection);

        /// <summary>
        /// Copies through the enumerator unless the argument is already an AssignableCollection,
        /// which can give its backing list directly.
        /// </summary>
        public void InsertRange(int index, IAssignableEnumerator aenum)
        {
            //take a shortcut if possible...
            if (aenum is AssignableCollection)
            {
                InsertRange(index, aenum as AssignableCollection);
                return;
            }//if

            // The copy is needed because BInsertRange takes an ArrayList, while a general
            // enumerator gives only Count and an indexer.
            ArrayList ar = new ArrayList(aenum.Count);

            for (int i = 0; i < aenum.Count; ++i)
                ar.Add(aenum[i]);

            this.BInsertRange(index, ar);
        }//InsertRange(int index, IAssignableEnumerator)

        public void Replace(IAssignable oldAssignable, IAssignable newAssignable)
        {
            this.BReplace(oldAssignable, newAssignable);
        }//Replace(IAssignable, IAssignable)

        public bool Contains(IAssignable assignable)
        {
            return BContains(assignable);
        }//Contains(IAssignable)

        public int IndexOf(IAssignable assignable)
        {
            return BIndexOf(assignable);
        }//IndexOf(IAssignable assignable)

        /// <summary>
        /// The result is presized to the current count and filled by BClone, so it is a separate
        /// list that holds the same element references.
        /// </summary>
        public AssignableCollection Clone()
        {
            AssignableCollection ac = new AssignableCollection(this.Count);

            BClone(ac);

            return ac;
        }//Clone()

        /// <summary>
        /// The capacity equals the requested count; the bounds of index and count are checked by
        /// BGetRange, not here.
        /// </summary>
        public AssignableCollection GetRange(int index, int count)
        {
            AssignableCollection ac = new AssignableCollection(count);

            BGetRange(index, count, ac);

            return ac;
        }//GetRange(int index, int count)

        public void Clear()
        {
            BClear();
        }//Clear()

        /// <summary>
        /// Throws InvalidCastException if the list holds anything that is not an IAssignable,
        /// because ArrayList.ToArray casts each element to the given type.
        /// </summary>
        public IAssignable[] ToArray()
        {
            return (IAssignable[])list.ToArray(typeof(IAssignable));
        }//ToArray()

        public string Serialize(SerializationContext context, SerializationType type)
        {
            AssignableCollectionWriter writer = new AssignableCollectionWriter();
            return writer.Write(this, context, type);
        }//Serialize(SerializationContext, SerializationType)

        /// <summary>
        /// The session argument is not used; this always writes a deep serialization with a new,
        /// empty context.
        /// </summary>
        public string Serialize(UalSession session)
        {
            AssignableCollectionWriter writer = new AssignableCollectionWriter();
            return writer.Write(this, new SerializationContext(), SerializationType.Deep);
        }//Serialize(UalSession)

        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            AssignableCollectionWriter writer = new AssignableCollectionWriter();
            writer.Write(this, xtw, context, type);
        }//Serialize(XmlTextWriter, SerializationContext, SerializationType)

        /// <summary>
        /// Already a collection, so this returns a copy, and callers can change the result without
        /// touching this instance.
        /// </summary>
        public AssignableCollection ToCollection()
        {
            return Clone();
        }//ToCollection()

        IEnumerator<IAssignable> IEnumerable<IAssignable>.GetEnumerator()
        {
            // OfType drops elements that are not IAssignable, and also nulls, so enumeration can
            // yield fewer items than Count.
            return list.OfType<IAssignable>().GetEnumerator();
        }//GetEnumerator

        #endregion //of Methods

        #region Properties
        public IAssignable this[int index]
        {
            get
            {
                // The 'as' cast returns null, not an exception, for an element of another type.
                return BGetElementAt(index) as IAssignable;
            }//get

            set
            {
                BSetElementAt(index, value);
            }//set
        }//this

        /// <summary>
        /// Explicit interface implemenation
        /// </summary>
        ISerializable ISerializableEnumerator.this[int index]
        {
            get
            {
                return this[index];
            }//get
        }//ISerializableEnumerator.this

        int IAssignableEnumerator.Count
        {
            get
            {
                return Count;
            }//get
        }//IAssignableEnumerator.Count

        int ISerializableEnumerator.Count
        {
            get { return Count; }
        }//ISerializableEnumerator.Count 

        #endregion //of Properties
    }//AssignableCollection

    /// <summary>
    /// Class AssignableDictionary implements interface IAssignableCollection
    /// </summary>
    public sealed class AssignableDictionary : DictionaryBase, IAssignableCollection, ISerializableEnumerator, ISerializable
    {
        #region Construction & Destruction
        public AssignableDictionary()
        {
            list = new ArrayList();
            hashtable = new Hashtable();
        }//AssignableDictionary()

        /// <summary>
        /// Both the list and the hashtable get the same capacity, since every element goes into
        /// both.
        /// </summary>
        public AssignableDictionary(int capacity)
        {
            list = new ArrayList(capacity);
            hashtable = new Hashtable(capacity);
        }//AssignableDictionary()

        /// <summary>
        /// Creates instance of AD and uses supplied collection -- it is null-proof
        /// </summary>
        public AssignableDictionary(IEnumerable<IAssignable> assignables)
            : this()
        {
            // A null sequence gives an empty dictionary here, while AddRange itself throws on
            // null.
            if (assignables == null)
            {
                return;
            }//if

            this.AddRange(assignables);
        }//AssignableDictionary(IEnumerable<IAssignable>)

        /// <summary>
        /// Creates an instance of AD and initializes it with the only given assignable
        /// </summary>
        public static AssignableDictionary FromAssignable(IAssignable assignable)
        {
            // The collection initializer calls Add(IAssignable) once for the single element.
            return new AssignableDictionary() { assignable };
        }//FromAssignable

        #endregion //of Construction & Destruction

        #region Methods

        public void AddRange(IEnumerable<IAssignable> e)
        {
            if (e == null)
            {
                // The exception type is NullReferenceException, not ArgumentNullException; callers
                // catching on null input must expect this type.
                throw new NullReferenceException("Non null params");
            }//if

            foreach (IAssignable a in e)
            {
                this.BAdd(a);
            }//foreach
        }//AddRange(IEnumerable<IAssignable>)

        public void AddRange(IAssignableEnumerator e)
        {
            if (e == null)
            {
                throw new NullReferenceException("Non null params");
            }//if

            for (int i = 0; i < e.Count; ++i)
                this.BAdd(e[i]);
        }//AddRange(IAssignableEnumerator)

        /// <summary>
        /// Skips any element whose UniqueID is already present, so the first occurrence wins; this
        /// also holds for duplicates within e itself.
        /// </summary>
        public void AddRangeAndIgnore(IAssignableEnumerator e)
        {
            if (e == null)
            {
                throw new NullReferenceException("Non null params");
            }//if

            for (int i = 0; i < e.Count; ++i)
            {
                if (Contains(e[i].UniqueID) == false)
                    this.BAdd(e[i]);
            }//for
        }//AddRangeAndIgnore(IAssignableEnumerator e)

        /// <summary>
        /// With replacement on, a later element with the same UniqueID takes the earlier one's
        /// place in the list instead of being appended.
        /// </summary>
        public void AddRangeAndReplace(IAssignableEnumerator e)
        {
            if (e == null)
            {
                throw new NullReferenceException("Non null params");
            }//if

            for (int i = 0; i < e.Count; ++i)
            {
                Add(e[i], /*repalceExisting*/ true);
            }//for
        }//AddRangeAndReplace(IAssignableEnumerator e)

        public void Add(IAssignable assignable, bool repalceExisting)
        {
            PrismNullArgumentException.VerifyNotNull(assignable, "assignable");

            // Replacement happens only when the key exists and the flag is set; otherwise BAdd
            // runs, so a duplicate key without the flag follows whatever BAdd does with
            // duplicates.
            if (Contains(assignable.UniqueID) && repalceExisting)
            {
                // The stored element is found by key and swapped for the new one, which keeps its
                // list position.
                this.BReplace(this[assignable.UniqueID], assignable);
            }//if
            else
            {
                this.BAdd(assignable);
            }//else
        }//Add(assignable, repalceExisting)

        public void Add(IAssignable assignable)
        {
            this.BAdd(assignable);
        }//Add(IAssignable)

        public void Remove(IAssignable assignable)
        {
            this.BRemove(assignable);
        }//Remove(IAssignable)

        /// <summary>
        /// Removes by UniqueID key instead of by reference; the element's list entry is handled by
        /// BRemoveKey.
        /// </summary>
        public void Remove(string uid)
        {
            this.BRemoveKey(uid);
        }//Remove(string)

        public void RemoveAt(int index)
        {
            this.BRemoveAt(index);
        }//RemoveAt(int)

        public void RemoveRange(int index, int count)
        {
            this.BRemoveRange(index, count);
        }//RemoveRange(int, int)

        public void Insert(int index, IAssignable assignable)
        {
            this.BInsert(index, assignable);
        }//Insert(int, IAssignable)

        public void InsertRange(int index, AssignableDictionary ad)
        {
            // Inserts the other dictionary's backing list directly, so the hashtable must be
            // updated by BInsertRange for lookups by key to work.
            this.BInsertRange(index, ad.list);
        }//InserRange(int, AssignableDictionary)

        public void Replace(IAssignable oldAssignable, IAssignable newAssignable)
        {
            this.BReplace(oldAssignable, newAssignable);
        }//Replace(IAssignable, IAssignable)

        public void Clear()
        {
            BClear();
        }//Clear()

        public bool Contains(IAssignable assignable)
        {
            return BContains(assignable);
        }//Contains(IAssignable)

        public bool Contains(string uid)
        {
            return BContainsKey(uid);
        }//Contains(string)

        public int IndexOf(IAssignable assignable)
        {
            return BIndexOf(assignable);
        }//IndexOf(IAssignable)

        public int IndexOf(string uid)
        {
            return BIndexOfKey(uid);
        }//IndexOf(string)

        public AssignableDictionary Clone()
        {
            AssignableDictionary ad = new AssignableDictionary(this.Count);

            BClone(ad);

            return ad;
        }//Clone()

        /// <summary>
        /// The capacity equals the requested count; BGetRange fills the new dictionary, including
        /// its hashtable.
        /// </summary>
        public AssignableDictionary GetRange(int index, int count)
        {
            AssignableDictionary ad = new AssignableDictionary(count);

            BGetRange(index, count, ad);

            return ad;
        }//GetRange(int, int)

        /// <summary>
        /// Goes through the general InsertRange path of AssignableCollection, because this type is
        /// not an AssignableCollection and so can't use the shortcut.
        /// </summary>
        public AssignableCollection ToCollection()
        {
            AssignableCollection ac = new AssignableCollection(Count);

            ac.InsertRange(0, this);

            return ac;
        }//ToCollection()

        public IAssignable[] ToArray()
        {
            return (IAssignable[])list.ToArray(typeof(IAssignable));
        }//ToArray()

        /// <summary>
        /// Returns XML serialization of the object
        /// </summary>
        public string Serialize(SerializationContext context, SerializationType type)
        {
            AssignableCollectionWriter writer = new AssignableCollectionWriter();
            return writer.Write(this, context, type);
        }//Serialize(SerializationContext, SerializationType)

        /// <summary>
        /// Store xml representation in XmlTextWriter
        /// </summary>
        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            AssignableCollectionWriter writer = new AssignableCollectionWriter();
            writer.Write(this, xtw, context, type);
        }//Serialize(XmlTextWriter, SerializationContext, SerializationType)

        IEnumerator<IAssignable> IEnumerable<IAssignable>.GetEnumerator()
        {
            return list.OfType<IAssignable>().GetEnumerator();
        }//GetEnumerator

        #endregion //of Methods

        #region Properties
        public IAssignable this[int index]
        {
            get
            {
                //do not use typecasting but pure 'as', because if we retrieve something
                //other than IAssignable then it means we messed up something...
                return BGetElementAt(index) as IAssignable;
            }//get

            set
            {
                this.BSetElementAt(index, value);
            }//set
        }//this

        /// <summary>
        /// Looks up by UniqueID through the hashtable; what happens on a missing key is decided by
        /// BGetElementByKey.
        /// </summary>
        public IAssignable this[string uid]
        {
            get
            {
                return BGetElementByKey(uid) as IAssignable;
            }//get
        }//this

        /// <summary>
        /// Explicit interface implemenation
        /// </summary>
        ISerializable ISerializableEnumerator.this[int index]
        {
            get
            {
                return this[index];
            }//get
        }//ISerializableEnumerator.this

        int IAssignableEnumerator.Count
        {
            get
            {
                return Count;
            }//get
        }//IAssignableEnumerator.Count

        int ISerializableEnumerator.Count
        {
            get { return Count; }
        }//ISerializableEnumerator.Count

        #endregion //of Properties
    }//class AssignableDictionary






    /// <summary>
    /// Read only dictionary of assignables
    /// You can modify elements in the collection but cannot remove, insert or add new
    /// </summary>
    public class AssignableReadOnlyDictionary : DictionaryBase, IAssignableEnumerator
    {
        /// <summary>
        /// The default capacity is 15 for both the list and the hashtable.
        /// </summary>
        internal AssignableReadOnlyDictionary() : this(15) { }

        internal AssignableReadOnlyDictionary(int capacity)
        {
            list = new ArrayList(capacity);
            hashtable = new Hashtable(capacity);
        }//AssignableDictionary()
        #region Methods
        internal void Add(IAssignable assignable)
        {
            this.BAdd(assignable);
        }//Add(IAssignable)
        internal void Remove(IAssignable assignable)
        {
            this.BRemove(assignable);
        }//Remove(IAssignable)

        internal void Remove(string uid)
        {
            this.BRemoveKey(uid);
        }//Remove(string)

        internal void RemoveAt(int index)
        {
            this.BRemoveAt(index);
        }//RemoveAt(int)

        internal void RemoveRange(int index, int count)
        {
            this.BRemoveRange(index, count);
        }//RemoveRange(int, int)

        internal void Insert(int index, IAssignable assignable)
        {
            this.BInsert(index, assignable);
        }//Insert(int, IAssignable)

        internal void InsertRange(int index, AssignableReadOnlyDictionary ad)
        {
            this.BInsertRange(index, ad.list);
        }//InserRange(int, AssignableDictionary)
        /// <summary>
        /// This public method is the one mutation outside code can call, even though the other
        /// insert methods are internal.
        /// </summary>
        public void InsertRange(int index, IAssignableEnumerator aenum)
        {
            //take a shortcut if possible...
            if (aenum is AssignableReadOnlyDictionary)
            {
                InsertRange(index, aenum as AssignableReadOnlyDictionary);
                return;
            }//if

            ArrayList ar = new ArrayList(aenum.Count);

            for (int i = 0; i < aenum.Count; ++i)
                ar.Add(aenum[i]);

            this.BInsertRange(index, ar);
        }
        internal void Replace(IAssignable oldAssignable, IAssignable newAssignable)
        {
            this.BReplace(oldAssignable, newAssignable);
        }//Replace(IAssignable, IAssignable)

        internal void Clear()
        {
            BClear();
        }//Clear()

        public bool Contains(IAssignable assignable)
        {
            return BContains(assignable);
        }//Contains(IAssignable)

        public bool Contains(string uid)
        {
            return BContainsKey(uid);
        }//Contains(string)

        public int IndexOf(IAssignable assignable)
        {
            return BIndexOf(assignable);
        }//IndexOf(IAssignable)

        public int IndexOf(string uid)
        {
            return BIndexOfKey(uid);
        }//IndexOf(string)

        public AssignableReadOnlyDictionary Clone()
        {
            AssignableReadOnlyDictionary ad = new AssignableReadOnlyDictionary(this.Count);

            BClone(ad);

            return ad;
        }//Clone()

        public AssignableReadOnlyDictionary GetRange(int index, int count)
        {
            AssignableReadOnlyDictionary ad = new AssignableReadOnlyDictionary(count);

            BGetRange(index, count, ad);

            return ad;
        }//GetRange(int, int)

        public IAssignable[] ToArray()
        {
            return (IAssignable[])list.ToArray(typeof(IAssignable));
        }//ToArray()

        public AssignableCollection ToCollection()
        {
            AssignableCollection ac = new AssignableCollection(Count);

            ac.InsertRange(0, this);

            return ac;
        }//ToCollection()

        #endregion //of Methods

        #region Properties
        public IAssignable this[int index]
        {
            get
            {
                return BGetElementAt(index) as IAssignable;
            }//get

            set
            {
                // If the new element has another UniqueID, the old key must be removed first, or
                // the hashtable would keep a stale entry pointing at the replaced element.
                if (this[index].UniqueID != value.UniqueID)
                {
                    hashtable.Remove(this[index].UniqueID);
                }//if
                
                // The base setter is bypassed here, so keeping the list and the hashtable in step
                // falls to the two lines below.
                list[index] = value; //setting element directly for performance's sake
                // Adds or overwrites the entry for the new key; if another element already had
                // that key, its hashtable entry now points at this value while the other element
                // stays in the list.
                hashtable[value.UniqueID] = value;  //hashtable may need an update
            }//set            
        }//this

        public IAssignable this[string uid]
        {
            get
            {
                return BGetElementByKey(uid) as IAssignable;
            }//get
        }//this

        IEnumerator<IAssignable> IEnumerable<IAssignable>.GetEnumerator()
        {
            return list.OfType<IAssignable>().GetEnumerator();
        }//GetEnumerator

        int IAssignableEnumerator.Count
        {
            get
            {
                return Count;
            }//get
        }//IAssignableEnumerator.Count

        #endregion //of Properties
    }//class AssignableReadOnlyDictionary

    /// <summary>
    /// Collection of IAssignableWrapper instances keyed by their assignables' unique ids
    /// </summary>
    public class AssignableWrapperCollection : DictionaryBase
    {
        #region Construction & Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="AssignableWrapperCollection"/> class.
        /// </summary>
        internal AssignableWrapperCollection() : this(15) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignableWrapperCollection"/> class.
        /// </summary>
        internal AssignableWrapperCollection(int capacity)
        {
            list = new ArrayList(capacity);
            hashtable = new Hashtable(capacity);
        }//AssignableWrapperCollection(int)

        //private class member used in the ArrayList
        private class W : IDictionaryElement
        {
            private IAssignableWrapper w;

            public W(IAssignableWrapper w)
            {
                this.w = w;
            }//W

            public IAssignableWrapper Wrapper
            {
                get { return w; }
            }//Wrapper

            public object Key
            {
                get
                {
                    // Read each time it is used, so renaming the assignable after it is added
                    // leaves the hashtable keyed by the old id.
                    return w.Assignable.UniqueID;
                }
            }//Key
        }//class W

        #endregion //of Construction & Destruction

        #region Methods
        /// <summary>
        /// Adds the specified wrapper instance to the collection
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        internal void Add(IAssignableWrapper wrapper)
        {
            if (wrapper == null)
                throw new ArgumentNullException("wrapper");

            BAdd(new W(wrapper));
        }//Add(IAssignableWrapper)

        internal void Insert(int index, IAssignableWrapper wrapper)
        {
            // Has no null check, unlike Add; a null wrapper fails only when W.Key is read.
            BInsert(index, new W(wrapper));
        }//Insert(int, IAssignableWrapper)

        /// <summary>
        /// Removes wrapper instance identified by the corresponding assignable's key
        /// </summary>
        /// <param name="assignableUniqueId">String to identify wrapper by the corresponding assignable key</param>
        public void Remove(string assignableUniqueId)
        {
            BRemoveKey(assignableUniqueId);
        }//Remove

        internal void Clear() { BClear(); }

        /// <summary>
        /// Determines whether the collection contains the wrapper, identified by the wrapper's assignable key
        /// </summary>
        /// <param name="assignableUniqueId">The assignable unique identifier.</param>
        /// <returns>
        /// 	<c>true</c> if [contains] [the specified assignable unique id]; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(string assignableUniqueId)
        {
            return BContainsKey(assignableUniqueId);
        }//Contains

        /// <summary>
        /// Returns the index of the element in the collection specified by its corresponding key
        /// </summary>
        /// <param name="assignableUniqueId">String to identify wrapper by the corresponding assignable key</param>
        /// <returns>Index of the wrapper in the collection</returns>
        public int IndexOf(string assignableUniqueId)
        {
            return BIndexOfKey(assignableUniqueId);
        }//IndexOf

        /// <summary>
        /// Returns string key of the specified wrapper
        /// </summary>
        /// <param name="wrapper">Wrapper instance</param>
        /// <returns>May be null if wrapper doesn't belong to the collection</returns>
        public string KeyOf(IAssignableWrapper wrapper)
        {
            // A linear scan of the hashtable by reference equality, so its cost grows with the
            // size of the collection.
            if (wrapper == null)
                return null;

            foreach (DictionaryEntry de in hashtable)
            {
                // The hashtable stores whatever BAdd put there, which for this class is the W
                // entry and not the wrapper, so the wrapper inside the entry is compared.
                W entry = de.Value as W;
                if (entry != null && entry.Wrapper == wrapper)
                {
                    return de.Key as string;
                }//if
            }//foreach

            return null;
        }//KeyOf

        /// <summary>
        /// Indexer by a corresponding assignable's key
        /// </summary>
        /// <param name="assignableUniqueId">Unqiue id of the assignable-member of the returned element</param>
        /// <returns>Wrpper instance</returns>
        /// <exception cref="T:System.Collections.Generic.KeyNotFoundException">if matching element not found</exception>
        public IAssignableWrapper this[string assignableUniqueId]
        {
            get
            {
                // The cast to W is safe, since only Add and Insert put elements in, and both wrap
                // them in W.
                return ((W)BGetElementByKey(assignableUniqueId)).Wrapper;
            }//get
        }//this

        /// <summary>
        /// Indexer by index in the tightly ordered list of wrappers in the collection
        /// </summary>
        /// <param name="index">Index of element to return</param>
        /// <returns>Wrapper instance</returns>
        public IAssignableWrapper this[int index]
        {
            get
            {
                return ((W)BGetElementAt(index)).Wrapper;
            }//get

        }//this

        #endregion //of Methods
    }//class AssignableWrapperCollection
}//namespace Prism.Libraries.QuestionComposition.Data.Parameterization
