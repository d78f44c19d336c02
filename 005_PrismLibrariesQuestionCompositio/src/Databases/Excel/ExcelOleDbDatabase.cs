/*
 * Connects to an Excel workbook through OLE DB and describes its sheets as TableSchema objects.
 * OpenConnection builds its connection with GetPreparedConnection; if the workbook is locked, it
 * first copies it to the temp folder and connects to the copy, which Dispose deletes. Schema
 * methods query the OLE DB Tables rowset and turn each named row into a TableSchema through
 * GetBasicSchemas. When columns are wanted, they query the Columns rowset and attach the supported
 * columns through AddColumnsToSchemas. ResolveTableName maps a user-facing sheet name to the name
 * OLE DB reports. The attributes register table and SQL queries with their runners, with table
 * queries as the default.
 */
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;

namespace Prism.Libraries.QuestionComposition.Databases.Excel
{
    /// <summary>
    /// Represents an Excel 2007/2003 database to which a connection can be initiated.
    /// </summary>
    [QueryRunner(typeof(TableQuery), typeof(ExcelOleDbTableQueryRunner))]
    [DefaultQuery(typeof(TableQuery))]
    [QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
    public class ExcelOleDbDatabase : Prism.Libraries.QuestionComposition.Databases.AnalyticDatabase
    {
        private const string PROPERTY_TABLETYPE = "TableType";

        /// <summary>
        /// Workbook path as given; its extension selects the OLE DB Extended Properties.
        /// </summary>
        protected string fileName;

        /// <summary>
        /// Path of the temp copy of a locked workbook; it stays null unless OpenConnection made a
        /// copy, and Dispose deletes the file.
        /// </summary>
        protected string tempFilename;

        protected string filePassword;

        public override string ProviderName
        {
            get
            {
                return "Excel";
            }
        }

        /// <summary>
        /// Gets the ConnectionProperties of this Database
        /// </summary>
        public override Databases.ConnectionProperties ConnectionProperties
        {
            // Builds a new FileConnectionProperties on each call from the original path (never the
            // temp copy), the base password and the culture, with an empty string as the fourth
            // argument.
            get
            {
                return new Databases.FileConnectionProperties(this.ProviderName, this.fileName, base.Password, string.Empty, base.Culture);
            }
        }

        /// <summary>
        /// Takes the path and password from the properties, then applies their culture.
        /// </summary>
        public ExcelOleDbDatabase(Databases.FileConnectionProperties cp) : this(cp.Path, cp.Password)
        {
            base.Culture = cp.Culture;
        }

        /// <summary>
        /// serverName and userName are not used; only the file name and password are passed on.
        /// </summary>
        public ExcelOleDbDatabase(string serverName, string fileName, string userName, string filePassword) : this(fileName, filePassword)
        {
        }

        public ExcelOleDbDatabase(string fileName, string filePassword)
        {
            this.databaseName = fileName;
            this.fileName = fileName;
            this.filePassword = filePassword;
            // The first row is read as field names, matching HDR=YES in GetPreparedConnection.
            base.firstRowAsFieldsName = true;
        }

        /// <summary>
        /// Reads only Tables[0], expected to be an OLE DB Tables rowset, and makes one TableSchema
        /// for each row whose TABLE_NAME is not null. TABLE_TYPE is stored under "TableType", or
        /// "Unknown" when it is not a string, such as DBNull.
        /// </summary>
        private System.Collections.Generic.List<TableSchema> GetBasicSchemas(System.Data.DataSet dataSet)
        {
            List<TableSchema> tableSchemas = new List<TableSchema>();
            DataTable table = dataSet.Tables[0];
            for (int i = 0; i < table.Rows.Count; i++)
            {
                object tableName = table.Rows[i]["TABLE_NAME"];
                object tableType = table.Rows[i]["TABLE_TYPE"];
                if (tableName != null && tableName != System.DBNull.Value)
                {
                    TableSchema tableSchema = new TableSchema(this.ProviderName, this.DatabaseName, tableName.ToString(), System.DateTime.MinValue, System.DateTime.MinValue, string.Empty, null);
                    if (tableType is string)
                    {
                        tableSchema.Properties.Add("TableType", tableType as string);
                    }
                    else
                    {
                        tableSchema.Properties.Add("TableType", "Unknown");
                    }
                    tableSchemas.Add(tableSchema);
                }
            }
            return tableSchemas;
        }

        /// <summary>
        /// Indexes the schemas by schema name joined to table name, or by table name alone when the
        /// schema name is null. It then adds a column for each Columns-rowset row whose table is in
        /// that index. Two schemas with the same key make Dictionary.Add throw ArgumentException.
        /// </summary>
        private void AddColumnsToSchemas(List<TableSchema> schemas, DataTable dataTable)
        {
            string key;
            Dictionary<string, TableSchema> schemasByName = new Dictionary<string, TableSchema>(schemas.Count);
            for (int i = 0; i < schemas.Count; i++)
            {
                TableSchema schema = schemas[i];
                if (schema.SchemaName == null)
                {
                    key = schema.TableName;
                }
                else
                {
                    key = string.Concat(schema.SchemaName, schema.TableName);
                }
                schemasByName.Add(key, schema);
            }
            for (int j = 0; j < dataTable.Rows.Count; j++)
            {
                System.Data.DataRow row = dataTable.Rows[j];
                object tableName = row["TABLE_NAME"];
                object schemaName = row["TABLE_SCHEMA"];
                if (tableName != null && tableName != System.DBNull.Value && tableName is string)
                {
                    string tableNameText = tableName as string;
                    string schemaNameText = schemaName as string;
                    // Builds the key the same way as the index above; a DBNull TABLE_SCHEMA is not
                    // a string and becomes null, so "Sheet1$" keys as "Sheet1$".
                    string fullName = (schemaNameText != null ? string.Concat(schemaNameText, tableNameText) : tableNameText);
                    TableSchema tableSchema = null;
                    if (schemasByName.TryGetValue(fullName, out tableSchema))
                    {
                        string columnName = (string)row["COLUMN_NAME"];
                        OleDbType oleDbType = (OleDbType)row["DATA_TYPE"];
                        bool supported = true;
                        System.Data.SqlDbType sqlDbType = System.Data.SqlDbType.NVarChar;
                        try
                        {
                            // A type the mapper cannot handle throws; that column is dropped
                            // instead of failing the whole schema.
                            sqlDbType = Prism.Libraries.QuestionComposition.Databases.SqlDbTypeMapper.FromAccess2007TypeName(oleDbType);
                        }
                        catch (System.Exception)
                        {
                            supported = false;
                        }
                        // Columns whose COLUMN_FLAGS value equals 234 are also dropped.
                        if ((long)row["COLUMN_FLAGS"] == (long)234)
                        {
                            supported = false;
                        }
                        if (supported)
                        {
                            object maxLength = row["CHARACTER_MAXIMUM_LENGTH"];
                            object precision = row["NUMERIC_PRECISION"];
                            object scale = row["NUMERIC_SCALE"];
                            DataColumn dataColumn = new DataColumn(columnName, columnName, sqlDbType, 0);
                            tableSchema.DataColumns.Add(dataColumn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Base disposal runs before the temp copy is deleted; a failed delete is ignored and
        /// leaves the file in place.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (this.tempFilename != null)
            {
                try
                {
                    File.Delete(this.tempFilename);
                }
                catch
                {
                }
            }
        }

        public override void OpenConnection()
        {
            // Any existing connection object, open or not, blocks a second open.
            if (this.connection != null)
            {
                throw new System.InvalidOperationException("Database is already connected.");
            }
            // The message uses databaseName, which the constructors set to the same path.
            if (!File.Exists(this.fileName))
            {
                throw new System.IO.FileNotFoundException(string.Format("The file, {0}, was not found.", this.databaseName));
            }
            // A locked workbook is copied to the temp folder under its own file name, overwriting
            // any earlier copy there. The connection then uses the copy, because
            // GetPreparedConnection prefers tempFilename.
            if (CommonFunctions.IsFileLocked(this.fileName))
            {
                this.tempFilename = Path.Combine(Path.GetTempPath(), Path.GetFileName(this.fileName));
                File.Copy(this.fileName, this.tempFilename, true);
                // Clearing ReadOnly on the copy lets Dispose delete it, since File.Delete throws
                // on read-only files.
                File.SetAttributes(this.tempFilename, File.GetAttributes(this.tempFilename) & ~FileAttributes.ReadOnly);
            }
            // tempFilename has to be set before this call for the copy to be used.
            this.connection = this.GetPreparedConnection();
            try
            {
                this.connection.Open();
                this.isConnected = true;
            }
            catch (System.Exception exception)
            {
                // On failure the connection is closed and dropped, so OpenConnection can be called
                // again. The exception provider may turn the error into a DatabaseException;
                // otherwise the original is rethrown with its stack trace.
                this.connection.Close();
                this.connection = null;
                Prism.Libraries.QuestionComposition.Databases.Exceptions.DatabaseException databaseException = this.GetExceptionProvider().Connectivity(exception);
                if (databaseException != null)
                {
                    throw databaseException;
                }
                throw;
            }
        }

        /// <summary>
        /// Filters both rowsets on restriction index 2, which is TABLE_NAME in the OLE DB Tables
        /// and Columns restriction order, and returns the first match. An unknown name leaves the
        /// list empty, so basicSchemas[0] throws ArgumentOutOfRangeException.
        /// </summary>
        protected override Prism.Libraries.QuestionComposition.Databases.TableSchema GetRawTableSchema(string tableName)
        {
            if (tableName == null)
            {
                throw new System.ArgumentNullException("tableName");
            }
            OleDbConnection oleDbConnection = (OleDbConnection)this.connection;
            object[] restrictions = new object[4];
            restrictions[2] = tableName;
            DataTable oleDbSchemaTable = oleDbConnection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, restrictions);
            // The rowset is wrapped in a DataSet because GetBasicSchemas reads Tables[0].
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(oleDbSchemaTable);
            List<Prism.Libraries.QuestionComposition.Databases.TableSchema> basicSchemas = this.GetBasicSchemas(dataSet);
            object[] columnRestrictions = new object[4];
            columnRestrictions[2] = tableName;
            DataTable dataTable = oleDbConnection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Columns, columnRestrictions);
            this.AddColumnsToSchemas(basicSchemas, dataTable);
            return basicSchemas[0];
        }

        /// <summary>
        /// Builds the schema the same way as GetRawTableSchema.
        /// </summary>
        protected override Prism.Libraries.QuestionComposition.Databases.TableSchema GetTableSchema2(string tableName)
        {
            if (tableName == null)
            {
                throw new System.ArgumentNullException("tableName");
            }
            OleDbConnection oleDbConnection = (OleDbConnection)this.connection;
            object[] restrictions = new object[4];
            restrictions[2] = tableName;
            DataTable oleDbSchemaTable = oleDbConnection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, restrictions);
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(oleDbSchemaTable);
            List<Prism.Libraries.QuestionComposition.Databases.TableSchema> basicSchemas = this.GetBasicSchemas(dataSet);
            object[] columnRestrictions = new object[4];
            columnRestrictions[2] = tableName;
            DataTable dataTable = oleDbConnection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Columns, columnRestrictions);
            this.AddColumnsToSchemas(basicSchemas, dataTable);
            return basicSchemas[0];
        }

        /// <summary>
        /// With no restrictions, every table the provider reports is returned. Columns are queried
        /// only when fetchColumns is set; otherwise the schemas have no DataColumns.
        /// </summary>
        protected override System.Collections.Generic.List<Prism.Libraries.QuestionComposition.Databases.TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            OleDbConnection oleDbConnection = (OleDbConnection)this.connection;
            object[] restrictions = new object[4];
            DataTable oleDbSchemaTable = oleDbConnection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, restrictions);
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(oleDbSchemaTable);
            List<Prism.Libraries.QuestionComposition.Databases.TableSchema> basicSchemas = this.GetBasicSchemas(dataSet);
            if (fetchColumns)
            {
                object[] columnRestrictions = new object[4];
                DataTable dataTable = oleDbConnection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Columns, columnRestrictions);
                this.AddColumnsToSchemas(basicSchemas, dataTable);
            }
            return basicSchemas;
        }

