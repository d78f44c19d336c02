/*
 * Keeps a table's rows as numbered pages in a sorted dictionary, each page a PagedTable, plus an
 * unbounded page for rows the user adds and an optional page for a SQL display slice. Schema
 * generation, from an Abacus model table or a DataTable, builds ColumnsSchema and the shared
 * WrappedColumns and leaves one empty page in disconnected mode. GenerateData then switches to
 * connected mode, counts the rows through the cloud manager and creates the pages, reading only
 * the first. Later pages are read when selected. Pages report edits through UpdateCell into a
 * shared dirty-cell store, and Commit empties both that store and the added rows.
 */
using Localized = LanveRel.Abacus.UI.Resources.Localized;
using System;
using System.Collections.Generic;
using System.Linq;
using Abacus;
using AbacusModel = LanveRel.InformationSourceManager.Abacus.Model;
using System.Data;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.Abacus.UI.Resources;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.Model
{
    /// <summary>
    /// Keys are page numbers starting at 1; the sorted order means the largest key is always the
    /// last page.
    /// </summary>
    public class PagedTables : SortedDictionary<int, PagedTable>
    {
        /// <summary>
        /// Key under which each DataColumn in ColumnsSchema keeps its WrappedColumn in
        /// ExtendedProperties, so code holding only the DataColumn can reach its wrapper.
        /// </summary>
        public const string UniqueWrappedColumnName = "Wrapped Column";
        /// <summary>
        /// Name given to the page that holds a SQL query's result slice, used instead of a page
        /// number.
        /// </summary>
        public const string UniqueSqlTableName = "Sql_Table";

        private PagedTable _sqlTable;
        private DirtyCells _dirtyCells;
        private global::Abacus.CloudManager _manager;
        /// <summary>
        /// Starts at 0, which no page created by this class uses, so the first selection of any
        /// page passes the equality check in the setter.
        /// </summary>
        private int _selectedTableIndex;
        private TableColumn _uniqueRowIndexColumn;

        public PagedTables() { }

        public PagedTables(AbacusModel.Table tableFromModel) : this()
        {
            GenerateSchema(tableFromModel);
        }
        
        public PagedTable SqlTable
        {
            get { return _sqlTable; }
            private set { _sqlTable = value; }
        }

        public string UniqueIndexesColumnAlias
        {
            get { return Localized.TableDataEditor.uniqueIndexesColumnAlias; }
        }

        public bool IsInDisconnectedMode { get; set; }

        public bool IsInCommit { get; set; } // indicates that we are sending edited / new / deleted data to disk

        public PagedTable AddRowsTable {
            get;
            set;
        }

        /// <summary>
        /// Created on first use from the model table's server, user name and password, then cached;
        /// null while no model table is set. Assigning a manager skips creation.
        /// </summary>
        public global::Abacus.CloudManager Manager
        {
            get
            {
                if (_manager != null)
                {
                    return _manager;
                }
                if (AbacusTable == null)
                {
                    return null;
                }

                _manager = Service.CreateCloudManager(AbacusTable.Cloud.ConnectivityProperties.Server,
                    AbacusTable.Cloud.ConnectivityProperties.UserName, AbacusTable.Cloud.ConnectivityProperties.Password);
                return _manager;
            }
            set
            {
                _manager = value;
            }
        }

        // schema copy of the original DataColumn < name, type > used for creation of new DataRows
        public List<DataColumn> ColumnsSchema { get; set; }

        // IMPORTANT: just an estimation of how many rows per page
        public int RowsPerPage { get; set; }

        #region Indexers

        /// <summary>
        /// Enumerable.Max throws on an empty sequence, so at least one page must exist; AddRow
        /// checks Count before relying on this.
        /// </summary>
        public int MaxTableIndex
        {
            get { return this.Keys.Max(); }
        }

        /// <summary>
        /// Only the last page can take appended rows; null means it is full and a new page is
        /// needed.
        /// </summary>
        public PagedTable NextTableToPopulate
        {
            get
            {
                var last = this[MaxTableIndex];
                return last.IsFullyPopulated ? null : last;
            }
        }

        /// <summary>
        /// Example: with pages 1 to 3 and page 3 full this gives 4; if page 3 still has room it
        /// gives 3.
        /// </summary>
        public int NextTableIndexToPopulate
        {
            get
            {
                return this[MaxTableIndex].IsFullyPopulated ? MaxTableIndex + 1 : MaxTableIndex;
            }
        }

        public int SelectedTableIndex
        {
            get { return _selectedTableIndex; }
            // -1 and re-selecting the current page are ignored. In connected mode a page that is
            // not fully populated is read here. The page must already be a key, since the indexer
            // runs before ReadData.
            set
            {
                if (value == _selectedTableIndex || value == -1)
                {
                    return;
                }

                _selectedTableIndex = value;

                // when the table is not yet populated, we have to do it here in the demand
                if (!IsInDisconnectedMode && !this[_selectedTableIndex].IsFullyPopulated)
                {
                    ReadData(_selectedTableIndex);
                }

            }
        }
        #endregion

        /// <summary>
        /// Signature of the callback raised whenever a page is created, receiving its page number.
        /// </summary>
        public delegate void PageAdded(int pageIndex);

        /// <summary>
        /// Must be set before GenerateData or Add(int), since both invoke it directly.
        /// </summary>
        public PageAdded PageAddedHandler { get; set; }

        public AbacusModel.Table AbacusTable { get; set; }

        /// <summary>
        /// Empty string, not null, when no model table is attached; the same holds for TableName.
        /// </summary>
        public string CloudID
        {
            get
            {
                if (AbacusTable == null)
                {
                    return string.Empty;
                }
                return AbacusTable.Cloud.ID;
            }
            
        }

        public AbacusModel.Cloud Cloud
        {
            get { if (AbacusTable == null) return null; return AbacusTable.Cloud; }
        }

        public string TableName
        {
            get
            {
                if (AbacusTable == null)
                {
                    return string.Empty;
                }
                return AbacusTable.PhysicalName;
            }
        }

        #region Dirty Flags

        /// <summary>
        /// Determines if wether there is any dirty data
        /// </summary>
        public bool IsDirty
        {
            // True when either cell edits or added rows are pending.
            get { return IsDirty_DataUpdates || IsDirty_NewRows; }
        }

        public bool IsDirty_DataUpdates
        {
            get {
                // The dirty store is only created on the first reported edit, so null means
                // nothing was edited.
                if (_dirtyCells == null) return false;
                return _dirtyCells.IsDirty;
            }
        }

        public bool IsDirty_NewRows
        {
            get { 
                // Null until GenerateData creates the addition table, so instances that only have
                // a schema report no new rows.
                if (AddRowsTable == null) return false;
                return AddRowsTable.CountRows > 0;
            }
        }

        #endregion

        public int NumberOfNewRows
        {
            get
            {
                if (!IsDirty_NewRows) return 0;
                return AddRowsTable.CountRows;
            }
        }

        public int NumberOfDirtyCells
        {
            get
            {
                if (!IsDirty_DataUpdates) return 0;
                return _dirtyCells.CountCells;
            }
        }

        public long NumberOfRows { get; set; }

        public WrappedColumns WrappedColumns { get; set; }

        /// <summary>
        /// Returns the cached column when present. Without a model table or a configured server it
        /// builds a new int column named with the localized default on every call. When a server is
        /// configured it returns null.
        /// </summary>
        public TableColumn IndexesColumn
        {
            get {
                if (_uniqueRowIndexColumn != null) return _uniqueRowIndexColumn;

                if (AbacusTable == null || AbacusTable.Cloud == null || AbacusTable.Cloud.ConnectivityProperties == null
                    || string.IsNullOrEmpty(AbacusTable.Cloud.ConnectivityProperties.Server))
                {
                    var defaultIndexesColumn = new TableColumn();

                    defaultIndexesColumn.Name = defaultIndexesColumn.Alias = Localized.TableDataEditor.indexColumn_defaultName;
                    defaultIndexesColumn.DataType = SqlDbType.Int;
                    
                    return defaultIndexesColumn;
                }

                return null;
            }
        }

        /// <summary>
        /// Resets to a single empty page 1 in disconnected mode; existing pages are removed from
        /// the collection.
        /// </summary>
        private void GenerateSchema(AbacusModel.Table tableFromModel)
        {
            IsInDisconnectedMode = true;

            Clear();
            // Must be set before column generation, which reads AbacusTable.Columns and the
            // connectivity checked by IndexesColumn.
            AbacusTable = tableFromModel;

            // physical schema
            GenerateColumnsFromAbacusTable();

            // gen empty table
            Add(1, new PagedTable(this, 1, WrappedColumns));
        }

        /// <summary>
        /// Same reset as the model overload, but the schema comes from a DataTable and no model
        /// table is kept. As a result CloudID and TableName become empty and IndexesColumn falls
        /// back to its default.
        /// </summary>
        private void GenerateSchema(DataTable dataTable)
        {
            IsInDisconnectedMode = true;

            Clear();
            AbacusTable = null;

            // physical schema
            GenerateColumnsFromDataTable(dataTable);

            // gen empty table
            Add(1, new PagedTable(this, 1, WrappedColumns));
        }

        /// <summary>
        /// Needs a schema from the constructor or GenerateSqlTableSchema, because pages are built
        /// with the existing WrappedColumns. Leaving disconnected mode first makes GetNumberOfRows
        /// query the server instead of returning 0. RowsPerPage and the handler are stored before
        /// GenerateTables because page creation reads both.
        /// </summary>
        public void GenerateData(PageAdded pageAdded, int rowsPerPage)
        {
            IsInDisconnectedMode = false;

            Clear();

            RowsPerPage = rowsPerPage;
            PageAddedHandler = pageAdded;
            NumberOfRows = GetNumberOfRows();
            GenerateTables();
        }

        /// <summary>
        /// Caps the page at RowsPerPage and routes its edits to UpdateCell. Its data is loaded only
        /// when readData is true, and that happens before the handler announces the page.
        /// </summary>
        private void GenerateTable(int tableIndex, bool readData)
        {
            Add(tableIndex, new PagedTable(this, tableIndex, WrappedColumns));
            this[tableIndex].MaxRows = RowsPerPage;
            this[tableIndex].UpdateCellCallback = UpdateCell;

            if (readData)
            {
                this[tableIndex].ReadTable();
            }

            PageAddedHandler(tableIndex);
        }

        private void GenerateTables()
        {
            // Page count is the row count divided by RowsPerPage, rounded up: 250 rows at 100 per
            // page gives 3 pages, and 0 rows gives none. RowsPerPage must be non-zero or the
            // decimal division throws.
            int modulus = (int)System.Math.Ceiling((decimal)NumberOfRows / (decimal)RowsPerPage);
            
            if (modulus > 0)
            {
                // Only the first page is read now; the rest stay empty until selected.
                GenerateTable(1, true);
            }

            for (int i = 2; i <= modulus; i++)
            {
                GenerateTable(i, false);
            }

            // The addition table is created even when the table has no rows.
            GenerateRowAdditionTable();
        }

        private void GenerateRowAdditionTable()
        {
            // this table will contain all the new rows and it is appended ad the end of the last page
            // it has no maximum limit of rows BUT shares the columns settings of the other tables
            AddRowsTable = new PagedTable(this, WrappedColumns);
            AddRowsTable.MaxRows = int.MaxValue;
            AddRowsTable.IsRowAdditionTable = true;
        }
		
        /// <summary>
        /// Returns null and changes nothing when the page number already exists. Otherwise the new
        /// page is announced through PageAddedHandler but not read.
        /// </summary>
        public PagedTable Add(int tableIndex)
        {
            if (this.Keys.Contains(tableIndex)) return null;

            var table = new PagedTable(this, tableIndex, WrappedColumns);
            table.UpdateCellCallback += UpdateCell;

            Add(tableIndex, table); // must be added before populating so that it can compute it indexes

            PageAddedHandler(tableIndex);

            return table;
        }
		
        /// <summary>
        /// Creates empty, unread pages 2 through 5 with one handler call each; page 1 is left as it
        /// is.
        /// </summary>
        private void GenerateSecondOnTablesEmpty()
        {
            int maxIndexes = 5;
            for (int i = 2; i <= maxIndexes; i++)
            {
                GenerateTable(i, false);
            }
        }

        /// <summary>
        /// Should be called after populate if we wish to retrieve only a slice of the data
        /// </summary>
        public void GenerateSqlTableSchema(DataTable dataTable)
        {
            GenerateSchema(dataTable);
            SqlTable = new PagedTable(this, UniqueSqlTableName, WrappedColumns); 
        }

        /// <summary>
        /// Similar to DataTable.Rows.Add but finds an available PaggedTable for insertion
        /// </summary>
        /// <param name="values"></param>
        public void AddRow(params object[] values)
        {
            // Example: with no pages the row goes to a new page 1; with pages 1 and 2 where page 2
            // is full, page 3 is created and receives the row.
            var activePaggedTable = Count == 0 ? null : NextTableToPopulate; // the last table which is not filled

            if (activePaggedTable == null)
            {
                activePaggedTable = Add(Count == 0 ? 1 : NextTableIndexToPopulate); // no table are we need one
            }

            activePaggedTable.AddRow(values);
        }

        public DataRow GetNewRowWithDefaultValues()
        {
            // create new empty values
            object[] defaultValues = new object[ColumnsSchema.Count];
            // Holds one null per entry in ColumnsSchema, including the indexes column at position
            // 0. The row goes into the addition table, which only exists after GenerateData.
            return AddRowsTable.AddRow(defaultValues);
        }

        private DirtyCells GetNewRows()
        {
            var dirtyCells = new DirtyCells();
            return null;
        }

        /// <summary>
        /// A disconnected instance has no server to count from, so it reports 0.
        /// </summary>
        private long GetNumberOfRows()
        {
            if (IsInDisconnectedMode)
            {
                return 0;
            }
            return Manager.cloudManager.GetNumberOfRows(CloudID, TableName);
        }

        /// <summary>
        /// Any type not listed, such as NVarChar, Text or Xml, maps to string.
        /// </summary>
        private System.Type GetType(SqlDbType sqlDbType)
        {
            switch (sqlDbType)
            {
                case SqlDbType.BigInt:
                case SqlDbType.Binary:
                case SqlDbType.Bit:
                case SqlDbType.Int:
                case SqlDbType.Money:
                case SqlDbType.SmallInt:
                case SqlDbType.SmallMoney:
                case SqlDbType.TinyInt:
                case SqlDbType.VarBinary:
                    return typeof(int);
                case SqlDbType.Decimal:
                case SqlDbType.Float:
                    return typeof(float);
                case SqlDbType.Real:
                    return typeof(double);
                case SqlDbType.Char:
                    return typeof(char);
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.Timestamp:
                case SqlDbType.Date:
                case SqlDbType.Time:
                case SqlDbType.DateTime2:
                case SqlDbType.DateTimeOffset:
                    return typeof(System.DateTime);
            }

            return typeof(string);
        }

        /// <summary>
        /// The indexes column always sits at position 0 of ColumnsSchema under the alias name,
        /// while its wrapper is keyed by IndexesColumn.Name. Each later DataColumn is new, named
        /// and typed from its wrapper, and carries that wrapper in ExtendedProperties.
        /// WrappedColumns is a dictionary, so two model columns with the same name make AddColumn
        /// throw.
        /// </summary>
        private void GenerateColumnsFromAbacusTable()
        {
            ColumnsSchema = new List<DataColumn>();
            WrappedColumns = new WrappedColumns();
            var indexesWrappedColumn = WrappedColumns.AddColumn(IndexesColumn.Name, new WrappedColumn(IndexesColumn));

            // add catalog indexes column
            ColumnsSchema.Add(new DataColumn(UniqueIndexesColumnAlias, indexesWrappedColumn.Type));
            ColumnsSchema[0].ExtendedProperties.Add(UniqueWrappedColumnName, indexesWrappedColumn);
            
            // add all other columns
            foreach (AbacusModel.Column column in AbacusTable.Columns)
            {
                var tempWrappedColumn = WrappedColumns.AddColumn(column.Name, new WrappedColumn(column));
                ColumnsSchema.Add(new DataColumn(tempWrappedColumn.Name, tempWrappedColumn.Type));
                ColumnsSchema[ColumnsSchema.Count - 1].ExtendedProperties.Add(UniqueWrappedColumnName, tempWrappedColumn);
            }
        }

        /// <summary>
        /// Unlike the model path, the caller's own DataColumn objects go into ColumnsSchema and
        /// receive the wrapper property, so the source DataTable's columns are changed as well.
        /// </summary>
        private void GenerateColumnsFromDataTable(DataTable dataTable)
        {
            ColumnsSchema = new List<DataColumn>();
            WrappedColumns = new WrappedColumns();
            var indexesWrappedColumn = WrappedColumns.AddColumn(IndexesColumn.Name, new WrappedColumn(IndexesColumn));

            // add catalog indexes column
            ColumnsSchema.Add(new DataColumn(UniqueIndexesColumnAlias, indexesWrappedColumn.Type));
            ColumnsSchema[0].ExtendedProperties.Add(UniqueWrappedColumnName, indexesWrappedColumn);

            // add all other columns
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                var tempWrappedColumn = WrappedColumns.AddColumn(dataColumn.ColumnName, new WrappedColumn(dataColumn));
                ColumnsSchema.Add(dataColumn);
                ColumnsSchema[ColumnsSchema.Count - 1].ExtendedProperties.Add(UniqueWrappedColumnName, tempWrappedColumn);
            }
        }

        private bool IsNeeded(CommitActionType toDo, CommitActionType toCheck)
        {
            return (toDo & toCheck) != 0;
        }

        //
        // This is a callback method PagedTable.UpdateCell__Delegate
        //
        private void UpdateCell(int rowIndex, WrappedColumn wrappedColumn, object value)
        {
            // The store is created on the first edit a page reports and kept afterwards; a commit
            // clears its contents but keeps the instance.
            if (_dirtyCells == null)
            {
                _dirtyCells = new DirtyCells();
            }

            _dirtyCells.Update(rowIndex, wrappedColumn, value);
        }

        public void CommitRowDeletion(string idColumnValue)
        {
        }

        /// <summary>
        /// Each pass takes the first pending row and maps a physical column description to the
        /// cell's text for every column except the indexes column. A DBNull cell becomes an empty
        /// string. The row is then removed, so the loop ends once the addition table is empty.
        /// </summary>
        private int CommitRowAddition()
        {
            int result = 0;
            while (AddRowsTable.CountRows - result > 0)
            {
                var retry = false;
                DataRow newRow = AddRowsTable.Table.Rows[0];
                
                // named values
                Dictionary<TableColumn, string> namedValues = new Dictionary<TableColumn, string>();
                foreach (WrappedColumn column in WrappedColumns.Values)
                {
                    if (column.IsIndexesColumnWrapper) continue;
                    TableColumn tableColumn = new TableColumn();
                    tableColumn.Name = column.PhysicalName;
                    tableColumn.DataType = column.PhysicalDataType;
                    var strValue = newRow[column.Name].ToString();
                    namedValues.Add(tableColumn, strValue);
                }

                if (!retry)
                {
                    AddRowsTable.Table.Rows.Remove(newRow);
                }
            }

            return result;
        }

        //
        // UPDATEs
        //
        private void CommitCellEdition()
        {
            // Nothing to do when no edit was ever reported.
            if (_dirtyCells == null)
            {
                return;
            }

            try
            {
                IsInCommit = true;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The dirty store is emptied and IsInCommit lowered even when the commit throws.
                _dirtyCells.Clear();
                IsInCommit = false;
            }
        }

        /// <summary>
        /// Edited cells are handled before new rows. All (8) is its own bit rather than a union of
        /// the others, so it is tested separately. When new rows are included the result of
        /// CommitRowAddition is returned; otherwise 0.
        /// </summary>
        public int Commit(CommitActionType actions)
        {
            if (actions == CommitActionType.All || IsNeeded(actions, CommitActionType.EditedCells))
            {
                CommitCellEdition();
            }

            if (actions == CommitActionType.All || IsNeeded(actions, CommitActionType.NewRows))
            {
                return CommitRowAddition();
            }

            return 0;
        }
        #region BUGFIXING

        /// <summary>
        /// Creates the page on demand when the selected number has no entry, then loads it; called
        /// from the SelectedTableIndex setter.
        /// </summary>
        private void ReadData(int tableIndex)
        {
            if (!this.ContainsKey(tableIndex))
            {
                Add(tableIndex, new PagedTable(this, tableIndex));
                this[tableIndex].UpdateCellCallback = UpdateCell;
                this[tableIndex].MaxRows = RowsPerPage;
            }

            this[tableIndex].ReadTable();
        }

        #endregion

        /// <summary>
        /// Disposes the previous SQL page before replacing it, so only one slice is held at a time;
        /// the offsets go straight to the new page.
        /// </summary>
        private void ReadDisplayData(string sql, int startOffset, int endOffset)
        {
            if (_sqlTable != null) _sqlTable.Dispose();

            _sqlTable = new PagedTable(this, UniqueSqlTableName, WrappedColumns);
            _sqlTable.ReadDisplayTable(sql, startOffset, endOffset);
        }

        public void GenerateSqlTable(string sql, int startOffset, int endOffset)
        {
            ReadDisplayData(sql, startOffset, endOffset);
        }

        /// <summary>
        /// Disposes and removes every numbered page, then empties ColumnsSchema, which must
        /// therefore have been built.
        /// </summary>
        public void Dispose()
        {
            foreach (var table in Values)
            {
                table.Dispose();
            }
            Clear();
            ColumnsSchema.Clear();
        }

        /// <summary>
        /// Values are powers of two so actions can be combined with |; IsNeeded tests them.
        /// </summary>
        public enum CommitActionType : int
        { 
            None = 0, // just a palceholder
            NewRows = 1,
            DeletedRows = 2,
            EditedCells = 4,
            All = 8
        }
    }
}
