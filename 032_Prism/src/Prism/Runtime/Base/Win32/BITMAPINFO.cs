/*
 * Native bitmap info: a header followed by a single RGBQUAD color entry.
 */
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	public struct BITMAPINFO
	{
		internal BITMAPINFOHEADER bmiHeader;

		internal RGBQUAD bmiColors;
	}
}
