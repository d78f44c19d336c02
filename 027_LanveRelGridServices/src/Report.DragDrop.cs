/*
 * Decides whether a dragged slicer, or a set that carries one, may land at a matrix cell, and
 * turns the pointer cell and its cell-edge position into drag arguments with an insert mode and a
 * target rectangle. Drag-over and drop both call IsDropAllowed and then CreateDragEventArgs, and
 * all three resolve the target through the shared matrix in the same order: an exact range lookup,
 * then a scan of the dimension ranges, then a fallback to the nearest panel range, which rewrites
 * the point and inverts the cell position. A value cell under the pointer is never a target
 * itself; it only leads to a nearby panel. The other members build value and member ranges while
 * drilled results are merged, pick the next merge step from a walk over two sequences, copy the
 * layout's panel slicers into attached grid data, clear panel header ranges before range
 * notifications, and size the populated area from the panel dimensions.
 */
using System;

namespace LanveRel.GridServices
{
    /// <summary>
    /// User Designed Report
    /// </summary>
    /// <seealso cref="Format"/>
    /// <seealso cref="ReportLayout"/>
    /// <seealso cref="ReportMatrix"/>    
    /// <seealso cref="ReportLoader"/>
    /// <seealso cref="ReportResultLoader"/>
    /// <seealso cref="GridSetting.Layout_Style"/>
    /// <remarks>Report defines dimensions for rows, columns, and page-control elements using designed report layout.</remarks>
    public partial class Report
    {
        #region Methods

