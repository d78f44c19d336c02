/*
 * Declares gdi32 and user32 calls for device contexts, bitmaps, blits and redraws, with the flag
 * constants for RedrawWindow and layered windows, and reads screen DPI through System.Drawing.
 * Handles from GetDC and GetWindowDC go back through ReleaseDC, and those from CreateCompatibleDC
 * through DeleteDC. A created bitmap goes through DeleteObject once the object that SelectObject
 * returned has been selected back into the DC.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Common.Win32
{
    /// <summary>
    /// gdi32/user32 device-context calls and screen DPI queries.
    /// </summary>
    public static class Win32GDI
    {
        /// <summary>
        /// The flags combine with |, e.g. RDW_INVALIDATE | RDW_UPDATENOW | RDW_FRAME is 0x0501.
        /// </summary>
        public const int RDW_INVALIDATE = 0x0001;
        public const int RDW_UPDATENOW = 0x0100;
        public const int RDW_FRAME = 0x0400;
        /// <summary>
        /// AC_ values fill BLENDFUNCTION's BlendOp and AlphaFormat; ULW_ALPHA, passed as dwFlags to
        /// UpdateLayeredWindow, makes it blend with that structure.
        /// </summary>
        public const byte AC_SRC_OVER = 0x00;
        public const byte AC_SRC_ALPHA = 0x01;
        public const int ULW_ALPHA = 0x00000002;

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        /// <summary>
        /// CharSet.Unicode makes the call bind to the wide-character export.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetTextExtentPoint32(IntPtr hdc, string text, int length, out Size size);

        /// <summary>
        /// Size of the text in the font selected into the device context.
        /// </summary>
        public static Size GetTextExtent(IntPtr hdc, string text)
        {
            Size size;
            // Null or empty text returns Size.Empty without calling GDI, and a failed call also
            // returns Size.Empty.
            if (string.IsNullOrEmpty(text) || !GetTextExtentPoint32(hdc, text, text.Length, out size))
            {
                return Size.Empty;
            }
            return size;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int width, int height);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop);

        [DllImport("user32.dll")]
        public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, int flags);

        /// <summary>Horizontal and vertical screen DPI, read through a screen Graphics.</summary>
        public static Point GetDpi()
        {
            // IntPtr.Zero gives a Graphics for the whole screen, which is disposed after the read.
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                // DPI is rounded to whole numbers, e.g. 120.0 at 125 % scaling gives 120.
                return new Point((int)Math.Round(g.DpiX), (int)Math.Round(g.DpiY));
            }
        }

        /// <summary>Horizontal screen DPI (96 at 100 % scaling).</summary>
        public static int GetScreenDPI()
        {
            return GetDpi().X;
        }

        /// <summary>
        /// Each call creates its own screen Graphics, as GetScreenDPI does.
        /// </summary>
        public static int GetVerticalDpi()
        {
            return GetDpi().Y;
        }
    }
}
