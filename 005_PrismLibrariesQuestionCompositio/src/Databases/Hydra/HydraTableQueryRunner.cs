/*
 * Turns a TableQuery into SQL text and runs it on a HydraDatabase, returning the resulting data
 * reader. Run describes the table and the requested columns as a SqlTable, adds paging for a row
 * limit, has the database's scripter produce the SQL and sends that text through IDatabase.Query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Hydra.Translation;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra
{
    internal class HydraTableQueryRunner : TableQueryRunner<HydraDatabase>
    {
        public override IDataReader Run(HydraDatabase db, TableQuery q, IEnumerable<DataColumn> columns)
        {
            SqlTable gTable = new SqlTable(q.Table, q.Schema);
            // A negative RowLimit means no limit; a RowLimit of 5 becomes PagingInfo(5, 0).
            if (q.RowLimit >= 0)
            {
                gTable.PagingInfo = new PagingInfo((int) q.RowLimit, 0);
            }
            gTable.Columns.AddRange(columns.Select<DataColumn, SqlColumn>(c => new SqlColumn(c.Name, gTable, null, TypeExtensions.ToColumnType(c.NativeType))));
            gTable.FromTable = new SqlTable(q.Table, q.Schema);
            var tableSchema = db.GetRawTableSchema(q.Table, q.Schema);
            ISqlScripter scripter = db.GetSqlScripter();
            string str = null;
            scripter.NameingConventionEnforcmentDisabled = true;

            // Only the counts are compared, so a request naming as many columns as the raw schema
            // has takes the optimized path; this branch requires the scripter from GetSqlScripter
            // to be a HydraScriptGenerator.
            if(tableSchema.DataColumns.Count == gTable.Columns.Count)
            {
                str = ((HydraScriptGenerator)scripter).GenerateOptimizedScript(gTable);
            }
            else
            {
                str = scripter.GenerateScript(gTable);
            }

            return (IDataReader)(db as IDatabase).Query(new SqlQuery(str), columns);
        }
    }
}
