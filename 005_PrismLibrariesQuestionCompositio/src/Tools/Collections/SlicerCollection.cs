#region Using directives

using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.Collections;
using System.Collections;

#endregion

namespace Prism.Libraries.QuestionComposition.Tools.Collections
{
    /// <summary>
    /// Represents a collection of the ISlicer objects.
    /// </summary>
    public sealed class SlicerCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        #region Constructor

        /// <summary>
        /// Init the collection. 
        /// </summary>
        public SlicerCollection()
        {
            // The base class methods all work on this list, so every constructor has to create it
            // first.
            list = new ArrayList();
        }

        /// <summary>
        /// Init the collection with parameter. 
        /// </summary>
        /// <param name="capacity">Number of the elements.</param>
        public SlicerCollection(int capacity)
        {
            // Capacity only presizes the list; Count stays zero.
            list = new ArrayList(capacity);
        }

        #endregion

        #region Method

        #region Manipulation

        /// <summary>
        /// Use to add a slicer.
        /// </summary>
        /// <param name="slicer">A Slicer.</param>
        public void Add(ISlicer slicer)
        {
            BAdd(slicer);
        }

        /// <summary>
        /// Use to remove a slicer.
        /// </summary>
        /// <param name="slicer">A slicer.</param>
        public void Remove(ISlicer slicer)
        {
            BRemove(slicer);
        }

        /// <summary>
        /// Use to remove a slicer.
        /// </summary>
        /// <param name="index">The index of the slicer.</param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Use to remove a range of element.
        /// </summary>
        /// <param name="index">Start index of range.</param>
        /// <param name="count">Range count.</param>
        public void RemoveRange(int index, int count)
        {
            BRemoveRange(index, count);
        }

        /// <summary>
        /// Use to insert a new slicer at the specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <param name="slicer">The new slicer.</param>
        public void Insert(int index, ISlicer slicer)
        {
            BInsert(index, slicer);
        }

        /// <summary>
        /// Use to insert a slicer collection the specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <param name="sc">The new SlicerCollection.</param>
        public void InsertRange(int index, SlicerCollection sc)
        {
            // Only the other collection's list is passed, so a null collection throws here.
            BInsertRange(index, sc.list);
        }

        /// <summary>
        /// Use to replace a old slicer by a new slicer.
        /// </summary>
        /// <param name="oldSlicer">Old ISlicer.</param>
        /// <param name="newSlicer">New ISlicer .</param>
        public void Replace(ISlicer oldSlicer, ISlicer newSlicer)
        {
            BReplace(oldSlicer, newSlicer);
        }

        #endregion

        #region Information

        /// <summary>
        /// Return if the collection contains this slicer.
        /// </summary>
        /// <param name="slicer">A slicer.</param>
        /// <returns>Return if the collection contains this slicer.</returns>
        public bool Contains(ISlicer slicer)
        {
            return BContains(slicer);
        }

        /// <summary>
        /// Return the index of a slicer.
        /// </summary>
        /// <param name="slicer">A Slicer.</param>
        /// <returns>Return the index of a slicer.</returns>
        public int IndexOf(ISlicer slicer)
        {
            return BIndexOf(slicer);
        }

        #endregion

        #region Copy

        /// <summary>
        /// Clone a slicerCollection to a new slicerCollection.
        /// </summary>
        /// <returns>Return a new slicerCollection.</returns>
        public SlicerCollection Clone()
        {
            // Presized to the current count so the clone is filled without growing.
            SlicerCollection sc = new SlicerCollection(this.Count);
            BClone(sc);
            return sc;
        }

        /// <summary>
        /// Return a range elements in the a slicerCollection.
        /// </summary>
        /// <param name="index">The specific index.</param>
        /// <param name="count">The specific range count.</param>
        /// <returns>Return a new slicerCollection.</returns>
        public SlicerCollection GetRange(int index, int count)
        {
            // Presized to the requested count, which assumes the range is valid.
            SlicerCollection sc = new SlicerCollection(count);
            BGetRange(index, count, sc);
            return sc;
        }

        #endregion

        #region Clear

        /// <summary>
        /// Use to clear the current SlicerCollection.
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        #endregion

        #endregion

        #region Property

        /// <summary>
        /// Return a Slicer.
        /// </summary>
        public ISlicer this[int index]
        {
            get
            {
                // The "as" cast gives null when the element is not an ISlicer.
                return BGetElementAt(index) as ISlicer;
            }
            set
            {
                BSetElementAt(index, value);
            }
        }

