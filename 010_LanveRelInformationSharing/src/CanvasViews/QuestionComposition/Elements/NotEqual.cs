/*
 * Draws a "not equal" glyph by painting Equal's two bars first and then adding a diagonal slash.
 */
using System.Drawing;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
	public class NotEqual : Equal
	{
		public override void Draw(LanveRel.Visualization.Canvas.Common.ExtendedGraphics eg)
		{
			base.Draw(eg);

            // With mid 6, the slash runs from (2, 10) to (10, 2) and crosses both bars at y 4 and
            // y 8.
            int mid = this.Size.Height / 2;
            int upper = mid - 4;
            int lower = mid + 4;
            int left = 2;
            int right = this.Size.Width - 2;

            eg.Graphics.DrawLine(Pens.Black, left, lower, right, upper);
		}
	}
}
