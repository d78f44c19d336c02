/*
 * Color entry in blue, green, red, reserved byte order, matching the native layout.
 */
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	public struct RGBQUAD
	{
		internal byte rgbBlue;

		internal byte rgbGreen;

		internal byte rgbRed;

		internal byte rgbReserved;
	}
}
