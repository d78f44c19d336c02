/*
 * Runs a TableByRangeQuery against AdwordsDatabase, taking the date range from the connection
 * properties rather than from the query, and wraps the report reader in a DatabaseReader using the
 * database culture.
 */
using System.Data;
using RenneTia.Shared;
using Google.Api.Ads.AdWords.Lib;
using System.Data.SqlClient;
using System.Linq;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Databases.Google;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords {
	public class AdwordsRangeQueryRunner: DatabaseQueryRunner<AdwordsDatabase, TableByRangeQuery, IEnumerable<DataColumn>, IDataReader> 
    {
        public override IDataReader 
            Run(AdwordsDatabase db, TableByRangeQuery q, IEnumerable<DataColumn> columns)  {
			var cp = (AdwordsConnectionProperties) db.ConnectionProperties;


			// Casting and materialising once means the same column array goes to both the report
			// request and the wrapping reader.
			System.Data.DataColumn[] targetColumns = columns.Select(c => (System.Data.DataColumn)c).ToArray();
			var reportReader = db.ExecuteReportReader(q.Table, targetColumns, cp.StartDate, cp.EndDate);

			return new DatabaseReader(null, reportReader, db.Culture, targetColumns);
		}
	}
}
