/*
 * Converts both ways between ConflictModes values and their localized labels. Ignore is the
 * fallback in both directions for null, UnsetValue, or anything that does not match.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using static Prism.Service.Migration.PublishDashboard;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    using Prism.Applications.Desktop.Common.Resources.Localized;

    public class ConflictModeToDisplay : IValueConverter
    {
        public static ConflictModeToDisplay Instance = new ConflictModeToDisplay();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return Publish.conflict_ignore;
            // An enum value without a case here is shown as the ignore label.
            switch ((ConflictModes)value)
            {
                case ConflictModes.Ignore: return Publish.conflict_ignore;
                case ConflictModes.Merge: return Publish.conflict_merge;
                case ConflictModes.Override: return Publish.conflict_override;
                default: return Publish.conflict_ignore;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return ConflictModes.Ignore;
            var str = (string)value;
            // Labels are compared by exact string equality with the current resource text, so any
            // other string, including one differing only in case, maps back to Ignore.
            if (Publish.conflict_ignore.Equals(value)) return ConflictModes.Ignore;
            if (Publish.conflict_merge.Equals(value)) return ConflictModes.Merge;
            if (Publish.conflict_override.Equals(value)) return ConflictModes.Override;
            return ConflictModes.Ignore;
        }
    }
}
