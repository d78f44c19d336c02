using Prism.Runtime.Common.ValueMasks;
using LanveRel.InformationSourceManager.DataFormatting;

namespace Prism.Service.Migration
{
    public static partial class ChartFormattingMapper
    {
        /// <summary>
        /// Reads a chart axis value mask as the web number format: currency (with its symbol),
        /// percentage or plain number, its decimal places and its culture name (null when the
        /// mask has no culture). Other masks leave the given defaults.
        /// </summary>
        private static void ConvertMask(IValueMask mask, out NumberStyle numberStyle, out int decimalPlaces, out string culture, out string symbol)
        {
            numberStyle = NumberStyle.N;
            decimalPlaces = 0;
            culture = null;
            symbol = null;

            var number = mask as NumberMask;
            if (number == null)
                return;

            decimalPlaces = number.DecimalPlaces;
            if (number.CultureInfo != null)
                culture = number.CultureInfo.Name;

            if (number is CurrencyMask)
            {
                numberStyle = NumberStyle.C;
                symbol = ((CurrencyMask)number).Symbol;
            }
            else if (number is PercentageMask)
            {
                numberStyle = NumberStyle.P;
            }
        }
    }
}
