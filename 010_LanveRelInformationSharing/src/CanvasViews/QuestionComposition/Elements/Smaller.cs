/*
 * Draws a "less than" glyph in 12 by 10: lines from the right edge at y 1 and y 9 converge at the
 * left edge at y 5. The height is 10 because there is no bar under the chevron.
 */
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
	public class Smaller : IGraphicalComboElement
	{
		#region IGraphicalComboElement Members

		public System.Drawing.Size Size { get { return new Size(12, 10); } }

		public void Draw(ExtendedGraphics eg)
		{
			int top = 1;
			int mid = 5;
			int bot = 9;
			int left = 0;
			int right = this.Size.Width;
			
			eg.Graphics.DrawLine(Pens.Black, right, top, left, mid);
			eg.Graphics.DrawLine(Pens.Black, right, bot, left, mid);
		}

		#endregion
	}
}
