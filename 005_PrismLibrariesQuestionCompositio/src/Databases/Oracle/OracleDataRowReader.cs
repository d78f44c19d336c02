/*
 * Builds an Oracle row reader by handing a database, a connection, a data reader, the query and a
 * query row reader to fields it inherits from Database.DataRowReader.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Oracle
{
	#region Using Directives

	using System;
	using System.Data;
	using Prism.Libraries.QuestionComposition.Data;

	#endregion
    
	public class OracleDataRowReader : Database.DataRowReader
	{
		/// <summary>
		/// Internal, so only code in this assembly can create one. Every argument is checked for
		/// null before any field is set, so a failed construction leaves no field half assigned.
		/// </summary>
		internal OracleDataRowReader(OracleDatabase database, IDbConnection connection, IDataReader dataReader, Query query, Prism.Runtime.UAS.Providers.IQueryRowReader queryRowReader)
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
