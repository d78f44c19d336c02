using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Access2007;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Databases.Oracle;
using Prism.Libraries.QuestionComposition.Databases.SQLite;
using Prism.Libraries.QuestionComposition.Databases.QuickBase;
using Prism.Libraries.QuestionComposition.Databases.SalesForce;
using Prism.Libraries.QuestionComposition.Databases.Zendesk;
using Prism.Libraries.QuestionComposition.Databases.Hydra;

using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.UalClient
{
	/// <summary>
	/// DatabaseManager manages the instance types of all the IDatabase implementations. All new
	/// database providers that implements IDatabase must be registered in DatabaseManager
	/// using the Register method.
	/// </summary>
	public class DatabaseManager
	{
		/// <summary>
		/// Keyed by lower-cased provider name, so lookups ignore case. Static and unsynchronized.
		/// </summary>
		private static readonly Dictionary<string, Type> _registeredDatabaseTypes = new Dictionary<string, Type>();

		public const string PROVIDER_ANALYSISSERVICES2000 = "MSOlap8";
		public const string PROVIDER_ANALYSISSERVICES2005 = "MSOlap9";
		public const string PROVIDER_QUICKBASE = "QuickBase";
        public const string PROVIDER_QUICKBOOKS = "QuickBooks";
        public const string PROVIDER_POSTGRESQL = "PostgreSQL";
		public const string PROVIDER_SQLSERVER2000 = "sql";
		public const string PROVIDER_SQLSERVER2005 = "sql2005";
		public const string PROVIDER_SALESFORCE = "SalesForce";
		public const string PROVIDER_REDSHIFT = "RedShift";
		public const string PROVIDER_HEROKU_POSTGRES = "HerokuPostgres";
		public const string PROVIDER_ZENDESK = "Zendesk";
		
		public const string PROVIDER_ORACLE = "Oracle";
		public const string PROVIDER_EXCEL = "Excel";
		public const string PROVIDER_EXCEL2007 = "Microsoft Excel 2007";
		public const string PROVIDER_ACCESS2007 = "Access2007";
		public const string PROVIDER_MYSQL = "MySql";
		public const string PROVIDER_SQLITE = "SQLite";
		public const string PROVIDER_CSV = "CSV";
		public const string PROVIDER_AMAZON_S3 = "AmazonS3";
		public const string PROVIDER_AMAZON_CLOUDFRONT = "AmazonCloudFront";
		public const string PROVIDER_ZOHO_CRM = "ZohoCRM";
		public const string PROVIDER_GOOGLE_SPREADSHEETS = "Google Spreadsheets";
		public const string PROVIDER_GOOGLE_ADWORDS = "GoogleAdwords";
		public const string PROVIDER_GOOGLE_ANALYTICS = "GoogleAnalytics";
		public const string PROVIDER_ABACUS = "Abacus";
		public const string PROVIDER_ABACUSDIRECT = "AbacusDirect";

		public const string PROVIDER_ODBC = "ODBC";
		public const string PROVIDER_OLEDB = "OleDb";
		public const string PROVIDER_HYDRA = "Hive";

		/// <summary>
		/// Registers a new IDatabse implementation type.
		/// </summary>
		/// <param name="providerName">The name of the providers as specified when using its constructor.</param>
		/// <param name="databaseType">The type of the IDatabase implementing class.</param>
		public static void Register(string providerName, Type databaseType)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(providerName, "providerName");
			PrismNullArgumentException.VerifyNotNull(databaseType, "databaseType");
			// Lower-casing before the duplicate check makes "SQL" and "sql" the same registration.
			providerName = providerName.ToLower();
			
			//Make sure that there is no equal provider registered
			if(_registeredDatabaseTypes.ContainsKey(providerName))
			{
				throw new KeyAlreadyExistsException(string.Format("the provider, '{0}' is already registered with '{1}' and cannot be registered with '{2}'", 
				                                                        providerName, _registeredDatabaseTypes[providerName], databaseType));
			}
			
			//Verify that the type name interitates IDatabase
			if(!typeof(IDatabase).IsAssignableFrom(databaseType)) 
			{
				throw new TypeErrorException(string.Format("the type, '{0}' must inherit IDatabase", databaseType));
			}
			
			//Add the type for registration
			_registeredDatabaseTypes[providerName] = databaseType;
		}
		
		/// <summary>
		/// Returns a type used to create an instance of an IDatabase class.
		/// </summary>
		/// <param name="properties">The connection properties of the type to determine.</param>
		/// <returns></returns>
		public static Type GetDatabaseType(ConnectionProperties properties)
		{
			PrismNullArgumentException.VerifyNotNull(properties, "properties");
			PrismNullArgumentException.VerifyNotNullOrEmpty(properties.Provider, "properties.Provider");
			
			Type databaseType = null;
			if(!_registeredDatabaseTypes.TryGetValue(properties.Provider.ToLower(), out databaseType))
			{
				throw new ArgumentException(string.Format("the ualProvider name, '{0}', is not registered", properties.Provider));
			}
			return databaseType;
		}
		
		/// <summary>
		/// Returns an instance of an IDatabase implementation.
		/// </summary>
		/// <param name="properties">The connection properties used for creating the IDatabase instance.</param>
		/// <returns></returns>
		public static IDatabase GetDatabase(ConnectionProperties properties)
		{
			// The type needs a public constructor that takes the properties object. Otherwise
			// Activator throws.
			object o = Activator.CreateInstance(GetDatabaseType(properties), properties);
			return (IDatabase) o;
		}

		/// <summary>
		/// Returns an IDatabase implementing type to contain and provide
		/// connectivity to and from a data source.
		/// </summary>
		/// <param name="providerName">
		/// The name of the provider/ODBC driven source.</param>
		/// <param name="server">
		/// The server name.  When using Excel/Access2007, this should be left empty.</param>
		/// <param name="databaseName">
		/// The database name, when using Excel/Access2007 this should be the absolute filename of the containing file.</param>
		/// <param name="userName">
		/// The username of the database user which are to login.</param>
		/// <param name="password">
		/// The password</param>
		/// <returns></returns>
		public static IDatabase GetDatabaseOld(string providerName, string server, string databaseName, string userName, string password, System.Globalization.CultureInfo culture = null)
		{
			#region FileConnectionProperties
			// CSV and Excel names are matched ignoring case.
			if( providerName.Equals(PROVIDER_CSV, StringComparison.OrdinalIgnoreCase) ||
			    providerName.Equals(PROVIDER_EXCEL, StringComparison.OrdinalIgnoreCase) ||
			    providerName.Equals(PROVIDER_EXCEL2007, StringComparison.OrdinalIgnoreCase) )
			{
				return GetDatabase(new FileConnectionProperties(providerName, databaseName, password, string.Empty, culture));
			}
			#endregion
			#region Access2007ConnectionProperties
			else if( providerName.Equals(PROVIDER_ACCESS2007))
			{
				return GetDatabase(new Access2007ConnectionProperties(databaseName, userName, password, string.Empty, culture));
			}
			#endregion
			#region DatabaseConnectionProperties
			// All the rest uses the DatabaseConnectionProperties
			else 
			{
				// Every other name is resolved through the registry, and unregistered names throw
				// ArgumentException.
				return GetDatabase(new DatabaseConnectionProperties(providerName, server, databaseName, userName, password, culture));
			}
			#endregion
		}

		/// <summary>
		/// Gets a database, and sets its definition based on the values of the
		/// DataSourceMetaDefinition, CultureInfo, provider, server, database, user
		/// name and password given in the parameters.
		/// </summary>
		/// <param name="definition"></param>
		/// <param name="culture"></param>
		/// <param name="providerName"></param>
		/// <param name="server"></param>
		/// <param name="databaseName"></param>
		/// <param name="userName"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		public static IDatabase GetDatabaseOld(MetaDataDefinition definition, System.Globalization.CultureInfo culture ,string providerName, string server, string databaseName, string userName, string password)
		{
			#region FileConnectionProperties
			// The schema is passed only when a definition is given.
			if(providerName.Equals(PROVIDER_CSV, StringComparison.OrdinalIgnoreCase))
			{
				if(definition != null)
					return GetDatabase(new CSVConnectionProperties(databaseName, password, culture,definition.CSVSchema));
				return GetDatabase(new CSVConnectionProperties(databaseName, password, culture));
			}			
			#endregion			
			#region DatabaseConnectionProperties
			// All the rest uses the DatabaseConnectionProperties
			else 
			{
				return GetDatabaseOld(providerName, server, databaseName, userName, password, culture);
			}
			#endregion
		}

		/// <summary>
		/// Gets a list of string with all prerequisites missing for
		/// the given database.  It is created smong to keep the usage
		/// of DLL's at a minimum since it creates a temporary instance.
		/// </summary>
		/// <param name="providerName"></param>
		/// <returns></returns>
		public static List<string> GetMissingPrerequisites(string providerName)
		{
			// Null user, password and culture are passed through as-is. The instance is disposed
			// even when the check throws.
			IDatabase db = GetDatabaseOld(providerName, string.Empty, string.Empty, null, null, null);
			try
			{
				return db.GetMissingPrerequisites();
			}
			finally
			{
				db.Dispose();
			}


		}
	}
}
