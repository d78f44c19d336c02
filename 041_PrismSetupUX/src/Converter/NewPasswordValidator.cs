using Prism.Setup.UX.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// Converts the state of the new user password related items
    /// to a valid or not valid state.
    /// </summary>
    public class NewPasswordValidator : IMultiValueConverter
    {
        // we do it this way so that the view won't need to instantiate this ever!
        public static NewPasswordValidator Instance = new NewPasswordValidator();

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
            // The inputs need at least one string, at least one bool with none false, and a
            // RegistrationState whose first occurrence is NewUser; otherwise the error state is
            // off. Comparing the array with UnsetValue never matches, because UnsetValue is not an
            // array.
            if (values == null ||
                (values == DependencyProperty.UnsetValue) ||
                (values.OfType<string>().Count() == 0) ||
                (values.OfType<bool>().Count() == 0) ||
                (values.OfType<bool>().Any(b => !b)) ||
                (values.OfType<RegistrationState>().Count() == 0) ||
                (values.OfType<RegistrationState>().First() != RegistrationState.NewUser))
                return false;

            // Only the first string among the bound values is checked, so the order of string
            // bindings matters.
            string str = values.OfType<string>().First();
            if (String.IsNullOrWhiteSpace(str)) // not valid (Error)
                return false;

            // True means the error is shown: a non-blank password shorter than 8 characters, for
            // example 7 characters gives true and 8 gives false.
            if (str.Length < 8)
                return true;

            return false;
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
