/*
 * Converts a WPF Color into the matching entry of a BindableColor collection, and converts an
 * entry back to its Color, so a list-based color picker can show any incoming color. Convert
 * changes the collection itself: a color not yet in the list is added at the front before the
 * lookup. Because of this, every binding that shares one instance, such as BasicInstance built
 * over a BasicColors collection, sees colors that earlier conversions added.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Prism.Applications.Desktop.Common.Resources;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Styles
{
    public class ColorToBindableColorConverter : IValueConverter
    {
        private BindableCollection<BindableColor> _colors;

        public ColorToBindableColorConverter()
            : this(new BasicColors())
        {
        }
        public ColorToBindableColorConverter(BindableCollection<BindableColor> colors)
        {
            Colors = colors;
        }

        public BindableCollection<BindableColor> Colors
        {
            get { return _colors; }
            set { _colors = value; }
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue || value == null)
                return null;
            // Precondition: a non-null value must be a boxed Color, or the cast throws.
            Color color = (Color)value;
            
            // Example: #FF123456 is not in the list, so it is inserted at index 0 and named by
            // Color.ToString(), which gives "#FF123456". The lookup below then finds it.
            if (!Colors.Any(c => c.Color == color))
                Colors.Insert(0, new BindableColor(color, color.ToString()));

            return Colors.FirstOrDefault(bc => bc.Color == color);
            
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue || value == null)
                return null;
            // Precondition: value must be a BindableColor.
            return (value as BindableColor).Color;
        }

        public static ColorToBindableColorConverter BasicInstance = new ColorToBindableColorConverter();
    }
}
