/*
 * Describes AdWords report tables and fields from two XML definition files that are embedded in
 * the assembly and mirrored into a resources folder. Flags kept through FlagsService decide
 * whether the disk copies are rewritten from the embedded ones or kept. Table schemas are built
 * from these definitions, with alternate fields left out. ExecuteReportReader resolves a table and
 * its columns to report fields, queues one AdwordsAsyncReport per client email, and wraps the
 * queue in an AdwordsDataReader.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using System.IO;
using System.Reflection;
using Google.Api.Ads.Common.Util.Reports;
using Prism.Runtime.Base.Exceptions;
using System.Collections.Concurrent;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using RenneTia.Shared;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords {
	/// <summary>
	/// Routes TableWhereColumnQuery to AdwordsAccQueryRunner. TableByRangeQuery is both the default
	/// query and the one run by AdwordsRangeQueryRunner.
	/// </summary>
	[QueryRunner(typeof (TableWhereColumnQuery), typeof(AdwordsAccQueryRunner))]
	[DefaultQuery(typeof (TableByRangeQuery))]
	[QueryRunner(typeof (TableByRangeQuery),typeof(AdwordsRangeQueryRunner))]
	public class AdwordsDatabase : AnalyticDatabase {
		public const string PROVIDER = "GoogleAdwords";
		private static readonly string FieldsPath = Path.Combine(AppStatics.ResourcesFolder, @"Google\Adwords\Adwords.Fields.xml");
        private static readonly string FieldsPathFolder = Path.Combine(AppStatics.ResourcesFolder, @"Google\Adwords");
        private static readonly string TablesPath = Path.Combine(AppStatics.ResourcesFolder, @"Google\Adwords\Adwords.Tables.xml");

		public const string FLAG_TO_BACKUP_FILES_FIELDS = "GAdwordsFields";
        /// <summary>
        /// GetTablesXml writes this flag; GetFieldsXml and LoadXMLDefinitions read it to decide
        /// whether the fields file is recopied.
        /// </summary>
        public const string FLAG_TO_OVERWRITE_FILES_FIELDS = "GAdwordsFieldsOverwrite";
        public const string FLAG_TO_BACKUP_FILES_TABLES = "GAdwordsTables";
        private static readonly string FieldsEmbeddedPath = "Prism.Libraries.QuestionComposition.Databases.Google.Adwords.Adwords.Fields.xml";
        private static readonly string TablesEmbeddedPath = "Prism.Libraries.QuestionComposition.Databases.Google.Adwords.Adwords.Tables.xml";
		AdwordsConnectionProperties connectionProps;

		public string TableDefFilePath {
			// Built on DefaultDataLocation, not on the ResourcesFolder base that TablesPath uses.
			get { return Path.Combine(RenneTia.Shared.SharedHelper.DefaultDataLocation, @"Google\Adwords\Adwords.Tables.xml"); }
		}
		public AdwordsDatabase(AdwordsConnectionProperties cp) {
			PrismNullArgumentException.VerifyNotNull(cp, "cp");
			connectionProps = cp;
			UserName = cp.Email;
			Password = cp.Password;
			Culture  = cp.Culture;
			databaseName = "Google Adwords";
			serverName = "Google Adwords";
		}
		/// <summary>
		/// Without a Schema, fields come from the loaded definitions in the order of columns. A
		/// missing table is rethrown with its name in the message.
		/// </summary>
		private void LoadTabelsAndFieldsFromXml(string tableName, IEnumerable<System.Data.DataColumn> columns, out string realTableName, out string aggregationType, out XmlFieldCollection xfields) {
			realTableName = null;
			aggregationType = null;
			xfields = new XmlFieldCollection();

			if (connectionProps.Schema == null) {
				XmlTableCollection tables;
				XmlTable table;

				try {
					tables = LoadXMLDefinitions(null, null);
				} catch (Exception ex) {
					throw new Exception("Error loading tables from XML", ex);
				}

				try {
					table = tables[tableName];
				} catch (Exception ex) {
					throw new Exception("Table '" + tableName + "' not found in XML", ex);
				}

				realTableName = table.Properties["report_type"].Value;
				aggregationType = table.Properties["aggregation_type"].Value;
				foreach (System.Data.DataColumn column in columns) {
					xfields.Add(table.Fields[column.ColumnName]);
				}
			} else {
				// With a Schema, fields keep the schema's order and requested names that have no
				// field element are dropped. Duplicate column names make ToDictionary throw
				// ArgumentException.
				var columnMap = columns.ToDictionary(c => c.ColumnName);
				realTableName = connectionProps.Schema.Attribute("report_type").Value;
				aggregationType = connectionProps.Schema.Attribute("aggregation_type").Value;
				foreach (var field in connectionProps.Schema.Descendants("field").Where(f => columnMap.ContainsKey(f.Attribute("name").Value)))
				{
					xfields.Add(new XmlField(field));
				}
			}
		}

		private static void VerifyXmlDirectoryExists() {
			string path = Path.Combine(AppStatics.ResourcesFolder, @"Google\Adwords");
			if (!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}
		}

		public static DateTime GetSchemaLastModified() {
			// A missing file contributes the calendar minimum, so the result is the later of the
			// two write times, or the minimum if neither file exists.
			DateTime ret = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
			DateTime retField = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
            if (File.Exists(TablesPath)) ret = File.GetLastWriteTime(TablesPath);
			if (File.Exists(FieldsPath)) retField = File.GetLastWriteTime(FieldsPath);
			return new DateTime(Math.Max(ret.Ticks, retField.Ticks));
		}

        public static XElement GetTablesXml()
        {
            // When there is no disk copy or the backup flag is unset, an existing file is moved
            // aside under a timestamped name and the embedded tables are saved in its place.
            // Otherwise the embedded tables replace the disk copy only if they cover every table
            // name in it; if not, the disk copy is returned, and the overwrite-fields flag records
            // which case was taken.
            XElement result = null;
            VerifyXmlDirectoryExists();
            bool? backupTable = FlagsService.Get(FLAG_TO_BACKUP_FILES_TABLES);
            using (Stream tablesStream = typeof(AdwordsDatabase).Assembly.GetManifestResourceStream(TablesEmbeddedPath))
            {
                using (var tablesReader = XmlReader.Create(tablesStream))
                {
                    result = XElement.Load(tablesReader);

                    if (!File.Exists(TablesPath) || !backupTable.HasValue) {
                        if (File.Exists(TablesPath))
                        {
                            File.Move(TablesPath, System.IO.Path.Combine(FieldsPathFolder, DateTime.Now.ToString("yyyyMMdd_hhmmss") + "Tables.xml"));
                        }
                        result.Save(TablesPath);
                        FlagsService.Set(FLAG_TO_BACKUP_FILES_TABLES, true);
                    }
                    else
                    {
                        var resultOrginal = XElement.Load(TablesPath);
                        if (CompareXelemntsTable(resultOrginal, result))
                        {
                            result.Save(TablesPath);
                            FlagsService.Set(FLAG_TO_OVERWRITE_FILES_FIELDS, false);
                        }
                        else
                        {
                            result = resultOrginal;
                            FlagsService.Set(FLAG_TO_OVERWRITE_FILES_FIELDS, true);
                        }
                    }
                }
            }
            return result;
        }

        public static bool CompareXelemntsTable(XElement resultOrginal, XElement resultNew)
        {
            // Returns true when every table name in resultOrginal also appears in resultNew. For
            // example, an original with A and B against a new one with only A gives false. Any
            // exception is swallowed and the value reached so far is returned.
            bool result = true;
            try
            {
                var t1 = resultNew.Elements("table").Select(t => t.Attribute("name").Value.ToString());
                Dictionary<string, string> list = new Dictionary<string, string>();
                foreach (var tName in t1)
                {
                    if (!list.ContainsKey(tName))
                    {
                        list.Add(tName, tName);
                    }
                }
                var t2 = resultOrginal.Elements("table").Select(t => t.Attribute("name").Value.ToString());
                foreach (var tName in t2)
                {
                    if (!(list.ContainsKey(tName)))
                    {
                        result = false;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }


		public static XElement GetFieldsXml() {
			// Recopies the embedded fields when there is no disk copy or the overwrite flag is
			// unset, deleting the old file first. Otherwise it loads the disk copy.
			XElement result = null;
			VerifyXmlDirectoryExists();
            bool? overwriteFields = FlagsService.Get(FLAG_TO_OVERWRITE_FILES_FIELDS);
            if (!File.Exists(FieldsPath) || !overwriteFields.HasValue)
            {
                using (Stream fieldsStream = typeof(AdwordsDatabase).Assembly.GetManifestResourceStream(FieldsEmbeddedPath))
                {
                    using (var fieldsReader = XmlReader.Create(fieldsStream))
                    {
                        result = XElement.Load(fieldsReader);
                        if (File.Exists(FieldsPath))
                        {
                            File.Delete(FieldsPath);
                        }
                        result.Save(FieldsPath);
                    }
                    if (!overwriteFields.HasValue)
                    {
                        FlagsService.Set(FLAG_TO_BACKUP_FILES_FIELDS, true);
                    }
                }
			} else {
				result = XElement.Load(FieldsPath);
			}
			return result;
		}


		/// <summary>
		/// Initializes xml definitions and checking if xml is up to date. 
		/// </summary>
		XmlTableCollection LoadXMLDefinitions(Stream tablesStream, Stream fieldsStream) {
			// Both callers in this class pass null for both streams, so the definitions always
			// come from the disk copies.
			VerifyXmlDirectoryExists();
	          XElement tableResult = GetTablesXml();
            
            bool? overwriteFields = FlagsService.Get(FLAG_TO_OVERWRITE_FILES_FIELDS);
            // GetTablesXml has just set the flag. When it is false, meaning the embedded tables
            // covered the disk ones, the fields file is recopied and the flag is set to true;
            // later loads then reuse the disk copy.
            bool check = (!overwriteFields.HasValue || !overwriteFields.Value || !File.Exists(FieldsPath));

			if (fieldsStream == null) {
				if (check)  {
				    // The delete must run first because FileMode.CreateNew throws if the file
				    // already exists.
				    if (File.Exists(TablesPath)) {
						File.Delete(FieldsPath); 

					}
					var assembly = Assembly.GetExecutingAssembly();
					var contStream = assembly.GetManifestResourceStream(FieldsEmbeddedPath);
					var dstStream = new FileStream(FieldsPath, FileMode.CreateNew);
					try {
						AppTools.Copy(contStream, dstStream, 32000);
						FlagsService.Set(FLAG_TO_OVERWRITE_FILES_FIELDS, true);
					} finally {
						contStream.Close();
						dstStream.Close();
					}
				}
				fieldsStream = new FileStream(FieldsPath, FileMode.Open);
			}

			if (tablesStream == null) {
				// The tables file is copied only when missing, because GetTablesXml has already
				// decided its content.
				if (!File.Exists(TablesPath)) {
					var assembly = Assembly.GetExecutingAssembly();
					var contStream = assembly.GetManifestResourceStream(TablesEmbeddedPath);
					var dstStream = new FileStream(TablesPath, FileMode.CreateNew);
					try {
						AppTools.Copy(contStream, dstStream, 32000);
					} finally {
						contStream.Close();
						dstStream.Close();
					}
				}
				tablesStream = new FileStream(TablesPath, FileMode.Open);
			}
			return XmlTableCollection.Load(tablesStream, fieldsStream);
		}

		DataColumn GetDataColumn(XmlTable xTable, string columnName) {
			// ClientEmail is not in the definitions and always gets an NVarChar column of 100.
			// Decimal fields use 15 and 9 in place of the field's Size.
			if (columnName == "ClientEmail") {
				return new DataColumn("ClientEmail","ClientEmail",SqlDbType.NVarChar,100);
			}
			var field = xTable.Fields[columnName];
			if (field.DBType == SqlDbType.Decimal) {
				return new DataColumn(field.Name, field.Name, field.DBType, 15, 9);
			}
			return new DataColumn(field.Name, field.Name, field.DBType, field.Size);

		} 

		// returns raw tables
		protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes) {
			XmlTableCollection tables = LoadXMLDefinitions(null, null);
			List<TableSchema> tableSchemas = new List<TableSchema>();
			for (int i = 0; i < tables.Count; i++) {
				XmlTable table = tables[i];
				TableSchema tableSchema = new TableSchema(ProviderName, DatabaseName, table.Name, DateTime.MinValue, DateTime.MinValue, "", "");
				if (fetchColumns) {
					for (int j = 0; j < table.Fields.Count; j++) {
						XmlField field = table.Fields[j];
						// Fields flagged is_alternate are left out of every schema.
						if (field.Properties["is_alternate"].Value == "true") {
							continue;
						}
						DataColumn col = GetDataColumn(table, field.Name);
						tableSchema.DataColumns.Add(col);
					}
				}
				tableSchemas.Add(tableSchema);
			}
			return tableSchemas;
		}

		protected override TableSchema GetTableSchema2(String tableName) {
			XmlTable table = LoadXMLDefinitions(null, null)[tableName];
			TableSchema tableSchema = new TableSchema(ProviderName, "Google Analytics", tableName, DateTime.MinValue, DateTime.MinValue, "", "");
			tableSchema.AccumulatingFieldName = table.AccumulateBy;
			bool tmp;
			// A missing or unparsable cross_client value leaves tmp false.
			Boolean.TryParse(table.Properties.TryGetValue("cross_client"), out tmp);
			tableSchema.CrossClient = tmp;
			for (int j = 0; j < table.Fields.Count; j++) {
				XmlField field = table.Fields[j];
				if (field.Properties["is_alternate"].Value == "true") continue;
				DataColumn col = GetDataColumn(table, field.Name);
				tableSchema.DataColumns.Add(col);
			}
			return tableSchema;
		}

		protected override TableSchema GetRawTableSchema(String tableName) {
			return GetTableSchema2(tableName);
		}

		internal override IExceptionProvider GetExceptionProvider() {
			return new AdwordsExceptionProvider();
		}

		public override IDbConnection GetPreparedConnection() {
			return new AdwordsConnection();
		}

		public override string ProviderName {
			get { return PROVIDER; }
		}

		public override Prism.Libraries.QuestionComposition.Databases.ConnectionProperties ConnectionProperties {
			get { return connectionProps; }
		}

		public override DateTime TableLastModified(string tableName) {
			// Always returns DateTime.MinValue, whatever the table.
			return DateTime.MinValue;
		}

		public override void OpenConnection() {
			base.OpenConnection();
		}

		public override void CloseConnection() {
			base.CloseConnection();
		}

		public AdwordsDataReader ExecuteReportReader(string tableName, IEnumerable<System.Data.DataColumn> columns, DateTime start, DateTime end) {
			// 1. Products an XmlFieldCollection from the table name and columns in input
			string realTableName;
			string aggregationType;
			XmlFieldCollection xfields;
			// xfields follows the order of columns in the no-Schema branch, and the reader's
			// values array is indexed the same way.
			LoadTabelsAndFieldsFromXml(tableName, columns, out realTableName, out aggregationType, out xfields);

			////////////////////////////////////////////////////////////////////////////////////////////////////

			// 2. Fetch data from Adwords

			// Iterate the client emails, and queue a report for each.
			ConcurrentQueue<AdwordsAsyncReport> awReportsQueueBuffer = new ConcurrentQueue<AdwordsAsyncReport>();
			connectionProps.FixEmailPassworCompetablity();
            // Each email gets its own copy of the connection properties with a one-element
            // ClientEmails, so each report covers one client. Rows reach the reader in the order
            // of ClientEmails, and an empty list makes the reader's constructor throw
            // ArgumentException.
            foreach (string email in connectionProps.ClientEmails) {
                AdwordsConnectionProperties tmp = new AdwordsConnectionProperties() {
                   Email = connectionProps.Email,
                   Password = connectionProps.Password,
                   Culture = connectionProps.Culture,
                   CrossClient = connectionProps.CrossClient,
                   DeveloperToken = connectionProps.DeveloperToken,  
                   ClientEmails = new string[] { email }      
                };

                AdwordsAsyncReport awReport = new AdwordsAsyncReport(xfields, tmp, realTableName, aggregationType, tableName,start,end,0,null,tmp.CrossClient
                    );
                awReportsQueueBuffer.Enqueue(awReport); 
            }
            ////////////////////////////////////////////////////////////////////////////////////////////////////

            // 3. Return a data reaedr
            return new AdwordsDataReader(awReportsQueueBuffer,connectionProps.ClientEmails, xfields);
		}
	}
}
