using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Databases.LocalData;
using System.IO;
using System.Xml;

namespace Prism.Libraries.QuestionComposition.Data
{
    /// <summary>
    /// Represents a data source whose source table is copied into local storage.
    /// </summary>
    public class EmbeddedDataSource : DataSource
    {
        #region fields

        private const int MAX_STRING_LENGTH = 250;

        string embeddedName;
        ITable table;
        DateTime sourceLastModified;
        MetaDataDefinition embeddedDefinition;

        #endregion // fields

        #region private methods

        private string GetUserName()
        {
            if(this.ParentConnection.ConnectionInfo.Contains("User"))
                return this.ParentConnection.ConnectionInfo["User"];
            return null;
        }

        private string GetPassword()
        {
            if (this.ParentConnection.ConnectionInfo.Contains("Password"))
                return this.ParentConnection.ConnectionInfo["Password"];
            return null;
        }

        private static void CreateColumnsIndex(Table table) {
            for (int i = 0; i < table.DataColumns.Count; i++) {
                // The Guid suffix keeps index names distinct when the same table and column names
                // are indexed again, e.g. on a later synchronization.
                string indexName = table.Name + "_" + table.DataColumns[i].Name + "_" + Guid.NewGuid().ToString().Replace("-", "");
                TableIndex index = new TableIndex(indexName, false, false);
                index.Columns.Add(table.DataColumns[i]);
                table.Indexes.Add(index);
            }
        }

        private static void ExpandColumnsTable(Table table, DataSource dataSource) {

            CreateColumnsIndex(table);

            // Keep a dictionary that maps the old column index to the new column indexes.
            Dictionary<int, EmbeddedDataModificationInfo> startIdxToSplitInfo = new Dictionary<int, EmbeddedDataModificationInfo>();

            for (int i = 0; i < dataSource.Dimensions.Count; i++) {
                IDimension dim = dataSource.Dimensions[i];
                // Only real time dimensions whose second level is years are split into level
                // columns; this assumes the dimension has at least two levels.
                if (dim.IsRealDimension && dim.DimensionType == DimensionTypes.Time && dim.Levels[1].LevelType == LevelTypes.Time_Years) {
                    MetaDataDimension mdDim = ((Dimension)dim).Metadata;
                    // The base column is looked up before any level columns are added, so
                    // originalIndex still points at the source DateTime column.
                    DataColumn column = table.DataColumns[mdDim.BaseColumn];
                    // The level columns are appended at the end, so their first position is the
                    // column count before this dimension adds any.
                    int newColumnStartCount = table.DataColumns.Count;
                    int originalIndex = table.DataColumns.IndexOf(column);
                    string indexName = table.Name + "_" + mdDim.BaseColumn + "_TimeLevels_" + Guid.NewGuid().ToString().Replace("-", "");
                    TableIndex primaryIndex = new TableIndex(indexName, false, false);

                    for (int j = 0; j < mdDim.Levels.Count; j++)
                    {
                        MetaDataLevel mdLevel = mdDim.Levels[j];
                        DataColumn newColumn = new DataColumn(mdLevel.BaseColumn, mdLevel.BaseColumn, System.Data.SqlDbType.Int, column.DataSize);
                        table.DataColumns.Add(newColumn);
                        primaryIndex.Columns.Add(newColumn);
                        string idxName = table.Name + "_" + mdLevel.BaseColumn + "_" + Guid.NewGuid().ToString().Replace("-", "");
                        TableIndex idx = new TableIndex(idxName, false, false);
                        idx.Columns.Add(newColumn);
                        table.Indexes.Add(idx);
                    }

                    // Besides one index per level column, a combined index covers all level
                    // columns of this dimension in level order.
                    table.Indexes.Add(primaryIndex);
                    // Keyed by the position of the original column; each source column can be
                    // split only once, since a second Add with the same key throws.
                    startIdxToSplitInfo.Add(originalIndex, new EmbeddedDataModificationInfo(newColumnStartCount, mdDim.Levels));
                }
            }

            // Rows are filled only after every split has been registered, so each row is resized
            // once for all new columns.
            CreateExpandedValues(startIdxToSplitInfo, table);
        }

