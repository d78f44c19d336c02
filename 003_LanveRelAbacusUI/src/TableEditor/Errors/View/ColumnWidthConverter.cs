/*
 * Converts a Boolean binding value into a column width: true gives Double.NaN, which WPF sizes
 * automatically, and false gives zero, which collapses the column.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace LanveRel.Abacus.UI.TableEditor.Errors.View
{
    public class ColumnWidthConverter : IValueConverter
    {
        #region IValueConverter Members

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast requires a boxed Boolean; null or any other type throws here
            // instead of producing a width.
            if ((Boolean)value)
                return Double.NaN;
            else
                return 0d;
        }


        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotFiniteNumberException();
        }

        #endregion
    }
}
