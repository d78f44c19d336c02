/*
 * A small square button for a control box, drawn as a rounded rectangle with white pens. Its fill
 * shows the button's mouse state: a pressed brush while the mouse is down, a hover brush while it
 * is over the button, and an optional back colour underneath. It fires on mouse-up, inherited from
 * SIButtonBase.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    public class ControlBoxButtonBase : SIButtonBase
    {
        #region Constructors / Destructor

        public ControlBoxButtonBase(Canvas c)
            : base(c)
        {
            // The 14x14 size is the default for every control-box button, and subclasses such as
            // SaveButton draw their glyphs in these coordinates.
            Size = new Size(14, 14);
            AllowFocus = false;
            // Color.Empty is the marker that makes DrawObjectBody skip the background fill.
            BackColor = Color.Empty;
            NotifyType = ButtonNotifyType.OnMouseUp;
            MouseOverPen = BorderPen = Pens.White;
        }

        #endregion Constructors / Destructor

        #region Drawing

        /// <summary>
        /// This replaces SIButtonBase.Draw without calling it, so the gradient mask that
        /// SIButtonBase paints is not applied here. Only border, body and the before/after hooks
        /// are drawn, and nothing at all is drawn while hidden or at zero width or height.
        /// </summary>
        public override void Draw(ExtendedGraphics eg)
        {
            if (!oVisible || oSize.Width <= 0 || oSize.Height <= 0)
                return;

            OnBeforeDraw(eg);

            DrawObjectBorder(eg);
            DrawObjectBody(eg);

            OnAfterDraw(eg);
        }
        /// <summary>
        /// The back colour is filled first, then the state brush goes over it. In the MouseOut
        /// state only the back colour (if any) is visible.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            Brush oMouseOverColor = null;

            if (oBackColor != Color.Empty)
            {
                using (SolidBrush sb = new SolidBrush(BackColor))
                    eg.Graphics.FillPath(sb, oGraphicsPath);
            }

            if (ButtonStatus  == MouseStatus.MouseDown)
                oMouseOverColor = CBrushes.ControlBoxButtonsMouseDown;
            else if (ButtonStatus == MouseStatus.MouseOver)
                oMouseOverColor = CBrushes.ControlBoxButtonsMouseOver;

            if (oMouseOverColor != null)
                eg.Graphics.FillPath(oMouseOverColor, oGraphicsPath);
        }

        #endregion Drawing

        #region Private Helpers

        /// <summary>
        /// The old path is disposed before it is replaced, and the corner value 4 fixes the
        /// rounding of the rectangle used both for hit shape and fill. oPathBounds is refreshed
        /// from the new path because SIButtonBase builds its mask brush from those bounds.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();

            oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, 4);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        #endregion Private Helpers
    }
}
