/*
 * Runs a table query on a spreadsheet database by loading the raw sheet for the requested columns
 * and wrapping it in a DatabaseReader that uses the database's culture. It does not generate SQL
 * the way the base TableQueryRunner does.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets
{

    public class GSpreadsheetTableQueryRunner : TableQueryRunner<GSpreadsheetDatabase>
    {
        public override IDataReader Run(GSpreadsheetDatabase db, TableQuery q, IEnumerable<DataColumn> columns)
        {
            System.Data.DataColumn[] targetColumns = columns.Select(c => (System.Data.DataColumn)c).ToArray();
            Table rawTable = db.GetRawTable(q.Table, targetColumns);
            return new DatabaseReader(null, rawTable, db.Culture, targetColumns);
        }

    }
}
