using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Prism.Dravovex
{
    [ValueConversion(typeof(String), typeof(Visibility))]
    public class EmptyStringCollapser : IValueConverter
    {
        /// <summary>
        /// The converter holds no state, so this one instance can serve every binding.
        /// </summary>
        public static readonly EmptyStringCollapser Instance = new EmptyStringCollapser();

        #region IValueConverter implementation
        /// <summary>
        /// Modifies the specified value and returns a usable value to the caller.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>An object that represents the modified rendering of the given
        /// <paramref name="value"/>, specified by <paramref name="parameter"/> and
        /// meant to be delivered as <paramref name="targetType"/>.</returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Null, UnsetValue and any value whose ToString is empty or whitespace collapse. So "
            // " collapses, while 0 or false stay visible, since their text is "0" and "False".
            if (value == null || value == DependencyProperty.UnsetValue || String.IsNullOrWhiteSpace(value.ToString()))
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }


        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
