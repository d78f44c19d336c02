/*
 * Value converter that negates a Boolean in both directions; a single shared Instance is exposed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class BoolTransposer : IValueConverter
    {
        public static readonly BoolTransposer Instance = new BoolTransposer();

        #region ctor
        #endregion ctor

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unset binding value gives false rather than a negated default.
            if (value == DependencyProperty.UnsetValue) return false;
            // The value is unboxed to Boolean, so null or any non-Boolean value throws here.
            return !(Boolean)(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation is its own inverse, so converting back simply negates again.
            return Convert(value, targetType, parameter, culture);
        }
        #endregion
    }
}
