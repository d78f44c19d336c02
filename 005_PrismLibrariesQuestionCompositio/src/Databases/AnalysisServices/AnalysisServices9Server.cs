using System.Data;
using System;
using System.Collections.Generic;
using Microsoft.AnalysisServices.AdomdClient;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.AnalysisServices
{
    /// <summary>
    /// Implementation of <see cref="DatabaseServer"/>
    /// which uses the Microsoft.AnalysisServices.AdomdClient 
    /// to connect to SQL Server 2005 - 9.0 Analysis Services.
    /// </summary>
    public class AnalysisServices9Server : DatabaseServer
    {
        #region Implementation

        /// <summary>
        /// Returns an unopened connection. The caller opens and closes it.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            return new AdomdConnection(connectionString);
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            return new AnalysisServicesExceptionProvider();
        }

        #endregion

        #region Constructors

        /// <summary>
        /// serverName is required. Credentials are kept only as a pair: if either is null, both are
        /// cleared and integrated security is used.
        /// </summary>
        public AnalysisServices9Server(string serverName, string userName, string password)
        {
            if (serverName == null) throw new ArgumentNullException("serverName");

            this.serverName = serverName;
            // Keeping both fields null together guarantees a password is never sent without a user
            // name.
            if (userName == null || password == null)
            {
                this.userName = this.password = null;
            }
            else
            {
                this.userName = userName;
                this.password = password;
            }

            string strPROVIDER = "PROVIDER";
            string strMSOLAP3 = "MSOLAP.3";
            string strDATA_SOURCE = "DATA SOURCE";
            string strServerName = this.serverName;
            // No INITIAL CATALOG is given, so the connection lands on the server, which is what
            // GetDatabaseNames needs.
            connectionString = strPROVIDER + "=" + strMSOLAP3 + ";"
                + strDATA_SOURCE + "=" + strServerName
                + ";ConnectTo=9.0"
				+ ";TimeOut=25";

            // Same credential rule as AnalysisServices9Database. Only a user name that survived
            // the pair check is appended.
            if (this.userName != null)
                connectionString = connectionString + ";User Id=" + this.userName + ";Password=" + this.password;
        }

        #endregion

        #region IDatabaseFactory members

        /// <inheritdoc />
        public override IDatabase GetDatabase(string databaseName)
        {
            // The database inherits this server's credentials, which may be null for integrated
            // security.
            if (databaseName == null) throw new ArgumentNullException("databaseName");

            return new AnalysisServices9Database(serverName, databaseName, userName, password);
        }

        /// <inheritdoc />
        public override List<string> GetDatabaseNames()
        {
            // The connection is opened here and must reach CloseConnection below, even if the
            // schema query throws.
            AdomdConnection connection = (AdomdConnection)GetOpenConnection();

            //hack: somehow, it is not possible to connect without this property ?!!!
            int cubeCount = connection.Cubes.Count;

            DataTable databaseTable;

            try
            {
                //Schema caption is a little bit misleading, but this is the way, ADOMD.Net works
                //With both, SQL 2005 and 2000 hosts, this call returns a list of OLAP databases, regardless of the fact, that the very first
                //parameter is named CATALOG_NAME . This parameter is therefore often also reffered as "Database Name"
                databaseTable = connection.GetSchemaDataSet(AdomdSchemaGuid.Catalogs, null).Tables[0];
            }
            finally
            {
                // The table has already been read into memory, so rows are walked after the
                // connection is closed.
                base.CloseConnection(connection);
            }

            List<string> databaseNames = new List<string>();
            // Rows keep the order the server returns them in. No sorting or de-duplication is
            // done.
            for (int i = 0; i < databaseTable.Rows.Count; i++)
            {
                object odb = databaseTable.Rows[i]["CATALOG_NAME"];

                // Null, DBNull or non-string names are skipped rather than failing the whole list.
                if (odb == null || odb == DBNull.Value || !(odb is string)) continue; //this should never be true, just for sure (constrained by schema)

                databaseNames.Add((string)odb);
            }
            
            return databaseNames;
        }

        #endregion
    }
}
