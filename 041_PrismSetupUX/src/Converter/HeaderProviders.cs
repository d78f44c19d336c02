using Prism.Setup.UX.Resources.Localized;
using Prism.Setup.UX.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// This will provide invalid port header
    /// </summary>
    public class InvalidPortHeaderProvider : IMultiValueConverter
    {
        // do it this way so that the class won't need to instantiate this ever!
        public static InvalidPortHeaderProvider Instance = new InvalidPortHeaderProvider();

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
            // Returns null when the port is acceptable, otherwise a localized reason, checked in
            // this order: empty, not numeric, negative, too big, in use.
            if ((values == null) || (values == DependencyProperty.UnsetValue))
                return null;

            AdvancedViewModel vm = values.OfType<AdvancedViewModel>().FirstOrDefault();
            if (vm == null)
                return null;

            if (String.IsNullOrWhiteSpace(vm.PortText))
                return Custom.portEmpty;                

            int port = -1;
            if (!Int32.TryParse(vm.PortText, out port))
                return Custom.portNotNumeric;
            // Zero passes these checks, even though PortProvider treats it as invalid.
            if (port < 0)
                return Custom.portNegative;
            // 65535 itself is rejected here, and the message shows the limit with group separators
            // from the current culture.
            if (port >= 0xFFFF)
                return String.Format(Custom.portToBig, 0xFFFF.ToString("N0"));
            // IsPortUsed is only consulted once the text is a number within range.
            if (vm.IsPortUsed)
                return Custom.portInUse;

            return null;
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

    /// <summary>
    /// This will provide invalid website header
    /// </summary>
    public class InvalidWebsiteHeaderProvider : IMultiValueConverter
    {
        // do it this way so that the class won't need to instantiate this ever!
        public static InvalidWebsiteHeaderProvider Instance = new InvalidWebsiteHeaderProvider();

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
            // Input without an AdvancedViewModel gives an empty string, unlike the port provider,
            // which gives null.
            if ((values == null) || (values == DependencyProperty.UnsetValue))
                return String.Empty;
            AdvancedViewModel vm = values.OfType<AdvancedViewModel>().FirstOrDefault();
            if (vm == null)
                return String.Empty;

            if (String.IsNullOrWhiteSpace(vm.WebsiteName))
                return Custom.websiteEmpty;

            // Any non-blank name yields the in-use text, so the binding is expected to show this
            // only when the name has already been judged invalid.
            return Custom.websiteUsed;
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
