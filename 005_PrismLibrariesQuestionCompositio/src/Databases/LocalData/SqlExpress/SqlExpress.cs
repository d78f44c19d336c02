/*
 * LocalDatabase backend that stores embedded table data in a local SQL Server instance named
 * PRISM. Installed and running state come from scanning Windows services for mssql$prism.
 * CreateNewDatabase checks sysdatabases for a PRISM database. When none is found, it deletes any
 * leftover data and log files and issues CREATE DATABASE with those files placed in the repository
 * folder or the instance path. GetStorageDatabase hands out MsdeDatabase objects built from the
 * fixed server, database and credential constants.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.ServiceProcess;
using Microsoft.Win32;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;
using Prism.Runtime.Base;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData.SqlExpress
{
    /// <summary>
    /// Primarily for testing purposes in dev environment.  Uses the locally installed SQL Server Express instance to store the embedded table data.
    /// </summary>
    internal sealed class SqlExpress : LocalDatabase
    {
        private const string SERVER = @"PRISM";
        private const string DATABASE = @"PRISM";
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
        /// Lowercases each installed service name and compares it with serviceName as given, so the
        /// caller must pass a lowercase name, as IsInstalled does. A null name returns false
        /// without enumerating, and the loop stops at the first match.
        /// </summary>
        private bool IsServiceInstalled(string serviceName)
        {
            if (serviceName == null)
            {
                return false;
            }

            ServiceController[] services = ServiceController.GetServices();
            bool found = false;

            for (var i = 0; i < services.Length && found == false; i++)
            {
                if (services[i].ServiceName.ToLower() == serviceName)
                {
                    found = true;
                }

                services[i].Close();
            }

            return found;
        }

        /// <summary>
        /// Does the same scan as IsServiceInstalled, except that a match not in the Running state
        /// ends the search at once. For example, a stopped mssql$prism returns false without the
        /// remaining services being examined.
        /// </summary>
        private bool IsServiceRunning(string serviceName)
        {
            if (serviceName == null)
            {
                return false;
            }

            ServiceController[] services = ServiceController.GetServices();
            bool running = false;

            for (var i = 0; i < services.Length && running == false; i++)
            {
                if (services[i].ServiceName.ToLower() == serviceName)
                {
                    if (services[i].Status == ServiceControllerStatus.Running)
                    {
                        running = true;
                    }
                    else
                    {
                        services[i].Close();
                        break;
                    }
                }

                services[i].Close();
            }

            return running;
        }

        /// <summary>
        /// Method to programmatically use the Registry API to get the Sql Server installed instance path,
        /// in which the database files will reside
        /// </summary>
        /// <returns>Sql Server Installation path</returns>
        private string GetSqlServerInstanceInstallPath()
        {
            // The instance part of the key comes from DATABASE, which here has the same value,
            // PRISM, as SERVER.
            var key = @"Software\Microsoft\Microsoft SQL Server\" + DATABASE + @"\Setup";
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

        public SqlExpress()
        {
        } 

        /// <summary>
        /// Connects to PrismDatabase.Server rather than to this object's ServerName, so it reaches
        /// whichever server name the backend held by PrismDatabase reports. The existence query
        /// runs and the connection closes before anything is created. Only a missing PRISM database
        /// leads to file cleanup and creation; an existing one is left alone.
        /// </summary>
        public override void CreateNewDatabase()
        {
            SqlConnection cnn = new SqlConnection("Server=" + PrismDatabase.Server + ";UID=sa;Password=YOUR_PASSWORD");

            cnn.Open(); //connect to the database 

            bool databaseExists;
            SqlCommand cmd = cnn.CreateCommand();
            try
            {
                cmd = cnn.CreateCommand();

                cmd.CommandText = "SELECT [Name] FROM [master].[dbo].[sysdatabases] WHERE [Name] = 'PRISM'";

                // HasRows is read inside the using block, so the reader is disposed before the
                // finally block closes the connection.
                using (SqlDataReader dataReader = cmd.ExecuteReader())
                {
                    databaseExists = dataReader.HasRows;
                }
            }
            finally
            {
                cnn.Close();
            }

            if (!databaseExists)
            {
                string remoteInstallPath;
                
                // When CommonConstants.IsDebug is false, the files go to the application
                // repository folder; otherwise they go to the SQLPath read from the instance's
                // registry key, which is null if that key is absent.
                if (!CommonConstants.IsDebug)
                {
                    remoteInstallPath = GetLocalRepositoryInstallPath();
                }
                else
                {
                    remoteInstallPath = GetSqlServerInstanceInstallPath();   
                }

                string remoteDatabasePath = remoteInstallPath + @"\" + "PRISM_Data.MDF";
                string remoteLogPath = remoteInstallPath + @"\" + "PRISM_Log.LDF"; 

                // Files left at the target paths are removed first, because the database was not
                // found but its files may remain, and CREATE DATABASE will not reuse existing file
                // names.
                if (File.Exists(remoteDatabasePath))
                    File.Delete(remoteDatabasePath);

                if (File.Exists(remoteLogPath))
                    File.Delete(remoteLogPath);

                // Single quotes in the paths are doubled so they stay inside the N'...' literals;
                // for example C:\Team's\PRISM_Data.MDF becomes C:\Team''s\PRISM_Data.MDF. The data
                // file starts at 3 MB and the log at 1 MB, and each grows by 10 percent.
                cmd.CommandText =
                    "CREATE DATABASE [Prism] ON (NAME = N'" + "Prism_Data" + "', FILENAME = N'" + remoteDatabasePath.Replace("'", "''") + "', SIZE = 3, FILEGROWTH = 10%) LOG ON (NAME = N'" + "Prism_Log" + "', FILENAME = N'" + remoteLogPath.Replace("'", "''") + "' , SIZE = 1, FILEGROWTH = 10%) COLLATE SQL_Latin1_General_CP1_CI_AS";

                try
                {
                    // The connection was closed after the existence check, so it is reopened here;
                    // the command is still bound to that same connection.
                    cnn.Open();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cnn.Close();
                }
            }
        }

        /// <summary>
        /// Uses SERVER alone rather than ServerName, so the machine name prefix is not included.
        /// </summary>
        public override StorageDatabase GetStorageDatabase()
        {
            StorageDatabase database;

            database = new MsdeDatabase(SERVER, DATABASE, USERNAME, PASSWORD);

            return database;
        }

        /// <summary>
        /// The name passed is mssql$prism, already lowercase to match the comparison in the scan
        /// helpers.
        /// </summary>
        public override bool IsInstalled
        {
            get
            {
                return (IsServiceInstalled((SQL_SEVER_SERVICE_NAME.ToLower() + DATABASE.ToLower())));
            }
        }

        public override bool IsRunning
        {
            get
            {
                return (IsServiceRunning((SQL_SEVER_SERVICE_NAME.ToLower() + DATABASE.ToLower())));
            }
        }

        public override string GetNewTableName()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Machine name and instance joined with a backslash, for example HOST\PRISM.
        /// </summary>
        public override string ServerName
        {
            get
            {
                return Environment.MachineName + @"\" + SERVER;
            }
        }

        public override string Database
        {
            get
            {
                return DATABASE;
            }
        }

        public override string UserName
        {
            get
            {
                return USERNAME;
            }
        }

        public override string Password
        {
            get
            {
                return PASSWORD;
            }
        }
    }
}
