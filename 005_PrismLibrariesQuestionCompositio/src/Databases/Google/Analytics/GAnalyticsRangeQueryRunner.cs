/*
 * Runs a range query against a Google Analytics database. It asks the database for a report reader
 * over the query's table and target columns, limited to the start and end dates in the database's
 * connection properties, and wraps that reader in a DatabaseReader using the database culture.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Analytics
{
    public class GAnalyticsRangeQueryRunner :
        DatabaseQueryRunner<GAnalyticsDatabase, TableByRangeQuery, IEnumerable<DataColumn>, IDataReader>
    {
        public override IDataReader Run(GAnalyticsDatabase db, TableByRangeQuery q, IEnumerable<DataColumn> columns)
        {
            var connectionProperties = (GAnalyticsConnectionProperties)db.ConnectionProperties;

            System.Data.DataColumn[] targetColumns = columns.Select(c => (System.Data.DataColumn)c).ToArray();
            var reader = db.ExecuteReportReader(q.Table, targetColumns, connectionProperties.StartDate, connectionProperties.EndDate);

            return new DatabaseReader(null, reader, db.Culture, targetColumns);
        }
    }
}
