/*
 * LocalDatabase backend that hands out SQLiteDatabase storage objects. It always reports itself as
 * installed and running. It names the server after the machine with a _PRISM suffix and the
 * database EMBEDDED, supplies no user name or password, and gives out fresh GUID strings as new
 * table names.
 */
using System;
using System.Data.SqlClient;
using System.ServiceProcess;
using Microsoft.Win32;
using Prism.Libraries.QuestionComposition.Databases.SQLite;
using Prism.Runtime.Base;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData.SQLiteEmbedded
{
    internal class SQLiteEmbedded : LocalDatabase
    {
        private const string SERVER = @"PRISM";
        private const string DATABASE = @"EMBEDDED";
        private const string USERNAME = @"sa";
        private const string PASSWORD = @"YOUR_PASSWORD";
        private const string SQL_SEVER_SERVICE_NAME = "MSSQL$";
        private const string SQL_SEVER_AGENT_SERVICE_NAME = "SQLAgent$";
        private const string SERVICE_LOCK_MUTEX_NAME = "1760133C-A1B2-4d12-AA2C-7C443E1C6227";
        private const int SERVICE_STATUS_TIMEOUT_SECONDS = 45;
        private const int SERVICE_START_RETRY_COUNT = 5;
        private const int SERVICE_START_RETRY_INTERVAL_IN_SECONDS = 5;
        private const string EMBEDDED_TABLE_NAME_SEPARATOR = ">";
        private const string DEFAULT_PROVIDER_NAME = "PRISM";

        private string connectionString;

        /// <summary>
        /// Method to programmatically use the Registry API to get the Sql Server installed instance path,
        /// in which the database files will reside
        /// </summary>
        /// <returns>Sql Server Installation path</returns>
        private string GetSqlServerInstanceInstallPath()
        {
            // Builds the path Software\Microsoft\Microsoft SQL Server\PRISM\Setup under
            // HKEY_LOCAL_MACHINE and returns its SQLPath value as a string, or null when the key
            // is absent.
            var key = @"Software\Microsoft\Microsoft SQL Server\" + SERVER + @"\Setup";
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(key);

            if (registryKey == null)
            {
                return null; //SQLServer is NOT installed
            }

            object regValue = registryKey.GetValue("SQLPath");

            return regValue.ToString();
        }

        /// <summary>
        /// Gets the local repository folder, in which the database files will reside.
        /// </summary>
        /// <returns>Local repository path</returns>
        private string GetLocalRepositoryInstallPath()
        {
            return Prism.Runtime.Base.AppStatics.RepositoryFolder;
        }

        public SQLiteEmbedded()
        {
        }

        public override void CreateNewDatabase()
        {
          
        }

        /// <summary>
        /// Each call creates a new SQLiteDatabase from ServerName, Database and the null
        /// credentials; on a machine named HOST the server is HOST_PRISM.
        /// </summary>
        public override StorageDatabase GetStorageDatabase()
        {
            StorageDatabase database;

            database = new SQLiteDatabase(ServerName, this.Database, UserName, Password);

            return database;
        }

        public override bool IsInstalled
        {
            get
            {
                return true;
            }
        }

        public override bool IsRunning
        {
            get
            {
                return true; 
            }
        }

        /// <summary>
        /// Guid.ToString gives 36 characters, the same width as the manifest's physical table name
        /// column.
        /// </summary>
        public override string GetNewTableName()
        {
            return Guid.NewGuid().ToString();
        }

        public override string ServerName
        {
            get
            {
                // Joined with an underscore, while SqlExpress joins machine and instance with a
                // backslash.
                return Environment.MachineName + @"_" + SERVER;
            }
        }

        public override string Database
        {
            get
            {
                return DATABASE;
            }
        }

        /// <summary>
        /// No credentials are supplied; both values flow unchanged to PrismDatabase.UserName and
        /// PrismDatabase.Password.
        /// </summary>
        public override string UserName
        {
            get
            {
                return null;
            }
        }

        public override string Password
        {
            get
            {
                return null;
            }
        }
    }
}
