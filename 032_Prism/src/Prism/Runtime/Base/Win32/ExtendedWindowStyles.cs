/*
 * Extended window style bits, stored in a long-backed enum. Combine them with a bitwise OR; for
 * example, WS_EX_TOPMOST | WS_EX_TOOLWINDOW gives 8 | 128 = 136.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum ExtendedWindowStyles : long
	{
		WS_EX_DLGMODALFRAME = 1L,
		WS_EX_NOPARENTNOTIFY = 4L,
		WS_EX_TOPMOST = 8L,
		WS_EX_ACCEPTFILES = 16L,
		WS_EX_TRANSPARENT = 32L,
		WS_EX_MDICHILD = 64L,
		WS_EX_TOOLWINDOW = 128L,
		WS_EX_WINDOWEDGE = 256L,
		WS_EX_CLIENTEDGE = 512L,
		WS_EX_CONTEXTHELP = 1024L,
		WS_EX_RIGHT = 4096L,
		/// <summary>
		/// WS_EX_LEFT, WS_EX_LTRREADING and WS_EX_RIGHTSCROLLBAR are 0, so testing them with a
		/// bitwise AND never succeeds.
		/// </summary>
		WS_EX_LEFT = 0L,
		WS_EX_RTLREADING = 8192L,
		WS_EX_LTRREADING = 0L,
		WS_EX_LEFTSCROLLBAR = 16384L,
		WS_EX_RIGHTSCROLLBAR = 0L,
		WS_EX_CONTROLPARENT = 65536L,
		WS_EX_STATICEDGE = 131072L,
		WS_EX_APPWINDOW = 262144L,
		WS_EX_LAYERED = 524288L
	}
}
