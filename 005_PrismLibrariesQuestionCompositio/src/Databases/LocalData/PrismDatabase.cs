/*
 * Static front end to the local database that holds embedded tables. The static constructor
 * chooses the SQLite-backed LocalDatabase once per process, and every static member delegates to
 * it: server, database, credentials, installed and running state, new table names, and the
 * StorageDatabase used for reads and writes. The nested ManifestTable wraps one IStorageDatabase
 * and manages a MANIFEST table that maps user-defined table names to physical table names, with
 * modified and accessed times. CreateNewDatabase(true) resets the database through the backend and
 * then creates an empty manifest table in it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prism.Libraries.QuestionComposition.Databases.LocalData.Manifests;
using Prism.Libraries.QuestionComposition.Databases.LocalData.SQLiteEmbedded;
using Prism.Libraries.QuestionComposition.Databases.LocalData.SqlExpress;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;
using Prism.Libraries.QuestionComposition.Databases.SQLite;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData
{
    public abstract class PrismDatabase
    {
        /// <summary>
        /// Values start at 1 and only select column names through ConvertColumnEnumToColumnName;
        /// they are not positions. Row positions in Select are zero-based and follow the Columns
        /// order: LastModified 0, LastAccessed 1, PhysicalTableName 2, UserDefinedName 3.
        /// </summary>
        protected enum ManifestColumn
        {
            LastModified = 1,
            LastAccessed = 2,
            PhysicalTableName = 3,
            UserDefinedName = 4
        }

        protected class ManifestTable
        {
            public const string MANIFEST_TABLE_NAME = "MANIFEST";
            public const string COLUMN_LAST_MODIFIED = "LAST_MODIFIED";
            public const string COLUMN_LAST_ACCESSED = "LAST_ACCESSED";
            public const string COLUMN_PHYSICAL_TABLE_NAME = "PHYSICAL_TABLE_NAME";
            public const string COLUMN_USER_DEFINED_NAME = "USER_DEFINED_NAME";

            private IStorageDatabase database;
            /// <summary>
            /// Builds a new dictionary on every read. Its order fixes the column order of the table
            /// that gets created and of the values in Insert. The physical-name width of 36 fits a
            /// GUID string in the default format that GetNewTableName produces.
            /// </summary>
            private static DataColumnDictionary Columns
            {
                get
                {
                    DataColumnDictionary Columns = new DataColumnDictionary
                                                       {
                                                           {COLUMN_LAST_MODIFIED, SqlDbType.DateTime, 8},
                                                           {COLUMN_LAST_ACCESSED, SqlDbType.DateTime, 8},
                                                           {COLUMN_PHYSICAL_TABLE_NAME, SqlDbType.NVarChar, 36},
                                                           {COLUMN_USER_DEFINED_NAME, SqlDbType.NVarChar, 100}
                                                       };

                    return Columns;
                }
            }

            /// <summary>
            /// Returns null for any value outside the four members, and callers pass that null on
            /// to the storage calls.
            /// </summary>
            private static string ConvertColumnEnumToColumnName(ManifestColumn column)
            {
                if (column == ManifestColumn.LastAccessed)
                    return COLUMN_LAST_ACCESSED;

                if (column == ManifestColumn.LastModified)
                    return COLUMN_LAST_MODIFIED;

                if (column == ManifestColumn.PhysicalTableName)
                    return COLUMN_PHYSICAL_TABLE_NAME;

                if (column == ManifestColumn.UserDefinedName)
                    return COLUMN_USER_DEFINED_NAME;

                return null;
            }

            internal ManifestTable(IStorageDatabase database)
            {
                this.database = database;
            }

            /// <summary>
            /// Builds the manifest schema and adds an index on the user-defined name before
            /// creating the table. The index name is composed from the table and column names,
            /// giving IX_MANIFEST_USER_DEFINED_NAME.
            /// </summary>
            public void CreateNew()
            {
                Table table = GetEmptyTable();

                string columnUserDefinedName = ConvertColumnEnumToColumnName(ManifestColumn.UserDefinedName);
                string indexName = string.Concat("IX_", ManifestTable.MANIFEST_TABLE_NAME, "_", columnUserDefinedName);
                TableIndex index = new TableIndex(indexName, table.Name, false, true); //make sure they are unique
                index.Columns.Add(ManifestTable.Columns[columnUserDefinedName]);
                table.Indexes.Add(index);   

                database.CreateTable(table);
            } 

            public void Clear()
            {
                database.EmptyTable(MANIFEST_TABLE_NAME);
            }

            /// <summary>
            /// Appends a one-row table with the manifest schema. The values go in column order, so
            /// the last modified time is placed before the last accessed time, although the
            /// parameters list the accessed time first.
            /// </summary>
            public void Insert(string physicalTableName, DateTime embeddedTableLastAccessed, DateTime embeddedTableLastModified, string userDefinedName)
            {
                DataRowCollection rows = new DataRowCollection();

                Table table = GetEmptyTable();
                table.DataRows.Add(new object[] { embeddedTableLastModified, embeddedTableLastAccessed, physicalTableName, userDefinedName });

                database.AppendTable(table);
            }

            /// <summary>
            /// Sets one column on the rows matched by another column's value. For example,
            /// Update(LastAccessed, now, PhysicalTableName, name) stamps the access time of one
            /// physical table.
            /// </summary>
            public void Update(ManifestColumn columnToUpdate, object updatedValue, ManifestColumn filterColumn, object filterColumnValue)
            {
                string columnN = ConvertColumnEnumToColumnName(columnToUpdate);
                string filterColumnName = ConvertColumnEnumToColumnName(filterColumn);
                database.UpdateRows(MANIFEST_TABLE_NAME, columnN, updatedValue, filterColumnName, filterColumnValue);
            }

            public void DeleteBy(ManifestColumn column, string value)
            {
                string nameN = ConvertColumnEnumToColumnName(column);
                database.DeleteRows(MANIFEST_TABLE_NAME, nameN, value);
            }


            /// <summary>
            /// Returns true only when MANIFEST exists with the expected column count and every
            /// expected column matches by name, data type and size. On any mismatch it deletes the
            /// table and returns false, which leaves the way clear for CreateNew. For example, a
            /// table without USER_DEFINED_NAME has three columns, fails the count check and is
            /// dropped.
            /// </summary>
            public bool Exists()
            {
                if (!database.TableExists(MANIFEST_TABLE_NAME))
                    return false;

                ITableSchema tableSchema = database.GetTableSchema(MANIFEST_TABLE_NAME);

                if (tableSchema.DataColumns.Count != Columns.Count) //the table probably exists but the version is older
                {
                    //don't care if this OP succeeds
                    database.DeleteTable(MANIFEST_TABLE_NAME);
                    return false;
                }

                // With the counts equal, a renamed column is caught by the name check, a changed
                // type by the type check, and a resized NVarChar by the size check.
                for (int i = 0; i < Columns.Count; i++)
                {

                    //check for the columns existence
                    if (!tableSchema.DataColumns.Contains(Columns[i].Name))
                    {
                        database.DeleteTable(MANIFEST_TABLE_NAME);

                        return false;
                    }

                    //check for the DataType
                    IDataColumn dataColumn = tableSchema.DataColumns[Columns[i].Name];
                    if (dataColumn.DataType != Columns[i].DataType)
                    {
                        //don't care if this OP succeeds
                        database.DeleteTable(MANIFEST_TABLE_NAME);
 
                        return false;
                    }

                    //check for the DataSize
                    if (dataColumn.DataSize != Columns[i].DataSize)
                    {
                        //don't care if this OP succeeds
                        database.DeleteTable(MANIFEST_TABLE_NAME);

                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// True when at least one row holds the value in the given column; the result set is
            /// advanced only to its first row.
            /// </summary>
            public bool Contains(ManifestColumn column, string value)
            {
                string columnn = ConvertColumnEnumToColumnName(column);
                ITable results = database.SelectRows(MANIFEST_TABLE_NAME, columnn, value);

                return (results.DataRows.MoveNext());
            }

            /// <summary>
            /// Returns one EmbeddedTableInfo per matching row, reading cells by position in the
            /// Columns order. It makes one TableExists call per row to set PhysicalTableExists. A
            /// null time becomes new DateTime(0), while the two names are cast directly to string.
            /// </summary>
            public EmbeddedTableInfoCollection Select(ManifestColumn column, string columnValue)
            {
                EmbeddedTableInfoCollection tableInfos = new EmbeddedTableInfoCollection();

                string columnn = ConvertColumnEnumToColumnName(column);
                ITable results = database.SelectRows(MANIFEST_TABLE_NAME, columnn, columnValue);

                while (results.DataRows.MoveNext())
                {
                    IDataRow row = results.DataRows.CurrentRow;

                    DateTime lastAccessed = new DateTime(0);
                    DateTime lastModified = new DateTime(0);

                    if (row[0] != null)
                        lastModified = (DateTime)row[0];

                    if (row[1] != null)
                        lastAccessed = (DateTime)row[1];

                    string physicalName = (string)row[2];
                    string userName = (string)row[3];
                    bool physicalTableExists = database.TableExists(physicalName);

                    tableInfos.Add(new EmbeddedTableInfo(lastModified, lastAccessed, physicalName, userName, physicalTableExists));
                }

                return tableInfos;
            }

            /// <summary>
            /// Each call returns a new MANIFEST table object with the four columns but no rows or
            /// indexes; CreateNew and Insert both start from it.
            /// </summary>
            public Table GetEmptyTable()
            {
                Table table = new Table(MANIFEST_TABLE_NAME);

                table.DataColumns.AddRange(Columns);

                return table;
            }

            /// <summary>
            /// The setter rejects null, but the constructor stores its argument without that check.
            /// </summary>
            internal IStorageDatabase Database
            {
                get
                {
                    return database;
                }
                set
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    database = value;
                }
            }
        }

        private const string NULL_REPLACEMENT_STRING = "(N\\A)";

        /// <summary>
        /// Shared by every static member and fixed to the SQLite implementation by the static
        /// constructor.
        /// </summary>
        private static LocalDatabase localDatabase; 

        /// <summary>
        /// Each read returns a new TablesManifest, and ColumnsManifest below does the same, so no
        /// manifest state is kept between reads.
        /// </summary>
        private Manifests.TablesManifest TablesManifest
        {
            get
            {
                return new Manifests.TablesManifest();
            }
        }

        private Manifests.ColumnsManifest ColumnsManifest
        {
            get
            {
                return new Manifests.ColumnsManifest();
            }
        }

        /// <summary>
        /// Runs once, before the first static member is used. The SQLite backend reports itself as
        /// installed and running, so its CreateNewDatabase is called every time the type is
        /// initialized.
        /// </summary>
        static PrismDatabase()
        {
            localDatabase = new SQLiteEmbedded.SQLiteEmbedded();

            if (localDatabase.IsInstalled && localDatabase.IsRunning)
            {
                localDatabase.CreateNewDatabase();
            }
        }

        /// <summary>
        /// Does nothing unless areYouSure is true. Otherwise the backend recreates its database
        /// first and a manifest table is then created in the storage database. The order matters
        /// because the manifest has to land in the fresh database.
        /// </summary>
        public static void CreateNewDatabase(bool areYouSure)
        {
            if (!areYouSure)
                return;

            //this will delete and create new database
            localDatabase.CreateNewDatabase();

            IStorageDatabase storageDatabase = GetStorageDatabase();

            PrismDatabase.ManifestTable manifestTable = new PrismDatabase.ManifestTable(storageDatabase);
            manifestTable.CreateNew();
        }

        internal static string GetNewTableName()
        {
            return localDatabase.GetNewTableName();
        }

        /// <summary>
        /// Returns a new StorageDatabase from the backend on each call.
        /// </summary>
        public static StorageDatabase GetStorageDatabase()
        {
            StorageDatabase database ;

                database = localDatabase.GetStorageDatabase(); 

            
            return database;
        }

        /// <summary>
        /// These properties read straight through to the backend chosen by the static constructor.
        /// With SQLiteEmbedded, UserName and Password are both null.
        /// </summary>
        public static bool IsInstalled
        {
            get
            {
                return (localDatabase.IsInstalled);
            }
        }

        public static bool IsRunning
        {
            get
            {
               return (localDatabase.IsRunning);
            }
        }

        public static string Server
        {
            get
            {
                return (localDatabase.ServerName);
            }
        }

        public static string Database
        {
            get
            {
                return (localDatabase.Database);
            }
        }

        public static string UserName
        {
            get
            {
                return (localDatabase.UserName);                    
            }
        }

        public static string Password
        {
            get
            {
                return (localDatabase.Password);                  
            }
        }
    }
}
