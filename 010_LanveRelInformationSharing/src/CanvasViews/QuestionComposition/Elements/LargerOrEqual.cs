/*
 * Draws a "greater or equal" glyph in 12 by 12: two lines from the left edge at y 1 and y 9 meet
 * at the right edge at y 5, and a bar runs underneath.
 */
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
	public class LargerOrEqual : IGraphicalComboElement
	{
		#region IGraphicalComboElement Members

		public System.Drawing.Size Size { get { return new Size(12, 12); } }

		public void Draw(ExtendedGraphics eg)
		{
            int top = 1;
            int mid = 5;
            int bot = 9;
            int left = 0;
            int right = this.Size.Width;

            eg.Graphics.DrawLine(Pens.Black, left, top, right, mid);
            eg.Graphics.DrawLine(Pens.Black, left, bot, right, mid);
            // The bar sits at y 11, two pixels below the chevron's lowest point at y 9 and still
            // inside the 12-pixel height.
            bot = 11;
            eg.Graphics.DrawLine(Pens.Black, right, bot, left, bot);		
		}

		#endregion
	}
}
