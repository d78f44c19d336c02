/*
 * Win32 bitmap info, a header followed by a single RGBQUAD colour entry.
 */
namespace Prism.Runtime.Common.Win32
{
	public struct BITMAPINFO
	{
		internal BITMAPINFOHEADER bmiHeader;

		internal RGBQUAD bmiColors;
	}
}
