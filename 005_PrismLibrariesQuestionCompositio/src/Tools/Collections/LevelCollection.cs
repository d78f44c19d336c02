#region Using directives

using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;
using System.Collections;

#endregion

namespace Prism.Libraries.QuestionComposition.Tools.Collections
{
    /// <summary>
    /// Represents a collection of the ILevel objects.
    /// </summary>
    public sealed class LevelCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        #region Constructor

        /// <summary>
        /// Init the collection. 
        /// </summary>
        public LevelCollection()
        {
            // The base class methods all work on this list, so every constructor has to create it
            // before any other member is used.
            list = new ArrayList();
        }

        /// <summary>
        /// Init the collection with parameter. 
        /// </summary>
        /// <param name="capacity">Number of the elements.</param>
        public LevelCollection(int capacity)
        {
            // Capacity only presizes the list; Count stays zero until elements are added.
            list = new ArrayList(capacity);
        }

        #endregion

        #region Method

        #region Manipulation

        /// <summary>
        /// Use to add a level.
        /// </summary>
        /// <param name="level">A level.</param>
        public void Add(ILevel level)
        {
            BAdd(level);
        }

        /// <summary>
        /// Use to remove a level.
        /// </summary>
        /// <param name="level">A level.</param>
        public void Remove(ILevel level)
        {
            BRemove(level);
        }

        /// <summary>
        /// Use to remove a level.
        /// </summary>
        /// <param name="index">The index of the level.</param>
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
        /// Use to insert a new level at the specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <param name="level">The new level.</param>
        public void Insert(int index, ILevel level)
        {
            BInsert(index, level);
        }

        /// <summary>
        /// Use to insert a level collection the specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <param name="lc">The new LevelCollection.</param>
        public void InsertRange(int index, LevelCollection lc)
        {
            // Only the other collection's inner list is passed, so a null collection throws here
            // before any insertion happens.
            BInsertRange(index, lc.list);
        }

        /// <summary>
        /// Use to replace a old level by a new level.
        /// </summary>
        /// <param name="oldLevel">The old level.</param>
        /// <param name="newLevel">The new level.</param>
        public void Replace(ILevel oldLevel, ILevel newLevel)
        {
            BReplace(oldLevel, newLevel);
        }

        #endregion

        #region Information

        /// <summary>
        /// Return if the collection contains this level.
        /// </summary>
        /// <param name="level">A level.</param>
        /// <returns>Return if the collection contains this level.</returns>
        public bool Contains(ILevel level)
        {
            return BContains(level);
        }

        /// <summary>
        /// Return the index of a level.
        /// </summary>
        /// <param name="level">A level.</param>
        /// <returns>Return the index of a level.</returns>
        public int IndexOf(ILevel level)
        {
            return BIndexOf(level);
        }

        #endregion

        #region Copy

        /// <summary>
        /// Clone the current LevelCollection to a new level collection that contains all these level.
        /// </summary>
        /// <returns>the new LevelCollection.</returns>
        public LevelCollection Clone()
        {
            // Presizing to the current count means the clone never has to grow while it is filled.
            LevelCollection lc = new LevelCollection(this.Count);
            BClone(lc);
            return lc;
        }

        /// <summary>
        /// Use to select the some rangeof element in to the levelcollection.
        /// </summary>
        /// <param name="index">Start index of range.</param>
        /// <param name="count">Range count.</param>
        /// <returns>return a LevelCollection.</returns>
        public LevelCollection GetRange(int index, int count)
        {
            // The new collection is presized to the requested count, which assumes the range is
            // valid for this collection.
            LevelCollection lc = new LevelCollection(count);
            BGetRange(index, count, lc);
            return lc;
        }

        #endregion

        #region Clear

        /// <summary>
        /// Clear all.
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        #endregion

        #endregion

        #region Property

