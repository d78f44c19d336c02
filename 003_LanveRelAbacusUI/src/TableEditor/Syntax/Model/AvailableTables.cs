using System;
using System.Collections;
using System.Collections.Generic;
using LanveRel.InformationSourceManager.Abacus.Model;


namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    /// <summary>
    /// List of tables plus name lookups. The three dictionaries are filled only by the constructors
    /// that take a collection; with the parameterless constructor they stay null.
    /// </summary>
    public class AvailableTables : List<AvailableTable>
    {
        #region Constructors
        public AvailableTables() : base(){}

        public AvailableTables(ICollection<Table> tables)
        {
            this.NameToTablesMapper = new Dictionary<string, AvailableTable>();
            this.NameToTablesMapper_LoweredNames = new Dictionary<string, AvailableTable>();
            this.NameToTablesMapper_UpperedNames = new Dictionary<string, AvailableTable>();

            foreach (Table t in tables)
            {
                AvailableTable At = new AvailableTable(t);
                base.Add(At);
                // Adding throws on a duplicate name, including names that are equal once upper- or
                // lower-cased.
                this.NameToTablesMapper.Add(t.Name, At);
                this.NameToTablesMapper_UpperedNames.Add(t.Name.ToUpper(), At);
                this.NameToTablesMapper_LoweredNames.Add(t.Name.ToLower(), At);
            }
            
        }
        public AvailableTables(ICollection<Table> tables, Table discardTable)
        {
            this.NameToTablesMapper = new Dictionary<string, AvailableTable>();
            this.NameToTablesMapper_LoweredNames = new Dictionary<string, AvailableTable>();
            this.NameToTablesMapper_UpperedNames = new Dictionary<string, AvailableTable>();
            
            foreach (Table t in tables)
            {
                // Skips the excluded table and any table with no columns.
                if (t != discardTable && t.Columns.Count > 0)
                {
                    AvailableTable At = new AvailableTable(t);
                    base.Add(At);
                    this.NameToTablesMapper.Add(t.Name, At);
                    this.NameToTablesMapper_UpperedNames.Add(t.Name.ToUpper(), At);
                    this.NameToTablesMapper_LoweredNames.Add(t.Name.ToLower(), At);
                }
            }
        }


        #endregion

        // Properties

        #region Properties
        #region NameToTablesMapper
        /// <summary>
        /// This dictionary stores the entries table name, AvailableTable instance.
        /// The AvailableTable should be the same instance that are listed as items in this list.
        /// </summary>
        public Dictionary<string, AvailableTable> NameToTablesMapper
        {
            get;
            private set;
        }
        #endregion

        #region NameToTablesMapper_UpperedNames
        /// <summary>
        /// This dictionary stores the entries table name, AvailableTable instance.
        /// The AvailableTable should be the same instance that are listed as items in this list.
        /// </summary>
        public Dictionary<string, AvailableTable> NameToTablesMapper_UpperedNames
        {
            get;
            private set;
        }
        #endregion

        #region NameToTablesMapper_LoweredNames
        /// <summary>
        /// This dictionary stores the entries table name, AvailableTable instance.
        /// The AvailableTable should be the same instance that are listed as items in this list.
        /// </summary>
        public Dictionary<string, AvailableTable> NameToTablesMapper_LoweredNames
        {
            get;
            private set;
        }
        #endregion
        #endregion

        #region Methods
        // Methods -------------------------------------------------------------
        
        /// <summary>
        /// Remove a table according a specified name
        /// </summary>
        /// <param name="tableName">The table name you want to remove</param>
        public void Remove(string tableName)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].TableName.Equals(tableName))
                {
                    this.RemoveAt(i);
                    if (this.NameToTablesMapper != null)
                    {
                        this.NameToTablesMapper.Remove(tableName);
                        this.NameToTablesMapper_UpperedNames.Remove(tableName.ToUpper());
                        this.NameToTablesMapper_LoweredNames.Remove(tableName.ToLower());
                    }
                    return;
                }
            }
        }

        #region Sorted Tables
        public SortedList<string, AvailableTable> GetSortedTables()
        {
            SortedList<string, AvailableTable> sortedList = new SortedList<string, AvailableTable>();
            for (int i = 0; i < this.Count; i++)
            {
                // The first table with a given name wins; later ones with the same name are
                // dropped.
                if (!sortedList.Keys.Contains(this[i].TableName))
                    sortedList.Add(this[i].TableName, this[i]);                
            }
            return sortedList;
        }
        #endregion

        // Indexers ------------------------------------------------------------
        public AvailableTable this[string tableName]
        {
            get
            {
                foreach (AvailableTable table in this)
                    if (table.TableName.Equals(tableName, StringComparison.OrdinalIgnoreCase))
                        return table;
                return null;
            }
        }
        #endregion
    }
}
