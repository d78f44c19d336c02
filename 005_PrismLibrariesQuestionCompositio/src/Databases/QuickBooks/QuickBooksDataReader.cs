using System.Collections.Generic;
using System.Data.RSSBus.QuickBooks;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks
{
    /// <summary>
    /// Reader returned by QuickBooksDatabase.ExecuteReportReader: reads every row of the table
    /// through the database (GetRawTable) and keeps the requested columns, matched by name, in
    /// the order given (a repeated column is read again), as a Table of the given schema.
    /// </summary>
    public class QuickBooksDataReader : GenericDataReader
    {
        public QuickBooksDataReader(QuickBooksConnection connection, string tableName, string providerName, TableSchema schema,
            IEnumerable<System.Data.DataColumn> columns, QuickBooksDatabase database)
            : base(ReadTable(database, tableName, schema, columns))
        {
        }

        private static Table ReadTable(QuickBooksDatabase database, string tableName, TableSchema schema, IEnumerable<System.Data.DataColumn> columns)
        {
            Table all = database.GetRawTable(tableName);
            List<int> ordinals = new List<int>();
            foreach (System.Data.DataColumn column in columns)
            {
                ordinals.Add(all.DataColumns.IndexOf(column.ColumnName));
            }

            Table table = new Table(schema);
            for (int r = 0; r < all.DataRows.Count; r++)
            {
                DataRow source = all.DataRows[r];
                object[] row = new object[ordinals.Count];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = ordinals[i] < 0 ? null : source[ordinals[i]];
                }
                table.DataRows.Add(row);
            }
            return table;
        }
    }
}
