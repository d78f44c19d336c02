#region Namespaces

using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace LanveRel.Abacus.UI.Browser.Data
{
    /// <summary>
    /// Represents a collection of available tables
    /// (Tables as definitions in the cloud)
    /// </summary>
    public class AvailableTables : ObservableCollection<AvailableTable>
    {
        #region C'tor

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="cloud">the parent cloud for these tables</param>
        public AvailableTables(AvailableCloud cloud)
        {
            Cloud = cloud;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get all table names
        /// </summary>
        /// <returns>all table names</returns>
        public List<string> GetCurrentNames()
        {
            List<string> names = new List<string>();
            foreach (AvailableTable tbl in this)
            {
                names.Add(tbl.Name);
            }

            return names;
        }

        /// <summary>
        /// Check if the provided name is valid, i.e the name doesn't use using
        /// </summary>
        /// <param name="name">the table name</param>
        /// <returns>true if the name is valid</returns>
        public bool IsValidName(string name)
        {
            // Contains uses ordinal comparison, so "table" counts as valid beside "Table" even
            // though the indexer matches names ignoring case.
            return !GetCurrentNames().Contains(name);
        }

        /// <summary>
        /// Given a prefix this method will find a valid name to this prefix, e.g
        /// given a prefix of a View with the same name but no others, the returned name will be View1
        /// </summary>
        /// <param name="prefix">prefix name to check</param>
        /// <returns>a valid view name</returns>
        public string GetNextValidName(string prefix)
        {
            // The bare prefix is preferred; numbering starts only when it is taken.
            if (IsValidName(prefix))
            {
                return prefix;
            }

            int counter = 0;
            int num;
            string baseName;

            // Tries prefix1, prefix2 and so on until a free name is found, e.g. with "Table" and
            // "Table1" taken the result is "Table2". Gaps are reused, since the search always
            // restarts at 1.
            do
            {
                baseName = prefix;
                num = ++counter;
            } while (!IsValidName(baseName + num));

            // The loop leaves counter equal to num, so this is the name that passed the check.
            return prefix + counter;
        }

        /// <summary>
        /// Get valid table name
        /// </summary>
        /// <returns></returns>
        public string GetNextValidName()
        {
            return GetNextValidName(AvailableTable.PrefixDefaultName);
        }

        #endregion

        #region Adding & Removing

        /// <summary>
        /// Add a new table
        /// </summary>
        /// <param name="tableName">the table name</param>
        /// <returns>the added table</returns>
        public AvailableTable Add(string tableName)
        {
            // Null or empty names are rejected with a null result instead of an exception;
            // duplicates are not rejected here.
            if (string.IsNullOrEmpty(tableName))
            {
                return null;
            }
            
            // The new table takes this collection's Cloud, so it always shares the container's
            // parent.
            AvailableTable tbl = new AvailableTable(tableName, Cloud, this);
            Add(tbl);
            return tbl;
        }

        /// <summary>
        /// Remove a given table from the Tables
        /// </summary>
        /// <param name="tableName">the table name</param>
        public void Remove(string tableName)
        {
            // Lookup ignores case, so removing "TABLE1" removes "Table1". Only the first match is
            // removed.
            if (this[tableName] == null)
            {
                return;
            }

            this.Remove(this[tableName]);
        }

        /// <summary>
        /// Gets and Sets the table
        /// </summary>
        /// <param name="tableName">the table name</param>
        /// <returns></returns>
        public AvailableTable this[string tableName]
        {
            get
            {
                foreach (AvailableTable tbl in this)
                {
                    // Case-insensitive invariant match returning the first hit, so when names
                    // differ only by case the later entries cannot be reached by name.
                    if (tbl.Name.Equals(tableName, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return tbl;
                    }
                }

                return null;
            }

            set
            {
                // Setting an unknown name is silently ignored; the setter never adds.
                if (this[tableName] == null)
                {
                    return;
                }

                // Replaces the item in place by position, which raises a Replace change on the
                // observable collection.
                this[this.IndexOf(this[tableName])] = value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the cloud argument which contains this table
        /// </summary>
        public AvailableCloud Cloud { get; internal set; }

        #endregion
    }
}
