using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.Diagram
{
    /// <summary>
    /// Multi-binding converter for the log view. It expects at least four values. Values 0 and 1
    /// must be booleans, and value 2 is never read.
    /// </summary>
    public class LogViewVisibilityProvider : IMultiValueConverter
    {
        #region Singleton

        /// <summary>
        /// Gets the singleton instance of the <see cref="LogViewVisibilityProvider"/> class.
        /// </summary>
        public static readonly LogViewVisibilityProvider Instance = new LogViewVisibilityProvider ();
        #endregion



        #region IMultiValueConverter Members

        /// <summary>
        /// Computes the visibility of the log view.
        /// </summary>
        /// <param name="value">The values.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert (object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // The log view is shown only when value 0 is true, value 1 is false and value 3 is not
            // null.
            if (!(bool) value[0])
                return Visibility.Collapsed;

            if ((bool) value[1])
                return Visibility.Collapsed;

            if (value[3] == null)
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        /// <summary>
        /// Back-converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <exception cref="NotImplementedException"></exception>
        public object[] ConvertBack (object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            // The conversion is one-way only.
            throw new NotImplementedException ();
        }
        #endregion
    }
}
