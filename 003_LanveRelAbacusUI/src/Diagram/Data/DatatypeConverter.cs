/*
 * Converts a SqlDbType to an integer position from 0 to 6 and back, for a control that offers a
 * fixed list of data types.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Data;

using LanveRel.Abacus.UI.Diagram.Views;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    [ValueConversion (typeof (SqlDbType), typeof (int))]
    public class DatatypeConverter : IValueConverter
    {
        #region Singleton

        /// <summary>
        /// Gets the singleton instance of <see cref="DatatypeConverter"/>;
        /// </summary>
        public static readonly DatatypeConverter Instance = new DatatypeConverter ();
        #endregion

        #region IValueConverter Members

        /// <summary>
        /// The value must be a boxed SqlDbType; a null value fails at the unboxing cast. Int,
        /// TinyInt and SmallInt all map to 1. Text and every unlisted type map to 6, so
        /// SqlDbType.Bit converts to 6 and then back to Text.
        /// </summary>
        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((SqlDbType)value)
            {
                case SqlDbType.Timestamp:
                    return 0;
                case SqlDbType.Int:
                case SqlDbType.TinyInt:
                case SqlDbType.SmallInt:
                    return 1;
                case SqlDbType.BigInt:
                    return 2;
                case SqlDbType.Float:
                    return 3;
                case SqlDbType.Real:
                    return 4;
                case SqlDbType.Decimal:
                    return 5;
                case SqlDbType.Text:
                    return 6;
                default:
                    return 6;
            }
        }

        /// <summary>
        /// Each position maps back to exactly one type, so some types change on a round trip:
        /// TinyInt becomes 1 and returns as Int. Integers outside 0 to 6, such as 7 or -1, fall
        /// through to Text.
        /// </summary>
        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = (int) value;
            if (val == 0)
                return SqlDbType.Timestamp;
            if (val == 1)
                return SqlDbType.Int;
            if (val == 2)
                return SqlDbType.BigInt;
            if (val == 3)
                return SqlDbType.Float;
            if (val == 4)
                return SqlDbType.Real;
            if (val == 5)
                return SqlDbType.Decimal;
            if (val == 6)
                return SqlDbType.Text;
            return SqlDbType.Text;
        }
        #endregion
    }
}
