/*
 * FORMATRANGE for rich edit printing: the two device contexts, the area rectangles and the
 * character range.
 */
using System;
namespace Prism.Runtime.Common.Win32
{
	public struct FORMATRANGE
	{
		public IntPtr hdc;

		public IntPtr hdcTarget;

		public RECT rc;

		public RECT rcPage;

		public CHARRANGE chrg;
	}
}
