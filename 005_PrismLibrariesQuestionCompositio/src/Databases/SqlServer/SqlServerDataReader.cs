/*
 * Builds a SQL Server row reader on the Database.DataRowReader base by binding a
 * SqlServer8Database, its SqlConnection, a SqlDataReader, the Query and an IQueryRowReader
 * together. The constructor is the only member here: it checks that each of the five arguments is
 * non-null, in parameter order, and only then stores them.
 */
using System;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.UAS.Providers;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer
{
    public class SqlServerDataReader : Database.DataRowReader
    {
        /// <summary>
        /// Internal, so only code in this assembly can create a reader; none of the five arguments
        /// is optional.
        /// </summary>
        internal SqlServerDataReader(SqlServer8Database database,
            SqlConnection connection,
            SqlDataReader dataReader,
            Query query,
            IQueryRowReader queryRowReader)
        {
            if (database == null)
            {
                throw new ArgumentNullException("database");
            }
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (dataReader == null)
            {
                throw new ArgumentNullException("dataReader");
            }
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            if (queryRowReader == null)
            {
                throw new ArgumentNullException("queryRowReader");
            }
            // Every null check has already passed here, so each stored reference is non-null.
            this.database = database;
            this.connection = connection;
            this.dataReader = dataReader;
            this.query = query;
            this.queryRowReader = queryRowReader;
        }
    }
}
