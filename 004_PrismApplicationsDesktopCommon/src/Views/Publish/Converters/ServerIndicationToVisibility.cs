/*
 * Multi-binding counterpart of ServerIndicationToBool that yields Visibility. It takes the first
 * ServerIndications among the bound values and checks it with PublishServerVM.IsIn against the
 * instance's mask. A match gives Visible and no match gives Hidden, and reversed instances swap
 * the two. Ten presets exist: the eight Connecting, Edit, New and Edit|New combinations, plus
 * plain Uploading and Error. Hidden keeps the element's layout space instead of collapsing it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Applications.Desktop.Common.ViewModels.Publish;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    public class ServerIndicationToVisibility : IMultiValueConverter
    {
        public static ServerIndicationToVisibility ConnectingInstance = new ServerIndicationToVisibility(PublishServerVM.ServerIndications.Connecting);
        public static ServerIndicationToVisibility EditInstance = new ServerIndicationToVisibility(PublishServerVM.ServerIndications.Edit);
        public static ServerIndicationToVisibility NewInstance = new ServerIndicationToVisibility(PublishServerVM.ServerIndications.New);
        public static ServerIndicationToVisibility EditNewInstance = new ServerIndicationToVisibility(PublishServerVM.ServerIndications.Edit | PublishServerVM.ServerIndications.New);
        public static ServerIndicationToVisibility ConnectingReverseInstance = new ServerIndicationToVisibility(PublishServerVM.ServerIndications.Connecting, true);
        public static ServerIndicationToVisibility EditReverseInstance = new ServerIndicationToVisibility(PublishServerVM.ServerIndications.Edit, true);
        public static ServerIndicationToVisibility NewReverseInstance = new ServerIndicationToVisibility(PublishServerVM.ServerIndications.New, true);
        public static ServerIndicationToVisibility EditNewReverseInstance = new ServerIndicationToVisibility(PublishServerVM.ServerIndications.Edit | PublishServerVM.ServerIndications.New, true);
        /// <summary>
        /// Uploading and Error exist only in non-reversed form.
        /// </summary>
        public static ServerIndicationToVisibility UploadingInstance = new ServerIndicationToVisibility(PublishServerVM.ServerIndications.Uploading);
        public static ServerIndicationToVisibility ErrorInstance = new ServerIndicationToVisibility(PublishServerVM.ServerIndications.Error);

        private PublishServerVM.ServerIndications _indications;
        private bool _isReversed;

        private ServerIndicationToVisibility(PublishServerVM.ServerIndications indications)
            : this(indications, false)
        { }

        private ServerIndicationToVisibility(PublishServerVM.ServerIndications indications, bool isReversed)
        {
            _indications = indications;
            _isReversed = isReversed;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Missing input counts as a non-match, so reversed instances show the element and
            // plain ones hide it.
            if (values == null || values == DependencyProperty.UnsetValue || values.Length == 0)
            {
                if (_isReversed) return Visibility.Visible;
                return Visibility.Hidden;
            }
            // When no ServerIndications value is among the inputs, FirstOrDefault gives the enum's
            // zero value, which is still passed to IsIn like any other value.
            var value = values.OfType<PublishServerVM.ServerIndications>().FirstOrDefault();
            // Argument order is value first and mask second, the same as in
            // ServerIndicationToBool.
            if (PublishServerVM.IsIn(value, _indications))
            {
                if (_isReversed) return Visibility.Hidden;
                return Visibility.Visible;
            }
            if (_isReversed) return Visibility.Visible;
            return Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
