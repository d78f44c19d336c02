/*
 * Sorts a bound sequence through Collections.Sort, using the property named in PropertyName. The
 * converter is one-way: ConvertBack throws NotSupportedException. ProvideValue returns the
 * instance, so XAML can declare it inline.
 */
using System;
using System.Collections;
using System.Windows;
using Prism.Runtime.Base.Tools;
using System.Windows.Data;
using System.Windows.Markup;

namespace  Prism.Dravovex
{
   [ValueConversion(typeof(IEnumerable),typeof(IEnumerable))]
   [MarkupExtensionReturnType(typeof(IValueConverter))]
   public class SortingConverter : MarkupExtension, IValueConverter
   {
      public SortingConverter()
      {
      }

      public string PropertyName
      {
         get;
         set;
      }

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         // Null, UnsetValue and an empty PropertyName return the value untouched, so nothing is
         // sorted while the binding is unresolved or the converter isn't configured. Any other
         // value must be an IEnumerable, or the cast throws.
         if (value == null || value == DependencyProperty.UnsetValue || string.IsNullOrEmpty(this.PropertyName))
         {
            return value;
         }
         return Collections.Sort((System.Collections.IEnumerable)value, this.PropertyName);
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         throw new NotSupportedException();
      }

      public override object ProvideValue(IServiceProvider serviceProvider)
      {
         return this;
      }
   }
}
