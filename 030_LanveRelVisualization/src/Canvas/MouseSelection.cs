/*
 * Tracks a rubber-band selection rectangle dragged over the canvas. StartSelection snaps the press
 * point to the grid, marks the selection active and starts an auto-scroll timer. UpdateSelection
 * and SelectionTick move the current corner and recompute a cached rectangle in absolute
 * coordinates, clipped to the client area. DrawSelection paints that cached rectangle, and
 * EndSelection stops the timer and resets both corners to -1.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LanveRel.Visualization.Canvas
{
    /// <summary>
    /// Represents selection rectangle 
    /// </summary>
    public class MouseSelection : IDisposable
    {
        /// <summary>
        /// The canvas supplies the grid size, the canvas-to-absolute conversion, the client size
        /// and invalidation.
        /// </summary>
        private Canvas oParent;   //parent-canvas

        /// <summary>
        /// Both corners are kept in canvas coordinates, and ResetPoints sets them to (-1, -1)
        /// whenever no selection is in progress.
        /// </summary>
        private Point oDownPoint = Point.Empty;
        private Point oCurrPoint = Point.Empty;

        private Pen _blackPen = new Pen(Color.Black, 1);
        /// <summary>
        /// This pen is drawn over the black outline with a 3-on, 3-off dash, so the border shows
        /// alternating black and green segments.
        /// </summary>
        private Pen _greenPen;
        private bool oActive;

        /// <summary>
        /// Each Tick of this timer runs SelectionTick, which advances the current corner by the
        /// timer's last deltas.
        /// </summary>
        private Common.AutoScrollTimer oSelectionOnEdgesTimer;

        /// <summary>
        /// This rectangle is cached by UpdateAbsoluteSelectionRectangle and becomes Rectangle.Empty
        /// on reset, and it is what DrawSelection paints.
        /// </summary>
        private Rectangle _selectionRectangleInAbsCoords;

        internal MouseSelection(Canvas parent)
        {
            oParent = parent;
            _greenPen = new Pen(Color.FromArgb(0, 255, 0), 1);
            _greenPen.DashPattern = new float[] { 3, 3 };
            oSelectionOnEdgesTimer = new Common.AutoScrollTimer(oParent);
            oSelectionOnEdgesTimer.Tick += new Common.AutoScrollHandler(SelectionTick);
            oSelectionOnEdgesTimer.ResizeCanvas = false;
            ResetPoints();
        }

        #region Properties

        /// <summary>
        /// The selection counts as empty when either side is shorter than one grid step. For
        /// example, with a grid of 10, a drag from (0,0) to (25,5) gives a height of 5, so it is
        /// empty.
        /// </summary>
        public bool IsSelectionSizeEmpty
        {
            get
            {
                return (Math.Abs(oCurrPoint.X - oDownPoint.X) < oParent.GridSize || Math.Abs(oCurrPoint.Y - oDownPoint.Y) < oParent.GridSize);
            }
        }

        public bool IsModified
        {
            get
            {
                return (SelectionActive && !IsSelectionSizeEmpty);
            }
        }

        /// <summary>
        /// Unlike IsSelectionSizeEmpty, this also requires an active selection, and both sides must
        /// reach the grid size.
        /// </summary>
        public bool IsOverMinGridSize
        {
            get
            {
                int width = Math.Abs(oCurrPoint.X - oDownPoint.X);
                int height = Math.Abs(oCurrPoint.Y - oDownPoint.Y);
                return (SelectionActive && width >= oParent.GridSize && height >= oParent.GridSize);
            }
        }

        public Pen Pen
        {
            get
            {
                return _blackPen;
            }
        }

        internal Point StartPoint
        {
            get
            {
                return new Point(oDownPoint.X, oDownPoint.Y);
            }
        }

        public bool SelectionActive
        {
            get
            {
                return oActive;
            }
        }

        /// <summary>
        /// The rectangle is normalised so a drag in any direction gives a non-negative size. For
        /// example, down (50,40) and current (20,60) give (20,40,30,20).
        /// </summary>
        public Rectangle SelectionRectangle
        {
            get
            {
                int x = Math.Min(oCurrPoint.X, oDownPoint.X);
                int y = Math.Min(oCurrPoint.Y, oDownPoint.Y);
                int width = (Math.Abs(oCurrPoint.X - oDownPoint.X));
                int height = (Math.Abs(oCurrPoint.Y - oDownPoint.Y));
                return new Rectangle(x, y, width, height);
            }
        }

        public Rectangle SelectionRectangleInAbsoluteCoordinates
        {
            get
            {
                return _selectionRectangleInAbsCoords;
            }
        }
        #endregion Properties

        public static LinearGradientBrush CreateGradientBrush(Rectangle rec)
        {
            // A gradient cannot be built over a zero-width or zero-height rectangle, so a fixed
            // one-pixel brush is returned instead.
            if (rec.Width == 0 || rec.Height == 0)
            {
                return new LinearGradientBrush(Point.Empty, new Point(1, 1), Color.Wheat, Color.Wheat);
            }
            LinearGradientBrush brush = new LinearGradientBrush(rec, Color.FromArgb(5, 90, 90, 100), Color.FromArgb(15, 255, 255, 255), 80);
            return brush;
        }

        public void StartSelection(Point p)
        {
            // Resetting first clears the cached absolute rectangle left over from an earlier
            // selection.
            ResetPoints();
            oActive = true;

            // Only the start point is snapped to the grid, and later corners are taken as given.
            p = Canvas.FitToGridSize(p, oParent.GridSize);
            oDownPoint.X = p.X;
            oDownPoint.Y = p.Y;
            oCurrPoint.X = p.X;
            oCurrPoint.Y = p.Y;
            oSelectionOnEdgesTimer.Start();
        }

        internal void UpdateAbsoluteSelectionRectangle()
        {
            _selectionRectangleInAbsCoords = oParent.ConvertCanvasToAbsolute(this.SelectionRectangle);

            // the next lines serve for correcting the rectangle
            // in the case, when Control goes outside the ParentCanvas
            Point cursorPosition = oParent.PointToClient(Cursor.Position);

            // left edge
            if (_selectionRectangleInAbsCoords.X < 0 && cursorPosition.X < 0)
            {
                // Clipping happens only when the cursor itself is also left of the client area.
                // For example, X = -15 and Width = 50 become X = 0 and Width = 35.
                _selectionRectangleInAbsCoords.Width += _selectionRectangleInAbsCoords.X;
                _selectionRectangleInAbsCoords.X = 0;
            }
            // top edge
            if (_selectionRectangleInAbsCoords.Y < 0 && cursorPosition.Y < 0)
            {
                _selectionRectangleInAbsCoords.Height += _selectionRectangleInAbsCoords.Y;
                _selectionRectangleInAbsCoords.Y = 0;
            }

            Size parentCanvasClientSize = oParent.ClientSize;
            // right edge
            if (_selectionRectangleInAbsCoords.Right > parentCanvasClientSize.Width && cursorPosition.X > parentCanvasClientSize.Width)
            {
                // The right side is cut back to the client width, and the same rule applies to the
                // bottom below.
                _selectionRectangleInAbsCoords.Width = parentCanvasClientSize.Width - _selectionRectangleInAbsCoords.X;
            }
            // bottom edge
            if (_selectionRectangleInAbsCoords.Bottom > parentCanvasClientSize.Height && cursorPosition.Y > parentCanvasClientSize.Height)
            {
                _selectionRectangleInAbsCoords.Height = parentCanvasClientSize.Height - _selectionRectangleInAbsCoords.Y;
            }
        }

        internal void UpdateSelection(Point p, Point delta, int additionalSpace)
        {
            oActive = true;
            // The old rectangle is captured before recomputing so the repainted area covers both
            // the previous outline and the new one.
            Rectangle oldMarkerRectangle = this.SelectionRectangleInAbsoluteCoordinates;

            oCurrPoint = p;
            UpdateAbsoluteSelectionRectangle();
            Rectangle newMarkerRectangle = this.SelectionRectangleInAbsoluteCoordinates;

            // The top-left corner is the smaller of the two, moved out by additionalSpace and
            // floored at 0. For example, lefts of 10 and 8 with a space of 2 give 6.
            Point inflatedMarkerLocation = new Point(Math.Min(oldMarkerRectangle.Left, newMarkerRectangle.Left), Math.Min(oldMarkerRectangle.Top,newMarkerRectangle.Top));
            inflatedMarkerLocation.X -= additionalSpace;
            inflatedMarkerLocation.Y -= additionalSpace;
            if (inflatedMarkerLocation.X < 0) 
                inflatedMarkerLocation.X = 0;
            
            if (inflatedMarkerLocation.Y < 0)
                inflatedMarkerLocation.Y = 0;

            // The width is the larger of the two widths plus |delta.X|. The margins are added on
            // both sides next.
            int inflatedMarkerWidth = (Math.Max(oldMarkerRectangle.Width, newMarkerRectangle.Width) + Math.Abs(delta.X));
            int inflatedMarkerHeight = (Math.Max(oldMarkerRectangle.Height, newMarkerRectangle.Height) + Math.Abs(delta.Y));

            // the additional spaces are required to avoid an artefact when the marker is moved slow 
            inflatedMarkerWidth += additionalSpace * 2;
            inflatedMarkerHeight += additionalSpace * 2;
            newMarkerRectangle.Location = inflatedMarkerLocation;
            newMarkerRectangle.Width = inflatedMarkerWidth;
            newMarkerRectangle.Height = inflatedMarkerHeight;

            // Only the area covering the old and new outlines is repainted, not the whole control.
            oParent.Invalidate(newMarkerRectangle);
        }

        internal void DrawSelection(Graphics g)
        {
            if (!SelectionActive) return;
            Rectangle selection = this.SelectionRectangleInAbsoluteCoordinates;
            // A rectangle with zero width or height, such as right after reset, is not drawn.
            if (selection.Width != 0 && this.SelectionRectangleInAbsoluteCoordinates.Height != 0)
            {
                g.DrawRectangle(_blackPen, this.SelectionRectangleInAbsoluteCoordinates);
                g.DrawRectangle(_greenPen, this.SelectionRectangleInAbsoluteCoordinates);
            }
        }

        public void EndSelection()
        {
            oSelectionOnEdgesTimer.Stop();
            oActive = false;
            ResetPoints();
        }

        private void ResetPoints()
        {
            oDownPoint.X = -1;
            // All four coordinates take the value -1 that was just set.
            oDownPoint.Y = oDownPoint.X;
            oCurrPoint.X = oDownPoint.X;
            oCurrPoint.Y = oDownPoint.X;
            _selectionRectangleInAbsCoords = Rectangle.Empty;
        }

        internal void SelectionTick(object sender, Common.AutoScrollEventArgs e)
        {
            // When the tick arrives off the control's thread, the call is re-posted through Invoke
            // and this invocation returns, so the corner is updated on the control's thread.
            if (oParent.InvokeRequired)
            {
                oParent.Invoke(new Common.AutoScrollHandler(SelectionTick), new object[] { sender, e });
                return;
            }
            this.oCurrPoint.X += oSelectionOnEdgesTimer.LastHorizontalDelta;
            this.oCurrPoint.Y += oSelectionOnEdgesTimer.LastVerticalDelta;
            UpdateAbsoluteSelectionRectangle();
            // The whole control is invalidated here, unlike the partial repaint in
            // UpdateSelection.
            this.oParent.Invalidate();
        }

        #region IDisposable Members

        public void Dispose()
        {
            oSelectionOnEdgesTimer.Dispose();
            oSelectionOnEdgesTimer.Tick -= new Common.AutoScrollHandler(SelectionTick);
            oSelectionOnEdgesTimer = null;
        }

        #endregion
    }
}
