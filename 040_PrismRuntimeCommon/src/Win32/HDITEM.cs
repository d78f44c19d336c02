using System;
namespace Prism.Runtime.Common.Win32
{
	/// <summary>
	/// Mirrors Win32 HDITEM field order. The mask tells which fields hold data, and fmt holds the
	/// format flags.
	/// </summary>
	public struct HDITEM
	{
		public W32_HDI mask;

		public int cxy;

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
