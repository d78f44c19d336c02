/*
 * Provides two multi-binding visibility converters for the setup screens. The arrow converter
 * needs exactly three bool inputs and decides whether the first or last arrow shows. The
 * notification converter shows the advanced web server notice only when the brand allows the
 * support website and an IIS or Manual web server is selected, the two types
 * AdvancedNotifictionProvider has text for.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Linq;
using Prism.Setup.UX.ViewModel;
using Prism.Setup.UX.Branding;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// Each instance is fixed to the first or the last arrow position, and Position selects which
    /// rule Convert applies to the three flags.
    /// </summary>
    public class AppArrowsVibilityProvider : IMultiValueConverter {
        public enum Positions {
            First,
            Last            
        }

        private Positions _position;

        public AppArrowsVibilityProvider(Positions pos) {
            Position = pos;
        }

        public Positions Position {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// Any count other than three, or any entry that is null, unset or not a bool, collapses
        /// the arrow.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if (values == null ||
                values == DependencyProperty.UnsetValue ||
                values.Length != 3 ||
                (values.Any(v => (v == null || v == DependencyProperty.UnsetValue || !(v is bool))))) {

                return Visibility.Collapsed;
            }

            // After the check above all three entries are bools, so the array keeps their binding
            // order and has length three.
            bool[] b = values.OfType<bool>().ToArray();

            switch (Position) {
                case Positions.First:
                    // For the first arrow, b[0] must hold and at least one of the other two. For
                    // example, true, false, true shows it, and false, true, true does not.
                    if (b[0] && (b[1] || b[2])) {
                        return Visibility.Visible;
                    }
                    break;
                case Positions.Last:
                    // For the last arrow only the second and third flags matter, and both must be
                    // true.
                    if (b[1] && b[2]) {
                        return Visibility.Visible;
                    }
                    break;
            }

            return Visibility.Collapsed;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        public static AppArrowsVibilityProvider FirstInstance = new AppArrowsVibilityProvider(Positions.First);
        public static AppArrowsVibilityProvider LastInstance = new AppArrowsVibilityProvider(Positions.Last);
    }

    public class AdvancedNotifictionVisibilityProvider : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if (values == null ||
                values == DependencyProperty.UnsetValue) {
                    return Visibility.Collapsed;
            }

            // The advanced view model is found by type rather than position, taking the first
            // match.
            AdvancedViewModel advanced = (values.OfType<AdvancedViewModel>()).FirstOrDefault();
            // All four conditions must hold. The brand check is a static setting and is evaluated
            // first.
            if (BrandTools.IsSupportWebsiteAccessAllowed &&
                advanced != null &&
                advanced.IsWebSupported &&
                (advanced.WebServerType == AdvancedViewModel.WebServerTypes.IIS || advanced.WebServerType == AdvancedViewModel.WebServerTypes.Manual)) {
                    return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        public static AdvancedNotifictionVisibilityProvider Instance = new AdvancedNotifictionVisibilityProvider();
    }
}
