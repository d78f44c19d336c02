using System;
using System.Collections.Generic;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using System.Data;
using Abacus;
using AbacusADO;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Databases.Abacus
{
    /// <summary>
    /// Server class to an Abacus Server.
    /// </summary>
    public class AbacusServer : DatabaseServer
    {
        protected string databaseNameColumn;
        protected string databaseName;
        protected BindingType connectionType;

        /// <summary>
        /// Gets the and prepare connection.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            return new AbacusConnection(connectionType, serverName, port, userName, password, new ECube(databaseName));
        }

        /// <summary>
        /// Gets the exception provider.
        /// </summary>
        protected override IExceptionProvider GetExceptionProvider()
        {
            return new AbacusExceptionProvider();
        }

        /// <summary>
        /// Besides returning the query, this sets databaseNameColumn, so a caller must call it
        /// before reading that column name.
        /// </summary>
        protected virtual string AllDatabasesSQL()
        {
            databaseNameColumn = "DATABASE_NAME";
            return "EXEC sp_databases";
        }

        /// <summary>
        /// Initializes a new instance of the AbacusServer class.
        /// </summary>
        /// <param name="serverName">
        /// Name of the server.
        /// </param>
        /// <param name="userName">
        /// Name of the user.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <param name="databaseName">
        /// Name of the database.
        /// </param>
        public AbacusServer(string serverName, string userName, string password, string databaseName)
        {
            if (serverName == null)
                throw new ArgumentNullException("serverName");

            // The port is read from the full server text before any ":port" suffix is removed
            // below.
            int port = WcfBindings.TryGetPort(serverName);
            connectionType = BindingType.NetTcpBinding;

            // A local host name switches to the in-process simulation binding with port -1,
            // replacing the TCP binding chosen above.
            if(WcfBindings.IsLocalHost(serverName))

            {
                serverName = "127.0.0.1";
                connectionType = BindingType.LocalSimulationBinding;
                port = -1;
            }

            // The colon position is taken after any local-host replacement.
            int portIndex = serverName.IndexOf(":");
            if (portIndex >= 0)
                serverName = serverName.Substring(0, portIndex);

            this.userName = userName;
            this.password = password;
            this.port = port;
            this.serverName = serverName;
            this.databaseName = databaseName;

            // This connection string is kept separately from the cube connection built in
            // GetPreparedConnection, which uses the binding, port and cube name instead.
            ConnectionInfo connection = new ConnectionInfo();
            connection.Add("Driver", "{MonetDB ODBC Driver}");
            connection.Add("Server", this.serverName);
            // Credentials are written only when a user name is given; a null password is then
            // still added alongside it.
            if (this.userName != null)
            {
                connection.Add("UID", this.userName);
                connection.Add("PWD", this.password);
            }
            connectionString = connection.ToString();
        }

        /// <summary>
        /// Tests the connection .
        /// </summary>
        /// <returns>
        /// true if it succeeds, false if it fails.
        /// </returns>
        public bool TestConnection()
        {
            // The connection is opened and then closed only to prove it can be reached; a failure
            // goes to the exception provider and yields false.
            AbacusConnection conn = (AbacusConnection)GetPreparedConnection();
            try
            {
                conn.Open();
                conn.Close();
                return true;
            }
            catch (Exception ex)
            {
                IExceptionProvider ep = GetExceptionProvider();
                ep.Connectivity(ex);
            }
            return false;
        }

        /// <summary>
        /// Gets a database.
        /// </summary>
        /// <param name="databaseName">
        /// Name of the database.
        /// </param>
        /// <returns>
        /// The database.
        /// </returns>
        public override IDatabase GetDatabase(string databaseName)
        {
            if (databaseName == null)
                throw new ArgumentNullException("databaseName");

            return new AbacusDatabase(serverName, port, databaseName, userName, password);
        }

        /// <summary>
        /// Returns the distinct Cloud's Names.
        /// </summary>
        public override List<string> GetDatabaseNames()
        {
            List<string> cloudsNames = new List<string>();
            List<CloudMetaData> cloudsMetaData = GetCloudsMetaData();
            // The first cube with a given name keeps the bare name; each later one gets its
            // CloudID appended, e.g. a second "Sales" with ID 7 becomes "Sales(7)".
            for (int i = 0; i < cloudsMetaData.Count; i++)
            {
                // Only bare names are compared, so a suffixed entry is not itself checked for
                // uniqueness.
                if (!cloudsNames.Contains(cloudsMetaData[i].CloudName))
                {
                    cloudsNames.Add(cloudsMetaData[i].CloudName);
                }
                else
                {
                    cloudsNames.Add(cloudsMetaData[i].CloudName + "(" + cloudsMetaData[i].CloudID + ")");
                }

            }         
            return cloudsNames;
        }

        /// <summary>
        /// Gets the clouds meta data.
        /// </summary>
        /// <returns>
        /// The clouds meta data.
        /// </returns>
        public List<CloudMetaData> GetCloudsMetaData()
        {
            // A new CloudManager is built on each call, using the same binding and port as the
            // prepared connection.
            CloudManager cloudManager = new CloudManager(connectionType, serverName, port, userName, password);
            return new List<CloudMetaData>(cloudManager.cloudManager.GetAllClouds());
        }
    }
}
