/*
 * WPF value converters that adapt view-model values for bindings. Zero-based page indexes are
 * shown one-based, booleans and row counts become Visibility values, and action severities become
 * translucent brushes. Converters.GetConverter is a small factory keyed by an enum, and two of the
 * converters also expose a shared static Instance for reuse. Each Convert unboxes its input
 * directly, so a value of the wrong boxed type throws rather than being coerced.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel;
using System.Windows.Data;
using System.Windows.Media;

namespace LanveRel.Abacus.UI.TableEditor.TableEditor.View
{
    public class Converters
    {
        public enum ConverterTypes
        {
            PageIndexConverter
        }

        /// <summary>
        /// Builds a new converter on every call. Any enum value without a case yields null, so
        /// callers must check the result before using it.
        /// </summary>
        public static IValueConverter GetConverter(ConverterTypes type)
        {
            switch (type)
            {
                case ConverterTypes.PageIndexConverter:
                    return new PageIndexConverter();
                default:
                    return null;
            }
        }
    }

    public class PageIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int; null or any other boxed type makes this unboxing cast
            // throw. Example: 0 becomes 1 and 4 becomes 5, while -3 becomes -1.
            var explicitIndex = (int)value;

            if (explicitIndex < 0)
                return -1;

            return explicitIndex + 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: 5 goes back to 4. Visible 0 gives -1 through the subtraction, the same as
            // any negative input, so 0 and -2 both map to -1.
            var visibleIndex = (int)value;

            if (visibleIndex < 0)
                return -1;

            return visibleIndex - 1;
        }
    }

    public class BoolToCollapsedConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null also fails this check, so anything other than a boxed bool throws
            // ArgumentException instead of falling back to a default visibility.
            if (!(value is Boolean))
                throw new ArgumentException("Visibility conversion argument is incompatible.");

            if ((bool)value)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var vizibility = (Visibility)value;
            // Hidden and Collapsed both read as false, and a value outside the enum falls through
            // to the final false. A null value makes the unboxing cast throw.
            switch (vizibility)
            {
                case Visibility.Hidden:
                case Visibility.Collapsed:
                    return false;
                case Visibility.Visible:
                    return true;
            }

            return false;
        }

        #endregion
    }

    public class RowCountToVisibilityConverter : IValueConverter
    {
        public static readonly RowCountToVisibilityConverter Instance = new RowCountToVisibilityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null count hides the element. Otherwise the value must be a boxed long, since
            // unboxing a boxed int here throws. Zero and positive counts show the element, so a
            // known but empty table stays visible.
            if (value == null)
                return Visibility.Collapsed;

            if ((long)value < 0)
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class SeverityToColorConverter : IValueConverter
    {
        public static readonly SeverityToColorConverter Instance = new SeverityToColorConverter();

        /// <summary>
        /// Every call creates a new brush and sets its opacity to 0.56, so even red and green stay
        /// partly see-through. None and any undefined severity value both give transparent.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var severity = (vmTableEditorBase.ActionSeverityType) value;
            SolidColorBrush retVal;
            switch (severity)
            {
                case vmTableEditorBase.ActionSeverityType.None:
                    retVal = new SolidColorBrush(Colors.Transparent);
                    break;
                case vmTableEditorBase.ActionSeverityType.Information:
                    retVal = new SolidColorBrush(Colors.Yellow);
                    break;
                case vmTableEditorBase.ActionSeverityType.Warning:
                    retVal = new SolidColorBrush(Colors.OrangeRed);
                    break;
                case vmTableEditorBase.ActionSeverityType.Error:
                    retVal = new SolidColorBrush(Colors.Red);
                    break;
                case vmTableEditorBase.ActionSeverityType.Success:
                    retVal = new SolidColorBrush(Colors.Green);
                    break;
                default:
                    retVal = new SolidColorBrush(Colors.Transparent);
                    break;
            }
            retVal.Opacity = 0.56;
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
