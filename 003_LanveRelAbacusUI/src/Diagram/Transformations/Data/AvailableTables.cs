/*
 * Holds the wrappers for a set of model tables as a list, plus three name-keyed dictionaries
 * filled once at construction: exact, upper-cased and lower-cased names. The dictionaries are
 * keyed by the raw model name, while Remove, GetSortedTables and the string indexer work on each
 * wrapper's bracketed TableName. Later list changes are not mirrored in the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.Diagram.Transformations.Data
{
    public class AvailableTables : List<AvailableTable>
    {
        #region Properties

        /// <summary>
        /// All three dictionaries stay null when the parameterless constructor is used.
        /// </summary>
        public Dictionary<string, AvailableTable> NameToTablesMapper { get; private set; }
        public Dictionary<string, AvailableTable> NameToTablesMapper_UpperedNames { get; private set; }
        public Dictionary<string, AvailableTable> NameToTablesMapper_LoweredNames { get; private set; }

        #endregion // Properties

        #region Constructor

        public AvailableTables()
        {
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated name, and names differing only by
        /// case also collide in the upper and lower maps, e.g. "Sales" and "SALES" both become
        /// "SALES".
        /// </summary>
        public AvailableTables(ICollection<Table> tables)
        {
            NameToTablesMapper = new Dictionary<string, AvailableTable>();
            NameToTablesMapper_LoweredNames = new Dictionary<string, AvailableTable>();
            NameToTablesMapper_UpperedNames = new Dictionary<string, AvailableTable>();
            
            AvailableTable table;
            foreach (Table level in tables)
            {
                table = new AvailableTable(level);
                Add(table);

                NameToTablesMapper.Add(level.Name, table);
                NameToTablesMapper_UpperedNames.Add(level.Name.ToUpper(), table);
                NameToTablesMapper_LoweredNames.Add(level.Name.ToLower(), table);
            }
        }

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Matching is exact and case-sensitive against the bracketed name, so "[Orders]" removes
        /// the Orders table while "Orders" removes nothing; only the first match is removed.
        /// </summary>
        public void Remove(string tableName)
        {
            for (var i = 0; i < Count; i++)
            {
                if (!this[i].TableName.Equals(tableName)) continue;
                RemoveAt(i);
                return;
            }
        }

        /// <summary>
        /// Keys use SortedList's default string ordering; a wrapper whose TableName is already
        /// present is skipped, so all null-table wrappers collapse into a single "Unrecognized
        /// Table" entry.
        /// </summary>
        public SortedList<string, AvailableTable> GetSortedTables()
        {
            var sortedTableList = new SortedList<string, AvailableTable>();
            for (var i = 0; i < Count; ++i)
            {
                if (!sortedTableList.Keys.Contains(this[i].TableName))
                {
                    sortedTableList.Add(this[i].TableName, this[i]);
                }
            }
            return sortedTableList;
        }
        #endregion // Methods

        #region Indexers

        /// <summary>
        /// Ordinal, case-insensitive match on the bracketed name, e.g. "[orders]" finds the Orders
        /// table; returns null when nothing matches.
        /// </summary>
        public AvailableTable this[string tableName]
        {
            get
            {
                return
                    (from table in this
                     where table.TableName.Equals(tableName, StringComparison.OrdinalIgnoreCase)
                     select table).FirstOrDefault();
            }
        }
        #endregion // Indexers
    }
}
