/*
 * Builds a cloud's caption for the browser from its name plus a localized suffix for its state.
 * Only the first bound value is read, and it must be an AvailableCloud. The first matching state
 * wins, in this order: processing, fetching logs, not yet processed, dirty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace LanveRel.Abacus.UI.Browser.Data
{
    public partial class CloudItemCaptionProvider : IMultiValueConverter
    {
        /// <summary>
        /// Converts a based on the custom rules.
        /// </summary>
        /// <param name="value">AvailableCloud value.</param>
        /// <param name="targetType">Target Type.</param>
        /// <param name="parameter">The parameters.</param>
        /// <param name="culture">The culture info.</param>
        /// <returns>Converted value.</returns>
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var availabeCloud = (AvailableCloud)value[0];
            // Example: a cloud that is both processing and dirty shows only the processing suffix,
            // because the checks stop at the first match.
            if (availabeCloud.IsProcessing)
            {
                return availabeCloud.Name + Resources.Localized.Browser.CloudItem_Suffix_IsProcessing;
            }
            else if (availabeCloud.IsFetchingLogs)
            {
                return availabeCloud.Name + Resources.Localized.Browser.CloudItem_Suffix_IsFetchingLogs;
            }
            else if (!availabeCloud.IsProcessed)
            {
                return availabeCloud.Name + Resources.Localized.Browser.CloudItem_Suffix_IsNew;
            }
            else if (availabeCloud.Cloud != null && availabeCloud.Cloud.IsDirty)
            {
                return availabeCloud.Name + Resources.Localized.Browser.CloudItem_Suffix_IsDirty;
            }
            else
            {
                return availabeCloud.Name;
            }
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static readonly CloudItemCaptionProvider Instance = new CloudItemCaptionProvider();
    }
}
