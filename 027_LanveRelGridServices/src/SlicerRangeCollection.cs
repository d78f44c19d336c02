using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices
{
    /// <summary>
    /// A collection of SlicerRange objects. Implemented with both an ArrayList(ordered) and a Hashtable(hashed lookup)
    /// </summary>
    public class SlicerRangeCollection : IEnumerable<SlicerRange>
    {
        #region Protected Data Members

        /// <summary>
        /// The list, table and orderTable must always hold the same ranges under the same keys;
        /// every mutator below updates all three.
        /// </summary>
        protected ArrayList list;
        protected Hashtable table;
        protected Hashtable orderTable;
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the SlicerRangeCollection
        /// </summary>
        public SlicerRangeCollection()
        {
            list = new ArrayList();
            table = new Hashtable();
            orderTable = new Hashtable();
        }
        /// <summary>
        /// Initializes a new instance of the SlicerRangeCollection
        /// </summary>
        /// <param name="capacity">Initial capacity of the constituent collections.</param>
        public SlicerRangeCollection(int capacity)
        {
            list = new ArrayList(capacity);
            table = new Hashtable(capacity);
            orderTable = new Hashtable(capacity);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns the slicer range at the indicated index.
        /// </summary>
        public SlicerRange this[int index]
        {
            get
            {
                return (list[index]) as SlicerRange;
            }
        }
        /// <summary>
        /// Returns the SlicerRange at the indicated key.
        /// </summary>
        public SlicerRange this[string key]
        {
            get
            {
                return table[key] as SlicerRange;
            }
        }
        /// <summary>
        /// Returns the number of slikcer ranges contained in the SlicerRangeCollection
        /// </summary>
        public int Count
        {
            get
            {
                return list.Count;
            }
        }
        #endregion

        #region Methods
        #region IEnumerable Members
        /// <summary>
        /// Gets the IEnumerator for the SlicerRangeCollection
        /// </summary>
        /// <returns>IEnumerator</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
        #endregion
        #region IEnumerable<SlicerRange> Members
        /// <summary>
        /// Gets a typed enumerator (IEnumerator<SlicerRange>) for iteration over the SlicerRanges.
        /// </summary>
        /// <returns>IEnumerator<SlicerRange></returns>
        public IEnumerator<SlicerRange> GetEnumerator()
        {
            return list.OfType<SlicerRange>().GetEnumerator();
        }
        #endregion
        /// <summary>
        /// Appends a SlicerRange ot the SlicerRangeCollection
        /// </summary>
        /// <param name="slicerRange">SlicerRange to append</param>
        public void Add(SlicerRange slicerRange)
        {
            list.Add(slicerRange);
            table.Add(slicerRange.Key, slicerRange);
            // A duplicate Key makes table.Add throw after list.Add already succeeded, so the list
            // is left one item longer than the tables.
            orderTable.Add(slicerRange.Key, list.Count - 1);
        }
        /// <summary>
        /// Replaces an existing slicer range with a new one, maintaining order.
        /// </summary>
        /// <param name="existingSlicerRange">The SlicerRange to replace</param>
        /// <param name="newSlicerRange">The SlicerRange to replace it with</param>
        public void Replace(SlicerRange existingSlicerRange, SlicerRange newSlicerRange)
        {
            int index = list.IndexOf(existingSlicerRange);
            // Inserting before the old item and then removing it keeps the new range at the same
            // index without disturbing the others. If the existing range is absent, IndexOf
            // returns -1 and Insert throws.
            list.Insert(index, newSlicerRange);

            list.Remove(existingSlicerRange);

            // Adding the new key before removing the old one throws if both ranges share a Key.
            table.Add(newSlicerRange.Key, newSlicerRange);
            table.Remove(existingSlicerRange.Key);
            orderTable.Remove(existingSlicerRange.Key);
            orderTable.Add(newSlicerRange.Key, index);
        }
        /// <summary>
        /// Removes the indicated SlicerRange from the SlicerRangeCollection
        /// </summary>
        /// <param name="slicerRange">SlicerRange to remove</param>
        public void Remove(SlicerRange slicerRange)
        {
            list.Remove(slicerRange);
            table.Remove(slicerRange.Key);
            //This is not very efficient...But what it loses in speed it makes up for in reliability      
            orderTable.Clear();
            // Positions after the removed item shift down, so the whole position map is rebuilt;
            // the cast reads each SlicerRange's Key through IMatrixRange.
            for (int ctr = 0; ctr < list.Count; ctr++)
            {
                orderTable.Add((list[ctr] as IMatrixRange).Key, ctr);
            }
        }
        /// <summary>
        /// Removes the SlicerRange with the indicated key from the SlicerRangeCollection
        /// </summary>
        /// <param name="key">Key to remove</param>
        public void Remove(string key)
        {
            // An unknown key passes null to list.Remove, which leaves the list unchanged.
            list.Remove(this[key]);
            table.Remove(key);
            orderTable.Clear();
            for (int ctr = 0; ctr < list.Count; ctr++)
            {
                orderTable.Add((list[ctr] as IMatrixRange).Key, ctr);
            }
        }
        /// <summary>
        /// Removes all SlicerRanges from the SlicerRangeCollection
        /// </summary>
        public void Clear()
        {
            list.Clear();
            table.Clear();
            orderTable.Clear();
        }
        /// <summary>
        /// Returns the Index of the SlicerRange
        /// </summary>
        /// <param name="slicerRange">SlicerRange to return the index of</param>
        /// <returns>int index value</returns>
        public int IndexOf(SlicerRange slicerRange)
        {
            // Throws if the range is not in the collection, because the null lookup result cannot
            // be unboxed to int.
            return (int)orderTable[slicerRange.Key];
        }
        /// <summary>
        /// Determines whether or not the SlicerRange is in the SlicerRangeCollection
        /// </summary>
        /// <param name="slicerRange">SlicerRange to check</param>
        /// <returns>bool</returns>
        public bool Contains(SlicerRange slicerRange)
        {
            return table.ContainsKey(slicerRange.Key);
        }
        /// <summary>
        /// Determines whether or not the key provided resides in the SlicerRangeCollection
        /// </summary>
        /// <param name="key">String Key</param>
        /// <returns>bool</returns>
        public bool Contains(string key)
        {
            return table.ContainsKey(key);
        }
        /// <summary>
        /// Finds the SlicerRange based on the Dimensionality
        /// </summary>
        /// <param name="dimension">Dimension to Evaluate</param>
        /// <returns>SlicerRange</returns>
        public SlicerRange FindSlicerRangeByDimensionality(IDimension dimension)
        {
            for (int i = 0; i < this.list.Count; i++)
            {
                // Compares by UniqueName, so the first range in list order wins when two ranges
                // share a dimensionality; returns null when none match.
                if ((list[i] as SlicerRange).DimensionRange.Dimensionality.UniqueName.Equals(dimension.UniqueName))
                    return list[i] as SlicerRange;
            }
            return null;
        }
        /// <summary>
        /// Finds the SlicerRange based on the Dimensionality
        /// </summary>
        /// <param name="name">Name of dimensionality to find</param>
        /// <returns>SlicerRange</returns>
        public SlicerRange FindSlicerRangeByDimensionality(string name)
        {
            for (int i = 0; i < this.list.Count; i++)
            {
                if ((list[i] as SlicerRange).DimensionRange.Dimensionality.UniqueName.Equals(name))
                    return list[i] as SlicerRange;
            }
            return null;
        }
        /// <summary>
        /// Creates a new shallow copy of the SlicerRangeCollection and returns it.
        /// </summary>
        /// <returns>object that is a copy of the SlicerRangeCollection</returns>
        public object Clone()
        {
            // The copy shares the same SlicerRange instances; only the containers are new.
            if (Count > 0)
            {
                SlicerRangeCollection newSlicerRangeCollection = new SlicerRangeCollection(Count);
                for (int ctr = 0; ctr < list.Count; ctr++)
                {
                    newSlicerRangeCollection.Add(list[ctr] as SlicerRange);
                }
                return newSlicerRangeCollection;
            }
            else
                return new SlicerRangeCollection();

        }

        #endregion
    }
}
