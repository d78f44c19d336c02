/*
 * Wraps an open SqlDataReader together with its SqlConnection, the NpgsqlDatabase that produced
 * it, the query being read and a row reader, as a DataRowReader. Only construction is shown: it
 * requires all five objects and keeps them in fields.
 */
using Prism.Libraries.QuestionComposition.Data;
using System;
using System.Data.SqlClient;
using Prism.Runtime.UAS.Providers;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL
{
    using Database = Prism.Libraries.QuestionComposition.Databases.Database;

    public class NpgsqlDataReader : Database.DataRowReader
    {
        internal NpgsqlDataReader(NpgsqlDatabase database, SqlConnection connection, SqlDataReader dataReader,
            Query query, IQueryRowReader queryRowReader)
        {
            // Arguments are checked in parameter order, so the ArgumentNullException names the
            // first null one, and no field is assigned until all five have passed.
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
            this.database = database;
            this.connection = connection;
            this.dataReader = dataReader;
            this.query = query;
            this.queryRowReader = queryRowReader;
        }

    }
}
