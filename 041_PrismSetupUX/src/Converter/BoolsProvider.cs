using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// This wrapper will help converting multiple bools to false/true
    /// </summary>
    public class BoolsProvider : IMultiValueConverter
    {
        // do it this way so that the class won't need to instantiate this ever!
        public static BoolsProvider AllTrueInstance = new BoolsProvider();

        /// <summary>
        ///   Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.</summary>
        /// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///   A converted value.If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty" />.<see cref="F:System.Windows.DependencyProperty.UnsetValue" />
        ///   indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" />
        ///   indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> or the default value.</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An empty or missing array is false, so "all true" never holds vacuously.
            if (values == null ||
                (values == DependencyProperty.UnsetValue) ||
                (values.Length < 1))
                return false;
            var valuesList = values.OfType<bool>().ToList();
            // Every value must be a bool: an UnsetValue or null entry makes the result false, as
            // does any false.
            if ((valuesList.Count < values.Length) || valuesList.Any(b => !b))
                return false;

            return true;
        }

        /// <summary>
        ///   Converts a binding target value to the source binding values.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///   An array of values that have been converted from the target value back to the source values.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
