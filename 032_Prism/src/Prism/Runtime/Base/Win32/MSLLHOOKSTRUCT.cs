/*
 * Low-level mouse hook data: screen point, mouse data, flags, timestamp and extra info.
 */
using System;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	public struct MSLLHOOKSTRUCT
	{
		public POINT pt;

		public uint mouseData;

		public uint flags;

		public uint time;

		public IntPtr dwExtraInfo;
	}
}
