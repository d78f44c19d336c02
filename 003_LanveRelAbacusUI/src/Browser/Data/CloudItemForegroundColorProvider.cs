/*
 * Picks the foreground brush for a cloud item from its state, with the same precedence as the
 * caption and font weight converters: royal blue while processing, steel blue while fetching logs,
 * dark gray before first processing, otherwise black.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;


namespace LanveRel.Abacus.UI.Browser.Data
{
    public partial class CloudItemForegroundColorProvider : IMultiValueConverter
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
            // Reads only the first bound value, which must be an AvailableCloud.
            var availabeCloud = (AvailableCloud)value[0];
            if (availabeCloud.IsProcessing)
            {
                return Brushes.RoyalBlue;
            }
            else if (availabeCloud.IsFetchingLogs)
            {
                return Brushes.SteelBlue;
            }
            else if (!availabeCloud.IsProcessed)
            {
                return Brushes.DarkGray;
            }
            else if (availabeCloud.Cloud != null && availabeCloud.Cloud.IsDirty)
            {
                // Dirty and clean processed clouds both get black, so dirtiness never changes the
                // colour; it shows only in the caption and the weight.
                return Brushes.Black;
            }
            else
            {
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static readonly CloudItemForegroundColorProvider Instance = new CloudItemForegroundColorProvider();
    }
}
