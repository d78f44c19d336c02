using System.Linq;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    /// <summary>
    /// Runs a query to a google custom query
    /// </summary>
    public class AdwordsAccQueryRunner : DatabaseQueryRunner<AdwordsDatabase, TableWhereColumnQuery,
        System.Collections.Generic.IEnumerable<System.Data.DataColumn>, System.Data.IDataReader>
    {
        /// <summary>
        /// Runs a query using a database, query and columns.
        /// </summary>
        /// <param name="db">
        /// The db.
        /// </param>
        /// <param name="q">
        /// The query.
        /// </param>
        /// <param name="columns">
        /// The columns.
        /// </param>
        /// <returns>
        /// A data reader of the executed query.
        /// </returns>
        public override System.Data.IDataReader Run(AdwordsDatabase db, TableWhereColumnQuery q,
            System.Collections.Generic.IEnumerable<System.Data.DataColumn> columns)
        {
            // The prerequisite query is cleared before running, so only the report query itself is
            // executed.
            q.PrereqQuery = null;

            var connectionProperties = (AdwordsConnectionProperties)db.ConnectionProperties;
            // The report's date range always comes from the connection properties, not from the
            // query.
            System.Data.IDataReader dataReader = db.ExecuteReportReader(q.Table, columns, connectionProperties.StartDate, connectionProperties.EndDate);
            // columns is enumerated again here, so a lazy sequence is evaluated twice. The array
            // fixes the column order that the reader exposes.
            return new DatabaseReader(null, dataReader, db.Culture, columns.ToArray());
        }
    }
}
