/*
 * Row reader for the OLE DB database. It holds the database, the open connection, the data reader,
 * the query and the query row reader that the Database.DataRowReader base class reads rows
 * through.
 */
#region

using System;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.UAS.Providers;

#endregion

namespace Prism.Libraries.QuestionComposition.Databases.Oledb
{
	public class OledbDataRowReader : Database.DataRowReader
	{
		#region Ctor

		/// <summary>
		/// Every argument is required, and each null one throws ArgumentNullException naming it.
		/// The references are stored as given, and this constructor opens and disposes nothing
		/// itself.
		/// </summary>
		internal OledbDataRowReader(OledbDatabase database, IDbConnection connection, IDataReader dataReader, Query query, IQueryRowReader queryRowReader)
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
		#endregion
	}
}
