/*
 * Four margin widths in left, right, top, bottom order.
 */
namespace Prism.Runtime.Common.Win32
{
	public struct MARGINS
	{
		public int cxLeftWidth;

		public int cxRightWidth;

		public int cyTopHeight;

		public int cyBottomHeight;
	}
}
