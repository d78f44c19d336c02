/*
 * Decides whether selection is enabled from a pair of server entries. It looks for one
 * PublishServerVM flagged New and one that is not, then disables selection while the new entry is
 * being edited, while no entries exist, or while the other entry is uploading.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Applications.Desktop.Common.ViewModels.Publish;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    public class SelectionEnabledResolver : IMultiValueConverter
    {
        public static SelectionEnabledResolver Instance = new SelectionEnabledResolver();
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two bound values always disables selection.
            if (values == null || values == DependencyProperty.UnsetValue || values.Length < 2) return false;
            var vmServersEdit = values.OfType<PublishServerVM>().FirstOrDefault(vm => !vm.IsIn(PublishServerVM.ServerIndications.New));
            var serverVmNew = values.OfType<PublishServerVM>().FirstOrDefault(vm => vm.IsIn(PublishServerVM.ServerIndications.New));

            // Editing the new entry takes priority over every other check.
            if (serverVmNew != null && serverVmNew.IsIn(PublishServerVM.ServerIndications.Edit)) return false;

            if (vmServersEdit == null)
            {
                // With no other entry bound, selection is enabled only if the new entry's parent
                // already lists at least one view model.
                if (serverVmNew == null || serverVmNew.ParentViewModel.ViewModels.Count == 0) return false;
                return true;
            }

            // An entry that is uploading blocks selection. In every other case selection is
            // enabled.
            if (vmServersEdit.IsIn(PublishServerVM.ServerIndications.Uploading))
                return false;

            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