        private static void CreateExpandedValues(Dictionary<int, EmbeddedDataModificationInfo> startIdxToSplitInfo, Table table)
        {
            // Total number of appended columns across all split dimensions, e.g. two dimensions
            // with 4 and 3 levels give 7.
            int newColumnLength = 0;
            foreach (EmbeddedDataModificationInfo newColumnInfo in startIdxToSplitInfo.Values) {
                newColumnLength += newColumnInfo.Levels.Count;
            }

            for (int rowIndex = 0; rowIndex < table.DataRows.Count; rowIndex++) {
                DataRow row = table.DataRows[rowIndex];
                // Rows must grow before the level values are written at positions beyond the
                // original width.
                row.ResizeRow(newColumnLength);

                foreach (KeyValuePair<int, EmbeddedDataModificationInfo> kvp in startIdxToSplitInfo) {
                    object oldValue = row.Items[kvp.Key];
                    //if a valid date time
                    if (oldValue is DateTime) {
                        int newColumnIndex = kvp.Value.NewColumnIndex;
                        MetaDataLevelDictionary levels = kvp.Value.Levels;

                        for (int j = 0; j < levels.Count; j++) {
                            MetaDataLevel level = levels[j];

                            if (level.LevelType == LevelTypes.Time_Years)
                            {
                                row.Items[newColumnIndex] = ((DateTime)oldValue).Year;
                            }
                            else if (level.LevelType == LevelTypes.Time_Quarters)
                            {
                                row.Items[newColumnIndex] = QuarterCreator(((DateTime)oldValue).Month);
                            }
                            else if (level.LevelType == LevelTypes.Time_Months)
                            {
                                row.Items[newColumnIndex] = ((DateTime)oldValue).Month;
                            }
                            else if (level.LevelType == LevelTypes.Time_Days)
                            {
                                row.Items[newColumnIndex] = ((DateTime)oldValue).Day;
                            }
                            else if (level.LevelType == LevelTypes.Time_Hours)
                            {
                                row.Items[newColumnIndex] = ((DateTime)oldValue).Hour;
                            }
                            else if (level.LevelType == LevelTypes.Time_Minutes)
                            {
                                row.Items[newColumnIndex] = ((DateTime)oldValue).Minute;
                            }
                            else if (level.LevelType == LevelTypes.Time_Seconds)
                            {
                                row.Items[newColumnIndex] = ((DateTime)oldValue).Second;
                            }
                            // Advances for every level, including level types not handled above,
                            // so each level keeps its own column position.
                            newColumnIndex += 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a month to its quarter, e.g. 5 gives 2 and 12 gives 4; a month outside 1 to 12
        /// gives 0.
        /// </summary>
        private static int QuarterCreator(int month)
        {
            if (1 <= month && month < 4)
                return 1;
            else if (4 <= month && month < 7)
                return 2;
            else if (7 <= month && month < 10)
                return 3;
            else if (10 <= month && month <= 12)
                return 4;
            else
                return 0;
        }

        #endregion private methods

        #region constructors

        /// <summary>
        /// Initializes a new instance of an embedded data source for the given connection and metadata definition.
        /// </summary>
        /// <param name="parentConnection">Parent connection.</param>
        /// <param name="definition">Metadata definition.</param>
        /// <param name="addToCache">If true  the in-memory data source instance is created, and added to the client cache.</param>
        public EmbeddedDataSource(UalConnection parentConnection, MetaDataDefinition definition, bool addToCache)
            : base(parentConnection, definition, addToCache)
        {
            // All three original-source values are needed later to read the source table, so a
            // definition without them is rejected up front.
            if (definition.OriginalDatabase == null || definition.OriginalTable == null || definition.Provider == null)
                throw new ArgumentException("Metadata definition does not contain embedded information.");

            this.table = null;
            // Tick zero marks a copy that has never been synchronized, so SourceDataStatus cannot
            // report it as in sync.
            this.sourceLastModified = new DateTime(0);
            this.embeddedDefinition = definition;
            // A new embedded name and physical table name are drawn for every fresh instance, so
            // two instances never share storage.
            this.embeddedName = System.Guid.NewGuid().ToString();
            this.physicalName = PrismDatabase.GetNewTableName();
            this.Local = true;
        }

        /// <summary>
        /// Initializes a new instance of an embedded data source for the given connection and metadata definition.
        /// </summary>
        /// <param name="parentConnection">Parent connection.</param>
        /// <param name="definition">Metadata definition.</param>
        public EmbeddedDataSource(UalConnection parentConnection, MetaDataDefinition definition)
            : this(parentConnection, definition, true)
        { }

        /// <summary>
        /// Initializes a new instance of an embedded data source from previously stored information.
        /// </summary>
        /// <param name="parentConnection">Parent connection.</param>
        /// <param name="definition">Metadata definition.</param>
        /// <param name="embeddedDefinition">Embedded metadata definition.</param>
        /// <param name="embeddedName"></param>
        /// <param name="sourceLastModified"></param>
        internal EmbeddedDataSource(UalConnection parentConnection, MetaDataDefinition definition,
            MetaDataDefinition embeddedDefinition, DimensionReadOnlyCollection regularDimensions, DimensionReadOnlyCollection measureDimensions,
            string databaseName, string name, string physicalName, string version,
            string embeddedName, DateTime sourceLastModified)
            : base(parentConnection, definition, regularDimensions, measureDimensions, databaseName, name, physicalName, version)
        {
            if (embeddedName == null)
                throw new ArgumentNullException("embeddedName");
            if (embeddedDefinition == null)
                throw new ArgumentNullException("embeddedDefinition");

            this.embeddedName = embeddedName;
            this.embeddedDefinition = embeddedDefinition;

            // Overwritten below by the stored value; the table stays unloaded until
            // TestSynchronization runs.
            this.sourceLastModified = new DateTime(0);
            this.table = null;

            this.sourceLastModified = sourceLastModified;
            this.physicalName = physicalName;
            Local = true;
        }

        internal EmbeddedDataSource(UalConnection parentConnection, MetaDataDefinition definition, ITableSchema internalSchema,
            DimensionReadOnlyCollection regularDimensions, DimensionReadOnlyCollection measureDimensions,
            string databaseName, string name, string physicalName, string version,
            string embeddedName, DateTime sourceLastModified)
            : base(parentConnection, definition, name, internalSchema, regularDimensions, measureDimensions, version)
        {
            if (embeddedName == null)
                throw new ArgumentNullException("embeddedName");

            this.embeddedName = embeddedName;
            this.sourceLastModified = new DateTime(0);
            this.table = null;

            this.sourceLastModified = sourceLastModified;
            this.physicalName = physicalName;
            Local = true;
        }

        #endregion constructors

        #region public methods

        /// <summary>
        /// Reads the source table and reports the conversion errors encountered.
        /// </summary>
        /// <param name="option">Specifies how rows will be added to the synchronized data source.</param>
        /// <returns>A <see cref="SyncError"/> list indicating the synchronization errors encountered. If null or empty no errors were encountered.</returns>
        public List<SyncError> TestSynchronization(SynchronizationOption option, string providerName, string databaseName, string tableName, string userName, string password) {
            // A null argument falls back to the value in the metadata definition or the
            // connection.
            if (providerName == null) {
                providerName = MetadataDefinition.Provider;
            }
            if (databaseName == null) {
                databaseName = MetadataDefinition.OriginalDatabase;
            }
            if (tableName == null) {
                tableName = MetadataDefinition.OriginalTable;
            }
            if (userName == null) {
                userName = GetUserName();
            }
            if (password == null) {
                password = GetPassword();
            }
            UalConnection connection = ParentConnection;
            // THE ORIGINAL DATABASE HAS TO BE A LOCAL DATABASE, HENCE NO ADOMD IS SUPPORTED IN SYNC METADATA.
            IAnalyticDatabase analyticDb = (IAnalyticDatabase)DatabaseManager.GetDatabaseOld(providerName, connection.Server, databaseName, userName, password, null);
            // An Excel 2003 source is read through the SQLite-based Excel database instead.
            if (analyticDb is Databases.Excel.Excel2003Database) {
                analyticDb = new Databases.Excel.ExcelDatabaseSQLite(databaseName, password);
            }
            try {
                analyticDb.OpenConnection();
                ITableInfo tableInfo = analyticDb.GetUniversalTable(tableName, this);
                // The loaded table is kept so a following Synchronize can store it without reading
                // the source again.
                this.table = tableInfo.Table;
                // Renamed to the physical name so it is stored under this data source's own table.
                this.table.Name = this.PhysicalName;

                List<SyncError> errList = new List<SyncError>();
                List<ErroneousRowItem> conversionErrors = tableInfo.ConversionErrors;

                for (int i = 0; i < conversionErrors.Count; i++) {
                    errList.Add(new SyncError(this, conversionErrors[i].Row, conversionErrors[i].Message));
                }
                // An empty list means every row converted; the rows with errors are reported, not
                // thrown.
                return errList;
            }
            finally {
                analyticDb.CloseConnection();
            }
        }

        /// <summary>
        /// Copies the source table into local storage.
        /// </summary>
        /// <param name="option">Specifies how rows will be added to the synchronized data source.</param>
        public void Synchronize(SynchronizationOption option, string providerName, string databaseName, string tableName, string userName, string password)
        {
            // Loads the source table when no earlier test left one; its conversion errors are
            // discarded here.
            if (this.table == null)
                TestSynchronization(option, providerName, databaseName, tableName, userName, password);

            StorageDatabase storageDB = PrismDatabase.GetStorageDatabase();

            UalConnection connection = ParentConnection;
            // THE ORIGINAL DATABASE HAS TO BE A LOCAL DATABASE, HENCE NO ADOMD IS SUPPORTED IN SYNC METADATA.
            IAnalyticDatabase analyticDb = (IAnalyticDatabase)DatabaseManager.GetDatabaseOld(connection.UalProviderName, connection.Server, connection.Database, connection.UserName, connection.Password, null);
            
            try {
                analyticDb.OpenConnection();
                // Both connections are opened inside the try so the finally closes them on every
                // path.
                storageDB.OpenConnection();
                // Delete previous physical table.
                if (option == SynchronizationOption.Replace && storageDB.TableExists(this.PhysicalName))
                    storageDB.DeleteTable(this.PhysicalName);

                this.table.Name = PhysicalName;
                // With an option other than Replace an existing physical table is kept and the
                // rows are appended to it.
                storageDB.AppendTable(this.table);

                // Recorded after the copy succeeds; SourceDataStatus compares against this value.
                this.sourceLastModified = analyticDb.TableLastModified(MetadataDefinition.OriginalTable);
            }
            finally {
                // The loaded table is released even when storing fails, so the next Synchronize
                // reads the source again.
                this.table = null;
                analyticDb.CloseConnection();
                storageDB.CloseConnection();
            }
        }

        /// <summary>
        /// Index creation is not implemented for embedded data sources.
        /// </summary>
        /// <param name="dimensions"></param>
        public override void CreateIndex(IDimensionEnumerator dimensions)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes the physical table associated with this data source to the given XmlTextWriter.
        /// </summary>
        /// <param name="xtw">An XmlTextWriter.</param>
        public void GetEmbeddedXml(XmlTextWriter xtw)
        {
            if (xtw == null)
                throw new ArgumentNullException("xtw");

            IStorageDatabase storageDB = PrismDatabase.GetStorageDatabase();

            try {
                storageDB.OpenConnection();
                ITable embeddedTable = storageDB.GetTable(this.PhysicalName);

                Databases.Serialization.TableWriter tableWriter = new Prism.Libraries.QuestionComposition.Databases.Serialization.TableWriter();
                tableWriter.Write(embeddedTable, xtw);
            }
            finally {
                storageDB.CloseConnection();
            }
        }

        /// <summary>
        /// Deletes the embedded physical table. If the physical table does not exist no operation is performed.
        /// </summary>
        public void Delete() {
            IStorageDatabase storageDB = PrismDatabase.GetStorageDatabase();

            // Opened before the try, so a failed open does not reach CloseConnection.
            storageDB.OpenConnection();
            try {
                if (storageDB.TableExists(this.PhysicalName))
                    storageDB.DeleteTable(this.PhysicalName);
            }
            finally {
                storageDB.CloseConnection();
            }
        }
        #endregion methods

        #region properties

        /// <summary>
        /// Returns the last time the source table was modified.
        /// </summary>
        public DateTime SourceLastModified {
            get { return this.sourceLastModified; }
        }

        /// <summary>
        /// Returns the <see cref="Data.SourceDataStatus"/> for this embedded data source.
        /// </summary>
        public SourceDataStatus SourceDataStatus {
            get {
                UalConnection connection = ParentConnection;
                // THE ORIGINAL DATABASE HAS TO BE A LOCAL DATABASE, HENCE NO ADOMD IS SUPPORTED IN SYNC METADATA.
                IAnalyticDatabase analyticDb = (IAnalyticDatabase)DatabaseManager.GetDatabaseOld(connection.UalProviderName, connection.Server, connection.Database, connection.UserName, connection.Password, null);
                
                try {
                    analyticDb.OpenConnection();
                    // The table name here is the original table whose time Synchronize records.
                    string tableName = MetadataDefinition.OriginalTable;
                    DateTime sourceLastModified = analyticDb.TableLastModified(tableName);
                    // DateTime.MinValue from the source means its modification time cannot be
                    // read.
                    if (sourceLastModified == DateTime.MinValue)
                        return SourceDataStatus.NotAvailable;
                    else {
                        StorageDatabase storageDB = PrismDatabase.GetStorageDatabase();
                        try {
                            storageDB.OpenConnection();
                            if (!storageDB.TableExists(this.PhysicalName))
                                return SourceDataStatus.NotSynchronized;
                            // In sync only when the source time equals the one recorded at the
                            // last synchronization; any difference, earlier or later, counts as
                            // stale.
                            if (sourceLastModified == this.sourceLastModified)
                                return SourceDataStatus.Synchronized;
                            return SourceDataStatus.NotSynchronized;
                        }
                        finally {
                            storageDB.CloseConnection();
                        }
                    }
                }
                catch {
                    return SourceDataStatus.NotAvailable;
                }
                finally {
                    analyticDb.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Gets the embedded name for this data source.
        /// </summary>
        public string EmbeddedName {
            get { return this.embeddedName; }
        }

        /// <summary>
        /// Returns the physical name for this query. This name is used in generating the native query.
        /// The physical name will result in a temporary physical table name for each new physical instance of the query definition.
        /// </summary>
        public override string PhysicalName {
            get { return this.physicalName; }
            internal set { this.physicalName = value; }
        }

        /// <summary>
        /// Returns true if the physical table associted with this data source already exists.
        /// </summary>
        public override bool PhysicalTableExists {
            get {
                StorageDatabase storageDB = PrismDatabase.GetStorageDatabase();
                try {
                    storageDB.OpenConnection();
                    return storageDB.TableExists(this.PhysicalName);
                }
                finally {
                    storageDB.CloseConnection();
                }
            }
        }

        /// <summary>
        /// The embedded metadata definition is not implemented for this <see cref="Data.EmbeddedDataSource"/> object.
        /// </summary>
        public MetaDataDefinition EmbeddedMetadataDefinition { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Returns an empty dictionary of <see cref="Metadata.IMetaData"/> maps between the original metadata definition and the adapted metadata definition.
        /// </summary>
        public Dictionary<IMetaData, IMetaData> DefinitionMaps { get { return new Dictionary<IMetaData, IMetaData>(); } }
        #endregion properties
    }

    internal class EmbeddedDataModificationInfo
    {
        /// <summary>
        /// -1 until the constructor sets the position of the first appended level column.
        /// </summary>
        int newColumnIndex = -1;

        /// <summary>
        /// Gets/sets the new column index for the splitted columns.
        /// </summary>
        public int NewColumnIndex {
            get { return newColumnIndex; }
            set { newColumnIndex = value; }
        }

        MetaDataLevelDictionary levels = null;

        /// <summary>
        /// Gets/sets the metadata level collection for the level columns.
        /// </summary>
        public MetaDataLevelDictionary Levels {
            get { return levels; }
            set { levels = value; }
        }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="newColumnIndex"></param>
        /// <param name="levels"></param>
        public EmbeddedDataModificationInfo(int newColumnIndex, MetaDataLevelDictionary levels) {
            this.newColumnIndex = newColumnIndex;
            this.levels = levels;
        }
    }
}
