/*
 * Binds a radio button's IsChecked to WebFoldersVM.Modes through two preset instances, one per
 * mode. Convert returns true when the bound mode equals the instance's mode. ConvertBack maps true
 * to that mode and false to the other one.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Prism.Applications.Desktop.Common.ViewModels.Publish;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    public class FolderModeToIsCheckedConverter : IValueConverter
    {
        public static FolderModeToIsCheckedConverter NewModeInstance = new FolderModeToIsCheckedConverter(WebFoldersVM.Modes.New);
        public static FolderModeToIsCheckedConverter ExistingModeInstance = new FolderModeToIsCheckedConverter(WebFoldersVM.Modes.Existing);

        /// <summary>
        /// Set once by the private constructor, so NewModeInstance and ExistingModeInstance are the
        /// only configurations.
        /// </summary>
        private WebFoldersVM.Modes _mode;

        private FolderModeToIsCheckedConverter(WebFoldersVM.Modes expectedMode)
        {
            _mode = expectedMode;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return false;
            return _mode.Equals((WebFoldersVM.Modes)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return false;
            if ((bool)value) return _mode;
            // An unchecked button selects the opposite mode. For example, ExistingModeInstance
            // given false returns New.
            return _mode == WebFoldersVM.Modes.Existing ? WebFoldersVM.Modes.New : WebFoldersVM.Modes.Existing;
        }
    }
}
