/*
 * Runs a SqlQuery's text as a command on the database. A reader query returns a DatabaseReader
 * over the result. A non-reader query executes, disposes its command and returns null.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Devart.Data.Salesforce;
    using Prism.Libraries.QuestionComposition.Databases.Exceptions;

    public class SqlQueryRunner : DatabaseQueryRunner<IDatabase, SqlQuery, IEnumerable<DataColumn>, IDataReader>
    {
        public override IDataReader Run(IDatabase db, SqlQuery q, IEnumerable<DataColumn> columns)
        {
            IDbCommand command = db.CreateCommand();
            command.CommandText = q.SqlExpression;
            command.CommandType = CommandType.Text;

            // A CommandTimeout of 0 means no timeout in ADO.NET; a SalesforceCommand keeps
            // whatever timeout it already has.
            if (!(command is SalesforceCommand))
            {
                // These is no timeout limit in Salesforce queries.
                command.CommandTimeout = 0;
            }

            DatabaseReader reader = null;

            if (q.IsExecutingReader)
            {
                // The command goes to DatabaseReader together with the open reader and is not
                // disposed here; errors from ExecuteReader are not wrapped in QueryException.
                reader = new DatabaseReader(
                    command,
                    command.ExecuteReader(),
                    db.Culture,
                    columns.Select(c => (System.Data.DataColumn)c).ToArray());
            }
            else
            {
                try
                {
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Wraps any failure with the SQL text so the failing statement is visible in
                    // the error.
                    throw new QueryException(string.Format("Error Executing SQL. \r\n\r\n{0}", q.SqlExpression), ex);
                }
                finally
                {
                    command.Dispose();
                }
            }

            return reader;
        }
    }
}
