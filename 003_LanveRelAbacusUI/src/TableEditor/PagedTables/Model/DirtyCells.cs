/*
 * Records edited cell values, keyed first by row index in sorted order and then by the column that
 * was changed. Update creates the row and column entries on demand and always leaves the latest
 * value. The WCF conversion walks the rows in index order and rebuilds each column as a
 * TableColumn holding its physical name and physical data type, with each value turned into a
 * string.
 */
using System;
using System.Collections.Generic;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.Model
{
    public class DirtyCells : SortedDictionary<int, Dictionary<WrappedColumn,object>>
    {
        /// <summary>
        /// Registers each column seen by Update under its Name. The first WrappedColumn given for a
        /// name is the one kept.
        /// </summary>
        private WrappedColumns Columns { get; set; }
        public DirtyCells() 
        {
            Columns = new WrappedColumns();
        }

        /// <summary>
        /// True once any row entry exists, even if that row's inner dictionary were empty.
        /// </summary>
        public Boolean IsDirty {
            get {
                return this.Count > 0;
            }
        }

        /// <summary>
        /// Counts cells, not rows. For example, row 3 with two edited columns plus row 7 with one
        /// gives 3.
        /// </summary>
        public int CountCells
        {
            get
            {
                int count = 0;
                foreach (Dictionary<WrappedColumn, object> dict in this.Values)
                {
                    count += dict.Values.Count;
                }
                return count;
            }
        }

        public void Update(String oldColumnName, String newColumnName)
        {
            throw new NotImplementedException("Column renamig is not supported yet...");
        }

        /// <summary>
        /// A repeated call for the same row and column overwrites the earlier value, so only the
        /// latest edit is kept and counted once.
        /// </summary>
        public void Update(int rowIndex, WrappedColumn wrappedColumn, Object value)
        {
            if (!Columns.ContainsKey(wrappedColumn.Name))
            {
                Columns.AddColumn(wrappedColumn.Name, wrappedColumn);
            }
            if (!ContainsKey(rowIndex))
            {
                this.Add(rowIndex, new Dictionary<WrappedColumn, object>());
            }
            if (!this[rowIndex].ContainsKey(wrappedColumn))
            {
                this[rowIndex].Add(wrappedColumn, null);
            }
            this[rowIndex][wrappedColumn] = value;
        }

        /// <summary>
        /// Builds a fresh TableColumn for every cell, so equal physical columns in different rows
        /// are separate key objects. Values are stored as the result of ToString.
        /// </summary>
        public Dictionary<int, Dictionary<RenneTia.Shared.Types.TableColumn, String>> GetDirtyCellsInWcfStructure()
        {
            Dictionary<int, Dictionary<RenneTia.Shared.Types.TableColumn, String>> dirtyCellsInWcfStructure = new Dictionary<int, Dictionary<RenneTia.Shared.Types.TableColumn, string>>();
            RenneTia.Shared.Types.TableColumn col;
            foreach (var kvp in this)
            {
                dirtyCellsInWcfStructure.Add(kvp.Key, new Dictionary<RenneTia.Shared.Types.TableColumn, string>());
                foreach (var innerKvp in this[kvp.Key])
                {
                    col = new RenneTia.Shared.Types.TableColumn();
                    col.Name = innerKvp.Key.PhysicalName;
                    col.DataType = innerKvp.Key.PhysicalDataType;
                    dirtyCellsInWcfStructure[kvp.Key].Add(col, innerKvp.Value.ToString());
                }
            }
            return dirtyCellsInWcfStructure;
        }
    }
}
