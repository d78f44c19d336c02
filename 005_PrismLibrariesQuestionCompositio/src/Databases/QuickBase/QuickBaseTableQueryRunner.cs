using System.Collections.Generic;
using System.Data;
using Intuit.QuickBase.Client;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBase
{
    public class QuickBaseTableQueryRunner : TableQueryRunner<QuickBaseDatabase>
    {
        /// <summary>
        /// Runs the query's table as a report and returns the reader directly. Nothing is filtered
        /// on the client.
        /// </summary>
        public override IDataReader Run(QuickBaseDatabase db, TableQuery q, IEnumerable<DataColumn> columns)
        {
            // QuickBase reads its fields by column name, which the schema keeps as the alias (the name is the field id).
            IDataReader dr = db.ExecuteReportReader(q.Table, System.Linq.Enumerable.Select(columns, c => new System.Data.DataColumn(c.Alias, c.NativeType)));
            return dr;
        }
    }
}
