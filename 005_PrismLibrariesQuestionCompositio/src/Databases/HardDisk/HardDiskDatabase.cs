/*
 * Exposes a local directory tree as a single read-only table of files and directories.
 * HardDiskDatabase reports one table, builds a fixed twelve-column schema for it, and hands out a
 * HardDiskConnection whose Open only checks that the root directory exists. HardDiskDataReader
 * walks a directory depth-first: it returns the files of its own directory first, then recurses
 * into each subdirectory through a nested child reader, and it maps column ordinals to file
 * properties. HardDiskExceptionProvider wraps query execution and fetching failures in
 * QueryException.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using IO = System.IO;


namespace Prism.Libraries.QuestionComposition.Databases.HardDisk
{
    /// <summary>
    /// An implementation of the <see cref="Prism.Libraries.QuestionComposition.Databases.IDatabase"/> interface which exposes the files and directories on the local disk.
    /// </summary>
    public class HardDiskDatabase : AnalyticDatabase
    {
        /// <summary>
        /// Name of the only table that GetAllRawTables reports.
        /// </summary>
        public const string DIRECTORIES_AND_FILES_TABLE = "Directories & Files";
        /// <summary>
        /// Provider name returned by ProviderName.
        /// </summary>
        public const string PROVIDER = "HardDisk";

        /// <summary>
        /// Each constant is the position of a column in the schema built by GetTableSchema2, in the
        /// same order, and is an ordinal that HardDiskDataReader.GetValue switches on. For example,
        /// I_SIZE is 6 because Size is the seventh column added. If columns are added or reordered,
        /// these constants and the schema must change together.
        /// </summary>
        private const int I_NAME = 0,
            I_NAMEANDEXTENSION = 1,
            I_EXTENSION = 2,
            I_FULLNAME = 3,
            I_PARENTDIRECTORY = 4,
            I_TYPE = 5,
            I_SIZE = 6,
            I_READONLY = 7,
            I_HIDDEN = 8,
            I_DESCRIPTION = 9,
            I_DATEMODIFIED = 10,
            I_DATECREATED = 11;

        /// <summary>
        /// Directory path given to the constructor; each new connection is created from it.
        /// </summary>
        private String root;


        /// <summary>
        /// A new connection is built on every call and nothing is opened here, so a missing root
        /// directory is reported only when the connection's Open is called.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            HardDiskDatabase.HardDiskConnection connection = new HardDiskConnection(this.root);
            return connection;
        }

        /// <summary>
        /// The raw schema and the regular schema are the same here, because both come from
        /// GetTableSchema2.
        /// </summary>
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            return GetTableSchema2(tableName);
        }

        protected override TableSchema GetTableSchema2(string tableName)
        {
            // The schema does not depend on tableName, which is only copied into TableName.
            // Lengths are fixed: Name and Ext. is 50+20+1, that is 71 characters; Type takes its
            // length from I_DATEMODIFIED, which is 10; Size is a decimal column that passes 20 and
            // 5 to DataColumn.
            TableSchema schema = new TableSchema
            {
                TableName = tableName,
                DataColumns = {
                    { "Name", SqlDbType.NChar, 50 },
                    { "Name and Ext.", SqlDbType.NChar, 50+20+1 },
                    { "Extension", SqlDbType.NChar, 20 },
                    { "Full Name", SqlDbType.NChar, 200 },
                    { "Parent Dir", SqlDbType.NChar, 200 },
                    { "Type", SqlDbType.NChar, I_DATEMODIFIED },
                    new DataColumn("Size", "Size", SqlDbType.Decimal, 20, 5),
                    { "Read Only", SqlDbType.NChar, 5 },
                    { "Hidden", SqlDbType.NChar, 5 },
                    { "Description", SqlDbType.NChar, 50 },
                    { "Date Modified", SqlDbType.DateTime, 8 },
                    { "Date Created", SqlDbType.DateTime, 8 }
                    }
            };
            return schema;
        }

        protected override System.Collections.Generic.List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            // One table is returned whatever the flags are. Its TableSchema is created with only a
            // name, so fetchColumns and fetchIndexes change nothing; callers that need the columns
            // get them from GetTableSchema2.
            System.Collections.Generic.List<TableSchema> tables = new System.Collections.Generic.List<TableSchema>();
            TableSchema table = new TableSchema();
            table.TableName = DIRECTORIES_AND_FILES_TABLE;
            tables.Add(table);

            return tables;
        }

        /// <summary>
        /// No relationships between tables are reported; every call throws NotSupportedException.
        /// </summary>
        protected override System.Data.DataTable GetSchemaRelationshipDataTable(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, SlicerCollection filters, int restrictRows)
        {
            // The cast requires the inherited connection field to hold a HardDiskConnection.
            HardDiskDatabase.HardDiskConnection connection = (HardDiskConnection)this.connection;

            throw new NotSupportedException();
        }

        internal override IExceptionProvider GetExceptionProvider()
        {
            // Each call returns a new provider; the provider keeps no state.
            return new HardDiskExceptionProvider();
        }

        /// <summary>
        /// The root path serves as both the database name and the directory that connections wrap.
        /// A null root is rejected here, before any connection is created from it. The server name
        /// is a fixed display string.
        /// </summary>
        public HardDiskDatabase(String root)
        {
            if (root == null)
                throw new ArgumentNullException("root");

            this.databaseName = root;
            this.root = root;
            this.serverName = "This Computer";
        }

        public override System.DateTime TableLastModified(string tableName)
        {
            // No modification time is tracked, so every table name gets DateTime.MinValue.
            return System.DateTime.MinValue;
        }


        /// <summary>
        /// Gets the name of the provider.
        /// </summary>
        /// <value></value>
        /// <returns>The name of the provider.</returns>
        public override string ProviderName
        {
            get { return PROVIDER; }
        }

        /// <summary>
        /// Minimal connection over a DirectoryInfo: only Open, Close and Directory do work, and the
        /// other members throw.
        /// </summary>
        private class HardDiskConnection : System.Data.IDbConnection
        {
            private IO.DirectoryInfo directory;

            public HardDiskConnection(String directory)
            {
                if (directory == null)
                    throw new ArgumentNullException("directory");

                // DirectoryInfo only wraps the path; there is no disk access or existence check
                // until Open.
                this.directory = new IO.DirectoryInfo(directory);
            }

            public IO.DirectoryInfo Directory
            {
                get { return this.directory; }
            }

            #region IDbConnection Members

            public IDbTransaction BeginTransaction(IsolationLevel il)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public IDbTransaction BeginTransaction()
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public void ChangeDatabase(string databaseName)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Nothing is held open, so Close has nothing to release.
            /// </summary>
            public void Close()
            { }

            public string ConnectionString
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
                set { throw new System.Exception("The method or operation is not implemented."); }
            }

            public int ConnectionTimeout
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            public IDbCommand CreateCommand()
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public string Database
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            public void Open()
            {
                // Open only checks that the directory exists; it reads no entries and keeps no
                // handle. A missing directory raises DirectoryNotFoundException with the full path
                // as its message.
                if (!this.directory.Exists)
                    throw new IO.DirectoryNotFoundException(this.directory.FullName);
            }

            public ConnectionState State
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            #endregion
        }

        /// <summary>
        /// Forward-only reader over a directory tree. Each instance lists its own directory once
        /// and returns those files first. It then returns each subdirectory's rows through a child
        /// reader of the same type, so the whole tree comes out flattened, depth-first.
        /// </summary>
        private class HardDiskDataReader : IDataReader
        {
            /// <summary>
            /// Directory this reader lists; it is also reported as the parent for DirectoryInfo
            /// rows.
            /// </summary>
            private IO.DirectoryInfo directory;
            private IO.FileInfo[] files;
            private IO.DirectoryInfo[] subDirs;
            /// <summary>
            /// Both start at -1 so that the first Read moves to index 0.
            /// </summary>
            private int fileOrdinal,
                subDirOrdinal;
            private TableSchema schema;
            /// <summary>
            /// Current row that GetValue reads from. It is null before the first Read and after a
            /// child finishes.
            /// </summary>
            private object value;
            /// <summary>
            /// Reader for the subdirectory currently being walked, or null when none is active. It
            /// is created lazily, so a subdirectory is listed only when the walk reaches it.
            /// </summary>
            private HardDiskDataReader childReader;

            public HardDiskDataReader(IO.DirectoryInfo dirInfo, TableSchema schema)
            {
                if (dirInfo == null)
                    throw new ArgumentNullException("dirInfo");

                if (schema == null)
                    throw new ArgumentNullException("schema");

                this.directory = dirInfo;
                this.schema = schema;

                // The listings are taken once here, so files or folders added later are not seen.
                // GetFiles and GetDirectories throw if the directory is missing or cannot be read.
                this.files = dirInfo.GetFiles();
                this.subDirs = dirInfo.GetDirectories();
                this.fileOrdinal = -1;
                this.subDirOrdinal = -1;
                this.value = null;
                this.childReader = null;
            }

            #region IDataReader Members

            /// <summary>
            /// Releases the listings and closes the active child, which closes its own child in
            /// turn, so closing the top reader ends the whole chain.
            /// </summary>
            public void Close()
            {
                this.files = null;
                this.directory = null;
                this.subDirs = null;
                if (this.childReader != null)
                {
                    this.childReader.Close();
                    this.childReader = null;
                }
            }

            public int Depth
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            public System.Data.DataTable GetSchemaTable()
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public bool IsClosed
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            public bool NextResult()
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Example: a directory holds files a and b and one subdirectory S that contains file
            /// c. The first two Reads return a and b. The third finds fileOrdinal 2 past both
            /// files, creates a child for S and returns c. The fourth gets false from the child,
            /// closes it, finds no further subdirectory and returns false.
            /// </summary>
            public bool Read()
            {
                this.fileOrdinal++;
                if (this.fileOrdinal >= this.files.Length)
                {
                    // The loop lets a subdirectory that yields no rows at any depth be skipped,
                    // with the next one tried within the same call.
                    while (true)
                    {
                        if (this.childReader == null)
                        {
                            this.subDirOrdinal++;
                            if (this.subDirOrdinal >= this.subDirs.Length)
                                return false;

                            // The child shares the schema and lists the subdirectory in its own
                            // constructor.
                            this.childReader = new HardDiskDataReader(this.subDirs[this.subDirOrdinal], this.schema);
                        }
                        bool fetched = this.childReader.Read();
                        if (fetched)
                        {
                            // The current row is the child's FileInfo; GetValue reads the
                            // parent-directory field from the file itself.
                            this.value = this.childReader.value;
                            return true;
                        }
                        else
                        {
                            // The child is closed and dropped before the walk moves on, so at most
                            // one child per level is alive at a time.
                            this.childReader.Close();
                            this.childReader = null;
                            this.value = null;
                        }
                    }
                }

                // fileOrdinal is in range here, because every path through the branch above
                // returns.
                this.value = this.files[this.fileOrdinal];
                return true;
            }

            public int RecordsAffected
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            #endregion

            #region IDataRecord Members

            public int FieldCount
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            public bool GetBoolean(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public byte GetByte(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public char GetChar(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public IDataReader GetData(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public string GetDataTypeName(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public DateTime GetDateTime(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public decimal GetDecimal(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public double GetDouble(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public Type GetFieldType(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public float GetFloat(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public Guid GetGuid(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public short GetInt16(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public int GetInt32(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public long GetInt64(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public string GetName(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public int GetOrdinal(string name)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public string GetString(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Maps ordinal i to a property of the current row using the I_ constants. Ordinals
            /// outside 0 to 11 give null. Calling before the first Read, while value is still null,
            /// throws InvalidOperationException.
            /// </summary>
            public object GetValue(int i)
            {
                if (this.value is IO.FileInfo)
                {
                    IO.FileInfo file = this.value as IO.FileInfo;
                    switch (i)
                    {
                        case I_NAME:
                            // FileInfo.Name already includes the extension, so I_NAME and
                            // I_NAMEANDEXTENSION return the same string.
                            return file.Name;
                        case I_NAMEANDEXTENSION:
                            return file.Name;
                        case I_EXTENSION:
                            return file.Extension;
                        case I_FULLNAME:
                            return file.FullName;
                        case I_PARENTDIRECTORY:
                            return file.DirectoryName;
                        case I_TYPE:
                            return "File";
                        case I_SIZE:
                            // Size in bytes, as a long.
                            return file.Length;
                        case I_READONLY:
                            // Attributes is a flag set; masking tests the ReadOnly bit alone,
                            // whatever other flags are set, and yields a bool.
                            return (file.Attributes & IO.FileAttributes.ReadOnly) == IO.FileAttributes.ReadOnly;
                        case I_HIDDEN:
                            return (file.Attributes & IO.FileAttributes.Hidden) == IO.FileAttributes.Hidden;
                        case I_DESCRIPTION:
                            return String.Empty;
                        case I_DATECREATED:
                            // CreationTime and LastWriteTime are local times.
                            return file.CreationTime;
                        case I_DATEMODIFIED:
                            return file.LastWriteTime;
                        default:
                            return null;
                    }
                }
                else if (this.value is IO.DirectoryInfo)
                {
                    IO.DirectoryInfo file = this.value as IO.DirectoryInfo;
                    switch (i)
                    {
                        case I_NAME:
                            return file.Name;
                        case I_NAMEANDEXTENSION:
                            return file.Name;
                        case I_EXTENSION:
                            return file.Extension;
                        case I_FULLNAME:
                            return file.FullName;
                        case I_PARENTDIRECTORY:
                            // For a directory, the parent is taken from this reader's own
                            // directory, not from the DirectoryInfo.
                            return this.directory.FullName;
                        case I_TYPE:
                            return "Directory";
                        case I_SIZE:
                            // Directories carry no size, so this field is null.
                            return null;
                        case I_READONLY:
                            return (file.Attributes & IO.FileAttributes.ReadOnly) == IO.FileAttributes.ReadOnly;
                        case I_HIDDEN:
                            return (file.Attributes & IO.FileAttributes.Hidden) == IO.FileAttributes.Hidden;
                        case I_DESCRIPTION:
                            return String.Empty;
                        case I_DATECREATED:
                            return file.CreationTime;
                        case I_DATEMODIFIED:
                            return file.LastWriteTime;
                        default:
                            return null;
                    }
                }
                // Reached when value is null or holds a type other than FileInfo or DirectoryInfo.
                throw new InvalidOperationException("Unexpected type.");
            }

            public int GetValues(object[] values)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public bool IsDBNull(int i)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public object this[string name]
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            public object this[int i]
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            #endregion
        }

        /// <summary>
        /// Connectivity errors are not mapped. Execution and fetching errors are both wrapped in
        /// QueryException after a null exception is rejected.
        /// </summary>
        private class HardDiskExceptionProvider : IExceptionProvider
        {
            #region IExceptionProvider Members

            public DatabaseException Connectivity(Exception exception)
            {
                throw new NotSupportedException();
            }

            public DatabaseException QueryExecution(Exception exception)
            {
                if (exception == null)
                    throw new ArgumentNullException("exception");

                return new QueryException(exception);
            }

            public DatabaseException QueryFetching(Exception exception)
            {
                if (exception == null)
                    throw new ArgumentNullException("exception");

                return new QueryException(exception);
            }

            #endregion
        }
    }
}
