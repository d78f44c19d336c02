/*
 * A QuickBooks database handle that reaches its data through SqlClient. The QueryRunner attributes
 * pair each supported query type with the runner class that executes it. GetPreparedConnection
 * builds its connection string once and caches it. CreateCommand wraps the base command so that
 * readers come back as QuickBooksGenericDataReader.
 */
using System.Data;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks
{
	[QueryRunner(typeof(TableQuery), typeof(TableQueryRunner<QuickBooksGenericDatabase>))]
	[QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
	[QueryRunner(typeof(TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<QuickBooksGenericDatabase>))]
	public class QuickBooksGenericDatabase : QuickBooksDatabase
	{
		public QuickBooksGenericDatabase(QuickBooksConnectionProperties cp)
			: this(cp.Server, cp.Database, cp.UserName, cp.Password, cp.VersionXml)
		{
			// This runs after the chained constructor has set the default of 30, so the timeout
			// from the properties replaces it.
			ConnectionTimeOut = cp.TimeOut;
		}

		public QuickBooksGenericDatabase(string serverName, string databaseName, string userName, string password, string version)
			: base(serverName, databaseName, userName, password, version)
		{
			ConnectionTimeOut = 30;
		}

		public override IDbConnection GetPreparedConnection()
		{
			// The string is built only while connectionString is null. Changing ConnectionTimeOut
			// or the credentials after that does not reach later connections.
			if (connectionString == null)
			{
				var cr = new UalClient.ConnectionInfo();
				cr.Add("Data Source", ServerName);
				cr.Add("Initial Catalog", DatabaseName);
				cr.Add("TimeOut", ConnectionTimeOut.ToString());
				// A non-empty user name selects UID/Password login. A null or empty one switches
				// to integrated security and sends no password.
				if (!string.IsNullOrEmpty(userName))
				{
					cr.Add("UID", userName);
					cr.Add("Password", password);
				}
				else
				{
					cr.Add("Integrated Security", "SSPI");
				}

				connectionString = cr.ToString();
			}

			// Every call returns a new, unopened connection, and opening and disposing it is left
			// to the caller.
			var connection = new SqlConnection(connectionString);

			return connection;
		}

		public override IDbCommand CreateCommand()
		{
			// The cast requires the base class to produce a SqlCommand; any other command type
			// throws InvalidCastException.
			QuickBooksGenericCommand retObj = new QuickBooksGenericCommand((SqlCommand)base.CreateCommand());
			return retObj;
		}
	}
}
