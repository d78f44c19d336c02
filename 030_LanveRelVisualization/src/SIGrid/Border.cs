using System.Drawing;

namespace LanveRel.Visualization.SIGrid
{
	/// <summary>
	/// One line around a grid cell: its colour and width in pixels.
	/// </summary>
	public struct Border
	{
		public Border(Color color, int width)
		{
			Color = color;
			Width = width;
		}

		public Color Color { get; private set; }

		public int Width { get; private set; }
	}

	/// <summary>
	/// The four lines around a grid cell: one border for all of them, or one for the horizontal
	/// (top and bottom) and one for the vertical (left and right) lines.
	/// </summary>
	public struct RectangleBorder
	{
		public RectangleBorder(Border all) : this(all, all)
		{
		}

		public RectangleBorder(Border horizontal, Border vertical)
		{
			Top = Bottom = horizontal;
			Left = Right = vertical;
		}

		public Border Top { get; private set; }
		public Border Bottom { get; private set; }
		public Border Left { get; private set; }
		public Border Right { get; private set; }
	}
}
