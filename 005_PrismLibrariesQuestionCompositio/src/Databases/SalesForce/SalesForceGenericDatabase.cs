/*
 * Opens SqlClient connections using a connection string built from the server, catalog, timeout
 * and credentials. The string is built on the first request and reused by later calls. Commands
 * come back wrapped in SalesForceGenericCommand. The QueryRunner attributes pair each query type
 * with the runner that executes it.
 */
using System.Data.SqlClient;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce
{
	[QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
	[QueryRunner(typeof(TableQuery), typeof(TableQueryRunner<SalesForceGenericDatabase>))]
	[QueryRunner(typeof(TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<SalesForceGenericDatabase>))]
	public class SalesForceGenericDatabase : SalesForceDatabase
	{
		/// <summary>
		/// The chained constructor first sets the timeout to 30; only after it returns does
		/// cp.TimeOut overwrite that value.
		/// </summary>
		public SalesForceGenericDatabase(SalesForceConnectionProperties cp) : this(cp.Server, cp.Database, cp.UserName, cp.Password, cp.AccessToken)
		{
			this.ConnectionTimeOut = cp.TimeOut;
		}
        public SalesForceGenericDatabase(string serverName, string databaseName, string userName, string password, string accessToken)
			: base(serverName, databaseName, userName, password, accessToken)
		{
			this.ConnectionTimeOut = 30;
		}

		public override IDbConnection GetPreparedConnection()
		{
			// The string is built once, so later changes to ServerName, DatabaseName,
			// ConnectionTimeOut or the credentials do not reach connections created afterwards.
			if (connectionString == null)
			{
				ConnectionInfo ci = new Prism.Libraries.QuestionComposition.UalClient.ConnectionInfo();
				ci.Add("Data Source", this.ServerName);
				ci.Add("Initial Catalog", this.DatabaseName);
				ci.Add("TimeOut", this.ConnectionTimeOut.ToString());
				// With a null or empty user name, the password is left out and SSPI integrated
				// security is requested instead.
				if (!string.IsNullOrEmpty(userName))
				{
					ci.Add("UID", userName);
					ci.Add("Password", password);
				}
				else
				{
					ci.Add("Integrated Security", "SSPI");
				}
				connectionString = ((ConnectionInfo)ci).ToString();
			}

			SqlConnection connection = new SqlConnection(connectionString);
			return connection;
		}

		public override IDbCommand CreateCommand()
		{
			// This relies on the base CreateCommand returning a SqlCommand; any other type throws
			// InvalidCastException here.
			return new SalesForceGenericCommand((SqlCommand)base.CreateCommand());
		}

	}
}
