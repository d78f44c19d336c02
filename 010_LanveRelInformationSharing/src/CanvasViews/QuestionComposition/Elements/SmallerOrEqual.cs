/*
 * Draws a "less or equal" glyph in 12 by 12: lines from the right edge at y 1 and y 9 meet at the
 * left edge at y 5, and a bar runs underneath.
 */
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
	public class SmallerOrEqual : IGraphicalComboElement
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

			eg.Graphics.DrawLine(Pens.Black, right, top, left, mid);
			eg.Graphics.DrawLine(Pens.Black, right, bot, left, mid);
			// The bar is moved to y 11, below the chevron's lowest point at y 9, which is why this
			// glyph is 12 high rather than 10.
			bot = 11;
			eg.Graphics.DrawLine(Pens.Black, left, bot, right, bot);		
		}

		#endregion
	}
}
