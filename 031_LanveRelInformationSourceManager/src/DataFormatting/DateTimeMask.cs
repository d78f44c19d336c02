/*
 * Formats date and time values as text with an optional custom mask and culture. ApplyOnCore first
 * turns the input into a DateTime, accepting DateTime values, long tick counts and parseable
 * strings. It then applies the mask after expanding the QQ quarter token. CreateDefault picks a
 * mask for each time level, reading short and full patterns from the current culture at the moment
 * it is called.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class DateTimeMask : Mask
    {
        public DateTimeMask()
        {
            // Every other constructor chains here, so this default is set first in each case.
            ValueIfNull = "N\\A";
        }

        public DateTimeMask(string mask) : this()
        {
            MaskString = mask;
        }

        public DateTimeMask(string mask, int lcid) : this(mask)
        {
            LCID = lcid;
        }

        public DateTimeMask(string mask, System.Globalization.CultureInfo culture) : this(mask)
        {
            // A null culture leaves the Culture already held in place.
            if(culture != null)
                Culture = culture;
        }

        protected override string ApplyOnCore(object input)
        {
            DateTime dateTime = default(DateTime);
            // DBNull returns the same N\A text that ValueIfNull holds, before any conversion is
            // tried.
            if(input is DBNull)
                return "N\\A";
            if(input is DateTime)
                dateTime = (DateTime)input;
            else if(input is long)
                dateTime = new DateTime((long)input);
            else if(input is string)
                DateTime.TryParse((string)input, out dateTime);

            // The default DateTime marks a failed conversion. Unsupported input types and
            // unparseable strings are returned as their own ToString, and so is an input that is
            // exactly DateTime.MinValue or zero ticks; null returns an empty string.
            if(dateTime == default(DateTime))
            {
                if(input == null)
                    return string.Empty;
                return input.ToString();
            }

            if(string.IsNullOrEmpty(MaskString))
                return dateTime.ToString();

            string tmpMask = MaskString;
            // QQ is replaced with Q followed by the quarter digit before formatting, so for a date
            // in quarter 3 the mask "QQ yyyy" becomes "Q3 yyyy". Neither Q nor the digit is a .NET
            // format specifier, so both print literally.
            if(MaskString.Contains("QQ"))
                tmpMask = tmpMask.Replace("QQ", "Q" + dateTime.GetQuarter().ToString("0"));

            if(Culture == null)
                return dateTime.ToString(tmpMask);
            return dateTime.ToString(tmpMask, Culture);
        }

        public static DateTimeMask CreateDefault(LevelTypes level)
        {
            var ret = new DateTimeMask();
            ret.Culture = System.Culture.Current;

            // Levels not listed here leave MaskString unset, so ApplyOnCore falls back to
            // DateTime.ToString().
            switch(level)
            {
                case LevelTypes.Time_Years:
                    ret.MaskString = "yyyy";
                    break;
                case LevelTypes.Time_Quarters:
                    ret.MaskString = "QQ yyyy";
                    break;
                case LevelTypes.Time_Months:
                    ret.MaskString = "MMMMM yyyy";
                    break;
                case LevelTypes.Time_Days:
                    ret.MaskString = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    break;
                case LevelTypes.Time_Hours:
                    ret.MaskString = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " HH";
                    break;
                case LevelTypes.Time_Minutes:
                    ret.MaskString = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " HH:mm";
                    break;
                case LevelTypes.Time_Seconds:
                    ret.MaskString = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
                    break;
                case LevelTypes.Time_DaysOfWeek:
                    ret.MaskString = "ddd d MMMM";
                    break;
            }

            return ret;
        }
    }
}
