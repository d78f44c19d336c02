/*
 * Static front for a local embedded database. It keeps a MANIFEST table that maps user-defined
 * table names to GUID-named physical tables, with last-modified and last-accessed times.
 * RegisterTable and UnregisterTable add and remove manifest rows and drop the physical tables,
 * while GetTableInfo and GetPhysicalName read the manifest. Most of these methods first check the
 * manifest with Exists, which also drops a manifest whose layout does not match. Connection and
 * status properties pass through to a LocalDatabase that the static constructor creates as
 * SqlExpress.
 */
using System;
using System.Collections.Generic;


using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;


using Prism.Libraries.QuestionComposition.EmbeddedDatabase.SqlExpress;
using Prism.Libraries.QuestionComposition.EmbeddedDatabase.Exceptions;

namespace Prism.Libraries.QuestionComposition.EmbeddedDatabase
{
    public abstract class EmbeddedDatabase
    {
        private const string NULL_REPLACEMENT_STRING = @"(N\A)";
        /// <summary>
        /// These values are used only as selectors that ConvertColumnEnumToColumnName turns into
        /// column names, not as column positions.
        /// </summary>
        protected enum ManifestColumn
        {
            LastModified = 1,
            LastAccessed = 2,
            PhysicalTableName = 3,
            UserDefinedName = 4
        }

        /// <summary>
        /// Reads and writes the MANIFEST table through an IStorageDatabase. Row cells run in the
        /// order last modified, last accessed, physical name, user-defined name, matching the
        /// Columns definition.
        /// </summary>
        protected class ManifestTable
        {
            public const string MANIFEST_TABLE_NAME = "MANIFEST";

            public const string COLUMN_LAST_MODIFIED = "LAST_MODIFIED";
            public const string COLUMN_LAST_ACCESSED = "LAST_ACCESSED";
            public const string COLUMN_PHYSICAL_TABLE_NAME = "PHYSICAL_TABLE_NAME";
            public const string COLUMN_USER_DEFINED_NAME = "USER_DEFINED_NAME";

            private IStorageDatabase database;

            /// <summary>
            /// Builds a new column set on every read; Exists and GetEmptyTable both compare against
            /// or copy this layout, in this order.
            /// </summary>
            private static DataColumnDictionary Columns
            {
                get
                {
                    return new DataColumnDictionary() {
                        { COLUMN_LAST_MODIFIED, System.Data.SqlDbType.DateTime, 8 } ,
                        { COLUMN_LAST_ACCESSED, System.Data.SqlDbType.DateTime, 8 } ,
                        { COLUMN_PHYSICAL_TABLE_NAME, System.Data.SqlDbType.NVarChar, 36 } ,
                        { COLUMN_USER_DEFINED_NAME, System.Data.SqlDbType.NVarChar, 100 }
                    };
                }
            }

            /// <summary>
            /// Any value outside the four members yields null.
            /// </summary>
            private static string ConvertColumnEnumToColumnName(ManifestColumn column)
            {
                if (column == ManifestColumn.LastAccessed)
                {
                    return ManifestTable.COLUMN_LAST_ACCESSED;
                }
                else if (column == ManifestColumn.LastModified)
                {
                    return ManifestTable.COLUMN_LAST_MODIFIED;
                }
                else if (column == ManifestColumn.PhysicalTableName)
                {
                    return ManifestTable.COLUMN_PHYSICAL_TABLE_NAME;
                }
                else if (column == ManifestColumn.UserDefinedName)
                {
                    return ManifestTable.COLUMN_USER_DEFINED_NAME;
                }
                else
                {
                    return null;
                }
            }

            internal ManifestTable(IStorageDatabase database)
            {
                this.database = database;
            }

