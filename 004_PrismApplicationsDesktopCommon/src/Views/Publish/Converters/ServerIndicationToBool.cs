/*
 * Turns a ServerIndications value into a bool by checking PublishServerVM.IsIn against a fixed
 * mask. The private constructors limit it to the eight presets, which cover Connecting, Edit, New
 * and Edit|New, each in plain and reversed form. Reversed presets negate the IsIn result.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Prism.Applications.Desktop.Common.ViewModels.Publish;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    public class ServerIndicationToBool : IValueConverter
    {
        public static ServerIndicationToBool IsConnectingInstance = new ServerIndicationToBool(PublishServerVM.ServerIndications.Connecting);
        public static ServerIndicationToBool IsEditingInstance = new ServerIndicationToBool(PublishServerVM.ServerIndications.Edit);
        public static ServerIndicationToBool IsNewInstance = new ServerIndicationToBool(PublishServerVM.ServerIndications.New);
        /// <summary>
        /// This mask combines two flags, and the result depends on how IsIn treats a mask with more
        /// than one flag.
        /// </summary>
        public static ServerIndicationToBool IsEditingNewInstance = new ServerIndicationToBool(PublishServerVM.ServerIndications.Edit | PublishServerVM.ServerIndications.New);
        public static ServerIndicationToBool IsConnectingReverseInstance = new ServerIndicationToBool(PublishServerVM.ServerIndications.Connecting, true);
        public static ServerIndicationToBool IsEditingReverseInstance = new ServerIndicationToBool(PublishServerVM.ServerIndications.Edit, true);
        public static ServerIndicationToBool IsNewReverseInstance = new ServerIndicationToBool(PublishServerVM.ServerIndications.New, true);
        public static ServerIndicationToBool IsEditingNewReverseInstance = new ServerIndicationToBool(PublishServerVM.ServerIndications.Edit | PublishServerVM.ServerIndications.New, true);

        private PublishServerVM.ServerIndications _indications;
        private bool _isReversed;

        /// <summary>
        /// Presets built through this overload are not reversed.
        /// </summary>
        private ServerIndicationToBool(PublishServerVM.ServerIndications indications)
            : this(indications, false)
        { }

        private ServerIndicationToBool(PublishServerVM.ServerIndications indications, bool isReversed)
        {
            _indications = indications;
            _isReversed = isReversed;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or UnsetValue gives false even for reversed presets, unlike
            // ServerIndicationToVisibility, which gives Visible there.
            if (value == null || value == DependencyProperty.UnsetValue) return false;
            var indication = (PublishServerVM.ServerIndications)value;
            // The bound value is passed first and the mask second.
            if (_isReversed) return !PublishServerVM.IsIn(indication, _indications);
            return PublishServerVM.IsIn(indication, _indications);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
