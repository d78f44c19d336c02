namespace Prism.Libraries.QuestionComposition.Databases
{
    using System;
    using System.Data;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Databases.Translation;

    /// <summary>
    /// Runs a <see cref="TableWhereColumnPrereqQuery"/>: reads the minimum or maximum of the column
    /// from the table and returns it (a date cleaned up by the query's clean-up method), or null
    /// when the table has no rows.
    /// </summary>
    public class TableWhereColumnPrereqQueryRunner : DatabaseQueryRunner<AnalyticDatabase, TableWhereColumnPrereqQuery, object, object>
    {
        public override object Run(AnalyticDatabase db, TableWhereColumnPrereqQuery q, object qargs)
        {
            SqlTable table = new SqlTable(q.Table, q.Schema);
            bool isDate = q.ColumnType == SqlDbType.Date || q.ColumnType == SqlDbType.DateTime || q.ColumnType == SqlDbType.DateTime2 || q.ColumnType == SqlDbType.SmallDateTime;
            SqlColumn column = new SqlColumn(q.ColumnName, table, (ILevel)null, isDate ? ColumnType.TimeStemp : ColumnType.Decimals);
            column.Aggregation = (q.ColumnValue == KnownColumnValues.Min || q.ColumnValue == KnownColumnValues.First) ? ColumnAggregation.Min : ColumnAggregation.Max;
            table.Columns.Add(column);
            table.FromTable = new SqlTable(q.Table, q.Schema);

            ISqlScripter scripter = db.GetSqlScripter();
            scripter.NameingConventionEnforcmentDisabled = true;
            string script = scripter.GenerateScript((ISqlTable)table);

            object value = null;
            using (IDataReader reader = (IDataReader)((IDatabase)db).Query(new SqlQuery(script), null))
            {
                if (reader != null && reader.Read() && !reader.IsDBNull(0))
                    value = reader.GetValue(0);
            }
            if (value is DateTime && q.CleanUpMethod != null)
                value = q.CleanUpMethod.CleanUp((DateTime)value);
            return value;
        }
    }
}
