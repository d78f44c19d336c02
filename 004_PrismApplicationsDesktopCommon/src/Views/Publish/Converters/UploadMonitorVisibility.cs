/*
 * Shows the upload monitor for a server entry while it is uploading or once its progress reaches
 * Uploaded. The monitor stays hidden whenever the parent's new-server entry is in Edit, and when
 * no PublishServerVM is bound.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Applications.Desktop.Common.ViewModels.Publish;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    public class UploadMonitorVisibility : IMultiValueConverter
    {
        public static UploadMonitorVisibility Instance = new UploadMonitorVisibility();
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty array is not caught here, but then OfType finds nothing and the result is
            // Hidden.
            if (values == null || values == DependencyProperty.UnsetValue) return Visibility.Hidden;
            var vm = values.OfType<PublishServerVM>().FirstOrDefault();
            if (vm == null) return Visibility.Hidden;
            // The edit check runs first, so editing a new server hides every entry's monitor even
            // during an upload.
            if (vm.ParentViewModel.NewServerViewModel.IsIn(PublishServerVM.ServerIndications.Edit)) return Visibility.Hidden;
            if (PublishServerVM.IsIn(PublishServerVM.ServerIndications.Uploading, vm.Indications) || vm.Progress == PublishServerVM.ProgressIndications.Uploaded) return Visibility.Visible;

            return Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
