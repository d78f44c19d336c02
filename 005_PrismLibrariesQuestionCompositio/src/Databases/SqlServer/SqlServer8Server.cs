using System.Data.SqlClient;
using System.Data;
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Databases.SqlServer2005;
namespace Prism.Libraries.QuestionComposition.Databases.SqlServer
{


    /// <summary>Represents a SQL Server 8.0 (SQL Server 2000) database server.</summary>
    public class SqlServer8Server : DatabaseServer
    {
        /// <summary>Gets a value indicating the name of the database name column name based
        /// on which version of SQL Server the data is being read from.</summary>
        protected string databaseNameColumn;

        /// <summary>Gets a prepared connection object in the closed state.</summary>
        /// <returns>A connection to the server. This connection may be pooled.</returns>
        public override IDbConnection GetPreparedConnection()
        {
            // The connection is returned closed; opening and closing it is left to the caller.
            return new System.Data.SqlClient.SqlConnection(connectionString);
        }

        /// <summary>Gets an exception provider instance for the SQL Server.</summary>
        /// <returns>An exception provider instance.</returns>
        protected override IExceptionProvider GetExceptionProvider()
        {
            return new SqlServerExceptionProvider();
        }

        /// <summary>Gets the SQL statement used to retrieve all database instances on the SQL
        /// Server.</summary>
        /// <returns>The SQL string.</returns>
        protected virtual string AllDatabasesSQL()
        {
            // Sets the column read by GetDatabaseNames as a side effect, so it must run before
            // rows are read; sp_databases returns its names in DATABASE_NAME.
            databaseNameColumn = "DATABASE_NAME";
            return "EXEC sp_databases";
        }

        /// <summary>Initializes a new instance of the
        /// Prism::Questions::Databases::SqlServer::SqlServer8Server class using the
        /// server name, user name, and password.</summary>
        /// <param name="serverName">The name of the SQL Server.</param>
        /// <param name="userName">The SQL Server authentication user name. If null, then
        /// Windows Authentication is used.</param>
        /// <param name="password">The SQL Server authentication password. Ignored if
        /// Windows Authentication is used.</param>
        /// <exception cref="ArgumentNullException">Thrown if serverName is null.</exception>
        public SqlServer8Server(string serverName, string userName,
            string password)
        {
            // userName and password may be null, but the server name is required to build the Data
            // Source entry.
            if (serverName == null)
            {
                throw new ArgumentNullException("serverName");
            }
            this.serverName = serverName;
            this.userName = userName;
            this.password = password;
            ConnectionInfo info = new ConnectionInfo();
            info.Add("Data Source", this.serverName);
            // Async is switched on for every connection built from this string, whatever the
            // authentication mode.
            info.Add("Async", "true");
            // A null user name selects Windows authentication; the password is then never added to
            // the connection string.
            if (this.userName != null)
            {
                // SQL Server authentication
                info.Add("UID", this.userName);
                info.Add("Password", this.password);
            }
            else
            {
                // Windows authentication
                info.Add("Integrated Security", "SSPI");
            }
            this.connectionString = info.ToString();
        }

        /// <summary>Gets a database instance for an SQL Server database given the database
        /// name.</summary>
        /// <param name="databaseName">The database name of the SQL Server
        /// database.</param>
        /// <returns>A SqlServer8Database instance.</returns>
        /// <exception cref="ArgumentNullException">Thrown if databaseName is null.</exception>
        public override IDatabase GetDatabase(string databaseName)
        {
            if (databaseName == null)
            {
                throw new ArgumentNullException("databaseName");
            }
            return new SqlServer8Database(serverName, databaseName, userName, password);
        }

        /// <summary>Gets the names of all databases defined on the database server to
        /// which the user has access.</summary>
        /// <returns>A list of strings representing the databases available.</returns>
        public override List<string> GetDatabaseNames()
        {
            // AllDatabasesSQL must be called first because it sets databaseNameColumn, which the
            // row loop depends on.
            string sql = AllDatabasesSQL();
            DataSet ds = new DataSet();
            System.Data.SqlClient.SqlConnection connection =
                (System.Data.SqlClient.SqlConnection)GetOpenConnection();
            SqlDataAdapter adapter = new SqlDataAdapter(sql, connection);
            try
            {
                adapter.Fill(ds);
            }
            catch (Exception ex)
            {
                // Only a failure whose message mentions sp_databases triggers the fallback; any
                // other exception is swallowed here and leaves the DataSet empty.
                if (ex.Message.Contains("sp_databases"))
                {
                    // Fall back to the system catalog when sp_databases is unavailable
                    adapter.Dispose();
                    // The column name changes together with the query, because the system catalog
                    // exposes database names under NAME rather than DATABASE_NAME.
                    databaseNameColumn = "NAME";
                    adapter = new SqlDataAdapter("SELECT * FROM SYS.DATABASES", connection);
                    adapter.Fill(ds);
                }
            }
            finally
            {
                // The connection is closed whether the fill succeeded, fell back or failed.
                CloseConnection(connection);
            }
            // Assumes at least one table was filled; if both queries failed without a matching
            // message, Tables[0] throws here.
            DataTable table = ds.Tables[0];
            List<string> names = new List<string>(table.Rows.Count);
            for (int n = 0; n < table.Rows.Count; n++)
            {
                object temp = table.Rows[n][databaseNameColumn];
                // Non-string and null cells are skipped, so the list may be shorter than the row
                // count.
                if (temp != null && temp != DBNull.Value && temp is string)
                {
                    names.Add(temp.ToString());
                }
            }
            // An empty result falls back to the version 9 server class; its errors are ignored and
            // its list replaces this one only when it is non-empty.
            if (names.Count == 0)
            {
                try
                {
                    SqlServer9Server server9 = new SqlServer9Server(serverName, userName,
                        password);
                    List<string> serverNames = server9.GetDatabaseNames();
                    if (serverNames.Count > 0)
                    {
                        names = serverNames;
                    }
                }
                catch
                {
                }
            }
            return names;
        }
    }
}
