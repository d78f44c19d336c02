// Stand-in for NQuery (SQL parser/evaluator library): DataContext.Tables, the table bindings a
// caller adds one DataTable at a time (LanveRel.InformationSourceManager Cloud -> DataContext).
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace NQuery
{
    public partial class DataContext
    {
        TableCollection _tableCollection;

        /// <summary>Whether the last query schema read over this context has an ORDER BY.</summary>
        public bool IsOrdered { get; set; }

        /// <summary>
        /// The tables of this context; adding one makes it visible to GetTable under its TableName.
        /// </summary>
        public TableCollection Tables
        {
            get { return _tableCollection ?? (_tableCollection = new TableCollection(_tables)); }
        }

        public class TableCollection : IEnumerable<DataTable>
        {
            readonly Dictionary<string, DataTable> _tables;

            internal TableCollection(Dictionary<string, DataTable> tables)
            {
                _tables = tables;
            }

            public int Count { get { return _tables.Count; } }

            /// <summary>The table of that name; null when there is none.</summary>
            public DataTable this[string name]
            {
                get
                {
                    DataTable table;
                    return name != null && _tables.TryGetValue(name, out table) ? table : null;
                }
            }

            /// <summary>Removes the table (by its TableName); a null table is ignored.</summary>
            public void Remove(DataTable table)
            {
                if (table != null)
                    _tables.Remove(table.TableName);
            }

            public void Add(DataTable table)
            {
                _tables[table.TableName] = table;
            }

            public IEnumerator<DataTable> GetEnumerator()
            {
                return _tables.Values.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
