/*
 * Represents a MySQL server that the library can connect to, list databases on and open databases
 * from. The constructor turns the server name and credentials into a connection string.
 * GetPreparedConnection uses that string to build a Devart connection, splitting a host:port form
 * into the Port property. GetDatabaseNames runs the listing SQL and reads one column per row,
 * whose name AllDatabasesSQL sets as a side effect.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.UalClient;
using Devart.Data.MySql;

namespace Prism.Libraries.QuestionComposition.Databases.MySQL
{
    public class MySQLServer : DatabaseServer
    {
        /// <summary>
        /// Name of the result column that holds database names; AllDatabasesSQL assigns it, so it
        /// is only meaningful after that call.
        /// </summary>
        protected string databaseNameColumn;

        public override IDbConnection GetPreparedConnection()
        {
            MySqlConnection connection = new MySqlConnection(connectionString);
            string connectionHost = connection.Host;
            if (!string.IsNullOrWhiteSpace(connectionHost))
            {
                int port = -1;
                // When the host text has a numeric suffix after its first colon, e.g. db1:3307,
                // then 3307 becomes Port and every ':3307' is removed from the connection string;
                // a non-numeric suffix such as db1:abc leaves the connection untouched.
                if (connectionHost.Contains(":") && int.TryParse(connectionHost.Substring(connectionHost.IndexOf(":") + 1), out port) && port > -1)
                {
                    connection.Port = port;
                    connection.ConnectionString = connection.ConnectionString.Replace(":" + connection.Port.ToString(), "");
                }
            }
            return connection;
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            return new MySQLExceptionProvider();
        }

        protected virtual string AllDatabasesSQL()
        {
            databaseNameColumn = "Database";
            return "SHOW DATABASES";
        }

        public MySQLServer(string serverName, string userName, string password)
        {
            if (serverName == null)
            {
                throw new ArgumentNullException("serverName");
            }

            this.serverName = serverName;
            this.userName = userName;
            this.password = password;

            ConnectionInfo connectionInfo = new ConnectionInfo();
            connectionInfo.Add("Data Source", this.serverName);

            // A null user name switches to integrated security instead of storing credentials.
            if (this.userName != null)
            {
                connectionInfo.Add("User Id", this.userName);
                connectionInfo.Add("Password", this.password);
            }
            else
            {
                connectionInfo.Add("Integrated Security", "SSPI");
            }

            connectionString = connectionInfo.ToString();
        }

        public override IDatabase GetDatabase(string databaseName)
        {
            if (databaseName == null)
            {
                throw new ArgumentNullException("databaseName");
            }

            return new MySQLDatabase(serverName, databaseName, userName, password);

        }

        public override List<string> GetDatabaseNames()
        {
            // Must run before the rows are read, because it sets databaseNameColumn, which is used
            // below; an override has to set that field too.
            string sql = AllDatabasesSQL();
            DataSet dataSet = new DataSet();

            MySqlConnection connection = (MySqlConnection)GetOpenConnection();
            MySqlDataAdapter adapter = new MySqlDataAdapter(sql, connection);
            try
            {
                adapter.Fill(dataSet);
            }
            finally
            {
                // The connection is closed even when Fill throws.
                CloseConnection(connection);
            }
            DataTable table = dataSet.Tables[0];

            List<string> databaseNames = new List<string>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                object value = table.Rows[i][databaseNameColumn];
                // Only string cells are kept; NULL and non-string values are skipped.
                if (value != null && value != DBNull.Value && value is string)
                {
                    databaseNames.Add(value.ToString());
                }
            }

            return databaseNames;
        }
    }
}
