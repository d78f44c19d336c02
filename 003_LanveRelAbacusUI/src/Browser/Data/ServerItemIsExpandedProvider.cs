using System;
using System.Windows.Data;


namespace LanveRel.Abacus.UI.Browser.Data
{
    /// <summary>
    /// Passes the expanded state of a server item through in both directions.
    /// </summary>
    public class ServerItemIsExpandedProvider : IMultiValueConverter
    {
        /// <summary>
        /// Returns the first value as the expanded state.
        /// </summary>
        /// <param name="value">The bound values.</param>
        /// <param name="targetType">Target Type.</param>
        /// <param name="parameter">The parameters.</param>
        /// <param name="culture">The culture info.</param>
        /// <returns>Converted value.</returns>
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws if the bound value is null or not a bool.
            return (bool)value[0];
        }

        /// <summary>
        /// Returns the expanded state as the single source value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Types of the targets.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Source values.</returns>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns a single-element array, so only the first binding in the multi-binding is
            // written back.
            return new object[] { (bool)value };
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static readonly ServerItemIsExpandedProvider Instance = new ServerItemIsExpandedProvider();
    }
}
