using System;

using Microsoft.Win32;
using System.ServiceProcess;

using System.Data;

using Prism.Libraries.QuestionComposition.Databases.SqlServer;

namespace Prism.Libraries.QuestionComposition.EmbeddedDatabase.SqlExpress
{
	/// <summary>
	/// Describes the local SQL Server Express instance used as embedded storage. The instance name,
	/// database and credentials are fixed to values the SQL setup folder must match.
	/// </summary>
	internal sealed class SqlExpress : LocalDatabase
	{
		#region Constants

		/// <summary>
		/// SQL Express Server Instance Name.
		/// @warning When this name is changed the versions in the SQL setup folder
		/// must also be changed.
		/// </summary>
		private const string SERVER = "PRISM";

		/// <summary>
		/// SQL Express Database Name.
		/// @warning When this name is changed the versions in the SQL setup folder
		/// must also be changed.
		/// </summary>
		private const string DATABASE = "PRISM";

		/// <summary>
		/// SQL Express Database User Name.
		/// @warning When this name is changed the versions in the SQL setup folder
		/// must also be changed.
		/// </summary>
		private const string USERNAME = "sa";

		/// <summary>
		/// SQL Express Database Password.
		/// @warning When this name is changed the versions in the SQL setup folder
		/// must also be changed.
		/// </summary>
		private const string PASSWORD = "<SA_PASSWORD>";

		/// <summary>
		/// Contains the SQL Server service name.
		/// </summary>
		private const string SQL_SEVER_SERVICE_NAME			= "MSSQL$";

		/// <summary>
		/// Contains the SQL Server Agent Service name.
		/// </summary>
		private const string SQL_SEVER_AGENT_SERVICE_NAME	= "SQLAgent$";

		/// <summary>
		/// Name for a machine-wide mutex that serializes service operations. It must stay identical
		/// in every process that shares the lock.
		/// </summary>
		private const string SERVICE_LOCK_MUTEX_NAME = "1760133C-A1B2-4d12-AA2C-7C443E1C6227";

		/// <summary>
		/// Contains the default service operation timeout in seconds.
		/// </summary>
		private const int SERVICE_STATUS_TIMEOUT_SECONDS = 45;

		/// <summary>
		/// Maximum amount of service starting retry.
		/// </summary>
		private const int SERVICE_START_RETRY_COUNT = 5;

		/// <summary>
		/// Seconds to wait until next retry.
		/// </summary>
		private const int SERVICE_START_RETRY_INTERVAL_IN_SECONDS = 5;

		/// <summary>
		/// Contains the embedded table name separation.
		/// </summary>
		private const string EMBEDDED_TABLE_NAME_SEPARATOR = ">";

		/// <summary>
		/// Contains the default value for the provider name field in the local embedded table.
		/// </summary>
		private const string DEFAULT_PROVIDER_NAME = "PRISM";

		#endregion
		#region Exception Handling

		private void ThrowException_EmbeddedTableDoesNotExist(string embeddedTableName)
		{
			throw new EmbeddedDbException("Embedded Table '" + embeddedTableName + "' does not exist.");
		}

		#endregion Exception Handling

		#region MSDE Manager methods

		/// <summary>
		/// Matches only when serviceName is already lowercase, because just the installed name is
		/// lowercased before comparing. Every controller is closed after it is checked.
		/// </summary>
		private bool IsServiceInstalled(string serviceName) 
		{
			if(serviceName == null)
				return false;
			ServiceController[] servs = ServiceController.GetServices();
			bool found = false;
			for(int i = 0; i < servs.Length && !found; i++)
			{
				if(servs[i].ServiceName.ToLower() == serviceName )
					found = true;
				servs[i].Close();
			}
			return found;
		}

		/// <summary>
		/// Stops at the first service with a matching name. If that service is not running, it
		/// returns false without looking further.
		/// </summary>
		private bool IsServiceRunning(string serviceName) 
		{
			if(serviceName == null)
				return false;
			ServiceController[] servs = ServiceController.GetServices();
			bool found = false;
			for(int i = 0; i < servs.Length && !found; i++)
			{
				if(servs[i].ServiceName.ToLower() == serviceName)
				{
					if(servs[i].Status == ServiceControllerStatus.Running)
						found = true;
					else
					{
						// The controller is closed here because the break skips the Close at the
						// end of the loop.
						servs[i].Close();
						break;
					}
				}
				servs[i].Close();
			}
			return found;
		}

		private string GetSqlServerInstanceInstallPath()
		{
			// The registry path is built from the instance name, so renaming SERVER changes which
			// Setup key is read.
			const string KEY = @"Software\Microsoft\Microsoft SQL Server\" + SERVER + @"\Setup";
			RegistryKey MSDEKey = Registry.LocalMachine.OpenSubKey(KEY);
			// A missing key means the instance is not installed, so null is returned. If the key
			// exists but has no SQLPath value, o.ToString() throws NullReferenceException.
			if(MSDEKey == null)
				return null;
			object o = MSDEKey.GetValue("SQLPath");
			return o.ToString();
		}

		private string GetLocalRepositoryInstallPath()
		{
			return Prism.Runtime.Base.AppStatics.RepositoryFolder;
		}

		#endregion MSDE Manager methods

		public SqlExpress() : base() {}
		public override Prism.Libraries.QuestionComposition.Databases.StorageDatabase GetStorageDatabase()
		{
			Prism.Libraries.QuestionComposition.Databases.StorageDatabase database = new MsdeDatabase(SERVER, DATABASE, USERNAME, PASSWORD);
			return database;
		}
		
		/// <summary>
		/// The service name is "mssql$" followed by the instance name, both lowercased to fit the
		/// case-sensitive comparison in IsServiceInstalled.
		/// </summary>
		public override bool IsInstalled { get{ return this.IsServiceInstalled(SQL_SEVER_SERVICE_NAME.ToLower() + SERVER.ToLower()); }}
		public override bool IsRunning { get{ return IsServiceRunning(SQL_SEVER_SERVICE_NAME.ToLower() + SERVER.ToLower()); }}
		/// <summary>
		/// Uses the same machine\instance form that MsdeDatabase builds for its server name.
		/// </summary>
		public override string ServerName {get{return Environment.MachineName + "\\" + SERVER;}}
		public override string Database {get{return SqlExpress.DATABASE;}}
		public override string UserName {get{return SqlExpress.USERNAME;}}
		public override string Password {get{return SqlExpress.PASSWORD;}}
	}
}
