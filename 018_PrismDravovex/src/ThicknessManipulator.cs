/*
 * Maps all four sides of a Thickness one by one: Multiplier times (side plus Delta), clamped to
 * [MinValue, MaxValue]. ConvertBack instead subtracts Delta and then divides by Multiplier, under
 * the same clamp. The constructors default to delta 0, multiplier 1 and bounds at the double
 * limits, so by default the clamp has no effect.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Prism.Dravovex
{   
   [ValueConversion(typeof(Thickness), typeof(Thickness))]
   public class ThicknessManipulator : IValueConverter
   {
      public ThicknessManipulator(double delta, double multiplier)
      {
         Delta = delta;
         Multiplier = multiplier;
         MaxValue = double.MaxValue;
         MinValue = double.MinValue;
      }
      
      public ThicknessManipulator(double delta) : this(delta, 1.0)
      {
      }
      
      public ThicknessManipulator() : this(0.0, 1.0)
      {
      }

      public double Multiplier
      {
         get;
         set;
      }
      
      public double MinValue
      {
         get;
         set;
      }
      
      public double MaxValue
      {
         get;
         set;
      }
      
      public double Delta
      {
         get;
         set;
      }

      private double ConvertCore(double d)
      {
         // Delta is added before scaling. With Delta 2, Multiplier 3 and a Left of 4, the result
         // is 3 * (4 + 2) = 18, and then MinValue and MaxValue limit it.
         return Math.Max(MinValue, Math.Min(MaxValue, Multiplier * (d + Delta)));
      }
      
      private double ConvertBackCore(double d)
      {
         return Math.Max(MinValue, Math.Min(MaxValue, (d - Delta) / Multiplier));
      }

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         Thickness th = (Thickness)value;
         return new Thickness(ConvertCore(th.Left), ConvertCore(th.Top), ConvertCore(th.Right), ConvertCore(th.Bottom));
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         Thickness th = (Thickness)value;
         return new Thickness(ConvertBackCore(th.Left), ConvertBackCore(th.Top), ConvertBackCore(th.Right), ConvertBackCore(th.Bottom));
      }

      /// <summary>
      /// Delta 0 and multiplier -1 negate every side. A margin of 5 becomes -5 in Convert, and
      /// ConvertBack turns it back into 5.
      /// </summary>
      public static readonly ThicknessManipulator Reverse = new ThicknessManipulator(0.0, -1.0);
   }
}
