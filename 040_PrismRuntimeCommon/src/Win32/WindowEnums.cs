/*
 * Holds Win32 show-window, hit-test, message and system-command numbers as enums and constants,
 * plus two structs laid out for P/Invoke. The enum values are cast to int when they are compared
 * with a message's Msg or passed to a native call.
 */
using System.Runtime.InteropServices;

namespace Prism.Runtime.Common.Win32
{
    /// <summary>ShowWindow commands.</summary>
    public enum ShowWindowFlags
    {
        /// <summary>
        /// Same numbers as the SW_HIDE and SW_SHOW commands.
        /// </summary>
        Hide = 0,
        Show = 5
    }

    /// <summary>WM_NCHITTEST results returned by the custom form frames.</summary>
    public enum NCHITTESTResult
    {
        HTERROR = -2,
        /// <summary>
        /// HTTRANSPARENT passes the hit test to the window beneath it in the same thread; HTCAPTION
        /// lets a click drag the window.
        /// </summary>
        HTTRANSPARENT = -1,
        HTNOWHERE = 0,
        HTCLIENT = 1,
        HTCAPTION = 2,
        HTSYSMENU = 3,
        HTGROWBOX = 4,
        HTMENU = 5,
        HTHSCROLL = 6,
        HTVSCROLL = 7,
        HTMINBUTTON = 8,
        HTMAXBUTTON = 9,
        /// <summary>
        /// HTLEFT through HTBOTTOMRIGHT make that edge or corner resize the window.
        /// </summary>
        HTLEFT = 10,
        HTRIGHT = 11,
        HTTOP = 12,
        HTTOPLEFT = 13,
        HTTOPRIGHT = 14,
        HTBOTTOM = 15,
        HTBOTTOMLEFT = 16,
        HTBOTTOMRIGHT = 17,
        HTBORDER = 18,
        HTCLOSE = 20,
        HTHELP = 21
    }

    /// <summary>Window messages the custom forms handle (Win32.WM.X).</summary>
    public static class WM
    {
        public const int ACTIVATE = 0x0006;
        public const int SETFOCUS = 0x0007;
        public const int KILLFOCUS = 0x0008;
        /// <summary>
        /// The mouse wheel message is not a non-client message, so it sits here and not in MOUSE.
        /// </summary>
        public const int MOUSEWHEEL = 0x020A;
        public const int ERASEBKGND = 0x0014;
        public const int NCCALCSIZE = 0x0083;
        public const int NCPAINT = 0x0085;
        public const int NCACTIVATE = 0x0086;
        public const int SYSCOMMAND = 0x0112;

        /// <summary>Non-client mouse messages (Win32.WM.MOUSE.X).</summary>
        public enum MOUSE
        {
            /// <summary>
            /// Cast these to int before comparing them with Message.Msg.
            /// </summary>
            NCHITTEST = 0x0084,
            NCMOUSEMOVE = 0x00A0,
            NCLBUTTONDOWN = 0x00A1,
            NCLBUTTONUP = 0x00A2,
            NCMOUSELEAVE = 0x02A2
        }
    }

    /// <summary>WM_SYSCOMMAND commands (Win32.SC.X).</summary>
    public enum SC
    {
        /// <summary>
        /// The system uses the low four bits of a WM_SYSCOMMAND wParam, so wParam &amp; 0xFFF0 is
        /// what gets compared with these values.
        /// </summary>
        MINIMIZE = 0xF020,
        MAXIMIZE = 0xF030,
        CLOSE = 0xF060,
        RESTORE = 0xF120
    }

    /// <summary>ShowWindow commands (Win32.SW.X).</summary>
    public enum SW
    {
        SW_HIDE = 0,
        SW_SHOWNORMAL = 1,
        SW_SHOWNOACTIVATE = 4,
        SW_SHOW = 5
    }

    /// <summary>Blend description for UpdateLayeredWindow.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BLENDFUNCTION
    {
        /// <summary>
        /// Pack = 1 keeps the four bytes without padding, as the native layout has them; a
        /// SourceConstantAlpha of 255 leaves only per-pixel alpha.
        /// </summary>
        public byte BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }

    /// <summary>Extent passed to UpdateLayeredWindow.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SIZE
    {
        /// <summary>
        /// cx is the width and cy the height, in pixels.
        /// </summary>
        public int cx;
        public int cy;

        public SIZE(int cx, int cy)
        {
            this.cx = cx;
            this.cy = cy;
        }
    }
}
