/*
 * Gives search items a margin based on their type. A TableViewModel gets a top margin of
 * DEFAULT_TABLE_TOP, which is 6, with the other sides at zero; anything else gets a zero margin.
 * The converter is stateless and one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Diagram.ViewModels;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class SearchItemMarginProvider : IValueConverter
    {
        #region +Public+

        public static SearchItemMarginProvider Instance = new SearchItemMarginProvider();

        /// <summary>
        /// Top spacing, in WPF device-independent units, placed above table items.
        /// </summary>
        public const double DEFAULT_TABLE_TOP = 6;
        public const double DEFAULT_LEFT = 0;
        public const double DEFAULT_TOP = 0;
        public const double DEFAULT_RIGHT = 0;
        public const double DEFAULT_BOTTOM = 0;

        #endregion

        #region IValueConverter Members

        public Thickness DefaultMargin
        {
            get
            {
                return new Thickness(0, 0, 0, 0);
            }
        }

        public Thickness TableMargin
        {
            get
            {
                // Thickness is a struct, so setting Top changes only this local copy. The result
                // is (0, 6, 0, 0).
                Thickness toReturn = DefaultMargin;
                toReturn.Top = DEFAULT_TABLE_TOP;

                return toReturn;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, unset and non-table values, such as column items, all get the zero margin.
            if (value == null || value == DependencyProperty.UnsetValue || !(value is TableViewModel))
                return DefaultMargin;

            return TableMargin;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
