/*
 * Runs a TableQuery by asking the database for a report reader over the query's table and the
 * requested columns.
 */
using System.Collections.Generic;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks
{
	public class QuickBooksTableQueryRunner : TableQueryRunner<QuickBooksDatabase>
	{
		public override IDataReader Run(QuickBooksDatabase db, TableQuery q, IEnumerable<DataColumn> columns)
		{
			// Select is lazy, so the columns are enumerated only when ExecuteReportReader reads
			// them.
			var res = 	db.ExecuteReportReader(q.Table, System.Linq.Enumerable.Select(columns, c => (System.Data.DataColumn)c));
			return res;
		}
	}
}
