/*
 * Maps boolean binding values to WPF Visibility. A single bool shows or collapses an element, and
 * a set of bound values shows it when at least one of them is true. Both converters work one way
 * only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// One shared instance, so bindings can refer to it instead of creating their own
        /// converter.
        /// </summary>
        public static readonly BoolToVisibilityConverter Instance = new BoolToVisibilityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-bool input, including null, throws instead of falling back to a default
            // visibility.
            if (!(value is bool))
                throw new InvalidOperationException();

            if ((bool)value)
                return Visibility.Visible;

            // False maps to Collapsed rather than Hidden, so the element also gives up its layout
            // space.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class MultiBooleanToVisibilityConverter : IMultiValueConverter
    {
        public static readonly MultiBooleanToVisibilityConverter Instance =
            new MultiBooleanToVisibilityConverter();

        public object Convert(object[] values, Type targetType,
                              object parameter, CultureInfo culture)
        {
            // Returns Visible at the first true entry. Null, DependencyProperty.UnsetValue and
            // non-bool entries count as false, so {UnsetValue, false, true} gives Visible, while
            // an empty array gives Collapsed.
            for (int i = 0; i < values.Length; i++)
            {
                if (null != values[i] &&
                    DependencyProperty.UnsetValue != values[i] &&
                    values[i] is bool &&
                    (bool)values[i])
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                                    object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
