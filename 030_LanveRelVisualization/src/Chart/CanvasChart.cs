/*
 * A chart control placed in a canvas container, which forwards input and painting to it through
 * internal methods. The Invoke methods pass events on to the protected handlers, and a mouse press
 * and release at the same point together raise a click. ForcePaint paints the chart into a given
 * graphics, removes canvas scaling in one render mode and recovers from some chart painting
 * errors. Subclasses supply the context menu, the header button rules and the edit-data action,
 * and raise the repaint and edit-button events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.CustomControls;
using Dundas.Charting.WinControl;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.CanvasHeader;

namespace LanveRel.Visualization.Chart
{
    public abstract class CanvasChart : global::Dundas.Charting.WinControl.Chart, IContainableControl
    {
        /// <summary>
        /// The container that hosts this chart; ForcePaint checks its render mode, and a null owner
        /// skips that check.
        /// </summary>
        protected ChartContainer oOwner;

        private  Point oMouseDownPoint = new Point();
        private bool oMouseDownOnChart = false;

        #region Scroll actions

        private ButtonTriangle oLeftScrollButton ;

        private ButtonTriangle oRightScrollButton ;

        private PointF oLeftButtonLocation;
        private PointF oRightButtonLocation;
        #endregion


        public CanvasChart()
        {
            this.BorderSkin.SkinStyle = BorderSkinStyle.None;
        }

        internal void InvokeMouseLeave(EventArgs e)
        {
            OnMouseLeave(e);
        }
        internal void InvokeMouseEnter(EventArgs e)
        {
            OnMouseEnter(e);
        }
        internal void InvokeMouseMove(MouseEventArgs e)
        {
            OnMouseMove(e);
        }
        internal void InvokeMouseDoubleClick(MouseEventArgs e)
        {
            OnMouseDoubleClick(e);
        }
        internal void InvokeMouseClick(MouseEventArgs e)
        {
            OnMouseClick(e);
        }
        /// <summary>
        /// Records the press position and flags the press as on the chart; InvokeMouseUp compares
        /// the release against this point.
        /// </summary>
        internal void InvokeMouseDown(MouseEventArgs e)
        {
            oMouseDownOnChart = true;
            oMouseDownPoint = new Point(e.X, e.Y);

            OnMouseDown(e);
        }
        internal void InvokeMouseUp(MouseEventArgs e)
        {
            // Click is raised before MouseUp only when the release coordinates equal the press
            // coordinates exactly, so moving even one pixel suppresses it.
            if (e.X == oMouseDownPoint.X &&
                e.Y == oMouseDownPoint.Y )
            {OnClick(new EventArgs());}
            OnMouseUp(e);
            // Reset to DrawingConstants.MinPoint so that a later release without a new press does
            // not match the old position.
            oMouseDownPoint = DrawingConstants.MinPoint;
        }
        internal void InvokeKeyUp(KeyEventArgs e)
        {
            // The press flag is cleared here, on key release, not on mouse up; subclasses can also
            // clear it through MouseDownOnChart.
            oMouseDownOnChart = false;
            OnKeyUp(e);
        }
        internal void InvokeKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
        }
        internal void InvokeKeyPress(KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        protected internal bool MouseDownOnChart
        {
            get { return oMouseDownOnChart; }
            set { oMouseDownOnChart = value;}
        }
        protected internal Point MouseDownPoint
        {
            get { return oMouseDownPoint;}
        }

        #region Drawing
        public void ForcePaint(ExtendedGraphics eg, Rectangle clipRec)
        {

            System.Drawing.Drawing2D.Matrix mtxOldMatrix = null;
            #region Method 1
            // Applies only while the container renders by itself rather than through the hosting
            // canvas.
            if (oOwner != null && oOwner.IsRendering && !oOwner.IsRenderingUsingHostingCanvas)
            {
                // Matrix elements 0 and 3 are the horizontal and vertical scale factors.
                float xScale = eg.Graphics.Transform.Elements[0];
                float yScale = eg.Graphics.Transform.Elements[3];
                float xOffset = eg.Graphics.Transform.OffsetX;
                float yOffset = eg.Graphics.Transform.OffsetY;

                // Both factors must differ from 1, so a transform that scales only one axis is
                // kept. Otherwise the transform is cut down to its translation so the chart draws
                // unscaled at its position, and the saved copy is restored after painting.
                if (xScale != 1 && yScale != 1)
                {
                    mtxOldMatrix = eg.Graphics.Transform.Clone();
                    eg.Graphics.ResetTransform();
                    eg.Graphics.TranslateTransform(xOffset, yOffset);
                }
            }
            #endregion

            try
            {            
                OnPaint(new PaintEventArgs(eg.Graphics, clipRec));
            }
            catch (OverflowException)
            {
                // An overflow during painting leaves a plain white surface instead of propagating.
                eg.Graphics.Clear(Color.White);
            }
            catch (InvalidOperationException ie)
            {
                // Only this axis message is handled: NaN minimums on the four axes of the first
                // chart area are set to 0 and painting is tried once more without a guard, so a
                // second failure propagates. Any other InvalidOperationException is rethrown.
                if (ie.Message.Contains("Chart Area Axes - The minimum and maximum axis values have not been specified"))
                {
                    if (double.IsNaN(ChartAreas[0].AxisX.Minimum))
                        ChartAreas[0].AxisX.Minimum = 0;
                    
                    if (double.IsNaN(ChartAreas[0].AxisY.Minimum))
                        ChartAreas[0].AxisY.Minimum = 0;

                    if (double.IsNaN(ChartAreas[0].AxisX2.Minimum))
                        ChartAreas[0].AxisX2.Minimum = 0;

                    if (double.IsNaN(ChartAreas[0].AxisY2.Minimum))
                        ChartAreas[0].AxisY2.Minimum = 0;

                    OnPaint(new PaintEventArgs(eg.Graphics, clipRec));
                }
                else
                {
                    throw ie;
                }
            }

            // Restores the transform only when the scale was removed above.
            if (mtxOldMatrix != null)
            { eg.Graphics.Transform = mtxOldMatrix; }
        }
        public virtual PopupMenuArgs ChartContextMenu 
        {
            // Null by default, meaning no menu; subclasses override this to offer one.
            get { return null; }
        }
        #endregion

        #region Header
        public virtual void FillChartTooltipArgs(TooltipButtonArgs args)
        { }

        /// <summary>
        /// By default every header button may be loaded.
        /// </summary>
        public virtual bool CanLoadHeaderButton(HeaderButtonBase button)
        {return true;}
        #endregion
        #region Events
        public delegate void OnChangeEditDataButtonVisiblityEvent(bool visible);
        #endregion

        #region EventHandlers
        public event EventHandler RepaintChart;
        public event OnChangeEditDataButtonVisiblityEvent ShowEditDataButton;
        #endregion

        #region Event Invocations

        protected virtual void OnRepaintChart()
        {
            // Raised with empty event args, and only when there are subscribers.
            if (RepaintChart != null)
            {RepaintChart(this, new EventArgs());}
        }
        protected void OnShowEditButton(bool visible)
        {
            if (ShowEditDataButton != null)
            {
                ShowEditDataButton(visible);
            }
        }
        #endregion
        /// <summary>
        /// Subclasses handle clicks on the edit-data header button.
        /// </summary>
        public abstract void OnMouseEditDataButtonClicked(EventArgs e);
    }
}
