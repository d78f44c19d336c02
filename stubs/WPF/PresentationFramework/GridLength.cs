// Stand-in for WPF's grid lengths (PresentationFramework, System.Windows): GridLength (a pixel,
// star or Auto length) and GridLengthConverter, which reads and writes the text form ("Auto", "*",
// "2*", "120").
using System.ComponentModel;
using System.Globalization;

namespace System.Windows
{
    public enum GridUnitType
    {
        Auto = 0,
        Pixel = 1,
        Star = 2
    }

    public struct GridLength
    {
        readonly double _value;
        readonly GridUnitType _unitType;

        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            _value = type == GridUnitType.Auto ? 1.0 : value;
            _unitType = type;
        }

        public double Value { get { return _value; } }
        public GridUnitType GridUnitType { get { return _unitType; } }

        public static GridLength Auto
        {
            get { return new GridLength(1.0, GridUnitType.Auto); }
        }
    }

    public class GridLengthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s == null)
                return base.ConvertFrom(context, culture, value);
            s = s.Trim();
            if (string.Equals(s, "Auto", StringComparison.OrdinalIgnoreCase))
                return GridLength.Auto;
            if (s.EndsWith("*"))
            {
                string factor = s.Substring(0, s.Length - 1);
                return new GridLength(factor.Length == 0 ? 1.0 : double.Parse(factor, culture), GridUnitType.Star);
            }
            return new GridLength(double.Parse(s, culture), GridUnitType.Pixel);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string) || !(value is GridLength))
                return base.ConvertTo(context, culture, value, destinationType);
            var length = (GridLength)value;
            switch (length.GridUnitType)
            {
                case GridUnitType.Auto:
                    return "Auto";
                case GridUnitType.Star:
                    return length.Value == 1.0 ? "*" : length.Value.ToString(culture) + "*";
                default:
                    return length.Value.ToString(culture);
            }
        }
    }
}
