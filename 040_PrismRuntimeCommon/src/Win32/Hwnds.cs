/*
 * Declares user32 and dwmapi window-handle calls as static P/Invoke methods, with overloads that
 * only convert their arguments, plus three managed helpers. IsGlassEnabled checks the OS version
 * before it calls into dwmapi, so older systems never load it. SuspendRedraw and ResumeRedraw form
 * a pair on the same control: the first turns WM_SETREDRAW off and may suspend layout, and the
 * second turns redrawing back on, resumes layout only if the first suspended it, and can repaint.
 * Both share the static LayoutSuspended set, which holds each control from one call until the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Prism.Runtime.Base.Win32;
using Prism.Runtime.Common.Drawing;

namespace Prism.Runtime.Common.Win32
{
    /// <summary>
    /// user32/dwmapi window-handle calls: show, parent, layered update, redraw suspension.
    /// </summary>
    public static class Hwnds
    {
        /// <summary>
        /// With SetWindowLong this index sets a window's owner window.
        /// </summary>
        public const int GWL_HWNDPARENT = -8;
        public const int SW_HIDE = 0;
        public const int SW_SHOWNOACTIVATE = 4;
        public const int WA_INACTIVE = 0;
        /// <summary>
        /// WM_SETREDRAW with wParam 0 turns a window's redrawing off, and with 1 turns it back on.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;

        /// <summary>
        /// Values match the SW_ constants; cast to int to pass them as nCmdShow to ShowWindow.
        /// </summary>
        public enum ShowWindowCommands
        {
            HIDE = 0,
            SHOWNORMAL = 1,
            SHOWMINIMIZED = 2,
            SHOWMAXIMIZED = 3,
            SHOWNOACTIVATE = 4,
            SHOW = 5,
            MINIMIZE = 6,
            SHOWMINNOACTIVE = 7,
            SHOWNA = 8,
            RESTORE = 9
        }

        public enum WindowsMessages
        {
            WM_ACTIVATE = 0x0006,
            WM_SETFOCUS = 0x0007,
            WM_KILLFOCUS = 0x0008,
            WM_ACTIVATEAPP = 0x001C,
            WM_MOUSEACTIVATE = 0x0021,
            WM_NCHITTEST = 0x0084,
            WM_NCACTIVATE = 0x0086
        }

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern IntPtr GetAncestor(IntPtr hWnd, int flags);

        /// <summary>
        /// Casts the flags to int for the extern call; small flag values such as 2 pass through
        /// unchanged.
        /// </summary>
        public static IntPtr GetAncestor(IntPtr hWnd, uint flags)
        {
            return GetAncestor(hWnd, (int)flags);
        }

        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(POINT point);

        [DllImport("user32.dll")]
        public static extern int GetWindowRect(IntPtr hWnd, ref RECT rect);

        /// <summary>
        /// Wraps an int handle in an IntPtr for callers that hold handles as int.
        /// </summary>
        public static int GetWindowRect(int hWnd, ref RECT rect)
        {
            return GetWindowRect(new IntPtr(hWnd), ref rect);
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error give the reason after a false result.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref POINT pptDst, ref SIZE psize,
            IntPtr hdcSrc, ref POINT pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);

        [DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [DllImport("dwmapi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS margins);

        [DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled(out bool enabled);

        /// <summary>True when desktop composition (glass) is on; false before Vista or off Windows.</summary>
        public static bool IsGlassEnabled()
        {
            // Win32NT with major version 6 or higher is Vista or later; below that no DWM call is
            // made.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || Environment.OSVersion.Version.Major < 6)
                return false;
            bool enabled;
            try
            {
                DwmIsCompositionEnabled(out enabled);
            }
            catch (DllNotFoundException)
            {
                // A missing dwmapi.dll counts as composition being off.
                return false;
            }
            return enabled;
        }

        // Controls whose layout SuspendRedraw suspended; ResumeRedraw resumes only those.
        private static readonly HashSet<Control> LayoutSuspended = new HashSet<Control>();

        /// <summary>Stops the control from repainting (WM_SETREDRAW false) until ResumeRedraw; with
        /// suspendLayout its layout is suspended too.</summary>
        public static void SuspendRedraw(Control control, bool suspendLayout)
        {
            // Add returns false when the control is already in the set, so a second SuspendRedraw
            // does not suspend layout again.
            if (suspendLayout && LayoutSuspended.Add(control))
                control.SuspendLayout();
            // Reading Handle creates the control's window handle if it does not exist yet.
            Message m = Message.Create(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            // DefWndProc passes the message to the window's default procedure; when no
            // NativeWindow is found for the handle, no message is sent.
            NativeWindow.FromHandle(control.Handle)?.DefWndProc(ref m);
        }

        /// <summary>Turns repainting back on and resumes what SuspendRedraw suspended; with redraw
        /// the control and its children are repainted.</summary>
        public static void ResumeRedraw(Control control, bool redraw)
        {
            Message m = Message.Create(control.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            NativeWindow.FromHandle(control.Handle)?.DefWndProc(ref m);
            // Remove returns true only for a control that SuspendRedraw added, so layout resumes
            // once for each suspension.
            if (LayoutSuspended.Remove(control))
                control.ResumeLayout();
            // Invalidate(true) also invalidates child controls, which did not repaint while
            // redrawing was off.
            if (redraw)
                control.Invalidate(true);
        }
    }
}
