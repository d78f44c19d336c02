/*
 * Holds one page of a table's rows in a DataTable whose TableName holds either the page number or
 * a custom name. Each column carries its WrappedColumn under the extended property "Wrapped
 * Column", and column 0 holds the row index from the parent's index column. ReadTable fetches a
 * page of MaxRows rows from the server's table preview, replacing the current rows.
 * ReadDisplayTable instead runs given SQL and appends its rows. Cell edits raise ColumnChanged,
 * which passes the row index, the wrapped column and the new value to UpdateCellCallback. Row
 * deletions are committed through the parent collection unless the page only holds added rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Media;
using System.Windows;
using System.Data;

using Abacus;
using RenneTia.Shared;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;









using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Abacus.Model;
using AbacusADO;
using LanveRel.InformationSourceManager.Abacus;
namespace LanveRel.Abacus.UI.TableEditor.PagedTables.Model
{
    public class PagedTable : BindableObject
    {
        /// <summary>
        /// Every constructor passes through here, so each page starts with an empty table, a
        /// MaxRows of 10 and its events attached. The events stay on this DataTable, so assigning
        /// Table later does not move them.
        /// </summary>
        public PagedTable(PagedTables parentPagedTables) : base(ThreadContextType.Current) { 
            Table = new DataTable();
            ParentTables = parentPagedTables;
            MaxRows = MaxRowsDefaultValue;
            RegisterEvents();
        }
        /// <summary>
        /// The index is stored as the TableName text. Setting a custom name afterwards replaces it,
        /// and the other way round.
        /// </summary>
        public PagedTable(PagedTables parentPagedTables, int tableIndex)
            : this(parentPagedTables)
        {
            TableIndex = tableIndex;
        }
        public PagedTable(PagedTables parentPagedTables, string tableCustomName)
            : this(parentPagedTables)
        {
            TableCustomName = tableCustomName;
        }
        public PagedTable(PagedTables parentPagedTables, WrappedColumns wrappedColumns)
            : this(parentPagedTables)
        {
            DefineColumns(wrappedColumns);
        }
        public PagedTable(PagedTables parentPagedTables, int tableIndex, WrappedColumns wrappedColumns)
            : this(parentPagedTables, tableIndex)
        {
            DefineColumns(wrappedColumns);
        }
        public PagedTable(PagedTables parentPagedTables, string tableCustomName, WrappedColumns wrappedColumns)
            : this(parentPagedTables, tableCustomName)
        {
            DefineColumns(wrappedColumns);
        }
        public CloudManager Manager
        {
            get {
                if (ParentTables == null) { return null; }
                return ParentTables.Manager;
            }
        }
        public DataTable Table { get; set; }
        /// <summary>
        /// Reads the number back from TableName. A name such as "3" gives 3, while a non-numeric
        /// custom name makes TryParse fail and gives 0, not -1.
        /// </summary>
        public int TableIndex { get {
                int i = -1;
                int.TryParse(Table.TableName, out i);
                return i;
            } set { Table.TableName = value.ToString(); } }
        public String TableCustomName { get { return Table.TableName; } set { Table.TableName = value; } }
        public DataColumnCollection Columns { get { return Table.Columns; } }
        public int CountRows {
            get {
                if (Table == null) { return 0; }
                return ( Table.Rows.Count);
            }
        }
        public int CountColumns
        {
            get
            {
                if (Table == null) { return 0; }
                return ( Table.Columns.Count);
            }
        }
        public int MaxRows { get; set; }
        public Boolean IsRowAdditionTable { get; set; }
        /// <summary>
        /// With the default MaxRows of 10, a page holding 10 rows counts as full.
        /// </summary>
        public Boolean IsFullyPopulated { get {
            return this.CountRows >= MaxRows;
        }}
        public PagedTables ParentTables { get; set; }
        public const int MaxRowsDefaultValue = 10;
        public delegate void UpdateCell(int rowIndex, WrappedColumn wrappedColumn, object value);
        public UpdateCell UpdateCellCallback { get; set; }
        /// <summary>
        /// Pages are numbered from 1. Page 3 with MaxRows 10 covers positions 20 up to 30, and page
        /// 1 starts at 0.
        /// </summary>
        public int StartingIndexToFetch { get {
            return (TableIndex - 1) * MaxRows;
        } }
        public int EndingIndexToFetch { get {
            return TableIndex * MaxRows;
        } }
        public Table AbacusTable {
            get {
                if (ParentTables == null) { return null; }
                return ParentTables.AbacusTable;
            }
        }
        public String CloudID
        {
            get
            {
                if (AbacusTable == null) { return string.Empty; }
                return AbacusTable.Cloud.ID;
            }
        }
        public String ServerLocation
        {
            get
            {
                if (AbacusTable == null) { return string.Empty; }
                return AbacusTable.Cloud.ConnectivityProperties.Server;
            }
        }
        public String TableName
        {
            get
            {
                if (AbacusTable == null) { return string.Empty; }
                return AbacusTable.Name;
            }
        }
        public String IndexesColumnName {
            get { return IndexesColumn.Name; }
        }
        /// <summary>
        /// Reads from ParentTables without a null check, so the parent must be set before rows are
        /// read.
        /// </summary>
        public TableColumn IndexesColumn { get { return ParentTables.IndexesColumn; } }
        /// <summary>
        /// Position 0 always gets the server column named after the index column. Each later column
        /// is filled by the physical name of its WrappedColumn, matched against the lowercased
        /// server names, and is left null when the server did not return it. Every column after 0
        /// therefore needs a WrappedColumn in its extended properties.
        /// </summary>
        private void ReadRow(AbacusDataReader reader, List<string> columnNamesFromServer)
        {
            
            object[] values = new object[this.Columns.Count];
            object[] valuesToInsert = new object[this.Columns.Count];
            reader.GetValues(values);

            int indexesPos = reader.GetOrdinal(this.IndexesColumnName);
            valuesToInsert[0] = reader.GetValue(indexesPos);

            for (int i = 1; i < this.Table.Columns.Count; i++)
            {
                WrappedColumn wrap = this.Columns[i].ExtendedProperties["Wrapped Column"] as WrappedColumn;
                object value = null;
                if (columnNamesFromServer.Contains(wrap.PhysicalName.ToLower()))
                {
                    value = reader.GetValue(reader.GetOrdinal(wrap.PhysicalName));
                }
                valuesToInsert[i] = value;
            }
            this.Table.Rows.Add(valuesToInsert);
        }
        /// <summary>
        /// Connects with the parent cloud's server, user, password and database, and requests the
        /// preview of this table's physical name from StartingIndexToFetch for MaxRows rows. The
        /// server column names are collected once per read so that each row can look up its
        /// columns. The connection and then the reader are disposed whether or not the read
        /// succeeds.
        /// </summary>
        public void ReadTable()
        {
            AbacusConnection connection = null;
            AbacusDataReader reader = null;
            try
            {
                connection = Service.CreateAbacusConnection(this.ParentTables.Cloud.ConnectivityProperties.Server, this.ParentTables.Cloud.ConnectivityProperties.UserName, this.ParentTables.Cloud.ConnectivityProperties.Password, this.ParentTables.Cloud.ConnectivityProperties.Database);

                StreamReader streamReader = new StreamReader(((IQueryService)connection.abacusClient).GetTablePreview(this.CloudID, this.AbacusTable.PhysicalName, StartingIndexToFetch, MaxRows));
                reader = new AbacusDataReader(streamReader);

                // Clearing happens only after the preview request returned, so if connecting or
                // requesting throws, the old rows stay in place.
                this.Table.Rows.Clear();

                List<string> columnNamesFromServer = new List<string>();

                for (int i = 0; i < reader.FieldCount; i++)
                {
                    columnNamesFromServer.Add(reader.GetName(i).ToLower());
                }

                while (reader.Read())
                {
                    this.ReadRow(reader, columnNamesFromServer);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Dispose();
                }
                if (reader != null)
                {
                    reader.Dispose();
                }
            }            
        }

        /// <summary>
        /// Only the width of the window is used: offsets 40 and 60 set MaxRows to 20, which also
        /// shifts StartingIndexToFetch and EndingIndexToFetch. The SQL runs as given, and rows are
        /// appended without clearing the table first.
        /// </summary>
        public void ReadDisplayTable(String sql, int startOffset, int endoffset)
        {
            MaxRows = endoffset - startOffset;

            using (AbacusConnection connection = new AbacusConnection(BindingType.HTTP, this.ServerLocation, -1, new ECube(this.CloudID)))
            {
                connection.Open();
                AbacusCommand command = (AbacusCommand)connection.CreateCommand(sql);
                using (AbacusDataReader reader = (AbacusDataReader)command.ExecuteReader())
                {
                    List<string> columnNamesFromServer = new List<string>();

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        columnNamesFromServer.Add(reader.GetName(i).ToLower());
                    }

                    while (reader.Read())
                    {
                        this.ReadRow(reader, columnNamesFromServer);
                    }
                }
            }
        }
        /// <summary>
        /// Values are taken in column order, so the first value is the row index.
        /// </summary>
        public DataRow AddRow(params object[] values)
        {
            return Table.Rows.Add(values);
        }
        /// <summary>
        /// For pages holding existing rows, the deletion is first committed to the parent using the
        /// text of column 0. If that commit throws, the row stays in the local table.
        /// </summary>
        public void DeleteRow(DataRow dataRow) {
            if (!IsRowAdditionTable)
            {
                this.ParentTables.CommitRowDeletion(dataRow[0].ToString());
            }
            Table.Rows.Remove(dataRow);
        }
        /// <summary>
        /// A failure on one row does not stop the others. The returned list holds exactly the rows
        /// that could not be deleted.
        /// </summary>
        public List<DataRow> DeleteRows(List<DataRow> dataRows) {
            List<DataRow> rowsNotDeleted = new List<DataRow>();
            foreach (DataRow row in dataRows) {
                try
                {
                    DeleteRow(row);
                }
                catch {
                    rowsNotDeleted.Add(row);
                }
            }
            return rowsNotDeleted;
        }
        /// <summary>
        /// Clears any existing columns and adds one per wrapped column in the collection's
        /// enumeration order. ReadRow and Table_ColumnChanged both treat position 0 as the row
        /// index, so the first wrapped column is expected to be the index column.
        /// </summary>
        private void DefineColumns(WrappedColumns wrappedColumns)
        {
            this.Columns.Clear();
            DataColumn dataColumn;
            foreach (WrappedColumn wrapped in wrappedColumns.Values)
            {
                dataColumn = this.Columns.Add(wrapped.Name, wrapped.Type);
                dataColumn.ExtendedProperties.Add("Wrapped Column", wrapped);
            }
        }
        /// <summary>
        /// Column 0 must hold a boxed int, because the cast throws for any other type. The value
        /// passed on is the proposed one, so the callback receives the new cell content.
        /// </summary>
        void Table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (UpdateCellCallback != null)
            {
                UpdateCellCallback((int)e.Row[0], e.Column.ExtendedProperties["Wrapped Column"] as WrappedColumn, e.ProposedValue);
            }
        }
        void Table_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            
        }

        void Table_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            
        }
        /// <summary>
        /// Returns null when this page already has the highest key among its siblings. Otherwise it
        /// assumes that the next index exists in the parent.
        /// </summary>
        private PagedTable GetSiblingNext()
        {
            if (this.ParentTables.Keys.Max() == this.TableIndex) { return null; }
            return this.ParentTables[this.TableIndex + 1];
        }
        /// <summary>
        /// Page 1 is treated as the first page, so it has no previous sibling.
        /// </summary>
        private PagedTable GetSiblingPrev()
        {
            if (TableIndex == 1) { return null; }
            return this.ParentTables[this.TableIndex - 1];
        }
        private void RegisterEvents()
        {
            this.Table.ColumnChanged += new DataColumnChangeEventHandler(Table_ColumnChanged);
            this.Table.RowDeleting += new DataRowChangeEventHandler(Table_RowDeleting);
            this.Table.RowDeleted += new DataRowChangeEventHandler(Table_RowDeleted);
        }
        /// <summary>
        /// Removal works with new delegate instances because delegates with the same target and
        /// method compare equal, so the handlers attached in RegisterEvents are removed.
        /// </summary>
        private void UnregisterEvents()
        {
            this.Table.ColumnChanged -= new DataColumnChangeEventHandler(Table_ColumnChanged);
            this.Table.RowDeleting -= new DataRowChangeEventHandler(Table_RowDeleting);
            this.Table.RowDeleted -= new DataRowChangeEventHandler(Table_RowDeleted);
        }

        /// <summary>
        /// Disposes the table before detaching the handlers, and the detaching still uses the same
        /// Table reference.
        /// </summary>
        public void Dispose()
        {
            if (this.Table != null)
            {
                this.Table.Dispose();
            }
            this.UnregisterEvents();
        }
    }
}
