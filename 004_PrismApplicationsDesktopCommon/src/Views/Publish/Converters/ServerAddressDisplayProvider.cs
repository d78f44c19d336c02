/*
 * Gives the display text for a server entry: its address alone, or the address together with the
 * user when the parent lists that address more than once. For example, entries "srv" and "SRV"
 * both match, because the comparison ignores case.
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

    public class ServerAddressDisplayProvider : IValueConverter
    {
        public static ServerAddressDisplayProvider Instance = new ServerAddressDisplayProvider();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return string.Empty;
            var vm = value as PublishServerVM;
            if (vm == null || vm.Model == null) return string.Empty;
            var address = vm.Model.Address;
            // Without a parent there is nothing to compare against, so the address alone is shown.
            if (vm.ParentViewModel == null) return address;
            // The count includes this entry's own model, so "> 1" means at least one other entry
            // has the same address.
            if (vm.ParentViewModel.Model.Count(m => m.Address.Equals(address, StringComparison.OrdinalIgnoreCase)) > 1)
                return string.Format(Publish.AddressWithUser, address, vm.Model.User);

            return address;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
