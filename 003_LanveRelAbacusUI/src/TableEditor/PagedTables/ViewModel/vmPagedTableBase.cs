/*
 * View model for one page of table data, identified by index, row offset and size, and holding the
 * DataTable a grid binds to. Two commands, each built on first access, drive it. DefineSchema
 * disposes any old table and installs an empty clone of a given schema. Fetch clears the rows and
 * refills that same table through the cloud manager for the page's offset and size, so a schema is
 * expected first. DataTable changes raise notifications, and IsFetchingData together with the
 * environment's waiting handler bracket each fetch.
 */
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using System.Data;
using System;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel
{
    // used to store the index in the pool of paginated datatable
    // used to store all the properties that represents a part of a sql query    
    public abstract class vmPagedTableBase : BindableObject
    {
        public class FetchCommandArgs
        {
            /// <summary>
            /// Only the cloud is checked for null; Fetch reads Sql, CloudManager and CloudID.
            /// </summary>
            public FetchCommandArgs(string sql, AvailableCloud cloud, global::Abacus.CloudManager cloudManager, string cloudID)
            {
                Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(cloud, "cloud");

                Sql = sql;
                CloudManager = cloudManager;
                CloudID = cloudID;
                AvailableCloud = cloud;
            }

            public string Sql { get; set; }

            public AvailableCloud AvailableCloud { get; set; }

            public global::Abacus.CloudManager CloudManager { get; set; }

            public string CloudID { get; set; }
        }

        public class DefineSchemaCommandArgs
        {
            public DefineSchemaCommandArgs(DataTable tableSchema)
            {
                TableSchema = tableSchema;
            }

            public DataTable TableSchema { get; set; }
        }

        private DataTable _dataTable;
        /// <summary>
        /// -1 marks index, offset and size as unset when the constructor taking only the
        /// environment is used.
        /// </summary>
        private int _index = -1;
        private int _offset = -1;
        private int _size = -1;
        private bool _isFetchingData;

        //
        // COMMANDS
        //
        private AbacusEnvironment _env;
        private GenericCommand _fetchCommand;
        private GenericCommand _defineSchemaCommand;

        public vmPagedTableBase(AbacusEnvironment env) : base(env)
        {
            _env = env;
        }

        public vmPagedTableBase(int index, int offset, int size, AbacusEnvironment env)
            : this(env)
        {
            _index = index;
            _offset = offset;
            _size = size;
        }

        public DataTable DataTable
        {
            get { return _dataTable; }
            // The same value returns early without a notification. The lock is on the same object
            // Fetch locks, and because Monitor locks are reentrant this setter can run inside
            // Fetch's lock.
            private set
            {
                if (_dataTable == value) return;

                lock (this)
                {
                    _dataTable = value;
                    RaisePropertyChangedSafe("DataTable");
                }
            }
        }

        public bool IsFetchingData
        {
            get { return _isFetchingData; }

            set
            {
                if (value == _isFetchingData) return;

                _isFetchingData = value;
                RaisePropertyChangedSafe("IsFetchingData");
            }
        }

        public bool IsAvailable
        {
            get
            {
                return DataTable != null;
            }
        }

        public bool IsPopulated
        {
            get
            {
                // A defined schema with no rows counts as available but not populated.
                return IsAvailable && DataTable.Rows.Count > 0;
            }
        }

        public int Index
        {
            get { return _index; }
            private set { if (_index != value) { _index = value; RaisePropertyChanged("Index"); } }
        }
        public int Offset
        {
            get { return _offset; }
            private set { if (_offset != value) { _offset = value; RaisePropertyChanged("Offset"); } }
        }
        public int Size
        {
            get { return _size; }
            private set { if (_size != value) { _size = value; RaisePropertyChanged("Size"); } }
        }

        /// <summary>
        /// Writes the fields directly, so unlike the private setters it raises no change
        /// notifications.
        /// </summary>
        public void Update(int index, int offset, int size)
        {
            _index = index;
            _offset = offset;
            _size = size;
        }

        #region DATA ACCESSORS

        /// <summary>
        /// Sets dataTAble to null
        /// Does any other housekeeping cleaning if needed
        /// </summary>
        public void ClearDataTableData()
        {
            if (DataTable == null) return; 

            DataTable = null;
        }

        #endregion

        #region DataTable Read Methods

        /// <summary>
        /// Copies every field of the reader's current row into a new table row, so the reader must
        /// already be on a row; returns false only when the table is null.
        /// </summary>
        private bool ReadRow(DataTable table, AbacusADO.AbacusDataReader reader)
        {
            if(table == null) return false;

            object[] values = new object[reader.FieldCount];
            reader.GetValues(values);

            table.Rows.Add(values);

            return true;
        }

        #endregion

        #region DataTable data Methods
        /// <summary>
        /// Clears rows but keeps columns, so the schema from DefineSchema is still there for the
        /// next load.
        /// </summary>
        protected virtual void PreFetch()
        {
            if (DataTable != null)
            {
                DataTable.Rows.Clear();
            }
        }

        /// <summary>
        /// Resets inner variables and then calls executor
        /// </summary>
        protected virtual object Fetch(object parameter)
        {
            // A parameter that is not FetchCommandArgs makes this cast throw InvalidCastException.
            FetchCommandArgs args = (FetchCommandArgs) parameter;

            string sql = args.Sql;
            global::Abacus.CloudManager cloudManager = args.CloudManager;
            string cloudID = args.CloudID;

            DataTable referenceTable;
            // The table is detached while loading and then reassigned. Bindings therefore see
            // DataTable go to null and back, as two change notifications, and pick up the
            // refreshed rows. Offset and Size choose the slice.
            lock (this)
            {
                referenceTable = DataTable;
                DataTable = null;
                cloudManager.LoadDataTable(referenceTable, cloudID, sql, Offset, Size);
                DataTable = referenceTable;
            }
           
            return DataTable;
        }
        #endregion

        #region DataTable acquiring

        protected virtual void PreDefineSchema()
        {
            // dispose of old table
            if (DataTable != null)
            {
                DataTable.Dispose();
            }
            DataTable = null;
        }

        protected virtual object DefineSchema(DefineSchemaCommandArgs args)
        {
            PreDefineSchema();
            // Clone copies columns and constraints but no rows.
            DataTable = args.TableSchema.Clone();
            // here we don't need a worker thread since this is performed locally hiting local memory
            return DataTable;
        }
        #endregion

        public GenericCommand FetchCommand
        {
            get 
            { 
                if(_fetchCommand == null) _fetchCommand = new GenericCommand(FetchCommand_Execute, null); 
                return _fetchCommand; 
            }
        }

        /// <summary>
        /// The busy flag and the stacked wait are raised before any work and released in finally,
        /// so they end even when a fetch fails. On failure the DataTable is also dropped before the
        /// exception is rethrown.
        /// </summary>
        object FetchCommand_Execute(object parameter)
        {
            IsFetchingData = true;
            _env.WaitingHandler.SetWaitingStacked();
            try
            {
                PreFetch();
                Fetch(parameter);
            }
            catch (Exception e)
            {
                ClearDataTableData();
                throw e;
            }
            finally
            {
                IsFetchingData = false;
                _env.WaitingHandler.ReleaseWaitingStacked();
            }
            return null;
        }

        public GenericCommand DefineSchemaCommand
        {
            get
            {
                if (_defineSchemaCommand == null) _defineSchemaCommand = new GenericCommand(DefineSchemaCommand_Execute, null);
                return _defineSchemaCommand;
            }
        }

        object DefineSchemaCommand_Execute(object parameter)
        {
            // Runs on the caller's thread; the parameter must be DefineSchemaCommandArgs.
            DefineSchema((DefineSchemaCommandArgs)parameter);
            return null;
        }
    }
}
