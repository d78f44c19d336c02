/*
 * Passes a non-blank header value through unchanged. Null, unset or whitespace-only values are
 * replaced by the branded "requesting logs" title.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class StartEntryHeaderProvider : IValueConverter
    {
        public static StartEntryHeaderProvider Instance = new StartEntryHeaderProvider();
        #region ctor
        #endregion ctor

        #region IValueConverter
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Blankness is tested on the value's ToString() text, but the original object, not its
            // string, is returned.
            if (value == null || value == DependencyProperty.UnsetValue || String.IsNullOrWhiteSpace(value.ToString())) return BrandStringFormatter.Convert(Logs.Title_requestingLogs, Brand.Brand_rennetia);
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion IValueConverter
    }
}
