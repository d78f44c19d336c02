/*
 * Win32 SetWindowPos flags, the special insert-after values for z-order placement, and a position
 * record whose fields are all long.
 */
using System;

namespace Prism.Runtime.Base.Win32
{
		/// <summary>
		/// The SWP_ flags for SetWindowPos
		/// </summary>
		[Flags]
		public enum WindowFlags
		{
			FrameChanged = 0x0080,
			/// <summary>
			/// Same bit as FrameChanged, so the two names are interchangeable.
			/// </summary>
			DrawFrame = 0x0080,
			HideWindow = 0x0020,
			NoActivate = 0x0010,
			NoCopyBits = 0x0100,
			NoMove = 0x0002,
			NoOwnerZOrder = 0x0200,
			NoReposition = 0x0200,
			NoSize = 0x0001,
			NoZOrder = 0x0004,
			ShowWindow = 0x0040
		}

		public enum WindowPosition
		{
			Bottom = 1,
			NoTopMost = -2,
			Top = 0,
			TopMost = -1,
		}

		public struct WindowPos
		{
			public long hWndInsertAfter;
			public long x;
			public long y;
			public long cx;
			public long cy;
			public long flags;
		}
}
