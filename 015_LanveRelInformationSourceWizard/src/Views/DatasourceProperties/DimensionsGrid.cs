/*
 * Hosts the grid as a UserControl that serves as IPopupOwner for the drop-down PopupTree, and
 * handles the grid's mouse, paint and value events. Enter and leave events track the hovered cell,
 * which drives the hand cursor and the combo arrows. A left click records the drop-down cell,
 * _editedField and _currentCellType and then opens the popup; PopupClosed either saves the checked
 * choices or, for a base-column pick, remaps a red or black arg onto a green one. Right-click
 * menus change both the DimensionArgs list and the row cells in bulk. Green rows turn black once
 * the user checks or edits them, and each promotion re-sorts the grid.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using LanveRel.Visualization.CustomControls;

using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES;
using DevComponents.DotNetBar.Controls;
using Prism.Runtime.Common.Resources;
using TreeNode = LanveRel.Visualization.Canvas.GraphicElements.TreeNode;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
    {
    public partial class DimensionsGrid : UserControl,IPopupOwner
        {
        /// <summary>
        /// Column indices in the order the designer adds the columns; changing that order means
        /// changing these.
        /// </summary>
        const int IMAGE_COLUMN = 0;
        const int FIELD_COLUMN = 1;
        const int BASE_COLUMN_CHOICES_COLUMN = 2;
        const int DIMENSION_COLUMN=3;
        const int MEASURE_COLUMN = 4;
        const int TIME_COLUMN = 5;
        const int BASE_COLUMN_COLUMN = 6;

        /// <summary>
        /// The RowIndex the grid reports for column header cells.
        /// </summary>
        const int HEADER_ROW = -1;


        /// <summary>
        /// The cell under the mouse. grid_CellMouseEnter sets it, and it is reset to -5 on leave
        /// and after a popup closes; -5 matches no real cell.
        /// </summary>
        int _currentEnteredRow = -5;
        int _currentEnteredCol = -5;
        /// <summary>
        /// The cell whose popup is open, recorded on click. The Save* methods write the new text
        /// back into this cell.
        /// </summary>
        int _currentDropDownRow = -5;
        int _currentDropDownCol = -5;
        string _provider=string.Empty;

        /// <summary>
        /// Created once in the constructor and passed to every grid.Sort.
        /// </summary>
        RowsComparer _rowComparer;
        /// <summary>
        /// Set only by InitEdit on a server source. It turns off the hover cursor, the combo arrows
        /// and the right-click cell menus, while IsOLAP reads colTime's visibility instead.
        /// </summary>
        bool _isOlap;

        /// <summary>
        /// The kind of popup a clicked cell gets; see GetCellType.
        /// </summary>
        enum CELL_TYPES
            {
                NONE,TIME_MEASURE,TEXT_MEASURE,NUMERIC_MEASURE,TIME,
                HEADER_DIMENSION,HEADER_TIME,HEADER_MEASURE,
            }

        /// <summary>
        /// The type of the cell whose popup is open. PopupClosed resets it to NONE.
        /// </summary>
        CELL_TYPES _currentCellType=CELL_TYPES.NONE;

        /// <summary>
        /// NEW until InitEdit sets EDIT. AddRow, MissingVerifications and ShowToolTip branch on it.
        /// </summary>
        MasterWizardData.MODES _mode = MasterWizardData.MODES.NEW;

        /// <summary>
        /// The args shown in the grid, shared by reference with the caller; BlackToGreen appends
        /// clones to it.
        /// </summary>
        List<DimensionArgs> _dimensionArgsList;
        /// <summary>
        /// False until an Init call finishes. The mouse and paint handlers return early while it is
        /// false.
        /// </summary>
        bool _wasInitialized = false;

        /// <summary>
        /// The arg of the clicked cell, taken from GetRow. The save and remapping code read and
        /// write it after the popup closes.
        /// </summary>
        DimensionArgs _editedField;

        /// <summary>
        /// Created on the first OpenCombo call and disposed in Dispose.
        /// </summary>
        PopupTree _popuptree;

        /// <summary>
        /// Node positions in the measure trees built by CreateTreeTemplates.
        /// </summary>
        const int INDEX_HAS_COUNT = 0;
        const int INDEX_HAS_DISTINCT_COUNT = 1;
        const int INDEX_HAS_MIN = 2;
        const int INDEX_HAS_MAX = 3;
        const int INDEX_HAS_SUM = 4;
        const int INDEX_HAS_AVG = 5;

        /// <summary>
        /// Node positions in the time tree built by CreateTreeTemplates.
        /// </summary>
        const int INDEX_HAS_CALENDAR=0;
        const int INDEX_HAS_MONTHS=1;
        const int INDEX_HAS_WEEKS = 2;
        const int INDEX_HAS_WEEKDAYS = 3;
        const int INDEX_HAS_HOURS = 4;

        /// <summary>
        /// Template node lists; SetCurrentTreeByCellType adds one of them to the popup each time it
        /// opens.
        /// </summary>
        List<TreeNode> _timeTree;
        List<TreeNode> _textMeasureTree;
        List<TreeNode> _numericMeasureTree;
        List<TreeNode> _timeMeasureTree;
        TreeNode _treeNode;

        /// <summary>
        /// Built by CreateMenus and shown by OpenMenu.
        /// </summary>
        PrismMenu _menuDimension;
        PrismMenu _menuMeasure;
        PrismMenu _menuTime;

        /// <summary>
        /// Popup bounds in screen coordinates, set by OpenCombo and exposed through PopupBounds.
        /// </summary>
        Rectangle _rect;



        public DimensionsGrid()
            {
            InitializeComponent();

            // Replaces the designer's grid line color with light gray.
            grid.GridColor = Color.FromArgb(255, 225, 225, 225);

            _rowComparer = new RowsComparer();
            }

        /// <summary>
        /// True when the time column is hidden, which both Init methods do for server sources. So
        /// after InitNew it can be true while _isOlap is false.
        /// </summary>
        public bool IsOLAP
            {
                get { return !this.colTime.Visible; }
            }

        public string Provider
            {
            get { return _provider; }
            set { _provider = value; }
            }

        /// <summary>
        /// A callback function to release the popup
        /// </summary>
        public void PopupClosed(EventHandler afterUpdateCallback)
            {
            // DrawCheckBoxes, set by OpenCombo, tells which kind of popup closed: a checked list
            // for time or measures, or the single-choice base-column list.
            if (_popuptree.Tree.DrawCheckBoxes)
                {
                // If this combo was a time field or measure field, save the checked items in the combo
                // back to the dimension properties.
                if (_currentCellType != CELL_TYPES.NONE)
                    SaveComboChoicesBackToDimensionProperties();
                }
            else
                {
                // The mouse was over the base column cell, we need to check if the user selected one of the
                // green items.
                if (_popuptree.Tree.SelectedNodes.Count == 1)
                    {
                    // The node text is a green arg's base column, because SetCurrentBaseColumnTree
                    // lists only those.
                    string selectedName = _popuptree.Tree.SelectedNodes.FocusedNode.Text;

                    // Find matching green row 
                    DataGridViewRow rowTo= GetRowFromGrid(selectedName, DimensionArgs.COLORS.GREEN);
                    DimensionArgs dimTo=rowTo.Tag as DimensionArgs;

                    // Find the visual row that represents the red row represented by _editedField. 
                    DataGridViewRow rowFrom = GetRowFromGrid(_editedField.BaseColumn, _editedField.Color);

                    // _editedField is the red or black arg whose choices cell was clicked;
                    // BaseColumnComboHasElements lets no other color open this list.
                    DimensionArgs dimFrom = _editedField;

                    // copy visual and field properties
                    UpdateNewBaseColumnSelection(dimFrom, rowFrom,dimTo, rowTo);
                    }
                }

            // reset combo type to none
            _currentCellType = CELL_TYPES.NONE;

            // The next CellMouseEnter sets the hover cell again.
            ResetCurrentMouseCell();
            }


        /// <summary>
        /// IPopup interface, called to determine popup coordinates
        /// </summary>
        public Rectangle PopupBounds
            {
            get
                {
                return _rect;
                }
            set { _rect = value; }
            }


        /// <summary>
        /// Hides the tooltip, clears the hover cell and, for combo cells, restores the cursor and
        /// repaints the cell so its arrow loses the hover look.
        /// </summary>
        private void grid_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
            {
            if (_wasInitialized == false)
                return;

            // tooltip
            HideToolTip(e.ColumnIndex, e.RowIndex);

            ResetCurrentMouseCell();

            // Refresh the cell
            if (IsMouseOverComboCheckBox(e.ColumnIndex, e.RowIndex))
                {
                grid.Cursor = Cursors.Default;
                grid.Invalidate(grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true));
                }
            }

        private void grid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
            {
            }

        /// <summary>
        /// Records the hover cell before asking for a repaint, so grid_CellPainting draws that
        /// cell's arrow as hovered.
        /// </summary>
        private void grid_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
            {
            if (_wasInitialized == false)
                return;

            _currentEnteredRow = e.RowIndex;
            _currentEnteredCol = e.ColumnIndex;

            ShowToolTip(e.ColumnIndex, e.RowIndex);

            // The time cell of a non-time field gets no hand cursor.
            if (IsMouseOverTimeColumnButNotTimeField(_currentEnteredCol, _currentEnteredRow))
                return;

            if (_isOlap == false && IsMouseOverComboCheckBox(_currentEnteredCol, _currentEnteredRow))
                {
                grid.Cursor = Cursors.Hand;

                grid.Invalidate(grid.GetCellDisplayRectangle(_currentEnteredCol, _currentEnteredRow, true));
                }
            }

        /// <summary>
        /// Paints every data cell itself, except the locked cells of red rows, which keep the
        /// default painting.
        /// </summary>
        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
            {
            // Header cells, and all cells before initialization, keep the default painting.
            if ((_wasInitialized == false) ||
                (e.RowIndex == HEADER_ROW))
                return;

            // Do not paint red cells free back color
            if (IsRedUnallowedCell(e.ColumnIndex, e.RowIndex))
                return;

            // only for time measures we won't paint anything
            if (IsMouseOverTimeColumnButNotTimeField(e.ColumnIndex, e.RowIndex))
                {
                (grid.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewTextBoxCell).Value = string.Empty;
                // The time cell of a non-time field has its value forced to empty during painting
                // and is drawn without an arrow.
                e.Paint(e.CellBounds, DataGridViewPaintParts.All);
                e.Handled = true;
                return;
                }

            // Repaint
            e.Paint(e.CellBounds, DataGridViewPaintParts.All);

            // now if combo is mouse over, draw the combo
            if (IsMouseOverComboCheckBox(e.ColumnIndex, e.RowIndex))
                {
                // see which item in combo it is
                MouseStatus status = MouseStatus.NOT_OVER_RECT;

                // Every combo cell gets an arrow; only the one under the mouse is drawn as
                // hovered.
                if (_currentEnteredRow == e.RowIndex && _currentEnteredCol == e.ColumnIndex)
                    status = MouseStatus.OVER_RECT;

                if (_isOlap == false)
                    {
                    CommonDrawingFunctions.DrawSimpleComboArrow(e.Graphics, e.CellBounds, status, false);
                    }
                }

            // Handled stops the grid from painting the cell a second time over the arrow.
            e.Handled = true;
            }

        /// <summary>
        /// Right-clicking a header opens that column's bulk menu, even on server sources; OpenMenu
        /// does nothing for the other columns.
        /// </summary>
        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
            {
            if (e.Button != System.Windows.Forms.MouseButtons.Right)
                return;

            // open menu
            OpenMenu(e.ColumnIndex);
            }

        /// <summary>
        /// A left click on a combo cell records the cell, fetches its arg and cell type, and only
        /// then opens the popup, because OpenCombo and later PopupClosed read all three. A right
        /// click on a data cell opens the column's bulk menu, except when _isOlap is set.
        /// </summary>
        private void grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
            {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                if (_wasInitialized == false)
                    return;

                // Do not paint red cells free back color
                if (IsRedUnallowedCell(e.ColumnIndex, e.RowIndex))
                    return;
                
                // now if combo is mouse over, draw the combo
                if (!IsMouseOverComboCheckBox(e.ColumnIndex, e.RowIndex))
                    return;

                _currentDropDownCol = e.ColumnIndex;
                _currentDropDownRow = e.RowIndex;

                // Retrieve the field properties of the cell we are entering
                _editedField = GetRow(_currentDropDownRow);
                // GetCellType reads the arg only for measure cells of data rows.
                _currentCellType = GetCellType(_currentDropDownCol, _currentDropDownRow,_editedField);
                
                OpenCombo(_currentDropDownCol, _currentDropDownRow);
                }
            // Not an else branch; the two button tests are simply independent.
            if (e.Button == System.Windows.Forms.MouseButtons.Right && e.RowIndex != HEADER_ROW)
                {
                // Right clicks on an information source are only for menus.
                if (_isOlap == true)
                    return;

                // open menu
                OpenMenu(e.ColumnIndex);
                }
            }


        /// <summary>
        /// Checking the box of a green row promotes it to black: the caption becomes editable, the
        /// arg's color becomes BLACK, and the grid is re-sorted.
        /// </summary>
        private void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
            {
            if (e.RowIndex <= -1)
                return;

            if (e.ColumnIndex != DIMENSION_COLUMN)
                return;

            if ( grid.Rows[e.RowIndex].DefaultCellStyle.ForeColor != Color.Green)
                return;

            // GetRow runs while the row is still green. It matches the arg by color, so once the
            // foreground changes the green arg can no longer be found.
            DimensionArgs dim = GetRow(e.RowIndex);

            grid.Rows[e.RowIndex].DefaultCellStyle.ForeColor = Color.Black;
            grid.Rows[e.RowIndex].DefaultCellStyle.SelectionForeColor = Color.Black;

            grid.Rows[e.RowIndex].Cells[FIELD_COLUMN].ReadOnly = false;

            dim.Color = DimensionArgs.COLORS.BLACK;

            // Sorting after the change moves the promoted row among the black rows according to
            // _rowComparer.
            grid.Sort(_rowComparer);
            }

        /// <summary>
        /// Any value change on a green row promotes it to black, just as checking its box does in
        /// grid_CellContentClick.
        /// </summary>
        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
            {
            if (e.RowIndex < 0)
                return;

            if (IsGreenRow(e.RowIndex) == false)
                return;


            grid.Rows[e.RowIndex].DefaultCellStyle.SelectionForeColor = Color.Black;
            grid.Rows[e.RowIndex].Cells[FIELD_COLUMN].ReadOnly = false;

            // The arg is fetched after SelectionForeColor changes but before ForeColor does,
            // because GetRowColor reads ForeColor to find the green arg.
            DimensionArgs dim = GetRow(e.RowIndex);
            dim.Color = DimensionArgs.COLORS.BLACK;

            grid.Rows[e.RowIndex].DefaultCellStyle.ForeColor = Color.Black;

            grid.Sort(_rowComparer);
            }

       
        /// <summary>
        /// Builds the menu as a label, then Select All and Unselect All, then selections by field
        /// type; IsFirstInGroup starts a new group.
        /// </summary>
        void CreateDimensionMenu()
            {
            PrismContextMenuItem menuSelect;

            // create root menu
            _menuDimension = new Prism.Runtime.Common.Menus.PrismMenu();

            Prism.Runtime.Common.Menus.PrismLabelItem menuLabelD = new Prism.Runtime.Common.Menus.PrismLabelItem("Dimension Visibility:");
            _menuDimension.Add(menuLabelD);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All");
            menuSelect.IsFirstInGroup = true;
            menuSelect.ExecutionCallback = new EventHandler(MenuDimensionSelectAll);
            _menuDimension.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Unselect All");
            menuSelect.ExecutionCallback = new EventHandler(MenuDimensionUnselectAll);
            _menuDimension.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All Text Fields");
            menuSelect.IsFirstInGroup = true;
            menuSelect.ExecutionCallback = new EventHandler(MenuDimensionSelectAllTextFields);
            _menuDimension.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All Numeric Fields");
            menuSelect.ExecutionCallback = new EventHandler(MenuDimensionSelectAllNumericFields);
            _menuDimension.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All Time Fields");
            menuSelect.ExecutionCallback = new EventHandler(MenuDimensionSelectAllTimeFields);
            _menuDimension.Add(menuSelect);
            
            }

        /// <summary>
        /// Builds the measure menu; both bulk actions skip time fields.
        /// </summary>
        void CreateMeasureMenu()
            {
            PrismContextMenuItem menuSelect;

            // create root menu
            _menuMeasure = new Prism.Runtime.Common.Menus.PrismMenu();

            Prism.Runtime.Common.Menus.PrismLabelItem labelMeasures = new Prism.Runtime.Common.Menus.PrismLabelItem("Measure Aggregations:");
            _menuMeasure.Add(labelMeasures);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All");
            menuSelect.IsFirstInGroup = true;
            menuSelect.ExecutionCallback = new EventHandler(MenuMeasureSelectAll);
            _menuMeasure.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Unselect All");
            menuSelect.ExecutionCallback = new EventHandler(MenuMeasureUnselectAll);
            _menuMeasure.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All Text Fields As Count");
            menuSelect.IsFirstInGroup = true;
            menuSelect.ExecutionCallback = new EventHandler(MenumeasureSelectAllTextAsDistinctCount);
            _menuMeasure.Add(menuSelect);


            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All Numeric Fields As Sum");
            menuSelect.ExecutionCallback = new EventHandler(MenuMeasureSelectAllNumericAsSum);
            _menuMeasure.Add(menuSelect);
            }


        /// <summary>
        /// Builds the time menu; each single-level item adds one level without clearing the others.
        /// </summary>
        void CreateTimeMenu()
            {
            PrismContextMenuItem menuSelect;

            // create root menu
            _menuTime = new Prism.Runtime.Common.Menus.PrismMenu();

            Prism.Runtime.Common.Menus.PrismLabelItem labelTime = new Prism.Runtime.Common.Menus.PrismLabelItem("Time Hierarchies:");
            _menuTime.Add(labelTime);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All");
            menuSelect.IsFirstInGroup = true;
            menuSelect.ExecutionCallback = new EventHandler(MenuTimeSelectAll);
            _menuTime.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Unselect All");
            menuSelect.ExecutionCallback = new EventHandler(MenuTimeUnselectAll);
            _menuTime.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All As Calendar");
            menuSelect.IsFirstInGroup = true;
            menuSelect.ExecutionCallback = new EventHandler(MenuTimeSelectAllCalendar);
            _menuTime.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All As Months");
            menuSelect.ExecutionCallback = new EventHandler(MenuTimeSelectAllMonths);
            _menuTime.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All As Weeks");
            menuSelect.ExecutionCallback = new EventHandler(MenuTimeSelectAllWeeks);
            _menuTime.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All As Weekdays");
            menuSelect.ExecutionCallback = new EventHandler(MenuTimeSelectAllWeekdays);
            _menuTime.Add(menuSelect);

            menuSelect = new Prism.Runtime.Common.Menus.PrismContextMenuItem("Select All As Hours");
            menuSelect.ExecutionCallback = new EventHandler(MenuTimeSelectAllHours);
            _menuTime.Add(menuSelect);
            }


        /// <summary>
        /// Called by both Init methods; OpenMenu needs all three menus built.
        /// </summary>
        void CreateMenus()
            {
            CreateDimensionMenu();
            CreateMeasureMenu();
            CreateTimeMenu();
            }



        /// <summary>
        /// Red args are skipped, and an arg changes only when its row is found by base column and
        /// color, so the arg and its checkbox stay in step. Clearing CurrentCell first ends any
        /// cell edit in progress before the checkbox values are written.
        /// </summary>
        void MenuDimensionSelectAll(object sender, EventArgs e)
            {
            grid.CurrentCell = null;

            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.IsDimension = true;
                    row.Cells[DIMENSION_COLUMN].Value = true;
                    }
                }
            }

        /// <summary>
        /// Same walk as MenuDimensionSelectAll, unchecking every non-red field that has a row.
        /// </summary>
        void MenuDimensionUnselectAll(object sender, EventArgs e)
            {
            grid.CurrentCell = null;

            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    
                    dim.IsDimension = false;
                    row.Cells[DIMENSION_COLUMN].Value = false;
                    }
                }
            }
        /// <summary>
        /// Only adds checks: textual fields become dimensions, and all other rows keep their state.
        /// </summary>
        void MenuDimensionSelectAllTextFields(object sender, EventArgs e)
            {
            grid.CurrentCell = null;

            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTextual == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.IsDimension = true;
                    row.Cells[DIMENSION_COLUMN].Value = true;
                    }
                }
            }
        /// <summary>
        /// Only adds checks, for numeric fields.
        /// </summary>
        void MenuDimensionSelectAllNumericFields(object sender, EventArgs e)
            {
            grid.CurrentCell = null;

            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsNumeric == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.IsDimension = true;
                    row.Cells[DIMENSION_COLUMN].Value = true;
                    }
                }
            }
        /// <summary>
        /// Only adds checks, for time fields.
        /// </summary>
        void MenuDimensionSelectAllTimeFields(object sender, EventArgs e)
            {
            grid.CurrentCell = null;

            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTime == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.IsDimension = true;
                    row.Cells[DIMENSION_COLUMN].Value = true;
                    }
                }
            }




        /// <summary>
        /// Time fields are skipped. Every other non-red field gets both counts, and numeric fields
        /// also get Sum, Avg, Min and Max; a numeric row then reads "Min, Max, Sum, Avg, Count
        /// (duplicates), Count".
        /// </summary>
        void MenuMeasureSelectAll(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                // Time measures default value is no measures. If user requests measures on this item, they might be able to select
                // a bunch of measures
                if (dim.IsTime == true)
                    continue;


                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasDistinctCount = true;
                    dim.HasCount = true;

                    if (dim.IsNumeric)
                        {
                        dim.HasSum = true;
                        dim.HasAvg = true;
                        dim.HasMin = true;
                        dim.HasMax = true;
                        }
                    row.Cells[MEASURE_COLUMN].Value = GetDisplayMeasureText(dim);
                    }
                }
            }

        /// <summary>
        /// Clears the same flags, so a numeric row then reads "None".
        /// </summary>
        void MenuMeasureUnselectAll(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                // Time measures default value is no measures. If user requests measures on this item, they might be able to select
                // a bunch of measures
                if (dim.IsTime == true)
                    continue;


                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasDistinctCount = false;
                    dim.HasCount = false;

                    if (dim.IsNumeric)
                        {
                        dim.HasSum = false;
                        dim.HasAvg = false;
                        dim.HasMin = false;
                        dim.HasMax = false;
                        }
                    row.Cells[MEASURE_COLUMN].Value = GetDisplayMeasureText(dim);
                    }
                }
            }
        
        /// <summary>
        /// Sets only HasDistinctCount on textual fields, which shows as "Count"; their other flags
        /// stay as they are.
        /// </summary>
        void MenumeasureSelectAllTextAsDistinctCount(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTextual == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasDistinctCount = true;
                    row.Cells[MEASURE_COLUMN].Value = GetDisplayMeasureText(dim);
                    }
                }
            }

        /// <summary>
        /// Sets only HasDistinctCount on time fields and rewrites their measure text.
        /// </summary>
        void MenuMeasureSelectAllTimeAsDistinctCount(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTime == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasDistinctCount = true;
                    row.Cells[MEASURE_COLUMN].Value = GetDisplayMeasureText(dim);
                    }
                }
            }
        /// <summary>
        /// Adds Sum to numeric fields; for example, a field with only Min becomes "Min, Sum".
        /// </summary>
        void MenuMeasureSelectAllNumericAsSum(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsNumeric == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasSum = true;
                    row.Cells[MEASURE_COLUMN].Value = GetDisplayMeasureText(dim);
                    }
                }
            }


        /// <summary>
        /// Sets all five levels on non-red time fields, so the cell reads "Calendar, Months, Weeks,
        /// Weekdays, Hours".
        /// </summary>
        void MenuTimeSelectAll(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTime == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasCalendar = true;
                    dim.HasMonths = true;
                    dim.HasWeekDays = true;
                    dim.HasWeeks = true;
                    dim.HasHours = true;

                    row.Cells[TIME_COLUMN].Value = GetDisplayTimeText(dim);
                    }
                }
            }

        /// <summary>
        /// Clears all five levels. The cell then reads "None", not an empty string, because the
        /// field is a time field.
        /// </summary>
        void MenuTimeUnselectAll(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTime == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasCalendar = false;
                    dim.HasMonths = false;
                    dim.HasWeekDays = false;
                    dim.HasWeeks = false;
                    dim.HasHours = false;

                    row.Cells[TIME_COLUMN].Value = GetDisplayTimeText(dim);
                    }
                }
            }
        /// <summary>
        /// Adds one level and keeps the others. The single-level handlers below work the same way;
        /// for example, Months on a field that has Calendar gives "Calendar, Months".
        /// </summary>
        void MenuTimeSelectAllCalendar(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTime == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasCalendar = true;

                    row.Cells[TIME_COLUMN].Value = GetDisplayTimeText(dim);
                    }
                }
            }
        void MenuTimeSelectAllMonths(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTime == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasMonths = true;

                    row.Cells[TIME_COLUMN].Value = GetDisplayTimeText(dim);
                    }
                }
            }
        void MenuTimeSelectAllWeekdays(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTime == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasWeekDays = true;

                    row.Cells[TIME_COLUMN].Value = GetDisplayTimeText(dim);
                    }
                }
            }
        void MenuTimeSelectAllWeeks(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTime == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasWeeks = true;

                    row.Cells[TIME_COLUMN].Value = GetDisplayTimeText(dim);
                    }
                }
            }
        void MenuTimeSelectAllHours(object sender, EventArgs e)
            {
            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                if (dim.Color == DimensionArgs.COLORS.RED)
                    continue;

                if (dim.IsTime == false)
                    continue;

                DataGridViewRow row = GetRowFromGrid(dim.BaseColumn, dim.Color);
                if (row != null)
                    {
                    dim.HasHours = true;

                    row.Cells[TIME_COLUMN].Value = GetDisplayTimeText(dim);
                    }
                }
            }



        /// <summary>
        /// Shows the column's menu at the mouse position through the environment window's
        /// context-menu host. ENV must be set and CreateMenus must have run; other columns show
        /// nothing.
        /// </summary>
        void OpenMenu(int colIndex)
            {
            if (colIndex == DIMENSION_COLUMN)
                {
                _env.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(_menuDimension, grid, System.Windows.Forms.Control.MousePosition);
                }
            if (colIndex == MEASURE_COLUMN)
                {
                _env.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(_menuMeasure, grid, System.Windows.Forms.Control.MousePosition);
                }
            if (colIndex == TIME_COLUMN)
                {
                _env.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(_menuTime, grid, System.Windows.Forms.Control.MousePosition);
                }
            }



        /// <summary>
        /// Rows can be colored RED to represent original fieldnames that no longer exist on the server. 
        /// In this case, the user is given the opportunity to remap those fieldnames to GREEN field names.
        /// 
        /// From Black to Green:
        /// 1. The black item becomes transparent. It was overridden and is not considered a valid black
        /// item from this point on.
        /// 2. A copy of the black item becomes GREEN and is added to the list
        /// 3. The chosen GREEN item takes over the properties of the black item and becomes BLACK
        ///  
        /// From Red to Green:
        /// 1. The RED item is marked as overridden and its row is removed.
        /// 2. The chosen GREEN item takes over the properties of the RED item and becomes BLACK
        /// 
        /// All other combinations leave the items as they are.
        /// </summary>
        void BlackToBlack(DimensionArgs dimFrom, DataGridViewRow rowFrom, DimensionArgs dimTo, DataGridViewRow rowTo)
            {
            // Do nothing
            }

        /// <summary>
        /// Example: black arg A remapped to green arg B. The clone of A gets its row at index
        /// grid.Rows.Count, so AddRow grows the grid by one, and because _mode is EDIT the new row
        /// is colored green and shown. The grid is not re-sorted here.
        /// </summary>
        void BlackToGreen(DimensionArgs dimFrom, DataGridViewRow rowFrom, DimensionArgs dimTo, DataGridViewRow rowTo)
            {
            // Remove the black row, it is no longer valid
            grid.Rows.Remove(rowFrom);

            // Make the regular clone transparent
            dimFrom.WasOverriden = true;
            // TRANSPARENT means GetRow and GetRowFromGrid(string, color) never match A again, so
            // the menu handlers find no row for it and skip it.
            dimFrom.Color = DimensionArgs.COLORS.TRANSPARENT;


            // Clone the black to a Green. This will be inserted to the list now
            DimensionArgs dimFromGreen = dimFrom.Clone(true, true, true, DimensionArgs.COLORS.GREEN);
            _dimensionArgsList.Add(dimFromGreen);

            // now add a visual row for the new green row
            AddRow(grid.Rows.Count, dimFromGreen, GetImage(dimFromGreen, false),true,true,true);

            // Copy important properties from black to green
            dimTo.OldDimensionArgs = dimFrom;

            // The OldDimensionArgs set just above marks B as mapped: GetBaseColumnsList stops
            // offering it, and BaseColumnComboHasElements gives false for it.
            dimTo.IsDimension = dimFrom.IsDimension;
            rowTo.Cells[DIMENSION_COLUMN].Value = dimTo.IsDimension;

            dimTo.HasCalendar = dimFrom.HasCalendar;
            dimTo.HasMonths = dimFrom.HasMonths;
            dimTo.HasWeekDays = dimFrom.HasWeekDays;
            dimTo.HasWeeks = dimFrom.HasWeeks;
            dimTo.HasHours = dimFrom.HasHours;
            rowTo.Cells[TIME_COLUMN].Value = GetDisplayTimeText(dimTo);

            dimTo.HasMin = dimFrom.HasMin;
            dimTo.HasMax = dimFrom.HasMax;
            dimTo.HasSum = dimFrom.HasSum;
            dimTo.HasAvg = dimFrom.HasAvg;
            dimTo.HasCount = dimFrom.HasCount;
            dimTo.HasDistinctCount = dimFrom.HasDistinctCount;
            rowTo.Cells[MEASURE_COLUMN].Value = GetDisplayMeasureText(dimTo);

            dimTo.FieldName = dimFrom.FieldName;
            rowTo.Cells[FIELD_COLUMN].Value = dimTo.FieldName;


            // The color is set last; from here on, B's row reads black, matching dimTo.Color for
            // later lookups.
            dimTo.Color = DimensionArgs.COLORS.BLACK;
            rowTo.DefaultCellStyle.ForeColor = Color.Black;
            rowTo.DefaultCellStyle.SelectionForeColor = Color.Black;
            }

        void GreenToGreen(DimensionArgs dimFrom, DataGridViewRow rowFrom, DimensionArgs dimTo, DataGridViewRow rowTo)
            {
            // Do nothing

            }


        void GreenToBlack(DimensionArgs dimFrom, DataGridViewRow rowFrom, DimensionArgs dimTo, DataGridViewRow rowTo)
            {
            // Do nothing, do not update the black item
            }

        void RedToGreen(DimensionArgs dimFrom, DataGridViewRow rowFrom, DimensionArgs dimTo, DataGridViewRow rowTo)
            {
            // Mark the red item as overridden. It does not represent a real item anymore.
            dimFrom.WasOverriden = true;

            // Copy the red item's properties to the GREEN item, turn it from GREEN to BLACK
            dimTo.OldDimensionArgs = dimFrom;

            // B turns black before its cells are written, so grid_CellValueChanged, which acts
            // only on green rows, ignores these writes.
            dimTo.Color = DimensionArgs.COLORS.BLACK;
            rowTo.DefaultCellStyle.ForeColor = Color.Black;
            rowTo.DefaultCellStyle.SelectionForeColor = Color.Black;


            dimTo.FieldName = dimFrom.FieldName;
            rowTo.Cells[FIELD_COLUMN].Value = dimTo.FieldName;

            dimTo.IsDimension = dimFrom.IsDimension;
            rowTo.Cells[DIMENSION_COLUMN].Value = dimTo.IsDimension;

            dimTo.HasCalendar = dimFrom.HasCalendar;
            dimTo.HasMonths = dimFrom.HasMonths;
            dimTo.HasWeekDays = dimFrom.HasWeekDays;
            dimTo.HasWeeks = dimFrom.HasWeeks;
            dimTo.HasHours = dimFrom.HasHours;
            rowTo.Cells[TIME_COLUMN].Value = GetDisplayTimeText(dimTo);

            dimTo.HasMin = dimFrom.HasMin;
            dimTo.HasMax = dimFrom.HasMax;
            dimTo.HasSum = dimFrom.HasSum;
            dimTo.HasAvg = dimFrom.HasAvg;
            dimTo.HasCount = dimFrom.HasCount;
            dimTo.HasDistinctCount = dimFrom.HasDistinctCount;
            rowTo.Cells[MEASURE_COLUMN].Value = GetDisplayMeasureText(dimTo);

            // Since the RED item is no longer used, the visual will no longer be visible.
            grid.Rows.Remove(rowFrom);
            }

        void RedToBlack(DimensionArgs dimFrom, DataGridViewRow rowFrom, DimensionArgs dimTo, DataGridViewRow rowTo)
            {
            // Do nothing

            }

       



        /// <summary>
        /// Dispatches on the from and to colors. Only BlackToGreen and RedToGreen change anything;
        /// every other pair, including any with a red target, leaves the args and rows as they are.
        /// </summary>
        void UpdateNewBaseColumnSelection(DimensionArgs dimFrom, DataGridViewRow rowFrom, DimensionArgs dimTo, DataGridViewRow rowTo)
            {
            if (dimFrom.Color == DimensionArgs.COLORS.BLACK)
                {
                // copy visual and field properties
                switch (dimTo.Color)
                    {
                    case DimensionArgs.COLORS.BLACK:
                        BlackToBlack(dimFrom, rowFrom, dimTo, rowTo);
                        break;

                    case DimensionArgs.COLORS.GREEN:
                        BlackToGreen(dimFrom, rowFrom, dimTo, rowTo);
                        break;

                    case DimensionArgs.COLORS.RED:
                        // Do not allow
                        break;
                    }
                }
            // From Original is Green
            else if (dimFrom.Color == DimensionArgs.COLORS.GREEN)
                {
                switch (dimTo.Color)
                    {
                    case DimensionArgs.COLORS.BLACK:
                        GreenToBlack(dimFrom, rowFrom, dimTo, rowTo);
                        break;

                    case DimensionArgs.COLORS.GREEN:
                        GreenToGreen(dimFrom, rowFrom, dimTo, rowTo);
                        break;

                    case DimensionArgs.COLORS.RED:
                        // if red was selected, there is a serious flaw in the code. Red cannot be moved
                        break;
                    }
                }
            else if (dimFrom.Color == DimensionArgs.COLORS.RED)
                {
                switch (dimTo.Color)
                    {
                    case DimensionArgs.COLORS.BLACK:
                        RedToBlack(dimFrom, rowFrom, dimTo, rowTo);
                        break;

                    case DimensionArgs.COLORS.GREEN:
                        RedToGreen(dimFrom, rowFrom, dimTo, rowTo);
                        break;

                    case DimensionArgs.COLORS.RED:
                        // if red was selected, there is a serious flaw in the code. Red cannot be moved
                        break;
                    }
                }
            }



        /// <summary>
        /// Retrieves the sorted base columns of the unmapped GREEN items whose type matches
        /// the calling dimension. Returns null if there are none.
        /// </summary>
        /// <param name="callingDimension"></param>
        /// <returns></returns>
        List<string> GetBaseColumnsList(DimensionArgs callingDimension)
            {
            List<string> basecolumns = new List<string>();

            if (_dimensionArgsList == null)
                return null;

            foreach (DimensionArgs dim in _dimensionArgsList)
                {
                // must be green
                if (dim.Color != DimensionArgs.COLORS.GREEN)
                    continue;

                // An arg with OldDimensionArgs has already taken over another field.
                if (dim.OldDimensionArgs != null)
                    continue;

                // All three type flags must match; for example, a numeric red field is offered
                // only numeric greens.
                if (dim.IsNumeric != callingDimension.IsNumeric)
                    continue;

                if (dim.IsTextual != callingDimension.IsTextual)
                    continue;

                if (dim.IsTime != callingDimension.IsTime)
                    continue;


                basecolumns.Add(dim.BaseColumn);
                }

            // Returns null rather than an empty list; callers test for both.
            if (basecolumns.Count == 0)
                return null;

            // Sorted with the default string comparer, and this is the order the popup shows.
            basecolumns.Sort();

            return basecolumns;
            }

        void ShowToolTip(int col, int row)
            {
            // only for the top row, excluding the first column
            if (row != HEADER_ROW || col == IMAGE_COLUMN)
                return;

            // The tooltip is the column's header text, a blank line, then a usage hint.
            StringBuilder builder = new StringBuilder();

            TooltipData.AppendHeaderText(builder, grid.Columns[col].HeaderText);
            TooltipData.AppendNewLine(builder);
            TooltipData.AppendNewLine(builder);

            switch (col)
                {
                case FIELD_COLUMN:
                    TooltipData.AppendText(builder, "Double click one of the captions to edit.");
                    break;
                case BASE_COLUMN_CHOICES_COLUMN:
                    TooltipData.AppendText(builder, "Click one of the names to change mapped field.");
                    break;
                case DIMENSION_COLUMN:
                    TooltipData.AppendText(builder, "Right click header to smart select");
                    // In EDIT mode the hint for the checkbox, measure and time columns gains a
                    // second paragraph.
                    if (_mode == MasterWizardData.MODES.EDIT)
                        {
                        TooltipData.AppendNewLine(builder);
                        TooltipData.AppendNewLine(builder);
                        TooltipData.AppendText(builder, "Check unused field to set as used.");
                        }
                    break;
                case MEASURE_COLUMN:
                    TooltipData.AppendText(builder, "Right click header to smart select");
                    if (_mode == MasterWizardData.MODES.EDIT)
                        {
                        TooltipData.AppendNewLine(builder);
                        TooltipData.AppendNewLine(builder);
                        TooltipData.AppendText(builder, "Check unused measure to set as used.");
                        }
                    break;
                case TIME_COLUMN:
                    TooltipData.AppendText(builder, "Right click header to smart select");
                    if (_mode == MasterWizardData.MODES.EDIT)
                        {
                        TooltipData.AppendNewLine(builder);
                        TooltipData.AppendNewLine(builder);
                        TooltipData.AppendText(builder, "Check unused time dimension to set as used.");
                        }
                    break;
                }


            TooltipData data = new TooltipData(builder.ToString());
            data.TooltipType = TooltipType.PRECISE;
            data.AllowMouseOver = true;
            data.VerticalAlignment = TooltipVerticalAlignment.TOP;
            data.HorizontalAlignment = TooltipHorizontallAlignment.LEFT;

            // The tooltip manager owns showing the tooltip; grid_CellMouseLeave hides it through
            // HideToolTip.
            _env.TooltipManager.Show(data);
            }

        void HideToolTip(int col, int row)
            {
            // Called from grid_CellMouseLeave for every cell, headers or not.
            _env.TooltipManager.Hide();
            }
        }
    }
