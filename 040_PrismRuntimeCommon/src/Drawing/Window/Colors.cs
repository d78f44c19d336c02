using System.Drawing;

namespace Prism.Runtime.Common.Drawing.Window
{
    /// <summary>
    /// Base colours of the application window chrome; themed users (Header) shift them by the
    /// current theme.
    /// </summary>
    public static class Colors
    {
        public static Color TopBackgroundLight { get { return Color.FromArgb(31, 31, 31); } }
        public static Color TopBackgroundDark { get { return Color.FromArgb(20, 20, 20); } }
        public static Color ToolbarDarkBorder { get { return Color.FromArgb(96, 96, 96); } }
        public static Color ToolbarLightBorder { get { return Color.FromArgb(160, 160, 160); } }
        public static Color StatusBarLabelFore { get { return Color.White; } }
        public static Color StatusBarLabelBackground { get { return Color.FromArgb(64, 64, 64); } }
        public static Color MainTabSelected { get { return Color.FromArgb(254, 186, 112); } }
        public static Color MainTabSelectedFore { get { return Color.Black; } }
        public static Color MainTabHot { get { return Color.FromArgb(105, 105, 105); } }
        public static Color MainTabHotFore { get { return Color.White; } }
        // Top and bottom stops of the two-stop tab gradients: a lighter top over the base colour.
        public static Color MainTabHot1 { get { return System.Windows.Forms.ControlPaint.Light(MainTabHot); } }
        public static Color MainTabHot2 { get { return MainTabHot; } }
        public static Color MainTabSelected1 { get { return System.Windows.Forms.ControlPaint.Light(MainTabSelected); } }
        public static Color MainTabSelected2 { get { return MainTabSelected; } }
        public static Color MainTabFore { get { return Color.Gainsboro; } }
        public static Color FormTitle { get { return Color.White; } }
        public static Color FormSubtitleFore { get { return Color.FromArgb(255, 255, 213); } }
        public static Color FormSubtitleForeWarning { get { return Color.FromArgb(254, 157, 27); } }
    }
}
