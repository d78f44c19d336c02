/*
 * Native header control item. The field order must match the native struct exactly because the
 * layout is sequential.
 */
using System;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	public struct HDITEM
	{
		/// <summary>
		/// The mask selects which of the following fields are valid or are to be filled.
		/// </summary>
		public W32_HDI mask;

		public int cxy;

		[MarshalAs(UnmanagedType.LPTStr)]
		public string pszText;

		public IntPtr hbm;

		public int cchTextMax;

		public W32_HDF fmt;

		public int lParam;

		public int iImage;

		public int iOrder;

		public uint type;

		public IntPtr pvFilter;
	}
}
