/*
 * Maps trace levels to localized descriptions and back. Convert reads an Int32 and returns the
 * matching text, or an empty string for unknown numbers. ConvertBack compares a string against
 * those same texts. Any unmatched or missing text falls back to Minimal.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager.Abacus;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class TraceLevelDescriptionConverter : IValueConverter
    {
        public static readonly TraceLevelDescriptionConverter Instance = new TraceLevelDescriptionConverter();
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return String.Empty;
            
            // The value is unboxed as Int32 before becoming a TraceLevels value. A number that is
            // not a defined level reaches the default branch and yields an empty string.
            var status = (PublishSessionLogEntry.TraceLevels)Enum.ToObject(typeof(PublishSessionLogEntry.TraceLevels), (Int32)value);
            switch (status)
            {
                case PublishSessionLogEntry.TraceLevels.Minimal:
                    return Logs.TraceLevel_Minimal;
                case PublishSessionLogEntry.TraceLevels.Normal:
                    return Logs.TraceLevel_Normal;
                case PublishSessionLogEntry.TraceLevels.Detailed:
                    return Logs.TraceLevel_Detailed;
                case PublishSessionLogEntry.TraceLevels.Diagnostic:
                    // The Diagnostic text comes from the resource named TraceLeve_Diagnostic, and
                    // ConvertBack checks that same name.
                    return Logs.TraceLeve_Diagnostic;
                case PublishSessionLogEntry.TraceLevels.Full:
                    return Logs.TraceLevel_Full;
                default:
                    return String.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or unset value becomes Minimal, not an error.
            if (value == null || value == DependencyProperty.UnsetValue) return PublishSessionLogEntry.TraceLevels.Minimal;
            // The value is cast to String, so a non-string value throws here.
            var description = (String) value;
            // Matching is an exact, case-sensitive comparison with the current localized text.
            // Round-tripping Detailed through Convert and ConvertBack returns Detailed, while any
            // other text falls through to Minimal.
            if (description.Equals(Logs.TraceLevel_Minimal)) return PublishSessionLogEntry.TraceLevels.Minimal;
            if (description.Equals(Logs.TraceLevel_Normal)) return PublishSessionLogEntry.TraceLevels.Normal;
            if (description.Equals(Logs.TraceLevel_Detailed)) return PublishSessionLogEntry.TraceLevels.Detailed;
            if (description.Equals(Logs.TraceLeve_Diagnostic)) return PublishSessionLogEntry.TraceLevels.Diagnostic;
            if (description.Equals(Logs.TraceLevel_Full)) return PublishSessionLogEntry.TraceLevels.Full;
            return PublishSessionLogEntry.TraceLevels.Minimal;
        }
        #endregion IValueConverter Members
    }
}
