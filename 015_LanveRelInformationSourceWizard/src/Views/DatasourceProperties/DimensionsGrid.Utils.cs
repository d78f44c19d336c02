/*
 * Fills the grid from a list of DimensionArgs, reads the user's choices back into it, and provides
 * the helpers that the event code in DimensionsGrid.cs relies on. InitNew or InitEdit stores the
 * list, builds the popup templates and menus, and calls AddRow once per arg; each row's tag and
 * its hidden base-column cell tie the row to its arg. A row's foreground color is its state (red,
 * green or black), and GetRow finds an arg by base column plus that color, so a row's color and
 * its arg's Color must always change together. A left click on a combo cell opens a PopupTree,
 * filled by SetCurrentTreeByCellType or SetCurrentBaseColumnTree. When the popup closes, the Save
 * methods copy the checked nodes into _editedField and rewrite the cell text, and
 * MissingVerifications checks captions and base-column choices before the caller goes on.
 */
using System;
using System.Collections.Generic;
using DevComponents.DotNetBar.Controls;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.CustomControls;
using Prism.Runtime.Common.Controls;

using Prism.Runtime.Common.Resources;
using TreeNode = LanveRel.Visualization.Canvas.GraphicElements.TreeNode;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
    {
    public partial class DimensionsGrid
        {
        // public state changes
        public enum COLUMNS { TYPE_IMAGE, FIELD_CAPTION, FIELD_NAME, IS_VISIBLE, MEASURES, TIME }

        /// <summary>
        /// Problems reported by MissingVerifications. NONE is returned on its own, and only when
        /// nothing else was found.
        /// </summary>
        public enum MISSING_VERIFICATIONS
            {
            NONE,
            /// <summary>
            /// REDS and GREENS are reported only when the caller asks for them; the other three
            /// come from checks on cell values.
            /// </summary>
            REDS,
            GREENS,
            EMPTY_FIELD_NAMES,
            DUPLICATE_FIELD_NAMES,
            DUPLICATE_BASE_COLUMNS,
            }


                    
        /// <summary>
        /// The one DataGridViewX that shows a row for each DimensionArgs. Its columns are addressed
        /// by the *_COLUMN constants, which follow the order in which InitializeComponent adds
        /// them.
        /// </summary>
        DataGridViewX grid;


        // private stuff
        DataGridViewImageColumn colImage;
        DataGridViewTextBoxColumn colFieldName;
        /// <summary>
        /// Headed Field Name. In edit mode AddRow writes the base column here, and this is the cell
        /// that opens the remapping popup.
        /// </summary>
        DataGridViewTextBoxColumn colBaseColumnChoices;
        /// <summary>
        /// Checkbox whose value mirrors IsDimension. On a server source its header becomes Visible.
        /// </summary>
        DataGridViewCheckBoxColumn colDimension;
        DataGridViewTextBoxColumn colMeasure;
        DataGridViewTextBoxColumn colTime;
        /// <summary>
        /// Hidden column holding each row's base column. GetRow and GetRowFromGrid(string, color)
        /// use it as the row's key, so lookups do not depend on row position.
        /// </summary>
        DataGridViewTextBoxColumn colBaseColumn;

        /// <summary>
        /// Host environment supplied through ENV. OpenCombo, OpenMenu and both tooltip methods
        /// dereference it, so it must be set before the user interacts with the grid.
        /// </summary>
        Prism.Runtime.AES.Host.Environment _env;

        /// <summary>
        /// Setting this appends empty rows or removes rows from the end. For example, with 5 rows a
        /// value of 8 adds 3 rows, and a value of 3 removes the rows at index 4 and then 3.
        /// </summary>
        public int RowNum
            {
            get 
            {
            return grid.RowCount;
            }
            set
                {
                if (value > grid.RowCount)
                    grid.Rows.Add(value - grid.RowCount);
                else
                    while (value < grid.RowCount)
                        grid.Rows.RemoveAt(grid.RowCount - 1);
                }
            }

        internal Prism.Runtime.AES.Host.Environment ENV
            {
            set { _env = value; }
            }


        /// <summary>
        /// For a contructor model process, fill off the grid with dimension arg elements
        /// with no prior mapping.
        /// The dimension args are prepared in another method,
        /// this fills out the grid
        /// 
        /// When used from NEW mode, this functions fills out only the visible items.
        /// Forget red/green/transparent functionality.
        /// </summary>
        /// <param name="dimList"></param>
        public void InitNew(List<DimensionArgs> dimList, bool onServer)
            {
            // The choices column is hidden before the null check, so even a null list leaves it
            // hidden.
            this.colBaseColumnChoices.Visible = false;

            // A null list leaves the rows untouched and _wasInitialized false, so the mouse and
            // paint handlers keep returning early.
            if (dimList == null)
                return;
           
            // Init server exceptions for measures and time dimensions
            if (onServer == true)
                {
                // Hidden columns still receive values from AddRow; only their display is turned
                // off. IsOLAP reads colTime's visibility, so it becomes true here, while _isOlap
                // is not set on this path.
                this.colTime.Visible = false;
                this.colMeasure.Visible = false;
                this.colDimension.HeaderText = "Visible";
                }

            // Templates and menus are rebuilt on every init. OpenCombo and OpenMenu read them, so
            // both must exist before the first click.
            CreateTreeTemplates();
            CreateMenus();

            // The list is kept by reference. The menu handlers and the remapping code change these
            // same objects, and BlackToGreen appends to the list.
            _dimensionArgsList = dimList;

            // Row i shows dimList[i]. Unless an earlier InitEdit set _mode to EDIT, AddRow leaves
            // every row black and visible, whatever the show flags say.
            for (int i = 0; i < dimList.Count; i++)
                AddRow(i, dimList[i], GetImage(dimList[i], onServer),true,true,true);


            // Set last, so the mouse and paint handlers ignore the grid until every row is filled.
            _wasInitialized = true;
            }


        /// <summary>
        /// Fills the grid rows with dimensions information in edit mode. 
        /// Apply to server mode and dsproperties/visualization mode
        /// </summary>
        /// <param name="dimList"></param>
        public void InitEdit(List<DimensionArgs> dimList, bool onServer,bool showRedDimensions,bool showGreenDimensions)
            {
            if (dimList == null)
                return;

            // The mode is set before any AddRow call, because AddRow applies the red and green
            // colors, read-only cells and row visibility only in EDIT mode.
            _mode = MasterWizardData.MODES.EDIT;

            this.colFieldName.ReadOnly = false;

            // Init server exceptions for measures and time dimensions
            if (onServer == true)
                {
                // _isOlap turns off the hand cursor, the combo arrows and the right-click cell
                // menus in the event handlers.
                _isOlap = true;

                this.colTime.Visible = false;
                this.colMeasure.Visible = false;
                this.colDimension.HeaderText = "Visible";
                }

            // The choices column is shown together with red rows. On a red row it is the only cell
            // that can open a popup (see IsMouseOverComboCheckBox).
            this.colBaseColumnChoices.Visible = showRedDimensions;
            
            CreateTreeTemplates();
            CreateMenus();

            _dimensionArgsList = dimList;

            for (int i = 0; i < dimList.Count; i++)
                AddRow(i, dimList[i], GetImage(dimList[i], onServer),true,showRedDimensions,showGreenDimensions);


            _wasInitialized = true;

            // Sorting runs after all rows exist. GetRow matches by base column and color rather
            // than by index, so reordering does not break later lookups.
            grid.Sort(_rowComparer);
            }

        /// <summary>
        /// Writes the dead state and the visibility of each row back to its dimension
        /// </summary>
        public void SaveDimensionVisibilityBackToDimensionArgs()
            {
            // Only rows whose arg can be found by base column and color are written back.
            for (int i = 0; i < this.RowNum; i++)
                {
                DimensionArgs arg = GetRow(i);
                if (arg == null) 
                    continue;

                // A row counts as dead only because its foreground is red, and a dead row is never
                // saved as a dimension, whatever its checkbox shows.
                arg.IsDead = GetRowFromGrid(i).DefaultCellStyle.ForeColor == Color.Red;
                arg.IsDimension = arg.IsDead == false && (bool)GetRowFromGrid(i).Cells[DIMENSION_COLUMN].Value;
                }
            }

        /// <summary>
        /// Writes the information in the combos for the field editing
        /// </summary>
        public void SaveFieldNamesBackToDimensionArgs()
            {
            for (int i = 0; i < this.RowNum; i++)
                {
                DimensionArgs arg = GetRow(i);
                if (arg == null ) 
                    continue;

                // The caption is copied without trimming; MissingVerifications trims only for its
                // comparisons.
                arg.FieldName = (string)GetRowFromGrid(i).Cells[FIELD_COLUMN].Value;
                }
            }
          

        public void SetColumnVisibility(COLUMNS col, bool visible)
            {
            switch (col)
                {
                case COLUMNS.TYPE_IMAGE:
                    this.colImage.Visible = visible;
                    break;
                case COLUMNS.FIELD_CAPTION:
                    this.colFieldName.Visible = visible;
                    break;

                case COLUMNS.FIELD_NAME:
                    this.colBaseColumnChoices.Visible = visible;
                    break;
                case COLUMNS.IS_VISIBLE:
                    this.colDimension.Visible = visible;
                    break;

                case COLUMNS.MEASURES:
                    this.colMeasure.Visible = visible;
                    break;

                case COLUMNS.TIME:
                    this.colTime.Visible = visible;
                    break;
                }

            // Invalidate followed by Update repaints at once instead of waiting for the next paint
            // message.
            grid.Invalidate();
            grid.Update();
            }

        /// <summary>
        /// Determines the color of the row by examining its forecolor
        /// </summary>
        DimensionArgs.COLORS GetRowColor(int rowIndex)
            {
            // An index past the last row reads as TRANSPARENT, and so does any foreground other
            // than red, green or black.
            if (rowIndex > grid.Rows.Count - 1)
                return DimensionArgs.COLORS.TRANSPARENT;

            if (grid.Rows[rowIndex].DefaultCellStyle.ForeColor == Color.Red)
                return DimensionArgs.COLORS.RED;

            if (grid.Rows[rowIndex].DefaultCellStyle.ForeColor == Color.Green)
                return DimensionArgs.COLORS.GREEN;

            if (grid.Rows[rowIndex].DefaultCellStyle.ForeColor == Color.Black)
                return DimensionArgs.COLORS.BLACK;

            return DimensionArgs.COLORS.TRANSPARENT;
            }

        /// <summary>
        /// gets a dimension from a row
        /// </summary>
        DimensionArgs GetRow(int rowIndex)
            {
            // An out-of-range index returns null rather than throwing.
            if (rowIndex >= RowNum ||
                rowIndex < 0)
                return null;

            // The key comes from the hidden base-column cell, not from the row's position, so the
            // lookup still works after grid.Sort.
            string baseColumn = (string)grid[BASE_COLUMN_COLUMN, rowIndex].Value;
            DimensionArgs.COLORS readColor = GetRowColor(rowIndex);


            for (int i = 0; i < _dimensionArgsList.Count; i++)
                {
                // We match on color too. Both black and green rows use the basecolumn
                // as key. A field can be black or green, but not both. So we use the color
                // for differentiation
                if (_dimensionArgsList[i].BaseColumn == baseColumn &&
                    _dimensionArgsList[i].Color == readColor)
                    return _dimensionArgsList[i];
                }

            // Null when no arg has both this base column and the row's color, for example a row
            // whose foreground is not one of the three state colors.
            return null;
            }

        /// <summary>
        /// gets a row from the grid
        /// </summary>
        DataGridViewRow GetRowFromGrid(int rowIndex)
            {
            // Only the upper bound is checked; callers pass indices starting at 0.
            if (rowIndex >= RowNum)
                return null;

            return grid.Rows[rowIndex];
            }

        /// <summary>
        /// Returns the first row whose hidden base-column text and foreground color both match, or
        /// null. The menu handlers skip an arg when its row is not found.
        /// </summary>
        DataGridViewRow GetRowFromGrid(string baseColumn, DimensionArgs.COLORS color)
            {
            for (int i = 0; i < this.grid.RowCount; i++)
                {
                // We match on color too. Both black and green rows use the basecolumn
                // as key. A field can be black or green, but not both. So we use the color
                // for differentiation
                if (grid.Rows[i].Cells[BASE_COLUMN_COLUMN].Value.ToString() == baseColumn &&
                    GetRowColor(i) == color)
                    return grid.Rows[i];
                }

            return null;
            }

        void SetBaseColumnCellValue(DimensionArgs dim, DataGridViewRow row)
            {
            row.Cells[BASE_COLUMN_CHOICES_COLUMN].Value = dim.BaseColumn;
            }

        /// <summary>
        /// Writes dim into the row at index, growing the grid when gridCanGrow is true. For
        /// example, with 3 rows and index 3, RowNum becomes 4, one empty row is appended, and then
        /// it is filled. A null arg adds nothing.
        /// </summary>
        void AddRow(int index, DimensionArgs dim, Image image, bool gridCanGrow,bool showRedDimensions, bool showGreenDimensions)
            {
            if (dim == null)
                return;

            // With gridCanGrow false, an index at or past the last row returns without writing
            // anything.
            if (gridCanGrow == false && index >= RowNum - 1)
                return;

            if (gridCanGrow == true && index >= RowNum - 1)
                RowNum = index + 1;

            DataGridViewRow row = GetRowFromGrid(index);

            // ******** Column image ********
            row.Cells[IMAGE_COLUMN].Value = image;

            // ******** Column text ********
            row.Cells[FIELD_COLUMN].Value = dim.FieldName;

            // ******** Column visible ********
            row.Cells[DIMENSION_COLUMN].Value = dim.IsDimension;

            // ******** Column Measure ********
            row.Cells[MEASURE_COLUMN].Value = GetDisplayMeasureText(dim.HasMin, dim.HasMax, dim.HasSum, dim.HasAvg, dim.HasCount,dim.HasDistinctCount);

            // ******** Column time fields ********
            row.Cells[TIME_COLUMN].Value = GetDisplayTimeText(dim);

            // The hidden key cell is written in every mode; GetRow and GetRowFromGrid(string,
            // color) depend on it.
            row.Cells[BASE_COLUMN_COLUMN].Value = dim.BaseColumn;

            // Sets the display color. Normal standard, red absent, green candidate
            // black regular ISD
            row.DefaultCellStyle.ForeColor = Color.Black;

            // The tag gives the handlers the arg directly, whereas GetRow looks it up by key and
            // color.
            row.Tag = dim;


           
            // All cell values are written before the row gets its green color. The row template's
            // foreground is black, so on a fresh row grid_CellValueChanged, which acts only on
            // green rows, does not promote the row while it is being filled.
            if (_mode == MasterWizardData.MODES.EDIT)
                {
                SetBaseColumnCellValue(dim, row);

                // Every later color test reads this foreground, so it has to stay in step with
                // dim.Color.
                Color foreColor = DimensionArgs.GetColor(dim.Color);

                row.DefaultCellStyle.ForeColor = foreColor;
                row.DefaultCellStyle.SelectionForeColor = foreColor;

                switch (dim.Color)
                    {
                    // Red
                    case DimensionArgs.COLORS.RED:
                        // Red rows keep an editable caption, but their checkbox, measure and time
                        // cells are locked.
                        row.Cells[FIELD_COLUMN].ReadOnly = false;
                        row.Cells[DIMENSION_COLUMN].ReadOnly = true;
                        row.Cells[MEASURE_COLUMN].ReadOnly = true;
                        row.Cells[TIME_COLUMN].ReadOnly = true;

                        row.Visible = showRedDimensions;
                        break;

                    // Green
                    case DimensionArgs.COLORS.GREEN:
                        // A green row's caption stays read-only until grid_CellContentClick or
                        // grid_CellValueChanged promotes the row to black.
                        row.Cells[FIELD_COLUMN].ReadOnly = true;
                        row.Visible = showGreenDimensions;
                        break;
                    }
                }
            }

        bool IsGreenRow(int row)
            {
            return grid.Rows[row].DefaultCellStyle.ForeColor == Color.Green;
            }

        /// <summary>
        /// True when a green row's time text is not empty, its measure text is not None, its box is
        /// checked, or its caption differs from the arg's FieldName. A row without a DimensionArgs
        /// tag gives false.
        /// </summary>
        bool GreenRowGotData(int row)
            {
            DimensionArgs dim = grid.Rows[row].Tag as DimensionArgs;
            if (dim == null)
                return false;

            // These are the fields that matter: if the user changed any of these, the GREEN field
            // can no longer be considered to be a new database field missing.
            return
                (string)grid[TIME_COLUMN, row].Value != string.Empty ||

                (string)grid[MEASURE_COLUMN, row].Value != "None" ||

                (bool)grid[DIMENSION_COLUMN, row].Value == true ||

                (string)grid[FIELD_COLUMN, row].Value != dim.FieldName;
            }

        /// <summary>
        /// Numeric is tested first, so a field flagged both numeric and time gets a numeric icon. A
        /// field with none of the three flags gets no image.
        /// </summary>
        Image GetImage(DimensionArgs dim, bool onServer)
            {
            if (dim.IsNumeric)
                {
                if (onServer)
                    return ResourceExtractor.GetImage("ISM.Metadata.dimension_measures_small.png");
                else
                    return ResourceExtractor.GetImage("ISM.Metadata.dimension_numeric_small.png");
                }

            if (dim.IsTime)
                return ResourceExtractor.GetImage("ISM.Metadata.dimension_time_small.png");

            if (dim.IsTextual)
                return ResourceExtractor.GetImage("ISM.Metadata.dimension_default_small.png");

            return null;
            }

        /// <summary>
        /// Joins the chosen time levels with ", " in a fixed order; for example, calendar plus
        /// weeks gives "Calendar, Weeks". A non-time field gives an empty string, which is what its
        /// time cell shows, and a time field with nothing chosen gives "None".
        /// </summary>
        string GetDisplayTimeText(bool isTime, bool hasCalendar, bool hasMonths, bool hasWeeks, bool hasWeekdays, bool hasHours)
            {
            if (isTime == false)
                return string.Empty;
            
            string text = string.Empty;

            if (hasCalendar == true)
                text = "Calendar";

            if (hasMonths == true)
                {
                if (text == string.Empty)
                    text = "Months";
                else
                    text += ", Months";
                }

            if (hasWeeks == true)
                {
                if (text == string.Empty)
                    text = "Weeks";
                else
                    text += ", Weeks";
                }

            if (hasWeekdays == true)
                {
                if (text == string.Empty)
                    text = "Weekdays";
                else
                    text += ", Weekdays";
                }

            if (hasHours == true)
                {
                if (text == string.Empty)
                    text = "Hours";
                else
                    text += ", Hours";
                }

            if (string.IsNullOrEmpty(text))
                return "None";

            return text;
            }

        string GetDisplayTimeText(DimensionArgs dimArgs)
            {
            return GetDisplayTimeText(dimArgs.IsTime, dimArgs.HasCalendar, dimArgs.HasMonths, dimArgs.HasWeeks, dimArgs.HasWeekDays, dimArgs.HasHours);
            }

        /// <summary>
        /// Joins the chosen aggregations in the order Min, Max, Sum, Avg, Count (duplicates),
        /// Count. HasCount shows as "Count (duplicates)" and HasDistinctCount as "Count". For
        /// example, Min plus distinct count gives "Min, Count", and nothing chosen gives "None",
        /// the value GreenRowGotData compares against.
        /// </summary>
        string GetDisplayMeasureText(bool hasMin, bool hasMax, bool hasSum, bool hasAvg, bool hasCount, bool hasDistinctCount)
            {
            string text = string.Empty;

            if (hasMin == true)
                text = "Min";

            if (hasMax == true)
                {
                if (text == string.Empty)
                    text = "Max";
                else
                    text += ", Max";
                }

            if (hasSum == true)
                {
                if (text == string.Empty)
                    text = "Sum";
                else
                    text += ", Sum";
                }

            if (hasAvg == true)
                {
                if (text == string.Empty)
                    text = "Avg";
                else
                    text += ", Avg";
                }

            if (hasCount == true)
                {
                if (text == string.Empty)
                    text = "Count (duplicates)";
                else
                    text += ", Count (duplicates)";
                }

            if (hasDistinctCount == true)
                {
                if (text == string.Empty)
                    text = "Count";
                else
                    text += ", Count";
                }

            if (string.IsNullOrEmpty(text))
                return "None";

            return text;
            }

        string GetDisplayMeasureText(DimensionArgs dimArgs)
            {
            return GetDisplayMeasureText(dimArgs.HasMin, dimArgs.HasMax, dimArgs.HasSum, dimArgs.HasAvg, dimArgs.HasCount,dimArgs.HasDistinctCount);
            }

        string GetFieldName(int rowIndex)
            {
            // Past the last row this returns an empty string rather than null.
            if (rowIndex >= RowNum)
                return string.Empty;

            return (string)GetRowFromGrid(rowIndex).Cells[FIELD_COLUMN].Value;
            }

        string GetBaseColumnName(int rowIndex)
            {
            if (rowIndex >= RowNum)
                return string.Empty;

            return (string)GetRowFromGrid(rowIndex).Cells[BASE_COLUMN_COLUMN].Value;
            }

        /// <summary>
        /// Decides which popup a data cell opens. Checkbox cells give NONE, time cells give TIME,
        /// and measure cells go by field type (numeric, then textual, then time); headers (row -1)
        /// give HEADER_* values. A measure cell whose arg has none of the type flags falls through
        /// to NONE.
        /// </summary>
        CELL_TYPES GetCellType(int col,int row,DimensionArgs dimArgs)
            {
            if (col == DIMENSION_COLUMN)
                {
                if (row == HEADER_ROW)
                    return CELL_TYPES.HEADER_DIMENSION;
                else
                    return CELL_TYPES.NONE;
                }

            if (col == TIME_COLUMN)
                {
                if (row == HEADER_ROW)
                    return CELL_TYPES.HEADER_TIME;
                else
                    return CELL_TYPES.TIME;
                }

            if (col == MEASURE_COLUMN)
                {
                if (row == HEADER_ROW)
                    return CELL_TYPES.HEADER_MEASURE;

                if (dimArgs.IsNumeric == true)
                    return CELL_TYPES.NUMERIC_MEASURE;

                if (dimArgs.IsTextual == true)
                    return CELL_TYPES.TEXT_MEASURE;

                if (dimArgs.IsTime == true)
                    return CELL_TYPES.TIME_MEASURE;
                }

            return CELL_TYPES.NONE;
            }

        /// <summary>
        /// True for a red row's checkbox, measure and time cells. Painting then falls back to the
        /// grid's default drawing, and clicks on these cells open nothing.
        /// </summary>
        bool IsRedUnallowedCell(int col,int row)
            {
            if (row < 0)
                return false;
            
            if (grid.Rows[row].DefaultCellStyle.ForeColor != Color.Red)
                return false;

            return (col == DIMENSION_COLUMN || col == MEASURE_COLUMN || col == TIME_COLUMN);
            }

        /// <summary>
        /// True for the measure cell of a time field; IsMouseOverComboCheckBox uses this to keep
        /// such cells from opening a popup.
        /// </summary>
        bool IsTimeMeasureCell(int col,int row)
            {
            if (col != MEASURE_COLUMN)
                return false;

            if (row == HEADER_ROW)
                return false;

            DimensionArgs dim = grid.Rows[row].Tag as DimensionArgs;

            return dim.IsTime;
            }

        /// <summary>
        /// Mouse is over a combo or a checkbox, or a submenu, but not any other item
        /// </summary>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        bool IsMouseOverComboCheckBox(int col, int row)
            {
            // The result depends only on the cell, not on where the mouse is. Tests run in this
            // order: header, time-measure cell, empty choices list, red row (only the choices cell
            // allowed), then measure, time or choices for all other rows. The checkbox column
            // always gives false, because the grid handles it itself.
            if (row == HEADER_ROW)
                return false;

            // Exclude time measures
            if (IsTimeMeasureCell(col, row))
                return false;


            // EXCLUDE rows that have no matching green to remap to
            if (col == BASE_COLUMN_CHOICES_COLUMN)
                {
                DimensionArgs dim = grid.Rows[row].Tag as DimensionArgs;

                if (BaseColumnComboHasElements(dim) == false)
                    return false;
                }


            // Red and black rows reach this point for the choices column, because
            // BaseColumnComboHasElements rejects every other color.
            DimensionArgs row_dim = grid.Rows[row].Tag as DimensionArgs;

            // For red rows only the basecolumn choice COMBO is usable. 
            if (row_dim.Color == DimensionArgs.COLORS.RED)
                {
                if (col == BASE_COLUMN_CHOICES_COLUMN)
                    return true;

                return false;
                }


            if (col == MEASURE_COLUMN ||
                col == TIME_COLUMN ||
                col == BASE_COLUMN_CHOICES_COLUMN)
                return true;

            return false;
            }

        /// <summary>
        /// Time columns can be non time fields, in which case the time columns is left blank
        /// </summary>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        bool IsMouseOverTimeColumnButNotTimeField(int col, int row)
            {
            // The header row and other columns give false; otherwise the result is true when the
            // row's arg is not a time field.
            if (col != TIME_COLUMN || row < 0)
                return false;

            DimensionArgs dim = grid.Rows[row].Tag as DimensionArgs;

            if (dim.IsTime == false)
                return true;

            return false;
            }

        void ResetCurrentMouseCell()
            {
            // -5 matches no row or column, including the header row -1, so grid_CellPainting draws
            // no cell as hovered.
            _currentEnteredRow = -5;
            _currentEnteredCol = -5;
            }

        /// <summary>
        /// Reads the five time nodes by position, because the INDEX_HAS_* values follow _timeTree's
        /// order, so changing one means changing the other. The text goes into the cell that
        /// grid_CellMouseClick recorded.
        /// </summary>
        void SaveTimeCell()
            {
            // Write back information to DimensionArgs
            _editedField.HasCalendar = _popuptree.Tree.Nodes[INDEX_HAS_CALENDAR].Checked;
            _editedField.HasMonths = _popuptree.Tree.Nodes[INDEX_HAS_MONTHS].Checked;
            _editedField.HasWeekDays = _popuptree.Tree.Nodes[INDEX_HAS_WEEKDAYS].Checked;
            _editedField.HasWeeks = _popuptree.Tree.Nodes[INDEX_HAS_WEEKS].Checked;
            _editedField.HasHours = _popuptree.Tree.Nodes[INDEX_HAS_HOURS].Checked;

            // Write back visual
            grid[_currentDropDownCol, _currentDropDownRow].Value =
                 GetDisplayTimeText(_editedField);
            }

        /// <summary>
        /// Only the two count nodes exist in _timeMeasureTree, so only those flags are read. The
        /// arg's other aggregations are kept and still appear in the rebuilt text.
        /// </summary>
        void SaveTimeMeasure()
            {
            // Write back information to DimensionArgs
            _editedField.HasCount = _popuptree.Tree.Nodes[INDEX_HAS_COUNT].Checked;
            _editedField.HasDistinctCount = _popuptree.Tree.Nodes[INDEX_HAS_DISTINCT_COUNT].Checked;
            

            // Write back visual
            grid[_currentDropDownCol, _currentDropDownRow].Value =
                 GetDisplayMeasureText(
                _editedField.HasMin,
                _editedField.HasMax,
                _editedField.HasSum,
                _editedField.HasAvg, _editedField.HasCount, _editedField.HasDistinctCount);
            }



        /// <summary>
        /// Same two count nodes as for time measures; any Min, Max, Sum or Avg flags already set
        /// stay as they are.
        /// </summary>
        void SaveTextMeasure()
            {
            // Write back information to DimensionArgs
            _editedField.HasCount = _popuptree.Tree.Nodes[INDEX_HAS_COUNT].Checked;
            _editedField.HasDistinctCount = _popuptree.Tree.Nodes[INDEX_HAS_DISTINCT_COUNT].Checked;
            
            // Write back visual
            grid[_currentDropDownCol, _currentDropDownRow].Value = 
                GetDisplayMeasureText(
                _editedField.HasMin,
                _editedField.HasMax,
                _editedField.HasSum,
                _editedField.HasAvg,_editedField.HasCount,_editedField.HasDistinctCount);
            }

        /// <summary>
        /// Reads all six nodes in _numericMeasureTree order: the counts at 0 and 1, then Min, Max,
        /// Sum and Average.
        /// </summary>
        void SaveNumericMeasure()
            {
            // Write back information to DimensionArgs
            _editedField.HasCount = _popuptree.Tree.Nodes[INDEX_HAS_COUNT].Checked;
            _editedField.HasDistinctCount = _popuptree.Tree.Nodes[INDEX_HAS_DISTINCT_COUNT].Checked;
            _editedField.HasMin = _popuptree.Tree.Nodes[INDEX_HAS_MIN].Checked;
            _editedField.HasMax = _popuptree.Tree.Nodes[INDEX_HAS_MAX].Checked;
            _editedField.HasSum = _popuptree.Tree.Nodes[INDEX_HAS_SUM].Checked;
            _editedField.HasAvg = _popuptree.Tree.Nodes[INDEX_HAS_AVG].Checked;

            // Write back visual
            grid[_currentDropDownCol, _currentDropDownRow].Value = 
                GetDisplayMeasureText(
                _editedField.HasMin,
                _editedField.HasMax,
                _editedField.HasSum,
                _editedField.HasAvg,_editedField.HasCount,_editedField.HasDistinctCount);
            }
        
        /// <summary>
        /// Writes back combo choices to edited dimension
        /// </summary>
        void SaveComboChoicesBackToDimensionProperties()
            {
            // _currentCellType was set by grid_CellMouseClick when the popup opened, so the save
            // matches the tree that was shown. Header types fall through without saving.
            switch (_currentCellType)
                {
                case CELL_TYPES.NONE:
                    return;

                case CELL_TYPES.TIME:
                    SaveTimeCell();
                    break;

                case CELL_TYPES.NUMERIC_MEASURE:
                    SaveNumericMeasure();
                    break;

                case CELL_TYPES.TEXT_MEASURE:
                    SaveTextMeasure();
                    break;

               case CELL_TYPES.TIME_MEASURE:
                    SaveTimeMeasure();
                    break;
                }
            }

        /// <summary>
        /// Returns the problems found, in three stages: duplicate base columns (edit and replace
        /// modes only), then empty or duplicate captions, then red and green rows. Each stage
        /// returns early once it finds something.
        /// </summary>
        public List<MISSING_VERIFICATIONS> MissingVerifications(bool showRedDimensionsNotification, bool showGreenDimensionsNotification)
            {
            List<MISSING_VERIFICATIONS> errors = new List<MISSING_VERIFICATIONS>();
            List<string> fieldNames = new List<string>();

            // This is never set to true in this method, so the duplicate-caption test always runs.
            bool dontCheckDuplicateFields = false;

            // Do this check for editing wizard only
            List<string> basecolumns=new List<string>();
            // Cells without a value are skipped, and values are compared trimmed and lower-cased,
            // so "Sales" and " sales" collide. The first collision returns a list holding only
            // DUPLICATE_BASE_COLUMNS.
            if (_mode == MasterWizardData.MODES.EDIT || _mode == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
                {
                foreach (DataGridViewRow row in this.grid.Rows)
                    {
                    if (row.Cells[BASE_COLUMN_CHOICES_COLUMN].Value == null)
                        continue;
                    string value = ((string)row.Cells[BASE_COLUMN_CHOICES_COLUMN].Value).Trim().ToLower();
                    if (basecolumns.Contains(value))
                        {
                        errors.Add(MISSING_VERIFICATIONS.DUPLICATE_BASE_COLUMNS);
                        return errors;
                        }

                    basecolumns.Add(value);
                    }
                
                
                }


            foreach (DataGridViewRow row in this.grid.Rows)
                {
                // A null caption counts as empty. Comparisons use trimmed lower case, so "Region"
                // and "region " are duplicates.
                string fieldName = row.Cells[FIELD_COLUMN].Value == null ? string.Empty : ((string)row.Cells[FIELD_COLUMN].Value).Trim().ToLower();
                if (fieldName == null || fieldName == string.Empty)
                    {
                    errors.Add(MISSING_VERIFICATIONS.EMPTY_FIELD_NAMES);
                    }

                if (dontCheckDuplicateFields == false &&
                    fieldName != null &&
                    fieldNames.Contains(fieldName.ToLower().Trim()))
                    {
                    errors.Add(MISSING_VERIFICATIONS.DUPLICATE_FIELD_NAMES);
                    }
                else
                    {
                    // A caption is recorded only the first time it is seen.
                    fieldNames.Add(fieldName.ToLower().Trim());
                    }

                // The scan stops when exactly two entries are in the list after a row. For
                // example, captions "a", "" and "a": row 2 adds EMPTY_FIELD_NAMES, row 3 adds
                // DUPLICATE_FIELD_NAMES, and the scan stops with both.
                if (errors.Count == 2)
                    break;
                }

            // Caption errors are returned before any colors are checked, so REDS and GREENS appear
            // only when every caption is present and unique.
            if (errors.Count > 0)
                return errors;


            
            foreach (DataGridViewRow row in this.grid.Rows)
                {
                // Each color is added at most once, so this loop returns at most REDS and GREENS.
                // A red row adds nothing when red notifications are off.
                if (row.DefaultCellStyle.ForeColor == Color.Red && showRedDimensionsNotification==true)
                    {
                    if (!errors.Contains(MISSING_VERIFICATIONS.REDS))
                        errors.Add(MISSING_VERIFICATIONS.REDS);
                    }
                else if (row.DefaultCellStyle.ForeColor == Color.Green)
                    {
                    if (showGreenDimensionsNotification == true && !errors.Contains(MISSING_VERIFICATIONS.GREENS))
                        errors.Add(MISSING_VERIFICATIONS.GREENS);
                    }

                if (errors.Count == 2)
                    break;
                }

            // An empty result becomes [NONE], so callers always receive at least one entry.
            if (errors.Count == 0)
                errors.Add(MISSING_VERIFICATIONS.NONE);

            return errors;
            }


        /// <summary>
        /// Nodes can be checked by clicking and have no expansion box, since every list is flat.
        /// </summary>
        void AddNodeToTree(List<TreeNode> nodes, string text)
            {
            TreeNode node = new TreeNode(text);
            node.AllowUserCheck = true;
            node.AutoCheckOnClick = true;
            node.DrawNodeExpansionbox = false;
            nodes.Add(node);
            }

        void CreateTreeTemplates()
            {
            // Node order is the index contract with INDEX_HAS_*: in the time tree, Calendar is 0
            // and Hours is 4. Every measure tree starts with Count (duplicates) at 0 and Count at
            // 1, and the numeric tree adds Min 2, Max 3, Sum 4 and Average 5.
            _timeTree = new List<TreeNode>();
            AddNodeToTree(_timeTree, "Calendar");
            AddNodeToTree(_timeTree, "Months");
            AddNodeToTree(_timeTree, "Weeks");
            AddNodeToTree(_timeTree, "Weekdays");
            AddNodeToTree(_timeTree, "Hours");

           


            _textMeasureTree = new List<TreeNode>();
            AddNodeToTree(_textMeasureTree, "Count (duplicates)");
            AddNodeToTree(_textMeasureTree, "Count");

            _timeMeasureTree = new List<TreeNode>();
            AddNodeToTree(_timeMeasureTree, "Count (duplicates)");
            AddNodeToTree(_timeMeasureTree, "Count");

            _numericMeasureTree = new List<TreeNode>();
            AddNodeToTree(_numericMeasureTree, "Count (duplicates)");
            AddNodeToTree(_numericMeasureTree, "Count");
            AddNodeToTree(_numericMeasureTree, "Min");
            AddNodeToTree(_numericMeasureTree, "Max");
            AddNodeToTree(_numericMeasureTree, "Sum");
            AddNodeToTree(_numericMeasureTree, "Average");
            }

        /// <summary>
        /// Must run after the template nodes are added to the popup, because it indexes into
        /// tree.Nodes.
        /// </summary>
        void SetTreeCheckedNodesForTimeColumn(SITree tree, DimensionArgs fieldProperties)
            {
            tree.Nodes[INDEX_HAS_CALENDAR].Checked = fieldProperties.HasCalendar;
            tree.Nodes[INDEX_HAS_MONTHS].Checked = fieldProperties.HasMonths;
            tree.Nodes[INDEX_HAS_WEEKS].Checked = fieldProperties.HasWeeks;
            tree.Nodes[INDEX_HAS_WEEKDAYS].Checked = fieldProperties.HasWeekDays;
            tree.Nodes[INDEX_HAS_HOURS].Checked = fieldProperties.HasHours;
            }

        void SetTreeCheckedNodesForTimeMeasure(SITree tree, DimensionArgs fieldProperties)
            {
            tree.Nodes[INDEX_HAS_COUNT].Checked = fieldProperties.HasCount;
            tree.Nodes[INDEX_HAS_DISTINCT_COUNT].Checked = fieldProperties.HasDistinctCount;
            }

        void SetTreeCheckedNodesForTextualMeasure(SITree tree, DimensionArgs fieldProperties)
            {
            tree.Nodes[INDEX_HAS_COUNT].Checked = fieldProperties.HasCount;
            tree.Nodes[INDEX_HAS_DISTINCT_COUNT].Checked = fieldProperties.HasDistinctCount;
            }

        /// <summary>
        /// The reverse of SaveNumericMeasure: checks the six nodes from the arg's flags.
        /// </summary>
        void SetTreeCheckedNodesForNumericMeasure(SITree tree, DimensionArgs fieldProperties)
            {
            tree.Nodes[INDEX_HAS_MIN].Checked = fieldProperties.HasMin;
            tree.Nodes[INDEX_HAS_MAX].Checked = fieldProperties.HasMax;
            tree.Nodes[INDEX_HAS_SUM].Checked = fieldProperties.HasSum;
            tree.Nodes[INDEX_HAS_AVG].Checked = fieldProperties.HasAvg;
            tree.Nodes[INDEX_HAS_COUNT].Checked = fieldProperties.HasCount;
            tree.Nodes[INDEX_HAS_DISTINCT_COUNT].Checked = fieldProperties.HasDistinctCount;
            }

        /// <summary>
        /// Fills the popup tree with the correct options depending on the type of data of the field
        /// Returns if the popup should really be shown, some types don't have anything to popup
        /// with.
        /// </summary>
        bool SetCurrentTreeByCellType()
            {
            // Adds the template for _currentCellType and checks its nodes from _editedField. NONE
            // and header types add nothing and return false, so OpenCombo shows no popup.
            switch (_currentCellType)
                {
                case CELL_TYPES.TIME:
                    _popuptree.Tree.Nodes.AddRange(_timeTree.ToArray());
                    SetTreeCheckedNodesForTimeColumn(_popuptree.Tree, _editedField);
                    return true;

                case CELL_TYPES.TIME_MEASURE:
                    _popuptree.Tree.Nodes.AddRange(_timeMeasureTree.ToArray());
                    SetTreeCheckedNodesForTimeMeasure(_popuptree.Tree, _editedField);
                    return true;


                case CELL_TYPES.NUMERIC_MEASURE:
                    _popuptree.Tree.Nodes.AddRange(_numericMeasureTree.ToArray());
                    SetTreeCheckedNodesForNumericMeasure(_popuptree.Tree, _editedField);
                    return true;

                case CELL_TYPES.TEXT_MEASURE:
                    _popuptree.Tree.Nodes.AddRange(_textMeasureTree.ToArray());
                    SetTreeCheckedNodesForTextualMeasure(_popuptree.Tree, _editedField);
                    return true;
               }

            return false;
            }

        bool BaseColumnComboHasElements(DimensionArgs dim)
            {
            // Only red or black args that have not been remapped in either direction can choose a
            // new base column, and only when GetBaseColumnsList finds at least one unmapped green
            // arg of the same type. So green rows never show the choices arrow.
            if (dim.Color != DimensionArgs.COLORS.RED && dim.Color != DimensionArgs.COLORS.BLACK)
                return false;

            if (dim.WasOverriden == true ||
                dim.OldDimensionArgs != null)
                return false;

            List<string> basecolumns = GetBaseColumnsList(dim);
            if (basecolumns == null || basecolumns.Count == 0)
                return false;

            return true;
            }

         /// <summary>
         /// Uses the same filter as BaseColumnComboHasElements, then adds one plain node per
         /// candidate base column in the sorted order. PopupClosed reads the text of the single
         /// selected node as the chosen base column.
         /// </summary>
         bool SetCurrentBaseColumnTree(DimensionArgs dim)
            {
            if (dim.Color != DimensionArgs.COLORS.RED && dim.Color != DimensionArgs.COLORS.BLACK)
                return false;

            if (dim.WasOverriden == true ||
                dim.OldDimensionArgs != null)
                return false;

            List<string> basecolumns = GetBaseColumnsList(dim);

            if (basecolumns == null)
                return false;

            List<TreeNode> nodes = new List<TreeNode>();


            foreach (string baseColumn in basecolumns)
                {
                TreeNode node = new TreeNode(baseColumn);
                nodes.Add(node);
                }

            _popuptree.Tree.Nodes.AddRange(nodes.ToArray());

            return true;
            }



        /// <summary>
        /// Shows the popup for a clicked cell. grid_CellMouseClick must set _editedField and
        /// _currentCellType first, because the tree is filled from them.
        /// </summary>
        void OpenCombo(int colIndex,int rowIndex)
            {
            // Already open don't reopen
            if (_popuptree != null &&
                _popuptree.IsShown == true)
                return;

            // The time cell of a non-time field has nothing to choose from.
            if (colIndex == TIME_COLUMN && _editedField.IsTime == false)
                return;


            // The bounds are converted to screen coordinates, and PopupBounds returns them so the
            // popup is placed at the cell.
            _rect = grid.GetCellDisplayRectangle(colIndex, rowIndex, true);
            _rect.Location = grid.PointToScreen(_rect.Location);

            // The popup is created once and reused. Its owner window is the hosting form when that
            // form implements IPopupOwnerWindow, otherwise the environment window; Dispose
            // releases it.
            if (_popuptree == null)
                {
                IPopupOwnerWindow skin = _env.GetEnvironmentWindow();
                Form form = this.FindForm();
                if (form is IPopupOwnerWindow)
                    skin = form as IPopupOwnerWindow;

                _popuptree = new PopupTree(this,skin);
                _popuptree.Tree.ImageSize = Size.Empty;
                
                }
            
            grid.Cursor = Cursors.Default;

            // Checkboxes are drawn for every list except the base-column choices, and PopupClosed
            // uses this flag to tell a multi-choice save from a remapping pick.
            _popuptree.Tree.DrawCheckBoxes = colIndex != BASE_COLUMN_CHOICES_COLUMN;
            _popuptree.Tree.BeginUpdate();
            // Nodes from the previous opening are removed inside BeginUpdate/EndUpdate, so the
            // tree redraws once.
            _popuptree.Tree.Nodes.Clear();


            bool show;

            // Red Items only happen when you refresh basecolumn
            if (colIndex == BASE_COLUMN_CHOICES_COLUMN)
                {
                show = SetCurrentBaseColumnTree(grid.Rows[rowIndex].Tag as DimensionArgs);
                }
            
            // regular item
            else
                {
                show = SetCurrentTreeByCellType();
                }

            _popuptree.Tree.EndUpdate();

            // Nothing is shown when the fill method returned false.
            if (show == true)
                _popuptree.ShowPopup();
    }   
        }
    }
