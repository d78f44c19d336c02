/*
 * Shows a preview of rows from an IDbReader in a read-only DataGridViewX, with owner-drawn column
 * headers that carry a type icon and hover or pressed shading. Construction or Update calls
 * PopulateGrid, which creates one column per reader field and reads up to ten rows, turning each
 * value into a string with tabs widened to spaces. NumberOfRowsToShow later hides, re-shows or
 * reads more rows. The counters colNum, rowNum and rowsFetched and the visibleCols array are
 * shared by every accessor and must change together with the grid's own rows and columns. For CSV
 * sources, or after InitDataTypesChange, right-clicking a header opens a menu whose choice goes
 * back through a change-type delegate together with the clicked column.
 */
using System;
using System.Data;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Runtime.Common.Resources;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Rendering;
using Prism.Runtime.Common.Controls.Forms;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSourceManager.Controls.Wizard.DataGrid
{
    public partial class GridReader : UserControl,IDataGrid
    {
        /// <summary>
        /// Used as the control's Name and as the source tag when AddRow reports an exception.
        /// </summary>
        public const string ObjectID = "GridReader";

        /// <summary>
        /// Four spaces that replace tab characters in cell values and schema aliases, and that pad
        /// the end of header texts written by FirstColumnHeaderText and SetColNamesFromFieldList.
        /// </summary>
        private string TAB = "    ";
        /// <summary>
        /// Header mouse states recorded per cell in oCurrentCellLocation and read back by
        /// Paint_CellPainting.
        /// </summary>
        private enum CellState { normal, hover, selected, pressed }
        /// <summary>
        /// Upper bound on the rows PopulateGrid reads; later growth goes through ChangeRowNum.
        /// </summary>
        private int defaultRows = 10;

        /// <summary>
        /// DataGridView rejects columns whose FillWeight values sum past 65535; at the default
        /// weight of 100 that allows 655 columns (65500), so above this count
        /// MatchColsToNewRowFields gives each column a weight of 1.
        /// </summary>
        public const int TOO_MANY_FIELDS_NUMBER = 655;

        public enum FIELD_TYPES { TEXT, NUMERIC, DATE_TIME };

        private const string TEXT_FIELD = "Text Field";
        private const string NUMERIC_FIELD = "Numeric Field";
        private const string DATE_TIME_FIELD = "Date Time Field";
        private const string UNRECOGNIZED_FIELD = "Unrecognized Field";
        
        /// <summary>
        /// Set by the constructor when the reader's provider name matches CSV, ignoring case.
        /// </summary>
        private bool _isCSV;
        /// <summary>
        /// Number of grid rows created, shown or hidden; rowNum is smaller when ChangeRowNum has
        /// hidden rows at the bottom.
        /// </summary>
        private int _rowsFetched;
        private bool _isPopulated;

        /// <summary>
        /// When false, row 0 is hidden and GetCol and GetVisualField start from data row 1.
        /// </summary>
        private bool _firstRowShow = true;
        
        /// <summary>
        /// Count of rows currently shown; also the bound GetField and SetField accept.
        /// </summary>
        private int _rowNum;
        /// <summary>
        /// Count of grid columns created so far; while MatchColsToNewRowFields runs it is also the
        /// index of the column being built.
        /// </summary>
        private int _colNum;
        /// <summary>
        /// Per-column visibility kept alongside each column's Visible flag; null before the first
        /// PopulateGrid and after DeleteGrid.
        /// </summary>
        private bool[] _visibleCols;
        /// <summary>
        /// Last value given to FirstColumnHeaderText with the padding appended;
        /// CSV_ColumnHeaderMouseClick compares header 0 against it.
        /// </summary>
        private string _fileName=string.Empty;


        private IDbReader _reader;
        private List<IDataGridField> _fields;

        /// <summary>
        /// Added to each row's ordinal in SetRowNames, so an offset of 2 labels the first row 3.
        /// </summary>
        private int _headerOffset;

        /// <summary>
        /// Last mouse state per (column, row) cell, written by the Paint_CellMouse handlers;
        /// entries are replaced but never removed, so it grows by one for each cell the mouse has
        /// touched.
        /// </summary>
        private Dictionary<Point, CellState> oCurrentCellLocation;
        /// <summary>
        /// Type icons loaded on first use by GetImageByColumnType and reused afterwards.
        /// </summary>
        private Image _imageNumeric;
        private Image _imageText;
        private Image _imageDateTime;
        /// <summary>
        /// Header tooltips built by InitToolTips and attached to header cells by SetToolTips
        /// according to field type.
        /// </summary>
        private TooltipData _toolTipTextField;
        private TooltipData _toolTipNumericField;
        private TooltipData _toolTipDateTimeField;
        private TooltipData _unavaialbleTip;

        private Prism.Runtime.AES.Host.Environment _env;
        private PrismMenu _menu;
        /// <summary>
        /// Column index of the last right-clicked header; the menu callbacks index dg.Columns with
        /// it, so it stays -1 until a header has been right-clicked.
        /// </summary>
        private int _menuColumn = -1;
        /// <summary>
        /// Delegates supplied by InitDataTypesChange; the menu callbacks invoke the CSV one if it
        /// is set, otherwise the SQL one.
        /// </summary>
        private ChangeCsvColumnType _changeCsvColumnType;
        private ChangeSqlColumnType _changeSqlColumnType;
        /// <summary>
        /// Checkable menu items created by CreateMenu; their checks are set from the clicked
        /// column's type just before the menu opens.
        /// </summary>
        private PrismContextMenuItem _menuItemText;
        private PrismContextMenuItem _menuItemNumeric;
        private PrismContextMenuItem _menuItemDateTime;

        /// <summary>
        /// Register must follow InitializeComponent because it subscribes to events of dg, which
        /// InitializeComponent creates.
        /// </summary>
        public GridReader()
        {
            InitializeComponent();

            oCurrentCellLocation = new Dictionary<Point, CellState>();
            Register();
        }

        /// <summary>
        /// Stores the environment and reader and, for a non-null reader, fills the grid at once;
        /// with a null reader the control stays empty and no tooltips are built.
        /// </summary>
        public GridReader(IDbReader dbr, Prism.Runtime.AES.Host.Environment env)
            : this()
        {
            _env = env;
            reader = dbr;

            if (reader == null)
                return;

            // Both sides are lowered, so any casing of CSV matches. The menu is created here, but
            // until InitDataTypesChange sets a delegate, choosing a type only clears the check
            // marks.
            if (reader.TableSchema.ProviderName.ToLower() == "CSV".ToLower())
            {
                _isCSV = true;
                CreateMenu();
                dg.ColumnHeaderMouseClick += CSV_ColumnHeaderMouseClick;
            }

            // Builds the plain tooltips without the right-click hint; this only creates the
            // TooltipData objects, and attaching them to headers is SetToolTips' job.
            InitToolTips(env, false);

            PopulateGrid();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Private Properties
        private int rowsFetched
        {
            get { return _rowsFetched; }
            set { _rowsFetched = value; }
        }

        private bool isPopulated
        {
            get { return _isPopulated; }
            set { _isPopulated = value; }
        }

        private int rowNum
        {
            get { return _rowNum; }
            set { _rowNum = value; }
        }

        private int colNum
        {
            get { return _colNum; }
            set { _colNum = value; }
        }

        private bool[] visibleCols
        {
            get { return _visibleCols; }
            set { _visibleCols = value; }
        }

        private bool firstRowShow
        {
            get { return _firstRowShow; }
            set { _firstRowShow = value; }
        }

        private IDbReader reader
        {
            get { return _reader; }
            set { _reader = value; }
        }

        private List<IDataGridField> fields
        {
            get { return _fields; }
            set { _fields = value; }
        }        

        #endregion //Private Properties


        #region External Properties

        public bool AllowUserToResizeColumns
        {
            get
            {
                return dg.AllowUserToResizeColumns;
            }
            set
            {
                dg.AllowUserToResizeColumns = value;
            }
        }

        /// <summary>
        /// Reads or writes the header text of column 0; with no columns the getter returns an empty
        /// string and the setter does nothing.
        /// </summary>
        public string FirstColumnHeaderText
        {
            get
            {
                if (dg.Columns.Count == 0)
                    return string.Empty;
                else
                    return dg.Columns[0].HeaderText;
            }
            set
            {
                if (dg.Columns.Count == 0)
                    return;

                // Only a lone column whose new text ends in csv or txt, in any case, gets the
                // table icon and the preview tooltip; the header text and _fileName are set
                // whenever a column exists.
                if (dg.Columns.Count == 1)
                {
                    if (value.ToLower().EndsWith("csv") || value.ToLower().EndsWith("txt"))
                    {
                        dg.Columns[0].Tag = ResourceExtractor.GetImage("DataWizard.Tree_Node_Table_16.png");
                        StringBuilder sb = new StringBuilder();
                        TooltipData.AppendHeaderText(sb, "Previewing File:");
                        TooltipData.AppendNewLine(sb);
                        TooltipData.AppendText(sb, value);
                        TooltipData.AppendNewLine(sb);
                        TooltipData.AppendNewLine(sb);
                        TooltipData.AppendText(sb, "First define fields delimiter...");
                        TooltipData ttData = new TooltipData(sb.ToString());
                        SetToolTipAppearance(ttData);
                        dg.Columns[0].HeaderCell.Tag = ttData;
                    }
                }

                // _fileName keeps the padded text so header right-clicks are ignored while column
                // 0 still shows this name.
                dg.Columns[0].HeaderText = _fileName = value + TAB;
            }
        }

        /// <summary>
        /// True above 655 fields; false when there is no reader.
        /// </summary>
        public bool IsTooManyFields
        {
            get
            {
                return reader != null && reader.FieldCount > TOO_MANY_FIELDS_NUMBER;
            }
        }
        #endregion //External Properties


        #region Private Methods


        /// <summary>
        /// Resets the counters, makes sure columns exist even if no row can be read, then reads up
        /// to defaultRows rows. Columns are matched again before each AddRow so a row with more
        /// fields than seen so far widens the grid first.
        /// </summary>
        private void PopulateGrid()
        //populates the grid with as many data rows as are accessible and which are equal to or fewer than 
        //defaultRows as defined above.
        {
            if (reader == null)
                return;
            // A grid that already holds columns or rows is cleared first; on the very first fill
            // both counters are 0, so DeleteGrid is skipped.
            if (colNum != 0 || rowNum != 0)
                DeleteGrid();

            colNum = rowNum = rowsFetched = 0;
            MatchColsToNewRowFields();
            int i;
            for (i = 0; i < defaultRows && reader.Read(); i++)
            {
                MatchColsToNewRowFields();
                AddRow();
            }
            SetRowNames();
            SetColNames();

            // Every column starts visible; visibleCols is sized to the final column count.
            InitVisibility();
            // An empty result stretches the bare columns across the control; otherwise columns
            // size to their content, unless auto sizing was already set to None.
            if (rowNum == 0)
                dg.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            else
            {
                if (dg.AutoSizeColumnsMode != DataGridViewAutoSizeColumnsMode.None)
                    dg.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            }

            isPopulated = true;
        }

        /// <summary>
        /// Allocates visibleCols with one true entry per column, so the grid and the array agree
        /// after a fill.
        /// </summary>
        private void InitVisibility()
        {
            visibleCols = new bool[colNum];
            for (int i = 0; i < visibleCols.Length; i++)
                visibleCols[i] = true;
        }

        /// <summary>
        /// Chooses the header icon from the schema type of the column at index colNum, so it gives
        /// the right icon only while MatchColsToNewRowFields is building that column. The numeric,
        /// date-time and text groups each load their image once and reuse it; any other type loads
        /// the default image on every call.
        /// </summary>
        private Image GetImageByColumnType()
        {
            switch (reader.TableSchema.DataColumns[colNum].DataType)
            {
                case SqlDbType.BigInt:
                case SqlDbType.Binary:
                case SqlDbType.Decimal:
                case SqlDbType.Float:
                case SqlDbType.Int:
                case SqlDbType.Money:
                case SqlDbType.Real:
                case SqlDbType.SmallInt:
                case SqlDbType.SmallMoney:
                case SqlDbType.TinyInt:
                {
                    if (_imageNumeric == null)
                    {
                        _imageNumeric = _imageNumeric = ResourceExtractor.GetImage("ISM.Metadata.dimension_numeric_small.png");
                    }
                    return _imageNumeric;
                }
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.Timestamp:
                {
                    if (_imageDateTime == null)
                    {
                        _imageDateTime = ResourceExtractor.GetImage("ISM.Metadata.dimension_time_small.png");
                    }
                    return _imageDateTime;
                }
                case SqlDbType.Bit:
                case SqlDbType.Char:
                case SqlDbType.Image:
                case SqlDbType.NChar:
                case SqlDbType.NText:
                case SqlDbType.NVarChar:
                case SqlDbType.UniqueIdentifier:
                case SqlDbType.Text:
                case SqlDbType.VarBinary:
                case SqlDbType.VarChar:
                case SqlDbType.Variant:
                case SqlDbType.Xml:
                case SqlDbType.Udt:
                {
                    if (_imageText == null)
                    {
                        _imageText = ResourceExtractor.GetImage("ISM.Metadata.dimension_default_small.png");
                    }
                    return _imageText;
                }
                default:
                    return ResourceExtractor.GetImage("ISM.Metadata.dimension_default_small.png");
            }
        }
        //adds void columns to match the number of fields in the current reader row
        private void MatchColsToNewRowFields()
        {
            // Adds one column per field beyond colNum; columns are never removed here, so a later
            // row with fewer fields leaves the extra columns in place.
            if (reader.FieldCount > colNum)
            {
                while (colNum < reader.FieldCount)
                {
                    // Above 655 fields each column gets FillWeight 1 so the total stays within the
                    // grid's 65535 limit, and only the columns with indexes 0 to 100 are made
                    // visible.
                    if (IsTooManyFields)
                    {
                        DataGridViewTextBoxColumn oColumn = new DataGridViewTextBoxColumn();
                        oColumn.FillWeight = 1;

                        oColumn.Tag = GetImageByColumnType();

                        oColumn.SortMode = DataGridViewColumnSortMode.NotSortable;

                        oColumn.Visible = colNum < 101;
                        dg.Columns.Add(oColumn);
                    }
                    else
                    {
                        // Otherwise an unnamed column with default settings is added, then given
                        // its icon and made unsortable, so a header click does not sort the
                        // preview rows.
                        dg.Columns.Add("", "");
                        dg.Columns[colNum].Tag = GetImageByColumnType();

                        dg.Columns[colNum].SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                    colNum++;
                }
            }
        }

        /// <summary>
        /// Writes only inside the shown rowNum by colNum area and silently ignores any other
        /// position; each tab in the value becomes four spaces.
        /// </summary>
        private void SetField(int col, int row, string value)
        {
            if (0 <= col && col < colNum && 0 <= row && row < rowNum)
                dg[col, row].Value = value.Replace("\t", TAB);
        }

        /// <summary>
        /// Turns a zero-based column index into letters by repeated division by 26, treating a
        /// final quotient of 1 as a leading A. Traced: 0 gives A, 3 gives D, 26 gives remainder 0
        /// and quotient 1 so AA, and 27 gives remainder 1 and quotient 1 so AB.
        /// </summary>
        private string GetExcelColByIndex(int index)
        {
            string colName = null;
            if (index == 0)
                return "A";
            while (index > 0)
            {
                int remainder = index % 26;
                index /= 26;
                colName = (char)(remainder + 'A') + colName;
                if (index == 1)
                    return 'A' + colName;
            }

            return colName;
        }

        /// <summary>
        /// Takes a one-based row number, so HideRow(rowNum) hides the last shown row.
        /// </summary>
        private void HideRow(int index)
        {
            dg.Rows[index - 1].Visible = false;
        }

        /// <summary>
        /// Shrinking hides rows from the bottom but keeps them, leaving rowsFetched unchanged.
        /// Growing first re-shows rows fetched earlier and reads new rows only once every fetched
        /// row is shown, which keeps rowNum equal to rowsFetched whenever AddRow appends at index
        /// rowNum.
        /// </summary>
        private void ChangeRowNum(int num)
        {
            if (num < rowNum)
            {
                // Going from rowNum 10 to 4, HideRow runs for 10 down to 5, hiding grid rows 9 to
                // 4; the early return skips SetRowNames because the remaining labels are still
                // right.
                for (; rowNum > num; rowNum--)
                    HideRow(rowNum);
                return;
            }
            else
            {
                // From rowNum 4 with rowsFetched 10 and num 12, rows 5 to 10 become visible and
                // the loop exits with rowNum at 11, so the decrement brings it back to 10.
                for (rowNum++; rowNum <= num && rowNum <= rowsFetched; rowNum++)
                    dg.Rows[rowNum - 1].Visible = true;
                rowNum--;

                // Reads until num rows are shown or the reader runs out; with the numbers above,
                // two more successful reads bring rowNum to 12.
                if (rowNum < num)
                    while (rowNum < num && reader.Read())
                        AddRow();

            }
            SetRowNames();
        }

        /// <summary>
        /// Labels only the shown rows with one-based numbers plus RowHeaderOffset; the row header
        /// column itself stays hidden until ShowRowsHeader.
        /// </summary>
        private void SetRowNames()
        {
            for (int i = 0; i < rowNum; i++)
                dg.Rows[i].HeaderCell.Value = Convert.ToString(i + 1 + _headerOffset);
        }

        /// <summary>
        /// Labels the columns A, B, C and onward through GetExcelColByIndex.
        /// </summary>
        private void SetColNamesAsExcel()
        {
            for (int i = 0; i < colNum; i++)
                dg.Columns[i].HeaderCell.Value = GetExcelColByIndex(i);
        }

        /// <summary>
        /// Uses each schema column's alias, with tabs widened and four spaces appended, for as many
        /// columns as both the grid and the schema have; Invalidate makes the owner-drawn headers
        /// repaint with the new text.
        /// </summary>
        private void SetColNamesFromFieldList()
        {
            for (int i = 0; i < colNum && i < reader.TableSchema.DataColumns.Count; i++)
                dg.Columns[i].HeaderCell.Value = reader.TableSchema.DataColumns[i].Alias.Replace("\t", TAB) + TAB;
            dg.Invalidate();
        }

        /// <summary>
        /// Header names come from the schema aliases.
        /// </summary>
        private void SetColNames()
        {
            SetColNamesFromFieldList();
        }

        /// <summary>
        /// Appends one grid row and fills it from the reader's current record, writing an empty
        /// string for a database null. The counters are raised before the fields are written
        /// because SetField rejects rows at or beyond rowNum.
        /// </summary>
        private void AddRow()
        {
            if (reader == null || colNum == 0)
                return;
            try
            {
                dg.Rows.Add(1);
                rowNum++;
                rowsFetched++;

                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (reader.IsNull(i))
                        SetField(i, rowNum - 1, string.Empty);
                    else
                        SetField(i, rowNum - 1, reader.GetString(i));

                }
            }
            catch (Exception exc)
            {
                // A failure is reported rather than thrown, so the row already added and counted
                // stays, holding whatever fields were written before the failure.
                ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, ObjectID + ".AddRow"));
            }

        }

        #endregion //Private Methods


        #region External Methods

        /// <summary>
        /// Overwrites header values in order, without the four-space padding that
        /// SetColNamesFromFieldList adds; extra names or extra columns are left as they are.
        /// </summary>
        public void SetColNames(List<string> fieldNames)
        {
            for (int i = 0; i < colNum && i < fieldNames.Count; i++)
                dg.Columns[i].HeaderCell.Value = fieldNames[i];
        }

        /// <summary>
        /// Returns the field itself, not a copy, so changes made by the caller alter the state that
        /// ShowCol, HideCol and GetVisualField rely on.
        /// </summary>
        public bool[] ColumnsVisibility()
        {
            return visibleCols;
        }

        /// <summary>
        /// Replaces the reader, refills the grid and applies header tooltips; firstRowShow is set
        /// true again because DeleteGrid, run inside PopulateGrid for a non-empty grid, clears it.
        /// </summary>
        public void Update(IDbReader dbr)
        {
            reader = dbr;
            PopulateGrid();
            firstRowShow = true;
            isPopulated = true;

            SetToolTips(dbr);
        }

        public int GetColNum()
        {
            return colNum;
        }

        public int GetRowNum()
        {
            return rowNum;
        }

        /// <summary>
        /// Returns the column's shown values top to bottom, leaving out row 0 when it is hidden;
        /// with rowNum 5 and the first row hidden the array has 4 entries taken from rows 1 to 4.
        /// Returns null for an index outside the columns or an empty grid.
        /// </summary>
        public string[] GetCol(int index)
        {
            if (index < 0 || index >= colNum || rowNum == 0)
                return null;
            int count = firstRowShow ? rowNum : (rowNum - 1);
            string[] cols = new string[count];

            for (int i = firstRowShow ? 0 : 1, j = 0; i + j < rowNum; j++)
                cols[j] = GetField(index, j + i);

            return cols;
        }

        /// <summary>
        /// Looks the column up by exact header value, so a schema name needs its four trailing
        /// spaces; an unknown name gives -1 and therefore null.
        /// </summary>
        public string[] GetCol(string name)
        {
            return GetCol(GetColIndex(name));
        }

        /// <summary>
        /// Collects every column's value for one grid row, hidden columns included; for a row equal
        /// to rowNum each entry is null because GetField rejects that row.
        /// </summary>
        public string[] GetRow(int index)
        {
            if (index < 0 || index > rowNum || rowNum == 0)
                return null;
            string[] row = new string[colNum];

            for (int i = 0; i < row.Length; i++)
                row[i] = GetField(i, index);

            return row;
        }

        /// <summary>
        /// Reads the cell as a string, or null outside the shown rows and created columns; hidden
        /// columns still return their values.
        /// </summary>
        public string GetField(int col, int row)
        {
            if (0 <= col && col < colNum && 0 <= row && row < rowNum)
            {
                return Convert.ToString(dg[col, row].Value);
            }
            return null;
        }

        /// <summary>
        /// Maps a position as the user sees it to a data cell: the row moves down by one when row 0
        /// is hidden, and the column is found by counting visible columns only.
        /// </summary>
        public string GetVisualField(int col, int row)
        {
            if (col >= colNum || row >= rowNum || visibleCols == null)
                return null;
            int dataCol = -1, dataRow = -1;
            int j = 0;

            if (firstRowShow)
                dataRow = row;
            else
                dataRow = row + 1;
            // Each visible column takes one from col, and j stops on the visible column that
            // drives col below zero. With visibility true, false, true and col 1, j ends at 2,
            // stepping over hidden column 1.
            while (j < colNum && col >= 0)
            {
                if (visibleCols[j])
                    col--;
                if (col >= 0)
                    j++;
            }
            dataCol = j;
            // If fewer columns are visible than asked for, j runs up to colNum and null is
            // returned.
            if (dataCol < 0 || dataCol >= colNum)
                return null;

            return GetField(dataCol, dataRow);
        }

        /// <summary>
        /// Row 0 must exist; the flag and the row's Visible are set together so GetCol and
        /// GetVisualField stay in step with what is drawn.
        /// </summary>
        public void ShowFirstRow()
        {
            if (!firstRowShow)
                dg.Rows[0].Visible = firstRowShow = true;
        }

        public void HideFirstRow()
        {
            if (firstRowShow)
                dg.Rows[0].Visible = firstRowShow = false;
        }

        public void ShowRowsHeader()
        {
            dg.RowHeadersVisible = true;
        }

        public void HideRowsHeader()
        {
            dg.RowHeadersVisible = false;
        }

        /// <summary>
        /// Does nothing for an index out of range or for a column already shown in both the grid
        /// and visibleCols. The scroll offset is reset to 0 before the change; if the change throws
        /// NullReferenceException the array is resynced from the column's actual Visible, and any
        /// other exception leaves the array as it was.
        /// </summary>
        public void ShowCol(int index)
        {
            if (index < 0 || index >= colNum)
                return;
            if (visibleCols[index] && dg.Columns[index].Visible)
                return;

            dg.HorizontalScrollingOffset = 0;
            try
            {
                dg.Columns[index].Visible = true;
                visibleCols[index] = true;
            }
            catch (Exception exc)
            {
                if (exc is NullReferenceException)
                    visibleCols[index] = dg.Columns[index].Visible;
            }
        }

        public void ShowCol(string name)
        {
            ShowCol(GetColIndex(name));
        }

        /// <summary>
        /// Counterpart of ShowCol for hiding, with the same range check, scroll reset and resync on
        /// NullReferenceException.
        /// </summary>
        public void HideCol(int index)
        {
            if (index < 0 || index >= colNum)
                return;
            if (!visibleCols[index] && !dg.Columns[index].Visible)
                return;
            dg.HorizontalScrollingOffset = 0;
            try
            {
                dg.Columns[index].Visible = false;
                visibleCols[index] = false;
            }
            catch (Exception exc)
            {
                if (exc is NullReferenceException)
                    visibleCols[index] = dg.Columns[index].Visible;
            }
        }

        public void HideCol(string name)
        {
            HideCol(GetColIndex(name));
        }

        /// <summary>
        /// Applies the flags to the first min(length, colNum) columns, setting the grid and
        /// visibleCols together; a null array is ignored and columns past the array's end keep
        /// their state.
        /// </summary>
        public void UpdateColsVisibility(bool[] toShow)
        {
            if (toShow == null)
                return;
            for (int i = 0; i < toShow.Length && i < colNum; i++)
                dg.Columns[i].Visible = visibleCols[i] = toShow[i];
        }

        /// <summary>
        /// Removes every column and resets the counters, the first-row flag and visibleCols; a grid
        /// that is already empty is left untouched.
        /// </summary>
        public void DeleteGrid()
        {
            if (colNum == 0 && rowNum == 0)
                return;
            while (dg.Columns.Count != 0)
                dg.Columns.Remove(dg.Columns[0]);

            rowNum = colNum = rowsFetched = 0;
            isPopulated = firstRowShow = false;
            visibleCols = null;
        }

        /// <summary>
        /// Compares the exact header value, which for schema names includes the four padding
        /// spaces; searches only as many columns as the schema lists and returns -1 when nothing
        /// matches.
        /// </summary>
        public int GetColIndex(string name)
        {
            for (int i = 0; i < colNum && i < reader.TableSchema.DataColumns.Count; i++)
                if (Convert.ToString(dg.Columns[i].HeaderCell.Value) == name)
                    return i;
            return -1;
        }

        /// <summary>
        /// Returns the header value, or null for an index at or past colNum.
        /// </summary>
        public string GetColName(int index)
        {
            if (index < colNum)
                return Convert.ToString(dg.Columns[index].HeaderCell.Value);
            return null;
        }

        #endregion //External Methods


        #region Region CellPaint
        //register the events needed for the custom header painting
        private void Register() 
        {
            // These handlers keep oCurrentCellLocation up to date and let Paint_CellPainting draw
            // headers itself; the designer code separately wires dg_CellMouseEnter and
            // dg_CellMouseLeave for tooltips.
            dg.CellMouseUp += Paint_CellMouseUp; 
            dg.CellMouseClick += Paint_CellMouseClick;               
            dg.CellMouseLeave += Paint_CellMouseLeave;
            dg.CellMouseDown += Paint_CellMouseDown;
            dg.CellMouseEnter += Paint_CellMouseEnter;
            dg.CellPainting += Paint_CellPainting;

            dg.Paint += Paint_Paint;  
        }       
             
        /// <summary>
        /// Opens the type menu on a right-click over a header once real columns exist; while column
        /// 0 still shows the previewed file name nothing happens. The clicked column's schema type
        /// decides which single item is checked, types outside the three groups leave all three
        /// unchecked, and MousePosition gives the menu a screen position.
        /// </summary>
        void CSV_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || dg.Columns[0].HeaderText == _fileName)
                return;

            // Stored because the menu callbacks take their column from this field rather than from
            // event data.
            _menuColumn = e.ColumnIndex;
            _menuItemDateTime.Checked = _menuItemNumeric.Checked = _menuItemText.Checked = false;
            switch (reader.TableSchema.DataColumns[e.ColumnIndex].DataType)
            {
                case SqlDbType.BigInt:
                case SqlDbType.Binary:
                case SqlDbType.Decimal:
                case SqlDbType.Float:
                case SqlDbType.Int:
                case SqlDbType.Money:
                case SqlDbType.Real:
                case SqlDbType.SmallInt:
                case SqlDbType.SmallMoney:
                case SqlDbType.TinyInt:
                {
                    _menuItemNumeric.Checked = true;
                    break;
                }
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.Timestamp:
                {
                    _menuItemDateTime.Checked = true;
                    break;
                }
                case SqlDbType.Bit:
                case SqlDbType.Char:                
                case SqlDbType.NChar:
                case SqlDbType.NText:
                case SqlDbType.NVarChar:
                case SqlDbType.Text:                
                case SqlDbType.VarChar:
                case SqlDbType.Variant:
                case SqlDbType.Xml:
                {
                    _menuItemText.Checked = true;
                    break;
                }
                case SqlDbType.Image:
                case SqlDbType.UniqueIdentifier:
                case SqlDbType.VarBinary:                    
                case SqlDbType.Udt:                    
                default:
                    break;
            }
            _env.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(_menu,dg,MousePosition);
        }

        
        void Paint_Paint(object sender, PaintEventArgs e)
        {           
        }

        /// <summary>
        /// Draws column headers only; data cells and the top-left corner fall through to default
        /// painting. The background is the selected gradient when the first selected cell lies in
        /// this column, otherwise the normal one, and a hover or pressed state recorded for this
        /// header paints over it.
        /// </summary>
        void Paint_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex != -1 || e.ColumnIndex < 0)
                return;         
                        
            // The Tag set when the column was created supplies the icon drawn 16 by 16 at the
            // header's left edge.
            Image img = dg.Columns[e.ColumnIndex].Tag as Image;
            Rectangle r = e.ClipBounds;

            Office2007Renderer ren = new Office2007Renderer();
            Office2007DataGridViewColorTable oColorTable = new Office2007DataGridViewColorTable();
            Rectangle rBounds = new Rectangle(r.Left, e.ClipBounds.Top, e.ClipBounds.Width - 1, e.ClipBounds.Height - 1);

            if (dg.SelectedCells.Count > 0 && dg.SelectedCells[0].ColumnIndex == e.ColumnIndex)
            {
                LinearGradientBrush lgB = new LinearGradientBrush(e.CellBounds, ren.ColorTable.DataGridView.ColumnHeaderSelectedBackground.Start, ren.ColorTable.DataGridView.ColumnHeaderSelectedBackground.End, LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(lgB, e.CellBounds);
                Pen oP = new Pen(ren.ColorTable.DataGridView.ColumnHeaderSelectedBorder, 1);
                e.Graphics.DrawRectangle(oP, e.CellBounds);
            }
            else
            {
                LinearGradientBrush lgB = new LinearGradientBrush(e.CellBounds, ren.ColorTable.DataGridView.ColumnHeaderNormalBackground.Start, ren.ColorTable.DataGridView.ColumnHeaderNormalBackground.End, LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(lgB, e.CellBounds);
                Pen oP = new Pen(ren.ColorTable.DataGridView.ColumnHeaderNormalBorder, 1);
                e.Graphics.DrawRectangle(oP, e.CellBounds.X - 1, e.CellBounds.Y, e.CellBounds.Width, e.CellBounds.Height - 1);
            }

            // Row -1 is the header row, matching the keys the mouse handlers store for header
            // cells.
            Point oMouseLocation = new Point(e.ColumnIndex, e.RowIndex);
            if (oCurrentCellLocation.ContainsKey(oMouseLocation))
            {
                if (oCurrentCellLocation[oMouseLocation] == CellState.hover)
                {
                    LinearGradientBrush l = new LinearGradientBrush(e.CellBounds, PrismFormFrame.Color_HeaderTop, PrismFormFrame.Color_HeaderBottom, LinearGradientMode.Vertical);
                    e.Graphics.FillRectangle(l, e.CellBounds);
                    Pen p = new Pen(ren.ColorTable.DataGridView.ColumnHeaderMouseOverBorder, 1);
                    e.Graphics.DrawRectangle(p, e.CellBounds);

                }
                else if (oCurrentCellLocation[oMouseLocation] == CellState.pressed)
                {
                    LinearGradientBrush l = new LinearGradientBrush(e.CellBounds, PrismFormFrame.Color_HeaderTop, PrismFormFrame.Color_HeaderBottom, LinearGradientMode.Vertical);
                    e.Graphics.FillRectangle(l, e.CellBounds);
                    Pen p = new Pen(ren.ColorTable.DataGridView.ColumnHeaderPressedBorder, 1);
                    e.Graphics.DrawRectangle(p, e.CellBounds);
                }
            }

            // The text starts 19 pixels in, just right of the icon, at a fixed y of 4; setting
            // Handled keeps the grid from painting its own header over this.
            e.Graphics.DrawImage(img, new Rectangle(new Point(e.CellBounds.Left+3,e.CellBounds.Top+2), new Size(16, 16)));
            e.Graphics.DrawString(dg.Columns[e.ColumnIndex].HeaderText, e.CellStyle.Font, Brushes.Black,
                new PointF(e.CellBounds.Left + 19, 4));
            e.Handled = true;           
        }       

        /// <summary>
        /// Each mouse handler replaces the stored state for the cell under the pointer: down
        /// records pressed, up and enter record hover, and leave records normal.
        /// </summary>
        private void Paint_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {            
            Point oMouseLocation = new Point(e.ColumnIndex, e.RowIndex);
            if (oCurrentCellLocation.ContainsKey(oMouseLocation))
            {
                oCurrentCellLocation.Remove(oMouseLocation);
            }
            oCurrentCellLocation.Add(oMouseLocation, CellState.pressed);
        }

        private void Paint_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {            
            Point oMouseLocation = new Point(e.ColumnIndex, e.RowIndex);
            if (oCurrentCellLocation.ContainsKey(oMouseLocation))
            {
                oCurrentCellLocation.Remove(oMouseLocation);
            }
            oCurrentCellLocation.Add(oMouseLocation, CellState.hover);
        }

        private void Paint_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {           
            Point oMouseLocation = new Point(e.ColumnIndex, e.RowIndex);
            if (oCurrentCellLocation.ContainsKey(oMouseLocation))
            {
                oCurrentCellLocation.Remove(oMouseLocation);
            }
            oCurrentCellLocation.Add(oMouseLocation, CellState.normal);
        }

        private void Paint_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {           
        }

        /// <summary>
        /// Releasing returns the cell to hover because the pointer is still over it.
        /// </summary>
        private void Paint_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {            
            Point oMouseLocation = new Point(e.ColumnIndex, e.RowIndex);
            if (oCurrentCellLocation.ContainsKey(oMouseLocation))
            {
                oCurrentCellLocation.Remove(oMouseLocation);
            }
            oCurrentCellLocation.Add(oMouseLocation, CellState.hover);
        }
        #endregion // Region CellPaint

        #region Tooltips Handling

        /// <summary>
        /// Shared layout for the header tooltips: shown below, centered horizontally and
        /// top-aligned, and the pointer may move onto it.
        /// </summary>
        private void SetToolTipAppearance(TooltipData ttipdata)
        {
            ttipdata.TooltipType = TooltipType.Bottom;
            ttipdata.AllowMouseOver = true;
            ttipdata.VerticalAlignment = TooltipVerticalAlignment.Top;
            ttipdata.HorizontalAlignment = TooltipHorizontallAlignment.Center;             
        }

        #region Init Tooltips
        /// <summary>
        /// These variants hold only the type heading; the Embedded ones below add a hint about
        /// right-clicking to change the type.
        /// </summary>
        private void InitToolTipTextFieldServer()
        {
            StringBuilder sb = new StringBuilder();
            TooltipData.AppendHeaderText(sb, TEXT_FIELD);
            _toolTipTextField = new TooltipData(sb.ToString());
            SetToolTipAppearance(_toolTipTextField);
        }

        private void InitToolTipNumericFieldServer()
        {
            StringBuilder sb = new StringBuilder();
            TooltipData.AppendHeaderText(sb, NUMERIC_FIELD);
            _toolTipNumericField = new TooltipData(sb.ToString());
            SetToolTipAppearance(_toolTipNumericField);
        }

        private void InitToolTipDateTimeFieldServer()
        {
            StringBuilder sb = new StringBuilder();
            TooltipData.AppendHeaderText(sb, DATE_TIME_FIELD);
            _toolTipDateTimeField = new TooltipData(sb.ToString());
            SetToolTipAppearance(_toolTipDateTimeField);
        }

        private void InitToolTipTextFieldEmbedded()
        {
            StringBuilder sb = new StringBuilder();

            TooltipData.AppendHeaderText(sb, TEXT_FIELD);
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendText(sb, "Right click to change field type");

            _toolTipTextField = new TooltipData(sb.ToString());
            SetToolTipAppearance(_toolTipTextField);
        }

        private void InitToolTipNumericFieldEmbedded()
        {
            StringBuilder sb = new StringBuilder();
            TooltipData.AppendHeaderText(sb, NUMERIC_FIELD);
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendText(sb, "Right click to change field type");
            _toolTipNumericField = new TooltipData(sb.ToString());
            SetToolTipAppearance(_toolTipNumericField);
        }

        private void InitToolTipDateTimeFieldEmbedded()
        {
            StringBuilder sb = new StringBuilder();
            TooltipData.AppendHeaderText(sb, DATE_TIME_FIELD);
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendText(sb, "Right click to change field type");
            _toolTipDateTimeField = new TooltipData(sb.ToString());
            SetToolTipAppearance(_toolTipDateTimeField);
        }

        /// <summary>
        /// Attaches a tooltip to each header by schema type, using the objects built by
        /// InitToolTips, so that must run first or the tags are set to null. Types outside the
        /// three groups get plain column ToolTipText naming the type, such as Image Field. Expects
        /// the grid to have at least as many columns as the schema.
        /// </summary>
        private void SetToolTips(IDbReader dbr)
        {
            if (dbr == null)
                return;

            for (int i = 0; i < dbr.TableSchema.DataColumns.Count; i++)
            {
                switch (dbr.TableSchema.DataColumns[i].DataType)
                {
                    case SqlDbType.BigInt:
                    case SqlDbType.Binary:
                    case SqlDbType.Decimal:
                    case SqlDbType.Float:
                    case SqlDbType.Int:
                    case SqlDbType.Money:
                    case SqlDbType.Real:
                    case SqlDbType.SmallInt:
                    case SqlDbType.SmallMoney:
                    case SqlDbType.TinyInt:
                        dg.Columns[i].HeaderCell.Tag = _toolTipNumericField;
                        break;
                    case SqlDbType.DateTime:
                    case SqlDbType.SmallDateTime:
                    case SqlDbType.Timestamp:
                        dg.Columns[i].HeaderCell.Tag = _toolTipDateTimeField;
                        break;
                    case SqlDbType.Bit:
                    case SqlDbType.Char:
                    case SqlDbType.NChar:
                    case SqlDbType.NText:
                    case SqlDbType.NVarChar:
                    case SqlDbType.Text:
                    case SqlDbType.VarChar:
                    case SqlDbType.Variant:
                    case SqlDbType.Xml:
                        dg.Columns[i].HeaderCell.Tag = _toolTipTextField;
                        break;
                    case SqlDbType.Image:
                    case SqlDbType.UniqueIdentifier:
                    case SqlDbType.VarBinary:
                    case SqlDbType.Udt:
                    default:
                        dg.Columns[i].ToolTipText = dbr.TableSchema.DataColumns[i].DataType + " Field";
                        break;
                }
            }
        }

        /// <summary>
        /// Also replaces the stored environment used to show tooltips and menus. Calling it again
        /// rebuilds all three tooltips, but headers keep the old objects until SetToolTips runs.
        /// </summary>
        public void InitToolTips(Prism.Runtime.AES.Host.Environment env, bool isEmbedded)
        {
            _env = env;

            if (isEmbedded)
            {
                InitToolTipTextFieldEmbedded();
                InitToolTipNumericFieldEmbedded();
                InitToolTipDateTimeFieldEmbedded();
            }
            else
            {
                InitToolTipTextFieldServer();
                InitToolTipNumericFieldServer();
                InitToolTipDateTimeFieldServer();
            }
        }
        #endregion //Init Tooltips

        /// <summary>
        /// Shows a tooltip only over a header cell whose Tag holds TooltipData, and only when an
        /// environment is known.
        /// </summary>
        private void dg_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != -1 && e.RowIndex == -1)
            {
                if (dg.Columns[e.ColumnIndex].HeaderCell.Tag is TooltipData)
                {
                    if (_env != null)
                    {
                        _env.TooltipManager.Show(dg.Columns[e.ColumnIndex].HeaderCell.Tag as TooltipData);
                    }
                }
            }
        }

        /// <summary>
        /// Hides on leaving any cell, header or not.
        /// </summary>
        private void dg_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (_env != null)
            {
                _env.TooltipManager.Hide();
            }
        }
      
        #endregion //Tooltips Handling


        /// <summary>
        /// Negative values are ignored; a new offset shows in the row labels only at the next
        /// SetRowNames, for example when ChangeRowNum grows the grid.
        /// </summary>
        public int RowHeaderOffset
        {
            get { return _headerOffset; }
            set
            {
                if (value >= 0)
                {
                    _headerOffset = value;
                }
            }
        }

        /// <summary>
        /// Turns on the type menu for CSV columns and switches the tooltips to the texts that carry
        /// the right-click hint; each call builds a fresh menu.
        /// </summary>
        public void InitDataTypesChange(Prism.Runtime.AES.Host.Environment env, ChangeCsvColumnType changeFieldType)
        {
            _changeCsvColumnType = changeFieldType;
            _env = env;

            CreateMenu();
            InitToolTips(env, true);

            dg.ColumnHeaderMouseClick += CSV_ColumnHeaderMouseClick;
        }

        /// <summary>
        /// Same as the CSV overload, but menu choices are reported as SqlDbType values: NVarChar,
        /// Decimal or DateTime.
        /// </summary>
        public void InitDataTypesChange(Prism.Runtime.AES.Host.Environment env, ChangeSqlColumnType changeFieldType)
        {
            _changeSqlColumnType=changeFieldType;
            _env = env;

            CreateMenu();
            InitToolTips(env, true);

            dg.ColumnHeaderMouseClick += CSV_ColumnHeaderMouseClick;
        }

        /// <summary>
        /// A label followed by three checkable items, with only Text starting a new group; each
        /// item's callback reads _menuColumn to find its column.
        /// </summary>
        private void CreateMenu()
        {
            _menu = new PrismMenu();
            PrismLabelItem oLabel1 = new PrismLabelItem("Set Type To:");
            _menu.Add(oLabel1);
            _menuItemText = new PrismContextMenuItem("Text");
            _menuItemText.IsFirstInGroup = true;
            _menuItemText.ExecutionCallback = MenuChangeToText;
                _menuItemText.IsStateControl = true;
            _menu.Add(_menuItemText);
            _menuItemNumeric = new PrismContextMenuItem("Numeric");
            _menuItemNumeric.IsFirstInGroup = false;
            _menuItemNumeric.ExecutionCallback = MenuChangeToNumeric;
            _menuItemNumeric.IsStateControl = true;
            _menu.Add(_menuItemNumeric);
            _menuItemDateTime = new PrismContextMenuItem("Date Time");
            _menuItemDateTime.IsFirstInGroup = false;
            _menuItemDateTime.ExecutionCallback = MenuChangeToDateTime;
            _menuItemDateTime.IsStateControl = true;
            _menu.Add(_menuItemDateTime);            
        }

        /// <summary>
        /// Clears all checks, then reports the clicked column as Text to whichever delegate was
        /// set, CSV first.
        /// </summary>
        private void MenuChangeToText(object sender, EventArgs e)
        {
            _menuItemText.Checked = _menuItemNumeric.Checked = _menuItemDateTime.Checked = false;
            DataGridViewColumn dataColumn = dg.Columns[_menuColumn];
            if (_changeCsvColumnType != null)
            {
                _changeCsvColumnType(dataColumn, CSVDataType.Text);
            }
            else if (_changeSqlColumnType != null)
            {
                _changeSqlColumnType(dataColumn, SqlDbType.NVarChar);
            }
        }

        /// <summary>
        /// Reports Numeric for CSV or Decimal for SQL.
        /// </summary>
        private void MenuChangeToNumeric(object sender, EventArgs e)
        {
            _menuItemText.Checked = _menuItemNumeric.Checked = _menuItemDateTime.Checked = false;
            DataGridViewColumn dataColumn = dg.Columns[_menuColumn];
            if (_changeCsvColumnType != null)
            {
                _changeCsvColumnType(dataColumn, CSVDataType.Numeric);
            }
            else if (_changeSqlColumnType != null)
            {
                _changeSqlColumnType(dataColumn, SqlDbType.Decimal);
            }
        }

        /// <summary>
        /// Reports DateTime in either form.
        /// </summary>
        private void MenuChangeToDateTime(object sender, EventArgs e)
        {
            _menuItemText.Checked = _menuItemNumeric.Checked = _menuItemDateTime.Checked = false;
            DataGridViewColumn dataColumn = dg.Columns[_menuColumn];
            if (_changeCsvColumnType != null)
            {
                _changeCsvColumnType(dataColumn, CSVDataType.DateTime);
            }
            else if (_changeSqlColumnType != null)
            {
                _changeSqlColumnType(dataColumn, SqlDbType.DateTime);
            }
        }

        /// <summary>
        /// Gives the reader that feeds the grid; its position has already moved past every row read
        /// so far.
        /// </summary>
        public IDbReader dataReader
        {
            get { return _reader; }
        }

        /// <summary>
        /// A negative or unchanged count does nothing; 0 removes all columns and rows through
        /// DeleteGrid; any other count hides, re-shows or reads rows through ChangeRowNum, which
        /// stops short when the reader runs out.
        /// </summary>
        public int NumberOfRowsToShow
        {
            get
            {
                return rowNum;
            }
            set
            {
                if (value < 0 || value == rowNum)
                    return;
                else if (value == 0)
                    DeleteGrid();
                else
                    ChangeRowNum(value);
            }
        }

        public List<IDataGridField> Fields
        {
            get { return _fields; }
        }

        #region Component Designer generated code

        private IContainer components = null;

        /// <summary>
        /// The DataGridViewX every method here reads and writes; InitializeComponent creates it
        /// read-only with no user-added or deleted rows.
        /// </summary>
        private DevComponents.DotNetBar.Controls.DataGridViewX dg;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dg = new DevComponents.DotNetBar.Controls.DataGridViewX();
            ((System.ComponentModel.ISupportInitialize)(this.dg)).BeginInit();
            this.SuspendLayout();
            // 
            // dg
            // 
            this.dg.AllowUserToAddRows = false;
            this.dg.AllowUserToDeleteRows = false;
            this.dg.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            this.dg.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dg.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dg.BackgroundColor = System.Drawing.Color.White;
            this.dg.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dg.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dg.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dg.ColumnHeadersHeight = 22;
            this.dg.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dg.DefaultCellStyle = dataGridViewCellStyle3;
            this.dg.Dock = DockStyle.Fill;
            this.dg.GridColor = System.Drawing.Color.FromArgb(208, 215, 229);
            this.dg.HighlightSelectedColumnHeaders = false;
            this.dg.Location = new System.Drawing.Point(0, 0);
            this.dg.MultiSelect = false;
            this.dg.Name = "dg";
            this.dg.PaintEnhancedSelection = false;
            this.dg.ReadOnly = true;
            this.dg.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = Color.White;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.SelectionForeColor = Color.Black;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dg.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dg.RowHeadersVisible = false;
            this.dg.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dg.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dg.SelectAllSignVisible = false;
            this.dg.ShowCellErrors = false;
            this.dg.ShowCellToolTips = false;
            this.dg.ShowEditingIcon = false;
            this.dg.ShowRowErrors = false;
            this.dg.Size = new System.Drawing.Size(441, 380);
            this.dg.TabIndex = 0;
            this.dg.CellMouseLeave += dg_CellMouseLeave;
            this.dg.CellMouseEnter += dg_CellMouseEnter;
            // 
            // GridReader
            //             
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = Color.Transparent;            
            this.Controls.Add(dg);
            this.Name = ObjectID;
            this.Size = new System.Drawing.Size(441, 380);
            ((System.ComponentModel.ISupportInitialize)(this.dg)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion //Component Designer generated code
    }
}
