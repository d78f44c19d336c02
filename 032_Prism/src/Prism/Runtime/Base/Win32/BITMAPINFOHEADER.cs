using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	/// <summary>
	/// Win32 BITMAPINFOHEADER; biSize must hold the size of this structure (40 bytes).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct BITMAPINFOHEADER
	{
		internal uint biSize;

		internal int biWidth;

		internal int biHeight;

		internal ushort biPlanes;

		internal ushort biBitCount;

		internal uint biCompression;

		internal uint biSizeImage;

		internal int biXPelsPerMeter;

		internal int biYPelsPerMeter;

		internal uint biClrUsed;

		internal uint biClrImportant;
	}
}
