/*
 * Exposes Analytics reports as read-only tables for queries run through the TableByRangeQuery
 * runner registered in the attributes. Table schemas are rebuilt from the two XML definitions on
 * every call. The definitions load from the resources folder, or from the embedded copies, which
 * are written out on first use. ExecuteReportReader turns the requested columns into
 * comma-separated dimension and metric lists and opens the connection built from the stored
 * properties. It then hands a reader a delegate that fetches one page of one profile at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using global::Google.GData.Analytics;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Analytics
{
    /// <summary>
    /// Google Analytics reports of one or more profiles as tables. Tables and fields are defined
    /// by GAnalytics.Tables.xml / GAnalytics.Fields.xml (the XmlTableCollection format of the
    /// AdWords provider) in the resources folder, copied there from the embedded resources when
    /// missing. A field's response_value is its Analytics name (ga:...), is_metric="true" marks a
    /// metric (others are dimensions); the Site field is filled with the profile, not requested.
    /// </summary>
    [DefaultQuery(typeof(TableByRangeQuery))]
    [QueryRunner(typeof(TableByRangeQuery), typeof(GAnalyticsRangeQueryRunner))]
    public class GAnalyticsDatabase : AnalyticDatabase
    {
        public const string PROVIDER = GAnalyticsConnectionProperties.PROVIDER_NAME;
        /// <summary>
        /// Rows asked for per report request. The value is passed both to each GetDataFeed call and
        /// to the reader.
        /// </summary>
        public const int PageSize = 1000;
        public const int BufferSize = 2;
        private const string SiteField = "Site";

        /// <summary>
        /// Resolved once, when the type is first used, from the resources folder at that time.
        /// </summary>
        private static readonly string FolderPath = Path.Combine(AppStatics.ResourcesFolder, "Google", "Analytics");
        private static readonly string TablesPath = Path.Combine(FolderPath, "GAnalytics.Tables.xml");
        private static readonly string FieldsPath = Path.Combine(FolderPath, "GAnalytics.Fields.xml");
        private const string TablesEmbeddedPath = "Prism.Libraries.QuestionComposition.Databases.Google.Analytics.GAnalytics.Tables.xml";
        private const string FieldsEmbeddedPath = "Prism.Libraries.QuestionComposition.Databases.Google.Analytics.GAnalytics.Fields.xml";

        private readonly GAnalyticsConnectionProperties connectionProps;

        /// <summary>One report page of one profile.</summary>
        public class ProfileDataFeed
        {
            public ProfileDataFeed(DataFeed dataFeed, string profileName)
            {
                DataFeed = dataFeed;
                ProfileName = profileName;
            }

            public DataFeed DataFeed { get; private set; }

            public string ProfileName { get; private set; }
        }

        /// <summary>
        /// User name, password and culture are copied from the properties. Database and server
        /// names are fixed, whatever profiles are read.
        /// </summary>
        public GAnalyticsDatabase(GAnalyticsConnectionProperties cp)
        {
            PrismNullArgumentException.VerifyNotNull(cp, "cp");
            connectionProps = cp;
            UserName = cp.Email;
            Password = cp.Password;
            Culture = cp.Culture;
            databaseName = "Google Analytics";
            serverName = "Google Analytics";
        }

        #region Definitions

        /// <summary>The later write time of the two definition files (a missing file counts as the earliest date).</summary>
        public static DateTime GetSchemaLastModified()
        {
            // For example, with the tables file missing and the fields file present, MinValue is
            // compared with the fields file's time and that time is returned. With both files
            // missing, the result is DateTime.MinValue.
            DateTime tables = File.Exists(TablesPath) ? File.GetLastWriteTime(TablesPath) : DateTime.MinValue;
            DateTime fields = File.Exists(FieldsPath) ? File.GetLastWriteTime(FieldsPath) : DateTime.MinValue;
            return new DateTime(Math.Max(tables.Ticks, fields.Ticks));
        }

        public static XElement GetTablesXml()
        {
            return LoadDefinition(TablesPath, TablesEmbeddedPath);
        }

        public static XElement GetFieldsXml()
        {
            return LoadDefinition(FieldsPath, FieldsEmbeddedPath);
        }

        /// <summary>The copy in the resources folder; when missing, the embedded one, saved there first.</summary>
        private static XElement LoadDefinition(string path, string resourceName)
        {
            // An existing file wins, so edits to the copy in the resources folder override the
            // embedded definitions.
            if (File.Exists(path))
                return XElement.Load(path);

            using (Stream stream = typeof(GAnalyticsDatabase).Assembly.GetManifestResourceStream(resourceName))
            {
                // A missing embedded resource is reported against the file path, since that is
                // where the definition was looked for first.
                if (stream == null)
                    throw new FileNotFoundException("The Google Analytics definitions are missing.", path);
                XElement definition = XElement.Load(stream);
                // CreateDirectory does nothing when the folder exists. The first load creates the
                // folder and saves the copy that is used from then on.
                Directory.CreateDirectory(FolderPath);
                definition.Save(path);
                return definition;
            }
        }

        private static XmlTableCollection LoadXMLDefinitions()
        {
            using (var tables = new MemoryStream())
            using (var fields = new MemoryStream())
            {
                // XmlTableCollection.Load reads streams, so both definitions are saved to memory
                // and rewound before loading. Without the reset, it would read from the end of
                // each stream.
                GetTablesXml().Save(tables);
                GetFieldsXml().Save(fields);
                tables.Position = 0;
                fields.Position = 0;
                return XmlTableCollection.Load(tables, fields);
            }
        }

        private static DataColumn GetDataColumn(XmlField field)
        {
            // Decimal fields get fixed extra arguments instead of the field's Size.
            if (field.DBType == SqlDbType.Decimal)
                return new DataColumn(field.Name, field.Name, field.DBType, 15, 9);
            return new DataColumn(field.Name, field.Name, field.DBType, field.Size);
        }

        private TableSchema CreateTableSchema(XmlTable table, bool fetchColumns)
        {
            var tableSchema = new TableSchema(ProviderName, DatabaseName, table.Name, DateTime.MinValue, DateTime.MinValue, "", "");
            // Without fetchColumns, the schema has the table name but no columns.
            if (fetchColumns)
            {
                for (int j = 0; j < table.Fields.Count; j++)
                    tableSchema.DataColumns.Add(GetDataColumn(table.Fields[j]));
            }
            return tableSchema;
        }

        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            XmlTableCollection tables = LoadXMLDefinitions();
            var result = new List<TableSchema>();
            for (int i = 0; i < tables.Count; i++)
                result.Add(CreateTableSchema(tables[i], fetchColumns));
            return result;
        }

        /// <summary>
        /// Always builds columns and rereads both definition files on each call. GetRawTableSchema
        /// returns the same result.
        /// </summary>
        protected override TableSchema GetTableSchema2(string tableName)
        {
            return CreateTableSchema(LoadXMLDefinitions()[tableName], true);
        }

        protected override TableSchema GetRawTableSchema(string tableName)
        {
            return GetTableSchema2(tableName);
        }

        #endregion

        /// <summary>
        /// Reads the report of a table for every profile of the connection, one after the other,
        /// in pages of <see cref="PageSize"/> rows, with the given columns in their order.
        /// </summary>
        public GAnalyticsDataReader ExecuteReportReader(string tableName, IEnumerable<System.Data.DataColumn> columns, DateTime start, DateTime end)
        {
            // Columns are looked up by name in the table's fields, so xfields keeps the caller's
            // column order, Site included.
            XmlTable table = LoadXMLDefinitions()[tableName];
            var xfields = new XmlFieldCollection();
            foreach (System.Data.DataColumn column in columns)
                xfields.Add(table.Fields[column.ColumnName]);

            // Example: take columns Site, Date and Visits, where Date has response_value ga:date
            // and Visits has ga:visits with is_metric true. They give dimensions "ga:date" and
            // metrics "ga:visits", and Site is left out of the request.
            var requested = Enumerable.Range(0, xfields.Count).Select(i => xfields[i]).Where(f => f.Name != SiteField).ToList();
            string dimensions = string.Join(",", requested.Where(f => !IsMetric(f)).Select(f => f.Properties["response_value"].Value));
            string metrics = string.Join(",", requested.Where(IsMetric).Select(f => f.Properties["response_value"].Value));

            // Null profile ids become an empty array. The delegate then returns null on its first
            // call, and the predicate is false for index 0.
            string[] profileIDs = connectionProps.ProfileIDs ?? new string[0];
            // The opened connection is handed to the reader. The delegate uses the connection it
            // receives as an argument rather than capturing this one.
            var connection = (GAnalyticsConnection)GetOpenConnection();

            GAnalyticsDataReader.LoadDataFeedFunc load = (chunk, profileIndex, gAnalyticsConnection) =>
            {
                // Past the last profile, the delegate returns null instead of a feed.
                if (profileIndex >= profileIDs.Length)
                    return null;
                string profileID = profileIDs[profileIndex];
                // Start indexes are 1-based; the reader asks for chunk 0 first.
                DataFeed feed = gAnalyticsConnection.GetDataFeed(profileID, dimensions, metrics, start, end, Math.Max(1, chunk), PageSize);
                // The profile id, not its display name, is stored as ProfileName.
                return new ProfileDataFeed(feed, profileID);
            };
            return new GAnalyticsDataReader(xfields, load, index => index < profileIDs.Length, connection, BufferSize, PageSize);
        }

        private static bool IsMetric(XmlField field)
        {
            // A field without is_metric, or with any value other than true in any letter case,
            // counts as a dimension.
            return field.Properties.ContainsKey("is_metric") && string.Equals(field.Properties["is_metric"].Value, "true", StringComparison.OrdinalIgnoreCase);
        }

        internal override IExceptionProvider GetExceptionProvider()
        {
            return new GAnalyticsExceptionProvider();
        }

        public override IDbConnection GetPreparedConnection()
        {
            return new GAnalyticsConnection(connectionProps);
        }

        public override string ProviderName
        {
            get { return PROVIDER; }
        }

        public override ConnectionProperties ConnectionProperties
        {
            get { return connectionProps; }
        }

        /// <summary>
        /// No modification time is tracked for Analytics tables, so the earliest date is returned
        /// for every name.
        /// </summary>
        public override DateTime TableLastModified(string tableName)
        {
            return DateTime.MinValue;
        }
    }
}
