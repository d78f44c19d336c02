using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Prism.Runtime.Base.Win32
{
	/// <summary>Window message numbers used by the canvas and its popups.</summary>
	public static class Msgs
	{
		public const int WM_ACTIVATE = 0x0006;
		public const int WM_MOUSEWHEEL = 0x020A;
	}

	/// <summary>Same message numbers under the name popup forms use.</summary>
	public static class Win32Messages
	{
		public const int WM_ACTIVATE = Msgs.WM_ACTIVATE;
		public const int WM_MOUSEWHEEL = Msgs.WM_MOUSEWHEEL;
	}

	/// <summary>WM_ACTIVATE wParam values.</summary>
	public static class Win32Defines
	{
		public const int WA_INACTIVE = 0;
		public const int WA_ACTIVE = 1;
	}

	public static class Tools
	{
		[DllImport("user32.dll")]
		private static extern IntPtr WindowFromPoint(Point point);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Windows sends WM_MOUSEWHEEL to the focused window, not to the one under the cursor. When
		/// the cursor is over another window of this program the message is sent there and false is
		/// returned (the caller drops it); otherwise true (the caller handles it itself).
		/// </summary>
		public static bool ReEvaluateMouseWheel(Control control, ref Message m)
		{
			long lParam = m.LParam.ToInt64();
			Point screen = new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF));
			IntPtr target = WindowFromPoint(screen);
			if (target == IntPtr.Zero || target == control.Handle || Control.FromHandle(target) == null)
				return true;
			SendMessage(target, m.Msg, m.WParam, m.LParam);
			return false;
		}
	}
}
