/*
 * Rewrites the coordinates of a Point in a WPF binding and treats both directions alike. Convert
 * and ConvertBack both call ConvertCore, and ProvideValue returns the instance itself, so the
 * converter can be declared inline in XAML. First, a coordinate that is infinite or NaN is
 * replaced by its default. Then an override replaces the coordinate no matter what it held. NaN in
 * any of the four properties means "not set", and that is the state the constructor leaves.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Prism.Dravovex
{
   [ValueConversion(typeof(Point),typeof(Point))]
   [MarkupExtensionReturnType(typeof(IValueConverter))]
   public class PointManipulator : MarkupExtension, IValueConverter
   {
      public PointManipulator()
      {
         OverridenX = double.NaN;
         OverridenY = double.NaN;
         DefaultX = double.NaN;
         DefaultY = double.NaN;
      }

      private object ConvertCore(object value)
      {
         // The cast is unconditional: a boxed non-Point value throws InvalidCastException, and
         // null throws NullReferenceException.
         Point p = (Point)value;
         
         double x = p.X;
         double y = p.Y;
         
         // NOTE: DefaultXY are set from outside world,
         //       and are used here to fix up invalid source values

         if (double.IsInfinity(x) || double.IsNaN(x))
         {
            // While DefaultX is still NaN, a bad X passes through as is. With DefaultX 0, Point(∞,
            // 3) becomes (0, 3).
            if (!double.IsNaN(DefaultX))
            {
               x = DefaultX;
            }
         }
         if (double.IsInfinity(y) || double.IsNaN(y))
         {
            if (!double.IsNaN(DefaultY))
            {
               y = DefaultY;
            }
         }
         
         // NOTE: OverridenXY are set from outside world as well,
         //       and will be applied to source values as-is
         
         if (!double.IsNaN(OverridenX))
         {
            // Overrides run after defaults, so they win. With DefaultX 5 and OverridenX 10, a
            // source X of NaN ends up as 10.
            x = OverridenX;
         }
         if (!double.IsNaN(OverridenY))
         {
            y = OverridenY;
         }
         return new Point(x, y);
      }

      public double DefaultX
      {
         get;
         set;
      }
      
      public double DefaultY
      {
         get;
         set;
      }
      
      public double OverridenY
      {
         get;
         set;
      }
      
      public double OverridenX
      {
         get;
         set;
      }

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         return ConvertCore(value);
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         return ConvertCore(value);
      }

      public override object ProvideValue(IServiceProvider serviceProvider)
      {
         return this;
      }
   }
}
