/*
 * Keeps an ordered list of Table entries, with lookup by position, by name alone and by name plus
 * schema name, and bulk check or uncheck of every entry. GetTable creates and adds a missing
 * entry, so later lookups return that same instance. GetCheckedTables builds a separate collection
 * of new Table objects for the checked entries, choosing the constructor by whether each entry has
 * a TableQuery.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LanveRel.InformationSourceWizard.Views.ODBC;
using Prism.Libraries.QuestionComposition.Databases;
using AbacusModel = LanveRel.InformationSourceManager.Abacus.Model;
using TableQuery = LanveRel.InformationSourceWizard.Views.ODBC.TableQuery;


namespace LanveRel.InformationSourceWizard.Views.Database
{
    public class Tables
    {
        private List<Table> _tables;

        public Tables()
        {
            _tables = new List<Table>();
        }

        public int Count
        {
            get { return _tables.Count; }
        }

        /// <summary>
        /// Out-of-range indices return null on get and are silently ignored on set, rather than
        /// throwing.
        /// </summary>
        public Table this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    return null;
                else
                    return _tables[index];
            }
            set
            {
                if (index < 0 || index >= Count)
                    return;
                else
                    _tables[index] = value;
            }
        }

        public Table this[string tableName]
        {
            get
            {
                // The name comparison ignores case and ignores the schema name, so when the same
                // table name exists in two schemas, the first one in list order is returned. Null
                // is returned when nothing matches.
                if (_tables == null || _tables.All<Table>(delegate(Table t) { return !t.TableName.Equals(tableName, StringComparison.OrdinalIgnoreCase); }))
                    return null;

                return _tables.First<Table>(delegate(Table t) { return t.TableName.Equals(tableName, StringComparison.OrdinalIgnoreCase); });
            }
        }

        public bool IsEmpty
        {
            get
            {
                return _tables.Count == 0;
            }
        }

        public TableSchema GetTableSchema(string tableName, string schemaName)
        {
            // Unlike the string indexer, both names are compared exactly, case included. The
            // result comes from the TableSchema getter, so it can be null for a found table whose
            // query has changed.
            foreach (Table t in _tables)
            {
                if (t.TableName.Equals(tableName) && t.SchemaName.Equals(schemaName))
                    return t.TableSchema;
            }

            return null;
        }

        public Table GetTable(string tableName, string schemaName)
        {
            foreach (Table t in _tables)
            {
                if (t.TableName.Equals(tableName) && t.SchemaName.Equals(schemaName))
                    return t;
            }
            // No match: a new entry is created with no schema or Abacus table and the current
            // culture, then appended, so the next call with the same names finds it.
            Table newtable = new Table(null, tableName, schemaName, CultureInfo.CurrentCulture, null);
            _tables.Add(newtable);
            return newtable;
        }
        public void Add(TableSchema tableSchema, string tableName, string schemaName, CultureInfo culture, AbacusModel.Table abacusTable)
        {
            Table table = new Table(tableSchema, tableName, schemaName, culture, abacusTable);
            _tables.Add(table);
        }

        public void Add(TableSchema tableSchema, string tableName, string schemaName, CultureInfo culture, AbacusModel.Table abacusTable, TableQuery tableQuery)
        {
            Table table = new Table(tableSchema, tableName, schemaName, culture, abacusTable, tableQuery);
            _tables.Add(table);
        }

        public Tables GetCheckedTables()
        {
            Tables tables = new Tables();
            foreach (Table t in _tables)
            {
                // Each copy gets only the constructor arguments. Checked, MDD, ISI and the
                // relation flags keep their defaults. The schema passed is whatever the getter
                // returns, possibly null. With a query, the copy takes a fresh snapshot of that
                // same TableQuery reference.
                if (t.Checked)
                    if (t.TableQuery == null)
                    {
                        tables.Add(t.TableSchema, t.TableName, t.SchemaName, t.Culture, t.AbacusTable);
                    }
                    else
                    {
                        tables.Add(t.TableSchema, t.TableName, t.SchemaName, t.Culture, t.AbacusTable, t.TableQuery);
                    }
            }

            return tables;
        }

        public void SelectAll()
        {
            foreach (Table t in _tables)
            {
                t.Checked = true;
            }
        }

        public void UnselectAll()
        {
            foreach (Table t in _tables)
            {
                t.Checked = false;
            }
        }
    }
}
