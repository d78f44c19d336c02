/*
 * Server-level entry point for QuickBooks. It stores the credentials and version text and passes
 * them to each QuickBooksDatabase it creates. GetDatabaseNames does not query the server and
 * returns one fixed name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks
{
	public class QuickBooksServer : DatabaseServer
	{
		protected string databaseNameColumn;

		public string VersionXml { get; set; }

		public override IDbConnection GetPreparedConnection()
		{
			return new SqlConnection(connectionString);
		}

		protected override IExceptionProvider GetExceptionProvider()
		{
			return new QuickBooksExceptionProvider();
		}
		protected virtual string AllDatabasesSQL()
		{
			// Sets the result column name as a side effect, so databaseNameColumn is filled only
			// after this method has been called.
			databaseNameColumn = "DATABASE_NAME";
			return "EXEC sp_databases";
		}
		public QuickBooksServer(string serverName, string userName, string password, string version)
		{
			// Only the server name is required; the user name, password and version may be null.
			if (serverName == null)
			{
				throw new ArgumentNullException("serverName");
			}
			this.serverName = serverName;
			this.userName = userName;
			this.password = password;
			VersionXml = version;
		}

		public override IDatabase GetDatabase(string databaseName)
		{
			if (databaseName == null)
			{
				throw new ArgumentNullException("databaseName");
			}
			// Returns a QuickBooksDatabase, not a QuickBooksGenericDatabase, built with the
			// credentials and version captured by the constructor.
			return new QuickBooksDatabase(serverName, databaseName, userName, password, VersionXml);
		}
    public override List<string> GetDatabaseNames()
    {
      return new List<string>() { "QuickBooks" };
    }
  }
}
