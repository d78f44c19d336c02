using System.Collections;
using System.Collections.Generic;

namespace LanveRel.GridServices
{
    /// <summary>
    /// Represents a collection of  ordered MatrixRanges and is guaranteed to remain ordered.
    /// </summary>
    public class OrderedMatrixRangeCollection : MatrixRangeCollection
    {
      
        /// <summary>
        /// Maps each range Key to its position in the list so IndexOf is a hash lookup instead of a
        /// linear scan; it must be rebuilt whenever positions shift.
        /// </summary>
        protected Hashtable orderTable = new Hashtable();

        public OrderedMatrixRangeCollection() 
        {
        }
        /// <summary>
        ///  Adds a MatrixRange to the end of the array list... the cell is not visible in the grid.  This is used when creating the grid in memory.  We need to maintain ordering without Inserting cells using indexes.  We need to use IndexOf to support true hashing.
        /// </summary>
        /// <param name="range">An IMatrixRange to add to the end of the array list</param>
        public override void Add(IMatrixRange range) 
        {
            base.Add(range);
            // Runs after base.Add so Count - 1 is the new range's slot; a duplicate Key throws
            // here after the range is already in the list.
            orderTable.Add(range.Key,list.Count-1);
        }
        /// <summary>
        /// Removes a range from the collection
        /// </summary>
        /// <param name="range">IMatrixRange to remove from the collection</param>
        public override void Remove(IMatrixRange range) 
        {
            base.Remove(range);
            //This is not very efficient...But what it loses in speed it makes up for in reliability
            orderTable.Clear();
            // Removing shifts every later item down by one, so all positions are renumbered rather
            // than patched; for example, removing index 1 of 4 moves keys at 2 and 3 to 1 and 2.
            for (int ctr = 0; ctr < list.Count; ctr++) 
            {
                orderTable.Add((list[ctr] as IMatrixRange).Key,ctr);
            }
        }
        
        /// <summary>
        /// Gets the index position of the range specified
        /// </summary>
        /// <param name="range">IMatrixRange to find the index of</param>
        /// <returns>int index of the matrix range specified</returns>
        public override int IndexOf(IMatrixRange range)
        {
            // Unboxing a missing key throws, because the Hashtable returns null; call this only
            // for ranges already in the collection.
            return (int) orderTable[range.Key];
        }
    }
}
