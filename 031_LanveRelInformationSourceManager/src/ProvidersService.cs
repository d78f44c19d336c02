/*
 * Resolves provider names such as "sql2005", "GoogleAdwords" or "Hive" into connection-property
 * objects, database instances, display names and yes/no categories, all by case-insensitive string
 * matching. RegisterProviders fills two static name dictionaries and hands each provider name and
 * its database type to DatabaseManager.Register. The string overloads of GetProviderFriendlyName
 * and GetProviderFriendlyNameDetailed read those dictionaries with no null check, so
 * RegisterProviders must run before them. GetDatabase chooses connection properties with
 * GetConnectionProperties and passes them to DatabaseManager.GetDatabase. For GoogleAdwords and
 * GoogleAnalytics only, XML schemas are built from the provider's tables and fields XML, cached in
 * static dictionaries, and rebuilt when the provider reports a newer modification time. The many
 * document and data-source overloads read a provider name from the object and reduce to the string
 * predicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using System.Xml.Linq;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets;
using Prism.Libraries.QuestionComposition.Databases.Oracle;
using Prism.Libraries.QuestionComposition.Databases.MySQL;
using Prism.Libraries.QuestionComposition.UalClient;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Databases.Google.Adwords;
using Prism.Libraries.QuestionComposition.Databases.Google.Analytics;
using Prism.Libraries.QuestionComposition.Databases.PostgreSQL;
using Prism.Libraries.QuestionComposition.Databases.QuickBooks;
using Prism.Libraries.QuestionComposition.Databases.SalesForce;
using Prism.Libraries.QuestionComposition.Databases.QuickBase;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Libraries.QuestionComposition.Databases.Zendesk;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using Databases = Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.InformationSourceManager
{
	/// <summary>
	/// Holds no instance state; the name dictionaries and the schema caches are static fields
	/// shared by all callers.
	/// </summary>
	public static class ProvidersService
	{		
		/// <summary>
		/// Version-specific labels, used as the values of _providerNamesDetailed; keys such as
		/// "sql" and "sql2005" each get their own label here.
		/// </summary>
		public const string PROVIDER_FRIENDLYNAMEDETAILED_CSV = "CSV File";
		public const string PROVIDER_FRIENDLYNAMEDETAILED_OLAP2000 = "MS Analysis Services (OLAP) 2000";
		public const string PROVIDER_FRIENDLYNAMEDETAILED_OLAP2005 = "MS Analysis Services (OLAP) 2005-2008";
		public const string PROVIDER_FRIENDLYNAMEDETAILED_MSSQL2000 = "MS SQL Server 2000";
		public const string PROVIDER_FRIENDLYNAMEDETAILED_MSSQL2005 = "MS SQL Server 2005-2008";
		public const string PROVIDER_FRIENDLYNAMEDETAILED_EXCEL2000_2003 = "MS Excel 2000-2003";
		public const string PROVIDER_FRIENDLYNAMEDETAILED_EXCEL2007 = "MS Excel 2007";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_ACCESS2007 = "MS Access 2007";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_AMAZON_S3 = "Amazon S3";  
        public const string PROVIDER_FRIENDLYNAMEDETAILED_AMAZON_CLOUD_FRONT = "Amazon Cloud Front";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_MYSQL = "MySql 5.0";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_ORACLE = "Oracle 9i";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_SQLITE = "Sqlite";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_GOOGLESPREADSHEET = "Google Spreadsheet";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_GOOGLEADWORDS = "Google AdWords";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_GOOGLEANALYTICS = "Google Analytics";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_ZOHO_CRM = "Zoho CRM";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_ODBC = "Odbc";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_OLEDB = "Ole Db";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_QUICKBOOKS = "QuickBooks";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_POSTGRESQL = "PostgreSQL";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_QUICKBASE = "QuickBase";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_SALESFORCE = "SalesForce";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_REDSHIFT = "RedShift";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_HEROKUPOSTGRES = "HerokuPostgres";
        /// <summary>
        /// The HYDRA-named constants hold "Hive", which is also the provider key that
        /// RegisterProviders maps to the HydraDatabase type.
        /// </summary>
        public const string PROVIDER_FRIENDLYNAMEDETAILED_HYDRA = "Hive";
        public const string PROVIDER_FRIENDLYNAMEDETAILED_ZENDESK = "ZenDesk";  
        
        /// <summary>
        /// Short labels, used as the values of _providerNames, where several keys can share one
        /// label: "MSOlap8" and "MSOlap9" both map to MS Analysis Services, and "sql" and "sql2005"
        /// both map to MS SQL.
        /// </summary>
        public const string PROVIDER_FRIENDLYNAME_CSV = "CSV File";
		public const string PROVIDER_FRIENDLYNAME_MSOLAP = "MS Analysis Services";
		public const string PROVIDER_FRIENDLYNAME_MSSQL = "MS SQL";
		public const string PROVIDER_FRIENDLYNAME_EXCEL = "MS Excel";
        public const string PROVIDER_FRIENDLYNAME_ACCESS = "MS Access";
        /// <summary>
        /// Also serves as a provider key: RegisterProviders, IsMySQLProvider, IsSQLProvider,
        /// IsAccumulativeProvider and IsIndependentProvider all match against this value, so
        /// editing it changes which input string counts as MySQL.
        /// </summary>
        public const string PROVIDER_FRIENDLYNAME_MYSQL = "MySql";
        /// <summary>
        /// Like the MySql label, this value doubles as the Oracle provider key in RegisterProviders
        /// and in every predicate that recognizes Oracle.
        /// </summary>
        public const string PROVIDER_FRIENDLYNAME_ORACLE = "Oracle";
        public const string PROVIDER_FRIENDLYNAME_SQLITE = "Sqlite";
        public const string PROVIDER_FRIENDLYNAME_QUICKBOOKS = "QuickBooks";
        public const string PROVIDER_FRIENDLYNAME_POSTGRESQL = "PostgreSQL";
        public const string PROVIDER_FRIENDLYNAME_QUICKBASE = "QuickBase";
        public const string PROVIDER_FRIENDLYNAME_SALESFORCE = "SalesForce";
        public const string PROVIDER_FRIENDLYNAME_HEROKU = "HerokuPostgres";
        public const string PROVIDER_FRIENDLYNAME_REDSHIFT = "RedShift";
        public const string PROVIDER_FRIENDLYNAME_ZENDESK = "ZenDesk";
        public const string PROVIDER_FRIENDLYNAME_ZOHO = "Zoho";
		/// <summary>
		/// Declared static readonly rather than const because the value is composed at type
		/// initialization from two Brand entries, joined with the "{0} {1}" format through
		/// BrandStringFormatter.Convert.
		/// </summary>
		public static readonly string PROVIDER_FRIENDLYNAMEDETAILED_ABACUS = BrandStringFormatter.Convert("{0} {1}", Brand.Brand_fenbeno, Brand.Brand_rennetia);
		/// <summary>
		/// The short label is the second of those Brand entries on its own.
		/// </summary>
		public static readonly string PROVIDER_FRIENDLYNAME_ABACUS = Brand.Brand_rennetia;
        public const string PROVIDER_FRIENDLYNAME_AMAZON_S3 = "Amazon S3";  
        public const string PROVIDER_FRIENDLYNAME_AMAZON_CloudFront = "Amazon Cloud Front";
        public const string PROVIDER_FRIENDLYNAME_ODBC = "Odbc";
        public const string PROVIDER_FRIENDLYNAME_OLEDB = "Ole Db";
        public const string PROVIDER_FRIENDLYNAME_GOOGLEADWORDS = "Google AdWords";
        public const string PROVIDER_FRIENDLYNAME_GOOGLEANALYTICS = "Google Analytics";

        public const string PROVIDER_FRIENDLYNAME_HYDRA = "Hive";

        /// <summary>
        /// Maps an upper-cased provider key to its short label; null until RegisterProviders runs,
        /// and replaced by a new dictionary on each call.
        /// </summary>
        private static Dictionary<string, string> _providerNames;
		/// <summary>
		/// Maps an upper-cased provider key to its version-specific label, with the same lifetime
		/// as _providerNames.
		/// </summary>
		private static Dictionary<string, string> _providerNamesDetailed;
        /// <summary>
        /// Modification time recorded for each cached schema. It is written together with
        /// _providerSchemas, so every key in one is a key in the other.
        /// </summary>
        private static Dictionary<string, DateTime> _providerSchemasLastUpdated = new Dictionary<string, DateTime>();
        /// <summary>
        /// Generated schemas, keyed by the provider name exactly as the caller passed it. The
        /// default comparer is case-sensitive, so "googleadwords" and "GoogleAdwords" get separate
        /// entries even though both pass IsGoogleAdwordsProvider.
        /// </summary>
        private static Dictionary<string, XElement> _providerSchemas = new Dictionary<string, XElement>();

        /// <summary>
        /// Does no work; the schema caches come from their field initializers, while the name
        /// dictionaries stay null until RegisterProviders.
        /// </summary>
        static ProvidersService()
        { 
        }


        /// <summary>
        /// Picks the connection-properties class by testing the name against the predicates in
        /// order; the first match wins. The first predicate passes a null or empty name to
        /// VerifyNotNullOrEmpty. Only FileConnectionProperties and the general
        /// DatabaseConnectionProperties receive the name; the specialised classes are built without
        /// it. Anything unrecognized, such as "MySql", "sql2005" or "Access2007", falls through to
        /// DatabaseConnectionProperties.
        /// </summary>
        public static ConnectionProperties GetConnectionProperties(string providerName)
        {
			if (IsCsvProvider(providerName) || IsExcelProvider(providerName))
			{
			    return new FileConnectionProperties(providerName);
			}
			else if (IsGoogleAdwordsProvider(providerName))
			{
			    return new AdwordsConnectionProperties(); 
			}
            else if (IsGoogleAnalyticsProvider(providerName))
			{
			    return new GAnalyticsConnectionProperties(); 
			}
            else if (IsQuickBooksProvider(providerName))
			{
			    return new QuickBooksConnectionProperties(); 
			}
            else if (IsPostgreSQLProvider(providerName))
			{
			    // PostgreSQL, RedShift and HerokuPostgres all produce an
			    // NpgsqlConnectionProperties built without arguments, so nothing here records
			    // which of the three names was given.
			    return new NpgsqlConnectionProperties();
			}
            else if (IsQuickBaseProvider(providerName))
			{
			    return new Databases.QuickBase.QuickBaseConnectionProperties();
			}
            else if (IsSalesForceProvider(providerName))
			{
			    return new Databases.SalesForce.SalesForceConnectionProperties();
			}
            else if (IsRedShiftProvider(providerName) || IsHerokuPostgresProvider(providerName))
            {
                return new NpgsqlConnectionProperties();
            }
			else if (IsZenDeskProvider(providerName))
			{
			    return new ZendeskConnectionProperties();
			}
            else
            {
                // Access2007 lands here too, although IsFileProvider counts it as a file provider.
                return new DatabaseConnectionProperties(providerName);
            }
        }

        /// <summary>
        /// Builds both name dictionaries from scratch and registers a database type for each
        /// provider key. Keys are upper-cased with ToUpper, and the lookups upper-case their input
        /// the same way, so case is ignored: "Microsoft Excel 2007" is stored as "MICROSOFT EXCEL
        /// 2007". Dictionary.Add throws ArgumentException on a repeated key, so adding a provider
        /// twice to either list stops the call partway, after the detailed dictionary has already
        /// been replaced.
        /// </summary>
        public static void RegisterProviders()
        {
            _providerNamesDetailed = new Dictionary<string, string>();
			// The detailed list has no "HerokuPostgres" or "SQLite" entry, so the detailed-name
			// lookups return null for those providers.
			_providerNamesDetailed.Add("MSOlap8".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_OLAP2000);
			_providerNamesDetailed.Add("MSOlap9".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_OLAP2005);
			_providerNamesDetailed.Add("Excel".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_EXCEL2000_2003);
			_providerNamesDetailed.Add("Microsoft Excel 2007".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_EXCEL2007);
			_providerNamesDetailed.Add("CSV".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_CSV);
            _providerNamesDetailed.Add(PROVIDER_FRIENDLYNAME_MYSQL.ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_MYSQL);
            _providerNamesDetailed.Add(PROVIDER_FRIENDLYNAME_ORACLE.ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_ORACLE);
			_providerNamesDetailed.Add("sql".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_MSSQL2000);
			_providerNamesDetailed.Add("sql2005".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_MSSQL2005);
            _providerNamesDetailed.Add("Access2007".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_ACCESS2007);
            _providerNamesDetailed.Add("AmazonS3".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_AMAZON_S3);
            _providerNamesDetailed.Add("Google Spreadsheets".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_GOOGLESPREADSHEET);
            _providerNamesDetailed.Add("ZohoCRM".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_ZOHO_CRM);
			_providerNamesDetailed.Add("Abacus".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_ABACUS);
            _providerNamesDetailed.Add("ODBC".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_ODBC);
            _providerNamesDetailed.Add("OleDb".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_OLEDB);
            _providerNamesDetailed.Add("GoogleAdwords".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_GOOGLEADWORDS);
            _providerNamesDetailed.Add("GoogleAnalytics".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_GOOGLEANALYTICS);
            _providerNamesDetailed.Add("QuickBooks".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_QUICKBOOKS);
            _providerNamesDetailed.Add("PostgreSQL".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_POSTGRESQL);
            _providerNamesDetailed.Add("QuickBase".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_QUICKBASE);
            _providerNamesDetailed.Add("Hive".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_HYDRA);
			_providerNamesDetailed.Add("Zendesk".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_ZENDESK);
            _providerNamesDetailed.Add("SalesForce".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_SALESFORCE);
            _providerNamesDetailed.Add("RedShift".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_REDSHIFT);

            // Short-name list; it adds "HerokuPostgres" but still has no "SQLite" key.
            _providerNames = new Dictionary<string, string>();
			_providerNames.Add("Abacus".ToUpper(), PROVIDER_FRIENDLYNAME_ABACUS);
			_providerNames.Add("MSOlap8".ToUpper(), PROVIDER_FRIENDLYNAME_MSOLAP);
			_providerNames.Add("MSOlap9".ToUpper(), PROVIDER_FRIENDLYNAME_MSOLAP);
			_providerNames.Add("Excel".ToUpper(), PROVIDER_FRIENDLYNAME_EXCEL);
			_providerNames.Add("Microsoft Excel 2007".ToUpper(), PROVIDER_FRIENDLYNAME_EXCEL);
			_providerNames.Add("CSV".ToUpper(), PROVIDER_FRIENDLYNAME_CSV);
			_providerNames.Add(PROVIDER_FRIENDLYNAME_MYSQL.ToUpper(), PROVIDER_FRIENDLYNAME_MYSQL);
			_providerNames.Add(PROVIDER_FRIENDLYNAME_ORACLE.ToUpper(), PROVIDER_FRIENDLYNAME_ORACLE);
			_providerNames.Add("sql".ToUpper(), PROVIDER_FRIENDLYNAME_MSSQL);
			_providerNames.Add("sql2005".ToUpper(), PROVIDER_FRIENDLYNAME_MSSQL);
			_providerNames.Add("Access2007".ToUpper(), PROVIDER_FRIENDLYNAME_ACCESS);
			_providerNames.Add("AmazonS3".ToUpper(), PROVIDER_FRIENDLYNAME_AMAZON_S3);
            // ZohoCRM and Google Spreadsheets take the detailed constants as their short labels,
            // so both lookups return "Zoho CRM" and "Google Spreadsheet" for them.
            _providerNames.Add("ZohoCRM".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_ZOHO_CRM);
			_providerNames.Add("Google Spreadsheets".ToUpper(), PROVIDER_FRIENDLYNAMEDETAILED_GOOGLESPREADSHEET);
            _providerNames.Add("ODBC".ToUpper(), PROVIDER_FRIENDLYNAME_ODBC);
            _providerNames.Add("OleDb".ToUpper(), PROVIDER_FRIENDLYNAME_OLEDB);
            _providerNames.Add("GoogleAdwords".ToUpper(), PROVIDER_FRIENDLYNAME_GOOGLEADWORDS);
            _providerNames.Add("GoogleAnalytics".ToUpper(), PROVIDER_FRIENDLYNAME_GOOGLEANALYTICS);
            _providerNames.Add("QuickBooks".ToUpper(), PROVIDER_FRIENDLYNAME_QUICKBOOKS);
            _providerNames.Add("PostgreSQL".ToUpper(), PROVIDER_FRIENDLYNAME_POSTGRESQL);
            _providerNames.Add("QuickBase".ToUpper(), PROVIDER_FRIENDLYNAME_QUICKBASE);
            _providerNames.Add("Hive".ToUpper(), PROVIDER_FRIENDLYNAME_HYDRA);
            _providerNames.Add("Zendesk".ToUpper(), PROVIDER_FRIENDLYNAME_ZENDESK);
            _providerNames.Add("SalesForce".ToUpper(), PROVIDER_FRIENDLYNAME_SALESFORCE);
            _providerNames.Add("RedShift".ToUpper(), PROVIDER_FRIENDLYNAME_REDSHIFT);
            _providerNames.Add("HerokuPostgres".ToUpper(), PROVIDER_FRIENDLYNAME_HEROKU);
            
            // Registration uses the names in their original casing. Both Excel names share
            // Excel2003Database, and PostgreSQL, RedShift and HerokuPostgres share NpgsqlDatabase.
            // SQLite is registered here although neither name dictionary has it.
            DatabaseManager.Register("ODBC", typeof(Prism.Libraries.QuestionComposition.Databases.Odbc.OdbcDatabase));            
            DatabaseManager.Register("OleDb", typeof(Prism.Libraries.QuestionComposition.Databases.Oledb.OledbDatabase));
            DatabaseManager.Register("Abacus", typeof(Prism.Libraries.QuestionComposition.Databases.Abacus.AbacusDatabase));
            DatabaseManager.Register("CSV", typeof(Prism.Libraries.QuestionComposition.Databases.CSV.CSVDatabase));
            DatabaseManager.Register("Excel", typeof(Databases.Excel.Excel2003Database));
            DatabaseManager.Register("Microsoft Excel 2007", typeof(Databases.Excel.Excel2003Database));
            DatabaseManager.Register(PROVIDER_FRIENDLYNAME_MYSQL, typeof(Databases.MySQL.MySQLDatabase));
            DatabaseManager.Register(PROVIDER_FRIENDLYNAME_ORACLE, typeof(Databases.Oracle.OracleDatabase));
            DatabaseManager.Register("Access2007", typeof(Databases.Access2007.Access2007Database));
            DatabaseManager.Register("AmazonS3", typeof(Databases.AmazonS3.S3Database));
            DatabaseManager.Register("ZohoCRM", typeof(Databases.ZohoCRM.ZohoCRMDatabase));
            DatabaseManager.Register("Google Spreadsheets", typeof(Databases.Google.Spreadsheets.GSpreadsheetDatabase));
            DatabaseManager.Register("sql", typeof(Databases.SqlServer.SqlServer8Database));
            DatabaseManager.Register("sql2005", typeof(Databases.SqlServer2005.SqlServer9Database));
            DatabaseManager.Register("MSOlap8", typeof(Databases.AnalysisServices.AnalysisServices8Database));
            DatabaseManager.Register("MSOlap9", typeof(Databases.AnalysisServices.AnalysisServices9Database));
            DatabaseManager.Register("GoogleAdwords", typeof(Databases.Google.Adwords.AdwordsDatabase));
            DatabaseManager.Register("GoogleAnalytics", typeof(Databases.Google.Analytics.GAnalyticsDatabase));
            DatabaseManager.Register("QuickBooks", typeof(Databases.QuickBooks.QuickBooksDatabase));
            DatabaseManager.Register("PostgreSQL", typeof(Databases.PostgreSQL.NpgsqlDatabase));
            DatabaseManager.Register("QuickBase", typeof(Databases.QuickBase.QuickBaseDatabase));
            DatabaseManager.Register("Hive", typeof(Databases.Hydra.HydraDatabase));
            DatabaseManager.Register("Zendesk", typeof(Databases.Zendesk.ZendeskDatabase));
            DatabaseManager.Register("SalesForce", typeof(Databases.SalesForce.SalesForceDatabase));
            DatabaseManager.Register("RedShift", typeof(Databases.PostgreSQL.NpgsqlDatabase));
            DatabaseManager.Register("HerokuPostgres", typeof(Databases.PostgreSQL.NpgsqlDatabase));
            DatabaseManager.Register("SQLite", typeof(Databases.SQLite.SQLiteDatabase));
        }

        /// <summary>
        /// Chooses the properties with GetConnectionProperties and leaves construction of the
        /// database to DatabaseManager.GetDatabase. A null or empty name reaches
        /// VerifyNotNullOrEmpty before any database work.
        /// </summary>
        public static IDatabase GetDatabase(string providerName)
        {
            return DatabaseManager.GetDatabase(GetConnectionProperties(providerName));
        }
		
        /// <summary>
        /// Uses the connection properties of the data source's AnalyticDatabase instead of deriving
        /// them from a provider name.
        /// </summary>
        public static IDatabase GetDatabase(Prism.Libraries.QuestionComposition.Data.DataSource dsource)
        {
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            return DatabaseManager.GetDatabase(dsource.AnalyticDatabase.ConnectionProperties);
        }

        /// <summary>
        /// Checks the document and its Datasources collection (reported under the name "dsds") and
        /// refuses an empty collection with InvalidOperationException. It returns the database of
        /// the first data source only; later entries are ignored.
        /// </summary>
        public static IDatabase GetDatabase(InformationSourceDocument isd)
        {
            PrismNullArgumentException.VerifyNotNull(isd, "isd");
            PrismNullArgumentException.VerifyNotNull(isd.Datasources, "dsds");
            if (isd.Datasources.Count == 0)
            {
                throw new InvalidOperationException("Information source document contains no child data sources.");
            }
            return GetDatabase(isd.Datasources[0].DataSource);
        }

        /// <summary>
        /// Only GoogleAdwords and GoogleAnalytics report a schema time. Every other name throws
        /// NotImplementedException, and GetProviderDataSchema lets that exception through before
        /// touching its cache.
        /// </summary>
        public static DateTime GetProviderDataSchemaLastUpdated(string providerName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(providerName, "providerName");
			// Every branch below either assigns result or throws, so this default value is never
			// returned.
			DateTime result = new DateTime();
            if (IsGoogleAdwordsProvider(providerName))
            {
                // The time comes from a static method of the database class, so no connection or
                // database instance is needed.
                result = AdwordsDatabase.GetSchemaLastModified();
            }
            else if (IsGoogleAnalyticsProvider(providerName))
            {
                result = GAnalyticsDatabase.GetSchemaLastModified();
            }
            else
            {
                throw new NotImplementedException(string.Format("The provider, {0}, doesnt support dynamic schema generation", providerName));
            }
            return result;
        }

        /// <summary>
        /// Returns the cached schema unless none exists for this exact key or the stored time is
        /// older than the one the provider now reports. Example: a schema is cached with time T1
        /// and the provider now reports a later T2, so the schema is regenerated and T2 is stored.
        /// A later call that reports T2 again tests T2 &lt; T2, gets false, and returns the cached
        /// element. The returned XElement is the cached instance itself, so changes a caller makes
        /// to it show up in later calls.
        /// </summary>
        public static XElement GetProviderDataSchema(string providerName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(providerName, "providerName");
            XElement schema;			
			// Runs on every request, cached or not, because the freshness test needs it; for
			// unsupported names this is where NotImplementedException is thrown.
			DateTime providerLastModified = GetProviderDataSchemaLastUpdated(providerName);
            // The ContainsKey guard always holds when TryGetValue succeeded, because both
            // dictionaries are written together below.
            if (!_providerSchemas.TryGetValue(providerName, out schema) || (_providerSchemasLastUpdated.ContainsKey(providerName) && _providerSchemasLastUpdated[providerName] < providerLastModified))
            {
                if (IsGoogleAdwordsProvider(providerName))
                {
                    // Both XML documents come from static methods of the database class, so schema
                    // generation also needs no connection.
                    schema = GenerateProviderDataSchema(AdwordsDatabase.GetTablesXml(), AdwordsDatabase.GetFieldsXml());
                }
                else if (IsGoogleAnalyticsProvider(providerName))
                {
                    schema = GenerateProviderDataSchema(GAnalyticsDatabase.GetTablesXml(), GAnalyticsDatabase.GetFieldsXml());
                }
                else
                {
                    throw new NotImplementedException(string.Format("The provider, {0}, doesnt support dynamic schema generation", providerName));
                }
                // Both caches are updated only after generation succeeds, so a
                // DeserializationException from GenerateProviderDataSchema leaves the previous
                // entry in place.
                _providerSchemas[providerName] = schema;
            	_providerSchemasLastUpdated[providerName] = providerLastModified;
            }
            return schema;
        }

        /// <summary>
        /// Searches only the direct children of the generated "tables" element for one whose "name"
        /// attribute equals tableName, using ordinal, case-sensitive equality. Returns null when
        /// none matches. Elements without a name attribute are skipped, and the provider name is
        /// validated inside GetProviderDataSchema.
        /// </summary>
        public static XElement GetProviderTableSchema(string providerName, string tableName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(tableName, "tableName");
            return GetProviderDataSchema(providerName).Elements().FirstOrDefault(t => t.Attribute("name") != null && t.Attribute("name").Value == tableName);
        }

        /// <summary>
        /// Joins a tables document to a fields document. Each child of tablesXml lists its fields
        /// by "id", and each id is replaced by a copy of the full field element with that id from
        /// fieldsXml. Example: a table &lt;t name="A"&gt; referencing fields x and y, both defined
        /// in fieldsXml, gives &lt;table name="A"&gt; holding copies of those two definitions. Each
        /// output child is named "table" and keeps the source table's attributes; every other child
        /// node of the source table is dropped.
        /// </summary>
        private static XElement GenerateProviderDataSchema(XElement tablesXml, XElement fieldsXml)
        {
            XElement schema = new XElement("tables");
            // A missing tables or fields document yields an empty <tables/> rather than an
            // exception, and the caller still caches it.
            if (tablesXml == null || fieldsXml == null) return schema;

            // Indexes every field element anywhere in fieldsXml by its "id" attribute; a field
            // without one makes .Value throw NullReferenceException. The pairs are passed through
            // Distinct by ID before ToDictionary, whose keys must be unique.
            var mappedFields = fieldsXml.Descendants("field").
				Select( f => new { ID =  f.Attribute("id").Value, f }).
				Distinct(a => a.ID).
				ToDictionary(a => a.ID, a => a.f);

            foreach (var table in tablesXml.Elements())
            {
                // Tracks the ids seen in this table only, so one field may appear in several
                // tables but only once per table.
                var tableFieldIds = new Dictionary<string, bool>();
                foreach (string id in table.Descendants("field").Select(f => f.Attribute("id").Value))
                {
                    // A repeated id within one table, or an id with no definition in fieldsXml,
                    // aborts the whole generation with DeserializationException. The schema under
                    // construction is local, so no partial result escapes.
                    if (tableFieldIds.ContainsKey(id))
                    {
                        throw new DeserializationException(string.Format("Duplicating field was found, '{0}', fields must be unique.", id));
                    }
                    if (!mappedFields.ContainsKey(id))
                    {
                        throw new DeserializationException(string.Format("The field, '{0}' was not found.", id));
                    }
                    tableFieldIds.Add(id, true);
                }
                // new XElement(XElement) makes a deep copy. The cached schema therefore shares no
                // nodes with fieldsXml, and the same definition can be placed in several tables.
                schema.Add(new XElement("table", table.Attributes().Cast<object>().Union(table.Descendants("field").Select(t => new XElement(mappedFields[t.Attribute("id").Value])).Cast<object>())));
            }

            return schema;
        }

        /// <summary>
        /// Returns true for every input, including null or empty, without consulting the registered
        /// providers.
        /// </summary>
        public static bool IsSupported(string ualProviderName)
        {
            return true;
        }

        /// <summary>
        /// A null properties object answers false here, whereas the string and document overloads
        /// reject null.
        /// </summary>
        public static bool IsWebServiceProvider(ConnectionProperties cp)
        {
            if (cp == null)
            {
                return false;
            }
            return IsWebServiceProvider(cp.Provider);
        }

        /// <summary>
        /// The web-service set is exactly Google Spreadsheets, AmazonS3, ZohoCRM, GoogleAdwords and
        /// GoogleAnalytics. SalesForce, QuickBase, QuickBooks and Zendesk are not in it.
        /// </summary>
        public static bool IsWebServiceProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return IsGoogleSpreadsheet(ualProviderName) || IsAmazonS3Provider(ualProviderName) || IsZohoCRMProvider(ualProviderName) || IsGoogleAdwordsProvider(ualProviderName) || IsGoogleAnalyticsProvider(ualProviderName);
        }

        /// <summary>
        /// Like every string predicate below, this first passes the name to VerifyNotNullOrEmpty
        /// and then compares the whole string with OrdinalIgnoreCase. "googleanalytics" matches,
        /// but " GoogleAnalytics" with a leading space does not, and neither does the display label
        /// "Google Analytics".
        /// </summary>
        public static bool IsGoogleAnalyticsProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("GoogleAnalytics", StringComparison.OrdinalIgnoreCase);
        }

		public static bool IsGoogleAdwordsProvider(string ualProviderName)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("GoogleAdwords", StringComparison.OrdinalIgnoreCase);
		}

        public static bool IsQuickBooksProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("QuickBooks", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsQuickBaseProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("QuickBase", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsSalesForceProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("SalesForce", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsRedShiftProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("RedShift", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsHerokuPostgresProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("HerokuPostgres", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsZenDeskProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("Zendesk", StringComparison.OrdinalIgnoreCase);
        }


		public static bool IsPostgreSQLProvider(string ualProviderName)
        {
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("PostgreSQL", StringComparison.OrdinalIgnoreCase);
        }

		public static bool IsCsvProvider(string ualProviderName)
        {
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("CSV", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("CSV", StringComparison.OrdinalIgnoreCase);
        }		
		
		/// <summary>
		/// Matches only the two OLAP keys by name. The ISOlapProvider overloads further down read
		/// an IsOlap flag from the connection instead of matching names.
		/// </summary>
		public static bool IsOlapProvider(string ualProviderName)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("MSOlap8", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("MSOlap9", StringComparison.OrdinalIgnoreCase);
		}
		
		public static bool IsAccessProvider(string ualProviderName)
        {
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("Access2007", StringComparison.OrdinalIgnoreCase);
        }
		
		public static bool IsAmazonS3Provider(string ualProviderName)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("AmazonS3", StringComparison.OrdinalIgnoreCase);
		}

        public static bool IsODBCProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("ODBC", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Recognizes the "Hive" key, which RegisterProviders binds to HydraDatabase and which
        /// IsAccumulativeProvider also accepts.
        /// </summary>
        public static bool IsHydraProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("Hive", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsOleDbProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("OleDb", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsAmazonCloudFrontProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("AmazonCloudFront", StringComparison.OrdinalIgnoreCase);
        }
		
		public static bool IsZohoCRMProvider(string ualProviderName)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("ZohoCRM", StringComparison.OrdinalIgnoreCase);
		}
		
		public static bool IsGoogleSpreadsheet(string ualProviderName)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("Google Spreadsheets", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Both Excel keys count, "Excel" and "Microsoft Excel 2007"; they also share one database
		/// type and FileConnectionProperties.
		/// </summary>
		public static bool IsExcelProvider(string ualProviderName)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("Excel", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("Microsoft Excel 2007", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Excel, CSV and Access2007 are file providers by this test, but GetConnectionProperties
		/// gives FileConnectionProperties only to the Excel and CSV names.
		/// </summary>
		public static bool IsFileProvider(string ualProviderName)
        {
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("Excel", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("Microsoft Excel 2007", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("CSV", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("Access2007", StringComparison.OrdinalIgnoreCase);
        }
		
		/// <summary>
		/// Covers both SQL Server keys, "sql" and "sql2005", which RegisterProviders binds to
		/// different database types.
		/// </summary>
		public static bool IsMSSQLProvider(string ualProviderName)
        {
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("sql", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("sql2005", StringComparison.OrdinalIgnoreCase);
		}
		
		/// <summary>
		/// Matches against the Oracle label constant, so the accepted key is "Oracle" in any
		/// casing.
		/// </summary>
		public static bool IsOracleSQLProvider(string ualProviderName)
        {
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals(PROVIDER_FRIENDLYNAME_ORACLE, StringComparison.OrdinalIgnoreCase);
        }
		
		public static bool IsMySQLProvider(string ualProviderName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals(PROVIDER_FRIENDLYNAME_MYSQL, StringComparison.OrdinalIgnoreCase);
        }		
		
		public static bool IsAbacusProvider(string ualProviderName)
        {
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals("Abacus", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Ten names count as SQL: MySql, Oracle, sql, sql2005, QuickBooks, PostgreSQL, RedShift,
		/// HerokuPostgres, QuickBase and SalesForce. Hive, SQLite, ODBC and OleDb do not.
		/// </summary>
		public static bool IsSQLProvider(string ualProviderName)
        {
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals(PROVIDER_FRIENDLYNAME_MYSQL, StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals(PROVIDER_FRIENDLYNAME_ORACLE, StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("sql", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("QuickBooks", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("PostgreSQL", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("RedShift", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("HerokuPostgres", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("QuickBase", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("SalesForce", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("sql2005", StringComparison.OrdinalIgnoreCase);
        }

		/// <summary>
		/// Only five names pass: MySql, Oracle, sql, sql2005 and, through IsHydraProvider, Hive.
		/// </summary>
		public static bool IsAccumulativeProvider(string ualProviderName)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			return ualProviderName.Equals(PROVIDER_FRIENDLYNAME_MYSQL, StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals(PROVIDER_FRIENDLYNAME_ORACLE, StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("sql", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("sql2005", StringComparison.OrdinalIgnoreCase) || IsHydraProvider(ualProviderName);
		}

        /// <summary>
        /// This list includes "SQLite", the provider of the local store.
        /// </summary>
        public static bool IsIndependentProvider(string ualProviderName)
        {
            // Twelve names pass: Abacus, both OLAP keys, MySql, SQLite, both SQL Server keys,
            // QuickBooks, PostgreSQL, RedShift, HerokuPostgres and Oracle. QuickBase and
            // SalesForce, though counted by IsSQLProvider, are absent here.
            PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
            return ualProviderName.Equals("Abacus", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("MSOlap8", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("MSOlap9", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals(PROVIDER_FRIENDLYNAME_MYSQL, StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("SQLite", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("sql", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("sql2005", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("QuickBooks", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("PostgreSQL", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("RedShift", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals("HerokuPostgres", StringComparison.OrdinalIgnoreCase) || ualProviderName.Equals(PROVIDER_FRIENDLYNAME_ORACLE, StringComparison.OrdinalIgnoreCase);
        }

		/// <summary>
		/// Upper-cases the name and looks it up: "sql2005" becomes "SQL2005" and yields "MS SQL
		/// Server 2005-2008", while an unknown key yields null. This overload has no guard for the
		/// unregistered state, so calling it before RegisterProviders throws NullReferenceException
		/// from the null dictionary.
		/// </summary>
		public static string GetProviderFriendlyNameDetailed(string ualProviderName)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			string r = null;
			_providerNamesDetailed.TryGetValue(ualProviderName.ToUpper(), out r);
			return r;
		}
				
		/// <summary>
		/// Same lookup in the short-name dictionary, where "MSOlap8" and "MSOlap9" both give "MS
		/// Analysis Services". The same RegisterProviders precondition applies.
		/// </summary>
		public static string GetProviderFriendlyName(string ualProviderName)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(ualProviderName, "ualProviderName");
			string r = null;
			_providerNames.TryGetValue(ualProviderName.ToUpper(), out r);
			return r;
		}

		/// <summary>
		/// The document overloads read isdoc.Provider and delegate to the string predicates. A
		/// document whose Provider is null or empty therefore still fails there, after the document
		/// itself has passed VerifyNotNull.
		/// </summary>
		public static bool IsGoogleSpreadsheet(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return ProvidersService.IsGoogleSpreadsheet(isdoc.Provider);
		}

		public static bool IsAccessProvider(InformationSourceDocument isdoc)
        {
            PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
            return ProvidersService.IsAccessProvider(isdoc.Provider);
		}
		
		public static bool IsWebServiceProvider(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return ProvidersService.IsWebServiceProvider(isdoc.Provider);
		}

		public static bool IsZohoCRMProvider(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return ProvidersService.IsZohoCRMProvider(isdoc.Provider);
		}

		public static bool IsAmazonS3Provider(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return ProvidersService.IsAmazonS3Provider(isdoc.Provider);
		}

		public static bool IsAmazonCloudFrontProvider(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return ProvidersService.IsAmazonCloudFrontProvider(isdoc.Provider);
		}
		
		public static bool IsExcelProvider(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return ProvidersService.IsExcelProvider(isdoc.Provider);
		}

		public static bool IsSQLProvider(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return ProvidersService.IsSQLProvider(isdoc.Provider);
		}

		/// <summary>
		/// Same test as IsGoogleSpreadsheet(InformationSourceDocument), under a second name.
		/// </summary>
		public static bool IsGoogleSpreadsheetProvider(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return ProvidersService.IsGoogleSpreadsheet(isdoc.Provider);
		}

		/// <summary>
		/// A data-source document is judged by the Provider of its Parent information source.
		/// </summary>
		public static bool IsGoogleSpreadsheetProvider(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			return ProvidersService.IsGoogleSpreadsheet(dsdoc.Parent.Provider);
		}

		/// <summary>
		/// A runtime DataSource is judged by the UalProviderName of its ParentConnection, without
		/// going through the manager.
		/// </summary>
		public static bool IsGoogleSpreadsheetProvider(Prism.Libraries.QuestionComposition.Data.DataSource dsource)
		{
			PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
			return ProvidersService.IsGoogleSpreadsheet(dsource.ParentConnection.UalProviderName);
		}

		public static bool IsAbacusProvider(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return ProvidersService.IsAbacusProvider(isdoc.Provider);
		}

		public static bool IsAbacusProvider(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			return ProvidersService.IsAbacusProvider(dsdoc.Parent.Provider);
		}

		public static bool IsFileProvider(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return ProvidersService.IsFileProvider(isdoc.Provider);
		}

		/// <summary>
		/// Returns "N/A" when RegisterProviders has not run, null when the provider has no detailed
		/// label, and the label otherwise. Callers therefore see two different results that are not
		/// labels.
		/// </summary>
		public static string GetProviderFriendlyNameDetailed(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			if (_providerNamesDetailed == null)
			{
				return "N/A";
			}
			string r = null;
			_providerNamesDetailed.TryGetValue(isdoc.Provider.ToUpper(), out r);
			return r;
		}
				
		/// <summary>
		/// Declared as an extension method, so it can be called as isdoc.GetProviderFriendlyName().
		/// Like the detailed version, it returns "N/A" before RegisterProviders has run and null
		/// for an unknown provider.
		/// </summary>
		public static string GetProviderFriendlyName(this InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			if (_providerNamesDetailed == null)
			{
				return "N/A";
			}
			string r = null;
			_providerNames.TryGetValue(isdoc.Provider.ToUpper(), out r);
			return r;
		}

		/// <summary>
		/// Looks the data source up through the manager returned by
		/// InformationSourceManagerDocument.GetManager() and checks the result with the overload
		/// matching its type. IsAbacusProvider(DataSource), by contrast, reads
		/// ParentConnection.UalProviderName directly.
		/// </summary>
		public static bool IsAccessProvider(Prism.Libraries.QuestionComposition.Data.DataSource dsource)
        {
			PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
			return ProvidersService.IsAccessProvider(InformationSourceManagerDocument.GetManager().GetDataSource(dsource));
		}

		public static bool IsAbacusProvider(Prism.Libraries.QuestionComposition.Data.DataSource datasource)
		{
			PrismNullArgumentException.VerifyNotNull(datasource, "datasource");
			return ProvidersService.IsAbacusProvider(datasource.ParentConnection.UalProviderName);
		}

		/// <summary>
		/// Passes dsdoc.Parent on to the overload for its type, which in turn tests that parent's
		/// provider.
		/// </summary>
		public static bool IsAccessProvider(DataSourceDocument dsdoc)
        {
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			return ProvidersService.IsAccessProvider(dsdoc.Parent);
		}
		
		/// <summary>
		/// Same manager lookup as IsAccessProvider(DataSource); the Excel and SQL overloads for
		/// DataSource follow the same path.
		/// </summary>
		public static bool IsAmazonS3Provider(Prism.Libraries.QuestionComposition.Data.DataSource dsource)
		{
			PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
			return ProvidersService.IsAmazonS3Provider(InformationSourceManagerDocument.GetManager().GetDataSource(dsource));
		}

		public static bool IsAmazonS3Provider(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			return ProvidersService.IsAmazonS3Provider(dsdoc.Parent);
		}

		public static bool IsAmazonCloudFrontProvider(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			return ProvidersService.IsAmazonCloudFrontProvider(dsdoc.Parent);
		}
		
		public static bool IsZohoCRMProvider(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			return ProvidersService.IsZohoCRMProvider(dsdoc.Parent);
		}
		
		public static bool IsExcelProvider(Prism.Libraries.QuestionComposition.Data.DataSource dsource)
		{
			PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
			return ProvidersService.IsExcelProvider(InformationSourceManagerDocument.GetManager().GetDataSource(dsource));
		}
		
		public static bool IsExcelProvider(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			return ProvidersService.IsExcelProvider(dsdoc.Parent);
		}
				
		public static bool IsSQLProvider(Prism.Libraries.QuestionComposition.Data.DataSource dsource)
		{
			PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
			return ProvidersService.IsSQLProvider(InformationSourceManagerDocument.GetManager().GetDataSource(dsource));
		}

		public static bool IsSQLProvider(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			return ProvidersService.IsSQLProvider(dsdoc.Parent);
		}
		
		public static bool IsFileProvider(DataSourceDocument dsdoc)
        {
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			return ProvidersService.IsFileProvider(dsdoc.Parent);
		}

		/// <summary>
		/// Reads the IsOlap flag of the data source's parent connection rather than matching a
		/// provider name as IsOlapProvider does.
		/// </summary>
		public static bool ISOlapProvider(Prism.Libraries.QuestionComposition.Data.DataSource dsource)
		{
			PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
			return dsource.ParentConnection.IsOlap;
		}
				
		/// <summary>
		/// Same flag, read from the document's UalConnection.
		/// </summary>
		public static bool ISOlapProvider(InformationSourceDocument isdoc)
		{
			PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
			return isdoc.UalConnection.IsOlap;
		}
				
		/// <summary>
		/// Checks for the unregistered state before reading the Parent's Provider. It returns "N/A"
		/// in that case and null for a provider without a detailed label.
		/// </summary>
		public static string GetProviderFriendlyNameDetailed(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			string r = null;
			if (_providerNamesDetailed == null)
			{
				return "N/A";
			}
			_providerNamesDetailed.TryGetValue(dsdoc.Parent.Provider.ToUpper(), out r);
			return r;
		}

		/// <summary>
		/// Returns "N/A" while _providerNames is null; otherwise it returns the short label of the
		/// Parent's Provider, or null when there is none.
		/// </summary>
		public static string GetProviderFriendlyName(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			string r = null;
			if (_providerNames == null)
			{
				return "N/A";
			}
			_providerNames.TryGetValue(dsdoc.Parent.Provider.ToUpper(), out r);
			return r;
		}
	}
}
