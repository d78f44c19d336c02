using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	/// <summary>
	/// Win32 POINT in screen or client pixels.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;

		public int y;

		public POINT(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public POINT(System.Drawing.Point point)
			: this(point.X, point.Y)
		{
		}
	}
}