        /// <summary>
        /// Identifies whether a particular slicer is allowed to be dropped to a particular position.
        /// </summary>
        /// <param name="point">An instance of <see cref="Point"/> that identifies the position where a slicer is to be dropped.</param>
        /// <param name="cellPosition">A <see cref="CellPositions"/> value that identifies the direction of a drop with the target range.</param>
        /// <param name="dragData">An instance of <see cref="DragData"/> that identifies the dragging data transferring from the drag and drop source.</param>
        /// <returns>True if the slicer is allowed to be dropped; Otherwise false.</returns>
        /// <seealso cref="Point"/>
        /// <seealso cref="CellPositions"/>
        /// <seealso cref="DragData"/>
        public virtual bool IsDropAllowed(System.Drawing.Point point, CellPositions cellPosition, Prism.Runtime.Common.DragAndDrop.DragData dragData)
        {            
            IMatrixRange range = null;
            Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = null;
            Prism.Libraries.QuestionComposition.Data.IDimension dimension = null;
            // Set to true when the dragged slicer's dimension already has a dimension range in the
            // matrix. Such a drop skips the panel dimension limit, but it may only land on that
            // same dimension's range.
            bool foundInPanels = false;

            // A drop with no cell position is refused before the payload is read.
            if (cellPosition.Equals(CellPositions.None))
            {
                return false;
            }

            object draggingData = null;

            // Get the dragging slicer/group, stored in index[0]
            if (dragData.Data is Array) //(Formerly a single slicer)
            {
                // For an array payload only element 0 is taken here; the element count is checked
                // further down. The cast to object[] also accepts an ISlicer[], because
                // reference-type arrays are covariant. For example, ISlicer[] { s } yields s.
                draggingData = ((object[])dragData.Data)[0];
            }
            else if (dragData.Data is Prism.Libraries.QuestionComposition.Data.Sets.Set) //(Formerly a group of slicers)
            {
                // A set is kept whole. Any other payload leaves draggingData null, and the type
                // tests below then refuse it.
                draggingData = dragData.Data as Prism.Libraries.QuestionComposition.Data.Sets.Set;
            }

            // Get the slicer data
            if (draggingData is Prism.Libraries.QuestionComposition.Data.Sets.Set)
            {
                // For a set, the dimension comes from the set's own slicer.
                slicer = (draggingData as Prism.Libraries.QuestionComposition.Data.Sets.Set).Slicer;
                dimension = slicer.Dimensionality;
            }
            else if (draggingData is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
            {
                // Only a one-element slicer array passes; a multi-slicer drag returns false.
                if ((dragData.Data as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer[]).Length == 1)
                {
                    slicer = draggingData as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    dimension = slicer.Dimensionality;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Refuses payloads whose item is neither a set nor a slicer.
                return false;
            }

            // A slicer without a dimensionality has no place in rows, columns or panels.
            if (dimension == null)
            {
                return false;
            }

            // Once the query has a data source, the slicer must report an equal one. With no data
            // source yet, a slicer from any source is accepted.
            if (Query.DataSource != null)
            {
                if (!slicer.DataSource.Equals(Query.DataSource))
                {
                    return false;
                }
            }


            //Slicers of the existing dimensions are dropped, regardless the the current dimension counts.
            // This will trigger the replacement of the member ranges.
            if (matrix.DimensionRanges.ContainsKey(dimension.UniqueName))
            {
                // The lookup uses the dimension's unique name, the same key the merge and layout
                // code use for dimension ranges.
                foundInPanels = true;
            }


            // Findout if the mouse pointer rests at the computational range (AND drop effective): Value range, 
            // Panel ranges (except where the limit dimension counts are reached).
            range = matrix.FindRangeFromPosition(point.Y, point.X);

            // This panel lookup is separate from the range lookup above. A new dimension dropped
            // on a panel that is already at its dimension maximum is refused here, while an
            // already placed dimension bypasses the limit because it only replaces members.
            PanelRange pr = matrix.FindPanelRangeFromPosition(point.Y, point.X);
            if ((pr != null) && (!foundInPanels))
            {
                if (pr.HasReachedMaxDimensions())
                {
                    // don't let the user drop a dim on the panel ranges, if the dims have been reached
                    return false;
                }
            }


            // A value cell counts only if a panel range lies nearby in the cellPosition direction.
            // The out parameter overwrites point with the panel cell it found. An X of -1 means
            // none was found; range then stays a ValueRange and the method falls through to the
            // final false.
            if (range is ValueRange)
            {
                // Possible to resume the range is in the vicinity of the panel range and is therefore still accepted
                pr = matrix.FindNearestPanelRangeFromPosition(point.Y, point.X, cellPosition, out point);
                if (pr != null && point.X != -1)
                {
                    range = matrix.FindRangeFromPosition(point.Y, point.X);
                    // cellPosition is replaced by its InverseCellPosition for the panel's
                    // direction, so every later test reads the adjusted position.
                    cellPosition = InverseCellPosition(cellPosition, pr.Direction);
                }
            }


            // A panel target is always accepted while the layout body is empty. Otherwise it is
            // accepted only when no panel holds the slicer's dimension yet, so one dimension never
            // sits in two panels.
            if (range is PanelRange)
            {
                if (layout.Body.IsEmpty)
                {
                    return true;
                }

                ReportPanel panel = layout.FindPanelByDimension(slicer.Dimensionality);

                return (panel == null) ? true : false;
            }


            // Holds the candidate dimension range. It comes from the rectangle scans below or from
            // a member range's level, and it drives both the foundInPanels rule and the edge
            // rules.
            DimensionRange dimensionRange = null;


            // The pointer is on no range, so the dimension range rectangles are tested directly.
            // The loop variable is reset to null on each miss, so a full miss leaves null rather
            // than the last range tried.
            if (range == null)
            {
                // Check whether the current position complies with a drop slicer range.
                for (int i = 0; i < matrix.DimensionRanges.Count; i++)
                {
                    // DimensionRanges is read by position here and by unique name above, so it
                    // serves as both a list and a keyed map.
                    dimensionRange = matrix.DimensionRanges[i] as DimensionRange;
                    if (dimensionRange.GetRectangle().Contains(point))
                    {
                        break;
                    }

                    dimensionRange = null;
                }

                if (dimensionRange == null)
                {
                    // Possible to resume the range is in the vicinity of the panel range.
                    pr = matrix.FindNearestPanelRangeFromPosition(point.Y, point.X, cellPosition, out point);
                    // The second scan tests the point that the nearest-panel search rewrote, not
                    // the original pointer.
                    if (pr != null && point.X != -1)
                    {
                        range = matrix.FindRangeFromPosition(point.Y, point.X);
                        cellPosition = InverseCellPosition(cellPosition, pr.Direction);

                        // Check whether the current position complies with a drop slicer range (again)
                        for (int i = 0; i < matrix.DimensionRanges.Count; i++)
                        {
                            dimensionRange = matrix.DimensionRanges[i] as DimensionRange;

                            if (dimensionRange.GetRectangle().Contains(point))
                            {
                                break;
                            }

                            dimensionRange = null;
                        }
                    }
                }
            }


            // A member target of the same dimension, with a panel already holding that dimension,
            // is accepted at once as a member replacement. For any other member, its level's
            // dimension range becomes the candidate for before or after placement.
            if (range is MemberRange)
            {
                ReportPanel panel = layout.FindPanelByDimension(slicer.Dimensionality);

                // Existed panel is accepted to be dropped.
                if (panel != null && (range as MemberRange).SlicerRange.Slicer.Dimensionality.UniqueName.Equals(slicer.Dimensionality.UniqueName))
                {
                    return true;
                }

                // Another dimension is allowed too.
                dimensionRange = (range as MemberRange).LevelRange.DimensionRange;
            }


            // An already placed dimension may only be dropped onto its own dimension range. A
            // slicer whose dimension is placed, dropped on a member of another dimension, returns
            // false here.
            if (foundInPanels)
            {
                //default behaviour.
                if (dimensionRange == null)
                {
                    return false; //not allowed to drop slicers in other dimension ranges!
                }
                else
                {
                    return dimensionRange.Dimensionality.UniqueName.Equals(dimension.UniqueName);
                }
            }

            // Or the range of the slicer interval
            if (dimensionRange != null)
            {
                // Edge rules for a new dimension. For a vertical range, a width of 1 or more than
                // 2 is accepted outright. A width of 2 accepts only the first or the last column:
                // with the rectangle at X=4, X=4 means before and X=5 means after, and any other X
                // falls through to false.
                System.Drawing.Rectangle rect = dimensionRange.GetRectangle();

                if (dimensionRange.Direction == LayoutDirection.vertical)
                {
                    if (rect.Width == 1)
                    {
                        return true;
                    }
                    else if (rect.Width == 2)
                    {
                        if (point.X == rect.X) //dimension before
                        {
                            return true;
                        }
                        else if (point.X == rect.X + rect.Width - 1) //dimension after
                        {
                            return true;
                        }
                    }
                    else if (rect.Width > 2)
                    {
                        return true;
                    }

                }
                else
                {
                    // Horizontal ranges follow the same rules on rows: height 1 or more than 2 is
                    // accepted, and height 2 accepts only rows Y and Y+1.
                    if (rect.Height == 1)
                    {
                        return true;
                    }
                    else if (rect.Height == 2)
                    {
                        if (point.Y == rect.Y) //dimension before
                        {
                            return true;
                        }
                        else if (point.Y == rect.Y + rect.Height - 1) //dimension after
                        {
                            return true;
                        }
                    }
                    else if (rect.Height > 2)
                    {
                        return true;
                    }

                }
            }

            // Reached when no rule matched, for example when no range or dimension range was
            // found, or the point lies outside a two-wide range.
            return false;
        }

        /// <summary>
        /// Builds the arguments that place a drop that IsDropAllowed has already accepted, since
        /// both callers check it first. The target is resolved the same way, but two points are
        /// kept: point is snapped to the nearest range position, and mousePointStay keeps the raw
        /// pointer for edge tests. Returns null when no case matches, and the callers then make no
        /// call.
        /// </summary>
        internal ReportDragEventArgs CreateDragEventArgs(System.Drawing.Point point, CellPositions cellPosition, Prism.Runtime.Common.DragAndDrop.DragData dragData)
        {
            ReportDragEventArgs args = null;

            // The mouse pointer first point intact can also be used again when it is necessary to check a slicer / group
            // of slicer / panel/ dimension range possible to contain the mouse pointer.
            System.Drawing.Point mousePointStay = new System.Drawing.Point(point.X, point.Y);


            // From here on, point is the snapped cell used for member lookups. An X of -1 marks it
            // as having no position, which blocks the same-dimension branch further down.
            point = matrix.FindNearestRangePosition(point.Y, point.X);
            IMatrixRange range = matrix.FindRangeFromPosition(point.Y, point.X);

            Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = null;

            // Unlike IsDropAllowed, the array must be typed ISlicer[], and only a single-element
            // array yields a slicer. A set gives its own slicer.
            if (dragData.Data is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer[])
            {
                if ((dragData.Data as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer[]).Length == 1)
                {
                    slicer = (dragData.Data as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer[])[0];
                }
            }
            else if (dragData.Data is Prism.Libraries.QuestionComposition.Data.Sets.Set)
            {
                slicer = (dragData.Data as Prism.Libraries.QuestionComposition.Data.Sets.Set).Slicer;
            }

            DimensionRange dimensionRange = null;


            // Possible to resume the range is in the vicinity of the panel range and is therefore still accepted
            if (range is ValueRange)
            {
                // The nearest-panel search writes into mousePointStay, so the raw pointer is
                // replaced by the panel cell while point keeps the snapped value.
                PanelRange pr = matrix.FindNearestPanelRangeFromPosition(mousePointStay.Y, mousePointStay.X, cellPosition, out mousePointStay);
                if (pr != null && mousePointStay.X != -1)
                {
                    range = matrix.FindRangeFromPosition(mousePointStay.Y, mousePointStay.X);
                    cellPosition = InverseCellPosition(cellPosition, pr.Direction);
                }
            }
            else if (range == null)
            {
                // Check whether the current position complies with a drop slicer range.
                for (int i = 0; i < matrix.DimensionRanges.Count; i++)
                {
                    // Unlike the scan in IsDropAllowed, dimensionRange is assigned only on a hit,
                    // so it stays null after a full miss without any reset.
                    System.Drawing.Rectangle rect = ((DimensionRange)matrix.DimensionRanges[i]).GetRectangle();

                    if (rect.Contains(mousePointStay))
                    {
                        dimensionRange = matrix.DimensionRanges[i] as DimensionRange;
                        break;
                    }
                }


                // Possible to resume the range is in the vicinity of the panel range.
                if (dimensionRange == null)
                {
                    // earlierPoint is overwritten by the out parameter. The panel fallback
                    // therefore leaves mousePointStay as the raw pointer for the edge tests below.
                    System.Drawing.Point earlierPoint = new System.Drawing.Point(mousePointStay.X, mousePointStay.Y);
                    PanelRange pr = matrix.FindNearestPanelRangeFromPosition(mousePointStay.Y, mousePointStay.X, cellPosition, out earlierPoint);
                    if (pr != null && earlierPoint.X != -1)
                    {
                        range = matrix.FindRangeFromPosition(earlierPoint.Y, earlierPoint.X);
                        cellPosition = InverseCellPosition(cellPosition, pr.Direction);

                        // Check whether the current position complies with a drop slicer range.
                        for (int i = 0; i < matrix.DimensionRanges.Count; i++)
                        {
                            dimensionRange = matrix.DimensionRanges[i] as DimensionRange;
                            if (dimensionRange.GetRectangle().Contains(earlierPoint))
                            {
                                break;
                            }

                            dimensionRange = null;
                        }
                    }
                }
            }

            // A member target overrides any dimension range found by scanning. Its custom slicer
            // range is used when present, otherwise its regular slicer range, and the dimension
            // range is taken from whichever was chosen.
            if (range is MemberRange)
            {
                SlicerRange slicerRange = (range as MemberRange).SlicerRange;


                if ((range as MemberRange).CustomSlicerRange != null)
                {
                    slicerRange = (range as MemberRange).CustomSlicerRange;
                }

                dimensionRange = slicerRange.DimensionRange;
            }

            // There are two families of result. A drop in the slicer's own dimension gives
            // member-level placement or whole-dimension replacement; any other dimension gives
            // Before or After the whole dimension rectangle.
            if (dimensionRange != null)
            {
                System.Drawing.Rectangle rect = dimensionRange.GetRectangle();

                if (dimensionRange.Dimensionality.UniqueName.Equals(slicer.Dimensionality.UniqueName))
                {
                    if (point.X != -1)
                    {
                        // Only a member slicer on the report's set for this dimension gets
                        // member-level placement. Any other slicer kind gets Replace over the full
                        // dimension rectangle.
                        if (FindSetByDimensionality(dimensionRange.Dimensionality).Slicer is Prism.Libraries.QuestionComposition.Data.Slicers.MemberSlicer)
                        {
                            if (range is MemberRange)
                            {
                                if (dimensionRange.Direction == LayoutDirection.vertical)
                                {
                                    // In a vertical dimension, member cells are keyed by row, so
                                    // the snapped Y selects the cell. A horizontal dimension keys
                                    // them by column.
                                    if ((range as MemberRange).Cells.ContainsKey(point.Y))
                                    {
                                        System.Drawing.Rectangle rect1 = (range as MemberRange).Cells[point.Y].GetRectangle();

                                        // For a one-row member the vertical third of the cell
                                        // decides the mode. Take a member at row 7 in a dimension
                                        // at X=0 with width 3: top gives (0,7,3,1,BeforeMember),
                                        // middle gives (0,8,3,1,ReplaceMember) at the following
                                        // row, and bottom gives (0,7,3,1,AfterMember).
                                        if (rect1.Height == 1)
                                        {
                                            if (cellPosition == CellPositions.LeftTop || cellPosition == CellPositions.CenterTop
                                                || cellPosition == CellPositions.RightTop)
                                            {
                                                return new ReportDragEventArgs(dragData, rect.Left, rect1.Y, rect.Width, 1, SlicerInsertMode.BeforeMember, dimensionRange.Direction);
                                            }
                                            else if (cellPosition == CellPositions.LeftMiddle || cellPosition == CellPositions.CenterMiddle
                                                || cellPosition == CellPositions.RightMiddle)
                                            {
                                                return new ReportDragEventArgs(dragData, rect.Left, rect1.Y + rect1.Height, rect.Width, 1, SlicerInsertMode.ReplaceMember, dimensionRange.Direction);
                                            }
                                            else if (cellPosition == CellPositions.LeftBottom || cellPosition == CellPositions.CenterBottom
                                                || cellPosition == CellPositions.RightBottom)
                                            {
                                                return new ReportDragEventArgs(dragData, rect.Left, rect1.Y, rect.Width, 1, SlicerInsertMode.AfterMember, dimensionRange.Direction);
                                            }
                                        }
                                        else
                                        {
                                            // For a multi-row member the raw pointer's row
                                            // decides. With the cell at Y=5 and height 3, a
                                            // pointer on row 5 gives BeforeMember at the snapped
                                            // row, and a pointer on row 6 or 7 gives AfterMember
                                            // at row 7, the cell's last row.
                                            if (mousePointStay.Y.Equals(rect1.Top))
                                            {
                                                return new ReportDragEventArgs(dragData, rect.Left, point.Y, rect.Width, 1, SlicerInsertMode.BeforeMember, dimensionRange.Direction);
                                            }
                                            else
                                            {
                                                return new ReportDragEventArgs(dragData, rect.Left, rect1.Y + rect1.Height - 1, rect.Width, 1, SlicerInsertMode.AfterMember, dimensionRange.Direction);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if ((range as MemberRange).Cells.ContainsKey(point.X))
                                    {
                                        System.Drawing.Rectangle rect1 = (range as MemberRange).Cells[point.X].GetRectangle();

                                        // For a one-column member, left and center thirds both
                                        // give BeforeMember and the right third gives AfterMember.
                                        // Each result is one column wide at rect1.X and spans the
                                        // dimension's full height.
                                        if (rect1.Width == 1)
                                        {
                                            if (cellPosition == CellPositions.LeftTop || cellPosition == CellPositions.LeftMiddle
                                                || cellPosition == CellPositions.LeftBottom)
                                            {
                                                return new ReportDragEventArgs(dragData, rect1.X, rect.Y, 1, rect.Height, SlicerInsertMode.BeforeMember, dimensionRange.Direction);
                                            }
                                            else if (cellPosition == CellPositions.CenterTop || cellPosition == CellPositions.CenterMiddle
                                                || cellPosition == CellPositions.CenterBottom)
                                            {
                                                return new ReportDragEventArgs(dragData, rect1.X, rect.Y, 1, rect.Height, SlicerInsertMode.BeforeMember, dimensionRange.Direction);
                                            }
                                            else if (cellPosition == CellPositions.RightTop || cellPosition == CellPositions.RightMiddle
                                                || cellPosition == CellPositions.RightBottom)
                                            {
                                                return new ReportDragEventArgs(dragData, rect1.X, rect.Y, 1, rect.Height, SlicerInsertMode.AfterMember, dimensionRange.Direction);
                                            }
                                        }
                                        else
                                        {
                                            // For a multi-column member, a raw pointer on the
                                            // first column gives BeforeMember there. Any other
                                            // column gives AfterMember at the last column, Right
                                            // minus 1: a cell at X=4 with width 3 yields column 6.
                                            // A Right of 1 is kept as is.
                                            if (mousePointStay.X.Equals(rect1.Left))
                                            {
                                                return new ReportDragEventArgs(dragData, rect1.Left, rect.Y, 1, rect.Height, SlicerInsertMode.BeforeMember, dimensionRange.Direction);
                                            }
                                            else
                                            {
                                                return new ReportDragEventArgs(dragData, rect1.Right == 1 ? rect1.Right : rect1.Right - 1, rect.Y, 1, rect.Height, SlicerInsertMode.AfterMember, dimensionRange.Direction);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            return new ReportDragEventArgs(dragData, rect.Left, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Replace, dimensionRange.Direction);
                        }
                    }
                }
                else
                {
                    // For a different dimension laid out vertically with width 1, the left and
                    // center thirds give Before and the right third gives After. Every result
                    // carries the whole dimension rectangle.
                    if (dimensionRange.Direction == LayoutDirection.vertical)
                    {
                        if (rect.Width == 1)
                        {
                            if (cellPosition == CellPositions.LeftTop || cellPosition == CellPositions.LeftMiddle
                                || cellPosition == CellPositions.LeftBottom)
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Before, dimensionRange.Direction);
                            }
                            else if (cellPosition == CellPositions.CenterTop || cellPosition == CellPositions.CenterMiddle
                                || cellPosition == CellPositions.CenterBottom)
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Before, dimensionRange.Direction);
                            }
                            else if (cellPosition == CellPositions.RightTop || cellPosition == CellPositions.RightMiddle
                                || cellPosition == CellPositions.RightBottom)
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.After, dimensionRange.Direction);
                            }
                        }
                        else if (rect.Width == 2)
                        {
                            // At width 2 the raw pointer column chooses: the first column gives
                            // Before and the second gives After.
                            if (mousePointStay.X == rect.X) //dimension before
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Before, dimensionRange.Direction);
                            }
                            else if (mousePointStay.X == rect.X + rect.Width - 1) //dimension after
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.After, dimensionRange.Direction);
                            }
                        }
                        else if (rect.Width > 2)
                        {
                            // At width greater than 2, the first column gives Before and the last
                            // gives After. An interior column compares its distance to the left
                            // edge with its distance to the exclusive Right. With X=2 and width 5
                            // (Right 7), X=4 gives 2 < 3, so Before, and X=5 gives 3 vs 2, so
                            // After. A tie also gives After.
                            if (mousePointStay.X == rect.X) //dimension before
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Before, dimensionRange.Direction);
                            }
                            else if (mousePointStay.X == rect.X + rect.Width - 1) //dimension after
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.After, dimensionRange.Direction);
                            }
                            else if (mousePointStay.X != rect.X && rect.X != rect.X + rect.Width - 1)
                            {
                                //choose the nearest dimension
                                if (mousePointStay.X - rect.X < rect.Right - mousePointStay.X)
                                {
                                    return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Before, dimensionRange.Direction); //dimension before
                                }
                                else
                                {
                                    return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.After, dimensionRange.Direction); //dimension after
                                }
                            }
                        }
                    }
                    else
                    {
                        // Horizontal dimensions use rows the same way: the top and middle thirds
                        // give Before and the bottom third gives After.
                        if (rect.Height == 1)
                        {
                            if (cellPosition == CellPositions.LeftTop || cellPosition == CellPositions.CenterTop
                                || cellPosition == CellPositions.RightTop)
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Before, dimensionRange.Direction);
                            }
                            else if (cellPosition == CellPositions.LeftMiddle || cellPosition == CellPositions.CenterMiddle
                                || cellPosition == CellPositions.RightMiddle)
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Before, dimensionRange.Direction);
                            }
                            else if (cellPosition == CellPositions.LeftBottom || cellPosition == CellPositions.CenterBottom
                                || cellPosition == CellPositions.RightBottom)
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.After, dimensionRange.Direction);
                            }
                        }
                        else if (rect.Height == 2)
                        {
                            // At height 2 this test uses the snapped point rather than the raw
                            // pointer that the width-2 vertical case uses.
                            if (point.Y == rect.Y) //dimension before
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Before, dimensionRange.Direction);
                            }
                            else if (point.Y == rect.Y + rect.Height - 1) //dimension after
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.After, dimensionRange.Direction);
                            }
                        }
                        else if (rect.Height > 2)
                        {
                            // The same nearest-edge choice on rows, measured against the exclusive
                            // Bottom. With Y=1 and height 4 (Bottom 5), Y=2 gives 1 < 3, so
                            // Before.
                            if (mousePointStay.Y == rect.Y) //dimension before
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Before, dimensionRange.Direction);
                            }
                            else if (mousePointStay.Y == rect.Y + rect.Height - 1) //dimension after
                            {
                                return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.After, dimensionRange.Direction);
                            }
                            else if (mousePointStay.Y != rect.Y && rect.Y != rect.Y + rect.Height - 1)
                            {
                                //choose the nearest dimension
                                if (mousePointStay.Y - rect.Y < rect.Bottom - mousePointStay.Y)
                                {
                                    return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.Before, dimensionRange.Direction); //dimension before
                                }
                                else
                                {
                                    return new ReportDragEventArgs(dragData, rect.X, rect.Y, rect.Width, rect.Height, SlicerInsertMode.After, dimensionRange.Direction);  //dimension after
                                }
                            }
                        }
                    }
                }
            }

            // A panel target gives a one-cell Replace at the panel's location. The two branches
            // pass the same values apart from the direction they forward.
            if (range is PanelRange)
            {
                PanelRange panelRange = range as PanelRange;
                if (panelRange.Direction == LayoutDirection.vertical)
                {
                    args = new ReportDragEventArgs(dragData, panelRange.Panel.Location.X, panelRange.Panel.Location.Y, 1, 1, SlicerInsertMode.Replace, panelRange.Direction);
                }
                else
                {
                    args = new ReportDragEventArgs(dragData, panelRange.Panel.Location.X, panelRange.Panel.Location.Y, 1, 1, SlicerInsertMode.Replace, panelRange.Direction);
                }
            }
            // Null here means no case produced arguments, for example a same-dimension member row
            // missing from Cells.
            return args;
        }

        /// <summary>
        /// The member connects to the DragOver event and passes the associated parameters.
        /// </summary>
        /// <param name="dragData">An instance of <see cref="DragData"/> that identifies the dragging data transferring from the drag and drop source.</param>
        /// <seealso cref="Point"/>
        /// <seealso cref="CellPositions"/>
        /// <seealso cref="DragData"/> 
        public void InitiateInvalidDragOver(Prism.Runtime.Common.DragAndDrop.DragData dragData)
        {
            // When aa is set, it is called with a null range and "no target" arguments: position
            // (-1,-1), size zero, mode None, vertical direction and a final false.
            if (aa != null)
            {
                aa(null, new ReportDragEventArgs(dragData, -1, -1, 0, 0, SlicerInsertMode.None, LayoutDirection.vertical, false));
            }
        }
       

        /// <summary>
        /// The member connects to the DragOver event and passes the associated parameters.
        /// </summary>
        /// <param name="point"> See <see cref="Point"/>.</param>
        /// <param name="cellPosition"> See <see cref="CellPositions"/>.</param>
        /// <param name="dragData"> See <see cref="DragData"/>.</param>
        public void InitiateDragOver(System.Drawing.Point point, CellPositions cellPosition, Prism.Runtime.Common.DragAndDrop.DragData dragData)
        {
            // A refused position produces the same "no target" arguments as
            // InitiateInvalidDragOver.
            if (!IsDropAllowed(point, cellPosition, dragData))
            {
                if (aa != null)
                {
                    aa(null, new ReportDragEventArgs(dragData, -1, -1, 0, 0, SlicerInsertMode.None, LayoutDirection.vertical, false));
                }
            }
            else
            {
                // The unadjusted range at the raw point is passed to aa, even when
                // CreateDragEventArgs resolves a different target. It may be null or a value
                // range.
                IMatrixRange range = matrix.FindRangeFromPosition(point.Y, point.X);
                ReportDragEventArgs args = CreateDragEventArgs(point, cellPosition, dragData);

                // Null arguments mean no call at all for this pointer move.
                if (args != null)
                {
                    if (aa != null)
                    {
                        aa(range, args);
                    }
                }
            }
        }

        /// <summary>
        /// The member connects to the DragDrop event and passes the associated parameters.
        /// </summary>
        /// <param name="point"> See <see cref="Point"/>.</param>
        /// <param name="cellPosition"> See <see cref="CellPositions"/>.</param>
        /// <param name="dragData"> See <see cref="DragData"/>.</param>
        public void InitiateDragDrop(System.Drawing.Point point, CellPositions cellPosition, Prism.Runtime.Common.DragAndDrop.DragData dragData)
        {
            // A refused drop returns silently, with no call to ab.
            if (!IsDropAllowed(point, cellPosition, dragData))
            {
                return;
            }

            // The range is resolved again here because ab receives the target range itself, while
            // CreateDragEventArgs computes only the placement.
            IMatrixRange range = matrix.FindRangeFromPosition(point.Y, point.X);


            // Like the checks above, a value cell is replaced by the nearest panel cell. point and
            // cellPosition are both rewritten before the arguments are built.
            if (range is ValueRange)
            {
                PanelRange pr = matrix.FindNearestPanelRangeFromPosition(point.Y, point.X, cellPosition, out point);
                if (pr != null && point.X != -1)
                {//Means a specific cell has been located.
                    range = matrix.FindRangeFromPosition(point.Y, point.X);
                    cellPosition = InverseCellPosition(cellPosition, pr.Direction);
                }
            }
            else if (range == null)
            {
                range = null;

                //First, look through the dimension ranges : the true & authentic
                for (int d = 0; d < matrix.DimensionRanges.Count; d++)
                {
                    // A dimension range hit is represented by the first member of its first slicer
                    // range. That range must hold at least one slicer range with at least one
                    // child.
                    if (((DimensionRange)matrix.DimensionRanges[d]).GetRectangle().Contains(point))
                    {
                        range = ((DimensionRange)matrix.DimensionRanges[d]).SlicerRanges[0].Children[0] as MemberRange;
                        break;
                    }
                }

                // When no dimension range contains the point, the search falls back to the
                // nearest panel cell, which also overwrites point for the argument build
                // below.
                if (range == null)
                {
                    //Second, look through the panel ranges, to find the existing dimension
                    PanelRange pr = matrix.FindNearestPanelRangeFromPosition(point.Y, point.X, cellPosition, out point);
                    if (pr != null && point.X != -1)
                    {
                        range = matrix.FindRangeFromPosition(point.Y, point.X);
                        cellPosition = InverseCellPosition(cellPosition, pr.Direction);
                    }
                }
            }

            // The arguments are built from the possibly rewritten point and cellPosition, and
            // CreateDragEventArgs then snaps and resolves from that point again.
            ReportDragEventArgs args = CreateDragEventArgs(point, cellPosition, dragData);
            if (args != null)
            {
                if (ab != null)
                {
                    ab(range, args);
                }
            }
        }

        /// <summary>
        /// Chooses the next step of a merge that walks existing member ranges (the iterator) beside
        /// incoming members (the reader). End-of-sequence cases come first. If only the reader is
        /// exhausted, the result is ReaderFinished; if only the iterator is exhausted,
        /// IteratorFinished; if both are, Finished. Otherwise the two keys are compared and the
        /// result depends on currentState.
        /// </summary>
        internal ReportMergeState GetDrillMergeState(MemberRange iteratorRange, Prism.Libraries.QuestionComposition.Data.IMember readerMember, SlicerRange inputSlicerRange, ReportMergeState currentState)
        {
            if (readerMember == null && iteratorRange != null)
            {
                return ReportMergeState.ReaderFinished;
            }
            if (readerMember != null && iteratorRange == null)
            {
                return ReportMergeState.IteratorFinished;
            }
            if (readerMember == null && iteratorRange == null)
            {
                return ReportMergeState.Finished;
            }

            // Compared with string.Equals, which is ordinal and case-sensitive. A range key and a
            // member unique name that differ only in case count as a mismatch.
            string iterateRangeKey = iteratorRange.Key;
            string readerMemberKey = readerMember.UniqueName;

            if (iterateRangeKey.Equals(readerMemberKey))
            {
                // On a key match every listed state moves to IteratorReader. The one exception is
                // Reader whose input slicer range already has a child under the reader's key,
                // which moves to CreateMemberRanges.
                if (currentState == ReportMergeState.Start)
                {
                    return ReportMergeState.IteratorReader;
                }
                else if (currentState == ReportMergeState.Iterator)
                {
                    return ReportMergeState.IteratorReader;
                }
                else if (currentState == ReportMergeState.IteratorReader)
                {
                    return ReportMergeState.IteratorReader;
                }
                else if (currentState == ReportMergeState.Reader)
                {
                    if (inputSlicerRange.Children.ContainsKey(readerMemberKey))
                    {
                        return ReportMergeState.CreateMemberRanges;
                    }
                    return ReportMergeState.IteratorReader;
                }
                else if (currentState == ReportMergeState.CreateMemberRanges)
                {
                    return ReportMergeState.IteratorReader;
                }
            }
            else
            {
                // On a mismatch, Start and Iterator stay on Iterator and IteratorReader drops to
                // Reader. Reader and CreateMemberRanges branch on whether the input slicer range
                // holds the reader key.
                if (currentState == ReportMergeState.Start)
                {
                    return ReportMergeState.Iterator;
                }
                else if (currentState == ReportMergeState.Iterator)
                {
                    return ReportMergeState.Iterator;
                }
                else if (currentState == ReportMergeState.IteratorReader)
                {
                    return ReportMergeState.Reader;
                }
                else if (currentState == ReportMergeState.Reader)
                {
                    if (inputSlicerRange.Children.ContainsKey(readerMemberKey))
                    {
                        return ReportMergeState.CreateMemberRanges;
                    }
                    return ReportMergeState.Reader;
                }
                else if (currentState == ReportMergeState.CreateMemberRanges)
                {
                    // Take CreateMemberRanges with differing keys. If the reader key is already a
                    // child, the walk resumes on the iterator; otherwise it keeps reading. Two
                    // mismatched steps from Reader with the key present therefore go
                    // CreateMemberRanges and then Iterator.
                    if (inputSlicerRange.Children.ContainsKey(readerMemberKey))
                    {
                        return ReportMergeState.Iterator;
                    }
                    return ReportMergeState.Reader;
                }
            }

            // Any state not listed, such as ReaderFinished passed back with two non-null inputs,
            // resets to Start.
            return ReportMergeState.Start;
        }

        internal ValueRange CreateValueRangeForMerge(string newValue)
        {
            // Null text becomes an empty string. The three styles are read from the report's
            // Styles by key, not taken from StylesFactory as member ranges are.
            return new ValueRange(newValue ?? string.Empty)
            {
                DefaultStyle = Styles["VALUERANGE_DEFAULT_STYLE"],
                HighlightStyle = Styles["VALUERANGE_HIGHLIGHT_STYLE"],
                SelectionStyle = Styles["VALUERANGE_SELECT_STYLE"],
            };
        }

        internal ValueRange CreateValueRangeForMerge(object newValue)
        {
            // A null value becomes empty text. Any other value is converted with the serialization
            // culture constant, so its text does not follow the current thread culture.
            string texts = newValue == null ? string.Empty : Convert.ToString(newValue, Prism.Runtime.Base.CommonConstants.Serialization_Culture);
            return new ValueRange(texts)
            {
                DefaultStyle = Styles["VALUERANGE_DEFAULT_STYLE"],
                HighlightStyle = Styles["VALUERANGE_HIGHLIGHT_STYLE"],
                SelectionStyle = Styles["VALUERANGE_SELECT_STYLE"],
            };
        }

        internal MemberRange CreateMemberRangeForMerge(Prism.Libraries.QuestionComposition.Data.IMember newMember, SlicerRange membersRange, DimensionRange dRange, LevelRange lRange)
        {
            // Builds a member range without attaching it anywhere; the two overloads below add the
            // parent link.
            MemberRange memberRange = new MemberRange(newMember, lRange, membersRange);

            // The style keys are chosen from the Direction the constructor set. dRange.Direction
            // is assigned only afterwards, so if the two differ, the styles follow the
            // constructor's direction.
            if (memberRange.Direction == LayoutDirection.vertical)
            {
                memberRange.DefaultStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_DEFAULT_STYLE");
                memberRange.HighlightStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_HIGHLIGHT_STYLE");
                memberRange.SelectionStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_SELECT_STYLE");
            }
            else
            {
                memberRange.DefaultStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_HORIZ_DEFAULT_STYLE");
                memberRange.HighlightStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_HORIZ_HIGHLIGHT_STYLE");
                memberRange.SelectionStyle = StylesFactory.GetNewPivotStyle("MEMBERRANGE_HORIZ_SELECT_STYLE");
            }

            memberRange.Direction = dRange.Direction;
            return memberRange;
        }

        internal MemberRange CreateMemberRangeForMerge(Prism.Libraries.QuestionComposition.Data.IMember newMember, MemberRange parentRange, SlicerRange membersRange, DimensionRange dRange, LevelRange lRange)
        {
            MemberRange memberRange = CreateMemberRangeForMerge(newMember, membersRange, dRange, lRange);
            // Nests the new range under a parent member range, as when a member is drilled into.
            parentRange.Children.Add(memberRange);
            return memberRange;
        }

        internal MemberRange CreateMemberRangeForMerge(Prism.Libraries.QuestionComposition.Data.IMember newMember, SlicerRange parentSlicerRange, SlicerRange membersRange, DimensionRange dRange, LevelRange lRange)
        {
            MemberRange memberRange = CreateMemberRangeForMerge(newMember, membersRange, dRange, lRange);
            // Links the new range to its parent slicer range in both directions: ParentSlicerRange
            // points up and Children points down.
            memberRange.ParentSlicerRange = parentSlicerRange;
            parentSlicerRange.Children.Add(memberRange);
            return memberRange;
        }

        /// <summary>
        /// Connects a new grid data component to the current query to be synchronized.
        /// </summary>
        /// <param name="gridData"> See <see cref="IGridData"/>.</param>
        /// <seealso cref="IGridData"/>
        public void AttachGridData(IGridData gridData)
        {
            // The grid data joins the attached collection before it is reset. The collection is
            // reached by index, by key and by instance, so both RemoveGridData overloads work on
            // it.
            attachedGridData.Add(gridData);

            // Clear all dimension slicers of the data ,but copy nothing from the report
            // Except for removing a grid data from the report which is in nature isolated
            gridData.ClearSlicers();

            // Clear all the datas.
            gridData.ClearData();

            //copy all dimensions from the report panels to the grid data 
            for (int i = 0; i < layout.Body.Panels.Count; i++)
            {
                // Panel order decides the axis. Slicers from panel 0 go to axis 0, and slicers
                // from every later panel go to axis 1, so with three panels both panel 1 and panel
                // 2 feed axis 1. Within a panel, sections and slicers keep their order.
                ReportPanel panel = layout.Body.Panels[i] as ReportPanel;

                for (int k = 0; k < panel.Sections.Count; k++)
                {
                    ReportSection section = panel.Sections[k];

                    for (int j = 0; j < section.Slicers.Count; j++)
                    {
                        Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = section.Slicers[j];

                        //Only consider the first two dimension sections here.
                        if (i == 0)
                        {
                            gridData.GetAxis(0).Slicers.Add(slicer);
                        }
                        else
                        {
                            gridData.GetAxis(1).Slicers.Add(slicer);
                        }
                    }
                }
            }

            // RefreshSlicers runs once, after every slicer has been added, rather than once per
            // slicer.
            gridData.RefreshSlicers();
        }

        /// <summary>
        /// Disconnects a grid data component, which was attached to the current query, to be synchronized.
        /// </summary>
        /// <param name="gridData"> See <see cref="IGridData"/>.</param>
        /// <seealso cref="IGridData"/>
        public void RemoveGridData(IGridData gridData)
        {
            // Detaching only removes the grid data from the collection; its slicers and data are
            // left as they are.
            attachedGridData.Remove(gridData);
        }

        /// <summary>
        /// Disconnects a grid data component, which was specified by a key and attached to the current query, to be synchronized.
        /// </summary>
        /// <param name="gridDataKey"> See <see cref="IGridData"/>.</param>
        /// <seealso cref="IGridData"/>
        public void RemoveGridData(string gridDataKey)
        {
            attachedGridData.Remove(gridDataKey);
        }

        /// <summary>
        /// Refreshes the data of attached grid data, which is specified by a key, from the matrix.
        /// </summary>
        /// <remarks>This method refreshes the data of attached grid data, which is specified by a key, from the matrix.
        /// This method does not execute a query again.</remarks>
        /// <seealso cref="RefreshMatrix()"/>
        public void RefreshAttachedGridDataOnly(string gridDataKey)
        {
            // This returns before populating anything, and without setting isRefreshed, when
            // nothing is attached or the matrix is empty.
            if ((attachedGridData.Count == 0) || matrix.IsEmpty)
            {
                return;
            }

            // The grid data is read back by key and cast to GridData, since PopulateFromMatrix is
            // called on that type.
            GridData gridData = attachedGridData[gridDataKey] as GridData;
            gridData.PopulateFromMatrix();
            isRefreshed = true;
        }

        /// <summary>
        /// Repopulates every attached grid data from the matrix in index order. Unlike the keyed
        /// overload, it has no empty-matrix check, and it sets isRefreshed even when nothing is
        /// attached.
        /// </summary>
        public void RefreshAttachedGridDataOnly()
        {
            GridData gridData = null;
            
            for (int i = 0; i < attachedGridData.Count; i++)
            {
                gridData = attachedGridData[i] as GridData;
                gridData.PopulateFromMatrix();
            }
            isRefreshed = true;

        }

        #endregion

        #region Event Members

        /// <summary>
        /// Notification from a grid data for drill down on a point.
        /// </summary>
        /// <param name="memberRange">See <see cref="MemberRange"/>.</param>
        /// <param name="field">See <see cref="FieldRange"/>.</param>
        /// <param name="position">See <see cref="Point"/>.</param>
        /// <seealso cref="MemberRange"/>
        /// <seealso cref="FieldRange"/>
        /// <seealso cref="Point"/>
        internal void OnNewMemberRange(MemberRange memberRange, FieldRange field, System.Drawing.Point position)
        {
            // When ac is set, it is called with this report and the member range, field and
            // position of the drilled cell.
            if (ac != null)
            {
                ac(this, new ReportNewMemberRangeEventArgs(memberRange, field, position));
            }
        }

        /// <summary>
        /// Notification for new range gained from a drilling operation
        /// </summary>
        internal void OnNewRange(IMatrixRange range, FieldRange field, System.Drawing.Point position)
        {
            // Nothing happens when ad is null, including the header clearing below.
            if (ad != null)
            {
                //special case for panel ranges
                if (matrix.ColumnHeaders[position.X] != null &&
                    matrix.ColumnHeaders[position.X].MaxRange is PanelRange)
                {
                    matrix.ColumnHeaders[position.X].MaxRange = null;
                }

                if (matrix.RowHeaders[position.Y] != null && 
                    matrix.RowHeaders[position.Y].MaxRange is PanelRange)
                {
                    matrix.RowHeaders[position.Y].MaxRange = null;
                }

                // A null field selects the argument constructor that takes only a range and a
                // position.
                if (field != null)
                {
                    ad(this, new ReportNewRangeEventArgs(range, field, position));
                }
                else
                {
                    ad(this, new ReportNewRangeEventArgs(range, position));
                }
            }
        }

        /// <summary>
        /// Notification for new range gained from a drilling operation
        /// </summary>
        internal void OnNewRange(IMatrixRange range, System.Drawing.Point position)
        {
            // Same clearing as the overload above, but the header lookups are not null-checked, so
            // both headers must exist at the position.
            if (ad != null)
            {
                //special case for panel ranges
                if (matrix.ColumnHeaders[position.X].MaxRange is PanelRange)
                {
                    matrix.ColumnHeaders[position.X].MaxRange = null;
                }
                if (matrix.RowHeaders[position.Y].MaxRange is PanelRange)
                {
                    matrix.RowHeaders[position.Y].MaxRange = null;
                }

                ad(this, new ReportNewRangeEventArgs(range, position));
            }
        }

        #endregion

        #region Physical Methods

        //
        // Zero-based-index points.
        //
        public System.Drawing.Rectangle GetCurrentPopulationRect()
        {
            // The vertical panel range must exist, because its panel is read directly; the
            // horizontal one is optional.
            PanelRange vRange = Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            PanelRange hRange = Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);

            int y = 0;
            int x = 0;
            int width = 0;
            int height = 0;

            y = vRange.Panel.Height;
            x = vRange.Panel.Width;

            if (hRange != null)
            {
                width = hRange.Panel.Width;
                height = hRange.Panel.Height;
            }
            

            // The rectangle starts at the origin. Its width is the vertical panel's width plus the
            // horizontal panel's width, and its height adds the two heights the same way. For a
            // vertical panel of 2×3 and a horizontal panel of 4×1, the result is (0,0,6,4).
            // Without a horizontal panel it is just the vertical panel's size.
            return new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), new System.Drawing.Size(x + width, y + height));
        }

        #endregion
    }
}
