/*
 * Converts between the Win32 RECT layout and System.Drawing.Rectangle, keeping edge coordinates
 * rather than sizes.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	/// <summary>
	/// Win32 RECT; right and bottom are exclusive edges (left + width).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;

		public int top;

		public int right;

		public int bottom;

		public RECT(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		public Rectangle ToRectangle()
		{
			// FromLTRB derives the size from the edges, e.g. RECT(10, 20, 110, 70) gives a 100 by
			// 50 rectangle at (10, 20).
			return Rectangle.FromLTRB(left, top, right, bottom);
		}

		public static RECT FromRectangle(Rectangle rectangle)
		{
			// Rectangle.Right and Bottom are X+Width and Y+Height, so a round trip through
			// ToRectangle gives back the same edges.
			return new RECT(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
		}
	}
}
