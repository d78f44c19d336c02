using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Prism.Setup.UX.Branding
{
    /// <summary>
    /// Multi-binding converter that formats a localized text: the format comes from the converter
    /// parameter, or else from the first bound value, and the (other) bound values fill its places.
    /// </summary>
    public class BrandStringProvider : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
                return string.Empty;

            string format = parameter as string;
            object[] args = values;
            if (format == null)
            {
                format = values[0] as string;
                args = values.Skip(1).ToArray();
            }

            return BrandTools.Convert(format, args);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
