/*
 * A static toolbox of the suite's fixed UI colours with helpers that compare, grade, derive and
 * serialize Color values. The derived-colour methods build results with Color.FromArgb, so results
 * carry no colour name. Serialization has two pairs: one writes a whole element and one writes
 * attributes on the current element. Each writer is read back only by its matching reader.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace Prism.Runtime.Common.Drawing
{
    /// <summary>
    /// The suite's named UI colours and colour helpers (comparison, brightness, blending and
    /// XML/string serialization).
    /// </summary>
    public static class CColors
    {
        /// <summary>
        /// Element name used by the overloads of SerializeColor and DeserializeColor that take no
        /// name.
        /// </summary>
        private const string DefaultColorElement = "color";

        #region named colours
        public static readonly Color Control = SystemColors.Control;
        public static readonly Color ControlLight = SystemColors.ControlLight;
        public static readonly Color ControlDark = SystemColors.ControlDark;
        public static readonly Color ControlDarkDark = SystemColors.ControlDarkDark;
        public static readonly Color HighlightForeColor = SystemColors.HighlightText;
        public static readonly Color FormBackgroundBase = Color.FromArgb(231, 236, 242);
        public static readonly Color HoverColor = Color.FromArgb(255, 231, 162);
        public static readonly Color HyperLinkColor = Color.FromArgb(0, 102, 204);
        public static readonly Color LabelCaptionTextColor = Color.FromArgb(21, 66, 139);
        public static readonly Color ErrorText = Color.FromArgb(192, 0, 0);
        public static readonly Color TooltipHeader = Color.FromArgb(76, 83, 92);

        public static readonly Color XPPanelLightColor = Color.FromArgb(214, 223, 247);
        public static readonly Color XPPanelDarkColor = Color.FromArgb(123, 162, 231);
        public static readonly Color XPPanelBorderColor = Color.FromArgb(127, 157, 185);
        public static readonly Color XPPanelShadowLightColor = Color.FromArgb(241, 239, 226);
        public static readonly Color XPPanelShadowDarkColor = Color.FromArgb(172, 168, 153);
        public static readonly Color XPControlBorderColor = Color.FromArgb(127, 157, 185);
        public static readonly Color XPButtonMouseOverLight = Color.FromArgb(255, 240, 207);
        public static readonly Color XPButtonMouseOverDark = Color.FromArgb(229, 151, 0);

        public static readonly Color PrismStyleSelectionFill1 = Color.FromArgb(255, 226, 150);
        public static readonly Color PrismStyleSelectionFill2 = Color.FromArgb(255, 205, 92);
        public static readonly Color PrismStyleSelectionBorder = Color.FromArgb(194, 155, 41);
        public static readonly Color PrismStyleSelectionFill1Unfocused = Color.FromArgb(235, 235, 235);
        public static readonly Color PrismStyleSelectionFill2Unfocused = Color.FromArgb(214, 214, 214);
        public static readonly Color PrismStyleSelectionUnfocusedBorder = Color.FromArgb(160, 160, 160);
        public static readonly Color PrismStyleHighlightFill1 = Color.FromArgb(255, 250, 227);
        public static readonly Color PrismStyleHighlightFill2 = Color.FromArgb(255, 235, 175);
        public static readonly Color PrismStyleHighlightBorder = Color.FromArgb(219, 206, 153);
        #endregion

        #region comparison and brightness
        /// <summary>Equal when A, R, G and B are equal (named and ARGB colours compare alike).</summary>
        public static bool Equals(Color a, Color b)
        {
            // Comparing ToArgb values makes Color.Red equal to FromArgb(255, 255, 0, 0), while
            // Color's == operator also compares name and state and tells them apart.
            return a.ToArgb() == b.ToArgb();
        }

        /// <summary>Perceived brightness 0..255 (ITU-R 601 weights).</summary>
        private static double Brightness(Color c)
        {
            // The weights sum to 1, so white gives 255; pure red (255, 0, 0) gives about 76.2.
            return 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
        }

        public static bool IsLight(Color c)
        {
            // With 128 as the midpoint, pure green (0, 255, 0) at about 149.7 counts as light and
            // pure red as dark.
            return Brightness(c) >= 128;
        }

        public static bool IsDark(Color c)
        {
            return !IsLight(c);
        }

        /// <summary>White, or a colour so pale (each channel at least 240) that it reads as white.</summary>
        public static bool IsWhiteOrBlended(Color c)
        {
            return c.R >= 240 && c.G >= 240 && c.B >= 240;
        }

        /// <summary>Black for light colours, white for dark ones: a readable text colour.</summary>
        public static Color BlackOrWhite(Color background)
        {
            return IsLight(background) ? Color.Black : Color.White;
        }

        /// <summary>Largest per-channel difference of R, G and B (0..255).</summary>
        public static int ColorDelta(Color a, Color b)
        {
            // For example, (10, 20, 30) against (40, 25, 30) gives 30, from the red channel; alpha
            // is ignored.
            return Math.Max(Math.Abs(a.R - b.R), Math.Max(Math.Abs(a.G - b.G), Math.Abs(a.B - b.B)));
        }

        /// <summary>Euclidean distance of the ARGB channels, scaled to 0..1.</summary>
        public static double Diff(Color a, Color b)
        {
            double da = a.A - b.A, dr = a.R - b.R, dg = a.G - b.G, db = a.B - b.B;
            // Four channel differences of at most 255 give at most sqrt(4 × 255²) = 510, so
            // dividing by 510 bounds the result at 1.
            return Math.Sqrt(da * da + dr * dr + dg * dg + db * db) / 510.0;
        }
        #endregion

        #region derived colours
        public static Color InvertColor(Color c)
        {
            // Alpha is kept; only the colour channels are mirrored.
            return Color.FromArgb(c.A, 255 - c.R, 255 - c.G, 255 - c.B);
        }

        /// <summary>Channel-wise average of two colours.</summary>
        public static Color Avg(Color a, Color b)
        {
            // Integer division truncates: averaging 255 and 0 gives 127. Alpha is averaged too.
            return Color.FromArgb((a.A + b.A) / 2, (a.R + b.R) / 2, (a.G + b.G) / 2, (a.B + b.B) / 2);
        }

        /// <summary>The colour darkened by <paramref name="amount"/> (0..1) towards black.</summary>
        public static Color Dark(Color c, float amount)
        {
            // The amount is clamped, so -1 acts as 0 and 2 as 1; f is the share of each channel
            // kept.
            float f = 1f - Math.Max(0f, Math.Min(1f, amount));
            // With R = 200 and amount 0.25, f is 0.75 and R becomes 150; the cast truncates, and
            // alpha is kept.
            return Color.FromArgb(c.A, (int)(c.R * f), (int)(c.G * f), (int)(c.B * f));
        }

        /// <summary>
        /// <paramref name="count"/> colours blended evenly from <paramref name="from"/> to
        /// <paramref name="to"/> (both ends included when count is 2 or more).
        /// </summary>
        public static Color[] GeneratePalette(Color from, Color to, int count)
        {
            // A zero or negative count yields an empty array instead of throwing.
            if (count <= 0)
                return new Color[0];
            Color[] result = new Color[count];
            for (int i = 0; i < count; i++)
            {
                // A count of 1 uses t = 0, returning just from and avoiding division by zero. A
                // count of 3 gives t = 0, 0.5 and 1; red from 0 to 255 then gives 0, 128 and 255,
                // since Math.Round takes 127.5 to the even 128.
                double t = count == 1 ? 0 : (double)i / (count - 1);
                result[i] = Color.FromArgb(
                    (int)Math.Round(from.A + (to.A - from.A) * t),
                    (int)Math.Round(from.R + (to.R - from.R) * t),
                    (int)Math.Round(from.G + (to.G - from.G) * t),
                    (int)Math.Round(from.B + (to.B - from.B) * t));
            }
            return result;
        }

        /// <summary>
        /// A selection colour that stands out on <paramref name="origin"/>: its hue at a fixed
        /// medium lightness, or a neutral blue for greys.
        /// </summary>
        public static Color GetNiceLookingSelectionColor(Color origin)
        {
            // GetSaturation lies in 0..1, and below 0.1 the colour is treated as grey, whose hue
            // is not meaningful.
            if (origin.GetSaturation() < 0.1f)
                return Color.FromArgb(51, 153, 255);
            // Saturation is raised to at least 0.5 and lightness fixed at 0.6. The origin's alpha
            // is not carried over.
            return FromHsl(origin.GetHue(), Math.Max(0.5f, origin.GetSaturation()), 0.6f);
        }

        private static Color FromHsl(float h, float s, float l)
        {
            // c is the chroma, x the second-largest component and m the offset that lifts all
            // channels to the lightness. With h = 0, s = 1 and l = 0.6, this gives c = 0.8, x = 0
            // and m = 0.2, so the result is (255, 51, 51).
            double c = (1 - Math.Abs(2 * l - 1)) * s;
            double x = c * (1 - Math.Abs((h / 60.0) % 2 - 1));
            double m = l - c / 2;
            double r = 0, g = 0, b = 0;
            // The hue, 0..360 from GetHue, picks one of six 60-degree sectors. Each sector decides
            // which channel gets c and which gets x.
            if (h < 60) { r = c; g = x; }
            else if (h < 120) { r = x; g = c; }
            else if (h < 180) { g = c; b = x; }
            else if (h < 240) { g = x; b = c; }
            else if (h < 300) { r = x; b = c; }
            else { r = c; b = x; }
            // The three-argument FromArgb gives alpha 255.
            return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
        }
        #endregion

        #region string and xml forms
        /// <summary>"A,R,G,B" in invariant digits.</summary>
        public static string ColorToString(Color c)
        {
            // Invariant digits keep the text free of culture-specific formatting, so the four-part
            // branch of StringToColor reads it back.
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", c.A, c.R, c.G, c.B);
        }

        /// <summary>Reads "A,R,G,B", "R,G,B", "#RRGGBB"/"#AARRGGBB" or a colour name.</summary>
        public static Color StringToColor(string value)
        {
            // Null or empty text yields Color.Empty rather than throwing.
            if (string.IsNullOrEmpty(value))
                return Color.Empty;
            // The comma count picks the form, and hex and names have no commas. Three parts give
            // alpha 255. Bad digits throw FormatException, and numbers outside 0..255 make
            // FromArgb throw ArgumentException.
            string[] parts = value.Split(',');
            if (parts.Length == 4)
                return Color.FromArgb(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture),
                    int.Parse(parts[2], CultureInfo.InvariantCulture), int.Parse(parts[3], CultureInfo.InvariantCulture));
            if (parts.Length == 3)
                return Color.FromArgb(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture),
                    int.Parse(parts[2], CultureInfo.InvariantCulture));
            if (value.StartsWith("#"))
            {
                // "#FF8000" parses to 0xFF8000, and its length of 7 forces alpha 255. Eight hex
                // digits are taken as the raw ARGB bits. A short form such as "#FFF" is not
                // expanded and comes out with alpha 0.
                int argb = int.Parse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return value.Length == 7 ? Color.FromArgb(255, Color.FromArgb(argb)) : Color.FromArgb(argb);
            }
            // An unknown name does not throw; FromName then returns a colour whose ARGB value is
            // 0.
            return Color.FromName(value);
        }

        public static void SerializeColor(XmlWriter writer, Color c)
        {
            // Writes under the default element name "color".
            SerializeColor(writer, c, DefaultColorElement);
        }

        /// <summary>Writes &lt;name A=".." R=".." G=".." B=".."/&gt;.</summary>
        public static void SerializeColor(XmlWriter writer, Color c, string elementName)
        {
            writer.WriteStartElement(elementName);
            writer.WriteAttributeString("A", c.A.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("R", c.R.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("G", c.G.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("B", c.B.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        public static Color DeserializeColor(XmlReader reader)
        {
            return DeserializeColor(reader, DefaultColorElement);
        }

        /// <summary>
        /// Reads the element written by SerializeColor (the reader is on it or before it) and
        /// moves past it.
        /// </summary>
        public static Color DeserializeColor(XmlReader reader, string elementName)
        {
            reader.MoveToContent();
            // MoveToContent skips whitespace, comments and the XML declaration. Any other node or
            // element name throws and reports what was found.
            if (reader.NodeType != XmlNodeType.Element || reader.Name != elementName)
                throw new XmlException("Element '" + elementName + "' expected, found '" + reader.Name + "'.");
            // GetAttribute does not move the reader, so attribute order in the XML does not
            // matter. A missing attribute throws from ReadByte.
            Color c = Color.FromArgb(ReadByte(reader, "A"), ReadByte(reader, "R"), ReadByte(reader, "G"), ReadByte(reader, "B"));
            // Returning to the element from any attribute lets Skip step over the whole element
            // and its children, leaving the reader on the following node.
            reader.MoveToElement();
            reader.Skip();
            return c;
        }

        /// <summary>Writes the colour as attributes nameA, nameR, nameG, nameB of the current element.</summary>
        public static void SerializeColorAsAttribute(XmlWriter writer, Color c, string name)
        {
            writer.WriteAttributeString(name + "A", c.A.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString(name + "R", c.R.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString(name + "G", c.G.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString(name + "B", c.B.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Reads the attributes written by SerializeColorAsAttribute.</summary>
        public static Color DeserializeColorFromAtt(XmlReader reader, string name)
        {
            // The reader must be on the element holding the attributes. It is not moved, so the
            // caller goes on reading that element.
            return Color.FromArgb(ReadByte(reader, name + "A"), ReadByte(reader, name + "R"), ReadByte(reader, name + "G"), ReadByte(reader, name + "B"));
        }

        private static int ReadByte(XmlReader reader, string attribute)
        {
            string value = reader.GetAttribute(attribute);
            if (value == null)
                throw new XmlException("Attribute '" + attribute + "' missing.");
            // Values outside 0..255 parse here, but the calling FromArgb then throws
            // ArgumentException.
            return int.Parse(value, CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
