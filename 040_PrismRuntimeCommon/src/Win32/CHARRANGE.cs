/*
 * Character range from cpMin to cpMax, in Win32 CHARRANGE field order.
 */
namespace Prism.Runtime.Common.Win32
{
	public struct CHARRANGE
	{
		public int cpMin;

		public int cpMax;
	}
}