            public void CreateNew()
            {
                //Create Table
                Table table = this.GetEmptyTable();

                string userDefinedNameColumn = ManifestTable.ConvertColumnEnumToColumnName(ManifestColumn.UserDefinedName);

                //Create unque index for User_Defined_Name
                string indexName = "IX_" + ManifestTable.MANIFEST_TABLE_NAME + "_" + userDefinedNameColumn;
                TableIndex userDefinedNameIndex = new TableIndex(indexName, table.Name, false, true);

                userDefinedNameIndex.Columns.Add(ManifestTable.Columns[userDefinedNameColumn]);
                table.Indexes.Add(userDefinedNameIndex);


                database.CreateTable(table);
            }

            public void Clear()
            {
                database.EmptyTable(MANIFEST_TABLE_NAME);

            }
            public void Insert(String physicalTableName, DateTime embeddedTableLastAccessed, DateTime embeddedTableLastModified, String userDefinedName)
            {
                DataRowCollection values = new DataRowCollection();
                Table t = this.GetEmptyTable();
                // Values must follow the column order, so modified comes before accessed even
                // though the parameters list accessed first.
                t.DataRows.Add(new Object[] { embeddedTableLastModified, embeddedTableLastAccessed, physicalTableName, userDefinedName });
                this.database.AppendTable(t);
            }

            /// <summary>
            /// Sets one column to a value in every row whose filter column equals the filter value;
            /// both columns are picked by enum.
            /// </summary>
            public void Update(ManifestColumn columnToUpdate, Object updatedValue, ManifestColumn filterColumn, Object filterColumnValue)
            {
                String converedColumnToUpdate = ManifestTable.ConvertColumnEnumToColumnName(columnToUpdate);
                String converedFilterColumn = ManifestTable.ConvertColumnEnumToColumnName(filterColumn);



                this.database.UpdateRows(ManifestTable.MANIFEST_TABLE_NAME, converedColumnToUpdate, updatedValue,
                    converedFilterColumn, filterColumnValue);

            }

            public void DeleteBy(ManifestColumn column, string value)
            {
                String convertedColumn = ManifestTable.ConvertColumnEnumToColumnName(column);

                this.database.DeleteRows(ManifestTable.MANIFEST_TABLE_NAME, convertedColumn, value);
            }

            /// <summary>
            /// Checks to see if manifest exists and is in the correct format. If it does exist, but is not the correct format, it will automatically drop it and return false.
            /// </summary>
            public bool Exists()
            {
                // Verify that the attribute mode table exists.
                if (this.database.TableExists(MANIFEST_TABLE_NAME) == false)
                {
                    return false;
                }

                // The table is kept only if its column count, names, data types and sizes all
                // match Columns; any mismatch drops it and returns false, after which callers
                // create it again.
                ITableSchema schema = this.database.GetTableSchema(MANIFEST_TABLE_NAME);

                // Verify that MANIFEST table contains a minimum number of columns.
                if (schema.DataColumns.Count != ManifestTable.Columns.Count)
                {
                    this.database.DeleteTable(ManifestTable.MANIFEST_TABLE_NAME);
                    return false;
                }

                // Verify that MANIFEST table contains all of the required columns.
                for (int i = 0; i < ManifestTable.Columns.Count; i++)
                {
                    if (schema.DataColumns.Contains(ManifestTable.Columns[i].Name) == false)
                    {
                        this.database.DeleteTable(ManifestTable.MANIFEST_TABLE_NAME);
                        return false;
                    }

                    IDataColumn column = schema.DataColumns[ManifestTable.Columns[i].Name];
                    if (column.DataType != ManifestTable.Columns[i].DataType)
                    {
                        this.database.DeleteTable(ManifestTable.MANIFEST_TABLE_NAME);
                        return false;
                    }

                    if (column.DataSize != ManifestTable.Columns[i].DataSize)
                    {
                        this.database.DeleteTable(ManifestTable.MANIFEST_TABLE_NAME);
                        return false;

                    }
                }

                return true;
            }

