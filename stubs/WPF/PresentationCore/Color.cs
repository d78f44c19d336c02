// Stand-in for WPF's colour value (PresentationCore, System.Windows.Media): Color with its sRGB
// bytes and linear (scRGB) channels, which its arithmetic uses; Colors names the known colours
// (the values System.Drawing knows by the same names); ColorConverter reads "#rgb", "#argb",
// "#rrggbb", "#aarrggbb" and colour names.
using System.Globalization;

namespace System.Windows.Media
{
    public struct Color
    {
        byte _a, _r, _g, _b;
        float _scA, _scR, _scG, _scB;

        public byte A { get { return _a; } }
        public byte R { get { return _r; } }
        public byte G { get { return _g; } }
        public byte B { get { return _b; } }
        public float ScA { get { return _scA; } }
        public float ScR { get { return _scR; } }
        public float ScG { get { return _scG; } }
        public float ScB { get { return _scB; } }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            var c = new Color();
            c._a = a; c._r = r; c._g = g; c._b = b;
            c._scA = a / 255f;
            c._scR = ToLinear(r);
            c._scG = ToLinear(g);
            c._scB = ToLinear(b);
            return c;
        }

        public static Color FromRgb(byte r, byte g, byte b)
        {
            return FromArgb(255, r, g, b);
        }

        public static Color FromScRgb(float a, float r, float g, float b)
        {
            var c = new Color();
            c._scA = a; c._scR = r; c._scG = g; c._scB = b;
            c._a = (byte)Math.Round(Clamp(a) * 255);
            c._r = ToByte(r);
            c._g = ToByte(g);
            c._b = ToByte(b);
            return c;
        }

        // sRGB transfer curve (IEC 61966-2-1) between the bytes and the linear channels.
        static float ToLinear(byte v)
        {
            double c = v / 255.0;
            return (float)(c <= 0.04045 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4));
        }

        static byte ToByte(float linear)
        {
            double l = Clamp(linear);
            double c = l <= 0.0031308 ? l * 12.92 : 1.055 * Math.Pow(l, 1 / 2.4) - 0.055;
            return (byte)Math.Round(c * 255);
        }

        static float Clamp(float v)
        {
            return v < 0 ? 0 : v > 1 ? 1 : v;
        }

        public static Color operator +(Color c1, Color c2)
        {
            return FromScRgb(c1._scA + c2._scA, c1._scR + c2._scR, c1._scG + c2._scG, c1._scB + c2._scB);
        }

        public static Color operator -(Color c1, Color c2)
        {
            return FromScRgb(c1._scA - c2._scA, c1._scR - c2._scR, c1._scG - c2._scG, c1._scB - c2._scB);
        }

        public static Color operator *(Color color, float coefficient)
        {
            return FromScRgb(color._scA * coefficient, color._scR * coefficient, color._scG * coefficient, color._scB * coefficient);
        }

        public static bool operator ==(Color c1, Color c2)
        {
            return c1.Equals(c2);
        }

        public static bool operator !=(Color c1, Color c2)
        {
            return !c1.Equals(c2);
        }

        public bool Equals(Color color)
        {
            return _scA == color._scA && _scR == color._scR && _scG == color._scG && _scB == color._scB;
        }

        public override bool Equals(object o)
        {
            return o is Color && Equals((Color)o);
        }

        public override int GetHashCode()
        {
            return _scA.GetHashCode() ^ _scR.GetHashCode() ^ _scG.GetHashCode() ^ _scB.GetHashCode();
        }

        public override string ToString()
        {
            return "#" + _a.ToString("X2") + _r.ToString("X2") + _g.ToString("X2") + _b.ToString("X2");
        }
    }

    /// <summary>
    /// Holds eight of the named colours, whereas WPF's Colors has the whole named set; each read
    /// builds a new Color from the System.Drawing colour of that name.
    /// </summary>
    public static class Colors
    {
        static Color Known(string name)
        {
            System.Drawing.Color c = System.Drawing.Color.FromName(name);
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static Color Black { get { return Known("Black"); } }
        public static Color Gray { get { return Known("Gray"); } }
        public static Color LightBlue { get { return Known("LightBlue"); } }
        public static Color LightGray { get { return Known("LightGray"); } }
        public static Color LightSlateGray { get { return Known("LightSlateGray"); } }
        public static Color Transparent { get { return Known("Transparent"); } }
        public static Color White { get { return Known("White"); } }
        public static Color WhiteSmoke { get { return Known("WhiteSmoke"); } }
    }

    /// <summary>
    /// Not derived from TypeConverter here, unlike WPF's ColorConverter, so only the static
    /// ConvertFromString can be used.
    /// </summary>
    public sealed class ColorConverter
    {
        // Throws FormatException for text that is neither a hex colour nor a known colour name.
        public static object ConvertFromString(string value)
        {
            if (value == null)
                return null;
            string s = value.Trim();
            // Only "#" hex and colour names are read; WPF also parses the "sc#" scRGB form, which
            // here goes to the name lookup and throws FormatException.
            if (s.StartsWith("#"))
            {
                string hex = s.Substring(1);
                uint v;
                if ((hex.Length == 3 || hex.Length == 4 || hex.Length == 6 || hex.Length == 8)
                    && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                {
                    if (hex.Length <= 4)
                    {
                        // one digit per channel, doubled
                        string full = "";
                        foreach (char ch in hex)
                            full += new string(ch, 2);
                        hex = full;
                        v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    }
                    if (hex.Length == 6)
                        v |= 0xFF000000;
                    return Color.FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
                }
            }
            else
            {
                System.Drawing.Color known = System.Drawing.Color.FromName(s);
                if (known.IsKnownColor && !known.IsSystemColor)
                    return Color.FromArgb(known.A, known.R, known.G, known.B);
            }
            throw new FormatException("Token is not valid.");
        }
    }
}
