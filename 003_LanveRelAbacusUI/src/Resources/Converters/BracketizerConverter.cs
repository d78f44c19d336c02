/*
 * Value converter that wraps a value's text in a chosen pair of brackets. Only the four shared
 * instances exist, because the constructor is private. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class BracketizerConverter : IValueConverter
    {
        #region members
        /// <summary>
        /// Each instance holds its opening and closing strings, for example SquareInstance turns 42
        /// into "[42]".
        /// </summary>
        public static readonly BracketizerConverter SquareInstance = new BracketizerConverter("[", "]");
        public static readonly BracketizerConverter RoundInstance = new BracketizerConverter("(", ")");
        public static readonly BracketizerConverter AngleInstance = new BracketizerConverter("<", ">");
        public static readonly BracketizerConverter CurlyInstance = new BracketizerConverter("{", "}");

        private String _start;
        private String _end;
        #endregion members

        private BracketizerConverter(String start, String end) : base()
        {
            _start = start;
            _end = end;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives an empty string with no brackets, so a missing value never shows as "[]".
            if (value == null) return String.Empty;
            return String.Format("{0}{1}{2}", _start, value.ToString(), _end);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
