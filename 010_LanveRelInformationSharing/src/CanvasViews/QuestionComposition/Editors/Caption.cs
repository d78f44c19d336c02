using System.Drawing;
using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements;

using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
    /// <summary>
    /// A caption element attachable to <see cref="LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors.GraphicEditorBase"/>;
    /// </summary>
    public class Caption : SITextElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Caption"/> class.
        /// </summary>
        /// <param name="canvas">An instance of the <see cref="LanveRel.Visualization.Canvas.Canvas"/> that will be containing the current object.</param>
        public Caption(Canvas canvas)
            : base(canvas)
        {
            oFocusedBackColor = oMouseOverBackColor = oBackColor = Color.Transparent;
            Font = Prism.Runtime.Common.Drawing.DrawingConstants.DefaultFont;
            oBorderPen = oMouseOverPen = null;
            this.HorizontalPadding = 4;
            this.VerticalPadding = 0;         
        }
        internal void ForceGraphicsPathRecalc()
        {
            RecalcGraphicsPath();
        }
        /// <summary>
        /// Overrides the DrawObjectBorder
        /// </summary>
        protected override void DrawObjectBorder(LanveRel.Visualization.Canvas.Common.ExtendedGraphics eg)
        {
            //overriden to prevent extra drawing
        }

        /// <summary>
        /// Overrides the DrawObjectBody
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            // Text is placed inside the padding on both sides. With 4 horizontal and 0 vertical
            // padding, a 100 by 20 rectangle becomes 92 by 20, starting at X 4.
            Rectangle r = LocalRectangle;
            r.X += oHorizPadding;
            r.Y += oVertiPadding;
            r.Height -= 2 * oVertiPadding;
            r.Width -= 2 * oHorizPadding;
            // The graphics settings changed below are restored afterwards, so other elements drawn
            // with the same ExtendedGraphics are not affected.
            eg.SaveSettings();

            eg.Graphics.SmoothingMode = SmoothingMode.None;
            eg.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            eg.Graphics.PixelOffsetMode = PixelOffsetMode.None;

            // The hover colour is used only when the mouse is over the caption, highlighting is
            // on, and the caption is enabled. A disabled caption is always drawn in
            // ControlDarkDark.
            Color ctext = (oMouseOver && oHighlight && Enabled) ? oMouseOverForeColor : (Enabled ? oForeColor : Runtime.Common.Drawing.CColors.ControlDarkDark);
            SolidBrush brush = Prism.Runtime.Common.Drawing.CBrushes.GetSolidBrush(ctext);
            eg.Graphics.DrawString(oText, oFont, brush, r.Location, oStringFormat); //draw the text

            eg.RestoreSettings();
        }

        /// <summary>
        /// Recalculates the <see cref="Graphic.GraphicsPath"/> of the current element.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            // The previous path is disposed before it is replaced, so GDI+ resources are not
            // leaked on every recalculation.
            if (oGraphicsPath != null) oGraphicsPath.Dispose();
            oGraphicsPath = new GraphicsPath();
            // The hit path is the full local rectangle, padding included.
            oGraphicsPath.AddRectangle(LocalRectangle);
            oGraphicsPath.CloseFigure();
            oPathBounds = oGraphicsPath.GetBounds();
        }
    }
}
