/*
 * Turns a CloudModelElements value into a localized element label followed by a colon and a space,
 * to sit in front of an element's name. None, unlisted values and non-enum input give an empty
 * string, so no prefix appears.
 */
using System;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager.Abacus;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class ModelElementPrefix : IValueConverter
    {
        /// <summary>
        /// Format for the prefix: a label L becomes "L: ".
        /// </summary>
        protected const string FORMAT_PREFIX = "{0}: ";

        #region +Public+

        public static ModelElementPrefix Instance = new ModelElementPrefix();

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The type check runs before the unboxing cast below, so that cast cannot throw.
            if (value == null || value == DependencyProperty.UnsetValue || !(value is PublishSessionLogEntry.CloudModelElements))
                return string.Empty;

            switch ((PublishSessionLogEntry.CloudModelElements)value)
            {
                case (PublishSessionLogEntry.CloudModelElements.PhysicalTable):
                    return String.Format(FORMAT_PREFIX, Logs.ModelElement_PhyscalTable);
                case (PublishSessionLogEntry.CloudModelElements.CustomTable):
                    return String.Format(FORMAT_PREFIX, Logs.ModelElement_CustomTable);
                case (PublishSessionLogEntry.CloudModelElements.PhysicalColumn):
                    return String.Format(FORMAT_PREFIX, Logs.ModelElement_PhysicalColumn);
                case (PublishSessionLogEntry.CloudModelElements.CustomColumn):
                    return String.Format(FORMAT_PREFIX, Logs.ModelElement_CustomColumn);
                case (PublishSessionLogEntry.CloudModelElements.MergedDimension):
                    return String.Format(FORMAT_PREFIX, Logs.ModelElement_MergedDimension); 
                // None gets an explicit empty prefix, the same as default, so build-step entries
                // appear without a label.
                case (PublishSessionLogEntry.CloudModelElements.None):
                    return String.Empty;
        default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
