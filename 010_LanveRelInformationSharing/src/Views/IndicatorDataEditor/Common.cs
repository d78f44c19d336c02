using System;
using System.Globalization;

namespace LanveRel.InformationSharing.Views.IndicatorDataEditor
{
    /// <summary>
    /// Captions of the value multipliers offered by the indicator editors (IndicatorData,
    /// IndicatorThreshold): "Thousands [1000]". The number in brackets is what
    /// GetValueFromMultiplierReperesentation reads back, so "None [1]" parses as 1 too.
    /// </summary>
    internal static class Common
    {
        private static readonly float[] _values = { 0.001f, 0.01f, 0.1f, 1f, 10f, 100f, 1000f, 10000f, 100000f, 1000000f };
        private static readonly string[] _names = { "Thousandths", "Hundredths", "Tenths", "Units", "Tens", "Hundreds", "Thousands", "Ten Thousands", "Hundred Thousands", "Millions" };

        public static string GetMultiplierReperesentation(float multiplier)
        {
            string number = multiplier.ToString(CultureInfo.InvariantCulture);
            for (int i = 0; i < _values.Length; i++)
            {
                if (_values[i] == multiplier)
                    return _names[i] + " [" + number + "]";
            }
            return "[" + number + "]";
        }

        /// <summary>
        /// The multiplier in the caption's brackets, or -1 when the text holds none.
        /// </summary>
        public static float GetValueFromMultiplierReperesentation(string text)
        {
            if (text == null)
                return -1;
            int start = text.LastIndexOf('[');
            int end = text.LastIndexOf(']');
            float value;
            if (start < 0 || end <= start + 1 ||
                !float.TryParse(text.Substring(start + 1, end - start - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return -1;
            return value;
        }
    }
}
