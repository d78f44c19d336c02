using Prism.Setup.UX.Branding;
using Prism.Setup.UX.Resources.Localized;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// This will convert a given flag to the finish screen title
    /// </summary>
    public class FinishTitleProvider : IValueConverter
    {
        // we do it this way so that the view won't need to instantiate this ever!
        public static FinishTitleProvider Instance = new FinishTitleProvider();

        /// <summary>
        ///   Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.</summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///   A converted value.If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty" />.<see cref="F:System.Windows.DependencyProperty.UnsetValue" />
        ///   indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" />
        ///   indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> or the default value.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-bool input falls back to the no-apps title with the plain brand name.
            if (value == null || (value == DependencyProperty.UnsetValue) || !(value is bool))
                return BrandTools.Convert(Completed.title_no_apps, Brand.brand); 

            if ((bool)value)
            {                
                // True selects the apps title, formatted with the company brand rather than the
                // product brand.
                return BrandTools.Convert(Completed.title_apps, Brand.brand_company);
            }

            return BrandTools.Convert(Completed.title_no_apps, Brand.brand);
        }

        /// <summary>
        ///   Converts a binding target value to the source binding values.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///   A converted value. If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty" />.<see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" /> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> or the default value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
