using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Prism.Runtime.Base.Online;

namespace Prism.Runtime.Base
{
    /// <summary>
    /// Shared helpers for widgets and documents: colours, fonts and images written as element
    /// text and read back, chart palettes, number sniffing, file locks and small formatting.
    /// Colours, fonts and images are written as "name:value" (value: ARGB integer, invariant font
    /// text, base64 PNG); the readers take the text after the first ':'.
    /// </summary>
    public static class CommonFunctions
    {
        private const char NameSeparator = ':';

        #region Colours, fonts, images as text

        public static string AssignColor(string name, Color color)
        {
            return name + NameSeparator + color.ToArgb().ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a colour written by AssignColor; an HTML colour (#RRGGBB or a name) is read too.
        /// </summary>
        public static Color GetColorFromReader(string value)
        {
            string text = ValuePart(value);
            int argb;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out argb))
            {
                return Color.FromArgb(argb);
            }
            return ColorTranslator.FromHtml(text);
        }

        public static string AssignFont(string name, Font font)
        {
            return name + NameSeparator + new FontConverter().ConvertToInvariantString(font);
        }

        public static Font GetFontFromReader(string value)
        {
            return (Font)new FontConverter().ConvertFromInvariantString(ValuePart(value));
        }

        public static string AssignImage(string name, Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return name + NameSeparator + Convert.ToBase64String(stream.ToArray());
            }
        }

        private static string ValuePart(string value)
        {
            int index = value.IndexOf(NameSeparator);
            return index < 0 ? value.Trim() : value.Substring(index + 1).Trim();
        }

