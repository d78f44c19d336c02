/*
 * Rich edit print request holding the output and target device contexts, the layout rectangles and
 * a character range.
 */
using System;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	public struct FORMATRANGE
	{
		public IntPtr hdc;

		public IntPtr hdcTarget;

		public RECT rc;

		public RECT rcPage;

		public CHARRANGE chrg;
	}
}
