/*
 * A control-box button whose body draws a fixed glyph in white: the rounded outline, a small
 * rounded block near the top and a thin bar along the bottom edge. It then draws the base button's
 * hover or pressed fill over the glyph. The glyph's path is built once in the constructor and
 * disposed with the button.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    public class SaveButton : ControlBoxButtonBase
    {
        #region Data Members

        /// <summary>
        /// This path is in the button's local coordinates and is owned by this button.
        /// </summary>
        private GraphicsPath _labelPath;

        #endregion Data Members

        #region Constructors / Destructor

        public SaveButton(Canvas c)
            : base(c)
        {
            // The block is 10 by 8 pixels at x 2, touching the top edge, with corner diameter 4.
            _labelPath = CommonDrawingFunctions.GetRoundRectangle(new Rectangle(2, 0, 10, 8), 4, false, false, true, true);
        }
        public override void Dispose()
        {
            if (Disposed)
                return;

            base.Dispose();

            _labelPath.Dispose();
            _labelPath = null;
        }

        #endregion Constructors / Destructor

        #region Drawing

        /// <summary>
        /// The base fill comes last, so the hover and pressed brushes lie over the glyph. On the
        /// default 14x14 size the bottom bar is Rectangle(3, 12, 8, 2).
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            eg.Graphics.DrawPath(BorderPen, oGraphicsPath);
            eg.Graphics.FillPath(Brushes.White, _labelPath);
            eg.Graphics.FillRectangle(Brushes.White, new Rectangle(3, Height - 2, Width - 6, 2));

            base.DrawObjectBody(eg);
        }

        #endregion Drawing
    }
}
