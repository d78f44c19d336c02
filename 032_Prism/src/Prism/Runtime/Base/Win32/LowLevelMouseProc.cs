/*
 * Low-level mouse hook callback taking a hook code, a wParam and an lParam.
 */
using System;

namespace Prism.Runtime.Base.Win32
{
	public delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, IntPtr lParam);
}
