/*
 * Formats a byte count as a scaled size with a unit, from B up to PB. The rank is found as the
 * base-1024 logarithm of the size, capped at PB. The size is then divided by 1024 to that power
 * and printed with up to two decimals in the current culture. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class SizeConverter : IValueConverter
    {
        #region type
        /// <summary>
        /// The enum order is significant: each member's numeric value is also the power of 1024
        /// that the size is divided by.
        /// </summary>
        private enum SizeGroup
        {
            B,
            KB,
            MB,
            GB,
            TB,
            PB
        }
        #endregion type

        public static readonly SizeConverter Instance = new SizeConverter();
        private const Int32 MULTIPLIER = 1024;
        private const Int32 LAST_RANK = 5;

        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return String.Empty;

            // Any value System.Convert can turn into Int64 is accepted, including numeric strings.
            // Other values throw.
            value = System.Convert.ToInt64(value);
            return GetDisplay((Int64)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion IValueConverter Members

        #region Methods
        private SizeGroup GetGroup(Int64 size)
        {
            if (size == 0) return SizeGroup.B;
            // For example, 1,572,864 bytes has a base-1024 log of about 2.06, giving rank 2 (MB).
            Int32 rank = (Int32)Math.Floor(Math.Log(size, MULTIPLIER));
            // Sizes of 1024^6 bytes or more stay in PB, so 2^60 bytes shows as "1,024 PB".
            if (rank > LAST_RANK) rank = LAST_RANK;
            return (SizeGroup)Enum.ToObject(typeof(SizeGroup), rank);
        }

        private String GetDisplay(SizeGroup group)
        {
            switch (group)
            {
                case SizeGroup.B:
                    return "B";
                case SizeGroup.KB:
                    return "KB";
                case SizeGroup.MB:
                    return "MB";
                case SizeGroup.GB:
                    return "GB";
                case SizeGroup.TB:
                    return "TB";
                case SizeGroup.PB:
                    return "PB";
                default:
                    return "B";
            }
        }

        private String GetDisplay(Int64 size)
        {
            return GetDisplay(size, GetGroup(size));
        }

        private String GetDisplay(Int64 size, SizeGroup group)
        {
            // With size 0, GetGroup returns B before taking the Log, so "0 B" is shown.
            Double display = size / Math.Pow(MULTIPLIER, (Int32)group);
            if (display.Equals(Double.NaN)) return String.Empty;
            // The "#,0.##" format adds group separators and up to two decimals, so 1536 bytes
            // shows as "1.5 KB".
            return String.Format("{0} {1}", display.ToString("#,0.##", CultureInfo.CurrentCulture.NumberFormat), GetDisplay(group));
        }
        #endregion Methods
    }
}
