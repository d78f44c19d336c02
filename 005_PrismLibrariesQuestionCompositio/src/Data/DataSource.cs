/*
 * Holds one data source's regular and measure dimensions, built from a MetaDataDefinition, and
 * registers itself with its parent UalConnection and that connection's session cache. Construction
 * sets Version, which selects the unique-name creator delegates, then FillMetadata builds the
 * dimensions and measures through AddDimension and CreateMeasureDimensionsFromMetadata; only after
 * that is the internal schema derived, because its column types depend on those dimensions and
 * measures. Connect picks a remote analytic database or a local storage database. Synchronize
 * copies rows from a source database into a local table, backing up the database file first and
 * restoring it on failure. The graph region turns dimension fields into an undirected graph of
 * tables and computes join paths, cached per dimension set under the same lock that guards graph
 * building.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Collections.Concurrent;
using System.Linq.Expressions;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Databases.Abacus;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.UalClient.CachedExecution;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Databases.SQLite;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.Common.Graphs;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.UAS.Providers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using SlicerCollection = Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection;

#endregion

namespace Prism.Libraries.QuestionComposition.Data
{
    /// <summary>
    /// A container for data.
    /// </summary>
    public class DataSource : IDictionaryElement, IDataSourceInfo, IDisposable, IQuery
    {
        // constants
        private const string FIRST_VERSION = "0.0";
        /// <summary>
        /// Every public constructor and the cloning constructor assign this version; the two
        /// internal constructors take the version as a parameter, and a null or blank value there
        /// falls back to FIRST_VERSION.
        /// </summary>
        private const string CURRENT_VERSION = "0.1";

        /// <summary>
        /// Subfolder of the repository folder that holds the local database files; BackupDir adds a
        /// Backup folder beneath it.
        /// </summary>
        private const string STORAGEDB_DIR = "Databases";
        private const string STORAGEDB_EXTENSION = "db";
        /// <summary>
        /// Chunk size used by SaveLocalDatabase and LoadLocalDatabase when they copy between a file
        /// and the caller's stream.
        /// </summary>
        private const int STORAGEDB_BUFFER_SIZE = 4096;

        /// <summary>
        /// Names of the two constant columns that EmbeddedDimensionsHandler adds to the reader
        /// schema and to the internal table on each non-Monet synchronization.
        /// </summary>
        public const string SYNCHRONIZATION_TIME_COLUMN_NAME = "SynchronizationTime";
        public const string SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME = "SynchronizationDescription";
        /// <summary>
        /// Fixed unique names for the two hidden dimensions over the synchronization columns;
        /// EmbeddedDimensionsHandler checks dimensions.Contains against these before it creates
        /// them, so repeated synchronizations add them only once.
        /// </summary>
        public const string SYNCHRONIZATION_TIME_DIMENSION_UNIQUENAME = "8f185b32-5094-4338-96f4-a06e4432c3cc";
        public const string SYNCHRONIZATION_DESCRIPTION_DIMENSION_UNIQUENAME = "42d2330c-094a-41a6-8d9d-81a15eb7587f";

        // fields
        public readonly object SyncRoot = new object();
        
        /// <summary>
        /// Supplies provider name, server, database, credentials and the session cache used by
        /// lookups, member migration and registration.
        /// </summary>
        private UalConnection parentConnection;
        private MetaDataDefinition metadataDefinition;
        /// <summary>
        /// Schema of the source table as described by the metadata; a null value means the data
        /// source is described only by physicalName and databaseName.
        /// </summary>
        private ITableSchema tableSchema;
        /// <summary>
        /// Schema of the local copy: a clone of tableSchema with a generated table name, no schema
        /// name and one index per column. It stays null when the definition has no table schema,
        /// and PhysicalName and DatabaseName prefer it when set.
        /// </summary>
        private ITableSchema internalSchema;

        protected string name;
        protected string caption;
        protected string databaseName;
        /// <summary>
        /// Used by PhysicalName and OriginalName only while internalSchema or tableSchema is null.
        /// </summary>
        protected string physicalName;

        /// <summary>
        /// Null until FillMetadata runs; the Dimensions and MeasureDimensions getters fill them
        /// lazily, while code that reads these fields directly relies on the constructor having
        /// filled them.
        /// </summary>
        protected DimensionReadOnlyCollection dimensions;
        protected DimensionReadOnlyCollection measureDimensions;

        /// <summary>
        /// Lookup cache for FindVisibleDimensionByBaseColumn keyed by base column; only successful
        /// lookups are stored, so a miss scans again on every call. UpdateMetadata replaces it with
        /// an empty dictionary.
        /// </summary>
        private ConcurrentDictionary<string, IDimension> _visibleDimensions = new ConcurrentDictionary<string, IDimension>();
        /// <summary>
        /// Lookup cache for FindInvisibleDimensionsByBaseColumn; unlike _visibleDimensions it also
        /// stores empty results, so a base column queried before its hidden dimensions exist keeps
        /// returning the empty collection until UpdateMetadata replaces the dictionary.
        /// </summary>
        private ConcurrentDictionary<string, DimensionCollection> _invisibleDimensions = new ConcurrentDictionary<string, DimensionCollection>();

        protected DateTimeFormatInfo dateTimeFormat;

        private bool isDisposed = false;
        private bool isConnected = false;
        private bool local;
        private string tag;
        private string version;

        /// <summary>
        /// Exposed only through the Optimizer property here.
        /// </summary>
        private CachedExecutionContext optimizer = null;

        /// <summary>
        /// Starts at -1 in every constructor and is only read and written through RowLimit here.
        /// </summary>
        private long rowLimit;

        /// <summary>
        /// Row count of the local table: -1 until a synchronization runs, overwritten by a
        /// replacing synchronization, raised by appends and lowered by DeleteUpdateHistory.
        /// Example: a replace that copies 100 rows sets 100, an append of 20 makes 120, and
        /// deleting 5 history rows makes 115.
        /// </summary>
        private int localRowCount = -1;

        /// <summary>
        /// Progress callback handed to both the source and destination databases in Synchronize and
        /// invoked by BackupStorageDatabase.
        /// </summary>
        private NotificationCallback onNotify;

        /// <summary>
        /// Selects the storage back end in GetStorageDatabase, the CSV dump path in
        /// SaveLocalDatabase, LoadLocalDatabase and DeleteLocalDatabase, and whether Synchronize
        /// adds the synchronization columns and deletes the backup file.
        /// </summary>
        private bool useMonet = false;

        private bool isMultiTable = false;

        /// <summary>
        /// Assigned at the end of every constructor by SetCaptionConverter; null when the provider
        /// and server have no converter.
        /// </summary>
        private CaptionConverter captionConverter = null;

        /// <summary>
        /// Storage database opened by Connect for local data sources or created on the first
        /// Synchronize; it is reused by later synchronizations, is the only handle
        /// CancelSynchronize can reach, and is disposed and cleared by Disconnect.
        /// </summary>
        private IStorageDatabase storageDb;

        // Delegates that define (and support multiple versions of) metadata unique name generation.
        internal delegate string NewDimensionUniqueNameMethod(MetaDataDimension metadata);
        internal delegate string NewLevelUniqueNameMethod(MetaDataLevel levelMetadata);
        internal delegate string NewMeasureUniqueNameMethod(MetaDataMeasure metadata);
        internal delegate string NewMemberUniqueNameMethod(IDimension dimension, ILevel level, string baseValue);
        internal delegate string NewTimeMemberUniqueNameMethod(IDimension dimension, MemberDateTime dateTimeInfo);

        /// <summary>
        /// Set together by the Version setter; each constructor assigns Version, so after
        /// construction all five hold creators for the same version.
        /// </summary>
        private NewDimensionUniqueNameMethod dimensionUniqueNameMethod;
        private NewLevelUniqueNameMethod levelUniqueNameMethod;
        private NewMemberUniqueNameMethod memberUniqueNameMethod;
        private NewTimeMemberUniqueNameMethod timeMemberUniqueNameMethod;
        private NewMeasureUniqueNameMethod measureUniqueNameMethod;

        /// <summary>
        /// Called by CreateMeasureDimensionsFromMetadata to build the session-cache key of a
        /// measure dimension, and by LevelUniqueNameCreator_0_0 to prefix level names.
        /// </summary>
        internal NewDimensionUniqueNameMethod CreateDimensionUniqueName
        {
            get { return dimensionUniqueNameMethod; }
            set { dimensionUniqueNameMethod = value; }
        }

        internal NewLevelUniqueNameMethod CreateLevelUniqueName
        {
            get { return levelUniqueNameMethod; }
            set { levelUniqueNameMethod = value; }
        }

        internal NewMemberUniqueNameMethod CreateMemberUniqueName
        {
            get { return memberUniqueNameMethod; }
            set { memberUniqueNameMethod = value; }
        }

        internal NewTimeMemberUniqueNameMethod CreateTimeMemberUniqueName
        {
            get { return timeMemberUniqueNameMethod; }
            set { timeMemberUniqueNameMethod = value; }
        }

        internal NewMeasureUniqueNameMethod CreateMeasureUniqueName
        {
            get { return measureUniqueNameMethod; }
            set { measureUniqueNameMethod = value; }
        }

        /// <summary>
        /// Setting the version switches all five unique-name delegates at once, so names generated
        /// after the change follow the new scheme while already generated names keep theirs.
        /// </summary>
        internal string Version
        {
            get { return version; }
            set
            {
                // Null, empty or whitespace-only versions are treated as the first version, so
                // definitions that carry no version still get the _0_0 creators.
                if (value == null || value.Trim() == String.Empty)
                    value = DataSource.FIRST_VERSION;

                // The two versions differ only in dimension unique names: the _0_1 level, member,
                // time-member and measure creators call their _0_0 counterparts, while
                // DimensionUniqueNameCreator_0_1 returns a new bracketed Guid.
                if (value == DataSource.FIRST_VERSION)
                {
                    dimensionUniqueNameMethod = DimensionUniqueNameCreator_0_0;
                    levelUniqueNameMethod = LevelUniqueNameCreator_0_0;
                    memberUniqueNameMethod = MemberUniqueNameCreator_0_0;
                    timeMemberUniqueNameMethod = TimeMemberUniqueNameCreator_0_0;
                    measureUniqueNameMethod = MeasureUniqueNameCreator_0_0;
                }
                else if (value == DataSource.CURRENT_VERSION)
                {
                    dimensionUniqueNameMethod = DimensionUniqueNameCreator_0_1;
                    levelUniqueNameMethod = LevelUniqueNameCreator_0_1;
                    memberUniqueNameMethod = MemberUniqueNameCreator_0_1;
                    timeMemberUniqueNameMethod = TimeMemberUniqueNameCreator_0_1;
                    measureUniqueNameMethod = MeasureUniqueNameCreator_0_1;
                }
                else
                    throw new InvalidOperationException("Unexpected DataSource version '" + value + "'.");

                // The field is written only after a recognised version selected its delegates; an
                // unknown version throws InvalidOperationException and leaves both the field and
                // the previous delegates unchanged.
                version = value;
            }
        }

        /// <summary>
        /// Guards graph generation and every read and write of pathsCache, because GeneratePath may
        /// run on several threads.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Undirected graph with one vertex per table referenced by live dimension fields, plus one
        /// vertex per multi-field dimension table; built by GenerateDataSourceGraphs and cleared by
        /// Disconnect and Dispose.
        /// </summary>
        private UndirctedGraph<DataSourceVertex, TablesConnector> graph;

        /// <summary>
        /// Connected components of graph; GetRelevantGraph and GetSubJoinedGraphTableNames search
        /// these rather than the whole graph.
        /// </summary>
        private List<UndirctedGraph<DataSourceVertex, TablesConnector>> allDisjoinedGraphs;

        /// <summary>
        /// Paths computed by GeneratePath keyed by the concatenated, sorted unique names of the
        /// requested dimensions, so the same set in any order hits the same entry.
        /// </summary>
        private Dictionary<string, Path<string, TablesConnector>> pathsCache;

        /// <summary>
        /// Constructor for DataSource to be used by the UalConnection
        /// </summary>
        /// <param name="parentConnection"></param>
        /// <param name="definition"></param>
        /// <param name="addToCache"></param>
        public DataSource(UalConnection parentConnection, MetaDataDefinition definition, bool addToCache)
        {
            // Both arguments are dereferenced immediately, so null is rejected before any state
            // changes.
            if (parentConnection == null)
                throw new System.ArgumentNullException("parentConnection");
            if (definition == null)
                throw new System.ArgumentNullException("definition");

            // Fields are set before registration because the connection's collection and the
            // session cache may read properties such as Name.
            this.parentConnection = parentConnection;

            this.name = definition.Name;
            this.isDisposed = false;
            this.dimensions = null;
            this.measureDimensions = null;
            this.tag = null;
            this.caption = this.name;
            this.metadataDefinition = definition;
            this.dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;

            this.tableSchema = this.metadataDefinition.TableSchema;

            this.local = false;
            this.isConnected = false;
            this.syncErrors = new List<SyncError>();
            this.rowLimit = -1;
            this.localRowCount = -1;

            // With addToCache false the object is neither in the connection's DataSources nor in
            // the session cache; lookups such as FindMemberByUniqueName and MigrateMember still go
            // through ParentConnection.Session.Cache.
            if (addToCache)
            {
                this.ParentConnection.DataSources.Add(this);
                this.ParentConnection.Session.Cache.New(this);
            }

            // Must precede FillMetadata: building measure dimensions calls
            // CreateDimensionUniqueName, which is null until the Version setter assigns it, so
            // calling it earlier would throw NullReferenceException.
            this.Version = DataSource.CURRENT_VERSION;

            // Must precede CreateInternalSchema, which reads Dimensions and MeasureDimensions
            // through FindInvisibleDimensionsByBaseColumn and GetAggregationsByBaseColumn to
            // choose column types.
            FillMetadata();

            // A definition with a table schema gets a generated internal table and takes its
            // database name from the schema; otherwise physical and database names come straight
            // from the definition and internalSchema stays null.
            if (definition.TableSchema != null)
            {
                this.tableSchema = definition.TableSchema;
                this.internalSchema = CreateInternalSchema(definition.TableSchema);
                this.databaseName = this.tableSchema.DatabaseName;
            }
            else
            {
                this.physicalName = definition.PhysicalName;
                this.databaseName = definition.Database;
                this.internalSchema = null;
            }

            // Reads the parent connection's provider name and server, so it runs last, once
            // parentConnection is set.
            SetCaptionConverter();
        }

        /// <summary>
        /// Constructor for DataSource to be used by the UalConnection
        /// </summary>
        /// <param name="parentConnection"></param>
        /// <param name="definition"></param>
        public DataSource(UalConnection parentConnection, MetaDataDefinition definition)
            : this(parentConnection, definition, true)
        {
        }

        /// <summary>
        /// Constructor for internal use only - Clones the <paramref name="dataSource"/> parameter with a new <paramref name="name"/>
        /// </summary>
        /// <param name="dataSource">the source DataSource to clone</param>
        /// <param name="name">the new DataSource's name</param>
        internal DataSource(DataSource dataSource, string name)
        {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");
            if (name == null)
                throw new ArgumentNullException("name");

            // The new definition is built from the source data source's definition under the new
            // name; everything below mirrors the public constructor except that registration is
            // unconditional.
            MetaDataDefinition metadata = new MetaDataDefinition(dataSource.MetadataDefinition, name);

            this.parentConnection = dataSource.ParentConnection;
            this.name = name;
            this.isDisposed = false;
            this.dimensions = null;
            this.measureDimensions = null;
            this.tag = null;
            this.caption = this.name;
            this.metadataDefinition = metadata;
            this.dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;

            this.tableSchema = this.metadataDefinition.TableSchema;

            this.local = false;
            this.isConnected = false;
            this.syncErrors = new List<SyncError>();
            this.rowLimit = -1;
            this.localRowCount = -1;

            // The clone always enters the connection's collection and session cache before its
            // metadata is filled, like the public constructor called with addToCache true.
            ParentConnection.DataSources.Add(this);
            ParentConnection.Session.Cache.New(this);

            this.Version = DataSource.CURRENT_VERSION;

            FillMetadata();

            if (metadata.TableSchema != null)
            {
                this.tableSchema = metadata.TableSchema;
                this.internalSchema = CreateInternalSchema(metadata.TableSchema);
                this.databaseName = this.tableSchema.DatabaseName;
            }
            else
            {
                this.physicalName = metadata.PhysicalName;
                this.databaseName = metadata.Database;
                this.internalSchema = null;
            }

            SetCaptionConverter();
        }

        #region Constructors

        /// <summary>
        /// Builds a data source from dimension collections that already exist, so FillMetadata is
        /// not called and internalSchema keeps its default null, making PhysicalName return the
        /// physicalName argument.
        /// </summary>
        internal DataSource(UalConnection parentConnection,
                                         MetaDataDefinition definition,
                                         DimensionReadOnlyCollection regularDimensions,
                                         DimensionReadOnlyCollection measureDimensions,
                                         string databaseName,
                                         string name,
                                         string physicalName,
                                         string version)
        {
            if (parentConnection == null)
                throw new ArgumentNullException("parentConnection");
            if (databaseName == null)
                throw new ArgumentNullException("databaseName");
            if (name == null)
                throw new ArgumentNullException("name");
            if (physicalName == null)
                throw new ArgumentNullException("physicalName");
            if (regularDimensions == null)
                throw new ArgumentNullException("regularDimensions");
            if (measureDimensions == null)
                throw new ArgumentNullException("measureDimensions");

            // Do this at the very beginning so that a call to sever connection
            // can tell us if we've been added and then do the correct thing.
            if (parentConnection.DataSources.Contains(name))
                throw new ArgumentException("A data source named '" + name + "' already exists in " +
                                            "the specified connection.");

            this.parentConnection = parentConnection;
            this.name = name;
            this.physicalName = physicalName;
            this.databaseName = databaseName;
            // tableSchema is taken from the definition but no internal schema is derived, so
            // DatabaseName returns the databaseName argument.
            this.tableSchema = definition.TableSchema;
            this.rowLimit = -1;
            this.parentConnection.DataSources.Add(this);

            this.isDisposed = false;
            this.isConnected = false;
            this.parentConnection = parentConnection;
            this.local = false;
            this.localRowCount = -1;
            this.dimensions = regularDimensions;
            this.measureDimensions = measureDimensions;
            this.tag = null;
            this.caption = this.name;
            this.metadataDefinition = definition;
            this.dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
            this.syncErrors = new List<SyncError>();

            // Version is applied after the data source is already in DataSources but before it
            // reaches the session cache, so an unknown version string throws at this point.
            this.Version = version;

            UalSession session = this.parentConnection.Session;
            session.Cache.New(this);

            SetCaptionConverter();
        }

        /// <summary>
        /// Used when the internal schema is already known, such as when restoring a saved data
        /// source; no argument is checked and FillMetadata is not called, so the supplied dimension
        /// collections are used as they are.
        /// </summary>
        internal DataSource(UalConnection parentConnection,
                                         MetaDataDefinition definition,
                                         string name,
                                         ITableSchema internalSchema,
                                         DimensionReadOnlyCollection regularDimensions,
                                         DimensionReadOnlyCollection measureDimensions,
                                         string version)
        {
            this.parentConnection = parentConnection;

            this.tableSchema = definition.TableSchema;
            this.internalSchema = internalSchema;

            this.tableSchema = definition.TableSchema;
            this.name = name;
            this.isDisposed = false;
            this.isConnected = false;
            this.parentConnection = parentConnection;
            // Registration in DataSources happens without the duplicate-name check done by the
            // other internal constructor.
            this.parentConnection.DataSources.Add(this);
            this.dimensions = regularDimensions;
            this.measureDimensions = measureDimensions;
            this.tag = null;
            this.caption = this.name;
            this.metadataDefinition = definition;
            this.dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
            this.local = false;
            this.localRowCount = -1;
            this.rowLimit = -1;
            this.syncErrors = new List<SyncError>();

            UalSession session = this.parentConnection.Session;
            session.Cache.New(this);

            // Here Version runs after the session cache registration, the reverse of the other
            // internal constructor.
            this.Version = version;

            SetCaptionConverter();
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Makes this data source reflect another one's schema and metadata while keeping this
        /// instance's dimension, measure and member objects. Dimensions missing in the other source
        /// are marked dead, matching ones take its metadata and members, new ones are added,
        /// measures are updated or cloned in, the other source's cached members are migrated, and
        /// default members are remapped onto this source's objects.
        /// </summary>
        public void MergeDataSource(DataSource dataSource)
        {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");

            // The other source's schemas and physical name replace this one's, and this
            // definition's TableSchema and CSVSchema are pointed at them as well.
            this.tableSchema = dataSource.TableSchema;
            this.internalSchema = dataSource.InternalSchema;
            this.physicalName = dataSource.PhysicalName;
            this.metadataDefinition.TableSchema = this.tableSchema;
            this.metadataDefinition.CSVSchema = dataSource.MetadataDefinition.CSVSchema;

            // sourceCache supplies the members to migrate; cache is this data source's own cache,
            // which receives the migrated members and the cloned measures.
            UalSession.UalDataSourceCache sourceCache = dataSource.ParentConnection.Session.Cache.GetDataSourceCache(dataSource.Name);
            UalSession.UalDataSourceCache cache = this.ParentConnection.Session.Cache.GetDataSourceCache(this.Name);


            //------------------------------------------
            //   KeepDeadDimensions
            //------------------------------------------
            for (int i = 0; i < this.dimensions.Count; i++)
            {
                // Presence is tested by UniqueName. Dimensions absent from the other source are
                // kept but marked dead in both the dimension and its metadata, and their metadata
                // Tag is cleared; present ones are marked live again.
                if (dataSource.Dimensions.Contains(this.dimensions[i].UniqueName))
                {
                    this.dimensions[i].IsDeadDimension = false;
                    this.dimensions[i].Metadata.IsDeadDimension = false;
                }
                else
                {
                    this.dimensions[i].Metadata.Tag = null;
                    this.dimensions[i].IsDeadDimension = true;
                    this.dimensions[i].Metadata.IsDeadDimension = true;
                }
            }

            // Regular dimensions
            for (int i = 0; i < dataSource.Dimensions.Count; i++)
            {
                // Matching here is by UniqueID. A known dimension keeps its object but takes the
                // new metadata through ChangeDimension; an unknown one is added through
                // AddDimension without unreal time dimensions.
                IDimension newDim = dataSource.Dimensions[i];
                if (this.Dimensions.Contains(newDim.UniqueID))
                {
                    IDimension oldDim = this.Dimensions[newDim.UniqueID];
                    ChangeDimension(oldDim.Metadata, newDim.Metadata);

                    //Migrate the first  & last members
                    if (newDim.FirstMember != null)
                        oldDim.FirstMember = MigrateMember(newDim.FirstMember, oldDim);
                    // First and last members are migrated into this data source rather than
                    // assigned directly, so the old dimension ends up pointing at members resolved
                    // through this source's cache.
                    if (newDim.LastMember != null)
                        oldDim.LastMember = MigrateMember(newDim.LastMember, oldDim);
                    // A null DimensionFields or DimensionTable in the other source clears the
                    // value here too, so stale joins are not kept.
                    if (newDim.DimensionFields != null)
                        oldDim.DimensionFields = new DimensionFieldCollection(newDim.DimensionFields);
                    else
                        oldDim.DimensionFields = null;
                    if (newDim.DimensionTable != null)
                        oldDim.DimensionTable = new DimensionTable(newDim.DimensionTable);
                    else
                        oldDim.DimensionTable = null;
                    // Culture, the OLAP default-member flag and the shared-dimension flag are
                    // copied as they are.
                    oldDim.Culture = newDim.Culture;
                    oldDim.UseOlapDefaultMember = newDim.UseOlapDefaultMember;
                    oldDim.HasSharedDimension = newDim.HasSharedDimension;
                }
                else
                    this.AddDimension(newDim, false);
            }


            // Measure
            for (int i = 0; i < dataSource.MeasureDimensions[0].Levels[0].Members.Count; i++)
            {
                // Measures live in the first level of the first measure dimension. An existing
                // measure, matched by UniqueID, takes the new metadata through ChangeMeasure; a
                // new one is cloned into this source's last measure level.
                IMeasure newMeasure = (IMeasure)dataSource.measureDimensions[0].Levels[0].Members[i];
                if (this.MeasureDimensions[0].Levels[0].Members.Contains(newMeasure.UniqueID))
                {
                    IMeasure oldMeasure = (IMeasure)this.MeasureDimensions[0].Levels[0].Members[newMeasure.UniqueID];
                    ChangeMeasure(oldMeasure.Metadata, newMeasure.Metadata);
                }
                else
                {
                    // The clone is first created with whatever unique name CreateMeasure gives it;
                    // any cache entry under that name is removed, the clone takes the source
                    // measure's name, unique name and visibility, and it is cached again under the
                    // source's unique name.
                    Measure newMeasureClone = CreateMeasure(newMeasure.Metadata, (Level)MeasureDimensions[0].LastLevel);
                    IMeasure tmp;
                    cache.measures.TryRemove(newMeasureClone.UniqueName, out tmp);
                    newMeasureClone.Name = newMeasure.Name;
                    newMeasureClone.UniqueName = newMeasure.UniqueName;
                    newMeasureClone.Visible = newMeasure.Visible;
                    // GetOrAdd keeps an entry that already exists under this unique name, in which
                    // case the cache and the level can hold different objects for it.
                    cache.measures.GetOrAdd(newMeasureClone.UniqueName, newMeasureClone);
                    this.MeasureDimensions[0].LastLevel.Members.Add(newMeasureClone);
                }
            }


            //Migrate Members
            this.MigrateMembers(sourceCache.Members);


            //Update the default members
            DimensionReadOnlyCollection[] myDims = new DimensionReadOnlyCollection[] { this.Dimensions, this.MeasureDimensions };
            // Index 0 pairs the regular dimension collections and index 1 the measure dimension
            // collections, so one loop remaps default members for both.
            DimensionReadOnlyCollection[] srcDims = new DimensionReadOnlyCollection[] { dataSource.Dimensions, dataSource.MeasureDimensions };

            for (int i = 0; i < myDims.Length; i++)
            {
                for (int j = 0; j < srcDims[i].Count; j++)
                {
                    IDimension srcDim = srcDims[i][j];
                    // Dimensions are paired by UniqueName; a source dimension with no counterpart
                    // here gives null and is skipped.
                    IDimension myDim = myDims[i][srcDim.UniqueName];
                    if (myDim != null)
                    {
                        IMember srcDefaultMember = srcDim.DefaultMember;
                        IMember myDefaultMember = null;
                        // A source dimension without a default member leaves myDefaultMember null,
                        // so the assignment below clears this dimension's default member as well.
                        if (srcDefaultMember != null)
                        {
                            if (cache.ContainsMember(srcDefaultMember.UniqueName))
                            {
                                cache.TryGetMember(srcDefaultMember.UniqueName, out myDefaultMember);
                                // A calculated member found in this cache is replaced by the first
                                // member of the first level, so the default always resolves to a
                                // plain member.
                                if (myDefaultMember is CalculatedMember)
                                    myDefaultMember = myDim.Levels[0].Members[0];
                            }
                            else
                            {
                                // When the source default was not migrated, the first member of
                                // the first level is used; an empty first level keeps the
                                // dimension's current default.
                                if (myDim.Levels[0].Members.Count > 0)
                                    myDefaultMember = myDim.Levels[0].Members[0];
                                else
                                    myDefaultMember = myDim.DefaultMember;
                            }
                        }
                        myDim.DefaultMember = myDefaultMember;
                    }
                }
            }
        }

        public IEnumerable<IMember> MigrateMembers(IEnumerable<IMember> members)
        {
            // Null is rejected up front; an exception from any single member stops the whole call,
            // and no partial list is returned.
            PrismNullArgumentException.VerifyNotNull(members, "members");

            List<IMember> migratedMembers = new List<IMember>();

            // Each member is resolved to its own dimension by MigrateMember(IMember), so one call
            // may span regular and measure dimensions.
            foreach (IMember member in members)
            {
                migratedMembers.Add(MigrateMember(member));
            }

            return migratedMembers;
        }

        /// <summary>
        /// Regular dimensions are searched before measure dimensions by the member's parent
        /// dimension unique name; if neither holds it, InvalidOperationException is thrown. A null
        /// member fails here with NullReferenceException before the two-argument overload's null
        /// check is reached.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.IMember MigrateMember(IMember member)
        {
            IDimension destinationDimension;
            // Lookup is by unique name, so a dimension counts as the same one in both sources when
            // its unique name matches.
            if (this.Dimensions.Contains(member.ParentDimension.UniqueName))
                destinationDimension = this.Dimensions[member.ParentDimension.UniqueName];
            else if (this.MeasureDimensions.Contains(member.ParentDimension.UniqueName))
                destinationDimension = this.MeasureDimensions[member.ParentDimension.UniqueName];
            else
                throw new InvalidOperationException("Dimension not found.");

            return MigrateMember(member, destinationDimension);
        }

        /// <summary>
        /// Returns this data source's counterpart of a member from another source. A member already
        /// cached here under its UniqueID is returned as is, even if it belongs to a dimension
        /// other than destination; otherwise one is created according to the member's type and
        /// registered so that later calls find it.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.IMember MigrateMember(IMember member, IDimension destination)
        {
            PrismNullArgumentException.VerifyNotNull(member, "member");
            PrismNullArgumentException.VerifyNotNull(destination, "destination");

            IMember output = null;

            UalSession.UalDataSourceCache cache = this.ParentConnection.Session.Cache.GetDataSourceCache(this.Name);
            // Only a cache miss creates anything, so repeated migrations of the same member return
            // the same object.
            if (!cache.TryGetMember(member.UniqueID, out output))
            {
                // The type tests run in this order, so a member matching more than one test takes
                // the first branch; a type that matches none throws InvalidOperationException
                // carrying its type name.
                if (member is AllMember)
                {
                    output = destination.Levels[0].Members[0];
                }
                else if (member is EmptyMember)
                {
                    // The new empty member goes into the destination level whose unique name
                    // equals the original member's parent level unique name, and keeps the
                    // original unique name and caption.
                    output = new EmptyMember(destination.Levels[member.ParentLevel.UniqueName], member.UniqueName, member.Caption);
                }
                else if (member is Measure)
                {
                    Measure measure = member as Measure;
                    Level destinationLevel = destination.LastLevel as Level;
                    // New measure metadata is built on the destination's last level from the old
                    // measure's base column, caption and aggregation; its unique name and key are
                    // forced to the old unique name so that the Contains checks below match by
                    // that name.
                    MetaDataMeasure newDef = new MetaDataMeasure(destinationLevel.Metadata, measure.BaseColumn, measure.Caption, measure.AggregationType);

                    newDef.UniqueName = measure.UniqueName;
                    newDef.Key = measure.UniqueName;

                    output = new Measure(this, destinationLevel, newDef, measure.Name, measure.UniqueName, measure.Caption, true);
                    ((Measure)output).Visible = measure.Visible;

                    // The new output goes into the cache and the level, and its metadata into the
                    // definition.
                    cache.measures[measure.UniqueName] = (Measure)output;

                    // Adding only when the name is absent keeps repeated migrations from
                    // duplicating the measure in the level or the definition.
                    if (!this.MeasureDimensions[0].LastLevel.Members.Contains(measure.UniqueName))
                        this.MeasureDimensions[0].LastLevel.Members.Add(output);

                    if (!this.metadataDefinition.MeasureDimensions[0].Levels[0].Measures.Contains(newDef.Key.ToString()))
                        this.metadataDefinition.MeasureDimensions[0].Levels[0].Measures.Add(newDef);
                }
                else if (member is Member)
                {
                    // A date-time member is rebuilt from its date only when the destination is a
                    // time dimension; migrating a dated member into a non-time dimension yields a
                    // regular member built from its name and caption.
                    if (member.HasDateTimeInfo && (destination is ITimeDimension))
                        output = Member.CreateDateTimeMember(this, destination as ITimeDimension, member.DateTimeInfo.AsDateTime);
                    else
                        output = Member.CreateRegularMember(this, destination, member.Name, member.Caption);

                    // The newly created member may sit in the cache under a name generated by this
                    // source; that entry is removed, the member takes the original unique name,
                    // and it is re-added so both sources use the same name for it.
                    cache.RemoveMember(output.UniqueName);
                    ((Member)output).UniqueName = member.UniqueName;

                    cache.AddMember(output);
                }
                else
                    throw new InvalidOperationException(member.GetType().FullName);
            }

            return output;
        }


        /// <summary>
        /// Returns the level with id levelid, creating its dimension and the level when missing.
        /// The level is looked up once without the lock and again under SyncRoot, so concurrent
        /// callers create a given level only once, and metadataLevelCreator runs only when a level
        /// is actually created.
        /// </summary>
        public ILevel GetOrCreateLevel(string dimid, string levelid, long ordinal, Func<IDimension, MetaDataLevel> metadataLevelCreator)
        {
            // The exception's parameter-name argument carries the message text as written.
            if (levelid == null) throw new ArgumentNullException("Non null level id");

            // Bad behaviour in Excel, which gives "empty" dimnames (which can be given - so there's no real universal way ensuring dimensions are always defined properly
            // Workaround:
            if (dimid == null)
            {
                // A null dimension id is inferred: "MeasureLevel" maps to the measure dimension
                // id, and a two-part bracketed level id maps to its first part.
                if (levelid == "MeasureLevel")
                {
                    dimid = "Measures";
                }
                else if (levelid.Count(c => c == '[') == 2 && levelid.Count(c => c == ']') == 2)
                {
                    // Example: levelid "[Geo].[City]" has two '[' and two ']', so dimid becomes
                    // "[Geo]" (everything up to and including the first ']').
                    dimid = levelid.Substring(0, levelid.IndexOf(']') + 1);
                }
                else
                {
                    // Any other level id gets a new Guid, so each such call creates a separate
                    // dead dimension rather than reusing one.
                    Guid guid = System.Guid.NewGuid();
                    dimid = guid.ToString();
                }
            }

            // May create a new dead dimension of unknown type; see GetOrCreateDimension.
            IDimension dimension = this.GetOrCreateDimension(dimid);
            ILevel level;

            if (dimension.Levels.TryGet(levelid, out level))
                return level;

            // The second lookup under the lock covers a thread that added the level between the
            // unlocked check and acquiring the lock.
            lock (SyncRoot)
            {
                if (dimension.Levels.TryGet(levelid, out level))
                    return level;

                // The level has no parent member and takes the caller's ordinal; its metadata
                // comes from the callback, which receives the dimension cast to Dimension and so
                // gets null for any other IDimension implementation.
                level = new Level(dimension as Dimension, /* parentMember = */ null, ordinal, levelid, metadataLevelCreator(dimension as Dimension));
                dimension.Levels.Add(level);
            }

            return level;
        }

        /// <summary>
        /// Searches regular dimensions and then measure dimensions. A missing id creates a
        /// dimension of unknown type, named and captioned with the id, marked dead in the object
        /// and its metadata, using the same check-lock-check pattern as GetOrCreateLevel.
        /// </summary>
        public IDimension GetOrCreateDimension(string dimid)
        {
            IDimension dimension;
            if (dimensions.TryGet(dimid, out dimension) || measureDimensions.TryGet(dimid, out dimension))
                return dimension;

            lock (SyncRoot)
            {
                if (dimensions.TryGet(dimid, out dimension) || measureDimensions.TryGet(dimid, out dimension))
                    return dimension;

                // Non-time metadata makes AddDimension return a single dimension, so
                // FirstOrDefault picks that one.
                dimension = this.AddDimension(new MetaDataDimension(this.MetadataDefinition, dimid, dimid, DimensionTypes.Unknown), false).FirstOrDefault();
                dimension.IsDeadDimension = true;
                dimension.Metadata.IsDeadDimension = true;
            }

            return dimension;
        }

        /// <summary>
        /// Builds metadata from an existing dimension, adds it through the metadata overload, and
        /// copies caption, name, visibility, lookup settings, dead and shared flags onto every
        /// dimension created, including any unreal ones. Fields and table are rebuilt from the
        /// source, and first and last members are migrated into the new dimension.
        /// </summary>
        public List<Dimension> AddDimension(IDimension dimension, bool createUnealDimensions)
        {
            List<Dimension> proto = this.AddDimension(Prism.Libraries.QuestionComposition.Metadata.MetaDataDimension.Create(dimension), createUnealDimensions);

            foreach (Dimension dim in proto)
            {
                dim.Caption = dimension.Caption;
                dim.Name = dimension.Name;
                dim.Visible = dimension.Visible;
                dim.LookupTable = dimension.LookupTable;
                dim.LookupResultColumn = dimension.LookupResultColumn;
                dim.LookupJoinColumn = dimension.LookupJoinColumn;
                dim.IsDeadDimension = dimension.IsDeadDimension;
                dim.HasSharedDimension = dimension.HasSharedDimension;

                // Only a false value is copied, so a real source dimension leaves whatever
                // IsRealDimension the creation step assigned.
                if (dimension.IsRealDimension == false)
                    dim.IsRealDimension = false;

                // A null DimensionFields or DimensionTable in the source leaves the new dimension
                // with null too.
                if (dimension.DimensionFields != null)
                    dim.DimensionFields = new DimensionFieldCollection(dimension.DimensionFields);
                else
                    dim.DimensionFields = null;

                if (dimension.DimensionTable != null)
                    dim.DimensionTable = new DimensionTable(dimension.DimensionTable);
                else
                    dim.DimensionTable = null;

                // MigrateMember resolves the boundary members through this data source's cache,
                // creating them in the new dimension on a miss.
                if (dimension.FirstMember != null)
                    dim.FirstMember = MigrateMember(dimension.FirstMember, dim);

                if (dimension.LastMember != null)
                    dim.LastMember = MigrateMember(dimension.LastMember, dim);
            }

            return proto;
        }

        /// <summary>
        /// Creates the dimension objects for one metadata dimension and appends them to dimensions.
        /// A key already present throws a plain Exception; that check runs outside the lock,
        /// creation inside. Time metadata may yield a main dimension plus unreal ones; everything
        /// else yields exactly one.
        /// </summary>
        public List<Dimension> AddDimension(MetaDataDimension mdDimension, bool createUnrealDimensions)
        {
            PrismNullArgumentException.VerifyNotNull(mdDimension, "mdDimension");

            if (this.dimensions.Contains(mdDimension.Key.ToString()))
                throw new Exception();

            List<Dimension> ret = new List<Dimension>();

            lock (SyncRoot)
            {
                // A time dimension whose only level is days of week, months, weeks or hours
                // becomes one aggregated calendar dimension with no unreal dimensions. Example: a
                // single Time_Months level goes to CreateAggregatedTimeDimension, while levels
                // Years and Months go to CreateTimeDimension.
                if (mdDimension.DimensionType == DimensionTypes.Time)
                {
                    if (mdDimension.Levels.Count == 1 && (
                        mdDimension.Levels[mdDimension.Levels.Count - 1].LevelType == LevelTypes.Time_DaysOfWeek ||
                        mdDimension.Levels[mdDimension.Levels.Count - 1].LevelType == LevelTypes.Time_Months ||
                        mdDimension.Levels[mdDimension.Levels.Count - 1].LevelType == LevelTypes.Time_Weeks ||
                        mdDimension.Levels[mdDimension.Levels.Count - 1].LevelType == LevelTypes.Time_Hours))
                        ret.Add(CreateAggregatedTimeDimension(mdDimension));
                    else
                    {
                        List<Dimension> unrealDimension;
                        ret.Add(CreateTimeDimension(mdDimension, createUnrealDimensions, out unrealDimension));
                        ret.AddRange(unrealDimension);
                    }
                }
                else
                    ret.Add(CreateNonTimeDimension(mdDimension));


                // Every created dimension enters dimensions, but only real ones enter
                // metadataDefinition.Dimensions, and only when their key is not there yet; unreal
                // dimensions exist only in this object.
                for (int i = 0; i < ret.Count; i++)
                {
                    dimensions.Add(ret[i]);
                    if (ret[i].IsRealDimension && !metadataDefinition.Dimensions.Contains(ret[i].Metadata.Key.ToString()))
                        metadataDefinition.Dimensions.Add(ret[i].Metadata);
                }
            }

            return ret;
        }

        /// <summary>
        /// Resets the DataSource
        /// </summary>
        public void Reset()
        {
            // Each dimension's own Reset runs; null collections are skipped rather than filled, so
            // calling Reset before FillMetadata does nothing.
            if (dimensions != null)
                for (int i = 0; i < dimensions.Count; i++)
                    dimensions[i].Reset();

            if (measureDimensions != null)
                for (int i = 0; i < measureDimensions.Count; i++)
                    measureDimensions[i].Reset();
        }

        /// <summary>
        /// Opens the connection to the database.
        /// </summary>
        public void Connect()
        {
            // Embedded data sources use the shared storage database and local ones their own file;
            // everything else connects to the remote server through DatabaseManager.
            if (this is EmbeddedDataSource)
            {
                analyticDatabase = Databases.LocalData.PrismDatabase.GetStorageDatabase();
            }
            else
            {
                if (this.Local)
                    analyticDatabase = GetStorageDatabase();
                else
                {
                    String connectionString;
                    // Extended properties are appended after a semicolon. Example: Server "host"
                    // and properties "Timeout=30" give "host;Timeout=30"; empty properties give
                    // just "host".
                    if (!String.IsNullOrEmpty(this.ParentConnection.ExtendedConnectionStringProps))
                        connectionString = this.ParentConnection.Server + ";" + this.ParentConnection.ExtendedConnectionStringProps;
                    else
                        connectionString = this.ParentConnection.Server;

                    // The cast yields null when the returned database does not implement
                    // IAnalyticDatabase, and OpenConnection below then fails.
                    this.analyticDatabase = DatabaseManager.GetDatabaseOld(this.ParentConnection.UalProviderName,
                                                                            connectionString,
                                                                            this.ParentConnection.Database,
                                                                            this.ParentConnection.UserName,
                                                                            this.ParentConnection.Password) as IAnalyticDatabase;
                }
            }

            // Only the "Abacus" provider gets its join graphs built at connect time, and its path
            // cache is emptied; GeneratePath still builds graphs on demand for other callers.
            if (this.ParentConnection.UalProviderName == "Abacus")
            {
                lock (locker)
                {
                    GenerateDataSourceGraphs();
                }

                pathsCache = new Dictionary<string, Path<string, TablesConnector>>();
            }

            // Local data sources also keep a separate storage database instance in storageDb, used
            // by Synchronize and CancelSynchronize.
            if (Local)
                storageDb = GetStorageDatabase();

            // If OpenConnection throws, isConnected stays false even though analyticDatabase was
            // already assigned.
            this.analyticDatabase.OpenConnection();
            this.isConnected = true;
        }

        /// <summary>
        /// Closes the connection to the database.
        /// </summary>
        public void Disconnect()
        {
            // Both handles are disposed and nulled, so a second Disconnect finds nothing to
            // dispose. allDisjoinedGraphs is kept, but GeneratePath rebuilds everything because
            // graph is null.
            if (analyticDatabase != null)
            {
                analyticDatabase.Dispose();
                analyticDatabase = null;
            }

            if (storageDb != null)
            {
                storageDb.Dispose();
                storageDb = null;
            }

            graph = null;
            pathsCache = null;
            isConnected = false;
        }

        /// <summary>
        /// Resets every level except the first of each regular dimension; Synchronize and
        /// DeleteUpdateHistory call it after the local table changes.
        /// </summary>
        private void ResetLevels()
        {
            for (int i = 0; i < dimensions.Count; i++)
            {
                for (int k = 1; k < dimensions[i].Levels.Count; k++)
                    dimensions[i].Levels[k].Reset();
            }
        }

        /// <summary>
        /// Cleared at the start of every Synchronize.
        /// </summary>
        private List<SyncError> syncErrors;

        /// <summary>
        /// Synchronizes the data to be available in tables.
        /// </summary>
        public bool Synchronize(SynchronizationInfo syncInfo)
        {
            // The caller's SynchronizationInfo is modified so that later steps always receive a
            // non-null filter collection.
            if (syncInfo.SyncFilters == null)
                syncInfo.SyncFilters = new SlicerCollection();

            // Both an explicit source database and a source schema are required; if either is
            // missing, rows are read through a database opened from the connection using this data
            // source's own table schema.
            bool isStootDataSource = false;
            if (syncInfo.SourceDatabase != null && syncInfo.SourceTableSchema != null)
                isStootDataSource = true;

            // The created database is kept in storageDb so that CancelSynchronize can reach it
            // during the copy and later synchronizations reuse it.
            IStorageDatabase destinationDb = storageDb ?? GetStorageDatabase();
            storageDb = destinationDb;

            syncErrors.Clear();

            UalConnection connection = this.ParentConnection;
            string databaseDir = DatabaseDir;
            // The directory must exist before the backup step and before the storage database
            // writes its file.
            if (!Directory.Exists(databaseDir))
                Directory.CreateDirectory(databaseDir);

            IAnalyticDatabase sourceDb = null;
            ITableSchema sourceSchema = null;
            if (isStootDataSource)
            {
                // The cast gives null for a source that is not an IAnalyticDatabase, which then
                // fails when OnNotify is set below.
                sourceDb = syncInfo.SourceDatabase as IAnalyticDatabase;
                sourceSchema = syncInfo.SourceTableSchema;
            }
            else
            {
                sourceDb = (IAnalyticDatabase)DatabaseManager.GetDatabaseOld(this.metadataDefinition,
                                                           this.metadataDefinition.Culture,
                                                           connection.UalProviderName,
                                                           connection.Server,
                                                           connection.Database,
                                                           connection.UserName,
                                                           connection.Password);
                sourceSchema = TableSchema;
            }

            sourceSchema = sourceSchema.Clone();

            // Both databases report progress through the same callback as this data source.
            sourceDb.OnNotify = OnNotify; // to get progress info
            destinationDb.OnNotify = OnNotify; // to get progress info

            if (!sourceDb.IsConnected)
                sourceDb.OpenConnection();

            IDbReader reader = null;

            bool exceptionOccured = false;

            // Kept so that a failed synchronization can put back the schema whose table name
            // matches the restored file.
            ITableSchema oldInternalSchema = this.internalSchema;
            try
            {
                // Runs inside the try, so a failure while backing up also triggers the restore in
                // finally.
                BackupStorageDatabase();

                sourceSchema.Culture = this.MetadataDefinition.Culture;
                reader = sourceDb.ExecuteTableReader(sourceSchema, syncInfo.SyncFilters, true);
                reader.TableSchema.Culture = this.MetadataDefinition.Culture;

                destinationDb.OpenConnection();

                // This branch reads internalSchema.TableName, so it requires a data source whose
                // definition had a table schema. Dropping the table before rebuilding the schema
                // matters because the new schema carries a new generated name and the old table
                // would otherwise remain.
                if (syncInfo.Option == SynchronizationOption.Replace || !destinationDb.TableExists(internalSchema.TableName))
                {
                    if (destinationDb.TableExists(internalSchema.TableName))
                        destinationDb.DeleteTable(internalSchema.TableName);

                    // The internal schema is recreated from the current TableSchema, picking up
                    // column type changes and getting a fresh table name.
                    this.internalSchema = CreateInternalSchema(this.TableSchema);

                    // For a connection-based source the reader is told to produce rows in the
                    // internal schema's layout; an explicit source keeps its own reader schema.
                    if (!isStootDataSource)
                        reader.TableSchema = this.internalSchema;

                    string tempInternalName = internalSchema.TableName;

                    // Just to be safe - but will, in any circumstances be deleted by now...
                    if (destinationDb.TableExists(internalSchema.TableName))
                        destinationDb.DeleteTable(internalSchema.TableName);

                    // Query the errors, just in case user doesn't supply callback - that would be wrong, however...
                    if (syncInfo.ErrorsCallback == null)
                        syncInfo.ErrorsCallback = HandleSyncErrors;

                    // The synchronization time and description columns, and their hidden
                    // dimensions, are added only outside Monet mode, before the table is created
                    // so the table includes those columns.
                    if (!useMonet)
                    {
                        this.EmbeddedDimensionsHandler(syncInfo, reader.TableSchema);
                    }


                    DBStatistics stats;
                    // CreateTable returns false when cancelled; the row count is stored either
                    // way, and the thrown OperationCanceledException makes Synchronize return
                    // false after the restore.
                    bool cancelled = !destinationDb.CreateTable(tempInternalName, reader, syncInfo.ErrorsCallback, out stats);
                    this.localRowCount = stats.NumberOfRows;

                    if (cancelled)
                        throw new OperationCanceledException();
                    return true;
                }
                else // append or refresh
                {
                    // Only reached when the table already exists and the option is not Replace, so
                    // the existing table name is kept and rows are appended to it.
                    string tempInternalName = internalSchema.TableName;

                    if (!destinationDb.TableExists(tempInternalName))
                    {
                        DBStatistics stats;
                        destinationDb.CreateTable(tempInternalName, internalSchema, out stats);
                    }

                    if (!isStootDataSource)
                        reader.TableSchema = this.internalSchema;

                    // Query the errors, just in case user doesn't supply callback - that would be wrong, however...
                    if (syncInfo.ErrorsCallback == null)
                        syncInfo.ErrorsCallback = HandleSyncErrors;

                    // Deleting the rows that match the filters before inserting means
                    // re-synchronizing a slice replaces it instead of duplicating it. Example:
                    // with a filter Region = North, old North rows are removed and the fresh North
                    // rows inserted.
                    destinationDb.DeleteRows(tempInternalName, syncInfo.SyncFilters);

                    if (!useMonet)
                    {
                        this.EmbeddedDimensionsHandler(syncInfo, reader.TableSchema);
                    }

                    DBStatistics inStats;
                    // Example: with 100 rows stored and 20 inserted, LocalRowCount becomes 120.
                    bool cancelled = !destinationDb.InsertTable(tempInternalName, reader, syncInfo.ErrorsCallback, out inStats);
                    this.localRowCount += inStats.NumberOfRows;

                    if (cancelled)
                        throw new OperationCanceledException();
                    return true;
                }
            }
            catch (Exception e)
            {
                // Set for cancellation as well, so a cancelled run also restores the backup and
                // the old schema.
                exceptionOccured = true;

                // Cancellation becomes a false return value; every other exception propagates to
                // the caller after finally has run.
                if (e is OperationCanceledException)
                    return false;
                else
                    throw;
            }
            finally
            {
                // The reader is closed before the connections it reads through are closed.
                if (reader != null)
                    reader.Close();

                destinationDb.CloseConnection();

                sourceDb.CloseConnection();

                // Restoring stuff...
                if (exceptionOccured)
                {
                    // Copies the backup file back over the database file and reinstates the schema
                    // that matches it.
                    this.RestoreStorageDatabase();
                    internalSchema = oldInternalSchema;
                }

                // Get rid of the files :-)
                if (!useMonet)
                {
                    // The backup is deleted after success and after failure alike, but only after
                    // the restore above has used it.
                    this.DeleteBackupDatabase();
                }

                // Levels are reset on every outcome, since the table may have changed before a
                // failure.
                ResetLevels();
            }
        }

        /// <summary>
        /// Adds the synchronization time and description columns, each once, to three places: the
        /// reader schema as a constant calculated column, the internal schema and physical table,
        /// and a hidden real dimension. Uses storageDb, which Synchronize sets before calling it.
        /// </summary>
        private void EmbeddedDimensionsHandler(SynchronizationInfo syncInfo, ITableSchema tableSchema)
        {
            // The constant is this run's SynchronizationTime, so every row copied in one run
            // carries the same value and rows from different runs differ in this column.
            SqlColumn syncTimeColumnFunction = new SqlColumn(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_COLUMN_NAME, this.internalSchema.TableName);
            syncTimeColumnFunction.ConstantValue = syncInfo.SynchronizationTime;
            syncTimeColumnFunction.IsConstant = true;
            // The calculated column is added to the reader schema only when absent, so a schema
            // reused across runs does not get it twice.
            if (!tableSchema.DataColumns.Contains(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_COLUMN_NAME))
                tableSchema.AddCalculatedColumn(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_COLUMN_NAME,
                                                 SqlDbType.Timestamp,
                                                 5000,
                                                 syncTimeColumnFunction);
            // The column is added to the physical table too, so an existing table from an earlier
            // version of this data source gains it and later inserts match the schema.
            if (!internalSchema.DataColumns.Contains(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_COLUMN_NAME))
            {
                Databases.DataColumn syncDataColumn = new Databases.DataColumn(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_COLUMN_NAME,
                                                            Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_COLUMN_NAME,
                                                            SqlDbType.Timestamp,
                                                            5000);
                ((TableSchema)internalSchema).DataColumns.Add(syncDataColumn);
                // The column is added to the physical table only when that table already exists.
                // Otherwise the table is created later from a schema that already holds the column.
                if (storageDb.TableExists(internalSchema.TableName))
                    storageDb.AddColumn(internalSchema.TableName, syncDataColumn);
            }
            // The dimension is time-stamp typed with one level of LevelTypes.All_Level; it is
            // hidden but real, and it is added to both the definition and dimensions so it behaves
            // like a defined dimension.
            if (!this.dimensions.Contains(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_DIMENSION_UNIQUENAME))
            {
                MetaDataDimension syncMetadata = new MetaDataDimension(this.MetadataDefinition,
                                                                        Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_COLUMN_NAME,
                                                                        Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_COLUMN_NAME,
                                                                        DimensionTypes.TimeStamp);
                MetaDataLevel syncLevel = new MetaDataLevel(syncMetadata,
                                                             Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_COLUMN_NAME,
                                                             Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_COLUMN_NAME,
                                                             LevelTypes.All_Level);
                syncMetadata.Levels.Add(syncLevel);
                this.metadataDefinition.Dimensions.Add(syncMetadata);
                Dimension syncDimension = new Dimension(this,
                                                         syncMetadata,
                                                         Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_TIME_DIMENSION_UNIQUENAME,
                                                         true);
                syncDimension.Visible = false;
                syncDimension.IsRealDimension = true;
                this.dimensions.Add(syncDimension);
            }

            // Same steps as for the time column, with the run's SynchronizationDescription as an
            // NVarChar constant.
            SqlColumn syncDescriptionColumnFunction = new SqlColumn(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME, this.internalSchema.TableName);
            syncDescriptionColumnFunction.ConstantValue = syncInfo.SynchronizationDescription;
            syncDescriptionColumnFunction.IsConstant = true;
            if (!tableSchema.DataColumns.Contains(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME))
                tableSchema.AddCalculatedColumn(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME,
                                                 SqlDbType.NVarChar,
                                                 5000,
                                                 syncDescriptionColumnFunction);
            if (!internalSchema.DataColumns.Contains(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME))
            {
                Databases.DataColumn syncDataColumn = new Databases.DataColumn(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME,
                                                            Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME,
                                                            SqlDbType.NVarChar,
                                                            5000);
                ((TableSchema)internalSchema).DataColumns.Add(syncDataColumn);
                if (storageDb.TableExists(internalSchema.TableName))
                    storageDb.AddColumn(internalSchema.TableName, syncDataColumn);
            }
            // This dimension has type Unknown, unlike the time-stamp typed synchronization time
            // dimension.
            if (!this.dimensions.Contains(Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_DIMENSION_UNIQUENAME))
            {
                MetaDataDimension syncMetadata = new MetaDataDimension(this.MetadataDefinition,
                                                                        Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME,
                                                                        Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME,
                                                                        DimensionTypes.Unknown);
                MetaDataLevel syncLevel = new MetaDataLevel(syncMetadata,
                                                             Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME,
                                                             Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_COLUMN_NAME,
                                                             LevelTypes.All_Level);
                syncMetadata.Levels.Add(syncLevel);
                this.metadataDefinition.Dimensions.Add(syncMetadata);
                Dimension syncDimension = new Dimension(this,
                                                         syncMetadata,
                                                         Prism.Libraries.QuestionComposition.Data.DataSource.SYNCHRONIZATION_DESCRIPTION_DIMENSION_UNIQUENAME,
                                                         true);
                syncDimension.Visible = false;
                syncDimension.IsRealDimension = true;
                this.dimensions.Add(syncDimension);
            }
        }


        /// <summary>
        /// Deletes rows in the local database that satisfy the slicers criteria (is used to remove update histories)
        /// </summary>
        /// <param name="updateHistorySlicers">the update history slicers</param>
        public void DeleteUpdateHistory(SlicerCollection updateHistorySlicers)
        {
            // Opens a new storage database object rather than reusing storageDb.
            IStorageDatabase destinationDb = GetStorageDatabase();
            destinationDb.OpenConnection();

            // DeleteRows returns the number of removed rows, which is subtracted from the stored
            // count. Example: 120 rows minus 5 deleted leaves 115.
            this.localRowCount -= destinationDb.DeleteRows(internalSchema.TableName, updateHistorySlicers);

            ResetLevels();
        }

        /// <summary>
        /// Produces one option per column of the table schema, with both flags set to true.
        /// </summary>
        public List<SyncColumnFilterOption> GetSyncColumnOptions()
        {
            List<SyncColumnFilterOption> result = new List<SyncColumnFilterOption>();

            for (int i = 0; i < this.TableSchema.DataColumns.Count; i++)
                result.Add(new SyncColumnFilterOption(this.TableSchema.DataColumns[i],
                                                       true,
                                                       true));

            return result;
        }

        public void CancelSynchronize()
        {
            // Before Connect on a local data source or before the first Synchronize, storageDb is
            // null and this does nothing.
            if (this.storageDb != null)
                this.storageDb.CancelStorageOperation();
        }

        /// <summary>
        /// Returns true if the data source is currently connected
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
        }

        public bool HasLocalData
        {
            get
            {
                // Without an internal schema there is no local table name, so the answer is false
                // without touching storage.
                if (internalSchema == null)
                    return false;

                // GetStorageDatabase creates the SQLite database when it does not exist, so asking
                // this can leave an empty database file behind.
                IStorageDatabase db = GetStorageDatabase();
                db.OpenConnection();
                try
                {
                    return db.TableExists(internalSchema.TableName);
                }
                finally
                {
                    db.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Writes the local data to the caller's stream: the SQLite database file, or in Monet mode
        /// a CSV dump of the internal table written beside it and deleted afterwards. The caller's
        /// stream is left open.
        /// </summary>
        public void SaveLocalDatabase(Stream stream)
        {
            string fileName = DatabaseFile;
            string filePath = DatabaseDir;

            // we must copy the file to work with FileStream - so if it isn't present, we must create it
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);

            // The dump file name uses the data source name without hyphens plus ".csv", in the
            // same directory as database files.
            if (Local && UseMonetDb)
            {
                string partFilename = Name.Replace("-", String.Empty) + "." + "csv";
                filePath = Path.Combine(filePath, partFilename);

                IStorageDatabase destinationDb = GetStorageDatabase();
                if (!destinationDb.IsConnected)
                    destinationDb.OpenConnection();

                destinationDb.CreateTableDump(internalSchema, filePath);

                destinationDb.CloseConnection();
            }
            else
                filePath = Path.Combine(filePath, fileName);

            // FileMode.Open throws FileNotFoundException when the file is absent; only the
            // directory is created above.
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);

            try
            {
                byte[] buffer = new byte[STORAGEDB_BUFFER_SIZE];
                int noOfBytes;
                // The loop ends on a zero-byte read; that last iteration writes zero bytes, which
                // Stream.Write accepts.
                do
                {
                    noOfBytes = fs.Read(buffer, 0, STORAGEDB_BUFFER_SIZE);
                    stream.Write(buffer, 0, noOfBytes);
                }
                while (noOfBytes > 0);
            }
            finally
            {
                fs.Close();
            }

            // The temporary dump is removed so it does not remain next to the databases.
            if (Local && UseMonetDb && File.Exists(filePath))
                File.Delete(filePath);
        }

        /// <summary>
        /// Reverse of SaveLocalDatabase: the stream is written to the database file, or in Monet
        /// mode to a temporary CSV that replaces the internal table and is then deleted. The Monet
        /// path needs internalSchema to be set.
        /// </summary>
        public void LoadLocalDatabase(Stream stream)
        {
            string fileName = DatabaseFile;
            string filePath = DatabaseDir;

            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);

            if (Local && UseMonetDb)
            {
                string partFileName = Name.Replace("-", String.Empty) + "." + "csv";
                filePath = Path.Combine(filePath, partFileName);
            }
            else
                filePath = Path.Combine(filePath, fileName); // already contains extension .db

            // FileMode.Create truncates an existing database file, so its previous contents are
            // replaced entirely.
            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);

            try
            {
                byte[] buffer = new byte[STORAGEDB_BUFFER_SIZE];
                int noOfBytes;
                do
                {
                    noOfBytes = stream.Read(buffer, 0, STORAGEDB_BUFFER_SIZE);
                    fs.Write(buffer, 0, noOfBytes);
                }
                while (noOfBytes > 0);

                fs.Flush();
            }
            finally
            {
                fs.Close();
            }

            // The existing table is dropped before the dump is loaded, so the loaded rows replace
            // rather than extend the table.
            if (Local && UseMonetDb)
            {
                IStorageDatabase destinationDb = GetStorageDatabase();
                if (!destinationDb.IsConnected)
                    destinationDb.OpenConnection();

                if (destinationDb.TableExists(internalSchema.TableName))
                    destinationDb.DeleteTable(internalSchema.TableName);

                destinationDb.CreateTableFromDump(internalSchema, filePath);

                destinationDb.CloseConnection();

                if (Local && UseMonetDb && File.Exists(filePath))
                    File.Delete(filePath);
            }
        }

        /// <summary>
        /// In Monet mode only the internal table is dropped; otherwise the database file is
        /// deleted. The backup file is left as is.
        /// </summary>
        public void DeleteLocalDatabase()
        {
            IStorageDatabase destinationDb;
            string filePath;

            // The Monet path reads internalSchema.TableName and so needs an internal schema.
            if (Local && UseMonetDb)
            {
                destinationDb = GetStorageDatabase();
                if (!destinationDb.IsConnected)
                    destinationDb.OpenConnection();
                if (destinationDb.TableExists(internalSchema.TableName))
                    destinationDb.DeleteTable(internalSchema.TableName);
                destinationDb.CloseConnection();
            }
            else
            {
                string fileName = DatabaseFile;
                filePath = DatabaseDir;

                // we must copy the file to work with FileStream - so if it isn't present, we must create it
                if (!Directory.Exists(filePath))
                    Directory.CreateDirectory(filePath);

                filePath = Path.Combine(filePath, fileName);

                // A missing file is not an error.
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
        }

        /// <summary>
        /// Creates an index in the database for optimization of queries.
        /// </summary>
        /// <param name="dimensions">indices to create</param>
        public virtual void CreateIndex(IDimensionEnumerator dimensions)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Null input returns null; the lookup is scoped to this data source inside the session
        /// cache and returns null when the name is unknown.
        /// </summary>
        public ILevel FindLevelByUniqueName(string levelUniqueName)
        {
            if (levelUniqueName == null)
                return null;

            UalSession session = this.ParentConnection.Session;
            if (session.Cache.HasLevel(this, levelUniqueName))
                return session.Cache.GetLevel(this, levelUniqueName);
            else
                return null;
        }

        public IMember FindMemberByUniqueName(string memberUniqueName)
        {
            if (memberUniqueName == null)
                return null;

            UalSession session = this.ParentConnection.Session;
            if (session.Cache.HasMember(this, memberUniqueName))
                return session.Cache.GetMember(this, memberUniqueName);
            else
                return null;
        }

        /// <summary>
        /// Builds a bracketed unique name from the dimension name and path and looks it up in the
        /// session cache. Example: dimension "Geo" with path {"Europe", "City"} looks up
        /// "[Geo].[Europe].[City]". Null arguments raise ArgumentException, not
        /// ArgumentNullException.
        /// </summary>
        public ILevel FindLevelByNamePath(string dimensionName, string[] namePath)
        {
            if (dimensionName == null)
                throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("dimensionName"));
            if (namePath == null)
                throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("namePath"));
            if (namePath.Length == 0)
                throw new ArgumentException("Argument 'namePath' cannot be an empty array.");

            string uniqueName = ConstructNameFromNamePath(dimensionName, namePath);

            if (this.ParentConnection.Session.Cache.HasLevel(this, uniqueName))
                return this.ParentConnection.Session.Cache.GetLevel(this, uniqueName);
            else
                return null;
        }

        /// <summary>
        /// Same name construction and error rules as FindLevelByNamePath, but the lookup is for a
        /// member.
        /// </summary>
        public IMember FindMemberByNamePath(string dimensionName, string[] namePath)
        {
            if (dimensionName == null)
                throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("dimensionName"));
            if (namePath == null)
                throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("namePath"));
            if (namePath.Length == 0)
                throw new ArgumentException("Argument 'namePath' cannot be an empty array.");

            string uniqueName = ConstructNameFromNamePath(dimensionName, namePath);

            if (this.ParentConnection.Session.Cache.HasMember(this, uniqueName))
                return this.ParentConnection.Session.Cache.GetMember(this, uniqueName);
            else
                return null;
        }

        /// <summary>
        /// Parts are wrapped in brackets as given and joined with dots, without the escaping the
        /// unique-name creators apply.
        /// </summary>
        private string ConstructNameFromNamePath(string dimensionName, string[] namePath)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("[" + dimensionName + "]");
            for (int i = 0; i < namePath.Length; i++)
                builder.Append("." + "[" + namePath[i] + "]");
            return builder.ToString();
        }

        /// <summary>
        /// Scans every level of every measure dimension and can return several members. A null
        /// caption collects the measures whose caption is null.
        /// </summary>
        public MemberReadOnlyCollection FindMeasureByCaption(string measureCaption)
        {
            MemberReadOnlyCollection ret = new MemberReadOnlyCollection();

            if (measureCaption == null)
            {
                for (int i = 0; i < MeasureDimensions.Count; i++)
                    for (int j = 0; j < MeasureDimensions[i].Levels.Count; j++)
                        for (int k = 0; k < MeasureDimensions[i].Levels[j].Members.Count; k++)
                            if (MeasureDimensions[i].Levels[j].Members[k].Caption == null)
                                ret.Add(MeasureDimensions[i].Levels[j].Members[k]);
            }
            else
            {
                // Both sides go through GenerateUALUniqueName and then lower-casing, so captions
                // that differ only in letter case, or in whatever that generator normalises,
                // match.
                string name = MetadataUniqueNameGenerator.GenerateUALUniqueName(measureCaption).ToLower();
                for (int i = 0; i < MeasureDimensions.Count; i++)
                    for (int j = 0; j < MeasureDimensions[i].Levels.Count; j++)
                        for (int k = 0; k < MeasureDimensions[i].Levels[j].Members.Count; k++)
                            if (MetadataUniqueNameGenerator.GenerateUALUniqueName(MeasureDimensions[i].Levels[j].Members[k].Caption).ToLower() == name)
                                ret.Add(MeasureDimensions[i].Levels[j].Members[k]);
            }

            return ret;
        }

        /// <summary>
        /// Returns every visible dimension, of any type, whose base column equals the argument
        /// exactly; an empty list means none.
        /// </summary>
        public List<IDimension> FindVisibleDimensionsByBaseColumn(string baseColumn)
        {
            List<IDimension> dimensionsWithBaseColumn = new List<IDimension>();
            for (int i = 0; i < Dimensions.Count; i++)
            {
                IDimension dim = Dimensions[i];
                if (!dim.Visible) continue;
                if (dim.BaseColumn != baseColumn) continue;

                dimensionsWithBaseColumn.Add(dimensions[i]);
            }
            return dimensionsWithBaseColumn;
        }

        /// <summary>
        /// Returns the first time dimension on the base column regardless of visibility or
        /// realness; non-time dimensions are never returned.
        /// </summary>
        public IDimension FindDimensionByBaseColumn(string baseColumn)
        {
            for (int i = 0; i < Dimensions.Count; i++)
            {
                IDimension dim = Dimensions[i] as IDimension;
                if ((dim is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension) && (dim.BaseColumn == baseColumn))
                    return dim;
            }
            return null;
        }

        /// <summary>
        /// Returns the first visible time dimension on the base column, caching hits. A null base
        /// column makes ConcurrentDictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        public IDimension FindVisibleDimensionByBaseColumn(string baseColumn)
        {
            IDimension ret;

            if (!_visibleDimensions.TryGetValue(baseColumn, out ret))
            {
                for (int i = 0; i < Dimensions.Count; i++)
                {
                    IDimension dim = Dimensions[i] as IDimension;
                    if (dim.Visible && (dim is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension) && (dim.BaseColumn == baseColumn))
                    {
                        ret = dim;
                        break;
                    }
                }
                if (ret != null)
                    _visibleDimensions[baseColumn] = ret;
            }
            return ret;
        }

        /// <summary>
        /// Among time dimensions on the base column, returns the last level with the greatest
        /// ordinal; on a tie the first one found is kept. Example: time dimensions ending at
        /// ordinals 2 and 4 give the level with ordinal 4.
        /// </summary>
        public ILevel FindDeepestDateTimeLevel(string baseColumn)
        {
            ILevel ret = null;
            for (int i = 0; i < Dimensions.Count; i++)
            {
                IDimension dim = Dimensions[i] as IDimension;
                if (dim.BaseColumn != baseColumn) continue;

                if (dim is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
                {
                    if ((ret == null) || dim.LastLevel.Ordinal > ret.Ordinal)
                        ret = dim.LastLevel;
                }
            }
            return ret;
        }

        /// <summary>
        /// A real dimension is returned as is. For an unreal time dimension, returns the first real
        /// time dimension on the same base column with the same HasDateTimeMembers value, or null.
        /// A non-time unreal dimension throws NotImplementedException.
        /// </summary>
        public IDimension FindRealDimension(IDimension dimension)
        {
            if (dimension.IsRealDimension)
                return dimension;
            if (dimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
            {
                Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension timeDimension = dimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
                for (int i = 0; i < Dimensions.Count; i++)
                {
                    IDimension dim = Dimensions[i] as IDimension;
                    if ((dim.IsRealDimension) &&
                        (dim is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension) &&
                        (dim.BaseColumn == dimension.BaseColumn) &&
                        ((dim as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension).HasDateTimeMembers == timeDimension.HasDateTimeMembers))
                        return dim as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
                }
            }
            else
            {
                throw new NotImplementedException();
            }
            return null;
        }

        /// <summary>
        /// Gets an unreal dimension out of a dimension expression
        /// </summary>
        /// <param name="dimension">the extended dimension</param>
        /// <param name="levelType">The levelType the dimension need to have</param>
        /// <returns>null if the given extended dimension does it not clone</returns>
        public IDimension FindUnrealDimension(IDimension dimension, LevelTypes levelType)
        {
            // The argument itself qualifies when it is unreal and its deepest level already has
            // the requested type.
            if (!dimension.IsRealDimension && dimension.LastLevel.LevelType == levelType)
                return dimension;
            // Otherwise only time dimensions are searched; for other types the result is null.
            // ChangeDimension and RemoveDimension call this once per level to find unreal
            // dimensions derived from a real one.
            if (dimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
            {
                Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension timeDimension = dimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
                for (int i = 0; i < Dimensions.Count; i++)
                {
                    IDimension dim = Dimensions[i] as IDimension;
                    if (!dim.IsRealDimension &&
                        dim.BaseColumn == timeDimension.BaseColumn &&
                        dim is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
                    {
                        Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension timeDim = dim as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
                        if (timeDim.LastLevel.LevelType == levelType &&
                            timeDim.HasDateTimeMembers == timeDimension.HasDateTimeMembers)
                            return timeDim as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the dimension here that corresponds to one from another data source. Null, measure
        /// dimensions and sources differing in OLAP-ness give null; the same instance matches at
        /// once. Otherwise a candidate must have the same runtime type and a base column present in
        /// both schemas, and it matches by equal column name or equal caption with compatible
        /// column types.
        /// </summary>
        public IDimension FindIdenticalDimension(IDimension dimension)
        {
            if (dimension == null)
                return null;

            if (dimension.DimensionType == DimensionTypes.Measure)
                return null;

            // The two checks together require both connections to be OLAP or both to be non-OLAP.
            if (this.ParentConnection.IsOlap && !dimension.ParentDataSource.ParentConnection.IsOlap)
                return null;

            if (!this.ParentConnection.IsOlap && dimension.ParentDataSource.ParentConnection.IsOlap)
                return null;

            List<IDimension> possibleMatches = new List<IDimension>();
            for (int i = 0; i < Dimensions.Count; i++)
            {
                IDimension dim = Dimensions[i];
                if (dim == dimension)
                    return dim;
                // Only dimensions of the same runtime type are compared, so a calendar dimension
                // never matches a plain one.
                if (dim.GetType() != dimension.GetType())
                    continue;

                IDataColumn dimensionColumn = null;
                IDataColumn dimensionColumn2 = null;

                if (TableSchema != null && TableSchema.DataColumns.Contains(dim.BaseColumn))
                    dimensionColumn = TableSchema.DataColumns[dim.BaseColumn];

                if (dimension.ParentDataSource.TableSchema != null && dimension.ParentDataSource.TableSchema.DataColumns.Contains(dimension.BaseColumn))
                    dimensionColumn2 = dimension.ParentDataSource.TableSchema.DataColumns[dimension.BaseColumn];


                if (dimensionColumn != null && dimensionColumn2 != null)
                {
                    // True only when neither side is OLAP; for two OLAP sources the type test is
                    // skipped and an equal name or caption alone matches.
                    bool areBothOnTheSameType = !ParentConnection.IsOlap && !dimension.ParentDataSource.ParentConnection.IsOlap;

                    // Compatible means both text, both numeric, both date-time, or the same
                    // DataType. Example: two non-OLAP dimensions on column "Amount", one integer
                    // and one decimal, match because both are numeric.
                    if (dimensionColumn.Name == dimensionColumn2.Name)
                        if (!areBothOnTheSameType || (dimensionColumn.IsText && dimensionColumn2.IsText) || (dimensionColumn.IsNumeric && dimensionColumn2.IsNumeric) || (dimensionColumn.IsDateTime && dimensionColumn2.IsDateTime) || dimensionColumn.DataType == dimensionColumn2.DataType)
                            return dim;

                    if (dim.Caption == dimension.Caption)
                        if (!areBothOnTheSameType || (dimensionColumn.IsText && dimensionColumn2.IsText) || (dimensionColumn.IsNumeric && dimensionColumn2.IsNumeric) || (dimensionColumn.IsDateTime && dimensionColumn2.IsDateTime) || dimensionColumn.DataType == dimensionColumn2.DataType)
                            return dim;

                    // A candidate that matched neither by name nor by caption is remembered when
                    // its column type is identical.
                    if (dimensionColumn.DataType == dimensionColumn2.DataType)
                        possibleMatches.Add(dim);
                }
            }

            // Only a single such candidate is returned; two or more are ambiguous and give null.
            if (possibleMatches.Count == 1)
                return possibleMatches[0];

            return null;
        }

        /// <summary>
        /// Returns the first dimension sharing the argument's base column and having the requested
        /// type, or null; the argument itself may be returned.
        /// </summary>
        public IDimension FindDimensionByType(IDimension dimension, DimensionTypes dimensionType)
        {
            if (dimension == null)
                return null;

            for (int i = 0; i < Dimensions.Count; i++)
            {
                IDimension dim = Dimensions[i];
                if (dimension.BaseColumn != dim.BaseColumn)
                    continue;
                if (dim.DimensionType == dimensionType)
                    return dim;
            }
            return null;
        }

        /// <summary>
        /// Returns the hidden, unreal, live dimensions on a base column. The result, even when
        /// empty, is cached until UpdateMetadata replaces the dictionary, so dimensions added
        /// afterwards through AddDimension are not reflected.
        /// </summary>
        public DimensionCollection FindInvisibleDimensionsByBaseColumn(string baseColumn)
        {
            DimensionCollection ret;

            if (!_invisibleDimensions.TryGetValue(baseColumn, out ret))
            {
                ret = new DimensionCollection();
                for (int i = 0; i < Dimensions.Count; i++)
                {
                    IDimension dim = Dimensions[i] as IDimension;
                    if (!dim.Visible &&
                         !dim.IsRealDimension &&
                         !dim.IsDeadDimension &&
                         dim.BaseColumn == baseColumn)
                        ret.Add(dim);
                }
                // CreateInternalSchema calls this for every column, so those calls fill the cache
                // with whatever dimensions exist at that moment.
                _invisibleDimensions[baseColumn] = ret;
            }

            return ret;
        }

        /// <summary>
        /// Collects the aggregation type of every measure on the base column across all measure
        /// dimensions' last levels; duplicates are kept, and an empty list means no measure uses
        /// the column.
        /// </summary>
        public List<AggregationTypes> GetAggregationsByBaseColumn(string baseColumn)
        {
            List<AggregationTypes> ret = new List<AggregationTypes>();
            for (int i = 0; i < MeasureDimensions.Count; i++)
            {
                IDimension dim = MeasureDimensions[i] as IDimension;
                for (int j = 0; j < dim.LastLevel.Members.Count; j++)
                {
                    IMeasure measure = dim.LastLevel.Members[j] as IMeasure;
                    // The match is exact and case-sensitive, using string.Equals on the measure's
                    // base column.
                    if (measure != null && measure.BaseColumn.Equals(baseColumn))
                        ret.Add(measure.AggregationType);
                }
            }
            return ret;
        }

        /// <summary>
        /// Applies added, changed and removed dimensions and measures to this data source.
        /// </summary>
        /// <param name="metadata">the metadata changes</param>
        public void UpdateMetadata(MetaDataUpdateInfo metadata)
        {
            // Both lookup caches are dropped because the set of dimensions is about to change.
            _visibleDimensions = new ConcurrentDictionary<string, IDimension>();
            _invisibleDimensions = new ConcurrentDictionary<string, DimensionCollection>();

            this.tableSchema = metadata.TableSchema;
            this.metadataDefinition = metadata.MDD;

            // Dimensions are added or changed before removals run, and measures follow the same
            // pattern; the previous definition of each item decides between add and change.
            for (int i = 0; i < metadata.CountDimensions; i++)
            {
                MetaDataDimension newDimension = metadata.GetDimensionAt(i);
                MetaDataDimension oldDimension = metadata.GetPreviousDef(newDimension);
                if (oldDimension == null)
                    AddDimension(newDimension, metadataDefinition.CreateUnrealDimensions);
                else
                    ChangeDimension(oldDimension, newDimension);
            }

            // Removals apply only when the update asks for them, so an update can add and change
            // without removing anything.
            if (metadata.RemoveExistingDimensions)
            {
                for (int i = 0; i < metadata.DimensionsToRemove.Count; i++)
                    RemoveDimension(metadata.DimensionsToRemove[i]);
            }

            for (int i = 0; i < metadata.CountMeasures; i++)
            {
                MetaDataMeasure newMeasure = metadata.GetMeasureAt(i);
                MetaDataMeasure oldMeasure = metadata.GetPreviousDef(newMeasure);
                if (oldMeasure == null)
                    AddMeasure(newMeasure);
                else
                    ChangeMeasure(oldMeasure, newMeasure);
            }

            if (metadata.RemoveExistingMeasures)
            {
                for (int i = 0; i < metadata.MeasuresToRemove.Count; i++)
                    RemoveMeasure(metadata.MeasuresToRemove[i]);
            }
        }

        /// <summary>
        /// Replaces a column of the table schema and points the dimensions based on it to the new column.
        /// </summary>
        public void ChangeDimension(string oldBaseColumn, string newBaseColumn, string caption, IDataColumn dataColumn)
        {
            // All four arguments are required, although the method may still return without doing
            // anything below.
            if (oldBaseColumn == null)
                throw new ArgumentNullException("oldBaseColumn");
            if (newBaseColumn == null)
                throw new ArgumentNullException("newBaseColumn");
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (dataColumn == null)
                throw new ArgumentNullException("dataColumn");

            // Without a table schema, or without the old column in it, the call returns and leaves
            // every dimension untouched.
            if (TableSchema == null)
                return;
            if (!TableSchema.DataColumns.Contains(oldBaseColumn))
                return;

            // The new column takes the old column's position. Example: columns [A, B, C] with B
            // replaced give [A, B', C] and B' stays at index 1.
            int index = TableSchema.DataColumns.IndexOf(oldBaseColumn);
            (TableSchema as TableSchema).DataColumns.RemoveAt(index);
            (TableSchema as TableSchema).DataColumns.Insert(index, dataColumn as Databases.DataColumn);

            if (InternalSchema != null)
                CreateInternalSchema(TableSchema);

            // Every dimension on the old column is moved to the new one, but only real dimensions
            // take the new caption; unreal ones keep theirs.
            for (int i = 0; i < Dimensions.Count; i++)
            {
                IDimension dim = Dimensions[i];
                if (dim.BaseColumn.Equals(oldBaseColumn))
                {
                    dim.BaseColumn = newBaseColumn;
                    if (dim.IsRealDimension)
                        dim.Caption = caption;
                }
            }
        }

        /// <summary>
        /// A new empty collection is returned on every access, so Cloud is false and FindDataSource
        /// only matches this data source's own name.
        /// </summary>
        public DataSourceCollection ChildDataSources
        {
            get { return new DataSourceCollection(); }
        }

        public DataSourceRelationshipCollection ChildRelationships
        {
            get { return null; }
            set { ; }
        }

        /// <summary>
        /// Embedded data sources get the shared storage database, local ones a new storage database
        /// object on each access, and others the connection opened by Connect, which is null before
        /// Connect and after Disconnect.
        /// </summary>
        public Libraries.QuestionComposition.Databases.IAnalyticDatabase AnalyticDatabase
        {
            get
            {
                if (this is EmbeddedDataSource)
                {
                    return Databases.LocalData.PrismDatabase.GetStorageDatabase();
                }
                return (Local) ? GetStorageDatabase() : analyticDatabase;
            }
        }

        private IAnalyticDatabase analyticDatabase;

        /// <summary>
        /// The name of the data source, as presented to the user.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Returns the physical name of this data source.
        /// </summary>
        public virtual string PhysicalName
        {
            // Once an internal schema exists, the generated local table name is the physical name.
            get
            {
                if (internalSchema == null)
                    return physicalName;
                else
                    return internalSchema.TableName;
            }

            internal set
            {
                physicalName = value;
            }
        }

        /// <summary>
        /// Returns the directory which hold the local database file.
        /// </summary>
        public string DatabaseDir
        {
            // Combined from the application's repository folder and the STORAGEDB_DIR subfolder.
            get
            {
                // Prism - Repository\Databases
                return Path.Combine(AppStatics.RepositoryFolder, STORAGEDB_DIR);
            }
        }

        /// <summary>
        /// Returns the name of the local database file.
        /// </summary>
        public string DatabaseFile
        {
            get
            {
                // Hyphens are removed from the name. Example: "sales-2" gives "sales2.db", so
                // names that differ only in hyphens share one file.
                return Name.Replace("-", String.Empty) + "." + STORAGEDB_EXTENSION;
            }
        }

        /// <summary>
        /// Returns the directory in which a database backup is stored.
        /// </summary>
        public string BackupDir
        {
            // The backslash is part of the literal, so the Backup folder sits under the databases
            // folder.
            get
            {
                // Prism - Repostiroy\Databases\Backup
                return Path.Combine(AppStatics.RepositoryFolder, STORAGEDB_DIR + @"\Backup");
            }
        }

        /// <summary>
        /// Returns the name of the backup.
        /// </summary>
        public string BackupFile
        {
            get
            {
                // Example: "sales2.db" gives "sales2.db.bak" inside BackupDir.
                return DatabaseFile + ".bak";
            }
        }

        /// <summary>
        /// Returns the name of this data source on the remote data base server (if it has such a notion).
        /// </summary>
        public string OriginalName
        {
            get
            {
                // Uses the source table schema's name when present, unlike PhysicalName, which
                // prefers the internal schema.
                if (tableSchema != null)
                    return tableSchema.TableName;
                else
                    return physicalName;
            }
        }

        /// <summary>
        /// Returns the name of the database to which this data source belongs on the remote server (if it has such a notion).
        /// </summary>
        public string DatabaseName
        {
            get
            {
                // Prefers the internal schema's database name, then the stored databaseName.
                if (internalSchema != null)
                    return internalSchema.DatabaseName;
                else
                    return databaseName;
            }
        }

        /// <summary>
        /// Returns a read-only reference to the collection of regular (i.e., non-measure) dimensions in this data source.
        /// </summary>
        public virtual DimensionReadOnlyCollection Dimensions
        {
            get
            {
                // FillMetadata fills whichever collection is still null, so reading Dimensions may
                // also build the measure dimensions.
                if (dimensions == null)
                    FillMetadata();

                return dimensions;
            }
        }

        /// <summary>
        /// Returns a read-only reference to the collection of measure dimensions in this data source.
        /// </summary>
        public virtual DimensionReadOnlyCollection MeasureDimensions
        {
            get
            {
                if (measureDimensions == null)
                    FillMetadata();

                return measureDimensions;
            }
        }

        /// <summary>
        /// Returns a reference to the parent connection.
        /// </summary>
        public UalConnection ParentConnection
        {
            get { return parentConnection; }
        }

        /// <summary>
        /// Returns a reference to the metadata of this data source.
        /// </summary>
        public MetaDataDefinition MetadataDefinition
        {
            get { return metadataDefinition; }
        }

        /// <summary>
        /// Returns a reference to the table schema of this data source.
        /// </summary>
        public ITableSchema TableSchema
        {
            get { return tableSchema; }
            set { tableSchema = value; }
        }

        /// <summary>
        /// Returns a reference to the internal schema of this data source.
        /// </summary>
        public ITableSchema InternalSchema
        {
            get { return internalSchema; }
        }

        #region From IDataSourceInfo

        string IDataSourceInfo.Name
        {
            get { return this.Name; }
        }

        string IDataSourceInfo.PhysicalName
        {
            get { return this.PhysicalName; }
        }

        #endregion

        #region From IConnection

        /// <summary>
        /// Finds a child data source (which may be a measure) with a given name.
        /// </summary>
        /// <param name="name">the name of the data source to find</param>
        /// <returns>a reference to the data source or null if none exist</returns>
        public DataSource FindDataSource(string name)
        {
            // ChildDataSources is always empty here, so only a match on this data source's own
            // name returns non-null.
            if (this.Name == name)
                return this;
            else if (this.ChildDataSources.Contains(name))
                return this.ChildDataSources[name];
            else
                return null;
        }

        #endregion

        #region From IQuery

        DataSource IQuery.DataSource
        {
            get { return this; }
        }

        Query IQuery.GetQueryObject()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public SlicerCollection Scope
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Both overloads return the reader object itself rather than a value read from it.
        /// </summary>
        object IQuery.GetValue(IDataRowReader dataReader)
        {
            return dataReader;
        }

        object IQuery.GetValue(UalDataReader dataReader)
        {
            return dataReader;
        }

        string IQuery.GetNativeQueryString()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IQuery.GetNativeQueryString(bool withTimeLevelCols)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The manifest is built from this data source itself.
        /// </summary>
        QueryManifest IQuery.GetManifest()
        {
            return new QueryManifest(this);
        }

        #endregion


        /// <summary>
        /// Returns true if this data source is the top-level data source (i.e., if it was
        /// generated from a new metadata definition).
        /// </summary>
        public bool Local
        {
            // Decides in Connect and AnalyticDatabase whether the local storage database is used.
            get { return local; }
            set { local = value; }
        }

        /// <summary>
        /// Returns true if this data source is a synchronized data source.
        /// </summary>
        public bool Cloud
        {
            // ChildDataSources always returns an empty collection, so this is false.
            get { return (ChildDataSources.Count > 0) ? true : false; }
        }

        /// <summary>
        /// For client applications - can contain anything.
        /// </summary>
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Returns false since DataSource implements no synchronization.
        /// </summary>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true if this data source has been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public DateTimeFormatInfo DateTimeFormat
        {
            get { return dateTimeFormat; }
            set
            {
                // Null assignments are ignored, so the format always stays non-null.
                if (value != null)
                    dateTimeFormat = value;
            }
        }

        /// <summary>
        /// Returns true iff the virtual referral table exists.
        /// </summary>
        public virtual bool PhysicalTableExists
        {
            // Always true here; derived data sources can override it.
            get { return true; }
        }

        public NotificationCallback OnNotify
        {
            get { return onNotify; }
            set { onNotify = value; }
        }

        /// <summary>
        /// The name serves as the dictionary key, which is why the internal constructor refuses a
        /// duplicate name.
        /// </summary>
        object IDictionaryElement.Key
        {
            get { return Name; }
        }

        public CachedExecutionContext Optimizer
        {
            get { return optimizer; }
            set { optimizer = value; }
        }

        public bool UseMonetDb
        {
            get { return useMonet; }
            set
            {
                useMonet = value;
            }
        }

        public bool ISMultiTable
        {
            get { return isMultiTable; }
            set { isMultiTable = value; }
        }
        

        public long RowLimit
        {
            get { return rowLimit; }
            set { rowLimit = value; }
        }

        /// <summary>
        /// the number of rows in the local database
        /// </summary>
        public int LocalRowCount
        {
            get { return localRowCount; }
            set { localRowCount = value; }
        }

        public CaptionConverter CaptionConverter
        {
            get { return captionConverter; }
            set { captionConverter = value; }
        }

        /// <summary>
        /// Detach the data source from its cache and parent connection.
        /// </summary>
        public virtual void Dispose()
        {
            // The flag makes a second call return without touching the connection again.
            if (isDisposed)
                return;

            // The data source leaves the connection's collection and the session cache; database
            // connections are not closed here, which is left to Disconnect.
            ParentConnection.DataSources.Remove(this);
            ParentConnection.Session.Cache.Remove(this);
            graph = null;
            this.isDisposed = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Non-time dimensions are always real.
        /// </summary>
        private Dimension CreateNonTimeDimension(MetaDataDimension mdDimension)
        {
            if (mdDimension == null)
                throw new ArgumentNullException("mdDimension");

            Dimension result = new Dimension(this, mdDimension, true);
            result.IsRealDimension = true;
            return result;
        }

        /// <summary>
        /// Creates the main calendar dimension, whose realness comes from the metadata, and, for
        /// non-server definitions with createUnrealDimensions set, one hidden unreal dimension per
        /// level covering levels 0 through that level. Example: levels Years, Quarters, Months give
        /// unreal dimensions holding [Years], [Years, Quarters] and [Years, Quarters, Months].
        /// </summary>
        private Dimension CreateTimeDimension(MetaDataDimension mdDimension, bool createUnrealDimensions, out List<Dimension> unrealDimensions)
        {
            if (mdDimension == null)
                throw new ArgumentNullException("mdDimension");

            CalendarTimeDimension dim = new CalendarTimeDimension(this, mdDimension, true);
            dim.IsRealDimension = mdDimension.IsRealDimension;

            unrealDimensions = new List<Dimension>();
            // Definitions on a server never get unreal dimensions, whatever the flag says.
            if (metadataDefinition.OnServer == false)
            {
                // Unreal Time Dimension
                if (createUnrealDimensions == true)
                {
                    for (int i = 0; i < mdDimension.Levels.Count; i++)
                    {
                        MetaDataLevel level = mdDimension.Levels[i];
                        // The metadata name combines the level's base column and its index, and
                        // its key is a new Guid, so unreal dimensions never collide with real
                        // keys.
                        MetaDataDimension unrealMdDimension = new MetaDataDimension(metadataDefinition, level.BaseColumn + i.ToString(), level.Caption, DimensionTypes.Time);
                        unrealMdDimension.Key = System.Guid.NewGuid().ToString();
                        unrealMdDimension.IsRealDimension = false;
                        unrealMdDimension.Tag = mdDimension.Tag;

                        // The inclusive bound copies the levels from 0 through i, so the i-th
                        // unreal dimension ends at level i.
                        for (int k = 0; k <= i; k++)
                            unrealMdDimension.CreateLevel(mdDimension.Levels[k].BaseColumn, mdDimension.Levels[k].Caption, mdDimension.Levels[k].LevelType);

                        Dimension unrealDimension = new CalendarTimeDimension(this, unrealMdDimension, true);
                        unrealDimension.IsRealDimension = false;
                        unrealDimension.Caption = level.Caption;
                        unrealDimension.BaseColumn = mdDimension.BaseColumn;
                        // Unreal dimensions carry the parent's base column and are hidden;
                        // FindUnrealDimension and FindInvisibleDimensionsByBaseColumn find them
                        // through that base column.
                        unrealDimension.Visible = false;
                        unrealDimensions.Add(unrealDimension);
                    }
                }
            }

            return dim as Dimension;
        }

        private Dimension CreateDaysOfWeekDimension(MetaDataDimension mdDimension)
        {
            CalendarTimeDimension dim = new CalendarTimeDimension(this, mdDimension, true);
            dim.IsRealDimension = true;
            return dim as Dimension;
        }

        private Dimension CreateAggregatedMonthDimension(MetaDataDimension mdDimension)
        {
            CalendarTimeDimension dim = new CalendarTimeDimension(this, mdDimension, true);
            dim.IsRealDimension = true;
            return dim as Dimension;
        }

        /// <summary>
        /// Used for single-level days-of-week, month, week and hour dimensions; always real and
        /// without unreal companions.
        /// </summary>
        private Dimension CreateAggregatedTimeDimension(MetaDataDimension mdDimension)
        {
            CalendarTimeDimension dim = new CalendarTimeDimension(this, mdDimension, true);
            dim.IsRealDimension = true;
            return dim as Dimension;
        }

        /// <summary>
        /// Replaces the regular dimension collection, adds each defined dimension with the
        /// definition's unreal-dimension setting, then sorts it.
        /// </summary>
        private void CreateRegularDimensions(MetaDataDefinition mdd)
        {
            this.metadataDefinition = mdd;
            dimensions = new DimensionReadOnlyCollection();

            for (int i = 0; i < mdd.Dimensions.Count; i++)
                AddDimension(mdd.Dimensions[i], mdd.CreateUnrealDimensions);

            // Sorting happens once after all additions, so the final order comes from the
            // collection's own sort and not from definition order.
            dimensions.Sort();
        }

        /// <summary>
        /// Builds whichever collection is still null and then renumbers all ordinals, so ordinals
        /// are refreshed even when nothing new was built.
        /// </summary>
        private void FillMetadata()
        {
            if (dimensions == null)
            {
                CreateRegularDimensions(metadataDefinition);

                // For server definitions each dimension's DefaultMember getter is invoked and its
                // result discarded, so whatever the getter does happens during filling.
                if (metadataDefinition.OnServer)
                {
                    for (int i = 0; i < dimensions.Count; i++)
                    {
                        IMember dfm = dimensions[i].DefaultMember;
                    }
                }
            }

            if (measureDimensions == null)
            {
                CreateMeasureDimensions();

                if (metadataDefinition.OnServer)
                {
                    for (int i = 0; i < measureDimensions.Count; i++)
                    {
                        IMember dfm = measureDimensions[i].DefaultMember;
                    }
                }
            }

            // Regular dimensions get 0 to n-1 and measure dimensions continue from n. Example:
            // three regular and one measure dimension give 0, 1, 2 and 3.
            SetDimensionOrdinals();
        }

        private Measure CreateMeasure(MetaDataMeasure mdMeasure, Level parentLevel)
        {
            return new Measure(this, parentLevel, mdMeasure, true);
        }

        /// <summary>
        /// Only metadata dimensions of type Measure are used. A dimension already in the session
        /// cache under its generated unique name is reused, otherwise a new one is created;
        /// measures from the first metadata level go into the dimension's last level.
        /// </summary>
        private void CreateMeasureDimensionsFromMetadata()
        {
            this.measureDimensions = new DimensionReadOnlyCollection();

            for (int i = 0; i < metadataDefinition.MeasureDimensions.Count; i++)
            {
                MetaDataDimension mdDimension = metadataDefinition.MeasureDimensions[i];
                if (mdDimension.DimensionType == DimensionTypes.Measure)
                {
                    // The cache key comes from the current version's dimension name creator.
                    string cacheKey = CreateDimensionUniqueName(mdDimension);

                    UalSession session = ParentConnection.Session;
                    IDimension dim;
                    if (session.Cache.HasDimension(this, cacheKey))
                        dim = session.Cache.GetDimension(this, cacheKey);
                    else
                        dim = new Dimension(this, mdDimension, true);

                    this.measureDimensions.Add(dim);

                    //Add Measures To Level

                    for (int j = 0; j < mdDimension.Levels[0].Measures.Count; j++)
                    {
                        // The level is passed as parent; the measure's own comment notes it has no
                        // parent member.
                        MetaDataMeasure mdMeasure = mdDimension.Levels[0].Measures[j];
                        IMeasure measure = this.CreateMeasure(mdMeasure, (Level)dim.LastLevel);//~measure has no "parent"
                        dim.LastLevel.Members.Add(measure);
                    }
                }
            }
        }

        /// <summary>
        /// New measures always go into the last level of the first measure dimension, so at least
        /// one measure dimension must exist.
        /// </summary>
        private void AddMeasure(MetaDataMeasure mdMeasure)
        {
            if (mdMeasure == null)
                throw new ArgumentNullException("mdMeasure");

            Measure measure = this.CreateMeasure(mdMeasure, (Level)MeasureDimensions[0].LastLevel);
            MeasureDimensions[0].LastLevel.Members.Add(measure);
        }

        /// <summary>
        /// Finds the measure whose metadata is the very object oldMeasure, by reference, swaps in
        /// the new metadata, and replaces the old entry in the definition by key; only the first
        /// match is changed.
        /// </summary>
        private void ChangeMeasure(MetaDataMeasure oldMeasure, MetaDataMeasure newMeasure)
        {
            if (oldMeasure == null)
                throw new ArgumentNullException("oldMeaure");
            if (newMeasure == null)
                throw new ArgumentNullException("newMeasure");
            for (int i = 0; i < MeasureDimensions[0].LastLevel.Members.Count; i++)
            {
                Measure measure = MeasureDimensions[0].LastLevel.Members[i] as Measure;
                // Reference comparison means an equal but separate metadata object does not match,
                // and then nothing changes.
                if (measure.Metadata == oldMeasure)
                {
                    measure.Metadata = newMeasure;
                    this.metadataDefinition.MeasureDimensions[0].Levels[0].Measures.Remove(oldMeasure.Key.ToString());
                    if (!this.metadataDefinition.MeasureDimensions[0].Levels[0].Measures.Contains(newMeasure.Key.ToString()))
                        this.metadataDefinition.MeasureDimensions[0].Levels[0].Measures.Add(newMeasure);
                    break;
                }
            }
        }

        /// <summary>
        /// Finds dimensions whose metadata key equals the old key and gives them the new metadata
        /// and dead flag. For the first real match it also updates the definition, points derived
        /// unreal dimensions at the new base column, remaps level metadata, resets the dimension
        /// and stops; unreal matches are updated and the search continues.
        /// </summary>
        private void ChangeDimension(MetaDataDimension oldDimension, MetaDataDimension newDimension)
        {
            if (oldDimension == null)
                throw new ArgumentNullException("oldDimension");
            if (newDimension == null)
                throw new ArgumentNullException("newDimension");

            for (int i = 0; i < Dimensions.Count; i++)
            {
                Dimension removeDimension = Dimensions[i] as Dimension;
                if (removeDimension.Metadata.Key.Equals(oldDimension.Key))
                {
                    removeDimension.Metadata = newDimension;
                    // The dead flag follows the new metadata, so a dimension can come back to life
                    // through a metadata change.
                    removeDimension.IsDeadDimension = newDimension.IsDeadDimension;
                    if (removeDimension.IsRealDimension)
                    {
                        metadataDefinition.Dimensions.Remove(oldDimension.Key.ToString());
                        if (!metadataDefinition.Dimensions.Contains(newDimension.Key.ToString()))
                            metadataDefinition.Dimensions.Add(newDimension);

                        // Levels from index 1 are visited because each unreal dimension ends at
                        // one of those levels; each one found takes the new base column and is
                        // reset.
                        for (int k = 1; k < removeDimension.Levels.Count; k++)
                        {
                            Dimension unRealDimension = FindUnrealDimension(removeDimension, removeDimension.Levels[k].LevelType) as Dimension;
                            if (unRealDimension != null)
                            {
                                unRealDimension.BaseColumn = newDimension.BaseColumn;
                                unRealDimension.Reset();
                            }
                        }

                        if (!newDimension.IsDeadDimension)
                        {
                            // Level metadata is remapped only when the dimension has exactly one
                            // more level than the metadata, with dimension level k taking metadata
                            // level k-1. Example: four dimension levels and three metadata levels
                            // map levels 1 to 3 onto metadata 0 to 2; any other count leaves level
                            // metadata as it was.
                            if (((removeDimension.Levels.Count - 1) == newDimension.Levels.Count))
                            {
                                for (int k = 1; k < removeDimension.Levels.Count; k++)
                                {
                                    ILevel level = removeDimension.Levels[k] as ILevel;
                                    level.Metadata = newDimension.Levels[k - 1];
                                }
                            }
                        }

                        // The reset runs even for dead dimensions.
                        removeDimension.Reset();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first real dimension with the given key together with the unreal dimensions
        /// derived from its levels; metadataDefinition.Dimensions is left unchanged.
        /// </summary>
        private void RemoveDimension(MetaDataDimension mdDimension)
        {
            if (mdDimension == null)
                throw new ArgumentNullException("mdDimension");
            for (int i = 0; i < Dimensions.Count; i++)
            {
                Dimension removeDimension = Dimensions[i] as Dimension;

                if (removeDimension.IsRealDimension && removeDimension.Metadata.Key.Equals(mdDimension.Key))
                {
                    // Unreal companions are looked up while the real dimension is still present,
                    // because FindUnrealDimension starts from its levels.
                    for (int k = 1; k < removeDimension.Levels.Count; k++)
                    {
                        Dimension unRealDimension = FindUnrealDimension(removeDimension, removeDimension.Levels[k].LevelType) as Dimension;
                        if (unRealDimension != null)
                            this.dimensions.Remove(unRealDimension.UniqueName);
                    }
                    this.dimensions.Remove(removeDimension.UniqueName);
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the first measure in the first measure dimension's last level whose metadata key
        /// matches and removes it by UniqueID; a missing key does nothing.
        /// </summary>
        private void RemoveMeasure(MetaDataMeasure mdMeasure)
        {
            if (mdMeasure == null)
                throw new ArgumentNullException("mdMeasure");
            for (int i = 0; i < MeasureDimensions[0].LastLevel.Members.Count; i++)
            {
                Measure measure = MeasureDimensions[0].LastLevel.Members[i] as Measure;
                if (measure.Metadata.Key.Equals(mdMeasure.Key))
                {
                    MeasureDimensions[0].LastLevel.Members.Remove(measure.UniqueID);
                    break;
                }
            }
        }

        private void CreateMeasureDimensions()
        {
            this.measureDimensions = new DimensionReadOnlyCollection();

            CreateMeasureDimensionsFromMetadata();
        }

        private void ResetForMetadata()
        {
            dimensions = null;
            metadataDefinition = null;
        }

        private void SetDimensionOrdinals()
        {
            for (int i = 0; i < this.dimensions.Count; i++)
                (this.dimensions[i] as Dimension).Ordinal = i;

            for (int i = 0; i < this.measureDimensions.Count; i++)
                (this.measureDimensions[i] as Dimension).Ordinal = i + this.dimensions.Count;
        }

        /// <summary>
        /// Clones the given schema, gives the clone a generated table name and no schema name, and
        /// adds one index per column of the clone. Column types are adjusted by scanning
        /// TableSchema's columns: a base column of hidden unreal dimensions becomes DateTime, and a
        /// non-numeric column used by a Sum, Avg, Max or Min measure becomes Decimal.
        /// </summary>
        private ITableSchema CreateInternalSchema(ITableSchema schema)
        {
            ITableSchema retSchema = schema.Clone();

            // Internal table schema must not have a schema or database name
            retSchema.TableName = "s" + System.Guid.NewGuid().ToString().Replace("-", String.Empty);
            // The generated name is "s" followed by a Guid without hyphens, so it starts with a
            // letter and contains only letters and digits.
            retSchema.SchemaName = null;
            retSchema.TableName = "s" + System.Guid.NewGuid().ToString().Replace("-", String.Empty);

            // The loop walks the data source's TableSchema property, which can differ from the
            // schema argument, as when Synchronize passes an explicit source schema.
            for (int i = 0; i < TableSchema.DataColumns.Count; i++)
            {
                IDataColumn dataColumn = TableSchema.DataColumns[i];

                // Because of the sqlite text-date-time bug, we must modify the type according to usage.
                DimensionCollection dimc = FindInvisibleDimensionsByBaseColumn(dataColumn.Name);
                // Any hidden unreal dimension on the column forces DateTime, whatever the declared
                // type.
                if (dimc.Count > 0)
                    dataColumn.DataType = SqlDbType.DateTime;

                List<AggregationTypes> aggregations = GetAggregationsByBaseColumn(dataColumn.Name);

                //Optimization: Default group by is sum, special, text columns don't have sum
                if (aggregations.Count > 0)
                {
                    for (int k = 0; k < aggregations.Count; k++)
                    {
                        AggregationTypes aggregation = aggregations[k];
                        // The first numeric aggregation on a non-numeric column forces Decimal and
                        // stops. Example: a text column "Price" with a Sum measure becomes
                        // Decimal; a column whose measures use only other aggregations keeps its
                        // type.
                        if (aggregation == AggregationTypes.Sum ||
                            aggregation == AggregationTypes.Avg ||
                            aggregation == AggregationTypes.Max ||
                            aggregation == AggregationTypes.Min)
                        {
                            if (!dataColumn.IsNumeric)
                            {
                                dataColumn.DataType = SqlDbType.Decimal;
                                break;
                            }
                        }
                    }
                }
            }

            AddIndexsToSchema((TableSchema)retSchema);

            return retSchema;
        }


        /// <summary>
        /// Adds one single-column index per column. Example: table "sab12" and column "Order Date"
        /// give the index name "asab12_OrderDateIndex", with spaces removed.
        /// </summary>
        private void AddIndexsToSchema(TableSchema schema)
        {
            for (int i = 0; i < schema.DataColumns.Count; i++)
            {
                IDataColumn column = schema.DataColumns[i];
                String indexName = "a" + schema.TableName + "_" + column.Name.Replace(" ", String.Empty) + "Index";

                TableIndex index = new TableIndex(indexName, schema.TableName, false, false);
                index.Columns.Add(column as Databases.DataColumn);
                schema.Indexes.Add(index);
            }
        }

        private string GetStorageDatabaseName()
        {
            return (Name.Replace("-", String.Empty));
        }

        /// <summary>
        /// Returns a new database object on every call. In Monet mode it is an Abacus database
        /// built with the same fixed arguments for every data source; otherwise a SQLite database
        /// in DatabaseDir, named after DatabaseFile without its extension, created first if
        /// missing.
        /// </summary>
        private IStorageDatabase GetStorageDatabase()
        {
            string databaseDir = DatabaseDir;

            // The directory is created only for local data sources; the SQLite server is given
            // DatabaseDir in both cases.
            if (Local && !Directory.Exists(databaseDir))
                Directory.CreateDirectory(databaseDir);

            if (this.UseMonetDb)
            {
                Prism.Libraries.QuestionComposition.Databases.Abacus.IAbacusDatabase db = null;
                db = new Prism.Libraries.QuestionComposition.Databases.Abacus.AbacusDatabase("localhost", -1, "abacusdb", "abacusdb", "sys");
                return db;
            }
            else
            {
                Prism.Libraries.QuestionComposition.Databases.IStorageServer storageServer = new Prism.Libraries.QuestionComposition.Databases.SQLite.SQLiteDatabaseServer(databaseDir, null, null);
                string databaseName = Path.GetFileNameWithoutExtension(DatabaseFile);
                if (!storageServer.DatabaseExists(databaseName))
                    storageServer.CreateDatabase(databaseName);
                return storageServer.GetStorageDatabase(databaseName);
            }
        }

        /// <summary>
        /// Copies the current database file to BackupDir, replacing any earlier backup; when there
        /// is no file yet, nothing is backed up and the restore after a failure also finds nothing.
        /// </summary>
        private void BackupStorageDatabase()
        {
            // Notification for progress.
            if (OnNotify != null)
                OnNotify(DatabaseNotification.OperationInProgress(DateTime.Now, "Backing up", "internal database", -1, -1));

            string path = Path.Combine(DatabaseDir, DatabaseFile);

            // file doesn't exist (eg. first synchronization for a file-based data source)
            if (!File.Exists(path))
                return;

            string backupDir = BackupDir;

            if (!Directory.Exists(backupDir))
                Directory.CreateDirectory(backupDir);

            string backupName = Path.Combine(backupDir, BackupFile);
            // File.Copy without overwrite fails on an existing target, so the old backup is
            // deleted first.
            if (File.Exists(backupName))
                File.Delete(backupName);

            File.Copy(path, backupName);
        }

        /// <summary>
        /// Does nothing when no backup exists; otherwise replaces the database file with the
        /// backup.
        /// </summary>
        private void RestoreStorageDatabase()
        {
            string backupFile = Path.Combine(BackupDir, BackupFile);

            // file doesn't exist (eg. first synchronization for a file-based data source)
            if (!File.Exists(backupFile))
                return;

            // Restoring old db
            string file = Path.Combine(DatabaseDir, DatabaseFile);
            // A failed delete is ignored; the copy below then fails on the existing file and that
            // exception propagates out of the finally block in Synchronize.
            try
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
            catch
            {
                ;
            }

            File.Copy(backupFile, file);
        }

        /// <summary>
        /// Every failure is swallowed so cleanup never masks the result of Synchronize; File.Delete
        /// does not throw for a file that does not exist.
        /// </summary>
        private void DeleteBackupDatabase()
        {
            try
            {
                string backupFile = Path.Combine(BackupDir, BackupFile);
                File.Delete(backupFile);
            }
            catch
            {
                ;
            }
        }

        private void OnDatabaseNotification(DatabaseNotification notification)
        {
            ;
        }

        /// <summary>
        /// Default error callback installed by Synchronize when the caller supplies none; it
        /// ignores the reported rows.
        /// </summary>
        private void HandleSyncErrors(List<ErroneousRowItem> erroneousItems)
        {
        }


        /// <summary>
        /// Keeps the converter only when one exists for this provider and server, so
        /// CaptionConverter is null otherwise.
        /// </summary>
        private void SetCaptionConverter()
        {
            Prism.Libraries.QuestionComposition.Data.CaptionConverter cConverter = new CaptionConverter(this.parentConnection.UalProviderName, this.parentConnection.Server);

            if (cConverter.HasConverter)
                this.captionConverter = cConverter;
            else
                this.captionConverter = null;
        }

        #region Graph for union

        //Like other operations provided in the data-source here we need to have the separation between
        //retrieveing Meta-Data The actual implementation will be provided in the appropriate data-source class
        //to enable complete abstraction from the specific properties of the Data-Source

        /// <summary>
        /// Gets set of all the tables (referred by the expressions of the indicators) contained in the same graph as the given 
        /// parameter dimensions,
        /// </summary>
        /// <param name="dim"></param>
        /// <returns></returns>
        public HashSet<string> GetSubJoinedGraphTableNames(IDimension dim)
        {
            // A null dimension gives an empty set; otherwise the table of its first field is used.
            if (dim == null)
                return new HashSet<string>();
            return GetSubJoinedGraphTableNames(dim.DimensionFields.FirstOrDefault().FieldTableName);
        }

        /// <summary>
        /// Finds every component containing the table, compared case-insensitively, and returns the
        /// names of all non-dimension tables in those components. It needs allDisjoinedGraphs to
        /// have been built by Connect or GeneratePath; a blank name returns an empty set.
        /// </summary>
        public HashSet<string> GetSubJoinedGraphTableNames(string tableName)
        {
            if (String.IsNullOrWhiteSpace(tableName))
                return new HashSet<string>();

            var tables =
                from g in this.allDisjoinedGraphs
                where g.Vertices.Any(v => v.TableName.Equals(tableName, StringComparison.OrdinalIgnoreCase))
                from v in g.Vertices
                where v.IsDimensionTable == false
                select v.TableName;

            // The set ignores case, so names differing only in case count once.
            return new HashSet<string>(tables, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Gets the minimal path in the tables containing all the tables referred by the pareameter dimensions.
        /// </summary>
        /// <param name="dimensions"></param>
        /// <returns></returns>
        public Path<string, TablesConnector> GeneratePath(IDimensionEnumerator dimensions)
        {
            // Graphs are built lazily under the lock when missing, for instance after Disconnect
            // or for providers that Connect does not prepare.
            lock (locker)
            {
                if ((graph == null) || allDisjoinedGraphs == null || allDisjoinedGraphs.Count == 0)
                    GenerateDataSourceGraphs();
            }

            // The component must contain a field table of every requested dimension; a dead
            // dimension throws DeadDimensionException from GetRelevantGraph.
            UndirctedGraph<DataSourceVertex, TablesConnector> relevantGraph = GetRelevantGraph(dimensions);
            if (relevantGraph == null)
                throw new ArgumentException("Dimensions not on the same Graph");

            // Sorting makes the key independent of the order of the dimensions. Example:
            // dimensions "[b]" and "[a]" in either order give the key "[a][b]".
            var ordered = dimensions.OrderBy(dim => dim.UniqueName).ToList();
            StringBuilder key = new StringBuilder();
            for (int i = 0; i < ordered.Count; i++)
                key.Append(ordered[i].UniqueName);

            // A path cache cleared by Disconnect is recreated here; a cached path is returned
            // without recomputing.
            lock (locker)
            {
                if (pathsCache == null)
                    pathsCache = new Dictionary<string, Path<string, TablesConnector>>();
                else if (pathsCache.ContainsKey(key.ToString()))
                    return pathsCache[key.ToString()];
            }

            List<DataSourceVertex> qv = GetVertices(relevantGraph, dimensions);
            // When every dimension lives in one table, the path is a single self-edge on that
            // table with an empty connector and weight 0.
            if (qv.Count == 1)
            {
                Path<DataSourceVertex, TablesConnector> path = new Path<DataSourceVertex, TablesConnector>();
                TablesConnector tag = new TablesConnector();
                path.Edges.Add(new Edge<DataSourceVertex, TablesConnector>(qv[0], qv[0], tag, 0));
                return GetStringPath(path);
            }

            UndirctedGraph<DataSourceVertex, TablesConnector> g = GetMinimalContainingGraph(qv, relevantGraph);

            Path<DataSourceVertex, TablesConnector> genericPath = new Path<DataSourceVertex, TablesConnector>();
            List<Edge<DataSourceVertex, TablesConnector>> selfEdges = new List<Edge<DataSourceVertex, TablesConnector>>();
            foreach (Edge<DataSourceVertex, TablesConnector> edge in g.Edges)
            {
                genericPath.Edges.Add(edge);
                if (edge.IsSelfEdge())
                    selfEdges.Add(edge);
            }
            // The path is built by a depth-first walk of the minimal containing graph, starting at
            // the first dimension's table.
            genericPath = GeneratePathEdges(g, dimensions);
            // Routes through dimension tables are collapsed into direct table-to-table edges.
            genericPath = RemoveDimensionTables(genericPath);
            Path<string, TablesConnector> res = GetStringPath(genericPath);

            // Another thread may have stored the same key in the meantime; the first stored entry
            // stays, but this call returns its own result.
            lock (locker)
            {
                if (!pathsCache.ContainsKey(key.ToString()))
                    pathsCache.Add(key.ToString(),res);
            }
            return res;
        }

        /// <summary>
        /// Repeatedly removes regular vertices that are not required as long as the required
        /// vertices stay connected, trying one ordering per regular vertex, because greedy removal
        /// depends on order. The graph with the fewest regular vertices wins. Example: in a chain
        /// A-B-C with A and C required, removing B disconnects them, so B is restored and the
        /// result keeps A, B and C.
        /// </summary>
        private UndirctedGraph<DataSourceVertex, TablesConnector> GetMinimalContainingGraph(List<DataSourceVertex> qv, UndirctedGraph<DataSourceVertex, TablesConnector> relevantGraph)
        {
            List<DataSourceVertex> orginalRelevantGraph =
                relevantGraph.Vertices.Where(dsv => !dsv.IsDimensionTable).ToList<DataSourceVertex>();

            UndirctedGraph<DataSourceVertex, TablesConnector> minSpanningGraph = null;

            for (int i = 0; i < orginalRelevantGraph.Count; i++)
            {
                // The same list is reordered on every pass, so swaps accumulate and each pass
                // starts from a different vertex.
                ReorderVertices(orginalRelevantGraph, i);
                UndirctedGraph<DataSourceVertex, TablesConnector> cloned = relevantGraph.Clone();
                // Required vertices and dimension tables are never removed.
                foreach (var dsVertex in orginalRelevantGraph)
                    if (!qv.Contains(dsVertex) && !dsVertex.IsDimensionTable)
                    {
                        List<Edge<DataSourceVertex, TablesConnector>> tmpList = RemoveVertexAndEdges(cloned, dsVertex);
                        cloned.RemoveVertex(dsVertex);
                        // When the required vertices are no longer connected, the vertex and its
                        // edges are put back.
                        if (!cloned.VerticesReachable(qv))
                        {
                            cloned.AddVertex(dsVertex);
                            foreach (var edge in tmpList)
                                cloned.AddEdge(edge);
                        }
                    }

                // Only a strictly smaller graph replaces the current best, so ties keep the
                // earlier ordering's result.
                if (minSpanningGraph == null || NumberOfRegularVertices(minSpanningGraph.Vertices) > NumberOfRegularVertices(cloned.Vertices))
                    minSpanningGraph = cloned;
            }

            return minSpanningGraph;
        }

        /// <summary>
        /// Swaps the element at idx with the first one. Example: [A, B, C] with idx 2 becomes [C,
        /// B, A]; idx 0 changes nothing.
        /// </summary>
        private void ReorderVertices(List<DataSourceVertex> vertices, int idx)
        {
            if (vertices.Count > 0 && idx > 0)
            {
                DataSourceVertex v = vertices[idx];
                DataSourceVertex f = vertices[0];
                vertices.Remove(f);
                vertices.Remove(v);
                vertices.Insert(0, v);
                vertices.Insert(idx, f);
            }
        }

        /// <summary>
        /// Dimension-table vertices are excluded so the minimal-graph search compares only real
        /// tables.
        /// </summary>
        private int NumberOfRegularVertices(List<DataSourceVertex> vertices)
        {
            int result = 0;
            for (int i = 0; i < vertices.Count; i++)
                if (!vertices[i].IsDimensionTable)
                    result++;
            return result;
        }

        /// <summary>
        /// For each edge ending at a dimension table and each edge leaving it, emits one direct
        /// edge from the first edge's source to the second edge's target; edges that do not pass
        /// through a dimension table are dropped. Example: Orders.CustId to the dimension table and
        /// the dimension table to Invoices.CustRef give Orders to Invoices joined on CustId and
        /// CustRef.
        /// </summary>
        private Path<DataSourceVertex, TablesConnector> RemoveDimensionTables(Path<DataSourceVertex, TablesConnector> path)
        {
            Path<DataSourceVertex, TablesConnector> pathOutput = new Path<DataSourceVertex, TablesConnector>();
            for (int i = 0; i < path.Edges.Count; i++)
            {
                Edge<DataSourceVertex, TablesConnector> currentEdge = path.Edges[i];
                List<Edge<DataSourceVertex, TablesConnector>> nextEdges = path.Edges.Where(edge => edge.Source.Equals(currentEdge.Target)).ToList<Edge<DataSourceVertex, TablesConnector>>();
                for (int k = 0; k < nextEdges.Count; k++)
                {
                    Edge<DataSourceVertex, TablesConnector> nextEdge = nextEdges[k];
                    if (currentEdge.Target.IsDimensionTable && nextEdge.Source.IsDimensionTable)
                    {
                        Edge<DataSourceVertex, TablesConnector> newEdge = new Edge<DataSourceVertex, TablesConnector>();
                        newEdge.Source = currentEdge.Source;
                        newEdge.Target = nextEdge.Target;
                        // Only the first column pair and the outgoing edge's first connector
                        // weight are kept.
                        TablesConnector tag = new TablesConnector(currentEdge.Tag.SourceColumns[0],
                                                                         nextEdge.Tag.TargetColumns[0],
                                                                         nextEdge.Tag.ConnectorWeights[0]);
                        newEdge.Tag = tag;
                        EdgeWeight weight = new EdgeWeight((int)EdgeWeight.Weights.Min);
                        // Weights combine as follows: both Duplicate gives Excessive, either Min
                        // gives Min, and any other pair gives Duplicate.
                        if (currentEdge.Weight.Value == (int)EdgeWeight.Weights.Duplicate &&
                            nextEdge.Weight.Value == (int)EdgeWeight.Weights.Duplicate)
                            weight.Value = (int)EdgeWeight.Weights.Excessive;
                        else if (currentEdge.Weight.Value == (int)EdgeWeight.Weights.Min || nextEdge.Weight.Value == (int)EdgeWeight.Weights.Min)
                            weight.Value = (int)EdgeWeight.Weights.Min;
                        else
                            weight.Value = (int)EdgeWeight.Weights.Duplicate;

                        newEdge.Weight = weight;
                        pathOutput.Edges.Add(newEdge);
                    }
                }
            }
            return pathOutput;
        }

        /// <summary>
        /// Works on a clone so the cached component keeps all its edges; parallel edges are thinned
        /// before the walk.
        /// </summary>
        private Path<DataSourceVertex, TablesConnector> GeneratePathEdges(UndirctedGraph<DataSourceVertex, TablesConnector> g, IDimensionEnumerator dimensions)
        {
            DataSourceVertex firstDataSourceVertex = GetVertex(g, dimensions[0]);
            Path<DataSourceVertex, TablesConnector> path = new Path<DataSourceVertex, TablesConnector>();
            UndirctedGraph<DataSourceVertex, TablesConnector> tmpG1 = g.Clone();
            CleanMutliTimeEdges(tmpG1, dimensions);
            GeneratePathEdgesHelper(tmpG1, path, firstDataSourceVertex);
            return path;
        }

        /// <summary>
        /// Depth-first walk: for each edge touching the current vertex, the edge is removed from
        /// the graph, oriented so it leaves the current vertex, appended to the path and followed
        /// to its other end. Removing an edge before recursing keeps the walk from coming back
        /// along it.
        /// </summary>
        private void GeneratePathEdgesHelper(UndirctedGraph<DataSourceVertex, TablesConnector> g, Path<DataSourceVertex, TablesConnector> resultPath, DataSourceVertex firstDataSourceVertex)
        {
            if (g.Edges.Count == 0)
                return;

            List<Edge<DataSourceVertex, TablesConnector>> firstDataSourceVertexEdges;
            firstDataSourceVertexEdges = GetDataSourceVertexEdges(g, firstDataSourceVertex);

            for (int i = 0; i < firstDataSourceVertexEdges.Count; i++)
            {
                if (g.Edges.Count == 0)
                    return;

                Edge<DataSourceVertex, TablesConnector> currentEdge = firstDataSourceVertexEdges[i];

                // The list of edges was taken before this loop, so edges removed by deeper calls
                // are still in it.
                g.RemoveEdge(currentEdge);
                if (!currentEdge.Source.Equals(firstDataSourceVertex))
                    currentEdge = GetReversedEdge(currentEdge);

                resultPath.Edges.Add(currentEdge);
                GeneratePathEdgesHelper(g, resultPath, currentEdge.Target);
            }
        }

        /// <summary>
        /// Groups edges by the XOR of their endpoint hash codes, which is the same in either
        /// direction, and keeps in each group only the edge whose first connector weight is
        /// highest; ties keep the earliest. Example: two edges between the same tables weighted 1
        /// and 4 leave only the one weighted 4.
        /// </summary>
        private void CleanMutliTimeEdges(UndirctedGraph<DataSourceVertex, TablesConnector> g, IDimensionEnumerator dimensions)
        {
            Dictionary<int, List<Edge<DataSourceVertex, TablesConnector>>> mul = new Dictionary<int, List<Edge<DataSourceVertex, TablesConnector>>>();
            for (int i = 0; i < g.Edges.Count; i++)
            {
                Edge<DataSourceVertex, TablesConnector> edge = g.Edges[i];
                int k = edge.Source.GetHashCode() ^ edge.Target.GetHashCode();
                if (!mul.ContainsKey(k))
                {
                    List<Edge<DataSourceVertex, TablesConnector>> li = new List<Edge<DataSourceVertex, TablesConnector>>();
                    li.Add(edge);
                    mul.Add(k, li);
                }
                else if (!mul[k].Contains(edge))
                    mul[k].Add(edge);

            }

            foreach (var pair in mul)
            {
                int key = pair.Key;
                List<Edge<DataSourceVertex, TablesConnector>> value = pair.Value;
                Edge<DataSourceVertex, TablesConnector> maxEdge = null;
                for (int i = 0; i < value.Count; i++)
                    if (maxEdge == null || (maxEdge.Tag.ConnectorWeights[0] < value[i].Tag.ConnectorWeights[0]))
                        maxEdge = value[i];

                // Every other edge of the group is removed from the graph passed in, which is the
                // clone made by GeneratePathEdges.
                for (int i = 0; i < value.Count; i++)
                    if (value[i] != maxEdge)
                    {
                        g.RemoveEdge(value[i]);
                    }
            }
        }

        private static List<Edge<DataSourceVertex, TablesConnector>> GetDataSourceVertexEdges(UndirctedGraph<DataSourceVertex, TablesConnector> g, DataSourceVertex firstDataSourceVertex)
        {
            List<Edge<DataSourceVertex, TablesConnector>> firstDataSourceVertexEdges = g.Edges.Where(edge => edge.Source.Equals(firstDataSourceVertex) || edge.Target.Equals(firstDataSourceVertex)).ToList();
            return firstDataSourceVertexEdges;
        }

        /// <summary>
        /// Removes every edge touching the vertex and returns them so the caller can restore them
        /// if removing the vertex disconnects required tables.
        /// </summary>
        private static List<Edge<DataSourceVertex, TablesConnector>> RemoveVertexAndEdges(UndirctedGraph<DataSourceVertex, TablesConnector> g, DataSourceVertex v)
        {
            List<Edge<DataSourceVertex, TablesConnector>> tmpList = g.Edges.Where(edge => edge.Source.Equals(v) || edge.Target.Equals(v)).ToList();
            foreach (var edge in tmpList)
                g.RemoveEdge(edge);
            return tmpList;
        }

        /// <summary>
        /// Returns one vertex per distinct field table, in dimension and field order; a table not
        /// in the graph throws ArgumentException.
        /// </summary>
        private List<DataSourceVertex> GetVertices(UndirctedGraph<DataSourceVertex, TablesConnector> relevantGraph, IDimensionEnumerator dimensions)
        {
            List<DataSourceVertex> result = new List<DataSourceVertex>();

            for (int i = 0; i < dimensions.Count; i++)
            {
                var dimension = dimensions[i];
                for (int j = 0; j < dimension.DimensionFields.Count; j++)
                {
                    var dimensionField = dimension.DimensionFields[j];
                    var newVertex = new DataSourceVertex(dimensionField.FieldTableName);
                    if (!relevantGraph.Vertices.Contains(newVertex))
                        throw new ArgumentException("Relevant Graph doesnt contain dimension vertex");
                    else if (!result.Contains(newVertex))
                        result.Add(newVertex);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the first field table of the dimension as its vertex.
        /// </summary>
        private DataSourceVertex GetVertex(UndirctedGraph<DataSourceVertex, TablesConnector> relevantGraph, IDimension dimension)
        {
            DimensionReadOnlyCollection col = new DimensionReadOnlyCollection();
            col.Add(dimension);
            return GetVertices(relevantGraph, col)[0];
        }


        /// <summary>
        /// Swaps the edge's ends and rebuilds the connector with each column pair reversed, so the
        /// join columns still match the new direction; the weight object is reused.
        /// </summary>
        public static Edge<string, TablesConnector> GetReversedEdge(Edge<string, TablesConnector> edge)
        {
            TablesConnector tag = new TablesConnector();

            for (int i = 0; i < edge.Tag.Edges.Count; i++)
                tag.AddColumnEdge(edge.Tag.Edges[i].TargetEdge,
                                   edge.Tag.Edges[i].SourceColumn,
                                   edge.Tag.ConnectorWeights[i]);

            Edge<string, TablesConnector> newEdge = new Edge<string, TablesConnector>(edge.Target, edge.Source, tag, edge.Weight);
            return newEdge;
        }

        private static Edge<DataSourceVertex, TablesConnector> GetReversedEdge(Edge<DataSourceVertex, TablesConnector> edge)
        {
            TablesConnector tag = new TablesConnector();

            for (int i = 0; i < edge.Tag.Edges.Count; i++)
                tag.AddColumnEdge(edge.Tag.Edges[i].TargetEdge,
                                   edge.Tag.Edges[i].SourceColumn,
                                   edge.Tag.ConnectorWeights[i]);

            Edge<DataSourceVertex, TablesConnector> newEdge = new Edge<DataSourceVertex, TablesConnector>(edge.Target, edge.Source, tag, edge.Weight);
            return newEdge;
        }

        /// <summary>
        /// Replaces vertices by their table names; connector and weight objects are shared with the
        /// input path.
        /// </summary>
        private Path<string, TablesConnector> GetStringPath(Path<DataSourceVertex, TablesConnector> path)
        {
            Path<string, TablesConnector> pathOutput = new Path<string, TablesConnector>();

            for (int i = 0; i < path.Edges.Count; i++)
            {
                Edge<string, TablesConnector> newEdge = new Edge<string, TablesConnector>(path.Edges[i].Source.TableName, path.Edges[i].Target.TableName, path.Edges[i].Tag, path.Edges[i].Weight);
                pathOutput.Edges.Add(newEdge);
            }

            return pathOutput;
        }

        /// <summary>
        /// Builds one vertex per distinct table referenced by live dimensions' fields. A dimension
        /// with more than one field also gets a dimension-table vertex, linked to each field table
        /// on field name and key column; a single-field dimension adds only its table vertex. The
        /// graph is then split into connected components.
        /// </summary>
        private void GenerateDataSourceGraphs()
        {
            graph = new UndirctedGraph<DataSourceVertex, TablesConnector>();
            allDisjoinedGraphs = new List<UndirctedGraph<DataSourceVertex, TablesConnector>>();

            for (int i = 0; i < Dimensions.Count; i++)
            {
                IDimension dimension = Dimensions[i];
                // Dead dimensions contribute neither tables nor edges, so their tables can fall
                // outside every component.
                if (!dimension.IsDeadDimension)
                {
                    for (int j = 0; j < dimension.DimensionFields.Count; j++)
                    {
                        DimensionField dField = dimension.DimensionFields[j];
                        DataSourceVertex newVertex = new DataSourceVertex(dField.FieldTableName);
                        if (!graph.Vertices.Contains(newVertex))
                            graph.AddVertex(newVertex);
                    }

                    if (dimension.DimensionFields.Count > 1)
                    {
                        DataSourceVertex newVertex = new DataSourceVertex(dimension.DimensionTable.TableName, true);
                        if (!graph.Vertices.Contains(newVertex))
                            graph.AddVertex(newVertex);

                        for (int j = 0; j < dimension.DimensionFields.Count; j++)
                        {
                            DataSourceVertex dField = new DataSourceVertex(dimension.DimensionFields[j].FieldTableName);
                            EdgeWeight line = new EdgeWeight(0);
                            // A field with duplicated values gets the Duplicate weight, otherwise
                            // Min; RemoveDimensionTables later combines these weights.
                            if (dimension.DimensionFields[j].HasDuplications)
                                line.Value = (int)EdgeWeight.Weights.Duplicate;
                            else
                                line.Value = (int)EdgeWeight.Weights.Min;
                            // The connector weight ranks the dimension's deepest level;
                            // CleanMutliTimeEdges keeps the highest-ranked edge between two
                            // tables.
                            TablesConnector tags = new TablesConnector(dimension.DimensionFields[j].FieldName, dimension.DimensionTable.KeyColumn, TableConnectorWeight(dimension.LastLevel));
                            graph.AddEdge(dField, newVertex, tags, line);
                        }
                    }
                }
            }

            allDisjoinedGraphs = graph.GetGetAllDisjoinedGraph();
        }

        /// <summary>
        /// Finer time levels get higher weights: years 1 up to seconds 7, undetermined levels of
        /// time-stamp dimensions 8, and everything else 999. Example: two tables joined by both a
        /// month dimension (3) and a day dimension (4) keep the day join, and a non-time dimension
        /// (999) wins over any time join.
        /// </summary>
        private int TableConnectorWeight(ILevel level)
        {
            //Year
            if (level.LevelType == LevelTypes.Time_Years)
                return 1;

            //Quarter
            if (level.LevelType == LevelTypes.Time_Quarters)
                return 2;

            //Month, Half Years
            if (level.LevelType == LevelTypes.Time_Months || level.LevelType == LevelTypes.Time_HalfYears)
                return 3;

            //Day,Week,DayOfWeek
            if (level.LevelType == LevelTypes.Time_Days || level.LevelType == LevelTypes.Time_Weeks || level.LevelType == LevelTypes.Time_DaysOfWeek)
                return 4;

            //Hour
            if (level.LevelType == LevelTypes.Time_Hours)
                return 5;

            //Minute
            if (level.LevelType == LevelTypes.Time_Minutes)
                return 6;

            //Second
            if (level.LevelType == LevelTypes.Time_Seconds)
                return 7;

            if (level.LevelType == LevelTypes.Undetermined &&
                level.ParentDimension.DimensionType == DimensionTypes.TimeStamp)
                return 8;

            return 999;
        }

        /// <summary>
        /// Returns a component holding at least one field table of every dimension; when several
        /// match, the last wins, and null means none. Dead dimensions throw DeadDimensionException,
        /// which is checked only while components are being scanned.
        /// </summary>
        private UndirctedGraph<DataSourceVertex, TablesConnector> GetRelevantGraph(IDimensionEnumerator dimensions)
        {
            UndirctedGraph<DataSourceVertex, TablesConnector> result = null;
            for (int i = 0; i < allDisjoinedGraphs.Count; i++)
            {
                UndirctedGraph<DataSourceVertex, TablesConnector> currentGraph = allDisjoinedGraphs[i] as UndirctedGraph<DataSourceVertex, TablesConnector>;
                bool found = true;
                for (int j = 0; j < dimensions.Count; j++)
                {
                    if (dimensions[j].IsDeadDimension)
                        throw new DeadDimensionException(String.Format("the dimension, '{0}', is dead", dimensions[j].Caption));
                    IDimension dimension = dimensions[j];
                    bool foundDim = false;
                    for (int k = 0; k < dimension.DimensionFields.Count; k++)
                    {
                        DataSourceVertex dsv = new DataSourceVertex(dimension.DimensionFields[k].FieldTableName);
                        // One field table inside the component is enough for the dimension to
                        // count as present.
                        if (currentGraph.Vertices.Contains(dsv))
                        {
                            foundDim = true;
                        }
                    }
                    if (!foundDim)
                        found = false;
                }

                if (found)
                    result = currentGraph;
            }

            return result;
        }

        #endregion Graph for union

        #region ICachedExecution Members

        /// <summary>
        /// Always null; assignments are ignored.
        /// </summary>
        public PagingInfo PagingInfo
        {
            get { return null; }
            set { ; }
        }

        #endregion ICachedExecution Members

        #endregion

        #region New Unique Naming Methods

        /// <summary>
        /// Server definitions use the base column as the name. Otherwise the base column is wrapped
        /// in brackets with ']' inside it doubled, and a single-level time dimension other than
        /// years gets its level type appended. Example: base column "OrderDate" with one
        /// Time_Months level gives "[OrderDateTime_Months]".
        /// </summary>
        private string DimensionUniqueNameCreator_0_0(MetaDataDimension metadata)
        {
            if (metadata == null)
                return null;

            if (metadata.Definition.OnServer)
                return metadata.BaseColumn;

            String baseColumn = metadata.BaseColumn;

            // The suffix keeps single-level time dimensions over one column, such as months and
            // weeks, from sharing a name.
            if (metadata.DimensionType == DimensionTypes.Time && metadata.Levels.Count == 1
                && metadata.Levels[0].LevelType != LevelTypes.Time_Years)
                baseColumn += metadata.Levels[0].LevelType.ToString();

            StringBuilder builder = new StringBuilder();
            builder.Append("[");
            // Escaping example: "A]B" gives "[A]]B]"; the check stops before the last character,
            // so a final ']' is copied once.
            for (int i = 0; i < baseColumn.Length; i++)
            {
                if (i < baseColumn.Length - "]".Length)
                    if (baseColumn.Substring(i, "]".Length) == "]")
                    {
                        builder.Append("]");
                        builder.Append("]");
                        continue;
                    }
                builder.Append(baseColumn[i]);
            }
            builder.Append("]");
            return builder.ToString();
        }

        /// <summary>
        /// Prefixes the dimension's name from the current creator, then adds the escaped base
        /// column. Example: dimension "[Geo]" and level base column "City" give "[Geo].[City]";
        /// server definitions return the base column as it is.
        /// </summary>
        private string LevelUniqueNameCreator_0_0(MetaDataLevel levelMetadata)
        {
            if (levelMetadata == null)
                return null;

            if (levelMetadata.Dimension.Definition.OnServer)
                return levelMetadata.BaseColumn;

            String baseColumn = levelMetadata.BaseColumn;

            StringBuilder builder = new StringBuilder();
            builder.Append(CreateDimensionUniqueName(levelMetadata.Dimension));
            builder.Append(".");
            builder.Append("[");
            for (int i = 0; i < baseColumn.Length; i++)
            {
                if (i < baseColumn.Length - "]".Length)
                    if (baseColumn.Substring(i, "]".Length) == "]")
                    {
                        builder.Append("]");
                        builder.Append("]");
                        continue;
                    }
                builder.Append(baseColumn[i]);
            }
            builder.Append("]");
            return builder.ToString();
        }

        /// <summary>
        /// Server definitions return the base value as it is. Two reserved values are named under
        /// the level's unique name and require a level, throwing ArgumentNullException without one;
        /// all other values are named under the dimension's unique name with ']' escaped. Example:
        /// dimension "[Geo]" and value "Paris" give "[Geo].[Paris]".
        /// </summary>
        private string MemberUniqueNameCreator_0_0(IDimension dimension, ILevel level, string baseValue)
        {
            if (dimension == null || baseValue == null)
                return null;

            if ((dimension as Dimension).Metadata.Definition.OnServer)
                return baseValue;

            if (baseValue == "B05AF705BB8D449bB44528D7B791A699")
            {
                if (level == null)
                    throw new ArgumentNullException("level");

                String levelUniqueName = level.UniqueName;

                return levelUniqueName + "." + "[" + "B05AF705BB8D449bB44528D7B791A699" + "]";
            }
            else
            {
                if (baseValue == "A56A9FC261A143a48F6019F602ABF409")
                {
                    if (level == null)
                        throw new ArgumentNullException("level");

                    String levelUniqueName = level.UniqueName;

                    return levelUniqueName + "." + "[" + "A56A9FC261A143a48F6019F602ABF409" + "]";
                }
            }

            String dimUniqueName = dimension.UniqueName;

            StringBuilder builder = new StringBuilder();
            builder.Append(dimUniqueName);
            builder.Append(".");
            builder.Append("[");
            for (int i = 0; i < baseValue.Length; i++)
            {
                if (i < baseValue.Length - "]".Length)
                    if (baseValue.Substring(i, "]".Length) == "]")
                    {
                        builder.Append("]");
                        builder.Append("]");
                        continue;
                    }
                builder.Append(baseValue[i]);
            }
            builder.Append("]");
            return builder.ToString();
        }

        /// <summary>
        /// Without date information the name is the dimension name plus a reserved segment.
        /// Otherwise components are appended from year down to second until the first one equal to
        /// -1. Example: year Y, quarter 2 and month -1 give "&lt;dimension&gt;.[Y].[2]"; a year of
        /// -1 returns null.
        /// </summary>
        private string TimeMemberUniqueNameCreator_0_0(IDimension dimension, MemberDateTime dateTimeInfo)
        {
            if (dimension == null)
                return null;

            StringBuilder builder = new StringBuilder();
            if (dateTimeInfo == null)
            {
                builder.Append(dimension.UniqueName);
                builder.Append(".");
                builder.Append("[" + "B05AF705BB8D449bB44528D7B791A699" + "]");
            }
            else
            {
                if (dateTimeInfo.Year == -1)
                    return null;

                builder.Append(dimension.UniqueName);
                builder.Append(".");
                builder.Append("[" + dateTimeInfo.Year.ToString() + "]");

                if (dateTimeInfo.Quarter != -1)
                {
                    builder.Append(".");
                    builder.Append("[" + dateTimeInfo.Quarter.ToString() + "]");
                }
                else
                    return builder.ToString();

                if (dateTimeInfo.Month != -1)
                {
                    builder.Append(".");
                    builder.Append("[" + dateTimeInfo.Month.ToString() + "]");
                }
                else
                    return builder.ToString();

                if (dateTimeInfo.Day != -1)
                {
                    builder.Append(".");
                    builder.Append("[" + dateTimeInfo.Day.ToString() + "]");
                }
                else
                    return builder.ToString();

                if (dateTimeInfo.Hour != -1)
                {
                    builder.Append(".");
                    builder.Append("[" + dateTimeInfo.Hour.ToString() + "]");
                }
                else
                    return builder.ToString();

                if (dateTimeInfo.Minute != -1)
                {
                    builder.Append(".");
                    builder.Append("[" + dateTimeInfo.Minute.ToString() + "]");
                }
                else
                    return builder.ToString();

                if (dateTimeInfo.Second != -1)
                {
                    builder.Append(".");
                    builder.Append("[" + dateTimeInfo.Second.ToString() + "]");
                }
                else
                    return builder.ToString();
            }
            return builder.ToString();
        }

        /// <summary>
        /// Server definitions use the base column. Otherwise every call returns a new bracketed
        /// Guid, so calling it twice for the same metadata gives two different names.
        /// </summary>
        private string MeasureUniqueNameCreator_0_0(MetaDataMeasure metadata)
        {
            if (metadata.Level.Dimension.Definition.OnServer)
                return metadata.BaseColumn;

            return "[" + Guid.NewGuid().ToString() + "]";
        }

        /// <summary>
        /// Ignores the metadata entirely, even a null one, and returns a new bracketed Guid on
        /// every call.
        /// </summary>
        private string DimensionUniqueNameCreator_0_1(MetaDataDimension metadata)
        {
            return "[" + Guid.NewGuid().ToString() + "]";
        }

        private string LevelUniqueNameCreator_0_1(MetaDataLevel levelMetadata)
        {
            // This is lazy, but will get the job done! :-)
            return LevelUniqueNameCreator_0_0(levelMetadata);
        }

        /// <summary>
        /// Identical to the 0.0 scheme, like the level, time-member and measure creators of this
        /// version.
        /// </summary>
        private string MemberUniqueNameCreator_0_1(IDimension dimension, ILevel level, string baseValue)
        {
            return MemberUniqueNameCreator_0_0(dimension, level, baseValue);
        }

        private string TimeMemberUniqueNameCreator_0_1(IDimension dimension, MemberDateTime dateTimeInfo)
        {
            return TimeMemberUniqueNameCreator_0_0(dimension, dateTimeInfo);
        }

        private string MeasureUniqueNameCreator_0_1(MetaDataMeasure metadata)
        {
            return MeasureUniqueNameCreator_0_0(metadata);
        }

        #endregion
    }
}
