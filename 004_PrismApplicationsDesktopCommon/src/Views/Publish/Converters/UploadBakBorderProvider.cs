/*
 * Chooses the border brush for an upload row from the bound ServerIndications and
 * ProgressIndications. An error gives a partly transparent brush, an Uploaded state gives a second
 * partly transparent brush, and everything else gives the opaque default. A new brush is created
 * on each call.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Prism.Applications.Desktop.Common.ViewModels.Publish;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    public class UploadBakBorderProvider : IMultiValueConverter
    {
        public static UploadBakBorderProvider Instance = new UploadBakBorderProvider();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two bound values gives the default brush.
            if (values == null || values == DependencyProperty.UnsetValue || values.Length < 2) return new SolidColorBrush(Color.FromArgb(255, 227, 227, 231));
            // A kind missing from the values defaults to the enum's zero value.
            var indications = values.OfType<PublishServerVM.ServerIndications>().FirstOrDefault();
            var progress = values.OfType<PublishServerVM.ProgressIndications>().FirstOrDefault();

            // The error check comes before the progress check, so an error overrides a finished
            // upload.
            if (PublishServerVM.IsIn(PublishServerVM.ServerIndications.Error, indications))
                return new SolidColorBrush(Color.FromArgb(150, 255, 69, 0));

            if (progress == PublishServerVM.ProgressIndications.Uploaded) return new SolidColorBrush(Color.FromArgb(150, 154, 205, 50));

            return new SolidColorBrush(Color.FromArgb(255, 227, 227, 231));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
