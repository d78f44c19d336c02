/*
 * Converts a RelationType to an int index and back for WPF bindings. Direct maps to 0 and every
 * other value maps to 1.
 */
namespace LanveRel.Abacus.UI.Diagram.Data
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using LanveRel.InformationSourceManager.Abacus.Model;

    /// <summary>
    /// RelationTypeConverter
    /// </summary>
    [ValueConversion(typeof(RelationType), typeof(int))]
    class RelationTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            RelationType t = (RelationType)value;

            // Any value other than Direct becomes 1, so Inverted converts to 1.
            return (t == RelationType.Direct)
                ? 0
                : 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int t = (int)value;

            // Only 0 gives Direct; 1 or any other integer gives Inverted.
            return (t == 0)
                ? RelationType.Direct
                : RelationType.Inverted;
        }

        #endregion
    }
}