        #endregion
    }

    /// <summary>
    /// Keeps an ordered list next to a hashtable so slicers can be reached by position and by
    /// unique name.
    /// </summary>
    public sealed class SlicerDictionary : Prism.Runtime.Common.Collections.DictionaryBase
    {
        #region Constructor

        /// <summary>
        /// Init the SlicerDictionary.
        /// </summary>
        public SlicerDictionary()
        {
            // Both stores must exist before use, because the base class keeps them together.
            list = new ArrayList();
            hashtable = new Hashtable();
        }

        /// <summary>
        /// Init the SlicerDictionary with a capacity.
        /// </summary>
        /// <param name="capacity">A capacity</param>
        public SlicerDictionary(int capacity)
        {
            // The same capacity presizes both stores.
            list = new ArrayList(capacity);
            hashtable = new Hashtable(capacity);
        }

        #endregion

        #region Method

        #region Manipulation

        /// <summary>
        /// Use to add a slicer.
        /// </summary>
        /// <param name="slicer">A slicer.</param>
        public void Add(ISlicer slicer)
        {
            BAdd(slicer);
        }

        /// <summary>
        /// Use to remove a slicer.
        /// </summary>
        /// <param name="slicer">A slicer.</param>
        public void Remove(ISlicer slicer)
        {
            BRemove(slicer);
        }

        /// <summary>
        /// Use to remove a slicer.
        /// </summary>
        /// <param name="slicerUniqueName">The slicer Unique Name.</param>
        public void Remove(string slicerUniqueName)
        {
            BRemoveKey(slicerUniqueName);
        }

        /// <summary>
        /// Use to remove a slicer.
        /// </summary>
        /// <param name="index">The index of the slicer.</param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Use to remove a range of element.
        /// </summary>
        /// <param name="index">Start index of range.</param>
        /// <param name="count">Range count.</param>
        public void RemoveRange(int index, int count)
        {
            BRemoveRange(index, count);
        }

        /// <summary>
        /// Use to insert a new slicer at the specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <param name="slicer">The new slicer.</param>
        public void Insert(int index, ISlicer slicer)
        {
            BInsert(index, slicer);
        }

        /// <summary>
        /// Use to insert a slicer dictionary at the specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <param name="sd">The new slicerDictionary.</param>
        public void InsertRange(int index, SlicerDictionary sd)
        {
            // Only the other dictionary's list is handed over, so a null dictionary throws here.
            BInsertRange(index, sd.list);
        }

        /// <summary>
        /// Use to replace a old slicer by a new slicer.
        /// </summary>
        /// <param name="oldSlicer">Old slicer.</param>
        /// <param name="newSlicer">New Slicer.</param>
        public void Replace(ISlicer oldSlicer, ISlicer newSlicer)
        {
            BReplace(oldSlicer, newSlicer);
        }

        /// <summary>
        /// Use to clear all the slicer.
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        #endregion

        #region Information

        /// <summary>
        /// Return if the collection contains this Slicer.
        /// </summary>
        /// <param name="slicer">A slicer.</param>
        /// <returns>Return if the collection contains this slicer.</returns>
        public bool Contains(ISlicer slicer)
        {
            return BContains(slicer);
        }

        /// <summary>
        /// Return if the collection contains this Slicer.
        /// </summary>
        /// <param name="slicerUniqueName">The slicer unique name </param>
        /// <returns>Return if the collection contains this slicer.</returns>
        public bool Contains(string slicerUniqueName)
        {
            return BContainsKey(slicerUniqueName);
        }

        /// <summary>
        /// Return the index of a slicer.
        /// </summary>
        /// <param name="slicer">A slicer.</param>
        /// <returns>Return the index of a slicer.</returns>
        public int IndexOf(ISlicer slicer)
        {
            return BIndexOf(slicer);
        }

        /// <summary>
        /// Return the index of a slicer.
        /// </summary>
        /// <param name="slicerUniqueName">A unique name of the slicer.</param>
        /// <returns>Return the index of a slicer.</returns>
        public int IndexOf(string slicerUniqueName)
        {
            return BIndexOfKey(slicerUniqueName);
        }

        #endregion

        #region Copy

        /// <summary>
        /// Copy a SlicerDictionary to a new SlicerDictionary.
        /// </summary>
        /// <returns>A new copy of Slicerdictionary.</returns>
        public SlicerDictionary Clone()
        {
            // Presized to the current count so the clone is filled without growing.
            SlicerDictionary sd = new SlicerDictionary(Count);
            BClone(sd);
            return sd;
        }

        /// <summary>
        /// Use to copy a range of slicer into a new slicerDictionary.
        /// </summary>
        /// <param name="index">The start index.</param>
        /// <param name="count">The range count.</param>
        /// <returns>A new copy of Slicer dictionary.</returns>
        public SlicerDictionary GetRange(int index, int count)
        {
            SlicerDictionary sd = new SlicerDictionary(count);
            BGetRange(index, count, sd);
            return sd;
        }

        #endregion

        #endregion

        #region Property

        /// <summary>
        /// Return the specific slicer object via its specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <returns>The specific slicer object via its specific index.</returns>
        public ISlicer this[int index]
        {
            get
            {
                // The "as" cast gives null when the element is not an ISlicer.
                return BGetElementAt(index) as ISlicer;
            }
            set
            {
                BSetElementAt(index, value);
            }
        }

        /// <summary>
        /// Return the specific slicer with the specific slicer Unique Name.
        /// </summary>
        /// <param name="slicerUniqueName">The slicer Unique Name.</param>
        /// <returns> The specific slicer with the specific slicer Unique Name.</returns>
        public ISlicer this[string slicerUniqueName]
        {
            get
            {
                // Lookup is by unique name, with the same null result on a type mismatch.
                return BGetElementByKey(slicerUniqueName) as ISlicer;
            }
        }

        #endregion
    }
}
