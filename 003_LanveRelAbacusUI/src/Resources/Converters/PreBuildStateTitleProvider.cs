/*
 * Turns a pre-build step indication into a localized status title. Compressing and Uploading have
 * their own titles; null, unset and every other step show the branded "requesting logs" title.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using PreBuildStepIndications = LanveRel.InformationSourceManager.Abacus.Service.PreBuildStepIndications;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class PreBuildStateTitleProvider : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The branded title is built by formatting the requesting-logs text with the brand
            // name.
            if (value == null || value == DependencyProperty.UnsetValue) return BrandStringFormatter.Convert(Logs.Title_requestingLogs, Brand.Brand_rennetia);
            // Enum.ToObject accepts an enum value or an integral number; a value of any other type
            // throws here.
            var state = (PreBuildStepIndications) Enum.ToObject(typeof (PreBuildStepIndications), value);

            switch (state)
            {
                case PreBuildStepIndications.Compressing:
                    return Logs.Title_compressingData;
                case PreBuildStepIndications.Uploading:
                    return Logs.Title_UploadingData;
                default:
                    return BrandStringFormatter.Convert(Logs.Title_requestingLogs, Brand.Brand_rennetia);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static PreBuildStateTitleProvider Instance = new PreBuildStateTitleProvider();
    }
}
