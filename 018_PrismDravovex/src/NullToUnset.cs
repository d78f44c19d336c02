/*
 * Passes every binding value through unchanged except null, which becomes
 * DependencyProperty.UnsetValue; it works as a XAML markup extension and also through the shared
 * Instance.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Prism.Dravovex
{
   [ValueConversion(typeof(object), typeof(object))]
   public class NullToUnset : MarkupExtension, IValueConverter
   {
      public static readonly NullToUnset Instance = new NullToUnset();
      
      public override object ProvideValue(IServiceProvider serviceProvider)
      {
         return this;
      }

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         if (value == null)
         {
            // Returning UnsetValue makes the binding use its FallbackValue if one is set,
            // otherwise the target property's default value.
            return DependencyProperty.UnsetValue;
         }
         return value;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         return value;
      }
   }
}
