/*
 * Records a destination row and column in the grid, a string key and a slicer-range size value,
 * all read-only except the key, which SetKey can change inside the assembly; a shared pointer at
 * (-1, -1) serves as the empty value.
 */
using System;

namespace LanveRel.GridServices
{
    public class RangePointer
    {
        private string key;
        private int slicerRangeSizeKey;
        private int row;
        private int col;
        private Matrix.ICell destCell;
      
        public RangePointer(int destRow, int destCol)
        {
            destCell = null;
            row = destRow;
            col = destCol;
            key = String.Empty;
            // The key has the form row_column, so row 3, column 7 gives "3_7".
            key = destRow.ToString() + "_" + destCol.ToString();
            // -1 marks that no slicer-range size key was supplied.
            slicerRangeSizeKey = -1;
        }
        public RangePointer(int destRow, int destCol, int slicerRangeSizeKey)
        {
            destCell = null;
            row = destRow;
            col = destCol;
            key = destRow.ToString() + "_" + destCol.ToString();
            key = String.Empty;
            this.slicerRangeSizeKey = slicerRangeSizeKey;
        }

        public int Row
        {
            get { return row; }
        }
        public int Col
        {
            get { return col; }
        }
        public string Key
        {
            get { return key; }
        }
        public int SlicerRangeSizeKey
        {
            get { return slicerRangeSizeKey; }
        }

        internal void SetKey(string key)
        {
            this.key = key;
        }
       
        public static RangePointer EmptyRangePointer = new RangePointer(-1, -1);
    }
}
