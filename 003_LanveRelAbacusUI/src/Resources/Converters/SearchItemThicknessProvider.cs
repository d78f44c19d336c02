/*
 * Computes a search item's border thickness from a bool binding. Left and right are always
 * DEFAULT_THICK, which is 1. Tables also get a top edge, and the bottom edge appears only when the
 * bound value is true. TableInstance and ColumnInstance fix the element type at construction, so
 * XAML chooses the behaviour by choosing the instance.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class SearchItemThicknessProvider : IValueConverter
    {
        #region +Public+

        public const double DEFAULT_THICK = 1;
        /// <summary>
        /// These instances are static, and ElementType has a public setter, so changing it on a
        /// shared instance affects every binding that uses it.
        /// </summary>
        public static SearchItemThicknessProvider TableInstance = new SearchItemThicknessProvider(ElementTypes.Table);
        public static SearchItemThicknessProvider ColumnInstance = new SearchItemThicknessProvider(ElementTypes.Column);

        public enum ElementTypes
        {
            Table,
            Column
        }

        #endregion

        #region +Constructor+

        public SearchItemThicknessProvider(ElementTypes eType)
        {
            ElementType = eType;
        }

        #endregion

        #region +Private+

        private ElementTypes _elementType;

        public ElementTypes ElementType
        {
            get { return _elementType; }
            set { _elementType = value; }
        }

        #endregion

        #region IValueConverter Members

        public Thickness DefaultThickness
        {
            get
            {
                // The order is left, top, right, bottom, giving (1, 0, 1, 0).
                return new Thickness(DEFAULT_THICK, 0, DEFAULT_THICK, 0);
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing value gives only the side edges, whatever the element type.
            if (value == null || value == DependencyProperty.UnsetValue)
                return DefaultThickness;

            Thickness toReturn = DefaultThickness;

            //Handle table's top
            if (ElementType == ElementTypes.Table)
            {
                // For tables, Top is set to 1, which closes the top edge.
                toReturn.Top = DEFAULT_THICK;
            }

            //Handle height
            if ((bool)value)
                toReturn.Bottom = DEFAULT_THICK;

            // For example, TableInstance with true returns (1, 1, 1, 1) and ColumnInstance with
            // false returns (1, 0, 1, 0). A non-bool value makes the (bool) cast above throw.
            return toReturn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
