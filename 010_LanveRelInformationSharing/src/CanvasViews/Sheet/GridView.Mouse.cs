using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Resources;
using System.Text;
using System.Timers;
using System.Windows.Forms;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.InformationSharing.Documents.Widgets.Grid;
using LanveRel.InformationSharing.Documents.Widgets.Grid.Selection;
using LanveRel.InformationSharing.Resources;
#if HTML5
#endif
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.SIGrid;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    /// <summary>
    ///  GridView displays contents of the grid level.
    /// </summary>
    public partial class GridView : CanvasGrid, ITitledElement, IElementVisual, IThemedVisual
    {
        internal System.Drawing.ContentAlignment GetContentAlignmentByStringFormat(MemberRange mRange, Style style, StringFormat stringFormat)
        {
            System.Drawing.ContentAlignment contentAlignment = style.TextAlignment;

            if (mRange.Direction == LayoutDirection.vertical)
            {
                LanveRel.GridServices.PanelRange parentpanelrange = report.Matrix.FindPanelRangeByDirection(mRange.Direction);

                if (parentpanelrange.Children.Count == 1)
                {
                    if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopLeft)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleLeft)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomLeft))
                    {
                        contentAlignment = System.Drawing.ContentAlignment.TopLeft;
                    }
                    else if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopCenter)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleCenter)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomCenter))
                    {
                        contentAlignment = System.Drawing.ContentAlignment.TopCenter;
                    }
                    else if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopRight)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleRight)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomRight))
                    {
                        contentAlignment = System.Drawing.ContentAlignment.TopRight;
                    }
                }
                else if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopLeft)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleLeft)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomLeft))
                {
                    contentAlignment = System.Drawing.ContentAlignment.TopLeft;
                }
                else if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopCenter)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleCenter)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomCenter))
                {
                    contentAlignment = System.Drawing.ContentAlignment.TopCenter;
                }
                else if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopRight)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleRight)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomRight))
                {
                    contentAlignment = System.Drawing.ContentAlignment.TopRight;
                }
            }
            else if (mRange.Direction == LayoutDirection.horizontal)
            {
                if (mRange.SlicerRange.Slicer.GetLevels().Count == 1)
                {
                    if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopLeft)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleLeft)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomLeft))
                    {
                        contentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                    }
                    else if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopCenter)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleCenter)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomCenter))
                    {
                        contentAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    }
                    else if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopRight)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleRight)
                        || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomRight))
                    {
                        contentAlignment = System.Drawing.ContentAlignment.MiddleRight;
                    }
                }
                else if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopLeft)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleLeft)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomLeft))
                {
                    contentAlignment = System.Drawing.ContentAlignment.TopLeft;
                }
                else if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopCenter)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleCenter)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomCenter))
                {
                    contentAlignment = System.Drawing.ContentAlignment.TopCenter;
                }
                else if (style.TextAlignment.Equals(System.Drawing.ContentAlignment.TopRight)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.MiddleRight)
                    || style.TextAlignment.Equals(System.Drawing.ContentAlignment.BottomRight))
                {
                    contentAlignment = System.Drawing.ContentAlignment.TopRight;
                }
            }

            return contentAlignment;
        }

        protected void oOwner_MouseUpOnContainer(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            if (oOwner.TopLayerElement != null)
            {
                Prism.Runtime.Common.Menus.PrismContextMenuItem prismContextMenuItem = new Prism.Runtime.Common.Menus.PrismContextMenuItem("GridElement_Menu");
                prismContextMenuItem.Items = new Prism.Runtime.Common.Menus.PrismCustomContextMenuItems();
                AppendNoResultsMenu(GridDocument, GridDocument, true, ref prismContextMenuItem);
                if (!prismContextMenuItem.Items.IsEmpty)
                {
                    oOwner.Canvas.ShowPopupMenu(prismContextMenuItem.Items);
                    return;
                }
            }

            if (e.Y < oOwner.TitleBottom || oOwner.TopLayerElement != null)
            {
                widgetMenu.UpdateItems();
                oOwner.Canvas.ShowPopupMenu(widgetMenu);
            }
        }

        /// <summary>
        /// Returns document theme.
        /// </summary>
        public Prism.Runtime.AES.IntelliTheme.Theme Theme
        {
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException("GridView");
                }

                GridDocument gridDocument = this.GridDocument;
                PrismNullArgumentException.VerifyNotNull(gridDocument, "gdoc");

                return gridDocument.Theme;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GridView
            // 
            this.Paint += new PaintEventHandler(this.GridView_Paint);
            this.ResumeLayout(false);

        }

        private void GridView_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Converts point to the remote presentation into range of local grid.
        /// </summary>
        /// <param name="p"> point to be converted</param>
        /// <returns>merged range of the matrix range under the point, or Range.Empty</returns>
        public LanveRel.Visualization.SIGrid.Range RangeFromScreenPoint(Point p)
        {
            if (oOwner == null || oOwner.Canvas == null)
            {
                return LanveRel.Visualization.SIGrid.Range.Empty;
            }

            Point position;
            IMatrixRange matrixRange;

            position = oOwner.Canvas.ConvertAbsoluteToCanvas(oOwner.Canvas.PointToClient(p));
            Point point2 = oOwner.PointToControl(new Point((position.X - oOwner.X), (position.Y - oOwner.Y)));
            Position truePosition = this.ConvertControlToIndex(point2);
            bool rounded;
            matrixRange = GetMatrixRangeFromPosition(report, ref truePosition, out rounded);

            if (matrixRange == null)
            {
                return LanveRel.Visualization.SIGrid.Range.Empty;
            }

            return GetMatrixRangeMergedRange(report, matrixRange, truePosition);
        }

        /// <summary>
        /// Raises MouseOverRange on MatrixRange if the mouse cursor is over it, mouse leaves the old MatrixRange
        /// and mouse is over in a new one.
        /// </summary>
        protected override void OnGridMouseMove(MouseEventArgs e, Point gridCoord, LanveRel.Visualization.SIGrid.Position roundedPosition, Position truePosition)
        {
            base.OnGridMouseMove(e, gridCoord, roundedPosition, truePosition);

            // update _currRangeUnderCursor
            GridMouseEvent mouseEvent = GridMouseEvent.CreateEvent(this, e, roundedPosition, truePosition, gridCoord, _currRangeUnderCursor);
            if (!mouseEvent.IsMatrixRangeEvent)
            {
                return;
            }

            Selector selector = GridDocument.Selector;
            _currRangeUnderCursor = mouseEvent.Range;

            Prism.Runtime.Base.Exceptions.ExceptionHandler eh = new Prism.Runtime.Base.Exceptions.ExceptionHandler("GridView.MouseMove");
            // don't throw exceptions
            if (!eh.RunSafe(delegate
            {
                _resizer.InvokeMouseMoveWhenActive(mouseEvent);

                // _resizer can change selection
                if (!mouseEvent.Handled && selector.IsActive)
                {
                    selector.InvokeMouseMoveWhenActive(mouseEvent);
                }

                if (mouseEvent.SuggestConsumeRangeEvent)
                {
                    // Button pressed? No draging stuff if true
                    if (e.Button == MouseButtons.None && mouseEvent.IsNewRange)
                    {
                        TryShowTooltipDelayed(mouseEvent.MatrixRange, mouseEvent.Position);
                    }
					if (e.Button == MouseButtons.None && mouseEvent.IsNewRange)
					{
						TryShowTooltul(mouseEvent.MatrixRange, mouseEvent.Range.Start, mouseEvent.ClippedMergedRect);
					}
                }

                if (!mouseEvent.Handled && !selector.IsDataSelection && mouseEvent.SuggestConsumeRangeEvent)
                {
                    _resizer.TryMouseMoveOnResizeArea(mouseEvent);
                }

                if (!mouseEvent.Handled && mouseEvent.SuggestConsumeRangeEvent)
                {
                    OnMouseMoveOverRange(mouseEvent);
                }

                if (!mouseEvent.Handled && mouseEvent.SuggestConsumeRangeEvent && !Report.IsEmptyResultSet)
                {
                    selector.TryMouseMoveOnRange(mouseEvent);
                }

                SetCursor(mouseEvent.Cursor);
                if (!mouseEvent.InvalidationRange.IsEmpty())
                {
                    this.Invalidate(ConvertIndexToControl(mouseEvent.InvalidationRange));
                }
            }))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("MatrixRange type = ");
                sb.Append(mouseEvent.MatrixRange.GetType().Name);
                eh.LastExceptionWrap.AdditionalInfo = sb.ToString();
                ErrorReporting.ReportException(eh.LastExceptionWrap);
            }
        }

        /// <summary>
        /// Called on MouseMove anytime mouse is over MatrixRange.
        /// </summary>
        protected virtual void OnMouseMoveOverRange(GridMouseEvent e)
        {
            e.Handled = IsOverExpandCollapseImage(e, e.MatrixRange as MemberRange, false);
        }

        /// <summary>
        /// Called after mouse is clicked. Parameter truePosition determines exact place of mouse in the grid.
        /// Mouse knows which MatrixRange is affected.
        /// </summary>
        protected override void OnGridMouseDown(MouseEventArgs e, Point gridCoord, LanveRel.Visualization.SIGrid.Position roundedPosition, Position truePosition)
        {
            base.OnGridMouseDown(e, gridCoord, roundedPosition, truePosition);
            if (e.Clicks == 2)
            {
                return;
            }

            GridMouseEvent mouseEvent = GridMouseEvent.CreateEvent(this, e, roundedPosition, truePosition, gridCoord, _currRangeUnderCursor);
            if (!mouseEvent.SuggestConsumeMouseButtonEvent)
            {
                return;
            }


            Selector selector = GridDocument.Selector;

            if (Report.Matrix.SelectedColumnTuple == null && GridDocument.Selector.Selections.Count > 0)
            {
                Report.Matrix.SelectedColumnTuple = Report.Matrix.GetRangeTupleByColumn(GridDocument.Selector.Selections[0].Start.Start.Column, RangeTypes.Full);
            }

            Prism.Runtime.Base.Exceptions.ExceptionHandler eh = new Prism.Runtime.Base.Exceptions.ExceptionHandler("GridView.MouseDown");
            // don't throw exceptions
            if (!eh.RunSafe(delegate
            {
                // selector is overriding the resizer mouseDown actions
                // we get that row that were resized are not included in selection
                if (!selector.IsDataSelection)
                {
                    _resizer.InvokeMouseDown(mouseEvent);
                }

                if (mouseEvent.Handled)
                {
                    HideTooltip();
					HideTooltul(mouseEvent.MatrixRange, mouseEvent.Position);
                }

                if (!mouseEvent.Handled)
                {
                    OnMouseDownOverRange(mouseEvent);
                }

                // _resizer can change selection
                if (!mouseEvent.Handled && !Report.IsEmptyResultSet)
                {
                    selector.InvokeMouseDown(mouseEvent);
                }

                SetCursor(mouseEvent.Cursor);
                if (!mouseEvent.InvalidationRange.IsEmpty())
                {
                    this.Invalidate(ConvertIndexToControl(mouseEvent.InvalidationRange));
                }
            }))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("MatrixRange type = ");
                sb.Append(mouseEvent.MatrixRange.GetType().Name);
                eh.LastExceptionWrap.AdditionalInfo = sb.ToString();
                ErrorReporting.ReportException(eh.LastExceptionWrap);
            }
        }


        /// <summary>
        /// Raises MouseDoubleClickedOverRange on MatrixRange.
        /// </summary>
        protected override void OnGridDoubleClick(MouseEventArgs e, Point gridCoord, LanveRel.Visualization.SIGrid.Position roundedPosition, Position truePosition)
        {
            base.OnGridDoubleClick(e, gridCoord, roundedPosition, truePosition);

            GridMouseEvent mouseEvent = GridMouseEvent.CreateEvent(this, e, roundedPosition, truePosition, gridCoord, _currRangeUnderCursor);
            if (!mouseEvent.SuggestConsumeMouseButtonEvent)
            {
                return;
            }

            Prism.Runtime.Base.Exceptions.ExceptionHandler eh = new Prism.Runtime.Base.Exceptions.ExceptionHandler("GridView.MouseDoubleClick");
            // don't throw exceptions
            if (!eh.RunSafe(delegate
            {
                _resizer.InvokeDoubleClick(mouseEvent);
                if (!mouseEvent.Handled)
                {
                    OnMouseDoubleClickOverRange(mouseEvent);
                }
            }))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("MatrixRange type = ");
                sb.Append(mouseEvent.MatrixRange.GetType().Name);
                eh.LastExceptionWrap.AdditionalInfo = sb.ToString();
                ErrorReporting.ReportException(eh.LastExceptionWrap);
            }
        }

        /// <summary>
        /// Called on MouseDown anytime mouse is over MatrixRange.
        /// </summary>
        protected virtual void OnMouseDownOverRange(GridMouseEvent e)
        {
            if (!e.SuggestConsumeMouseButtonEvent)
            {
                return;
            }

            if (e.IsMemberRangeEvent)
            {
                OnMouseDownOverMemberRange(e, e.MatrixRange as MemberRange);
            }

            // full screen mode support
            if (!e.Handled && GridDocument.Selector.IsDataSelection)
            {
                if (e.Button == MouseButtons.Right || e.IsFieldRangeEvent || (e.IsMemberRangeEvent && ((MemberRange)e.MatrixRange).IsMeasure))
                {
                    e.Handled = true;
                }
            }
        }


        /// <summary>
        /// Called on double click anytime mouse is over MatrixRange.
        /// </summary>
        protected virtual void OnMouseDoubleClickOverRange(GridMouseEvent e)
        {
            if (!e.SuggestConsumeMouseButtonEvent)
            {
                return;
            }

            // handle renaming
            e.Handled = RenameRange(e.MatrixRange, e.Range.Start);
        }

        /// <summary>
        /// Called on MouseDown anytime mouse is over MemberRange.
        /// </summary>
        protected virtual void OnMouseDownOverMemberRange(GridMouseEvent e, MemberRange range)
        {
            if (!e.SuggestConsumeMouseButtonEvent)
            {
                return;
            }

            // handle Expand/Collapse
            if (e.Button == MouseButtons.Left && IsOverExpandCollapseImage(e, range, false))
            {
                ExpandCollapse_ToggleRangeState(range);
                e.Handled = true;
            }
        }


        protected override void OnGridMouseUp(MouseEventArgs e, Point gridCoord, LanveRel.Visualization.SIGrid.Position roundedPosition, Position truePosition)
        {
            if (e.Clicks == 2)
            {
                return;
            }


            Selector selector = GridDocument.Selector;
            GridMouseEvent mouseEvent = GridMouseEvent.CreateEvent(this, e, roundedPosition, truePosition, gridCoord, _currRangeUnderCursor);



            Prism.Runtime.Base.Exceptions.ExceptionHandler eh = new Prism.Runtime.Base.Exceptions.ExceptionHandler("GridView.MouseUp");
            // don't throw exceptions
            if (!eh.RunSafe(delegate
            {
                // RS is overriding the selection process
                if (!mouseEvent.Handled && _resizer.IsActive)
                {
                    _resizer.InvokeMouseUp(mouseEvent);
                }


                // this must has precedence under the resizer
                if (!mouseEvent.Handled && selector.IsActive)
                {
                    selector.InvokeMouseUp(mouseEvent);
                }


                if (mouseEvent.SuggestConsumeMouseButtonEvent)
                {
                    if(e.Button == MouseButtons.Right)
                    {
                        OnMouseRightButtonUpOverRange(mouseEvent);
                    }

                    if(!mouseEvent.Handled)
                    {
                        OnMouseLeftButtonUpOverRange(mouseEvent);
                    }
                }

                SetCursor(mouseEvent.Cursor);
                if (!mouseEvent.InvalidationRange.IsEmpty())
                {
                    this.Invalidate(ConvertIndexToControl(mouseEvent.InvalidationRange));
                }

            }))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("MatrixRange type = ");
                sb.Append(mouseEvent.MatrixRange == null ? "Mouse Up outside the grid" : mouseEvent.MatrixRange.GetType().Name);
                eh.LastExceptionWrap.AdditionalInfo = sb.ToString();
                ErrorReporting.ReportException(eh.LastExceptionWrap);
            }

            _resizer.Reset();

            base.OnGridMouseUp(e, gridCoord, roundedPosition, truePosition);
        }

        /// <summary>
        /// Called when left mouse button released over the range.
        /// </summary>
        protected virtual void OnMouseLeftButtonUpOverRange(GridMouseEvent e)
        {
        }


        /// <summary>
        /// Called when right mouse button released over the range. Performs popup of context menu.
        /// </summary>
        protected virtual bool OnMouseRightButtonUpOverRange(GridMouseEvent e)
        {
            GridDocument gridDocument = GridDocument;
            if (!gridDocument.Selector.IsSelected(e.MatrixRange, e.Position))
            {
                MatrixRangeCollection matrixRangeCollection;

                matrixRangeCollection = new MatrixRangeCollection();
                matrixRangeCollection.Add(e.MatrixRange);

                SelectionBase.SelectionType st = SelectionBase.GetSelectionType(gridDocument, e.MatrixRange, e.Position, CellPositions.FieldRange, CustomScrollIndex.Y, false, false);
				SelectionBase s = SelectionBase.CreateSelection(st, report, e.Range);
                SelectRangesCommand.ExecuteFromSelection(gridDocument, s, false);

                oOwner.Canvas.ShowPopupMenu(CreateMenu(this, matrixRangeCollection, false));
            }
            else
            {
                oOwner.Canvas.ShowPopupMenu(CreateMenu(this));
            }
            return true;
        }



        /// <summary>
        /// Determines whether auto scroll is performed on mouse move.
        /// </summary>
        protected override bool PerformAutoScrollOnMouseMove(int x, int y)
        {
            GridDocument gridDocument = GridDocument;
            return gridDocument.Selector.IsActive && (gridDocument.Selector.SelectionType == SelectionBase.SelectionType.RowMembers ||
                (gridDocument.Selector.SelectionType == SelectionBase.SelectionType.SingleDimensionRowMembersOnly));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            HideTooltip();

            if (this._resizer != null)
            {
                this._resizer.Reset();
            }

            GridDocument doc = this.GridDocument;
            if (doc != null && doc.Selector != null && doc.Selector.IsActive)
            {
                doc.Selector.Clear(true);
            }
            this._currRangeUnderCursor = Range.Empty;

            if (highlightedRange != null)
            {
                highlightedRange.Highlighted = false;
                highlightedRange = null;
            }


        }

        private void EmptyElement_MouseUpOnContainer(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                widgetMenu.UpdateItems();
                oOwner.Canvas.ShowPopupMenu(widgetMenu);
            }
        }

        private void oOwner_MouseDownOnTitle(object sender, MouseEventArgs e)
        {
            if (!GridDocument.Selector.IsDataSelection)
            {
                GridDocument.Selector.Clear(false);
            }
        }



        public void DrawEdgeBorder(GridPaintEvent e)
        {
            Pen penStyle = null;
            SmoothingMode oldSmoothingMode = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = SmoothingMode.None; //We dont want the diagonal lines to look scratch

            ThemeBorderDef collar = Theme[ThemeBorderDefs.CollarOuter,
                                          ThemeBorderDefs.CollarInner];
            if (collar != null)
            {
                if (collar.Color.A > 0)
                {
                    penStyle = CPens.GetPen(1, Color.FromArgb(120, collar.Color));
                }
            }

            Rectangle actR = e.CurrBounds;

            if (e.IsRangeInDataSelection)
            {
                penStyle = CPens.GetPen(1, Color.FromArgb(23, Color.White));
                penStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            }
            else if (Report.IsEmptyResultSet && ((e.CurrMatrixRange is DimensionFieldRange) == false))
            {
                if (((e.CurrMatrixRange is MemberRange) == false)
                    ||
                    (((MemberRange)e.CurrMatrixRange).IsColumnHeader == false))
                {
                    actR.Height = 0;// Rows that are hidden, are not supposed to have a surrounding border
                }

            }





            if (penStyle != null)
            {

                penStyle.Alignment = PenAlignment.Inset;
                if ((!CColors.IsWhiteOrBlended(Theme.Origin)) && ((e.CurrBounds.X == 0) && (e.IsRangeInDataSelection == false)))
                {
                    e.Graphics.DrawLines(penStyle, new Point[] {
                                                                     new Point(actR.Left,  actR.Top),   
                                                                     new Point(actR.Right,  actR.Top),
                                                                     new Point(actR.Right,  actR.Bottom),
                                                                     new Point(actR.Left,  actR.Bottom)
                                                                    });
                }
                else
                {
                    if (actR.Height == 0)
                        e.Graphics.DrawLine(penStyle, actR.X, actR.Y, actR.Right, actR.Y);
                    else
                        e.Graphics.DrawRectangle(penStyle, actR);
                }
                penStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            }
            e.Graphics.SmoothingMode = oldSmoothingMode;
        }


        private void DrawDataSelection(GridPaintEvent e)
        {
            if (!e.Document.Selector.IsDataSelection)
                return;

            if (base.DrawSelection == false)
            {
                return;
            }

            Range vR;
            List<LanveRel.Visualization.SIGrid.Range> ranges;
            Color sC;
            Color sB;
            sB = Color.FromArgb(216, CColors.GetNiceLookingSelectionColor(Theme.Origin));
            sC = Color.FromArgb(23, Color.White);
            ReadOnlyCollection<SelectionBase> selections = e.Document.Selector.Selections;
            using (System.Drawing.Region sR = new System.Drawing.Region())
            using (GraphicsPath g = new GraphicsPath())
            {
                sR.MakeEmpty();
                for (int j = 0; j < selections.Count; j++)
                {
                    ranges = selections[j].GetAllRanges();
                    for (int k = 0; k < ranges.Count; k++)
                    {
                        vR = e.VisibleRange;
                        if (vR.IntersectsWith(ranges[k]))
                        {
                            Range actR = vR.Intersect(ranges[k]);
                            Rectangle r = ConvertIndexToControl(actR);
                            sR.Union(r);
                        }
                    }
                }

                GraphicsState state = e.Graphics.Save();
                e.Graphics.SetClip(sR, CombineMode.Intersect);
                DrawingTools.FillRegion(e.Graphics, CBrushes.GetSolidBrush(sB), sR);
                DrawingTools.FillVerticalGradientRectangle(e.Graphics, Rectangle.Round(sR.GetBounds(e.Graphics)), false);
                e.Graphics.Restore(state);

                int offset = 4;
                using (Region shell = new Region())
                {
                    shell.MakeEmpty();

                    // Outside of selection
                    Region sR1 = sR.Clone();
                    Region r1 = new Region();
                    r1.MakeEmpty();
                    r1.Union(sR);
                    sR1.Translate(-offset, 0);
                    r1.Xor(sR1);
                    sR1.Translate(offset, 0);

                    r1.Intersect(sR);
                    shell.Union(r1);

                    r1.MakeEmpty();
                    r1.Union(sR);
                    sR1.Translate(0, -offset);
                    r1.Xor(sR1);
                    sR1.Translate(0, offset);
                    r1.Intersect(sR);
                    shell.Union(r1);

                    r1.MakeEmpty();
                    r1.Union(sR);
                    sR1.Translate(offset, 0);
                    r1.Xor(sR1);
                    sR1.Translate(-offset, 0);
                    r1.Intersect(sR);
                    shell.Union(r1);

                    r1.MakeEmpty();
                    r1.Union(sR);
                    sR1.Translate(0, offset);
                    r1.Xor(sR1);
                    sR1.Translate(0, -offset);
                    r1.Intersect(sR);
                    shell.Union(r1);

                    sR1.Dispose();
                    r1.Dispose();

                    DrawingTools.FillRegion(e.Graphics, CBrushes.GetSolidBrush(sC), shell);
                }
                g.Dispose();
            }
        }
    }//End of class GridView
}//End of namespace LanveRel.InformationSharing.CanvasViews.Sheet
