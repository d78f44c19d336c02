/*
 * Builds the progress text for an installation step from a multi-binding. It finds the first
 * InstallationViewModel among the bound values and starts from its Message. While downloading,
 * with both byte counts positive, it appends the downloaded and total sizes. Each size is
 * formatted through SizeConverter.Instance into the localized message_bytes pattern.
 */
using Prism.Setup.UX.ViewModel;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter
{
    public class DownloadProgressDescriptionProvider : IMultiValueConverter
    {
        // we do it this way so that the view won't need to instantiate this ever!
        public static DownloadProgressDescriptionProvider Instance = new DownloadProgressDescriptionProvider();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null ||
                (values == DependencyProperty.UnsetValue) ||
                (values.Length < 1))
                return string.Empty;

            // Only the first view model found is used and any other bound values are ignored; with
            // none present the text is empty.
            InstallationViewModel vm = values.OfType<InstallationViewModel>().FirstOrDefault();
            if (vm == null)
                return string.Empty;

            string retVal = vm.Message;
            // Both counts must be above zero, so a download that has not yet reported a total
            // shows only the plain message.
            if ((vm.StepIndication == InstallationViewModel.StepIndications.Downloading) &&
                (vm.DownloadedProgress > 0) &&
                (vm.TotalDownloadedProgress > 0))
            {
                // The downloaded size fills placeholder {0} and the total size fills {1}, each
                // passed through SizeConverter with the same parameter and culture.
                retVal += String.Format(Resources.Localized.Installing.message_bytes,
                    SizeConverter.Instance.Convert(vm.DownloadedProgress, typeof(string), parameter, culture),
                    SizeConverter.Instance.Convert(vm.TotalDownloadedProgress, typeof(string), parameter, culture));
            }

            return retVal;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
