using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AnalysisServices.AdomdClient;

using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.AnalysisServices
{
    /// <summary>
    /// Derived implementation of <see cref="AnalysisServices8Database"/>
    /// which uses the Microsoft.AnalysisServices.AdomdClient 
    /// to connect to SQL Server 2005 - 9.0 Analysis Services.
    /// </summary>
    public class AnalysisServices9Database : AnalysisServices8Database
    {
        #region Constants

        /// <summary>
        /// Provider key that ConnectionProperties stores, so a saved connection can be matched back
        /// to this database type.
        /// </summary>
        public const string QUERY_PROVIDER_NAME = "MSOlap9";

        /// <summary>
        /// Display name returned by ProviderName.
        /// </summary>
        public const string PROVIDER = "Microsoft Analysis Services 2005";

        #endregion

        #region Database implementation

        /// <summary>
        /// Determines whether the OLAP 9.0 provider is installed.
        /// </summary>
        /// <returns>True if the OLAP 9.0 provider is installed.</returns>
        private bool IsOlap9Installed()
        {
            // Find program files common folder
            string cFolder = Environment.GetFolderPath(
                Environment.SpecialFolder.CommonProgramFiles);

            // Build OLAP 9.0 provider file path based on folder
            string olap9Path = Path.Combine(cFolder, @"System\Ole DB\msolap90.dll");

            // Determines whether file is located on disk
            return File.Exists(olap9Path);
        }

        #endregion

        #region Connection Properties

        /// <summary>
        /// Builds an MSOLAP.3 connection string bound to one catalog. ConnectTo=9.0 asks for the
        /// 2005 protocol, and TimeOut=25 bounds the connect attempt. Credentials are appended only
        /// when a user name was given.
        /// </summary>
        protected override string CreateConnectionString()
        {
            string strPROVIDER = "PROVIDER";
            string strMSOLAP3 = "MSOLAP.3";
            string strINITIAL_CATALOG = "INITIAL CATALOG";
            string strDatabaseName = databaseName;
            string strDATA_SOURCE = "DATA SOURCE";
            string strServerName = serverName;
            // Server and database names are concatenated as they are, so a value containing ';' or
            // '=' would change the meaning of the connection string.
            string connectionString = strPROVIDER + "=" + strMSOLAP3 + ";"
                + strINITIAL_CATALOG + "=" + strDatabaseName + ";"
                + strDATA_SOURCE + "=" + strServerName
                + ";ConnectTo=9.0"
                + ";TimeOut=25;";

            // When userName is null the connection uses the current Windows identity. The password
            // is appended only alongside a user name.
            if (userName != null)
                connectionString = connectionString + ";User Id=" + userName + ";Password=" + password;
            return connectionString;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Takes only server, database and credentials from cp. Its port and culture are not passed
        /// on.
        /// </summary>
        public AnalysisServices9Database(DatabaseConnectionProperties cp) : this(cp.Server, cp.Database, cp.UserName, cp.Password)
        {
        }
        
        /// <summary>
        /// Credentials are stored as given, null included. CreateConnectionString treats a null
        /// userName as integrated security.
        /// </summary>
        public AnalysisServices9Database(string serverName, string databaseName, string userName, string password)
            : base(serverName, databaseName)
        {
            this.userName = userName;
            this.password = password;
        }

        #endregion

        #region Prerequisites

        /// <summary>
        /// Returns a list of missing prerequisites.
        /// </summary>
        /// <returns>A list of missing prerequisites.</returns>
        public override List<string> GetMissingPrerequisites()
        {
            // An empty list means every checked component is present. Each missing item adds one
            // fixed name.
            var missingPrerequisites = new List<string>();

            // Ensure that AdoMD.Net is installed
            if (!IsAdoMdNetInstalled())
            {
                // Set missing AdoMD.Net prerequisite
                missingPrerequisites.Add("Adomd.Net");
            }

            // Checks for the provider DLL in the common program files folder. The file's version
            // is not examined.
            if (!IsOlap9Installed())
            {
                // Set missing OLAP9.0 prerequisite
                missingPrerequisites.Add("Olap9");
            }

            // Ensure that MSXML 6.0 is installed
            if (!IsMsXml6Installed())
            {
                // Set missing MSXML 6.0 prerequisite
                missingPrerequisites.Add("MSXML 6.0");
            }

            return missingPrerequisites;
        }

        /// <summary>
        /// Always true for this provider.
        /// </summary>
        public override bool SupportsGracefulCancellation
        {
            get { return true; }
        }

        public override string ProviderName
        {
            get { return PROVIDER; }
        }

        public override ConnectionProperties ConnectionProperties
        {
            // Builds a new object on every call, tagged with QUERY_PROVIDER_NAME so it can be
            // recreated from stored properties.
            get { return new DatabaseConnectionProperties(AnalysisServices9Database.QUERY_PROVIDER_NAME, this.ServerName, this.Port, this.DatabaseName, this.UserName, this.Password, this.Culture); }
        }

        #endregion
    }
}
