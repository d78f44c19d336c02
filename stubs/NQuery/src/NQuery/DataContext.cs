// Stand-in for NQuery (SQL parser/evaluator library): DataContext, only the members callers use.
using System;
using System.Collections.Generic;
using System.Data;

namespace NQuery
{
    /// <summary>
    /// The tables a query can name, looked up by name without regard to case.
    /// </summary>
    public partial class DataContext
    {
        readonly Dictionary<string, DataTable> _tables = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);

        public DataContext(DataSet dataSet)
        {
            if (dataSet != null)
            {
                AddTablesAndRelations(dataSet);
            }
        }

        public void AddTablesAndRelations(DataSet dataSet)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                _tables[table.TableName] = table;
            }
        }

        public DataTable GetTable(string name)
        {
            DataTable table;
            return _tables.TryGetValue(name, out table) ? table : null;
        }
    }
}
