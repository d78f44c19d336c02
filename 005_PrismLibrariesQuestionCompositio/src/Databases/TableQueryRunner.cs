/*
 * Runs a table query by building an SQL model that selects the requested columns from the query's
 * table and scripting it with the database's own scripter. The script is then executed through
 * IDatabase.Query, and the result is returned as a data reader.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public class TableQueryRunner<TDatabase> : DatabaseQueryRunner<TDatabase, TableQuery, IEnumerable<DataColumn>, IDataReader>
        where TDatabase : AnalyticDatabase
    {
        public override IDataReader Run(TDatabase db, TableQuery q, IEnumerable<DataColumn> columns)
        {
            SqlTable table = new SqlTable(q.Table, q.Schema);
            // A RowLimit of 0 or more adds paging built from RowLimit and 0. A negative value
            // leaves the table unpaged.
            if (q.RowLimit >= 0)
                table.PagingInfo = new PagingInfo(q.RowLimit, 0L);

            table.Columns.AddRange(columns.Select(c => new SqlColumn(c.Name, table, (ILevel)null, TypeExtensions.ToColumnType(c.NativeType))));
            // The source table is a separate SqlTable with the same name and schema as the one
            // that owns the selected columns.
            table.FromTable = new SqlTable(q.Table, q.Schema);

            ISqlScripter scripter = db.GetSqlScripter();
            scripter.NameingConventionEnforcmentDisabled = true;
            string script = scripter.GenerateScript((ISqlTable)table);

            // The requested columns are passed along with the script.
            return (IDataReader)((IDatabase)db).Query(new SqlQuery(script), columns);
        }
    }
}
