/*
 * Win32 OVERLAPPED: the file position is split into a low Offset and an OffsetHigh, alongside an
 * event handle.
 */
using System;
namespace Prism.Runtime.Common.Win32
{
	internal struct OVERLAPPED
	{
		internal UIntPtr Internal;

		internal UIntPtr InternalHigh;

		internal uint Offset;

		internal uint OffsetHigh;

		internal IntPtr hEvent;
	}
}
