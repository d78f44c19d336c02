/*
 * Records, for each measure key, the table and column where it is stored. Entries are kept in
 * insertion order, and duplicates are allowed. The collection class appends entries one at a time
 * or from another collection. It also offers views grouped by table, filtered to one table, or
 * reduced to distinct table names or measure keys.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    using System;
    using System.Collections.Generic;

    public class StoredMeasureInfo
    {
        private string tableName;
        private string columnName;
        private string measureKey;

        public StoredMeasureInfo(string measureKey, string tableName, string columnName)
        {
            this.measureKey = measureKey;
            this.tableName = tableName;
            this.columnName = columnName;
        }

        /// <summary>
        /// Leaves key, table and column null until they are set through the properties.
        /// </summary>
        public StoredMeasureInfo() { }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        public string MeasureKey
        {
            get { return measureKey; }
            set { measureKey = value; }
        }
    }

    public class StoredMeasuresInfo
    {
        private List<StoredMeasureInfo> tableAndColumns;

        public StoredMeasuresInfo()
        {
            tableAndColumns = new List<StoredMeasureInfo>();
        }

        public void Add(string measureKey, string tableName, string columnName)
        {
            tableAndColumns.Add(new StoredMeasureInfo(measureKey, tableName, columnName));
        }

        public void Add(StoredMeasureInfo tableAndColumn)
        {
            tableAndColumns.Add(tableAndColumn);
        }

        /// <summary>
        /// Appends the other collection's entries by reference, so both collections then share the
        /// same StoredMeasureInfo objects, and an edit to one entry shows in both.
        /// </summary>
        public void Add(StoredMeasuresInfo storesMeasuresInfo)
        {
            for (int t = 0; t < storesMeasuresInfo.Count; t++)
                this.Add(storesMeasuresInfo[t]);
        }

        public int Count
        {
            get { return tableAndColumns.Count; }
        }

        public StoredMeasureInfo this[int index]
        {
            get { return tableAndColumns[index]; }
            set { tableAndColumns[index] = value; }
        }

        /// <summary>
        /// Convert a list of tables + colums to a dictionary, where the key is the table name, and the value lists the colunms.
        /// Duplicate columns are removed.
        /// </summary>
        public Dictionary<string, List<string>> GetTablesToColumns()
        {
            Dictionary<string, List<string>> table2Columns = new Dictionary<string, List<string>>();
            StoredMeasureInfo ttc;
            for (int t = 0; t < this.Count; t++)
            {
                ttc = this[t];
                List<string> cols;
                // Example: entries (k1,T1,A), (k2,T1,A) and (k3,T2,B) give T1 to [A] and T2 to
                // [B]. A null TableName makes the dictionary lookup throw ArgumentNullException.
                if (!table2Columns.TryGetValue(ttc.TableName, out cols) )
                {
                    cols = new List<string>();
                    table2Columns.Add(ttc.TableName, cols);
                }

                // List.Contains compares names exactly, so column names that differ only in case
                // count as different columns.
                if (!cols.Contains(ttc.ColumnName))
                {
                    cols.Add(ttc.ColumnName);
                }
            }

            return table2Columns;
        }

        public void Clear() { tableAndColumns.Clear(); }

        /// <summary>
        /// Unlike GetTablesToColumns, this keeps duplicates: two entries for table T1, column A
        /// give [A, A]. The match uses case-sensitive string.Equals, and an entry with a null
        /// TableName throws when reached.
        /// </summary>
        public List<string>GetColumnsOfTable(string tableName)
        {
            List<string>columns=new List<string>();
            for (int t=0;t<tableAndColumns.Count;t++)
            {
                if (tableAndColumns[t].TableName.Equals(tableName))
                    columns.Add(tableAndColumns[t].ColumnName);
            }
            return columns;
        }

        /// <summary>
        /// Returns distinct table names in first-seen order.
        /// </summary>
        public List<string> GetAllTablesNames()
        {
            List<string> tables = new List<string>();
            for (int t = 0; t < tableAndColumns.Count; t++)
            {
                if( !tables.Contains(tableAndColumns[t].TableName))
                    tables.Add(tableAndColumns[t].TableName);
            }
            return tables;
        }
        /// <summary>
        /// Returns distinct measure keys in first-seen order, so a key stored under several tables
        /// appears once.
        /// </summary>
        public List<string> GetAllMeasuresKeys()
        {
            List<string> measuresKeys = new List<string>();
            for (int t = 0; t < tableAndColumns.Count; t++)
            {
                if (!measuresKeys.Contains(tableAndColumns[t].MeasureKey))
                    measuresKeys.Add(tableAndColumns[t].MeasureKey);
            }
            return measuresKeys;
        }
    }
}
