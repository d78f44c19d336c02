namespace Prism.Runtime.UAS.Providers.MetaDataInformation
{
    using System;


    /// <summary>
    /// Provides a focal point for parsing specified parts of the unique name of a specified
    /// dimensional level based on the culture and date structures of time commonly used.
    /// </summary>
    public class UniqueNameTimeParser : IUniqueNameTimeParser
    {
        private const char OPENING_DELIMITER = '[';
        private const char CLOSING_DELIMITER = ']';
        private const char SEPARATOR = '.';

        /// <summary>
        /// Fixed culture for caption and month parsing, so results do not depend on the machine's
        /// culture settings.
        /// </summary>
        private IFormatProvider dateTimeFormatter;

        public UniqueNameTimeParser()
        {
            // LCID 2057 is en-GB, so dates are read day-first: "05/03/2004" is 5 March.
            this.dateTimeFormatter = new System.Globalization.CultureInfo(2057);
        }


        /// <summary>
        /// Returns false for a null caption, and also when the caption does not parse in en-GB
        /// format.
        /// </summary>
        private bool ParseDayCaption(string day, out System.DateTime dateTime)
        {
            dateTime = new System.DateTime(0);
            if (day == null)
            {
                return false;
            }

            try
            {
                // TryParse reports failure by its return value rather than throwing.
                return System.DateTime.TryParse(day, this.dateTimeFormatter, System.Globalization.DateTimeStyles.None, out dateTime);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Any integer is accepted without a range check; a day out of range only fails later, in
        /// the DateTime constructor.
        /// </summary>
        private bool ParseDayString(string dayStr, out int day)
        {
            day = (-1);
            if (dayStr == null)
            {
                return false;
            }

            if (int.TryParse(dayStr, out day))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The checks go from most to least strict: a plain number, then an en-GB date parse, then
        /// a search for a month name inside the string. Example: "Month 3" fails the first two and
        /// does not match a month name, while "March 2004" is parsed as a date and gives 3.
        /// </summary>
        private bool ParseMonthString(string monthStr, out int month)
        {
            month = (-1);
            if (monthStr == null)
            {
                return false;
            }

            // A number is accepted without a range check, so "13" gives month 13.
            if (int.TryParse(monthStr, out month))
            {
                return true;
            }

            System.DateTime tempMonth;
            if (System.DateTime.TryParse(monthStr, this.dateTimeFormatter, System.Globalization.DateTimeStyles.None, out tempMonth))
            {
                month = tempMonth.Month;
                return true;
            }

            // From here on the current culture is used, not en-GB, so month names in the machine's
            // language are recognised.
            string[] monthNames = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;
            // Matching is a case-sensitive substring search, and full names are tried before
            // abbreviations so that "June" is not matched by a shorter pattern first. Index 12 of
            // the arrays is an empty string and is skipped.
            for (int i = 0; i < monthNames.Length; i++)
            {
                if ((monthNames[i] != null) && (monthNames[i] != string.Empty))
                {
                    // Within the current culture's names, the earliest month whose name appears in
                    // the string wins.
                    if (monthStr.IndexOf(monthNames[i]) > (-1))
                    {
                        month = i + 1;
                        return true;
                    }
                }
            }

            string[] monthAbbreviations = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedMonthNames;
            for (int i = 0; i < monthAbbreviations.Length; i++)
            {
                if ((monthAbbreviations[i] != null) && (monthAbbreviations[i] != string.Empty))
                {
                    if (monthStr.IndexOf(monthAbbreviations[i]) > (-1))
                    {
                        month = i + 1;
                        return true;
                    }
                }
            }

            return false;
        }

        private bool ParseQuarterString(string quarterStr, out int quarter)
        {
            quarter = (-1);
            if (quarterStr == null)
            {
                return false;
            }

            // A plain number is accepted as the quarter without a range check.
            if (int.TryParse(quarterStr, out quarter))
            {
                return true;
            }

            // Lower-cased so that both "Q2" and "q2" match. The first match from q1 to q4 wins.
            quarterStr = quarterStr.ToLower();
            if (quarterStr.IndexOf("q1") > (-1))
            {
                quarter = 1;
            }
            else if (quarterStr.IndexOf("q2") > (-1))
            {
                quarter = 2;
            }
            else if (quarterStr.IndexOf("q3") > (-1))
            {
                quarter = 3;
            }
            else if (quarterStr.IndexOf("q4") > (-1))
            {
                quarter = 4;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any integer counts as a year, so the first numeric part of a unique name is taken to be
        /// the year.
        /// </summary>
        private bool ParseYearString(string yearStr, out int year)
        {
            year = (-1);
            if (yearStr == null)
            {
                return false;
            }

            return int.TryParse(yearStr, out year);
        }

        /// <summary>
        /// The same split as MemberInfo.MemberUniqueNameParts: bracketed parts taken literally,
        /// "]]" unescaped to "]", and empty unbracketed parts dropped.
        /// </summary>
        private string[] SplitString(string str)
        {
            int index = 0;
            System.Collections.Specialized.StringCollection tempNameParts = new System.Collections.Specialized.StringCollection();
            System.Text.StringBuilder tempNamePart = new System.Text.StringBuilder();

            while (index < str.Length)
            {
                if (str[index] == OPENING_DELIMITER)
                {
                    index++;
                    // A "]" followed by another "]" is an escaped bracket, not the end of the
                    // part; an unclosed "[" makes the indexer throw.
                    while ((str[index] != CLOSING_DELIMITER) ||
                            ((index < str.Length - 1) && (str[index + 1] == CLOSING_DELIMITER)))
                    {
                        if (str[index] == CLOSING_DELIMITER)
                        {
                            tempNamePart.Append(CLOSING_DELIMITER);
                            index = index + 2;
                        }
                        else
                        {
                            tempNamePart.Append(str[index]);
                            index++;
                        }
                    }
                    tempNameParts.Add(tempNamePart.ToString());
                    tempNamePart = new System.Text.StringBuilder();
                    index++;
                }
                else if (str[index] == SEPARATOR)
                {
                    if (tempNamePart.Length > 0)
                    {
                        tempNameParts.Add(tempNamePart.ToString());
                        tempNamePart = new System.Text.StringBuilder();
                    }
                    index++;
                }
                else
                {
                    tempNamePart.Append(str[index]);
                    index++;
                }
            }
            if (tempNamePart.Length > 0)
            {
                tempNameParts.Add(tempNamePart.ToString());
            }

            string[] nameParts = new string[tempNameParts.Count];
            tempNameParts.CopyTo(nameParts, 0);
            return nameParts;
        }


        /// <summary>
        /// Parses the information of a day based on the day unique name
        /// under the parent month unique name.
        /// </summary>
        /// <param name="uniqueName">The parent month unique name.</param>
        /// <param name="startIndex">The starting index for the parsing of the unique name.</param>
        /// <param name="caption">The caption of the day member.</param>
        /// <param name="hasQuarterLevel">Indicates whether the dimension has a quarter level.</param>
        /// <param name="dateTime">Stores the date value of the day member.</param>
        /// <returns>If successful, returns true; otherwise, false.</returns>
        public bool ParseDay(string uniqueName, int startIndex, string caption, bool hasQuarterLevel, out System.DateTime dateTime)
        {
            // A caption that parses to a whole date at midnight is used as it is, and the unique
            // name is then not looked at.
            if (ParseDayCaption(caption, out dateTime))
            {
                if ((dateTime.Hour == 0) && (dateTime.Minute == 0) && (dateTime.Second == 0))
                {
                    return true;
                }
            }
            // A caption that has a time of day, or that does not parse, is discarded, and the date
            // is built from the unique name instead.
            dateTime = new DateTime(0);

            if (uniqueName == null)
            {
                return false;
            }
            // A negative start index is treated as 0; this check comes before the length check,
            // unlike in the other Parse methods.
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            if (startIndex >= uniqueName.Length)
            {
                return false;
            }
            uniqueName = uniqueName.Substring(startIndex, uniqueName.Length - startIndex);
            string[] uniqueNameParts = SplitString(uniqueName);

            int index = 0;
            int year = -1;
            int month = -1;
            int day = -1;

            // The first numeric part is taken as the year, and the parts after it are read by
            // position.
            for (; index < uniqueNameParts.Length; index++)
            {
                string tempUniqueNamePart = uniqueNameParts[index];
                if (ParseYearString(tempUniqueNamePart, out year))
                {
                    break;
                }
            }
            if (index == uniqueNameParts.Length)
            {
                return false;
            }

            // The month comes right after the year, or one part later when there is a quarter
            // level. Example: [2004].[Q1].[1].[15] with a quarter level gives year 2004, month 1,
            // day 15.
            index = index + ((hasQuarterLevel) ? 2 : 1);
            if (index >= uniqueNameParts.Length)
            {
                return false;
            }
            if (!ParseMonthString(uniqueNameParts[index], out month))
            {
                return false;
            }

            index++;
            if (index == uniqueNameParts.Length)
            {
                return false;
            }
            if (ParseDayString(uniqueNameParts[index], out day))
            {
                // The constructor throws ArgumentOutOfRangeException when the day or month is out
                // of range, for example 31 February, and false is then returned.
                try
                {
                    dateTime = new System.DateTime(year, month, day);
                    return true;
                }
                catch (ArgumentOutOfRangeException)
                {
                    dateTime = new DateTime(0);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Parses the information of a month based on the month unique name
        /// under the parent year unique name.
        /// </summary>
        /// <param name="uniqueName">The parent year unique name.</param>
        /// <param name="startIndex">The starting index for the parsing of the unique name.</param>
        /// <param name="caption">The caption of the month member.</param>
        /// <param name="hasQuarterLevel">Indicates whether the dimension has a quarter level.</param>
        /// <param name="year">Stores the year of the month member.</param>
        /// <param name="month">Stores the month value of the month member.</param>
        /// <returns>If successful, returns true; otherwise, false.</returns>
        public bool ParseMonth(string uniqueName, int startIndex, string caption, bool hasQuarterLevel, out int year, out int month)
        {
            year = (-1);
            month = (-1);

            if (uniqueName == null)
            {
                return false;
            }
            // The length is checked before a negative start index is clamped; a negative start
            // index on an empty name reaches Substring(0, 0) and ends with no parts.
            if (startIndex >= uniqueName.Length)
            {
                return false;
            }
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            uniqueName = uniqueName.Substring(startIndex, uniqueName.Length - startIndex);
            string[] uniqueNameParts = SplitString(uniqueName);

            int index = 0;
            for (; index < uniqueNameParts.Length; index++)
            {
                string tempUniqueNamePart = uniqueNameParts[index];
                if (ParseYearString(tempUniqueNamePart, out year))
                {
                    break;
                }
            }
            if (index == uniqueNameParts.Length)
            {
                return false;
            }

            // Skips the quarter part when there is one. Example: [2004].[Q2].[5] gives year 2004,
            // month 5.
            index = index + ((hasQuarterLevel) ? 2 : 1);
            if (index >= uniqueNameParts.Length)
            {
                return false;
            }

            return ParseMonthString(uniqueNameParts[index], out month);
        }

        /// <summary>
        /// Parses the information of a year based on the year unique name
        /// under the parent All member unique name.
        /// </summary>
        /// <param name="uniqueName">The parent All unique name.</param>
        /// <param name="startIndex">The starting index for the parsing of the unique name.</param>
        /// <param name="caption">The caption of the year member.</param>
        /// <param name="year">Stores the year value of the month member.</param>
        /// <returns>If successful, returns true; otherwise, false.</returns>
        public bool ParseYear(string uniqueName, int startIndex, string caption, out int year)
        {
            year = (-1);

            if (uniqueName == null)
            {
                return false;
            }
            if (startIndex >= uniqueName.Length)
            {
                return false;
            }
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            uniqueName = uniqueName.Substring(startIndex, uniqueName.Length - startIndex);
            string[] uniqueNameParts = SplitString(uniqueName);

            // The first part that parses as an integer is returned; later numeric parts are
            // ignored.
            foreach (string tempUniqueNamePart in uniqueNameParts)
            {
                if (ParseYearString(tempUniqueNamePart, out year))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Parses the information of a quarter based on the month unique name
        /// under the parent year unique name.
        /// </summary>
        /// <param name="uniqueName">The parent year unique name.</param>
        /// <param name="startIndex">The starting index for the parsing of the unique name.</param>
        /// <param name="caption">The caption of the quarter member.</param>
        /// <param name="year">Stores the year of the month member.</param>
        /// <param name="quarter">Stores the quarter value of the month member.</param>
        /// <returns>If successful, returns true; otherwise, false.</returns>
        public bool ParseQuarter(string uniqueName, int startIndex, string caption, out int year, out int quarter)
        {
            year = (-1);
            quarter = (-1);

            if (uniqueName == null)
            {
                return false;
            }
            if (startIndex >= uniqueName.Length)
            {
                return false;
            }
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            uniqueName = uniqueName.Substring(startIndex, uniqueName.Length - startIndex);
            string[] uniqueNameParts = SplitString(uniqueName);

            int index = 0;
            for (; index < uniqueNameParts.Length; index++)
            {
                string tempUniqueNamePart = uniqueNameParts[index];
                if (ParseYearString(tempUniqueNamePart, out year))
                {
                    break;
                }
            }
            if (index == uniqueNameParts.Length)
            {
                return false;
            }

            index++;
            if (index == uniqueNameParts.Length)
            {
                return false;
            }
            // Example: [2004].[Quarter 3] gives year 2004 and quarter 3, because "quarter 3" has
            // no "q3" in it but the digit alone does not parse either, so this returns false;
            // [2004].[Q3] gives 3.
            return ParseQuarterString(uniqueNameParts[index], out quarter);
        }
    }
}