        /// <summary>
        /// The colour with each of red, green and blue reduced by the given percent; alpha is kept.
        /// </summary>
        public static Color GetDarkerColor(Color color, int percent)
        {
            double factor = (100 - Math.Max(0, Math.Min(100, percent))) / 100.0;
            return Color.FromArgb(color.A, (int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
        }

        #endregion

        #region Palettes

        private static readonly Color[] PrismColors =
        {
            Color.FromArgb(65, 140, 240), Color.FromArgb(252, 180, 65), Color.FromArgb(224, 64, 10), Color.FromArgb(5, 100, 146),
            Color.FromArgb(191, 191, 191), Color.FromArgb(26, 59, 105), Color.FromArgb(255, 227, 130), Color.FromArgb(18, 156, 221),
            Color.FromArgb(202, 107, 75), Color.FromArgb(0, 92, 219), Color.FromArgb(243, 210, 136), Color.FromArgb(80, 99, 129)
        };

        private static Color[] PaletteColors(PrismChartColorPalette palette)
        {
            switch (palette)
            {
                case PrismChartColorPalette.Berry:
                    return new[] { Color.BlueViolet, Color.MediumOrchid, Color.RoyalBlue, Color.MediumVioletRed, Color.Blue, Color.Orchid, Color.MediumSlateBlue, Color.FromArgb(192, 0, 192), Color.MediumBlue, Color.Purple };
                case PrismChartColorPalette.Chocolate:
                    return new[] { Color.Sienna, Color.Chocolate, Color.DarkRed, Color.Peru, Color.Brown, Color.SandyBrown, Color.SaddleBrown, Color.FromArgb(192, 64, 0), Color.Firebrick, Color.FromArgb(182, 92, 58) };
                case PrismChartColorPalette.EarthTones:
                    return new[] { Color.FromArgb(255, 128, 0), Color.DarkGoldenrod, Color.FromArgb(192, 64, 0), Color.OliveDrab, Color.Peru, Color.FromArgb(192, 192, 0), Color.ForestGreen, Color.Chocolate, Color.Olive, Color.LightSeaGreen, Color.SandyBrown };
                case PrismChartColorPalette.Excel:
                    return new[] { Color.FromArgb(153, 153, 255), Color.FromArgb(153, 51, 102), Color.FromArgb(255, 255, 204), Color.FromArgb(204, 255, 255), Color.FromArgb(102, 0, 102), Color.FromArgb(255, 128, 128), Color.FromArgb(0, 102, 204), Color.FromArgb(204, 204, 255), Color.FromArgb(0, 0, 128), Color.FromArgb(255, 0, 255), Color.FromArgb(255, 255, 0), Color.FromArgb(0, 255, 255) };
                case PrismChartColorPalette.Fire:
                    return new[] { Color.Gold, Color.Red, Color.DeepPink, Color.Crimson, Color.DarkOrange, Color.Magenta, Color.Yellow, Color.OrangeRed, Color.MediumVioletRed, Color.FromArgb(221, 226, 33) };
                case PrismChartColorPalette.GrayScale:
                    return new[] { Color.FromArgb(200, 200, 200), Color.FromArgb(180, 180, 180), Color.FromArgb(160, 160, 160), Color.FromArgb(140, 140, 140), Color.FromArgb(120, 120, 120), Color.FromArgb(100, 100, 100), Color.FromArgb(80, 80, 80), Color.FromArgb(60, 60, 60), Color.FromArgb(40, 40, 40), Color.FromArgb(20, 20, 20) };
                case PrismChartColorPalette.Light:
                    return new[] { Color.Lavender, Color.LavenderBlush, Color.PeachPuff, Color.LemonChiffon, Color.MistyRose, Color.Honeydew, Color.AliceBlue, Color.WhiteSmoke, Color.AntiqueWhite, Color.LightCyan };
                case PrismChartColorPalette.Pastel:
                    return new[] { Color.SkyBlue, Color.LimeGreen, Color.MediumOrchid, Color.LightCoral, Color.SteelBlue, Color.YellowGreen, Color.Turquoise, Color.HotPink, Color.Khaki, Color.Tan, Color.DarkSeaGreen, Color.CornflowerBlue };
                case PrismChartColorPalette.SeaGreen:
                    return new[] { Color.SeaGreen, Color.MediumAquamarine, Color.SteelBlue, Color.DarkCyan, Color.CadetBlue, Color.MediumSeaGreen, Color.MediumTurquoise, Color.LightSteelBlue, Color.DarkSeaGreen, Color.SkyBlue };
                case PrismChartColorPalette.SemiTransparent:
                    return new[] { Color.FromArgb(150, 255, 0, 0), Color.FromArgb(150, 0, 255, 0), Color.FromArgb(150, 0, 0, 255), Color.FromArgb(150, 255, 255, 0), Color.FromArgb(150, 0, 255, 255), Color.FromArgb(150, 255, 0, 255), Color.FromArgb(150, 170, 120, 20), Color.FromArgb(80, 255, 0, 0), Color.FromArgb(80, 0, 255, 0), Color.FromArgb(80, 0, 0, 255) };
                default:
                    return PrismColors;
            }
        }

        /// <summary>
        /// count colours of the palette, repeating it when more are asked than it has, each with
        /// the given alpha (the semi-transparent palette keeps its own lower alpha).
        /// </summary>
        public static Color[] GetPallete(PrismChartColorPalette palette, int count, int alpha)
        {
            Color[] colors = PaletteColors(palette);
            var result = new Color[Math.Max(0, count)];
            for (int i = 0; i < result.Length; i++)
            {
                Color c = colors[i % colors.Length];
                result[i] = Color.FromArgb(Math.Min(alpha, (int)c.A), c.R, c.G, c.B);
            }
            return result;
        }

        #endregion

        #region Numbers and text

        /// <summary>
        /// Finds the number inside a text such as "$1,234.50 USD": NumericPrefix "$",
        /// NumericString "1,234.50" (as written), NumericStringSuffix " USD", HasDecimalPoint.
        /// Digits, a leading sign and the group and decimal separators of either culture count as
        /// numeric. A null or empty text gives no number.
        /// </summary>
        public static TryGetNumericValues TryGetNumericString(string value, CultureInfo culture, CultureInfo alternateCulture)
        {
            var result = new TryGetNumericValues(value);
            if (string.IsNullOrEmpty(value))
            {
                return result;
            }

            NumberFormatInfo nf1 = (culture ?? CultureInfo.CurrentCulture).NumberFormat;
            NumberFormatInfo nf2 = (alternateCulture ?? CultureInfo.CurrentCulture).NumberFormat;
            string decimals = nf1.NumberDecimalSeparator + nf2.NumberDecimalSeparator;
            string groups = nf1.NumberGroupSeparator + nf2.NumberGroupSeparator;

            int start = -1;
            for (int i = 0; i < value.Length; i++)
            {
                if (char.IsDigit(value[i]))
                {
                    start = i;
                    break;
                }
            }
            if (start < 0)
            {
                return result;
            }
            // A sign or a leading decimal separator right before the first digit belongs to the number.
            if (start > 0 && (value[start - 1] == '-' || value[start - 1] == '+' || decimals.IndexOf(value[start - 1]) >= 0))
            {
                start--;
            }

            int end = start;
            bool hasDecimal = false;
            while (end < value.Length)
            {
                char ch = value[end];
                if (char.IsDigit(ch) || (end == start && (ch == '-' || ch == '+')))
                {
                    end++;
                }
                else if (decimals.IndexOf(ch) >= 0 && !hasDecimal && groups.IndexOf(ch) < 0)
                {
                    hasDecimal = true;
                    end++;
                }
                else if (groups.IndexOf(ch) >= 0 && !hasDecimal && end + 1 < value.Length && char.IsDigit(value[end + 1]))
                {
                    end++;
                }
                else
                {
                    break;
                }
            }

            result.NumericPrefix = value.Substring(0, start);
            result.NumericString = value.Substring(start, end - start);
            result.NumericStringSuffix = value.Substring(end);
            result.HasDecimalPoint = hasDecimal;
            return result;
        }

        /// <summary>
        /// The number with leading zeros to the given digit count, e.g. (7, 3) gives "007".
        /// </summary>
        public static string PrependWithZeros(int number, int digitCount)
        {
            return number.ToString(CultureInfo.InvariantCulture).PadLeft(digitCount, '0');
        }

        /// <summary>
        /// Duration as hours:minutes:seconds.milliseconds, e.g. "00:01:05.250"; days add to the hours.
        /// </summary>
        public static string GetTimeSpanString(TimeSpan span)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}.{3:000}",
                (int)Math.Floor(span.TotalHours), span.Minutes, span.Seconds, span.Milliseconds);
        }

        public static XmlTextReader GetNewReader(string xml)
        {
            return new XmlTextReader(new StringReader(xml));
        }

        #endregion

        #region Files and support

        /// <summary>
        /// True when another process holds the file open so that it cannot be opened exclusively.
        /// A missing file is not locked.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            if (!file.Exists)
            {
                return false;
            }
            try
            {
                using (file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        public static bool IsFileLocked(string fileName)
        {
            return IsFileLocked(new FileInfo(fileName));
        }

        /// <summary>
        /// Opens a mail to the brand's support address with the subject and the text, naming the
        /// sender's address at its top.
        /// </summary>
        public static void SendToFenbenoSupport(string fromEmail, string subject, string body)
        {
            var text = new StringBuilder();
            text.Append("From: ").Append(fromEmail).Append(Environment.NewLine).Append(body);
            OnlineServices.BrowseTo("mailto:" + Common.Resources.Branding.Brand.Brand_supportEmail
                + "?subject=" + Uri.EscapeDataString(subject ?? string.Empty)
                + "&body=" + Uri.EscapeDataString(text.ToString()));
        }

        #endregion
    }
}
