/*
 * Builds a row reader for one query over an open SqlConnection and SqlDataReader, checking each
 * dependency before keeping it.
 */
using System;
using System.Data.SqlClient;
using Prism.Runtime.UAS.Providers;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce
{
    public class SalesForceDataReader : Database.DataRowReader
    {
        internal SalesForceDataReader(SalesForceDatabase database, SqlConnection connection, SqlDataReader dataReader, Data.Query query, IQueryRowReader queryRowReader)
        {
            // The arguments are checked in order, so when several are null, ArgumentNullException
            // names the first one.
            if (database == null)
                throw new ArgumentNullException("database");
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (dataReader == null)
                throw new ArgumentNullException("dataReader");
            if (query == null)
                throw new ArgumentNullException("query");
            if (queryRowReader == null)
                throw new ArgumentNullException("queryRowReader");

            // These fields are not declared in this class, so they come from the base
            // DataRowReader.
            this.database = database;
            this.connection = connection;
            this.dataReader = dataReader;
            this.query = query;
            this.queryRowReader = queryRowReader;
        }
    }
}
