/*
 * Shows an element only when PublishServerVM.IsIn reports both Error and Uploading for the bound
 * indication, and hides it in every other case, including null and UnsetValue. Hidden still keeps
 * the element's layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Prism.Applications.Desktop.Common.ViewModels.Publish;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    public class ErrorUploadLinksToVisibility : IValueConverter
    {
        public static ErrorUploadLinksToVisibility Instance = new ErrorUploadLinksToVisibility();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return Visibility.Hidden;
            var indication = (PublishServerVM.ServerIndications)value;
            if (PublishServerVM.IsIn(PublishServerVM.ServerIndications.Error, indication) && PublishServerVM.IsIn(PublishServerVM.ServerIndications.Uploading, indication)) return Visibility.Visible;
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
