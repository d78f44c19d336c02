/*
 * Wraps an IDataReader produced by an Analysis Services query as a Database.DataRowReader. It
 * keeps the reader together with the database, connection, query and row reader that belong to the
 * same query.
 */
using System;
using System.Data;

using Prism.Runtime.UAS.Providers;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.AnalysisServices
{
    /// <summary>
    /// Implementation of <see cref="Database.DataRowReader"/> for the Analysis Services databases
    /// based on IDataReader "adapter".
    /// </summary>
    public class AnaysisServicesDataReader : Database.DataRowReader
    {
        #region Constructors

        /// <summary>
        /// Internal, so only code in this assembly creates it. Every argument is required, and a
        /// null one raises ArgumentNullException before any field is set.
        /// </summary>
        internal AnaysisServicesDataReader(AnalysisServices8Database database, IDbConnection connection, IDataReader dataReader, Query query, IQueryRowReader queryRowReader)
        {
            if (database == null)
                throw new ArgumentNullException("database");
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (dataReader == null)
                throw new ArgumentNullException("xmlReader");
            if (query == null)
                throw new ArgumentNullException("query");
            if (queryRowReader == null)
                throw new ArgumentNullException("queryRowReader");

            // These fields are not declared in this class, so they come from
            // Database.DataRowReader.
            this.database = database;
            this.connection = connection;
            this.dataReader = dataReader;
            this.query = query;
            this.queryRowReader = queryRowReader;
        }

        #endregion
    }
}
