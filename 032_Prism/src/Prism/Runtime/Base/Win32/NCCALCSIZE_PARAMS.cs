using System;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	/// <summary>
	/// Sequential layout: three RECTs, then the pointer to the WINDOWPOS.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct NCCALCSIZE_PARAMS
	{
		public RECT rectProposed;

		public RECT rectBeforeMove;

		public RECT rectClientBeforeMove;

		public IntPtr lpPos;
	}
}
