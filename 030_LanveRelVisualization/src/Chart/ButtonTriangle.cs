using System.Drawing;

namespace LanveRel.Visualization.Chart
{
	/// <summary>
	/// A triangular scroll button drawn on a chart (left or right of the plot).
	/// </summary>
	internal class ButtonTriangle
	{
		public PointF Location { get; set; }
		public SizeF Size { get; set; }
		public bool PointsLeft { get; set; }

		public void Draw(Graphics g, Brush brush)
		{
			float x = Location.X, y = Location.Y, w = Size.Width, h = Size.Height;
			PointF[] pts = PointsLeft
				? new[] { new PointF(x + w, y), new PointF(x, y + h / 2), new PointF(x + w, y + h) }
				: new[] { new PointF(x, y), new PointF(x + w, y + h / 2), new PointF(x, y + h) };
			g.FillPolygon(brush, pts);
		}
	}
}
