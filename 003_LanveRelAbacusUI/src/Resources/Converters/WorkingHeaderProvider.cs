/*
 * Chooses the localized header text from a bool: true gives Logs.WorkingFor and false gives
 * Logs.WorkedFor. The converter is stateless and one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class WorkingHeaderProvider : IValueConverter
    {
        #region +Public+

        public static WorkingHeaderProvider Instance = new WorkingHeaderProvider();

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is bool))
                return Logs.WorkingFor;

            // Only an actual bool reaches this line, because null, unset and any other type return
            // WorkingFor above.
            return ((bool)value ? Logs.WorkingFor : Logs.WorkedFor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
