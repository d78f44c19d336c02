/*
 * Represents an Analysis Services server reached through ADOMD.NET. The constructor builds the
 * connection string once, and the other members use it to hand out unopened connections, create
 * database objects by name and list the server's catalogs. Opening and closing connections go
 * through the base DatabaseServer helpers, and errors are mapped by
 * AnalysisServicesExceptionProvider.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.AnalysisServices.AdomdClient;

namespace Prism.Libraries.QuestionComposition.Databases.AnalysisServices
{
    public class AnalysisServices8Server : DatabaseServer
    {
        /// <summary>
        /// Returns a new connection built from the stored string; it is not opened here.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            AdomdConnection connection = new AdomdConnection(this.connectionString);
            return connection;
        }

        #region Constructor

        public AnalysisServices8Server(string serverName)
        {
            if (serverName == null) throw new ArgumentNullException("serverName");

            this.serverName = serverName;

            this.userName = null;
            this.password = null;

            // Uses the MSOLAP.3 provider with ConnectTo=8.0 and TimeOut=25. No credentials are put
            // in the string, since userName and password are left null.
            this.connectionString = 
                "PROVIDER" + "=" + "MSOLAP.3" + ";" +
                "DATA SOURCE" + "=" + this.serverName + ";" +
                "ConnectTo" + "=8.0" + ";" +
                "TimeOut" + "=25";
        }

        #endregion

        public override IDatabase GetDatabase(string databaseName)
        {
            if (databaseName == null) throw new ArgumentNullException("databaseName");
            return new AnalysisServices8Database(this.serverName, databaseName);
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            return new AnalysisServicesExceptionProvider();
        }

        public override List<string> GetDatabaseNames()
        {
            IDbConnection connection = this.GetOpenConnection();
            
            DataTable catalogsTable;
            try
            {
                AdomdConnection aConnection = connection as AdomdConnection;
                // The Catalogs schema rowset is read into a DataTable before the connection is
                // closed, and the finally block closes the connection even when the schema call
                // throws.
                catalogsTable = aConnection.GetSchemaDataSet(AdomdSchemaGuid.Catalogs, new object[0]).Tables[0];
            }
            finally
            {
                this.CloseConnection(connection);
            }
            List<string> returnValue = new List<string>();
            for (int i = 0; i < catalogsTable.Rows.Count; i++)
            {
                // Only non-null string values of CATALOG_NAME are kept, and DBNull or other types
                // are skipped, so the list can be shorter than the row count.
                object nameCell = catalogsTable.Rows[i]["CATALOG_NAME"];
                if (nameCell != null && nameCell != DBNull.Value && nameCell is string)
                {
                    returnValue.Add(nameCell.ToString());
                }
            }

            return returnValue;
        }


    }

}
