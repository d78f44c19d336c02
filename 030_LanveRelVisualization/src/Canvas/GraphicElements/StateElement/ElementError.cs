/*
 * A state banner with a fixed error message and an error flag image, drawn in fixed
 * peach-and-brown colours. UseCanvasTheme is false, so the canvas theme never replaces these
 * colours when the banner is drawn.
 */
using System.Drawing;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;

namespace LanveRel.Visualization.Canvas.GraphicElements.StateElement
{
    public class ElementError : StateElement
    {
        public const string Key = "LMNT.ElementError";

        internal ElementError(Canvas canvas)
            : base(canvas, Key)
        {
            Text = "An Error has occured while rendering the Widget.";

            Image = ResourceExtractor.GetImage("StatusElements.error_flag.png");
            UseCanvasTheme = false;
            // These colours go straight to the protected background picture, which StateElement
            // draws in DrawObjectBody.
            _background.BackgroundColor = Color.FromArgb(247, 198, 171);
            _background.BorderColor = Color.FromArgb(140, 52, 32);
        }
    }
}
