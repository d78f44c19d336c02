/*
 * Lets a movable canvas element be resized by its edges or corners. On mouse move it asks the
 * canvas scaler to show the cursor for the scale zone under the pointer. On mouse down inside a
 * zone it starts a scale through the scaler instead of the normal press handling. Subclasses
 * decide which zone a local point falls in through GetCurrentScale.
 */
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    public abstract class SelfScalingMovableElement : MovableGraphicElement
    {
        protected const int cDefaultScaleAreaWidth = 3;

        public SelfScalingMovableElement(Canvas canvas, string EID)
            : base(canvas, EID)
        {
        }

        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            base.OnMouseMoveOnGE(e);
            // The cursor is changed only when the canvas is not in the focus-less state, no child
            // object is being handled, and this element takes mouse events.
            if (!Canvas.FocusLessState && oCurrentObject == null && ProcessMouseEvent)
            {
                Canvas.Scaler.SetMouseCursor(GetCurrentScale(new Point(e.X, e.Y)), this);
            }
        }

        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            ScaleType st = GetCurrentScale(new Point(e.X, e.Y));
            if (!Canvas.FocusLessState && st != Common.ScaleType.None)
            {
                // The local pointer is turned into canvas coordinates by adding the element's
                // position. For example, an element at (100, 50) clicked at (3, 10) starts the
                // scale at (103, 60).
                Canvas.Scaler.OnScaleStart(this, new ScaleArgs(e.Button, e.Clicks, this.X + e.X, this.Y + e.Y, e.Delta, st));
            }
            else
            {
                // A press outside every scale zone, or in the focus-less state, goes to the normal
                // move handling.
                base.OnMouseDownOnGE(e);
            }
        }

        protected abstract ScaleType GetCurrentScale(Point p);
    }
}
