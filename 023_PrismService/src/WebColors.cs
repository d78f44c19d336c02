using System.Drawing;

namespace Prism.Service
{
    /// <summary>
    /// How a color is written for the web client, and what a fully transparent color becomes.
    /// </summary>
    public enum WebColorTransparentMode
    {
        /// <summary>"transparent" when alpha is 0, else "#RRGGBB".</summary>
        Default,
        /// <summary>"#RRGGBB"; alpha is ignored.</summary>
        None,
        /// <summary>"#RRGGBB"; alpha is left out.</summary>
        HexOmitAlpha,
        /// <summary>"#AARRGGBB".</summary>
        HexAARRGGBB,
        /// <summary>"#AARRGGBB".</summary>
        ARGBHex,
        /// <summary>"#RRGGBBAA".</summary>
        HashRGBA,
        /// <summary>"transparent" when alpha is 0, else "#RRGGBB".</summary>
        Transparent,
        /// <summary>"inherit" when alpha is 0, else "#RRGGBB".</summary>
        Inherit,
        /// <summary>"rgba(r,g,b,a)" with alpha from 0 to 1.</summary>
        Include,
        /// <summary>"rgba(r,g,b,a)" with alpha from 0 to 1.</summary>
        ARGB,
        /// <summary>"transparent" when alpha is 0, else "rgb(r,g,b)".</summary>
        TransparentRgb,
        /// <summary>"transparent" when alpha is 0, else "rgba(r,g,b,a)".</summary>
        TransparentRgba,
    }

    /// <summary>
    /// Color to CSS text for widget styles (the service's widget readers and the desktop migration).
    /// </summary>
    public static class WebColorExtensions
    {
        public static string ToWebColorString(this Color color, WebColorTransparentMode mode = WebColorTransparentMode.Default)
        {
            string hex = string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
            string rgba = string.Format(System.Globalization.CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:0.###})", color.R, color.G, color.B, color.A / 255.0);
            switch (mode)
            {
                case WebColorTransparentMode.HexAARRGGBB:
                case WebColorTransparentMode.ARGBHex:
                    return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
                case WebColorTransparentMode.HashRGBA:
                    return hex + color.A.ToString("X2");
                case WebColorTransparentMode.Default:
                case WebColorTransparentMode.Transparent:
                    return color.A == 0 ? "transparent" : hex;
                case WebColorTransparentMode.Inherit:
                    return color.A == 0 ? "inherit" : hex;
                case WebColorTransparentMode.Include:
                case WebColorTransparentMode.ARGB:
                    return rgba;
                case WebColorTransparentMode.TransparentRgb:
                    return color.A == 0 ? "transparent" : string.Format("rgb({0},{1},{2})", color.R, color.G, color.B);
                case WebColorTransparentMode.TransparentRgba:
                    return color.A == 0 ? "transparent" : rgba;
                default:
                    return hex;
            }
        }

        public static string ToWebColor(this Color color, WebColorTransparentMode mode = WebColorTransparentMode.Default)
        {
            return color.ToWebColorString(mode);
        }

        /// <summary>"rgba(r,g,b,a)" with alpha from 0 to 1 (series and data point colors of the migrated charts); an alpha given (0-255) replaces the color's own.</summary>
        public static string ToWebColorRGBA(this Color color, int? alpha = null)
        {
            if (alpha.HasValue)
                color = Color.FromArgb(alpha.Value, color);
            return color.ToWebColorString(WebColorTransparentMode.Include);
        }

        public static string ToWebColorHexString(this Color color, WebColorTransparentMode mode = WebColorTransparentMode.Default)
        {
            return color.ToWebColorString(mode);
        }
    }
}
