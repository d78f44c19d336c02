/*
 * Splits the result of an SQL query into fixed-size pages and loads one page at a time.
 * UpdateCommand takes the query, schema and cloud ID, and asks the parent view model's cloud for
 * the row count. It then creates one empty slot per page and selects page 0. Setting SelectedIndex
 * builds a page view model for that slot: editable when this is a vmPagedTablesEditable, a display
 * page otherwise. It gives that page the schema and starts an asynchronous fetch, whose errors go
 * to the parent view model. ClearCommand deselects the page and drops every slot. Update or
 * UpdatePageSettings must create _tables before SelectedIndex is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Abacus;
using LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Serialization;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel
{
    public abstract class vmPagedTablesBase<vmPagedTableType> : BindableObject where vmPagedTableType : vmPagedTableBase
    {                
        #region Types        

        /// <summary>
        /// Bundles the query, schema and cloud ID for UpdateCommand. PagedTableView reads
        /// TableSchema from it before Update reads all three.
        /// </summary>
        internal class UpdateCommandArgs
        {
            #region Instance Construction

            #region Construction

            internal UpdateCommandArgs(string sql,
                                       DataTable tableSchema,
                                       string cloudID)
            {
                Sql          = sql;
                TableSchema  = tableSchema;
                CloudID      = cloudID;
            }

            #endregion

            #endregion

            #region Instance Members

            #region Properties

            internal string Sql
            {
                get;
                set;
            }

            internal DataTable TableSchema
            {
                get;
                set;
            }

            internal string CloudID
            {
                get;
                set;
            }

            #endregion

            #endregion
        }

        #endregion

        #region Fields

        /// <summary>
        /// The -1 constants are sentinels for "no table", "no page size" and "row count unknown".
        /// </summary>
        public const int Const_InvalidTableIndex = -1;
        public const int Const_InvalidPageSize    = -1;
        public const int Const_InvalidRowCount    = -1;
        /// <summary>
        /// Initial page size, used until UpdatePageSettings replaces it.
        /// </summary>
        public const int Const_DefaultPageSize    = 100;

        private vmTableEditorBase                                    _parentVM;
        private AbacusEnvironment                                    _abacusEnvironment;
        private AvailableCloud                                     _availableCloud;
	    private global::Abacus.CloudManager                          _cloudManager;
        private string                                               _sql;
        protected List<vmPagedTableType>                             _tables;                               
        private vmPagedTableType                                     _selectedTable;                        
        private DataTable                                            _tableSchema;
        private string                                               _cloudID;
        private int                                                  _pageSize                             = Const_DefaultPageSize;
        private long                                                 _rowCount                             = Const_InvalidRowCount;        
        private GenericCommand                                       _updateCommand;        
        private GenericCommand                                       _clearCommand;                                                               

        #endregion

        #region Construction

        #region High Level

        /// <summary>
        /// Shared by both internal constructors; each of those then sets either _availableCloud or
        /// _cloudManager.
        /// </summary>
        private vmPagedTablesBase(AbacusEnvironment abacusEnvironment,
                                  vmTableEditorBase parentVM) : base(abacusEnvironment)
        {
            _abacusEnvironment = abacusEnvironment;
            _parentVM          = parentVM;
        }

        internal vmPagedTablesBase(AbacusEnvironment abacusEnvironment,
                                   AvailableCloud availableCloud,                                   
                                   vmTableEditorBase parentVM) : this(abacusEnvironment, parentVM)
        {
            _availableCloud            = availableCloud;            
        }

        internal vmPagedTablesBase(AbacusEnvironment     abacusEnvironment,
                                    global::Abacus.CloudManager  cloudManager,
                                    vmTableEditorBase    parentVM) : this(abacusEnvironment, parentVM)
        {
            _cloudManager              = cloudManager;
        }

        #endregion        

        #endregion
        
        #region Properties

        protected global::Abacus.CloudManager CloudManager
        {
		    get
		    {
                // Prefers a manager passed in directly; otherwise it takes the one owned by the
                // available cloud's parent view model.
                return _cloudManager ?? _availableCloud.ParentViewModel.Manager;
		    }
        }

        protected string CloudID
        {
            get
            {
                return _cloudID;
            }
        }

        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            protected set
            {
                // Notifies only on a real change; equal values are ignored.
                if (_pageSize == value)
                {
                    return;
                }

                _pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }

        public long RowCount
        {
            get
            {
                return _rowCount;
            }
            set
            {
                if (_rowCount == value)
                {
                    return;
                }

                _rowCount = value;
                RaisePropertyChanged("RowCount");
            }
        }       

        /// <summary>
        /// The getter reads the index from the selected page itself; it returns -1 when nothing is
        /// selected.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedTable == null ? Const_InvalidTableIndex : _selectedTable.Index;
            }
            set
            {
                // Ignored when nothing is selected and the index is out of range, or when the
                // index equals the selected page's index.
                if (_selectedTable == null && (value <= Const_InvalidTableIndex || value >= _tables.Count) ||
                    _selectedTable != null && value == _selectedTable.Index)
                {
                    return;
                }

                // An out-of-range index, such as -1, works as a deselect: the current page's data
                // is cleared first, and then the selection becomes null.
                if (value <= Const_InvalidTableIndex || value >= _tables.Count)
                {
                    if (_selectedTable != null)
                    {
                        _selectedTable.ClearDataTableData();
                    }
                    _selectedTable = default(vmPagedTableType);

                    RaisePropertyChangedSafe("SelectedIndex");
                    RaisePropertyChangedSafe("SelectedTable");

                    return;
                }

                // Slots are null after InitiateTables. A null slot, or a page whose Size differs
                // from _pageSize, gets a new page for that index.
                _selectedTable = _tables[value];
                                
                if (_selectedTable == null || _selectedTable.Size != _pageSize)
                {
                    int nSelectedIndex = value;
                    // The editable page list gets editable pages; any other gets a display page.
                    if (this is vmPagedTablesEditable)
                    {
                        // A page's first row is index times page size. For example, with page size
                        // 100, index 3 starts at row 300 and holds up to 100 rows.
                        _selectedTable = new vmPagedTableEditable(nSelectedIndex,                                                                        
                                                                  nSelectedIndex * _pageSize,
                                                                  _pageSize,
                                                                  _abacusEnvironment) as vmPagedTableType;
                    }
                    else
                    {
                        _selectedTable = new vmPagedTableDisplay(nSelectedIndex,                                                                 
                                                                 nSelectedIndex * _pageSize,
                                                                 _pageSize,
                                                                 _abacusEnvironment) as vmPagedTableType;
                    }
                }

                // The schema is applied before the fetch starts, so the page has its columns when
                // the rows arrive.
                _selectedTable.DefineSchemaCommand.Execute(new vmPagedTableBase.DefineSchemaCommandArgs(_tableSchema));
                // The fetch runs asynchronously, and the setter raises its change notifications
                // without waiting for the result.
                SelectedTable.FetchCommand.ExecuteAsync(new vmPagedTableBase.FetchCommandArgs(Sql, _availableCloud, CloudManager, _cloudID),
                    delegate(GenericCommand command, GenericCommandExecutedArgs result)
                    {
                        // Only failed fetches are reported; the callback ignores successful
                        // results.
                        if (result.IsExceptionResult)
                        {
                            _parentVM.HandleExceptionAndClearPreviousExceptions(result.CommandException);
                        }
                    });

                RaisePropertyChangedSafe("SelectedIndex");
                RaisePropertyChangedSafe("SelectedTable");  
            }
        }

        public string Sql
        {
            get
            {
                return _sql;
            }
        }

        public vmPagedTableType SelectedTable
        {
            get
            {
                return _selectedTable;
            }
            protected set
            {
                if (_selectedTable == value)
                {
                    return;
                }

                _selectedTable = value;
                RaisePropertyChanged("SelectedTable");
            }
        }

        public vmTableEditorBase ParentVM
        {
            get
            {
                return _parentVM;
            }
            set
            {
                _parentVM = value;
            }
        }

        public int NumberOfPagedTables
        {
            get
            {
                // Returns -1, not 0, when there are no pages.
                return _tables == null || _tables.Count == 0 ? Const_InvalidTableIndex : _tables.Count;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets the fields directly, without change notifications, and empties the existing list.
        /// </summary>
        private void ResetPageSettings()
        {
            _selectedTable              = default(vmPagedTableType);
            _rowCount                   = Const_InvalidRowCount;
            // UpdatePageSettings overwrites this sentinel right away.
            _pageSize                   = Const_InvalidPageSize;

            _tables.Clear();
        }

        /// <summary>
        /// Creates one null slot per page from _rowCount and _pageSize; an unknown row count (-1)
        /// gives zero slots.
        /// </summary>
        private void InitiateTables()
        {
            int nNumberOfPages = GetNumberOfPages(_rowCount, _pageSize);
            _tables = new List<vmPagedTableType>(nNumberOfPages);

            for (int nPage = 0; nPage < nNumberOfPages; ++nPage)
            {
                _tables.Add(default(vmPagedTableType));
            }

            // Dropping the selection here lets a following SelectedIndex = 0 count as a change,
            // even when page 0 was selected before.
            _selectedTable = default(vmPagedTableType);
        }

        #region Protected

        /// <summary>
        /// Replaces page size and row count together, then rebuilds the empty slot list.
        /// </summary>
        protected void UpdatePageSettings(int pageSize,
                                          int rowCount)
        {
            ResetPageSettings();

            _pageSize  = pageSize;
            _rowCount  = rowCount;

            InitiateTables();
        }

        #endregion

        #region Private

        /// <summary>
        /// Order matters: _sql must be set before the row count is queried, and RowCount before
        /// InitiateTables, which derives the page count from it.
        /// </summary>
        private object Update(UpdateCommandArgs args)
        {
            _sql          = args.Sql;
            _tableSchema  = args.TableSchema;
            _cloudID      = args.CloudID;
            // The row count comes from the parent view model's available cloud, not from the cloud
            // ID in the arguments.
            RowCount      = GetNumberOfRows(Sql);
           
            InitiateTables();
            RaisePropertyChanged("NumberOfPagedTables");

            // Selecting page 0 creates and fetches the first page. With zero rows there are no
            // slots, so the selection stays null and Update returns null.
            SelectedIndex = 0;
            return SelectedTable;
        }

        /// <summary>
        /// Does nothing when there are no pages. Otherwise it deselects first, which clears the
        /// current page's data, and then drops the slots and resets the row count.
        /// </summary>
        private void Clear()
        {
            if (_tables == null || _tables.Count == 0)
            {
                return;
            }

            SelectedIndex = Const_InvalidTableIndex;
            _tables.Clear();
            RowCount = Const_InvalidRowCount;
            RaisePropertyChanged("NumberOfPagedTables");
        }

        /// <summary>
        /// Ceiling division: 250 rows at 100 per page gives 2 full pages plus 1 partial, so 3; 200
        /// rows gives exactly 2. A negative argument gives 0.
        /// </summary>
        private int GetNumberOfPages(long rows,
                                     long rowsPerPage)
        {
            if (rows < 0 || rowsPerPage < 0)
            {
                return 0;
            }
            
            int partialPage = 0;
            if (rows % rowsPerPage > 0)
            {
                partialPage++;
            }
            return (int)(rows / rowsPerPage + partialPage);
        }

        #endregion

        #region Public

        /// <summary>
        /// Runs the row-count query synchronously on the caller's thread.
        /// </summary>
        public long GetNumberOfRows(string sql)
        {
            long nRowCount = ParentVM.AvailableCloud.ParentViewModel.Manager.GetQueryNumberOfRows(ParentVM.AvailableCloud.CloudID,
                                                                                                      ParentVM.AvailableCloud.CloudID,
                                                                                                      sql);


            return nRowCount;
        }

        #endregion
        #endregion

        #region Commands

        #region Properties

        /// <summary>
        /// Created on first access and then reused, so handlers hooked on its BeforeExecution (as
        /// PagedTableView does) stay attached.
        /// </summary>
        public GenericCommand UpdateCommand
        {
            get
            {
                if (_updateCommand == null)
                {
                    _updateCommand = new GenericCommand(UpdateCommand_Execute);
                }
                return _updateCommand;
            }
        }

        private object UpdateCommand_Execute(object parameter)
        {
            // A stacked waiting indicator covers the whole update. The finally block releases it
            // even when the cast or Update throws.
            _abacusEnvironment.WaitingHandler.SetWaitingStacked();
            try
            {
                return Update((UpdateCommandArgs)parameter);
            }
            finally
            {
                _abacusEnvironment.WaitingHandler.ReleaseWaitingStacked();
            }
        }

        /// <summary>
        /// Lazily created and reused, like UpdateCommand; the command always returns null.
        /// </summary>
        public GenericCommand ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                {
                    _clearCommand = new GenericCommand(ClearCommand_Execute);
                }
                return _clearCommand;
            }
        }

        private object ClearCommand_Execute(object parameter)
        {
            Clear();
            return null;
        }

        #endregion

        #endregion
    }
}
