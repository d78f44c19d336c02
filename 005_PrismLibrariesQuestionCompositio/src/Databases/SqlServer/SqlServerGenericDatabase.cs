/*
 * Connects to SQL Server. The connection string is built lazily from the server, database, timeout
 * and either user credentials or integrated security. Commands from the base class are wrapped in
 * SqlServerGenericCommand. The QueryRunner attributes map table, table-where-column and raw SQL
 * queries to their runner types.
 */
using Prism.Runtime.Base.Exceptions;
using System;
using System.Data;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer {
	/// <summary>
	/// Database that supports executing ANSI SQL query language.
	/// </summary>
	[QueryRunner (typeof (Databases.TableQuery), typeof (TableQueryRunner<SqlServerGenericDatabase>))] 
    [QueryRunner(typeof(Databases.TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<SqlServerGenericDatabase>))] 
    [QueryRunner (typeof (Databases.SqlQuery), typeof (SqlQueryRunner))]
    public class SqlServerGenericDatabase : SqlServer8Database
    {
        public SqlServerGenericDatabase(DatabaseConnectionProperties cp)
            : this(cp.Server, cp.Database, cp.UserName, cp.Password)
        {
            // The chained constructor first sets a 30-second default, and this line then replaces
            // it with cp.TimeOut.
            this.ConnectionTimeOut = cp.TimeOut;
        }

        public SqlServerGenericDatabase(string serverName, string databaseName, string userName, string password)
            : base(serverName, databaseName, userName, password)
        {
            this.ConnectionTimeOut = 30;
        }

        /// <summary>
        /// Ensures that the connection has been configured for the SQL server.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            // The string is built once and cached. Later changes to server, database or timeout do
            // not reach it while it is non-null.
            if (this.connectionString == null)
            {
                ConnectionInfo info = new ConnectionInfo();
                info.Add("Data Source", this.ServerName);
                info.Add("Initial Catalog", this.DatabaseName);
                info.Add("TimeOut", this.ConnectionTimeOut.ToString());

                // A null or empty user name selects SSPI integrated security. Otherwise UID and
                // Password are sent.
                if (!String.IsNullOrEmpty(userName))
                {                    
                    info.Add("UID", userName);
                    info.Add("Password", password);
                }
                else
                {
                    info.Add("Integrated Security", "SSPI");
                }

                this.connectionString = info.ToString();
            }

            SqlConnection connection = new SqlConnection(this.connectionString);

            return connection;
        }
        
        /// <summary>
        /// Creates a SqlCommand object.
        /// </summary>
        /// <returns>The command object that was created.</returns>
        public override IDbCommand CreateCommand()
        {
            // The cast throws InvalidCastException if the base command is not a SqlCommand.
            return new SqlServerGenericCommand((SqlCommand)base.CreateCommand());
        }
    }
}
