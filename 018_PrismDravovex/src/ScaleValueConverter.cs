namespace Prism.Dravovex
{
    using System;
    using System.Windows;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Windows.Data;
    using System.Globalization;

    /// <summary>
    /// Center of scale manipulations convert
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class ScaleValueConverter : IValueConverter
    {
        #region Public Methods

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Halves the bound size to get a scale center; e.g. a width of 300 gives 150.
            return (double)value / 2d;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Inverse of Convert: doubling brings a center back to the full size.
            return (double)value * 2d;
        }

        #endregion Public Methods
    }
}
