/*
 * Holds P/Invoke declarations for user32 and kernel32 and the message numbers passed with them.
 * Only SetFocus wraps its native call, so that it still works where user32 cannot be loaded.
 * IsVista and GetErrorMessage are small helpers built on the .NET Environment and Win32Exception
 * types.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	/// <summary>
	/// user32/kernel32 calls and window message ids used by Base and its callers.
	/// </summary>
	public static class VWin32
	{
		/// <summary>
		/// GA_ROOT is the GetAncestor flag that walks up the parent chain to the top-level window.
		/// </summary>
		public const int GA_ROOT = 2;

		public const int WM_KEYDOWN = 0x0100;
		public const int WM_KEYUP = 0x0101;
		public const int WM_SYSKEYDOWN = 0x0104;
		public const int WM_SYSKEYUP = 0x0105;
		public const int WM_MOUSEMOVE = 0x0200;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_LBUTTONUP = 0x0202;
		public const int WM_LBUTTONDBLCLK = 0x0203;
		public const int WM_RBUTTONDOWN = 0x0204;
		public const int WM_RBUTTONUP = 0x0205;
		public const int WM_RBUTTONDBLCLK = 0x0206;
		public const int WM_MBUTTONDOWN = 0x0207;
		public const int WM_MBUTTONUP = 0x0208;
		public const int WM_MBUTTONDBLCLK = 0x0209;
		public const int WM_MOUSEWHEEL = 0x020A;
		public const int WM_MOUSELEAVE = 0x02A3;
		/// <summary>
		/// These are the non-client counterparts, sent for clicks on the title bar and the borders
		/// rather than the client area.
		/// </summary>
		public const int WM_NCLBUTTONDOWN = 0x00A1;
		public const int WM_NCLBUTTONUP = 0x00A2;
		public const int WM_NCLBUTTONDBLCLK = 0x00A3;
		public const int WM_NCRBUTTONDOWN = 0x00A4;
		public const int WM_NCRBUTTONUP = 0x00A5;
		public const int WM_NCRBUTTONDBLCLK = 0x00A6;
		public const int WM_NCMBUTTONDOWN = 0x00A7;
		public const int WM_NCMBUTTONUP = 0x00A8;
		public const int WM_NCMBUTTONDBLCLK = 0x00A9;

		/// <summary>
		/// SetLastError keeps the failure code for Marshal.GetLastWin32Error, whose result
		/// GetErrorMessage turns into text.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool CloseHandle(IntPtr handle);

		/// <summary>
		/// With CharSet.Auto, the Unicode LoadLibraryW is bound on Windows NT.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr LoadLibrary(string fileName);

		/// <summary>
		/// The SendMessage overloads differ only in how wParam and lParam are marshalled.
		/// SendMessage waits until the window has handled the message, while PostMessage only
		/// queues it and returns.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// This is private under another name so that the public SetFocus can catch a missing
		/// library or entry point.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetFocus")]
		private static extern IntPtr SetFocusNative(IntPtr hWnd);

		/// <summary>
		/// Gives the window the keyboard focus and returns the window that had it. Where user32 is not
		/// available (Mono on other systems) the window's control is focused instead, and IntPtr.Zero
		/// is returned.
		/// </summary>
		public static IntPtr SetFocus(IntPtr hWnd)
		{
			// The DLL is bound on the first call, so a missing user32 shows up as an exception
			// here rather than at load time.
			try
			{
				return SetFocusNative(hWnd);
			}
			catch (DllNotFoundException)
			{
			}
			catch (EntryPointNotFoundException)
			{
			}
			// FromHandle returns null for a handle that is not a control of this process; in that
			// case nothing is focused.
			System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(hWnd);
			if (control != null)
				control.Focus();
			return IntPtr.Zero;
		}

		[DllImport("user32.dll")]
		public static extern IntPtr SetCapture(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool ReleaseCapture();

		/// <summary>
		/// Point has the same two-int layout as POINT, so the cursor position is written straight
		/// into it in screen coordinates.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool GetCursorPos(ref System.Drawing.Point pt);

		/// <summary>
		/// A negative result means the key is down, because the high bit is set; the low bit is the
		/// toggle state, as for Caps Lock.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern short GetKeyState(int virtualKey);

		/// <summary>
		/// The return value is the next viewer in the chain. It must be kept, because
		/// ChangeClipboardChain needs it to remove this window later.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);

		[DllImport("user32.dll")]
		public static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

		/// <summary>
		/// Windows Vista or later (NT 6+).
		/// </summary>
		public static bool IsVista
		{
			// Vista is version 6.0, and every later Windows NT release reports 6 or higher.
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
		}

		/// <summary>
		/// System text of a Win32 error code, e.g. from Marshal.GetLastWin32Error().
		/// </summary>
		public static string GetErrorMessage(int errorCode)
		{
			// Win32Exception looks up the system text for the code, e.g. 5 gives the access-denied
			// message.
			return new Win32Exception(errorCode).Message;
		}
	}
}
