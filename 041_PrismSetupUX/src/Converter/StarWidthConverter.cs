using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter
{
    public class StarWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ListView listview = value as ListView;
            // The result depends on the explicit Width of the ListView; an auto width (NaN) makes
            // the result NaN.
            double tempWidth = listview.Width;
            GridView gridview = listview.View as GridView;
            for (int iCounter = 0; iCounter < gridview.Columns.Count; iCounter++)
            {
                //We do not want to account for the width offset of the column that will stretch out
                if (double.IsNaN(gridview.Columns[iCounter].Width))
                    continue;
                tempWidth -= gridview.Columns[iCounter].Width;
            }
            
            //To prevent the horizontal scrollbar from appearing.
            return tempWidth - 5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
