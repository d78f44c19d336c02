/*
 * Runs a table query against an Excel 2003 database. It fetches the raw table the query names and
 * wraps it in a DatabaseReader, which converts each field to the requested column's type using the
 * database culture. No command is passed, so closing the reader closes only the table.
 */
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prism.Libraries.QuestionComposition.Databases.Excel
{
    /// <summary>
    /// Simple query runner that runs its <see cref="T:Prism.QuestionComposition.TableQuery"/> query against an Excel 2003 database.
    /// </summary>
    public class Excel2003TableQueryRunner : TableQueryRunner<Excel2003Database>
    {
        /// <inheritdoc cref="M:QueryRunner.Run(Database,TableQuery,IEnumerable{DataColumn})"/>
        public override IDataReader Run(Excel2003Database db, TableQuery q, IEnumerable<DataColumn> columns)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull((object)columns, "columns");
            Table rawTable = db.GetRawTable(q.Table);
            return new DatabaseReader((IDbCommand)null, (IDataReader)rawTable, db.Culture, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(columns, c => (System.Data.DataColumn)c)));
        }
    }
}
