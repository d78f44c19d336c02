/*
 * Draws an equals sign as a 12 by 12 glyph for a graphical combo element, using two black
 * horizontal bars. NotEqual reuses this drawing through the virtual Draw.
 */
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
	public class Equal : IGraphicalComboElement
	{
		#region IGraphicalComboElement Members

		public System.Drawing.Size Size { get { return new Size(12, 12); } }

		public virtual void Draw(ExtendedGraphics eg)
		{ 
			// With a height of 12, mid is 6, so the bars sit at y 4 and y 8 and run from x 1 to x
			// 11.
			int mid = this.Size.Height / 2;
			int upper = mid - 2;
			int lower = mid + 2;
			int left = 1;
			int right = this.Size.Width - 1;

            eg.Graphics.DrawLine(Pens.Black, left, upper, right, upper);
            eg.Graphics.DrawLine(Pens.Black, left, lower, right, lower);
		}

		#endregion
	}
}
