/*
 * A value converter and markup extension that negates a bool in both directions; any non-bool
 * input, including null, yields false rather than an error.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Prism.Dravovex
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class BoolReverser : MarkupExtension, IValueConverter
    {
        public static readonly BoolReverser Instance = new BoolReverser();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool)) return false;

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool)) return false;

            return !(bool)value;
        }

        /// <summary>
        /// Each XAML use gets the same static Instance rather than the object the parser created.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Instance;
        }

        #endregion
    }
}
