/*
 * Packages the ODBC database, open connection, data reader and query behind a query row reader, so
 * rows can be read through the DataRowReader base. Construction only validates and stores the five
 * parts.
 */
using System;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.UAS.Providers;

namespace Prism.Libraries.QuestionComposition.Databases.Odbc
{
    public class OdbcDataRowReader : Database.DataRowReader
    {
        /// <summary>
        /// Only code in this assembly can create the reader. Every argument is required, and a null
        /// one throws ArgumentNullException naming it before any field is assigned, so a
        /// half-initialised reader is never produced.
        /// </summary>
        internal OdbcDataRowReader(OdbcDatabase database, IDbConnection connection, IDataReader dataReader, Query query, IQueryRowReader queryRowReader)
        {
            if (database == null) {
                throw new ArgumentNullException("database");
            }

            if (connection == null) {
                throw new ArgumentNullException("connection");
            }

            if (dataReader == null) {
                throw new ArgumentNullException("dataReader");
            }

            if (query == null) {
                throw new ArgumentNullException("query");
            }

            if (queryRowReader == null) {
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
