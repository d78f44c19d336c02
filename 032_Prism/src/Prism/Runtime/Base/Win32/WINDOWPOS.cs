/*
 * Mirrors the Win32 WINDOWPOS record, with its fields kept in native order for interop marshaling.
 */
using System;

namespace Prism.Runtime.Base.Win32
{
	public struct WINDOWPOS
	{
		internal IntPtr hwnd;
		internal IntPtr hWndInsertAfter;
		internal int x;
		internal int y;
		internal int cx;
		internal int cy;
		internal uint flags;
	}
}
