/*
 * Holds what is needed to read rows of an Access 2007 query result: the owning database, its
 * connection, the data reader, the query and the row reader. The internal constructor rejects any
 * null argument with ArgumentNullException. It stores all five in fields inherited from
 * Database.DataRowReader, because this class declares none of its own.
 */
using System;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Runtime.UAS.Providers;

namespace Prism.Libraries.QuestionComposition.Databases.Access2007
{
    public class Access2007DataRowReader : Database.DataRowReader
    {
        internal Access2007DataRowReader(Access2007Database database, IDbConnection connection, IDataReader dataReader, Query query, IQueryRowReader queryRowReader)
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

            this.database = database;
            this.connection = connection;
            this.dataReader = dataReader;
            this.query = query;
            this.queryRowReader = queryRowReader;
        }
    }
}
