/*
 * Builds the sort submenus of the grid's context menu, handles their clicks, loads custom cursors,
 * swaps empty-state overlays, prepares cell text formats, resolves matrix ranges at grid positions
 * and hit-tests expand/collapse glyphs. The two menu builders tag each item with either a
 * SortingType name or "RowBasedSorting". The matching click handlers read that tag back and either
 * toggle ApplyNumericRowSorting, clearing all sorting infos and refreshing the grid, or parse the
 * tag into a SortCommand. Hierarchy lookups share the _hierarchies cache keyed by SetItem, which
 * ResetHierarhcies drops. GetMatrixRangeFromPosition stores placeholder ranges into the matrix, so
 * later lookups at the same position find them directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Effects;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Reflection;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Sorting;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

using LanveRel.Visualization;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.SIGrid;

using LanveRel.RepositoryServices;

using LanveRel.GridServices;
using LanveRel.GridServices.Sorting;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.TopLayers;
using LanveRel.InformationSharing.CanvasViews.TopLayers.Refresh;
using LanveRel.InformationSharing.Commands;


using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSharing.Widgets;
using DevComponents.DotNetBar;
using LanveRel.Repository;
using Prism.Runtime.AES.Documents;
using LanveRel.GridServices.Formatting;
using LanveRel.GridServices.Matrix;
using Hierarchy = LanveRel.IntelliAppServices.Data.Hierarchy;

using Utility = Prism.Runtime.Common.Styles.AlignmentManager;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    public partial class GridView : CanvasGrid, ITitledElement, IElementVisual, IThemedVisual
    {
        #region Menus

        /// <summary>
        /// Fills sortItem with a text-style submenu: ascending, descending, restore order and a
        /// grouping toggle. Every item routes to ItemExecute_AtoZSorting, which tells them apart
        /// only by Tag. Checkmarks come from the first textual sorting info that targets
        /// dimensionToSortBy.
        /// </summary>
        private static void CreateAtoZSortingItems(GridView grid, PrismContextMenuItem sortItem, IDimension dimensionToSortBy)
        {
            // Assigning a new collection replaces whatever the item held before, so rebuilding the
            // menu does not stack duplicate entries.
            sortItem.Items = new PrismCustomContextMenuItems("SortMenu", "SortMenuPopup");

            PrismContextMenuItem tmpSortAtoZ;
            PrismContextMenuItem tmpSortZtoA;
            // Measures get Ascending/Descending wording and other dimensions A to Z wording, but
            // the tags are identical in both cases, so the handler behaves the same.
            if (dimensionToSortBy.DimensionType == DimensionTypes.Measure)
            {
                tmpSortAtoZ = new PrismContextMenuItem("Sort Ascending", SortCommand.Key, grid.ItemExecute_AtoZSorting);
                tmpSortZtoA = new PrismContextMenuItem("Sort Descending", SortCommand.Key, grid.ItemExecute_AtoZSorting);
            }
            else
            {
                tmpSortAtoZ = new PrismContextMenuItem("Sort A to Z", SortCommand.Key, grid.ItemExecute_AtoZSorting);
                tmpSortZtoA = new PrismContextMenuItem("Sort Z to A", SortCommand.Key, grid.ItemExecute_AtoZSorting);
            }
            // The tag is the enum member name; ItemExecute_AtoZSorting turns it back into a
            // SortingType with Enum.Parse, so tag and enum name must match exactly.
            tmpSortAtoZ.Tag = SortingType.Ascending.ToString();
            tmpSortAtoZ.IsFirstInGroup = true;
            tmpSortAtoZ.Image = ResourceExtractor.GetImage(GridImageLocations.SortAscending);

            tmpSortZtoA.Tag = SortingType.Descending.ToString();
            tmpSortZtoA.IsFirstInGroup = false;
            tmpSortZtoA.Image = ResourceExtractor.GetImage(GridImageLocations.SortDescending);

            // Although built with SortOptionsCommand.Key, the handler runs a SortCommand for this
            // item with SortingType.None parsed from its tag.
            PrismContextMenuItem noSortItem = new PrismContextMenuItem("Restore Order", SortOptionsCommand.Key, grid.ItemExecute_AtoZSorting);
            noSortItem.Tag = SortingType.None.ToString();
            noSortItem.IsFirstInGroup = true;

            #region Apply Row Based Sorting Flag for Normal Sortings

            String initialString = String.Empty;
            String tooltip = null;
            StringBuilder sb = new StringBuilder();
            bool enabled = true;

            // With numeric row sorting on, the toggle offers keeping all rows grouped, but more
            // than one column set disables it and attaches an explanatory tooltip. With it off,
            // the toggle offers keeping member grouping.
            if (grid.GridDocument.Report.Matrix.ApplyNumericRowSorting)
            {
                initialString = "<b>Keep All Rows Grouped</b> when sorting";

                if ((grid.GridDocument.Report.ColumnSets != null) && (grid.GridDocument.Report.ColumnSets.Count > 1))
                {
                    initialString = "<b>Row</b> based sorting <b>(?)</b>";

                    sb.Append("<b>Cannot switch to row based sorting.</b><br></br><br></br>");
                    sb.Append("<b>Reason:</b> Columns panel must have only one dimension");
                    tooltip = sb.ToString();
                    enabled = false;
                }
            }
            else
            {
                initialString = "<b>Keep Member Grouping</b> when sorting";
            }

            PrismContextMenuItem rowBasedSortingItem = new PrismContextMenuItem(initialString, "RowBasedSorting", grid.ItemExecute_AtoZSorting);
            rowBasedSortingItem.Tag = "RowBasedSorting";
            rowBasedSortingItem.IsFirstInGroup = true;
            rowBasedSortingItem.IsStateControl = true;
            // Checked is true exactly when ApplyNumericRowSorting is false, so the checkmark shows
            // the member-grouping mode.
            rowBasedSortingItem.Checked = !grid.GridDocument.Report.Matrix.ApplyNumericRowSorting;
            rowBasedSortingItem.AutoCollapsOnClick = true;
            // Starts enabled and is disabled below only in the multi-column-set case detected
            // above.
            rowBasedSortingItem.Enabled = true;//PRSM-6315 - Enable the item always 
            rowBasedSortingItem.Visible = true;

            if (!enabled)
            {
                rowBasedSortingItem.Enabled = false;
                rowBasedSortingItem.Tooltip = tooltip;
            }
            #endregion

            Boolean hasNormalSorting = false;
            // Only the first textual sorting info for this dimension counts, because the loop
            // breaks on it even if its type is neither Ascending nor Descending.
            for (Int32 i = 0; i < grid.report.Matrix.SortingInfoCollection.Count; i++)
            {
                if (grid.report.Matrix.SortingInfoCollection[i].IsTextualSort &&
                    grid.report.Matrix.SortingInfoCollection[i].DimensionForTextualSort == dimensionToSortBy)
                {
                    if (grid.report.Matrix.SortingInfoCollection[i].Type.Equals(SortingType.Ascending))
                    {
                        tmpSortAtoZ.Checked = true;
                        tmpSortAtoZ.IsStateControl = true;
                        hasNormalSorting = true;
                    }
                    else if (grid.report.Matrix.SortingInfoCollection[i].Type.Equals(SortingType.Descending))
                    {
                        tmpSortZtoA.Checked = true;
                        tmpSortZtoA.IsStateControl = true;
                        hasNormalSorting = true;
                    }

                    break;
                }
            }

            // Restore Order is checked only when no textual sort matched and the collection is
            // empty. For example, a numeric sort on some column leaves all three items unchecked.
            if (!hasNormalSorting)
                if (grid.report.Matrix.SortingInfoCollection.Count == 0)
                {
                    noSortItem.Checked = true;
                    noSortItem.IsStateControl = true;
                }

            #region Add Items to Custom menu

            sortItem.Items.Add(tmpSortAtoZ);
            sortItem.Items.Add(tmpSortZtoA);
            sortItem.Items.Add(noSortItem);
            sortItem.Items.Add(rowBasedSortingItem);

            #endregion

            sortItem.Enabled = true;
            sortItem.Visible = true;
        }

        /// <summary>
        /// Numeric counterpart of the A-to-Z builder: Largest to Smallest (HighToLow), Smallest to
        /// Largest (LowToHigh) and the same grouping toggle, all routed to
        /// ItemExecute_NumericSorting.
        /// </summary>
        private static void CreateNumericSortingItems(GridView grid, PrismContextMenuItem sortItem, IDimension dimensionToSortBy)
        {
            sortItem.Items = new PrismCustomContextMenuItems("SortMenu", "SortMenuPopup");

            SortingInformation sortInfo = null;

            PrismContextMenuItem tmpSortLtoS = new PrismContextMenuItem("Largest to Smallest", SortCommand.Key, grid.ItemExecute_NumericSorting);
            tmpSortLtoS.Tag = SortingType.HighToLow.ToString();
            tmpSortLtoS.IsFirstInGroup = true;
            tmpSortLtoS.IsStateControl = true;

            PrismContextMenuItem tmpSortStoL = new PrismContextMenuItem("Smallest to Largest", SortCommand.Key, grid.ItemExecute_NumericSorting);
            tmpSortStoL.Tag = SortingType.LowToHigh.ToString();
            tmpSortStoL.IsFirstInGroup = false;
            tmpSortStoL.IsStateControl = true;

            #region Apply Row Based Sorting Flag for Normal Sortings

            String initialString = String.Empty;
            String tooltip = null;
            StringBuilder sb = new StringBuilder();
            bool enabled = true;

            if (grid.GridDocument.Report.Matrix.ApplyNumericRowSorting)
            {
                initialString = "<b>Keep All Rows Grouped</b> when sorting";

                if ((grid.GridDocument.Report.ColumnSets != null) && (grid.GridDocument.Report.ColumnSets.Count > 1))
                {
                    initialString = "<b>Row</b> based sorting <b>(?)</b>";

                    sb.Append("<b>Cannot switch to row based sorting.</b><br></br><br></br>");
                    sb.Append("<b>Reason:</b> Columns panel must have only one dimension");
                    tooltip = sb.ToString();
                    enabled = false;
                }
            }
            else
            {
                initialString = "<b>Keep Member Grouping</b> when sorting";
            }

            // Same toggle rules as in the A-to-Z menu, but clicks go to the numeric handler.
            PrismContextMenuItem rowBasedSortingItem = new PrismContextMenuItem(initialString, "RowBasedSorting", grid.ItemExecute_NumericSorting);
            rowBasedSortingItem.Tag = "RowBasedSorting";
            rowBasedSortingItem.IsFirstInGroup = true;
            rowBasedSortingItem.IsStateControl = true;
            rowBasedSortingItem.Checked = !grid.GridDocument.Report.Matrix.ApplyNumericRowSorting;
            rowBasedSortingItem.AutoCollapsOnClick = true;
            rowBasedSortingItem.Enabled = true; //PRSM-6315 - Enable the item always 
            rowBasedSortingItem.Visible = true;

            if (!enabled)
            {
                rowBasedSortingItem.Enabled = false;
                rowBasedSortingItem.Tooltip = tooltip;            
            }
            #endregion

            // A checkmark is set only when a column tuple is selected. Tuples are matched by their
            // ToString text rather than by reference, and the first numeric match ends the scan.
            if (grid.report.Matrix.SelectedColumnTuple != null)
            {
                var tuple = grid.report.Matrix.SelectedColumnTuple.ToString();
                for (Int32 i = 0; i < grid.report.Matrix.SortingInfoCollection.Count; i++)
                {
                    sortInfo = grid.report.Matrix.SortingInfoCollection[i];
                    if (grid.report.Matrix.SortingInfoCollection[i].IsNumericSort &&
                        tuple == sortInfo.ValuesTuple.ToString())
                    {
                        if (sortInfo.Type.Equals(SortingType.HighToLow))
                        {
                            tmpSortLtoS.Checked = true;
                        }
                        else if (sortInfo.Type.Equals(SortingType.LowToHigh))
                        {
                            tmpSortStoL.Checked = true;
                        }
                        break;
                    }

                }
            }

            sortItem.Items.Add(tmpSortLtoS);
            sortItem.Items.Add(tmpSortStoL);
            sortItem.Items.Add(rowBasedSortingItem);

            sortItem.Enabled = true;
            sortItem.Visible = true;
        }

        /// <summary>
        /// Handles clicks from the numeric submenu. The sender must be a PrismContextMenuItem with
        /// a non-null Tag, otherwise the first two lines throw.
        /// </summary>
        private void ItemExecute_NumericSorting(object sender, EventArgs e)
        {
            PrismContextMenuItem item = sender as PrismContextMenuItem;
            String key = item.Tag.ToString();

            SortCommand sortComm = ((ContextDocument)GridDocument).CreateContextCommand("Sort") as SortCommand;

            if (key == "RowBasedSorting")
            {
                // Toggling the mode also discards every sorting info, textual and numeric, before
                // the grid refresh runs.
                GridDocument.Report.Matrix.ApplyNumericRowSorting = !GridDocument.Report.Matrix.ApplyNumericRowSorting;

                GridDocument.Report.Matrix.SortingInfoCollection.Clear();

                RefreshGridCommand refreshGrid = ((ContextDocument)GridDocument).CreateContextCommand("RefreshGrid") as RefreshGridCommand;
                refreshGrid.Execute(true);
            }
            else
            {
                // Enum.Parse throws ArgumentException for a tag that is not a SortingType name;
                // tags from CreateNumericSortingItems are HighToLow or LowToHigh.
                sortComm.SortingType = (SortingType)Enum.Parse(typeof(SortingType), key);
                sortComm.Execute();
            }
        }

        /// <summary>
        /// Handles clicks from the A-to-Z submenu. Its tags are Ascending, Descending, None or
        /// RowBasedSorting; the toggle branch is the same as in the numeric handler.
        /// </summary>
        private void ItemExecute_AtoZSorting(object sender, EventArgs e)
        {
            SortCommand sortComm = ((ContextDocument)GridDocument).CreateContextCommand(SortCommand.Key) as SortCommand;
            PrismContextMenuItem item = sender as PrismContextMenuItem;
            String key = item.Tag.ToString();

            if (key == "RowBasedSorting")
            {
                GridDocument.Report.Matrix.ApplyNumericRowSorting = !GridDocument.Report.Matrix.ApplyNumericRowSorting;

                GridDocument.Report.Matrix.SortingInfoCollection.Clear();

                RefreshGridCommand refreshGrid = ((ContextDocument)GridDocument).CreateContextCommand("RefreshGrid") as RefreshGridCommand;
                refreshGrid.Execute(true);
            }
            else
            {
                // The tag is read again with an as-cast; every tag set by CreateAtoZSortingItems
                // is a string, so the parse gets a real value.
                sortComm.SortingType = (SortingType)Enum.Parse(typeof(SortingType), ((sender as PrismContextMenuItem).Tag as String));
                sortComm.Execute();
            }
        }

        /// <summary>
        /// The date-time style command is created from the grid's members document rather than from
        /// the grid document itself.
        /// </summary>
        private void DateTimeFormatMenuExecuted(object sender, EventArgs e)
        {
            SetDateTimeStyleCommand sdtsComm = ((ContextDocument)GridDocument.MembersDocument).CreateContextCommand("SetDateTimeStyle") as SetDateTimeStyleCommand;
            sdtsComm.Execute();
        }

        /// <summary>
        /// Resolves the grid document by oDocDID through the running document table, then adds the
        /// chosen quick functions for the given measures.
        /// </summary>
        private void OnNewQuickFunction(IMember[] measures, CalculatedMember[] quickFunctions)
        {
            AddNewQuickFormulaCommand addNewQuickFormula = ((ContextDocument)(oEnv.RDT.GetDocument(oDocDID) as GridDocument)).CreateContextCommand("AddNewQuickFormula") as AddNewQuickFormulaCommand;
            addNewQuickFormula.Execute(measures, quickFunctions);
        }

        #endregion

        /// <summary>
        /// The cursor is applied to the owning control, not to this grid view.
        /// </summary>
        private void SetCursor(Cursor cursor)
        {
            oOwner.Cursor = cursor;
        }

        #region Cursors

        /// <summary>
        /// Loads the cursor from a resource embedded in the assembly that defines CanvasGrid on the
        /// first call and keeps it in a static field. Later calls, from any GridView, return the
        /// same instance.
        /// </summary>
        public static System.Windows.Forms.Cursor GetVerticalSpannedSelectionCursor()
        {
            if (verticalSpannedSelectionCursor == null)
            {
                var assembly = Assembly.GetAssembly(typeof(LanveRel.Visualization.SIGrid.CanvasGrid));
                CursorConverter conv = new CursorConverter();
                verticalSpannedSelectionCursor = new System.Windows.Forms.Cursor(assembly.GetManifestResourceStream("LanveRel.Visualization.Canvas.Cursors.GridWidget.VertSpannedSelect.cur"));
            }

            return verticalSpannedSelectionCursor;
        }

        /// <summary>
        /// Same lazy static loading as the vertical cursor, using the horizontal spanned-selection
        /// resource.
        /// </summary>
        public static System.Windows.Forms.Cursor GetHorizontalSpannedSelectionCursor()
        {
            if (horizontalSpannedSelectionCursor == null)
            {
                var assembly = Assembly.GetAssembly(typeof(LanveRel.Visualization.SIGrid.CanvasGrid));
                CursorConverter conv = new CursorConverter();
                horizontalSpannedSelectionCursor = new System.Windows.Forms.Cursor(assembly.GetManifestResourceStream("LanveRel.Visualization.Canvas.Cursors.GridWidget.HorizSpannedSelect.cur"));
            }

            return horizontalSpannedSelectionCursor;
        }

        /// <summary>
        /// Same lazy static loading, using the selection-cross resource.
        /// </summary>
        public static System.Windows.Forms.Cursor GetSelectionCrossCursor()
        {
            if (selectionCross == null)
            {
                var assembly = Assembly.GetAssembly(typeof(LanveRel.Visualization.SIGrid.CanvasGrid));
                CursorConverter conv = new CursorConverter();
                selectionCross = new System.Windows.Forms.Cursor(
                     assembly.GetManifestResourceStream
                        ("LanveRel.Visualization.Canvas.Cursors.GridWidget.SelectionCross.cur"));
            }

            return selectionCross;
        }
        #endregion


        #region GridEmptyElements

        /// <summary>
        /// Yields null when the owner's empty element is of another type.
        /// </summary>
        GridEmptyElement EmptyElement { get { return (oOwner.EmptyElement as GridEmptyElement); } }

        /// <summary>
        /// Maps an empty-state kind to an overlay layer on the owner's canvas, and None removes the
        /// overlay. A value not listed here leaves the current layer in place.
        /// </summary>
        private void UpdateEmptyElement(GridEmptyElement.ElementType reqType)
        {
            switch (reqType)
            {
                case GridEmptyElement.ElementType.EmptyAxes:

                    oOwner.TopLayerElement = new EmptyPanelsLayer(oOwner.Canvas, GridDocument);
                    break;

                case GridEmptyElement.ElementType.NoResults:

                    oOwner.TopLayerElement = new NoResultsLayer(oOwner.Canvas, GridDocument);
                    break;

                case GridEmptyElement.ElementType.QueryError:

                    oOwner.TopLayerElement = new QueryErrorLayer(oOwner.Canvas, GridDocument);
                    break;

                case GridEmptyElement.ElementType.Refreshing:

                    oOwner.TopLayerElement = new LanveRel.InformationSharing.CanvasViews.TopLayers.Refresh.GridLayer(oOwner.Canvas, GridDocument);
                    break;

                case GridEmptyElement.ElementType.None:

                    oOwner.TopLayerElement = null;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Returns the style's StringFormat, creating it and storing it on the style on first use
        /// with alignment taken from TextAlignment. Because that object is shared through the
        /// style, the wrap flags are set again on every call for the given range. For example, a
        /// header call clears NoWrap, and a later plain value call sets it on the same object.
        /// </summary>
        public static StringFormat GetStringFormatFromStyle(GridDocument gdoc, IMatrixRange range, Style style)
        {
            PrismNullArgumentException.VerifyNotNull(range, "range");
            PrismNullArgumentException.VerifyNotNull(style, "style");

            StringFormat sf = style.StringFormat;
                       
            if (sf == null)
            {
                #region StringFormat settings

                sf = new StringFormat();
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;

                // Stored before the alignment is filled in; it is the same object, so the settings
                // below still reach the style.
                style.StringFormat = sf;

                #region Aligment settings

                if (Utility.IsLeft(style.TextAlignment))
                {
                    sf.Alignment = StringAlignment.Near;
                }
                else if (Utility.IsRight(style.TextAlignment))
                {
                    sf.Alignment = StringAlignment.Far;
                }
                else
                {
                    sf.Alignment = StringAlignment.Center;
                }


                sf.LineAlignment = StringAlignment.Center;

                sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;

                #endregion

                #endregion
            }

            #region Crosstab Format settings

            bool isWrappedColumn = false;

            if (range is MemberRange)
            {
                // Only member ranges can belong to a wrapped column, looked up by the parent
                // dimension's UniqueID. A missing key leaves isWrappedColumn false.
                gdoc.TextWrappedColumns.TryGetValue(((MemberRange)range).Member.ParentDimension.UniqueID, out isWrappedColumn);
            }

            // setup the format flags
            if (IsHeader(range) || isWrappedColumn)
            {
                sf.LineAlignment = StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                sf.FormatFlags &= ~StringFormatFlags.NoWrap;
            }
            else
            {
                sf.LineAlignment = StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                sf.FormatFlags |= StringFormatFlags.NoWrap;
            }

            #endregion

            return sf;
        }

        /// <summary>
        /// Convenience overload that discards the pointer flag and any adjusted position.
        /// </summary>
        public static IMatrixRange GetMatrixRangeFromPosition(Report report, int row, int column)
        {
            bool isPointer;
            Position position = new Position(row, column);
            return GetMatrixRangeFromPosition(report, ref position, out isPointer);
        }

        /// <summary>
        /// Resolution has three steps: a lookup by the "row_column" key, then a range pointer for
        /// cells covered by a spanning range, and finally a placeholder. A pointer hit moves
        /// position to the pointer's row and column and sets isPointer.
        /// </summary>
        public static IMatrixRange GetMatrixRangeFromPosition(Report report, ref Position position, out bool isPointer)
        {
            int columnIndex = 0;
            int rowIndex = 0;
            isPointer = false;

            // An empty position returns null and leaves the matrix untouched.
            if (position.IsEmpty())
            {
                return null;
            }

            String key = position.Row.ToString() + "_" + position.Column.ToString();
            IMatrixRange matrixRange;
            matrixRange = report.Matrix.FindRangeFromPosition(key, out columnIndex, out rowIndex, out isPointer);

            if (matrixRange == null)
            {
                var pointer = report.Matrix.FindRangePointerFromPosition(position.Row, position.Column);
                if (!pointer.Equals(RangePointer.EmptyRangePointer))
                {
                    isPointer = true;
                    matrixRange = report.Matrix[pointer.Key];
                    position = new Position(pointer.Row, pointer.Col);
                }
                else
                {
                    // Example: (0,5) with no range or pointer gets an EmptyRange, while (3,5) gets
                    // a ValueRange with empty text. Both are keyed "row_column", so "0_5" and
                    // "3_5" here.
                    if (position.Row == 0)
                        matrixRange = new EmptyRange();
                    else
                    {
                        matrixRange = new ValueRange();
                        matrixRange.Value = String.Empty;
                    }

                    matrixRange.Key = position.Row.ToString() + "_" + position.Column.ToString();
                    // Both styles come from the report's default value-range style, so
                    // report.Styles must contain that key.
                    matrixRange.CurrentStyle = report.Styles["VALUERANGE_DEFAULT_STYLE"];
                    matrixRange.DefaultStyle = report.Styles["VALUERANGE_DEFAULT_STYLE"];
                    // Storing the placeholder lets the next call for this position succeed at the
                    // first key lookup.
                    report.Matrix[position.Row, position.Column] = matrixRange;
                }
            }

            return matrixRange;
        }

        /// <summary>
        /// Value and empty ranges cover a single cell. Other ranges use the rectangle of the cell
        /// found at the position, or Range.Empty when there is none.
        /// </summary>
        internal static Range GetMatrixRangeMergedRange(Report report, IMatrixRange matrixRange, Position position)
        {
            if (matrixRange is ValueRange || matrixRange is EmptyRange)
            {
                return new Range(position, position);
            }

            ICell cell = report.Matrix.FindCellByPosition(position.Row, position.Column);
            if (cell == null)
            {
                return Range.Empty;
            }
            Range ret = new Range(cell.GetRectangle());

            return ret;
        }

        internal static Rectangle GetMatrixRangeBounds(Report report, GridVirtual grid, IMatrixRange matrixRange, Position position)
        {
            // Turns the merged range into pixel bounds on the given virtual grid.
            return GetMatrixRangeMergedRange(report, matrixRange, position).GetBounds(grid);
        }



        /// <summary>
        /// Looks for the member's dimension in the ROWS panel first, then in COLUMNS. If neither
        /// panel has it, the result is null.
        /// </summary>
        private SetItem GetSetItem(MemberRange mrange)
        {
            var setItem = GridDocument.GetWidgetData().Panels["ROWS"][mrange.Member.ParentDimension];
            if (setItem == null)//search in columns
            {
                setItem = GridDocument.GetWidgetData().Panels["COLUMNS"][mrange.Member.ParentDimension];
            }
            return (SetItem)setItem;
        }

        /// <summary>
        /// Dropping the whole cache makes the next GetHierachies call query HierarchyManager again
        /// for each SetItem.
        /// </summary>
        private void ResetHierarhcies()
        {
            _hierarchies = null;
        }
        /// <summary>
        /// Always queries HierarchyManager and overwrites the cache entry. A null result becomes an
        /// empty list so callers can enumerate without checks.
        /// </summary>
        private IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> SetHierarchies(LanveRel.IntelliAppServices.Data.Panels.Items.SetItem setItem)
        {
            if (_hierarchies == null)
            {
                _hierarchies = new Dictionary<LanveRel.IntelliAppServices.Data.Panels.Items.SetItem, IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>>>();
            }

            IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> hierarchies = null;

            HierarchyManager.GetHierarchyData(setItem, out hierarchies);
            if (hierarchies == null)
            {
                hierarchies = new List<KeyValuePair<Hierarchy, HierarchyItem>>(0);
            }

            _hierarchies[setItem] = hierarchies;

            return hierarchies;
        }
        /// <summary>
        /// Returns the cached hierarchies for the member's SetItem and computes them on a miss; the
        /// SetItem is also handed back to the caller.
        /// </summary>
        private IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> GetHierachies(MemberRange mrange, out LanveRel.IntelliAppServices.Data.Panels.Items.SetItem setItem)
        {
            setItem = GetSetItem(mrange);

            if (_hierarchies == null)
            {

                return SetHierarchies(setItem);
            }

            IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> hierarchies = null;

            if (!_hierarchies.TryGetValue(setItem, out hierarchies))
            {
                hierarchies = SetHierarchies(setItem);
            }

            return hierarchies;
        }

        private KeyValuePair<Hierarchy, HierarchyItem> GetDefaultHierarchy(MemberRange mrange, out LanveRel.IntelliAppServices.Data.Panels.Items.SetItem setItem)
        {
            // With no hierarchies this returns the default pair, whose key and value are both
            // null.
            return GetHierachies(mrange, out setItem).FirstOrDefault();
        }

        /// <summary>
        /// These three predicates differ only in how they compare GetMemberExpansionOp's result:
        /// Collapse, anything but None, or Expand.
        /// </summary>
        bool CanCollapse(MemberRange mrange)
        {
            return (GetMemberExpansionOp(mrange) == MemberExpansionOp.Collapse);
        }
        bool CanExpandOrCollapse(MemberRange mrange)
        {
            return (GetMemberExpansionOp(mrange) != MemberExpansionOp.None);
        }
        bool CanExpand(MemberRange mrange)
        {
            return (GetMemberExpansionOp(mrange) == MemberExpansionOp.Expand);
        }

        /// <summary>
        /// Hit-tests the expand/collapse glyph. It narrows the cell rectangle for indentation and
        /// left alignment, measures the text with GDI, aligns the text inside the rectangle, and
        /// places the glyph just left of the text. The glyph box is enlarged for an easier hit.
        /// </summary>
        private bool IsOverExpandCollapseImage(GridMouseEvent e, MemberRange mrange, bool forMouseCursorOnly)
        {
            if (!CanExpandOrCollapse(mrange))
            {
                return false;
            }
            Rectangle mergedRect = e.ClippedMergedRect;

            PointF point;

            var rect = LanveRel.GridServices.Style.GenerateMarginalBorderRect(e.ClippedMergedRect);

            int level = mrange.LevelIdent;
            // Example: horizontal, level 2, Ident 10 moves X by 2 and shrinks the width by 20.
            // Vertical also shifts X by the image width and Y by the level.
            if (level > 0)
            {
                if (mrange.Direction == LayoutDirection.vertical)
                {
                    rect = new Rectangle(
                                            rect.X + GetExpandImage().Width,
                                            rect.Y + level,
                                            rect.Width,
                                            rect.Height - mrange.DefaultStyle.Ident * level);
                }
                else if (mrange.Direction == LayoutDirection.horizontal)
                {
                    rect = new Rectangle(
                                            rect.X + level,
                                            rect.Y,
                                            rect.Width - mrange.DefaultStyle.Ident * level,
                                            rect.Height);
                }
            }

            // Left-aligned text gets an extra 5-pixel offset, which moves the computed glyph
            // position with it.
            if (Utility.IsLeft(e.CurrStringFormat))
            {
                rect = new Rectangle(
                                        rect.Left + 5,
                                        rect.Top,
                                        rect.Width,
                                        rect.Height);
            }

            Rectangle expandImageRect = Rectangle.Empty;

            // The Graphics object is created once and kept in the g field for later measurements.
            if (g == null)
            {
                g = this.CreateGraphics();
            }

            // The device context must be released before g is used again, so it is held only
            // around the text measurement.
            IntPtr hdc = g.GetHdc();

            Size textSize = Win32GDI.GetTextExtent(hdc, mrange.Value);

            g.ReleaseHdc(hdc);

            point = Utility.CalculateObjAlignment(Utility.StringFormaToContentAlignment(e.CurrStringFormat),
                rect.Left, rect.Top, rect.Width, rect.Height,
                textSize.Width, textSize.Height);

            // Vertically centres the glyph on the text. Example: text 16 high and image 9 high
            // move Y by 8 - 4.5 = 3.5.
            point = new PointF(point.X, point.Y + textSize.Height / 2f - GetExpandImage().Height / 2f);

            // The glyph sits 4 pixels left of the text. Inflate(4, 4) grows each side by 4, so a
            // 9x9 image gives a 17x17 hit area.
            expandImageRect = new Rectangle((int)point.X - 4 - GetExpandImage().Width, (int)point.Y, GetExpandImage().Width, GetExpandImage().Height);
            expandImageRect.Inflate(4, 4);

            return expandImageRect.Contains(e.GridCoord);
        }
    }
}
