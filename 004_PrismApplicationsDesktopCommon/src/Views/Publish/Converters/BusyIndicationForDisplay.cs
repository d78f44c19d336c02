/*
 * Builds the busy message shown while a server entry works. It takes the first PublishServerVM
 * among the multi-binding values and formats a localized message for the entry's current
 * indication. Missing input and indications it does not handle give an empty string.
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

    public class BusyIndicationForDisplay : IMultiValueConverter
    {
        /// <summary>
        /// Single shared instance, because the converter keeps no state.
        /// </summary>
        public static BusyIndicationForDisplay Instance = new BusyIndicationForDisplay();
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values == DependencyProperty.UnsetValue || values.Length == 0) return string.Empty;
            // Values that are not a PublishServerVM are ignored, and only the first one found is
            // read.
            var vm = values.OfType<PublishServerVM>().FirstOrDefault();
            if (vm == null) return string.Empty;
            // The switch matches exact values, so an indication with any further flag set falls to
            // default.
            switch (vm.Indications)
            {
                case PublishServerVM.ServerIndications.Connecting: return string.Format(Publish.busy_connecting, vm.Model.Address, vm.Model.User);
                case PublishServerVM.ServerIndications.FetchingFolders: return string.Format(Publish.busy_fetchingFolders, vm.Model.Address, vm.Model.User);
                // The dashboard message shows the selected folder's path in place of the user.
                case PublishServerVM.ServerIndications.FetchingDashboards: return string.Format(Publish.busy_fetchingDashboards, vm.Model.Address, vm.FoldersViewModel.Selected.Model.Path);
                default: return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