        /// <summary>
        /// Resolves the table names to its true table name.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        public string ResolveTableName(string tableName)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(tableName, "tableName");
            // An open connection is needed to read the provider's table list.
            if (!this.IsConnected)
            {
                throw new Prism.Libraries.QuestionComposition.Databases.Exceptions.DisconnectedDatabaseException(this.ProviderName, this.DatabaseName);
            }
            // A name that contains '$' keeps everything up to the first '$' and drops any later
            // '$', so "Sheet1$A1:B$5" becomes "Sheet1$A1:B5".
            int dollarIndex = tableName.IndexOf('$');
            if (dollarIndex > -1)
            {
                string prefix = tableName.Substring(0, dollarIndex + 1);
                string suffix = tableName.Substring(dollarIndex + 1, tableName.Length - dollarIndex - 1);
                return prefix + suffix.Replace("$", "");
            }
            // Otherwise the provider's table list is scanned in order. An exact match is returned
            // as is. A name that ends in '$' and starts with tableName is returned, so "Sheet1"
            // gives "Sheet1$". A quoted name is checked the same way inside its quotes, so "My
            // Sheet" gives "'My Sheet$'". Because StartsWith is a prefix test, "Sheet" also
            // matches "Sheet1$" if that is listed first.
            using (DataTable schema = ((OleDbConnection)this.UnderlyingConnection).GetSchema("TABLES"))
            {
                for (int i = 0; i < schema.Rows.Count; i++)
                {
                    string name = (string)schema.Rows[i]["TABLE_NAME"];
                    if (name.Equals(tableName))
                    {
                        return tableName;
                    }
                    if (name.EndsWith("$") && name.StartsWith(tableName))
                    {
                        return name.ToString();
                    }
                    if (name.StartsWith("'") && name.EndsWith("'"))
                    {
                        string unquoted = name.Substring(1, name.Length - 2);
                        if (unquoted.EndsWith("$") && unquoted.StartsWith(tableName))
                        {
                            return name.ToString();
                        }
                    }
                }
            }
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Gets the proper prepared connection
        /// </summary>
        /// <returns>The prepared connection to this specific object</returns>
        public override System.Data.IDbConnection GetPreparedConnection()
        {
            // Extension matching ignores case: .xlsx, .xlsb and .xlsm use Excel 12.0 properties,
            // .xls uses Excel 8.0, and any other extension throws NotImplementedException. Both
            // settings use HDR=YES and IMEX=0, and the whole Extended Properties value is
            // double-quoted because it contains semicolons.
            string extension = Path.GetExtension(this.fileName);
            string extendedProperties = null;
            string dataSource = this.fileName;
            // The temp copy, when OpenConnection has made one, replaces the locked original as the
            // data source.
            if (this.tempFilename != null)
            {
                dataSource = this.tempFilename;
            }
            if (extension.Equals(".xlsx", StringComparison.OrdinalIgnoreCase) || extension.Equals(".xlsb", StringComparison.OrdinalIgnoreCase) || extension.Equals(".xlsm", StringComparison.OrdinalIgnoreCase))
            {
                extendedProperties = "\"Excel 12.0;IMEX=0;HDR=YES;READONLY=TRUE\"";
            }
            else if (!extension.Equals(".xls", StringComparison.OrdinalIgnoreCase))
            {
                throw new System.NotImplementedException(string.Format("Unsupported file extension ('{0}').", extension));
            }
            else
            {
                extendedProperties = "\"Excel 8.0;IMEX=0;HDR=YES;READONLY=TRUE\"";
            }
            // The connection is returned unopened; OpenConnection opens it.
            return new OleDbConnection()
            {
                ConnectionString = string.Format("Provider=Microsoft.ACE.OLEDB.12.0; Data Source={0}; Extended Properties={1}", dataSource, extendedProperties)
            };
        }

        /// <summary>
        /// Gets the exception provider
        /// </summary>
        /// <returns>The exception provider</returns>
        internal override IExceptionProvider GetExceptionProvider()
        {
            // Each call returns a new provider.
            return new ExcelExceptionProvider();
        }
    }
}
