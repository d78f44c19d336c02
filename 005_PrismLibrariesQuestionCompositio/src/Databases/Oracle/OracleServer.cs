/*
 * Describes an Oracle server from its name, credentials and optional direct-mode settings, and
 * builds the connection string once in the constructor. It supplies the DatabaseServer base with
 * Devart OracleConnection objects, OracleDatabase instances and exception providers.
 * GetDatabaseNames gets an open connection from the base and reads schema names for tables, views
 * and synonyms from the provider's metadata. It closes that connection in a finally block. The
 * fields it sets are inherited, and the constructor must set all of them before building the
 * connection string.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Oracle
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Data;
    using Prism.Libraries.QuestionComposition.Databases.Exceptions;
    using Devart.Data.Oracle;
    #endregion

    public class OracleServer : DatabaseServer
    {
        #region Members

        protected string databaseNameColumn;

        #endregion Members

        /// <summary>
        /// Only serverName is required. A null userName or password becomes an empty string in the
        /// connection string, and a port of -1 means 1521 in direct mode.
        /// </summary>
        public OracleServer(string serverName, string userName, string password, bool isUsingDirectConnection, string serviceId, int port)
        {
            if (serverName == null)
            {
                throw new System.ArgumentNullException("serverName");
            }
            
            this.serverName = serverName;

            this.userName = userName;
            this.password = password;
            this.isUsingDirectConnection = isUsingDirectConnection;
            this.serviceId = serviceId;
            this.port = port;
            // Runs last because GenerateConnectionString reads every field set above. As a virtual
            // call from a constructor, an override runs before any derived constructor body.
            this.connectionString = GenerateConnectionString();
        }

        protected virtual string GenerateConnectionString()
        {
            OracleConnectionStringBuilder cString = new OracleConnectionStringBuilder();
            cString.Server = this.serverName;
            cString.UserId = this.userName != null ? this.userName : string.Empty;
            cString.Password = this.password != null ? this.password : string.Empty;

            // Sid and Port are written only in direct mode; otherwise only Server and the
            // credentials go into the string. Example: port -1 gives Port 1521, while port 1600
            // stays 1600.
            if (isUsingDirectConnection)
            {
                cString.Direct = true;
                cString.Sid = serviceId;
                cString.Port = port == -1 ? 1521 : port;
            }

            return cString.ConnectionString;
        }

        /// <summary>
        /// Each call builds a fresh OracleConnection from the stored string; it is not opened here.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            return new OracleConnection(connectionString);
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            // Returns a new provider on each call rather than the shared Instance. Both behave the
            // same because the type keeps no per-instance state.
            return new OracleExceptionProvider();
        }

        protected virtual string AllDatabasesSQL()
        {
            databaseNameColumn = "DATABASE_NAME";
            return "EXEC sp_databases";
        }

        /// <summary>
        /// Passes this server's credentials and direct-mode settings through, so the database
        /// connects with the same options.
        /// </summary>
        public override IDatabase GetDatabase(string databaseName)
        {
            if(databaseName == null)
            {
                throw new System.ArgumentNullException("databaseName");
            }
            return new OracleDatabase(serverName, databaseName, userName, password, IsUsingDirectConnection, ServiceId, Port);
        }

        public override List<string> GetDatabaseNames()
        {
            OracleConnection connection = null;

            try
            {
                // The cast throws InvalidCastException if GetOpenConnection yields anything other
                // than an OracleConnection.
                connection = (OracleConnection)GetOpenConnection();
                List<string> databaseNames = new List<string>();
                // collects the schema names of the tables, views and synonyms
                DataTable dataTable = connection.GetSchema("Tables");
                AddSchemas(dataTable, databaseNames);

                dataTable = connection.GetSchema("Views");
                AddSchemas(dataTable, databaseNames);

                dataTable = connection.GetSchema("Synonyms");
                AddSchemas(dataTable, databaseNames);

                return databaseNames;
            }
            finally
            {
                // connection stays null if GetOpenConnection throws, so only a connection that was
                // actually obtained is closed.
                if (connection != null)
                {
                    CloseConnection(connection);
                }
            }
        }

        /// <summary>
        /// Appends each string value of the Schema column that is not yet listed, keeping
        /// first-seen order and skipping DBNull and non-string values. Example: rows HR, HR, SCOTT
        /// add HR and then SCOTT.
        /// </summary>
        private static void AddSchemas(DataTable table, List<string> databaseNames)
        {
            for (int i = 0; i < table.Rows.Count; i++)
            {
                object dbName = table.Rows[i]["Schema"];
                
                if (dbName != null && dbName != DBNull.Value
                    && dbName is string && !databaseNames.Contains(dbName.ToString()))
                {
                    databaseNames.Add(dbName.ToString());
                }
            }
        }
    }
}