            /// <summary>
            /// Will check to see if a record with the specified column's value exists.
            /// </summary>
            public bool Contains(ManifestColumn column, String value)
            {
                string convertedColumn = ManifestTable.ConvertColumnEnumToColumnName(column);
                ITable table = this.database.SelectRows(ManifestTable.MANIFEST_TABLE_NAME, convertedColumn, value);

                // True when the selection holds at least one row.
                return table.DataRows.MoveNext();
            }

            public EmbeddedTableInfoCollection Select(ManifestColumn column, String columnValue)
            {
                EmbeddedTableInfoCollection embeddedTableInfos = new EmbeddedTableInfoCollection();
                string convertedColumn = ManifestTable.ConvertColumnEnumToColumnName(column);
                ITable table = this.database.SelectRows(ManifestTable.MANIFEST_TABLE_NAME, convertedColumn, columnValue);

                // A null date cell becomes new DateTime(0). Each row's installed flag is true only
                // if its physical table currently exists.
                while (table.DataRows.MoveNext() == true)
                {
                    IDataRow row = table.DataRows.CurrentRow;

                    DateTime lastAccessed = new DateTime(0), lastModified = new DateTime(0);
                    if (row[0] != null)
                    {
                        lastModified = (DateTime)row[0];
                    }
                    if (row[1] != null)
                    {
                        lastAccessed = (DateTime)row[1];
                    }
                    string physicalTableName = (String)row[2];
                    string userDefinedName = (String)row[3];
                    Boolean isInstalled = this.database.TableExists(physicalTableName);

                    embeddedTableInfos.Add(new EmbeddedTableInfo(lastModified, lastAccessed, physicalTableName, userDefinedName, isInstalled));

                }
                
                return embeddedTableInfos;
            }

            /// <summary>
            /// Returns a MANIFEST table with the manifest columns and no rows, used both to create
            /// the table and to carry rows for appending.
            /// </summary>
            public Table GetEmptyTable()
            {
                Table table = new Table(ManifestTable.MANIFEST_TABLE_NAME);
                table.DataColumns.AddRange(ManifestTable.Columns);
                return table;
            }

            internal IStorageDatabase Database
            {
                get
                {
                    return this.database;
                }
                set
                {
                    // The setter rejects null, whereas the constructor accepts it, as the static
                    // instance below shows.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    this.database = value;
                }
            }
        }

        /// <summary>
        /// Shared by every static method of EmbeddedDatabase.
        /// </summary>
        private static ManifestTable manifestTable = new ManifestTable(null);
        private static LocalDatabase localDatabase;

        protected abstract bool GetIsInstalled();
        protected abstract bool GetIsRunning();

        /// <summary>
        /// Returns null for a null name, a missing or mismatched manifest, or an unregistered name;
        /// otherwise returns the first matching row's physical name.
        /// </summary>
        protected static string GetPhysicalName(string userDefinedName)
        {

            if (userDefinedName == null)
            {
                return null;
            }
            if (manifestTable.Exists() == false)
            {
                return null;
            }

            EmbeddedTableInfoCollection embeddedTableInfos = manifestTable.Select(ManifestColumn.UserDefinedName, userDefinedName);
            if (embeddedTableInfos.Count == 0)
            {
                return null;
            }

            return embeddedTableInfos[0].PhysicalTableName;
        }
        /// <summary>
        /// Physical names are fresh GUID strings, 36 characters long, which fits the 36-character
        /// column.
        /// </summary>
        protected static string CreateNewPhysicalName()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The default Enable and Disable do nothing and report success.
        /// </summary>
        public virtual bool Enable()
        {
            return true;
        }

        public virtual bool Disable()
        {
            return true;
        }

