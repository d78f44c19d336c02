/*
 * Win32 colour entry with bytes in blue, green, red, reserved order.
 */
namespace Prism.Runtime.Common.Win32
{
	public struct RGBQUAD
	{
		internal byte rgbBlue;

		internal byte rgbGreen;

		internal byte rgbRed;

		internal byte rgbReserved;
	}
}
