/*
 * Multi-binding converter that passes its bound string values to the runtime brand-string
 * formatter and yields an empty string until every binding has produced a value.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Data;

namespace Prism.Dravovex.Branding
{
    public class BrandStringFormatter : IMultiValueConverter
    {
        public static BrandStringFormatter Instance = new BrandStringFormatter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any null or unset input, such as a binding that is still resolving, returns
            // String.Empty; non-string values pass this check but are then dropped by OfType.
            if (values == null || values.Any(v => v == null || v == DependencyProperty.UnsetValue))
            {
                return String.Empty;
            }
            return Runtime.Base.Branding.BrandStringFormatter.Convert(values.OfType<string>().ToArray());
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