        /// <summary>
        /// Quietly returns on a null name. An unregistered name changes nothing, apart from
        /// creating the manifest if it was missing.
        /// </summary>
        public static void UnregisterTable(string tableName)
        {
            if (tableName == null)
            {
                return;
            }

            if (manifestTable.Exists() == false)
            {
                manifestTable.CreateNew();
            }

            StorageDatabase embeddedDatabase = EmbeddedDatabase.localDatabase.GetStorageDatabase();
            EmbeddedTableInfo embeddedTableInfo = EmbeddedDatabase.GetTableInfo(tableName);
            if (embeddedTableInfo != null)
            {

                // The physical name is read before the row is deleted, since GetPhysicalName finds
                // it through that row.
                string physicalName = EmbeddedDatabase.GetPhysicalName(tableName);
                manifestTable.DeleteBy(ManifestColumn.UserDefinedName, tableName);

                if (tableName != null)
                {
                    // A DatabaseException while dropping the physical table is swallowed, so the
                    // manifest row stays removed even if the table was already gone.
                    try
                    {
                        embeddedDatabase.DeleteTable(physicalName);
                    }
                    catch (DatabaseException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Registers a user-defined name and returns its physical table name. A name registered
        /// again keeps its old physical name, but the old row and table are removed first.
        /// </summary>
        public static string RegisterTable(string tableName)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }

            StorageDatabase embeddedDatabase = EmbeddedDatabase.localDatabase.GetStorageDatabase();
            string physicalName = EmbeddedDatabase.CreateNewPhysicalName();
            if (manifestTable.Exists() == false)
            {
                manifestTable.CreateNew();
            }
            else
            {
                // The registered-name check runs only when the manifest already existed, since a
                // newly created manifest has no rows.
                if (manifestTable.Contains(ManifestColumn.UserDefinedName, tableName) == true)
                {
                    EmbeddedTableInfo embeddedTableInfo = EmbeddedDatabase.GetTableInfo(tableName);
                    
                    //Delete old index
                    manifestTable.DeleteBy(ManifestColumn.UserDefinedName, tableName);
                    embeddedDatabase.DeleteTable(embeddedTableInfo.PhysicalTableName.ToString());

                    // Reuses the existing physical name in place of the GUID generated above.
                    physicalName = embeddedTableInfo.PhysicalTableName;
                }
            }

            // Both timestamps start at the fixed value 1800-01-01 written in the code.
            manifestTable.Insert(physicalName, new DateTime(1800,1,1), new DateTime(1800,1,1), tableName);
            return physicalName;
        }

        public static IStorageDatabase GetStorageDatabase()
        {
            return EmbeddedDatabase.localDatabase.GetStorageDatabase();
        }

        /// <summary>
        /// Creates the manifest if it is missing, then returns the first row for the name, or null
        /// when the name is null or unregistered.
        /// </summary>
        public static EmbeddedTableInfo GetTableInfo(string tableName)
        {
            StorageDatabase embeddedDatabase = EmbeddedDatabase.localDatabase.GetStorageDatabase();
            if (tableName == null)
            {
                return null;
            }
            if (manifestTable.Exists() == false)
            {
                manifestTable.CreateNew();
            }

            EmbeddedTableInfoCollection embeddedTableInfos = manifestTable.Select(ManifestColumn.UserDefinedName, tableName);
            if (embeddedTableInfos.Count == 0)
            {
                return null;
            }

            return embeddedTableInfos[0];            
        }

        public static bool IsInstalled
        {
            get
            {
                return localDatabase.IsInstalled;
            }
        }

        public static bool IsRunning
        {
            get
            {
                return localDatabase.IsRunning;
            }
        }

        public String ServerName
        {
            get
            {
                return localDatabase.ServerName;
            }
        }

        public static String Database
        {
            get
            {
                return localDatabase.Database;
            }
        }

        public static String UserName
        {
            get
            {
                return localDatabase.UserName;
            }
        }

        public static String Password
        {
            get
            {
                return localDatabase.Password;
            }
        }

        /// <summary>
        /// The local database is always SqlExpress and is created once, before any static member is
        /// used.
        /// </summary>
        static EmbeddedDatabase()
        {
            EmbeddedDatabase.localDatabase = new SqlExpress.SqlExpress();
        }
        protected EmbeddedDatabase()
        {
        }
    }
}
