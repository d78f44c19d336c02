/*
 * Builds the "click to focus" tooltip text for a publish log entry that refers to a model element.
 * It fills a localized template with the brand name and the entry's TableName through
 * BrandStringFormatter. Values that are not entries, and entries of other kinds, get null, so no
 * tooltip text is supplied.
 */
using System;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class FocusEntryElementTooltipProvider : IValueConverter
    {
        #region +Public+

        public static FocusEntryElementTooltipProvider Instance = new FocusEntryElementTooltipProvider();

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The type check runs before the as cast, so psle below is never null.
            if (value == null || value == DependencyProperty.UnsetValue || !(value is PublishSessionLogEntry))
                return null;

            PublishSessionLogEntry psle = value as PublishSessionLogEntry;

            switch (psle.CloudModelElement)
            {
                // Physical and custom tables and columns share one template, and column entries
                // are also described by their TableName.
                case (PublishSessionLogEntry.CloudModelElements.PhysicalTable):
                case (PublishSessionLogEntry.CloudModelElements.PhysicalColumn):
                case (PublishSessionLogEntry.CloudModelElements.CustomTable):
                case (PublishSessionLogEntry.CloudModelElements.CustomColumn):
                    // The array holds the template first and then its arguments in order, brand
                    // then table name, the same layout BigIconProvider uses with
                    // BrandStringFormatter.Convert.
                    return BrandStringFormatter.Convert(new string[] { Logs.Tooltip_ModelElement_ClickToFocus_Table, Brand.Brand_rennetia, psle.TableName });
                case (PublishSessionLogEntry.CloudModelElements.MergedDimension):
                    // Merged dimensions use their own template with the same two arguments.
                    return BrandStringFormatter.Convert(new string[] { Logs.Tooltip_ModelElement_ClickToFocus_MergedDimension, Brand.Brand_rennetia, psle.TableName });
                // None and any unlisted kind return null, so those entries get no tooltip.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
