using Prism.Setup.UX.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// Multi-value converter that is true only on a 32-bit operating system reported as Windows XP
    /// or lower, and only when no bound bool is false.
    /// </summary>
    public class IsXp32 : IMultiValueConverter
    {
        /// <summary>
        /// Shared instance so bindings can refer to it statically instead of creating their own
        /// converter.
        /// </summary>
        public static IsXp32 Instance = new IsXp32();
    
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
            // This value is read but never used; the OS check goes through
            // InstallationViewModel.IsWinXPOrLower.
            var os = Environment.OSVersion;
            // Any system newer than XP, or any 64-bit system, gives false whatever the bound
            // values are.
            if (!InstallationViewModel.IsWinXPOrLower() || Environment.Is64BitOperatingSystem)
                return false;

            // Non-bool values, including UnsetValue, are ignored by OfType, so an empty or unset
            // binding still counts as all true.
            if (values.OfType<bool>().Any(b => !b))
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
            // Hands the same target value back to every source binding, one entry per requested
            // type.
            return Array.ConvertAll(targetTypes, (t) => { return value; });
        }
    }
}
