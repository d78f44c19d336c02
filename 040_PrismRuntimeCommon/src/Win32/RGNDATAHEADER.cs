/*
 * Win32 region data header: its size, type, rectangle count, region size and bounding rectangle.
 */
namespace Prism.Runtime.Common.Win32
{
	public struct RGNDATAHEADER
	{
		internal uint dwSize;

		internal uint iType;

		internal uint nCount;

		internal uint nRgnSize;

		internal RECT rcBound;
	}
}
