using System;
using System.Windows;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// This will help splitting between int variables and ui with strings for ports TextBox
    /// </summary>
    public class PortProvider : IValueConverter
    {
        #region INVALID
        /// <summary>
        /// Defines the negative port value denoting that it is invalid
        /// </summary>
        public const int INVALID = -1;
        #endregion

        #region IsValid
        /// <summary>
        /// Determines whether [is valid] [the specified port].
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns><c>true</c> if [is valid] [the specified port]; otherwise, <c>false</c>.</returns>
        public bool IsValid(int port)
        {                                            
            // Zero and negative values are invalid; the check against INVALID is already covered
            // by port > 0.
            return (port != INVALID && port > 0);
        }
        #endregion

        #region IsInvalid
        /// <summary>
        /// Determines whether [is invalid] [the specified port].
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns><c>true</c> if [is invalid] [the specified port]; otherwise, <c>false</c>.</returns>
        public bool IsInvalid(int port)
        {
            return !IsValid(port);
        }
        #endregion

        // do it this way so that the view won't need to instantiate this ever!
        public static PortProvider Instance = new PortProvider();

        /// <summary>
        /// Converts int to string or an emty string for invalid port (which is by default)
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed int is assumed; a non-int value here throws InvalidCastException. Zero or
            // negative ports show as an empty text box.
            if (value == null || (value == DependencyProperty.UnsetValue) || ((int)value) <= 0)
                return string.Empty;

            return value.ToString();
        }

        /// <summary>
        /// Converts empty string to 0 (port) or string to int
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Blank or unparsable text becomes INVALID (-1), not 0, so IsValid rejects it.
            // Out-of-range numbers such as 70000 still parse and are returned as they are.
            if (value == null || (value == DependencyProperty.UnsetValue) || string.IsNullOrWhiteSpace(value.ToString()))
                return INVALID;

            int retVal = -1;
            if (!int.TryParse(value.ToString(), out retVal))
                return INVALID;

            return retVal;
        }
    }
}
