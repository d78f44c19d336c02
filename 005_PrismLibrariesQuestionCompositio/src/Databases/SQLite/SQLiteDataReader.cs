/*
 * Holds two SQLite-side types: an exception that carries only a message, and a row reader that
 * checks the database, connection, data reader, query and query row reader it is built from and
 * stores them in members of Database.DataRowReader.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.UAS.Providers;


namespace Prism.Libraries.QuestionComposition.Databases.SQLite
{
    /// <summary>
    /// Offers only the parameterless and message constructors; there is no overload that takes an
    /// inner exception.
    /// </summary>
    public class SQLiteDBException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SQLiteDBException() : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">exception message</param>
        public SQLiteDBException(string message) : base(message)
        {
        }
    }

    public class SQLiteDataRowReader : Database.DataRowReader
    {
        /// <summary>
        /// Internal, so only this assembly can create one; every argument is required, and a null
        /// throws ArgumentNullException before any field is assigned.
        /// </summary>
        internal SQLiteDataRowReader(SQLiteDatabase database, IDbConnection connection, IDataReader dataReader, Query query, IQueryRowReader queryRowReader)
        {
            if(database == null)
                throw new ArgumentNullException("database");
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (dataReader == null)
                throw new ArgumentNullException("dataReader");
            if (query == null)
                throw new ArgumentNullException("query");
            if(queryRowReader == null)
                throw new ArgumentNullException("queryRowReader");
            this.database = database;
            this.connection = connection;
            this.dataReader = dataReader;
            this.query = query;
            this.queryRowReader = queryRowReader;
        }
    }
	
}
