/*
 * Keeps query bookkeeping in a storage database, which is created on the server if it is missing.
 * Three manifests hold the data: one row per data source, plus dimension and measure column rows,
 * each tagged with a data source id and a result table name. A data source is identified by
 * joining its server, database and physical name, and that id is the key for the manifest lookups
 * here. StoreQuery opens an analytic database connection, finds or registers the data source row,
 * and groups the column rows into UalTable objects by result table name. It then reports any
 * collected errors to a callback. Close drops the storage database and disposes it.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.Storage.TemporaryStorage
{
    using System;
    using System.Collections.Generic;

    using PrismData = Prism.Libraries.QuestionComposition.Data;
    using dbTypes = Prism.Libraries.QuestionComposition.Databases;
    using Startup = Prism.Runtime.Base.AppStatics;
    using Prism.Libraries.QuestionComposition.Databases;
    using Prism.Libraries.QuestionComposition.Databases.SQLite;
    using System.Xml;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Databases.Translation;
    using Prism.Runtime.Base.Tools;    

    public class QueryStorage : UalStorage, dbTypes.IQueryStorage
    {
        /// <summary>
        /// In-memory view of one result table: its name plus the dimension and measure column rows
        /// whose RTbl_Name equals it, as GetUalTables assembles them.
        /// </summary>
        private class UalTable
        {
            private string name;
            private List<DimensionColumnRow> dColumns;
            private List<MeasureColumnRow> mColumns;

            public UalTable(string name)
            {
                // Both lists start empty, so a table found only among dimension rows, or only
                // among measure rows, still has a non-null, empty list for the other kind.
                this.dColumns = new List<DimensionColumnRow>();
                this.mColumns = new List<MeasureColumnRow>();
                this.name = name;                
            }

            public string Name
            {
                get
                {
                    return this.name;
                }
            }

            public List<DimensionColumnRow> DColumns
            {
                get
                {
                    return this.dColumns;
                }
                set
                {
                    this.dColumns = value;
                }
            }
            public List<MeasureColumnRow> MColumns
            {
                get
                {
                    return this.mColumns;
                }
                set
                {
                    this.mColumns = value;
                }
            }


        }

        /// <summary>
        /// One row of the data source manifest. The _ constants name its columns, and the IDataRow
        /// constructor reads them by position in the order ds_id, svr_name, db_name, tbl_name,
        /// l_mod, which is the order RegisterDataSource inserts.
        /// </summary>
        private class DataSourceRow
        {
            public const string _DSID = "ds_id";
            public const string _SVRNAME = "svr_name";
            public const string _DBNAME = "db_name";
            public const string _TBLNAME = "tbl_name";
            public const string _LMODIFIED = "l_mod";

            private string ds_id;
            private string svr_id;
            private string db_id;
            private string tbl_id;
            private DateTime l_mod;

            public DataSourceRow()
            {
                this.ds_id = null;
                this.svr_id = null;
                this.db_id = null;
                this.tbl_id = null;
                this.l_mod = DateTime.MinValue;
            }

            /// <summary>
            /// The casts are direct, so a null l_mod throws NullReferenceException on unboxing and
            /// a column of another type throws InvalidCastException; the string columns accept
            /// null.
            /// </summary>
            public DataSourceRow(IDataRow row)
            {
                this.ds_id = (string)row[0];
                this.svr_id = (string)row[1];
                this.db_id = (string)row[2];
                this.tbl_id = (string)row[3];
                this.l_mod = (DateTime)row[4];
            }

            public string Ds_ID
            {
                get
                {
                    return ds_id;
                }
                set
                {
                    ds_id = value;
                }
            }

            public string Svr_ID
            {
                get
                {
                    return svr_id;
                }
                set
                {
                    svr_id = value;
                }
            }

            public string Db_ID
            {
                get
                {
                    return db_id;
                }
                set
                {
                    db_id = value;
                }
            }

            public string Tbl_ID
            {
                get
                {
                    return tbl_id;
                }
                set
                {
                    tbl_id = value;
                }
            }

            public DateTime L_Mod
            {
                get
                {
                    return l_mod;
                }
                set
                {
                    l_mod = value;
                }
            }

            public void Write()
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// One row of the dimension manifest, tying a data source id to a result table and column,
        /// with its dim_id, lev_id, ordinal and is_filtered values.
        /// </summary>
        private class DimensionColumnRow
        {

            public const string _DSID = "ds_id";
            public const string _UALID = "ual_id";
            public const string _DIMID = "dim_id";
            public const string _LEVID = "lev_id";
            public const string _ORDINAL = "ordinal";
            public const string _ISFILTERED = "is_filtered";
            public const string _RTBLNAME = "rtbl_name";
            public const string _RCOLNAME = "rcol_name";

            private string ds_id;
            private string ual_id;
            private string dim_id;
            private string lev_id;
            private int ordinal;
            private bool is_filtered;
            private string rtbl_name;
            private string rcol_name;

            public DimensionColumnRow()
            {
                this.ds_id = null;
                this.ual_id = null;
                this.dim_id = null;
                this.lev_id = null;
                this.ordinal = -1;
                this.is_filtered = false;
                this.rtbl_name = null;
                this.rcol_name = null;

            }

            /// <summary>
            /// Reads eight columns by position, 0 through 7, in the order of the _ constants;
            /// ordinal and is_filtered are unboxed, so a null in either throws
            /// NullReferenceException.
            /// </summary>
            public DimensionColumnRow(IDataRow row)
            {
                this.ds_id = (string)row[0];
                this.ual_id = (string)row[1];
                this.dim_id = (string)row[2];
                this.lev_id = (string)row[3];
                this.ordinal = (int)row[4];
                this.is_filtered = (bool)row[5];
                this.rtbl_name = (string)row[6];
                this.rcol_name = (string)row[7];
            }

            public string Ds_ID
            {
                get
                {
                    return ds_id;
                }
                set
                {
                    ds_id = value;
                }
            }

            public string Ual_ID
            {
                get
                {
                    return ual_id;
                }
                set
                {
                    ual_id = value;
                }
            }

            public string Dim_ID
            {
                get
                {
                    return dim_id;
                }
                set
                {
                    dim_id = value;
                }
            }

            public string Lev_ID
            {
                get
                {
                    return lev_id;
                }
                set
                {
                    lev_id = value;
                }
            }

            public int Ordinal
            {
                get
                {
                    return ordinal;
                }
                set
                {
                    ordinal = value;
                }
            }

            public bool Is_Filtered
            {
                get
                {
                    return is_filtered;
                }
                set
                {
                    is_filtered = value;
                }
            }

            public string RTbl_Name
            {
                get
                {
                    return rtbl_name;
                }
                set
                {
                    rtbl_name = value;
                }
            }

            public string RCol_Name
            {
                get
                {
                    return rcol_name;
                }
                set
                {
                    rcol_name = value;
                }
            }
        }

        /// <summary>
        /// One row of the measure manifest: a result table and column of a data source, together
        /// with its aggregation type.
        /// </summary>
        private class MeasureColumnRow
        {

            public const string _DSID = "ds_id";
            public const string _UALID = "ual_id";
            public const string _RTBLNAME = "rtbl_name";
            public const string _RCOLNAME = "rcol_name";
            public const string _AGGTYPE = "agg_type";

            private string ds_id;
            private string ual_id;
            private string rtbl_name;
            private string rcol_name;
            private PrismData.AggregationTypes agg_type;

            public MeasureColumnRow()
            {
                this.ds_id = null;
                this.ual_id = null;                
                this.rtbl_name = null;
                this.rcol_name = null;
                this.agg_type = PrismData.AggregationTypes.None;
            }

            /// <summary>
            /// Reads five columns by position. The last is unboxed to AggregationTypes, so the
            /// stored object must be a boxed AggregationTypes or a value of its underlying type,
            /// and null throws.
            /// </summary>
            public MeasureColumnRow(IDataRow row)
            {
                this.ds_id = (string)row[0];
                this.ual_id = (string)row[1];
                this.rtbl_name = (string)row[2];
                this.rcol_name = (string)row[3];
                this.agg_type = (PrismData.AggregationTypes)row[4];
            }

            public string Ds_ID
            {
                get
                {
                    return this.ds_id;
                }
                set
                {
                    this.ds_id = value;
                }
            }

            public string Ual_ID
            {
                get
                {
                    return this.ual_id;
                }
                set
                {
                    this.ual_id = value;
                }
            }

            public string RTbl_Name
            {
                get
                {
                    return this.rtbl_name;
                }
                set
                {
                    this.rtbl_name = value;
                }
            }

            public string RCol_Name
            {
                get
                {
                    return this.rcol_name;
                }
                set
                {
                    this.rcol_name = value;
                }
            }

            public PrismData.AggregationTypes Agg_Type
            {
                get
                {
                    return this.agg_type;
                }
                set
                {
                    this.agg_type = value;
                }
            }
        }

        private const string DS_DIMENSIONS = "_dsDimensions";
        private const string DS_MEASURES = "_dsMeasures";
        private const string CL_DIMENSIONS = "_clDimensions";
        private const string CL_MEASURESS = "_clMeasures";

        /// <summary>
        /// dsManifest holds DataSourceRow columns, dimManifest DimensionColumnRow columns and
        /// msManifest MeasureColumnRow columns. GetDataSourceRow and RegisterDataSource use the
        /// first; GetUalTables uses the other two.
        /// </summary>
        private StorageManifest dsManifest;
        private StorageManifest dimManifest;
        private StorageManifest msManifest;

        private void InitializeManifests()
        {
            throw new NotImplementedException();
        }
        private bool MatchSlicerToTable(ISlicer slicer, UalTable table)
        {
            slicer.GetMeasuredValues();

            throw new NotImplementedException();
        }


        private List<UalTable> GetAxisTables(ISlicerEnumerator scope, ISlicerEnumerator axis, List<UalTable> dsTables)
        {
            throw new NotImplementedException();
        }

        private List<UalTable> GetMeasureTables(ISlicerEnumerator scope, PrismData.IMember measure)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Selects the dimension and measure rows matched on ds_id against
        /// GenerateDataSourceID(dataSource), groups each kind by RTbl_Name, and creates one
        /// UalTable per distinct name across both kinds. Example: dimension rows naming T1, T1, T2
        /// and measure rows naming T2, T3 give T1 (two dimension columns, no measures), T2 (one of
        /// each) and T3 (no dimensions, one measure). No matching rows give an empty list.
        /// </summary>
        private List<UalTable> GetUalTables(Prism.Libraries.QuestionComposition.Data.DataSource dataSource)
        {
            string ds_id;
            List<UalTable> result;
            StorageManifest dimManifest;
            StorageManifest mesManifest;

            ds_id = GenerateDataSourceID(dataSource);
            result = new List<UalTable>();
            dimManifest = this.dimManifest;
            IDataRowEnumerator dimEnumerator = dimManifest.SelectRows(new string[] { DimensionColumnRow._DSID }, new object[] { ds_id }, BooleanOperator.NotAnOperator);
            mesManifest = this.msManifest;
            IDataRowEnumerator mesEnumerator = mesManifest.SelectRows(new string[] { MeasureColumnRow._DSID }, new object[] { ds_id }, BooleanOperator.NotAnOperator);
            // Three maps keyed by result table name: the column rows of each kind per table, and
            // the UalTable objects themselves, kept apart until the final pass joins them.
            Dictionary<string, List<DimensionColumnRow>> tmpTblToDimDic = new Dictionary<string, List<DimensionColumnRow>>();
            Dictionary<string, List<MeasureColumnRow>> tmpTblToMesDic = new Dictionary<string, List<MeasureColumnRow>>();
            Dictionary<string, UalTable> tmpTblDic = new Dictionary<string, UalTable>();


            while (dimEnumerator.MoveNext())
            {
                IDataRow dimRow = dimEnumerator.CurrentRow;
                DimensionColumnRow dimColRow = new DimensionColumnRow(dimRow);
                List<DimensionColumnRow> dimColRowList;

                // The first row naming a table creates its list and, if needed, its UalTable. A
                // null RTbl_Name throws ArgumentNullException here, because Dictionary rejects
                // null keys.
                if (!tmpTblToDimDic.TryGetValue(dimColRow.RTbl_Name, out dimColRowList))
                {
                    dimColRowList = new List<DimensionColumnRow>();
                    tmpTblToDimDic.Add(dimColRow.RTbl_Name, dimColRowList);
                    if (!tmpTblDic.ContainsKey(dimColRow.RTbl_Name))
                        tmpTblDic.Add(dimColRow.RTbl_Name, new UalTable(dimColRow.RTbl_Name));
                }
                dimColRowList.Add(dimColRow);
            }

            while (mesEnumerator.MoveNext())
            {
                IDataRow mesRow = mesEnumerator.CurrentRow;
                MeasureColumnRow mesColRow = new MeasureColumnRow(mesRow);
                List<MeasureColumnRow> mesColRowList;

                if (!tmpTblToMesDic.TryGetValue(mesColRow.RTbl_Name, out mesColRowList))
                {
                    mesColRowList = new List<MeasureColumnRow>();
                    tmpTblToMesDic.Add(mesColRow.RTbl_Name, mesColRowList);
                    // The dimension pass may already have created this table; without the
                    // ContainsKey check, Add would throw ArgumentException on the duplicate name.
                    if (!tmpTblDic.ContainsKey(mesColRow.RTbl_Name))
                        tmpTblDic.Add(mesColRow.RTbl_Name, new UalTable(mesColRow.RTbl_Name));
                }
                mesColRowList.Add(mesColRow);
            }

            // Attaches each table's grouped lists and keeps the empty defaults where a kind has no
            // rows; result order follows Dictionary enumeration, which is not a guaranteed order.
            foreach (KeyValuePair<string, UalTable> item in tmpTblDic)
            {
                List<DimensionColumnRow> dimColRowList;
                List<MeasureColumnRow> mesColRowList;
                if (tmpTblToDimDic.TryGetValue(item.Key, out dimColRowList))
                    item.Value.DColumns = dimColRowList;

                if (tmpTblToMesDic.TryGetValue(item.Key, out mesColRowList))
                    item.Value.MColumns = mesColRowList;

                result.Add(item.Value);
            }

            return result;
        }

        /// <summary>
        /// Returns a DataSourceRow for the first manifest row matched by the generated id, or null
        /// when no row matches. StoreQuery uses that null to decide whether to call
        /// RegisterDataSource.
        /// </summary>
        private DataSourceRow GetDataSourceRow(PrismData.DataSource dataSource)
        {
            StorageManifest manifest;

            string ds_id = GenerateDataSourceID(dataSource);
            manifest = dsManifest;
            IDataRowEnumerator rows = manifest.SelectRows(new string[] { DataSourceRow._DSID }, new object[] { ds_id }, BooleanOperator.NotAnOperator);
            if (rows.MoveNext())
                return new DataSourceRow(rows.CurrentRow);
            return null;
        }

        /// <summary>
        /// Inserts a data source row with l_mod set to DateTime.MinValue and returns a
        /// DataSourceRow built from the same five values in the same order, without reading the
        /// manifest back.
        /// </summary>
        private DataSourceRow RegisterDataSource(PrismData.DataSource dataSource)
        {
            string ds_id = GenerateDataSourceID(dataSource);
            string svr_id = dataSource.ParentConnection.Server;
            string db_id = dataSource.ParentConnection.Database;
            string tbl_id = dataSource.PhysicalName;
            DateTime l_mod = DateTime.MinValue;

            dsManifest.InsertRow(new object[] { ds_id, svr_id, db_id, tbl_id, l_mod });

            return new DataSourceRow(new DataRow(new object[] { ds_id, svr_id, db_id, tbl_id, l_mod }));
        }

        /// <summary>
        /// Plain concatenation with no separator: server "srv", database "db" and table "sales"
        /// give "srvdbsales"; a null part counts as an empty string in string concatenation.
        /// </summary>
        private string GenerateDataSourceID(PrismData.DataSource dataSource)
        {
            return dataSource.ParentConnection.Server + dataSource.ParentConnection.Database + dataSource.PhysicalName;
        }

        /// <summary>
        /// Used when StoreQuery receives no callback; it always sets the behaviour to Skip.
        /// </summary>
        private void DefaultStoreQueryCallback(List<ErroneousRowItem> errors, ref StoreQueryErrorBehaviour onErrorBehavior)
        {
            onErrorBehavior = StoreQueryErrorBehaviour.Skip;
        }

        /// <summary>
        /// Checks both arguments, creates the named database when the server does not report it as
        /// existing, and only then fetches it. The storageServer and storageDatabase fields are
        /// assigned before InitializeManifests runs.
        /// </summary>
        internal QueryStorage(string databaseName, dbTypes.IStorageServer storageServer)
        {
            if (storageServer == null)
                throw new ArgumentNullException();
            if (databaseName == null)
                throw new ArgumentNullException("databaseName");

            if (!storageServer.DatabaseExists(databaseName))
                storageServer.CreateDatabase(databaseName);

            this.storageServer = storageServer;
            this.storageDatabase = storageServer.GetStorageDatabase(databaseName);
            InitializeManifests();

        }


        /// <summary>
        /// Public constructor that uses an SQLiteDatabaseServer rooted at Startup.RepositoryFolder,
        /// passing null for its other two arguments.
        /// </summary>
        public QueryStorage(string databaseName) :
            this(databaseName, new SQLiteDatabaseServer(Startup.RepositoryFolder, null, null))
        { }

        /// <summary>
        /// Opens an analytic database from the query's connection details, makes sure the query's
        /// data source has a manifest row, loads its UalTables, and hands any collected errors to
        /// the callback. The connection is closed in finally, even when one of these steps throws.
        /// </summary>
        public void StoreQuery(PrismData.IQuery query, StoreQueryCallback onErrorCallback)
        {
            if (query == null)
                throw new NotImplementedException();

            // A null callback falls back to DefaultStoreQueryCallback, so onErrorCallback can be
            // invoked below without a null check.
            if (onErrorCallback == null)
                onErrorCallback = new StoreQueryCallback(DefaultStoreQueryCallback);

            List<ErroneousRowItem> errors = new List<ErroneousRowItem>();

            PrismData.Query qObj = query.GetQueryObject();
            UalConnection con = qObj.DataSource.ParentConnection;
            // The provider name, server, database, credentials and the data source's metadata
            // culture select the database. The cast throws InvalidCastException if the result is
            // not an IAnalyticDatabase. This runs before the try, so a failure here leaves no
            // connection for the finally block to close.
            IAnalyticDatabase database = (IAnalyticDatabase)QuestionComposition.UalClient.DatabaseManager.GetDatabaseOld(con.UalProviderName, con.Server, con.Database, con.UserName, con.Password, qObj.DataSource.MetadataDefinition.Culture);

            try
            {

                DataSourceRow dsRow = GetDataSourceRow(qObj.DataSource);
                if (dsRow == null)
                    RegisterDataSource(qObj.DataSource);
                List<UalTable> ualTables = GetUalTables(qObj.DataSource);

                #region ProcessError
                // The callback runs only when errors has entries; onErrorBehavior starts at Skip,
                // and the callback may overwrite it through the ref parameter.
                if (errors.Count > 0)
                {
                    StoreQueryErrorBehaviour onErrorBehavior = StoreQueryErrorBehaviour.Skip;

                    onErrorCallback(errors, ref onErrorBehavior);
                }
                #endregion ProcessError
            }
            finally
            {
                database.CloseConnection();
            }

        }

        public void SerializeResults(PrismData.IQuery query, XmlTextWriter xtw)
        {
            throw new NotImplementedException();
        }

        public IDbReader ExecuteQuery(PrismData.IQuery query)
        {
            throw new NotImplementedException();
        }

        public void StoreQuery(PrismData.Query query)
        {
            
            throw new NotImplementedException();
        }


        public IDbReader ExecuteReader(PrismData.Query query)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public PrismData.MemberCollection GetMissingMeasures(ISlicerEnumerator scope, PrismData.IMemberEnumerator measures)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool ContainsAxis(ISlicerEnumerator scope, ISlicerEnumerator axis)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region IQueryStorage Members


        /// <summary>
        /// Drops the storage database by name before disposing it, so DatabaseName is read while
        /// the object is still undisposed.
        /// </summary>
        public void Close()
        {            
            storageServer.DropDatabase(storageDatabase.DatabaseName);
            storageDatabase.Dispose();
           
        }

        #endregion
    }
}
