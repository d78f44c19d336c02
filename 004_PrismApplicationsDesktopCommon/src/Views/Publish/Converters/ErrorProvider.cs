/*
 * Picks the localized error title for a server entry from how far it has progressed. None gives
 * the connection title, Connected the folders title, and FetchedFolders either the dashboards
 * error or the upload title. It reads the first PublishServerVM among the multi-binding values,
 * and any other progress value or missing input gives an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Applications.Desktop.Common.ViewModels.Publish;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    using Prism.Applications.Desktop.Common.Resources.Localized;

    public class ErrorProvider : IMultiValueConverter
    {
        public static ErrorProvider Instance = new ErrorProvider();
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values == DependencyProperty.UnsetValue || values.Length == 0) return string.Empty;
            var vm = values.OfType<PublishServerVM>().FirstOrDefault();
            if (vm == null) return string.Empty;
            switch (vm.Progress)
            {
                case PublishServerVM.ProgressIndications.None:
                    return Publish.Error_serverConnection_title;
                case PublishServerVM.ProgressIndications.Connected:
                    return Publish.Error_folders_title;
                case PublishServerVM.ProgressIndications.FetchedFolders:
                    // The dashboards error appears only in Existing folder mode when the selected
                    // folder's dashboard fetch ended in Error. In New mode this case always gives
                    // the upload title.
                    if (vm.FoldersViewModel.Mode == WebFoldersVM.Modes.Existing && vm.FoldersViewModel.Selected.FetchDashboardsProgress == WebFolderVM.FetchDashboardsProgresses.Error)
                        return Publish.Error_dashboards;

                    return Publish.Error_upload_title;
                // Progress values not listed above, such as Uploaded, show no title.
                default:
                    return string.Empty;

            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
