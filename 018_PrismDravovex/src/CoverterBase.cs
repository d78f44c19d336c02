using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Prism.Dravovex
{
    /// <summary>
    /// Base for converters that are also markup extensions and can be chained. InputConverter runs
    /// first on the way to the target and last on the way back, so the chain unwinds in reverse.
    /// </summary>
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class CoverterBase : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Gets or sets the input converter.
        /// </summary>
        /// <value>The input converter.</value>
        public IValueConverter InputConverter { get; set; }
        #region IValueConverter


        /// <summary>
        /// When overridden in a derived class, modifies the specified value and returns a usable value to the caller.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>An object that represents the modified rendering of the given <paramref name="value"/>, specified by <paramref name="parameter"/> and meant to be delivered as <paramref name="targetType"/>.</returns>
        protected virtual Object ConvertCore(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Passes the value through unchanged. Without an override, the class only wraps
            // InputConverter.
            return value;
        }

        /// <summary>
        /// When overridden in a derived class, modifies the specified value and returns a usable value to the original source item.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>An object that represents the modified rendering of the given <paramref name="value"/>, specified by <paramref name="parameter"/> and meant to be delivered as <paramref name="targetType"/>.</returns>
        protected virtual Object ConvertBackCore(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Modifies the specified value and returns a usable value to the caller.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>An object that represents the modified rendering of the given <paramref name="value"/>, specified by <paramref name="parameter"/> and meant to be delivered as <paramref name="targetType"/>.</returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Example: with InputConverter A and a subclass step B, Convert returns B(A(value))
            // and ConvertBack returns A-back(B-back(value)). Both steps get the same targetType,
            // parameter and culture. So A sees the final target type, not the type B expects.
            if (InputConverter != null)
            {
                value = InputConverter.Convert(value, targetType, parameter, culture);
            }
            return ConvertCore(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Modifies the specified value and returns a usable value to the original source item.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>An object that represents the modified rendering of the given <paramref name="value"/>, specified by <paramref name="parameter"/> and meant to be delivered as <paramref name="targetType"/>.</returns>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The derived step is undone first because Convert applied it last.
            value = ConvertBackCore(value, targetType, parameter, culture);
            if (InputConverter != null)
            {
                value = InputConverter.ConvertBack(value, targetType, parameter, culture);
            }
            return value;
        }
        #endregion

        /// <summary>
        /// Markup extension implementation.
        /// Returns this instance.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns></returns>
        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning the instance itself lets a converter written in XAML be used directly
            // wherever an IValueConverter is expected. Each usage in markup yields its own
            // configured object.
            return this;
        }
    }
}
