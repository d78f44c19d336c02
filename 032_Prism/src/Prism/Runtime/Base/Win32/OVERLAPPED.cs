/*
 * Native asynchronous I/O record; its fields must stay in this sequential order.
 */
using System;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct OVERLAPPED
	{
		internal UIntPtr Internal;

		internal UIntPtr InternalHigh;

		/// <summary>
		/// The file position is OffsetHigh &lt;&lt; 32 | Offset; for example, OffsetHigh 1 with
		/// Offset 0 gives 4294967296.
		/// </summary>
		internal uint Offset;

		internal uint OffsetHigh;

		internal IntPtr hEvent;
	}
}
