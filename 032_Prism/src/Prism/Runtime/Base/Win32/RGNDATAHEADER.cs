/*
 * Region data header: its size, type, rectangle count, buffer size and bounding rectangle.
 */
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	public struct RGNDATAHEADER
	{
		internal uint dwSize;

		internal uint iType;

		internal uint nCount;

		internal uint nRgnSize;

		internal RECT rcBound;
	}
}
