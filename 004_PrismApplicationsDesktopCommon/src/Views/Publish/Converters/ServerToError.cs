/*
 * Gives the error text for a server entry. The entry's own Error wins when it is not blank,
 * otherwise the selected folder's Error is used, and an empty string is returned when there is no
 * entry or no selected folder.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Applications.Desktop.Common.ViewModels.Publish;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    public class ServerToError : IMultiValueConverter
    {
        public static ServerToError Instance = new ServerToError();
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values == DependencyProperty.UnsetValue || values.Length == 0) return string.Empty;
            var vm = values.OfType<PublishServerVM>().FirstOrDefault();
            if (vm == null) return string.Empty;
            if (!string.IsNullOrWhiteSpace(vm.Error)) return vm.Error;
            // The folder's Error is returned as it is, so it can be null or blank.
            if (vm.FoldersViewModel.Selected != null) return vm.FoldersViewModel.Selected.Error;
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
