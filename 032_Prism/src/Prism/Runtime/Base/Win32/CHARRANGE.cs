/*
 * Character range given as cpMin to cpMax positions.
 */
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	public struct CHARRANGE
	{
		public int cpMin;

		public int cpMax;
	}
}
