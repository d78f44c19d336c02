/*
 * Converts between bool and Visibility for bindings. A mode chooses whether true or false is the
 * value that collapses the element, and a shared static instance exists for each mode. Null or
 * unset input is treated like false, and ConvertBack reverses the mapping, treating Hidden the
 * same as Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class BoolCollapser : IValueConverter
    {
        /// <summary>
        /// CollapseTrue hides the element when the value is true; CollapseFalse hides it when the
        /// value is false.
        /// </summary>
        public enum ValueMode
        {
            CollapseTrue,
            CollapseFalse 
        }

        private ValueMode _valueMode;

        public BoolCollapser(ValueMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// Shared by reference, so setting Mode on one of these changes it for every binding that
        /// uses it.
        /// </summary>
        public static BoolCollapser CollapseTrueInstance = new BoolCollapser(ValueMode.CollapseTrue);
        public static BoolCollapser CollapseFalseInstance = new BoolCollapser(ValueMode.CollapseFalse);

        public ValueMode Mode
        {
            get
            {
                return _valueMode;
            }

            set
            {
                _valueMode = value;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or unset is handled like false: CollapseFalse collapses the element and
            // CollapseTrue shows it.
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                switch (Mode)
                {
                    case ValueMode.CollapseFalse:
                        return Visibility.Collapsed;
                    case ValueMode.CollapseTrue:
                        return Visibility.Visible;
                    default:
                        return Visibility.Collapsed;
                }
            }

            // Any non-null value that is not a bool throws InvalidCastException here.
            var boolValue = (bool)value;

            switch (Mode)
            {
                case ValueMode.CollapseFalse:
                    // In CollapseFalse mode, true gives Visible and false gives Collapsed;
                    // CollapseTrue gives the reverse.
                    return (boolValue == true ? Visibility.Visible : Visibility.Collapsed);
                case ValueMode.CollapseTrue:
                    return (boolValue == true ? Visibility.Collapsed : Visibility.Visible);

                default:
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or unset converts back to false in either mode.
            if (value == DependencyProperty.UnsetValue || value == null)
                return false;

            var visValue = (Visibility)value;

            switch (visValue)
            {
                // Visible means true in CollapseFalse mode and false in CollapseTrue mode. Hidden
                // falls through to the Collapsed case, so Hidden in CollapseTrue mode gives true.
                case Visibility.Visible:
                    return Mode == ValueMode.CollapseFalse;

                case Visibility.Hidden:
                case Visibility.Collapsed:
                    return Mode == ValueMode.CollapseTrue;
                default:
                    return false;
            }
        }
    }
}
