/*
 * Reacts to commands after they run and auto-sizes grid columns and rows to fit their measured
 * text. HandleCommandAfterExecution checks the command against a series of independent type tests
 * and updates the view for each one that matches: repaints, cache invalidation, selection backup
 * and restore, empty-state elements, population and renaming. The column auto-size path suspends
 * row and column position calculation and redraw, then resizes each affected column. A stored user
 * width is reused when one exists; otherwise UpdateCellsSize measures the column in batch mode.
 * Layout is then re-enabled and caches and scrollbars are refreshed. UpdateCellsSize measures cell
 * text in at most the first 100 rows, grows column widths and row heights to fit, and drops stored
 * widths for the columns it resizes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Linq;
using DevComponents.DotNetBar;
using LanveRel.InformationSharing.CanvasViews.StateElements;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets.Grid.Selection;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Query;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Appearance.Styles;
using LanveRel.GridServices.Matrix;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.SIGrid;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Win32;

using TooltipButtonArgs = LanveRel.Visualization.Canvas.CanvasHeader.TooltipButtonArgs;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    public partial class GridView : CanvasGrid, ITitledElement
    {
        /// <summary>
        /// Each if block below tests the command type on its own rather than in an else chain, so a
        /// command that matches several types runs every matching block in the order written.
        /// Commands that change members, sets or axes do not clear the selection on the spot; they
        /// only set a flag, and the clear happens once at the very end.
        /// </summary>
        public virtual void HandleCommandAfterExecution(ICommand cmd, CommandEventArgs e)
        {
            // Since && binds tighter than ||, the canvas flag is read only when a canvas exists;
            // either freeze skips all handling.
            if (Freezed || oOwner.Canvas != null && oOwner.Canvas.FreezeCommandExecution)
                return;

            // The flag is held for the whole dispatch below and reset just before the method
            // returns.
            oFreezed = true;
            GridDocument doc = GridDocument;

            bool clearSelectionAfterExecution = false;

            if( cmd is UpdateWidgetWithCurrentUALExprssionInFormulaCommand )
            {
                UpdateWidgetWithCurrentUALExprssionInFormulaCommand updateMemberListCommand = cmd as UpdateWidgetWithCurrentUALExprssionInFormulaCommand;
                if( updateMemberListCommand.UALExpressions.Count > 0 )
                {
                    FormulaUALExpression expr = updateMemberListCommand.UALExpressions[0];
                                        int i = expr.UALExpressions.Count;
                }
            }

            // These commands only mark the selection for clearing; the clear itself runs after
            // every other block and is skipped when KeepSelectionAfterRefresh is set.
            if (cmd is RemoveMemberCommand || cmd is InsertSetCommand || cmd is AddSetCommand || cmd is HideSelectedMembersCommand
                || cmd is KeepOnlySelectedMembersCommand || cmd is ManageHiddenMembersCommand)
            {
                clearSelectionAfterExecution = true;
            }

            if( cmd is ChangeBackColorCommand || cmd is ChangeBorderColorCommand )
            {
                oOwner.Invalidate();
            }

            if (cmd is SetTitleVisiblityCommand)
            {
                oOwner.ShowTitleBox = (cmd as SetTitleVisiblityCommand).State;
            }

            // The owner takes the document's AutoSize setting first, and then the owner's
            // resulting size is written back to the document.
            if (cmd is AutoSizeBaseCommand)
            {
                oOwner.AutoSize = GridDocument.AutoSize;
                GridDocument.SetSize(oOwner.Size, true);
            }

            // A selection change needs only a repaint, and freezeInvalidate suppresses even that.
            if (cmd is SelectRangesCommand && !freezeInvalidate)
            {
                Invalidate();
            }

            if (cmd is AutoSizeColumnCommand)
            {
                // The finally block restores the default cursor even if sizing throws.
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    AutoSizeColumnCommand scmd = cmd as AutoSizeColumnCommand;
                    IMatrixRange matrixRange = null;
                    Rectangle rec = Rectangle.Empty;

                    if (scmd.Ranges != null)
                    {
                         //lets stop re-calculating rows/columns position in cycle
                        //and cells and headers cache updates during autosizing                        
                        Rows.AutoCalculateTop = false;
                        Columns.AutoCalculateLeft = false;
                        Redraw = false;                       

                        // Used as a set of column indexes already handled: a column covered by
                        // several cells of the vertical ranges is sized once; the stored values
                        // are always null.
                        Hashtable columnList = new Hashtable();
                        FieldRange columnFieldRange = null;
                        string colTuple = null;
                        PanelRange vPanelRange = report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
                        // Stays -1 unless the vertical panel has header rows whose first field has
                        // a first cell; -1 skips the header row resize after the loop.
                        int verticalTopRow = -1;
                        //if we have vertical fields we nedd to Resize last row in Haeder ------------------------                       
                        if (vPanelRange.HeaderRows.Count > 0)
                        {
                            ReportRow row = vPanelRange.HeaderRows[0];
                            FieldRange fr = row[0];
                            if (fr.Cells.FirstCell != null)
                            {

                                Rectangle frRect = fr.Cells.FirstCell.GetRectangle();
                                // A multi-row cell uses its last row, e.g. Y 2 and height 3 give
                                // Bottom 5 and row 4; a one-row cell uses its own Y.
                                if (frRect.Height > 1)
                                {
                                    verticalTopRow = frRect.Bottom - 1;
                                }
                                else
                                {
                                    verticalTopRow = frRect.Y;
                                }

                            }
                        }
                        //----------------------------------------------------------------------------------------


                        for (int i = 0; i < scmd.Ranges.Count; i++)
                        {
                            matrixRange = scmd.Ranges[i];
                            // Only the rectangles of the range's cells are used; the dictionary
                            // keys are ignored.
                            IEnumerator it = matrixRange.Cells.Values.GetEnumerator();

                            if (matrixRange.Direction == LayoutDirection.vertical)
                            {
                                while (it.MoveNext())
                                {
                                    rec = (it.Current as ICell).GetRectangle();
                                    //resize columns
                                    if (!columnList.ContainsKey(rec.X))
                                    {
                                        columnList.Add(rec.X, null);
                                        // A stored user width wins over measuring; it is looked up
                                        // by the header tuple text of the column when no field
                                        // range covers it, otherwise by the field range's Key.
                                        columnFieldRange = report.Matrix.FindVerticalFieldRangeByColumn(rec.X);
                                        if (columnFieldRange == null)
                                        {
                                            //there is no column based field Range -> getting tuple based on the column index
                                            colTuple = report.Matrix.GetRangeTupleByColumn(rec.X, RangeTypes.Header).ToString();
                                            // An empty tuple string never matches a stored size,
                                            // so such a column is measured instead.
                                            if (colTuple.Length > 0 && report.Appearance.ModifiedTupleSizes.ContainsKey(colTuple))
                                                Columns[rec.X].Width = (int)report.Appearance.ModifiedTupleSizes[colTuple];
                                            else
                                                UpdateCellsSize(new int[] { rec.X }, true, true);
                                        }
                                        //identify vertical dimension by fieldRange
                                        else if (columnFieldRange.Direction == LayoutDirection.vertical)
                                        {
                                            if (report.Appearance.ModifiedTupleSizes.ContainsKey(columnFieldRange.Key))
                                            {
                                                Columns[rec.X].Width = (int)report.Appearance.ModifiedTupleSizes[columnFieldRange.Key];
                                            }
                                            else UpdateCellsSize(new int[] { rec.X }, true, true);
                                        }
                                    }
                                }
                            }
                            else if (matrixRange.Direction == LayoutDirection.horizontal)
                            {
                                while (it.MoveNext())
                                {
                                    rec = (it.Current as ICell).GetRectangle();
                                    int[] cols = new int[rec.Width];
                                    int k = 0;
                                    for (int j = rec.Left; j < rec.Right; j++)
                                    {
                                        cols[k++] = j;
                                    } 
                                    
                                    // This goes through the two-argument overload, so the call
                                    // runs with isInBatchUpdate false.
                                    UpdateCellsSize(cols, true);

                                }
                            }
                        }

                        //if we have vertical fields we need to Resize last Row in header ------------------------ 
                        if (verticalTopRow >= 0)
                        {
                            // Both the grid row and the matrix header get the same height so the
                            // two stay in step; -1 in VerticalFieldsRowHeight selects the default
                            // header height.
                            Header h = report.Matrix.RowHeaders[verticalTopRow];
                            if (h != null && h.HasFields)
                            {
                                if (report.Appearance.VerticalFieldsRowHeight == -1)
                                {
                                    Rows[verticalTopRow].Height = LanveRel.GridServices.Header.HEADER_DEFAULT_HEIGHT;
                                    h.Size = LanveRel.GridServices.Header.HEADER_DEFAULT_HEIGHT;
                                }
                                else
                                {
                                    Rows[verticalTopRow].Height = report.Appearance.VerticalFieldsRowHeight;
                                    h.Size = report.Appearance.VerticalFieldsRowHeight;
                                }
                            }
                        }
                        //----------------------------------------------------------------------------------------

                        //enable caclulation of rows/columns positions
                        Rows.AutoCalculateTop = true;
                        Columns.AutoCalculateLeft = true;
                        Redraw = true;

                        //invalidate caches and scrollbars
                        InvalidateAllCache();
                        OnGridSizeChanged(EventArgs.Empty);
                    }
                }

                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            if (cmd is AutoSizeRowCommand)
            {
                // Rows are auto-sized one per cell, by the top row of each cell's rectangle; a row
                // covered by several cells is resized again for each of them.
                AutoSizeRowCommand scmd = cmd as AutoSizeRowCommand;
                IMatrixRange matrixRange = null;
                Rectangle rec = Rectangle.Empty;

                if (scmd.Ranges != null)
                {

                    // ReleaseTempHFonts runs before a new tempHFontTable is made and again after
                    // the pass, so that table is only filled during this loop.
                    ReleaseTempHFonts();

                    tempHFontTable = new Hashtable();
                    for (int i = 0; i < scmd.Ranges.Count; i++)
                    {
                        matrixRange = scmd.Ranges[i];
                        IEnumerator it = matrixRange.Cells.Values.GetEnumerator();

                        while (it.MoveNext())
                        {
                            rec = (it.Current as ICell).GetRectangle();

                            AutoResizeRow(rec.Y, false);
                        }
                    }

                    ReleaseTempHFonts();
                    OnGridSizeChanged(EventArgs.Empty);
                }
            }

            // Switching axes turns redraw on, raises a size change so scrollbars follow, and marks
            // the selection for clearing.
            if (cmd is SwitchAxesCommand)
            {
                clearSelectionAfterExecution = true;
                Redraw = true;
                OnGridSizeChanged(new EventArgs());
            }

            if (cmd is ThemeOriginModifiedCommand)
            {
                // Theme origin changes are handed to the header propagator with the command
                // itself.
                oHeaderPropagator.ApplyCommand(cmd);
            }

            if (cmd is RestartGridCommand)
            {
                UnfreezeView();
            }

            if (cmd is RefreshGridCommand)
            {
                UnfreezeView();
            }

            // Inside this block the command is always a RefreshElementCommand, so the full cache
            // invalidation runs unless InvalidateOnly is set; the repaint runs in every case.
            if (cmd is RefreshElementCommand)
            {
                if ((cmd as RefreshElementCommand) is RefreshElementCommand && !(cmd as RefreshElementCommand).InvalidateOnly ||
                    !((cmd as RefreshElementCommand) is RefreshElementCommand))
                {
                    InvalidateAllCache();
                }
                Invalidate();
            }

            // EndUpdate pairs with BeginUpdate: the selection backed up there is restored here,
            // and the cached _hierarchies are dropped.
            if (cmd is EndUpdateCommand)
            {
                _hierarchies = null;
                GridDocument.Selector.RestoreSelection();
            }

            // Before an update the selection is backed up, an open edit box is cancelled, and the
            // refreshing placeholder is shown.
            if (cmd is BeginUpdateCommand)
            {
                GridDocument.Selector.BackupSelection();

                if (isInEditMode && oOwner.EditBox != null)
                {
                    oOwner.EditBox.CancelEdit();
                }

                UpdateEmptyElement(GridEmptyElement.ElementType.Refreshing);
            }

            // On unfreeze the first matching state wins: partially empty axes, then a query error,
            // then no values (null or zero length), else no placeholder; the query error element
            // is updated in every case.
            if (cmd is FreezeGridViewCommand)
            {
                bool isFreezed = (cmd as FreezeGridViewCommand).IsFreezed;
                if (!isFreezed)
                {
                    if (report.Matrix.IsPartiallyEmpty)
                    {
                        UpdateEmptyElement(GridEmptyElement.ElementType.EmptyAxes);
                    }
                    else if (GridDocument.InQueryErrorState)
                    {
                        UpdateEmptyElement(GridEmptyElement.ElementType.QueryError);
                    }
                    else if (report.Matrix.Values == null || report.Matrix.Values.Length == 0)
                    {
                        UpdateEmptyElement(GridEmptyElement.ElementType.NoResults);
                    }
                    else
                    {
                        UpdateEmptyElement(GridEmptyElement.ElementType.None);
                    }

                    QueryErrorElement.UpdateElementState(this, GridDocument);

                }
            }

            // A query carried by the command starts population with that query; a cached query
            // uses the parameterless overload.
            if (cmd is PopulateReportCommand)
            {
                if (!(cmd as PopulateReportCommand).HasCachedQuery)
                {
                    InitiateSynPopulation((cmd as PopulateReportCommand).Query);
                }
                else
                {
                    InitiateSynPopulation();
                }
            }

            // Renaming runs only when exactly one range is selected and it is a member or field
            // range; the start of its first selection is passed as the position.
            if (cmd is RenameRangeCommand)
            {
                MatrixRangeCollection matrixRanges = doc.Selector.GetSelectedRanges();
                if (matrixRanges.Count == 1)
                {
                    IMatrixRange rng = matrixRanges[0];
                    if (rng is MemberRange || rng is FieldRange)
                    {
                        SelectionBase sb = doc.Selector.GetSelections(rng)[0];
                        RenameRange(rng, sb.Start.Start);
                    }
                }
            }

            // Continues the multi-threaded population with the next pages.
            if (cmd is PopulateNextPagesCommand)
            {
                ContinueMultiThreadedPopulation();
            }

            // Kept last so that blocks above, such as renaming, still see the current selection.
            if (clearSelectionAfterExecution && !KeepSelectionAfterRefresh)
            {
                GridDocument.Selector.Clear(true);
            }

            // Ends the freeze that was set at the start of the dispatch.
            oFreezed = false;
            return;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        public override bool IsResizing()
        {
            // True while the column or row resizer is active.
            return _resizer.IsActive;
        }

        public override bool IsEmpty()
        {
            // Emptiness comes straight from the report matrix.
            return report.Matrix.IsEmpty;
        }

        public override bool IsPartiallyEmpty()
        {
            return report.Matrix.IsPartiallyEmpty;
        }


        #region IGridContainer

        /// <summary>
        /// With no document the args stay unchanged; otherwise the tooltip wraps the document and
        /// highlights the input widgets that the root IntelliApp returns for it.
        /// </summary>
        public override void FillGridTooltipArgs(TooltipButtonArgs args)
        {
            if (GridDocument == null)
                return;

            args.Result = new WidgetTooltipData(GridDocument);
            args.ElementsToHighlight.AddRange(this.GridDocument.Root.IntelliApp.GetInputWidgetsDIDS(GridDocument));
        }

        #endregion

        #region UpdateSize

        /// <summary>
        /// Each requested column is first set to width 1 and then grows to its widest measured
        /// cell, and rows grow to their tallest; only the first 100 rows are measured. With
        /// isInBatchUpdate false the method suspends and resumes layout calculation itself; with
        /// true the caller must do both.
        /// </summary>
        public virtual void UpdateCellsSize(int[] colIndexes, bool forceAutoSize, bool isInBatchUpdate)
        {
            int expand = GetExpandImage().Size.Width;

            bool redraw = false;
            // One StyleSizeInfo is reused for every member range and restarted before each use.
            StyleSizeInfo info = new StyleSizeInfo();
            StyleSizeInfo cachedInfo = null;
            // Only its alignment is read, after AlignmentToStringFormat fills it from a member's
            // style; it is disposed at the end.
            StringFormat strFormat = new StringFormat();
            strFormat.Trimming = StringTrimming.None;
            strFormat.LineAlignment = StringAlignment.Near;
            strFormat.Alignment = StringAlignment.Near;
            strFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            strFormat.FormatFlags |= StringFormatFlags.NoWrap;


            if (!isInBatchUpdate)
            {
                //suspend layout calculations 
                Rows.AutoCalculateTop = false;
                Columns.AutoCalculateLeft = false;
                // The local redraw records whether redraw was on, so it is turned back on only in
                // that case.
                if (Redraw)
                {
                    redraw = true;
                    Redraw = false;
                }
            }

            IMatrixRange currRange = null;
            FieldRange currFieldRange = null;
            Header currHeader = null;
            // One Graphics serves all measurements and is disposed at the end.
            Graphics graphics = CreateGraphics();
            string[] colInds = new string[colIndexes.Length];

            // Caches field range lookups by column index, with one slot for each dimension range.
            FieldRange[] columnFieldRange = new FieldRange[report.Matrix.DimensionRanges.Count];

            string currentColumnKey = string.Empty;
            // Decides which string carries the separator in the range key; both forms give the
            // same key, e.g. row 3 and column 5 give "3_" + "5" or "3" + "_5", which is "3_5".
            bool forceAllCalculations = (colIndexes.Length > Rows.Count);

            // retrieving needed objects
            PanelRange vPanelRange = report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            // When the assertion fails the method returns without sizing anything.
            if (!ErrorReporting.Assert(vPanelRange != null, "GridView", "UpdateCellsSize", "vPanelRange is null"))
                return;

            Rectangle vPanelRect = Rectangle.Empty;
            if (vPanelRange != null)
            {
                vPanelRect = vPanelRange.GetRectangle();
            }

            PanelRange hPanelRange = report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            if (!ErrorReporting.Assert(hPanelRange != null, "GridView", "UpdateCellsSize", "hRange is null"))
                return;

            Rectangle hPanelRect = Rectangle.Empty;
            Size szMax = new Size(int.MaxValue, int.MaxValue);
            string cellValue = string.Empty;
            Style localCachedStyle = null;
            Point rangeCoordinates = Point.Empty;
            List<MemberRange> columns = new List<MemberRange>();

            if (hPanelRange != null)
            {
                hPanelRect = report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal).GetRectangle();
            }

            GridDocument doc = this.GridDocument;

            // Auto-size style info keyed by dimension unique ID, passed as the cached base when
            // member ranges are measured.
            Dictionary<string, StyleSizeInfo> cachedRangesWidths =
                report.Appearance.PreGenerateDimensionAutoSizeStyles();

            // Starting from 1 lets the final width follow the content, e.g. an old width of 200
            // with widest text 80 ends at 80.
            for (int j = 0; j < colIndexes.Length; j++)
            {
                int colIndex = colIndexes[j];
                Columns[colIndex].Width = 1;
            }

            int rowsCount = Rows.Count;
            // The global row height applies only when the flag is set and the height is positive.
            bool useGlobalRowsHeight = HasGlobalRowHeight && report.Appearance.GlobalRowHeight > 0;

            // checking performance - if big dimensions are processed then check only the first 100 rows. It's more than enough to resize the vertical
            // dim. That does not spoil the final performance
            rowsCount = rowsCount < 100 ? rowsCount : 100;
            // For example a grid of 5000 rows is measured over rows 0 to 99 only.
            for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
            {

                currHeader = report.Matrix.RowHeaders[rowIndex];
                //setting row heights
                if (rowIndex == 0)
                {
                    Rows[rowIndex].Height = 0;
                }
                else if (rowIndex == FixedRows - 1)
                {
                    Rows[rowIndex].Height = report.Appearance.VerticalFieldsRowHeight;
                }
                else if (rowIndex >= FixedRows)
                {
                    if (useGlobalRowsHeight)
                    {
                        Rows[rowIndex].Height = report.Appearance.GlobalRowHeight;
                    }
                }
                else
                {
                    Rows[rowIndex].Height = Header.HEADER_DEFAULT_HEIGHT;
                }

                RowInfo row = Rows[rowIndex];

                // Row 0 is measured only when there is no horizontal panel range.
                if (rowIndex != 0 || hPanelRange == null)
                {
                    if (forceAllCalculations)
                        currentColumnKey = rowIndex.ToString() + "_";
                    else currentColumnKey = rowIndex.ToString();


                    bool canAdjustWidth = false;

                    for (int j = 0; j < colIndexes.Length; j++)
                    {
                        int colIndex = colIndexes[j];
                        currHeader = report.Matrix.ColumnHeaders[colIndex];

                        // A fixed LeftColumnsWidth or RightColumnsWidth (greater than -1) for the
                        // panel holding the column replaces measuring it.
                        if (vPanelRect.Left <= colIndex && vPanelRect.Right > colIndex)
                        {
                            if (GridDocument.LeftColumnsWidth > -1)
                            {
                                Columns[colIndex].Width = GridDocument.LeftColumnsWidth;
                                continue;
                            }
                        }
                        else if (hPanelRect.Left <= colIndex && hPanelRect.Right > colIndex &&
                                 GridDocument.RightColumnsWidth > -1)
                        {
                            Columns[colIndex].Width = GridDocument.RightColumnsWidth;
                            continue;
                        }

                        canAdjustWidth = false;


                        //we need to remove the key(tuple or fieldUniqueId) that is stored in order to keep the modified sizes
                        if (vPanelRect.Right > colIndex)
                        {
                            // Columns left of the vertical panel's right edge are resized only
                            // when a field range covers them; dropping that field's stored size
                            // makes later auto-sizing measure it again.
                            currFieldRange = columnFieldRange[colIndex];
                            if (currFieldRange == null)
                                currFieldRange = columnFieldRange[colIndex] =
                                                 report.Matrix.FindFieldRangeByColumn(colIndex);

                            if (currFieldRange != null)
                            {

                                if (report.Appearance.ModifiedTupleSizes.ContainsKey(currFieldRange.Key))
                                {
                                    report.Appearance.ModifiedTupleSizes.Remove(currFieldRange.Key);
                                }

                                canAdjustWidth = true;
                            }
                        }
                        else if (hPanelRect.Left <= colIndex && hPanelRect.Right > colIndex)
                        {
                            // Columns in the horizontal panel need a non-empty range tuple; the
                            // stored size under its unique name is dropped.
                            if (currHeader.RangeTuple != null && currHeader.RangeTuple.Length > 0)
                            {
                                string tupleText = currHeader.RangeTupleUniqueName;
                                if (report.Appearance.ModifiedTupleSizes.ContainsKey(tupleText))
                                {
                                    report.Appearance.ModifiedTupleSizes.Remove(tupleText);
                                }
                                canAdjustWidth = true;
                            }
                        }

                        //resizing
                        if (canAdjustWidth)
                        {
                            if (!forceAllCalculations)
                            {
                                colInds[j] = "_" + colIndex.ToString();
                            }
                            else
                            {
                                colInds[j] = colIndex.ToString();
                            }

                            // Finds the range of this cell by its row and column key, e.g. "12_4".
                            currRange = report.Matrix[currentColumnKey + colInds[j]];
                            Size sz = Size.Empty;

                            rangeCoordinates = new Point(colIndex, rowIndex);

                            // A value range uses its own style, else the template's values format,
                            // then its body format, then the matrix style at this position.
                            if (currRange is ValueRange)
                            {
                                if (currRange.CurrentStyle == null)
                                {
                                    if (report.Appearance.FormattingTemplate != null &&
                                        report.Appearance.FormattingTemplate.ValuesFormat != null)
                                    {
                                        localCachedStyle = report.Appearance.FormattingTemplate.ValuesFormat.Style;
                                    }
                                    else if (report.Appearance.FormattingTemplate != null &&
                                             report.Appearance.FormattingTemplate.BodyFormat != null)
                                    {
                                        localCachedStyle = report.Appearance.FormattingTemplate.BodyFormat.Style;
                                    }
                                    else
                                    {
                                        localCachedStyle =
                                            report.Matrix.GetStyleByRangeAndPosition(currRange, rangeCoordinates);
                                    }
                                }
                                else
                                {
                                    localCachedStyle = currRange.CurrentStyle;
                                }

                                // Measured as a single line with padding, then widened by
                                // constMinIdentFactor.
                                sz = TextRenderer.MeasureText(graphics,
                                                              currRange.Value, localCachedStyle.TextFont, szMax, TextFormatFlags.ExpandTabs | TextFormatFlags.NoClipping | TextFormatFlags.SingleLine | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.LeftAndRightPadding);
                                sz.Width += constMinIdentFactor;

                                // With data bars the width is scaled, e.g. 100 becomes 195.
                                if (localCachedStyle.ShowDataBars)
                                    sz.Width = (int)(sz.Width * 1.95);

                            }

                            //must change member width. The Width is incremented by dimension level ident

                            else if (currRange is MemberRange)
                            {
                                //we have stored size in dictionary - reuse it!
                                if ((currRange as MemberRange).WordSizeForGivenStyle != Size.Empty)
                                {
                                    sz = (currRange as MemberRange).WordSizeForGivenStyle;
                                }
                                else
                                {
                                    cachedInfo = null;
                                    cachedRangesWidths.TryGetValue(
                                        ((currRange as MemberRange).Member.ParentDimension).UniqueID,
                                        out cachedInfo);

                                    if(info == null)
                                    {
                                        info = new StyleSizeInfo();
                                    }
                                    info.Restart();
                                    // Style info comes from the member range, its position and the
                                    // dimension's pre-generated entry when there is one.
                                    info =
                                        report.Appearance.GetStyleInfoForMemberRange(currRange as MemberRange,
                                                                                     rangeCoordinates, info, cachedInfo);

                                    string tempCaption;
                                    // A custom caption for the range key replaces the range value;
                                    // a space is appended before measuring.
                                    if (!report.Appearance.CustomRangeCaptions.TryGetValue(
                                        currRange.Key, out tempCaption))
                                    {
                                        tempCaption = currRange.Value;
                                    }

                                    cellValue = tempCaption + " ";
                                    sz = TextRenderer.MeasureText(graphics, cellValue, info.Font, szMax);
                                    sz.Width += constMinIdentFactor;

                                    strFormat = StyleSizeInfo.AlignmentToStringFormat(info.Alignment, strFormat);
                                    int dataBarsWidth = 0;

                                    // The level indent is added, except for horizontal members
                                    // whose alignment is not Near.
                                    dataBarsWidth = (currRange as MemberRange).LevelIdent;
                                    if (((currRange as MemberRange).Direction == LayoutDirection.horizontal)
                                        && !strFormat.Alignment.Equals(StringAlignment.Near))
                                    {
                                        dataBarsWidth = 0;
                                    }

                                    // Members not on their dimension's last level get 10 more
                                    // pixels.
                                    if ((currRange as MemberRange).Member.ParentDimension.LastLevel != (currRange as MemberRange).Member.ParentLevel)
                                    {
                                        sz.Width += 10;
                                    }
                                    sz.Width += dataBarsWidth;
                                    (currRange as MemberRange).WordSizeForGivenStyle = sz;
                                    // Remembered so its stored size can be cleared after the loop.
                                    columns.Add(currRange as MemberRange);
                                    if (info != null && info.ShowDataBars)
                                        sz.Width = (int)(sz.Width * 1.95);
                                }
                            }

                            else if (currRange is FieldRange)
                            {
                                // Field ranges are measured with the matrix style for their
                                // position.
                                localCachedStyle = report.Matrix.GetStyleByRangeAndPosition(currRange, rangeCoordinates);
                                cellValue = currRange.Value + " ";
                                sz = TextRenderer.MeasureText(graphics, cellValue, localCachedStyle.TextFont, szMax, TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.LeftAndRightPadding);
                                sz.Width += constMinIdentFactor;

                                if (localCachedStyle.ShowDataBars)
                                    sz.Width = (int)(sz.Width * 1.95);

                            }

                            // Sizes only grow here, so each row and column ends at the largest
                            // measurement seen.
                            if (row.Height < sz.Height)
                            {
                                row.Height = sz.Height;
                            }
                            if (Columns[colIndex].Width < sz.Width)
                            {
                                Columns[colIndex].Width = sz.Width;
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].WordSizeForGivenStyle = Size.Empty;
            }


            // Cleared at the end of every call that gets past the early returns.
            FreezeSizeRefresh = false;

            // Outside batch mode layout is resumed here, and the size change is raised only if
            // redraw had been on.
            if (!isInBatchUpdate)
            {
                //resume layout calculations
                Rows.AutoCalculateTop = true;
                Columns.AutoCalculateLeft = true;
                if (redraw)
                {
                    Redraw = true;
                    OnGridSizeChanged(EventArgs.Empty);
                }
            }

            strFormat.Dispose();
            graphics.Dispose();
        }

        /// <summary>
        /// Runs outside batch mode, so the callee suspends and resumes layout on its own.
        /// </summary>
        public virtual void UpdateCellsSize(int[] colIndexes, bool forceAutoSize)
        {
            UpdateCellsSize(colIndexes, forceAutoSize, false);
        }

        #endregion

    }
}
