using System.Drawing;
using System.Globalization;

namespace LanveRel.GridServices.Serialization
{
    /// <summary>
    /// Colour helpers for layouts that store a colour as one hex attribute (StyleReader).
    /// </summary>
    public static class ColorManager
    {
        /// <summary>
        /// "RRGGBB" or "AARRGGBB", with or without a leading '#' or "0x"; six digits are opaque.
        /// </summary>
        public static Color HexStringToColor(string hex)
        {
            string digits = hex.Trim();
            if (digits.StartsWith("#"))
                digits = digits.Substring(1);
            else if (digits.StartsWith("0x") || digits.StartsWith("0X"))
                digits = digits.Substring(2);
            int argb = int.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return digits.Length <= 6 ? Color.FromArgb(255, Color.FromArgb(argb)) : Color.FromArgb(argb);
        }
    }
}
