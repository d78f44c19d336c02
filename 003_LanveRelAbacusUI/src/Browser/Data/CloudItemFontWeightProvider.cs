/*
 * Chooses a cloud item's font weight from its state, in the same order as the caption. Busy clouds
 * (processing or fetching logs) are semi-bold, unprocessed ones bold, dirty ones semi-bold and the
 * rest regular.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace LanveRel.Abacus.UI.Browser.Data
{
    public partial class CloudItemFontWeightProvider : IMultiValueConverter
    {
        /// <summary>
        /// Converts a based on the cusmized rules.
        /// </summary>
        /// <param name="value">AvailableCloudValue.</param>
        /// <param name="targetType">Target Type.</param>
        /// <param name="parameter">The parameters.</param>
        /// <param name="culture">The culture info.</param>
        /// <returns>Converted value.</returns>
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the first bound value is read, and it must be an AvailableCloud.
            var availabeCloud = (AvailableCloud)value[0];
            if (availabeCloud.IsProcessing || availabeCloud.IsFetchingLogs)
            {
                // A busy cloud stays semi-bold even when it is unprocessed, because this check
                // comes first.
                return FontWeights.SemiBold;
            }
            else if (!availabeCloud.IsProcessed)
            {
                return FontWeights.Bold;
            }
            else if (availabeCloud.Cloud != null && availabeCloud.Cloud.IsDirty)
            {
                return FontWeights.SemiBold;
            }
            else
            {
                return FontWeights.Regular;
            }
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static readonly CloudItemFontWeightProvider Instance = new CloudItemFontWeightProvider();
    }
}
