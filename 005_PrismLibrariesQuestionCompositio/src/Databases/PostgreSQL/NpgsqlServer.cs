/*
 * Represents a database server addressed as host:port and lists the databases on it.
 * GetDatabaseNames opens a connection to the maintenance database via GetOpenConnection, runs the
 * catalog query from AllDatabasesSQL and reads names from the column that call stored in
 * databaseNameColumn, so the query must be built before rows are read. If no names come back, it
 * tries listing them through a SqlServer9Server with the same credentials. GetDatabase creates
 * NpgsqlDatabase objects that carry this server's SSL flag and provider name.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using System.Collections.Generic;
using Npgsql;
using System.Data;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL
{
    public class NpgsqlServer : DatabaseServer
    {
        /// <summary>
        /// Set as a side effect of AllDatabasesSQL or the retry path and read while rows are
        /// scanned; null until one of those runs.
        /// </summary>
        protected string databaseNameColumn;
        private string providerName { get; set; }
        /// <summary>
        /// Database used for server-level connections; the constructor replaces this default with
        /// its argument.
        /// </summary>
        private string maintaindb = "postgres";
        private bool SSlRequired;
        /// <summary>
        /// Uses the inherited connectionString unchanged and does not open the connection;
        /// GetOpenConnection builds its own string instead.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            
            return new NpgsqlConnection(connectionString);
        }

        /// <summary>
        /// Only serverName is checked for null; the other arguments are stored as given.
        /// </summary>
        public NpgsqlServer(string serverName, string userName, string password, string providerName, string maintaindb = "postgres", bool SSlRequired=false)
        {
            if (serverName == null)
            {
                throw new ArgumentNullException("serverName");
            }

            this.serverName = serverName;
            this.userName = userName;
            this.password = password;          
            this.maintaindb = maintaindb;
            this.SSlRequired = SSlRequired;
            this.providerName = providerName;

        }
        /// <summary>
        /// Returns a new provider rather than the shared Instance; providers hold no state, so
        /// either behaves the same.
        /// </summary>
        protected override IExceptionProvider GetExceptionProvider()
        {
            return new  NpgsqlExceptionProvider();
        }


        /// <summary>
        /// Virtual so a derived server can change the query; an override must also set
        /// databaseNameColumn to the column its query returns.
        /// </summary>
        protected virtual string AllDatabasesSQL()
        {
            databaseNameColumn = "datname";
            return "SELECT datname FROM pg_database WHERE datistemplate = false";
        }

        public override IDatabase GetDatabase(string databaseName)
        {
            if (databaseName == null)
            {
                throw new ArgumentNullException("databaseName");
            }

            return new NpgsqlDatabase(serverName, databaseName, userName, password,SSlRequired,providerName);
        }

        public override List<string> GetDatabaseNames()
        {
            string SQL = AllDatabasesSQL();
            var results = new System.Data.DataSet();
            // GetOpenConnection throws before the try block when the server name has no port, so
            // in that case there is no connection to close.
            var cs = (NpgsqlConnection)GetOpenConnection();
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(SQL, cs);
            try
            {
                da.Fill(results);
            }

            catch (Exception e)
            {
                // The retry with the catalog query runs only when the message mentions
                // sp_databases; any other failure is swallowed and results stays without a table.
                if (e.Message.Contains("sp_databases"))
                {
                    da.Dispose();
                    databaseNameColumn = "datname";
                    da = new NpgsqlDataAdapter("SELECT datname FROM pg_database WHERE datistemplate = false", cs);
                    da.Fill(results);
                }
            }
            finally { CloseConnection(cs); }

            System.Data.DataTable results2 = results.Tables[0];
            var names = new List<string>();

            for (int i = 0; i < results2.Rows.Count; i++)
            {
                object name = results2.Rows[i][databaseNameColumn];

                // Only non-null string values are kept; DBNull and values of other types are
                // skipped.
                if (name != null && name != DBNull.Value && name is string)
                {
                    names.Add(name.ToString());
                }
            }

            // An empty list triggers a second attempt through SqlServer9Server; any exception
            // there is ignored and the empty list is returned.
            if (names.Count == 0)
            {
                try
                {
                    var s = new SqlServer2005.SqlServer9Server(serverName, userName, password);
                    var sqlann = s.GetDatabaseNames();
                    if (sqlann.Count > 0)
                    {
                        names = sqlann;
                    }
                }
                catch { }
            }

            return names;
        }

        /// <summary>
        /// Opens and returns a connection to the maintenance database; the caller must close it, as
        /// GetDatabaseNames does with CloseConnection.
        /// </summary>
        public IDbConnection GetOpenConnection()
        {
            var cs=new NpgsqlConnectionStringBuilder();
            // ServerName must be host:port, for example db1:5432 gives host db1 and port 5432;
            // without a colon an exception is thrown, and a non-numeric port leaves the builder's
            // default.
            string[] ipport = ServerName.Split(':');
            cs.Username = UserName;
            cs.SslMode = SslMode.Require;
            cs.SslMode = SslMode.Require;
            cs.Database = maintaindb;
            if (ipport.Length > 1)
            {
                string p = ipport[1];
                int port=0;
                if (int.TryParse(p, out port))
                {
                    cs.Port = port;
                }

            }
            else
            {
                throw new Exception("server adress not valid :  IP:Port");
            }

            cs.Host = (ipport[0]);

            string connStr = string.Empty;
            // SSL settings are added to the string only when the constructor was told SSL is
            // required.
            if (SSlRequired)
            {
                connStr = string.Format("Server={0};Database={1};UID={2};PWD={3};Port={4};SSL=true;Sslmode=Require", cs.Host, cs.Database, cs.Username, password, cs.Port);
            }
            else
            {
                connStr = string.Format("Server={0};Database={1};UID={2};PWD={3};Port={4}", cs.Host, cs.Database, cs.Username, password, cs.Port);
            }
            var cs2 = new NpgsqlConnection(connStr);            
            cs2.Open();
            return cs2;
        }

    }
}
