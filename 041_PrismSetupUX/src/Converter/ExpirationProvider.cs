using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// This will convert a given date to the status card expire texts
    /// </summary>
    public class ExpirationProvider : IValueConverter
    {
        /// <summary>
        /// Gets or sets the size of the text.
        /// </summary>
        /// <value>The size of the text.</value>
        public object TextSize
        {
            // Parsed once and cached; 32pt converts to device-independent pixels (32 × 96 / 72 ≈
            // 42.67).
            get
            {
                if (null == _textSize)
                {
                    _textSize = new FontSizeConverter().ConvertFromString("32pt");
                }

                return _textSize;
            }
        }

        /// <summary>
        /// Gets or sets the size of the numeric.
        /// </summary>
        /// <value>The size of the numeric.</value>
        public object NumericSize
        {
            get
            {
                if (null == _numericSize)
                {
                    // 52pt ≈ 69.33 device-independent pixels.
                    _numericSize = new FontSizeConverter().ConvertFromString("52pt");
                }

                return _numericSize;
            }
        }


        /// <summary>
        /// Defines the text types
        /// </summary>
        public enum TextTypes
        {
            Pre,
            PreSize,
            Post
        }

        /// <summary>
        /// Defines the numeric field size in pt as a string
        /// </summary>
        public const string NUMERIC_SIZE = "52";
        /// <summary>
        /// Defines the text field size in pt as a string
        /// </summary>
        public const string TEXT_SIZE = "32";

        /// <summary>
        /// Pre gives the number (or the "last" word), Post gives the unit word, and PreSize gives
        /// the font size for the Pre text.
        /// </summary>
        public static ExpirationProvider PreInstance = new ExpirationProvider(TextTypes.Pre);
        public static ExpirationProvider PostInstance = new ExpirationProvider(TextTypes.Post);
        public static ExpirationProvider PreSizeInstance = new ExpirationProvider(TextTypes.PreSize);

        #region TextType
        /// <summary>
        /// The _text type
        /// </summary>
        private TextTypes _textType;
        /// <summary>
        /// Gets or sets the type of the text.
        /// </summary>
        /// <value>The type of the text.</value>
        public TextTypes TextType
        {
            get { return _textType; }
            set { _textType = value; }
        }
        #endregion

        public ExpirationProvider(TextTypes type)
        {
            TextType = type;
        }

        /// <summary>
        /// Shared by all instances, so the first PreSize access fixes these values for every one.
        /// </summary>
        private static object _textSize;

        private static object _numericSize;

        /// <summary>
        /// Converts year to text
        /// </summary>
        /// <param name="dy">The dy.</param>
        /// <returns></returns>
        private string YearToText(int dy)
        {
            if (TextType == TextTypes.Pre)
                return dy.ToString();
            if (dy == 1)
                return Resources.Localized.License.summary_year;
            return Resources.Localized.License.summary_years;
        }

        /// <summary>
        /// Converts dayOfYear to text
        /// </summary>
        /// <param name="ddoy">The DDOY.</param>
        /// <returns></returns>
        private string DayToText(int ddoy)
        {
            // Negative days give null; this cannot happen from GenerateDisplayDiff, because it
            // rejects past dates.
            if (ddoy < 0)
                return null;
            if (ddoy <= 1)
            {
                if (TextType == TextTypes.Pre)
                {
                    // Pre shows "1" for one day but the "last" text for zero days, meaning under
                    // 24 hours left.
                    if (ddoy == 1)
                        return ddoy.ToString();
                    else
                        return Resources.Localized.License.summary_last; // ddoy==0...
                }
                return Resources.Localized.License.summary_day;
            }

            if (TextType == TextTypes.Pre)
                return ddoy.ToString();

            return Resources.Localized.License.summary_days;
        }

        /// <summary>
        /// Converts month to text
        /// </summary>
        /// <param name="dm">The dm.</param>
        /// <returns></returns>
        private string MonthToText(int dm)
        {
            // Zero months give null and an empty display; GenerateDisplayDiff can produce 0 when
            // exp is more than a month away in the same calendar month a year on, but that case is
            // caught by the year branch first.
            if (dm < 1)
                return null;
            if (TextType == TextTypes.Pre)
                return dm.ToString();
            if (dm == 1)
                return Resources.Localized.License.summary_month;

            return Resources.Localized.License.summary_months;
        }

        /// <summary>
        /// Generates the display diff.
        /// </summary>
        /// <param name="exp">The exp.</param>
        /// <returns></returns>
        private string GenerateDisplayDiff(DateTime exp)
        {
            DateTime now = DateTime.Now;

            // Past dates give null, so both texts are empty once the licence has expired.
            if (now > exp)
                return null;

            if (now.AddYears(1) <= exp)
            {
                // Calendar years are subtracted, not elapsed years: from Mar 2024 to Feb 2026
                // shows 2 even though only about 1.9 years remain.
                return YearToText(exp.Year - now.Year);
            }

            // now always < exp!!
            if (now.AddMonths(1) < exp)
            {
                // Months are counted by calendar month wrapping at 12: from Nov 20 to Feb 10 gives
                // 2 - 11 + 12 = 3.
                int diff = exp.Month - now.Month;
                if (diff < 0)
                    diff += 12;
                return MonthToText(diff);
            }

            // Whole days, rounded down: 1 day 23 hours shows 1.
            return DayToText((int)(Math.Floor(exp.Subtract(now).TotalDays)));
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (TextType == TextTypes.PreSize)
            {
                // Runs the Pre text for the same date; numeric text gets the large size. A null
                // result (expired) also counts as numeric because isNum starts out true.
                object num = PreInstance.Convert(value, targetType, parameter, culture);
                int numTest = 1;
                bool isNum = true;
                if (num != null)
                    isNum = int.TryParse(num.ToString(), out numTest);
                if (isNum)
                    return NumericSize;
                else
                    return TextSize;
            }

            // Non-date input gives an empty string rather than null.
            if (value == null || (value == DependencyProperty.UnsetValue) || !(value is DateTime))
                return string.Empty;

            return GenerateDisplayDiff((DateTime)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
