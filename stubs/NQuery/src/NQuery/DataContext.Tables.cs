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
