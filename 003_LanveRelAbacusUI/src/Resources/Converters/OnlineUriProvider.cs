/*
 * Ignores its input and returns a Uri built from the localized Misc.resx_online string, so XAML
 * can bind a link target to that resource. It converts one way only.
 */
using System;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class OnlineUriProvider : IValueConverter
    {
        #region +Public+

        public static OnlineUriProvider Instance = new OnlineUriProvider();

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A new Uri is created on every call. The resource text must parse as an absolute URI,
            // or the constructor throws UriFormatException.
            return new Uri(Misc.resx_online);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
