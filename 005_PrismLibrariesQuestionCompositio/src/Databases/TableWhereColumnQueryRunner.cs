/*
 * Turns a TableWhereColumnQuery into SQL for an analytic database and runs it. Run builds a
 * SqlTable model from the query's table, schema, optional row limit and requested columns. When an
 * expected value is set, it adds a WHERE comparison, converting the value to match the condition
 * column's type. Timestamps become a date-time function column built by GetComparisonColumn. The
 * model is scripted with the database's own SQL scripter, and the text goes to IDatabase.Query as
 * a new SqlQuery.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Prism.Libraries.QuestionComposition.Databases.Translation;
    using Prism.Libraries.QuestionComposition.Data;

    public class TableWhereColumnQueryRunner<TDatabase> : DatabaseQueryRunner<TDatabase, TableWhereColumnQuery, IEnumerable<DataColumn>, IDataReader>
        where TDatabase : AnalyticDatabase
    {
        public override IDataReader Run(TDatabase db, TableWhereColumnQuery q, IEnumerable<DataColumn> columns)
        {
            SqlTable querySqlTable = new SqlTable(q.Table, q.Schema);
            // A negative RowLimit means no paging; otherwise the limit is cast to int with offset
            // 0, so for example 100 fetches the first 100 rows.
            if (q.RowLimit >= 0)
            {
                querySqlTable.PagingInfo = new PagingInfo((int) q.RowLimit, 0L);
            }
            // Each requested column becomes a SqlColumn owned by this table, typed by converting
            // its NativeType.
            querySqlTable.Columns.AddRange(columns.Select(c => new SqlColumn(c.Name, querySqlTable, null, c.NativeType.ToColumnType())));

            querySqlTable.FromTable = new SqlTable(q.Table, q.Schema);
            // With no expected value there is no WHERE clause; a condition column of any type
            // other than the four handled below also gets none, so all rows up to the limit come
            // back.
            if (q.ExpectedValue != null)
            {
                // Searched in querySqlTable.Columns, which at this point holds the columns added
                // above, so ColumnName must be one of the requested columns.
                SqlColumn conditionColumn = querySqlTable.Columns.FindByName(q.ColumnName);
                if (conditionColumn.Type == ColumnType.Integers)
                {
                    // Convert.ToInt64 parses strings and rounds fractions to even: 2.5 gives 2,
                    // and "42" gives 42.
                    long expectedValue = q.ExpectedValue == null ? 0 : Convert.ToInt64(q.ExpectedValue);
                    querySqlTable.WhereClause = new ComparisonExpression(q.Operator, conditionColumn, expectedValue);
                }
                else if (conditionColumn.Type == ColumnType.Decimals)
                {
                    decimal expectedValue = q.ExpectedValue == null ? 0 : Convert.ToDecimal(q.ExpectedValue);
                    querySqlTable.WhereClause = new ComparisonExpression(q.Operator, conditionColumn, expectedValue);
                }
                else if (conditionColumn.Type == ColumnType.Strings)
                {
                    string expectedValue = "";
                    if (q.ExpectedValue == null)
                    {
                        expectedValue = "";
                    }
                    else
                    {
                        expectedValue = Convert.ToString(q.ExpectedValue);
                    }
                    querySqlTable.WhereClause = new ComparisonExpression(q.Operator, conditionColumn, expectedValue);
                }
                else if (conditionColumn.Type == ColumnType.TimeStemp)
                {
                    DateTime conditionTimestamp = DateTime.MinValue;
                    if(q.ExpectedValue != null){
                        // A direct unboxing cast, so ExpectedValue must already be a DateTime; a
                        // string here throws InvalidCastException.
                        conditionTimestamp = (DateTime)q.ExpectedValue;
                    }
                    querySqlTable.WhereClause = new ComparisonExpression(q.Operator, conditionColumn, GetComparisonColumn(conditionTimestamp));
                }
            }

            ISqlScripter scripter = db.GetSqlScripter();
            // Set before GenerateScript so the setting applies to this script.
            scripter.NameingConventionEnforcmentDisabled = true;
            string sqlQuery = scripter.GenerateScript(querySqlTable);

            SqlQuery mySqlQuery = new SqlQuery(sqlQuery);

            // The generated text is wrapped with the one-argument SqlQuery constructor, which
            // leaves IsExecutingReader true.
            return (IDataReader)((IDatabase)db).Query(mySqlQuery, columns);
        }

        private SqlColumn GetGenericComparisonColumn(object value)
        {
            return new SqlColumn(Guid.NewGuid().ToString(), null, null)
                       {
                           IsConstant = true,
                           ConstantValue = value
                       };
        }

        /// <summary>
        /// Builds a computed column named by a new GUID, whose expression is a CreateFromLevels
        /// date-time function fed six constants, year through second. Milliseconds are dropped, so
        /// 14:05:09.750 passes 14, 5 and 9 for its time parts.
        /// </summary>
        private SqlColumn GetComparisonColumn(DateTime value)
        {
            SqlColumn result = new SqlColumn(Guid.NewGuid().ToString(), null, null);
            DateTimeFunction dateTimeFunction = new DateTimeFunction(DateTimeFunctionType.CreateFromLevels);
            SqlColumn yearCol = new SqlColumn("yearCol", null, null);
            yearCol.IsConstant = true;
            yearCol.ConstantValue = value.Year;
            SqlColumn monthCol = new SqlColumn("monthCol", null, null);
            monthCol.IsConstant = true;
            monthCol.ConstantValue = value.Month;
            SqlColumn dayCol = new SqlColumn("dayCol", null, null);
            dayCol.IsConstant = true;
            dayCol.ConstantValue = value.Day;
            SqlColumn hourCol = new SqlColumn("hourCol", null, null);
            hourCol.IsConstant = true;
            hourCol.ConstantValue = value.Hour;
            SqlColumn minuteCol = new SqlColumn("minuteCol", null, null);
            minuteCol.IsConstant = true;
            minuteCol.ConstantValue = value.Minute;
            SqlColumn secondCol = new SqlColumn("secondCol", null, null);
            secondCol.IsConstant = true;
            secondCol.ConstantValue = value.Second;

            dateTimeFunction.Parameters.Add(yearCol);
            dateTimeFunction.Parameters.Add(monthCol);
            dateTimeFunction.Parameters.Add(dayCol);
            dateTimeFunction.Parameters.Add(hourCol);
            dateTimeFunction.Parameters.Add(minuteCol);
            dateTimeFunction.Parameters.Add(secondCol);

            result.NumericExpression = dateTimeFunction;
            return result;
        }
    }
}
