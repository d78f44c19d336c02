using System;
using System.Globalization;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter {

    // A Converter Class which converts size in bytes to formatted string with B, KB, MB, GB and so on
    public class SizeConverter : IValueConverter {

        /// <summary>
        /// Values are the rank used as the power of 1024, so a group's number is its exponent in
        /// the divisor.
        /// </summary>
        private enum SizeGroup { B = 0, KB = 1, MB = 2, GB = 3, TB = 4, PB = 5 }

        private const int MULTIPLIER = 1024;
        private const int LAST_RANK = (int)SizeGroup.PB;

        public static readonly SizeConverter Instance = new SizeConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null)
                return string.Empty;

            // Accepts any IConvertible numeric or numeric string. A value that cannot be converted
            // throws instead of returning empty.
            value = System.Convert.ToInt64(value);
            return GetDisplay((long)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        private SizeGroup GetGroup(long size) {            
            // Example: 1,572,864 bytes gives log base 1024 of about 2.06, floored to rank 2, which
            // is MB. A size of 0 gives negative infinity and a negative size gives NaN; either way
            // the cast yields an int that is out of range and the unit falls back to "B".
            int rank = (int)Math.Floor(Math.Log(size, MULTIPLIER)); // computing rank
            // Sizes of 1024^6 bytes and above are still shown in PB, so the number part can grow
            // past 1024.
            if (rank > LAST_RANK) rank = LAST_RANK; // cannot be greater then the last rank

            return (SizeGroup)Enum.ToObject(typeof(SizeGroup), rank);
        }

        private string GetDisplay(SizeGroup group) {
            switch (group) {
                case SizeGroup.B: return "B";
                case SizeGroup.KB: return "KB";
                case SizeGroup.MB: return "MB";
                case SizeGroup.GB: return "GB";
                case SizeGroup.TB: return "TB";
                case SizeGroup.PB: return "PB";
                default: return "B";
            }
        }

        // No group has been determined
        private string GetDisplay(long size) {
            return GetDisplay(size, GetGroup(size));
        }

        // group has been determined
        private string GetDisplay(long size, SizeGroup group) {
            // Example: 1,572,864 / 1024^2 = 1.5, shown as "1.5 MB" under a culture that uses a dot
            // as the decimal separator.
            double d = size / Math.Pow(MULTIPLIER, (int)group);
            // Comparing with Equals is needed because NaN == NaN is false.
            if (d.Equals(Double.NaN))
                return string.Empty;

            return string.Format("{0} {1}", d.ToString("#,0.0", CultureInfo.CurrentCulture.NumberFormat), GetDisplay(group)); // only one decimal point required
        }
    }
}