        /// <summary>
        /// Return a Level.
        /// </summary>
        public ILevel this[int index]
        {
            get
            {
                // The "as" cast gives null rather than throwing when the stored element is not an
                // ILevel.
                return BGetElementAt(index) as ILevel;
            }
            set
            {
                BSetElementAt(index, value);
            }
        }

        #endregion
    }

    /// <summary>
    /// Keeps an ordered list next to a hashtable so levels can be reached by position and by unique
    /// name.
    /// </summary>
    public sealed class LevelDictionary : Prism.Runtime.Common.Collections.DictionaryBase
    {
        #region Constructor

        /// <summary>
        /// Init the LevelDictionary.
        /// </summary>
        public LevelDictionary()
        {
            // Both stores must exist before use, because the base class keeps the list and the
            // hashtable together.
            list = new ArrayList();
            hashtable = new Hashtable();
        }

        /// <summary>
        /// Init the LevelDictionary with a capacity
        /// </summary>
        /// <param name="capacity"></param>
        public LevelDictionary(int capacity)
        {
            // The same capacity presizes both stores, which hold one entry per level.
            list = new ArrayList(capacity);
            hashtable = new Hashtable(capacity);
        }

        #endregion

        #region Method

        #region Manipulation

        /// <summary>
        /// Merges another dictionary's levels, skipping any already present, so repeated merges add
        /// nothing twice. A null argument is ignored.
        /// </summary>
        public void AddRange(LevelDictionary levels)
        {
            if (levels == null)
            {
                return;
            }
            for (int k = 0; k < levels.Count; k++)
            {
                // The check before Add keeps the dictionary free of duplicate levels.
                if (!Contains(levels[k]))
                {
                    Add(levels[k]);
                }
            }
        }

        /// <summary>
        /// Same merge as above, for a read-only level collection that is indexed by long.
        /// </summary>
        public void AddRange(Prism.Libraries.QuestionComposition.Data.LevelReadOnlyCollection levels)
        {
            if (levels == null)
            {
                return;
            }
            for (int k = 0; k < levels.Count; k++)
            {
                // The int counter is cast to long to match that collection's indexer.
                if (!Contains(levels[(long)k]))
                {
                    Add(levels[(long)k]);
                }
            }
        }

        /// <summary>
        /// Add a level into the levelDictioray.
        /// </summary>
        /// <param name="level">The ILevel that you want add into the levelDictionary.</param>
        public void Add(ILevel level)
        {
            BAdd(level);
        }

        /// <summary>
        /// Remove a level from the levelDictioray.
        /// </summary>
        /// <param name="level">The level that you want to remove.</param>
        public void Remove(ILevel level)
        {
            BRemove(level);
        }

        /// <summary>
        /// Remove a level from the LevelDictioray.
        /// </summary>
        /// <param name="levelUniqueName">The level UniquieName that You want to remove.</param>
        public void Remove(string levelUniqueName)
        {
            BRemoveKey(levelUniqueName);
        }

        /// <summary>
        /// Remove a ILevel from a specific position from a levelDictioray
        /// </summary>
        /// <param name="index">The index that you want to remove.</param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Remove a range level items from a specific poistion in a levelDictionary.
        /// </summary>
        /// <param name="index">The index of the range you wnat to remove.</param>
        /// <param name="count">The count that you want to remove.</param>
        public void RemoveRange(int index, int count)
        {
            BRemoveRange(index, count);
        }

        /// <summary>
        /// Insert a level item at a specific index in a levelDictioray.
        /// </summary>
        /// <param name="index">The specific index that you want to insert.</param>
        /// <param name="level">The level item that you want to insert.</param>
        public void Insert(int index, ILevel level)
        {
            BInsert(index, level);
        }

        /// <summary>
        /// Insert a levelDictionary's item into an index of a current levelDictionary.
        /// </summary>
        /// <param name="index">The index that you want to insert.</param>
        /// <param name="ld">The new levelDictionary that you want to insert.</param>
        public void InsertRange(int index, LevelDictionary ld)
        {
            // Only the other dictionary's list is handed over, so a null dictionary throws here.
            BInsertRange(index, ld.list);
        }

        /// <summary>
        /// Replace the old level item with the new level item.
        /// </summary>
        /// <param name="oldLevel">The old level item.</param>
        /// <param name="newLevel">The new level item.</param>
        public void Replace(ILevel oldLevel, ILevel newLevel)
        {
            BReplace(oldLevel, newLevel);
        }

        /// <summary>
        /// Clear the levelDictionary.
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        #endregion

        #region Information

        /// <summary>
        /// Return a boolean value of whether the levelDictionary contain the level or not.
        /// </summary>
        /// <param name="level">The level that you want to check.</param>
        /// <returns>A boolean value of whether the levelDictionary contain the level or not.</returns>
        public bool Contains(ILevel level)
        {
            return BContains(level);
        }

        /// <summary>
        /// Return a boolean value of whether the levelDictionary contain the level Unique Name or not.
        /// </summary>
        /// <param name="levelUniqueName">The level unique that you want to check.</param>
        /// <returns>A boolean value of whether the levelDictionary contain the level Unique Name or not.</returns>
        public bool Contains(string levelUniqueName)
        {
            return BContainsKey(levelUniqueName);
        }

        /// <summary>
        /// Return the specific index of the specific ILevel element in the levelDictionary.
        /// </summary>
        /// <param name="level"> The specific ILevel element.</param>
        /// <returns> The specific index of the specific ILevel element in the levelDictionary.</returns>
        public int IndexOf(ILevel level)
        {
            return BIndexOf(level);
        }

        /// <summary>
        /// Return the specific index of the specific level with the its levelUnique Name.
        /// </summary>
        /// <param name="levelUniqueName">The level Unique Name.</param>
        /// <returns> The specific index of the specific level with the its level Unique Name.</returns>
        public int IndexOf(string levelUniqueName)
        {
            return BIndexOfKey(levelUniqueName);
        }

        #endregion

        #region Copy

        /// <summary>
        /// Copy a LevelDictionary to a new LevelDictionary.
        /// </summary>
        /// <returns>A new copy of LevelDictionary.</returns>
        public LevelDictionary Clone()
        {
            LevelDictionary ld = new LevelDictionary(Count);
            BClone(ld);
            return ld;
        }

        /// <summary>
        /// Use to copy a range of levels into a new LevelDictionary.
        /// </summary>
        /// <param name="index">The start index.</param>
        /// <param name="count">The range count.</param>
        /// <returns>A new copy of level dictionary.</returns>
        public LevelDictionary GetRange(int index, int count)
        {
            // The new dictionary is presized to the requested count.
            LevelDictionary ld = new LevelDictionary(count);
            BGetRange(index, count, ld);
            return ld;
        }

        #endregion

        #endregion

        #region Property

        /// <summary>
        /// Return the specific level object via its specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <returns>The specific level object via its specific index.</returns>
        public ILevel this[int index]
        {
            get
            {
                return BGetElementAt(index) as ILevel;
            }
            set
            {
                BSetElementAt(index, value);
            }
        }

        /// <summary>
        /// Return the specific level with the specific level Unique Name.
        /// </summary>
        /// <param name="levelUniqueName">The level Unique Name.</param>
        /// <returns> The specific level with the specific level Unique Name.</returns>
        public ILevel this[string levelUniqueName]
        {
            get
            {
                // The "as" cast gives null when the stored element is not an ILevel.
                return BGetElementByKey(levelUniqueName) as ILevel;
            }
        }

        /// <summary>
        /// return the last element of the levelDictionary.
        /// </summary>
        public ILevel LastLevel
        {
            get
            {
                // An empty dictionary gives null instead of reading index -1.
                if (Count == 0)
                    return null;
                return this[Count - 1];
            }
        }

        #endregion
    }
}
