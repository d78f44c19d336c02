/*
 * Formats the time shown beside a publish log entry. Three shared instances differ only in
 * DescriptionLevel: Minimal gives the short time, Descriptive the long date, and Formal both.
 * Formal returns the start time without brackets; the other levels wrap the chosen time in square
 * brackets. The end-of-build entry shows its end time, a grouped entry without failure shows the
 * start time of its first grouped sibling, and any other entry shows its own start time. Invalid
 * times give an empty string.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager.Abacus;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class StartTimeProvider : IValueConverter
    {
        /// <summary>
        /// Private constructors limit use to the three static instances below.
        /// </summary>
        private StartTimeProvider() { }

        private StartTimeProvider(DescriptionLevels dLevel)
        {
            DescriptionLevel = dLevel;
        }

        #region +Public+

        public static StartTimeProvider Instance = new StartTimeProvider(DescriptionLevels.Descriptive);
        public static StartTimeProvider MinimalInstance = new StartTimeProvider(DescriptionLevels.Minimal);
        public static StartTimeProvider FormalInstance = new StartTimeProvider(DescriptionLevels.Formal);

        public enum DescriptionLevels
        {
            Minimal = 0,
            Descriptive = 1,
            Formal = 2
        }

        #endregion

        #region +Private+

        private DescriptionLevels _descriptionLevel;

        public DescriptionLevels DescriptionLevel
        {
            get
            {
                return _descriptionLevel;
            }

            // The private setter fixes the level after construction, so bindings cannot change a
            // shared instance.
            private set
            {
                _descriptionLevel = value;
            }
        }

        /// <summary>
        /// The DateTime methods format with the thread's current culture, not the culture passed to
        /// Convert. Formal joins the two, producing "&lt;long date&gt; &lt;short time&gt;".
        /// </summary>
        private string GetTimeByDescriptionLevel(DateTime dt)
        {
            switch (DescriptionLevel)
            {
                case DescriptionLevels.Descriptive:
                    return dt.ToLongDateString();
                case DescriptionLevels.Minimal:
                    return dt.ToShortTimeString();
                case DescriptionLevels.Formal:
                    return string.Format("{0} {1}", dt.ToLongDateString(), dt.ToShortTimeString());
                // The three defined levels are handled above; any other enum value falls back to
                // the short time.
                default:
                    return dt.ToShortTimeString();
            }
        }
        
        private string ToBracketized(string text)
        {
            // Blank text gives an empty string rather than "[]".
            if (String.IsNullOrWhiteSpace(text))
                return string.Empty;

            return String.Format("[{0}]", text);
        }

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return null;

            PublishSessionLogEntry psle = value as PublishSessionLogEntry;

            if (psle == null)
                return null;

            // The end-of-build entry is recognised by a Log rank together with an exact Title
            // match.
            bool IsEndLogEntry = (psle.Rank == PublishSessionLogEntry.ElementRankTypes.Log && psle.Title == "Build successfully ended");

            // Formal skips the failure and grouping rules below, and it shows the start time only
            // when IsValidEndTime holds.
            if (DescriptionLevel == DescriptionLevels.Formal)
            {
                if (psle.IsValidEndTime)
                    return GetTimeByDescriptionLevel(psle.StartTime);

                return string.Empty;

            }

            if (psle.IsFailure)
            {
                // A failed end-of-build entry shows its end time; other failed entries fall
                // through to their own start time.
                if (IsEndLogEntry)
                {
                    if (psle.IsValidEndTime)
                        return ToBracketized(GetTimeByDescriptionLevel(psle.EndTime));

                    return string.Empty;
                }

                if (psle.IsValidStartTime)
                    return ToBracketized(GetTimeByDescriptionLevel(psle.StartTime));

                return string.Empty;
            }
            else //If there is no failure
            {
                //If there are grouped siblings, take the start time from the oldest one
                if (psle.GroupedPrevSiblings != null && psle.GroupedPrevSiblings.Count > 0)
                {
                    // This applies only when there is no failure. Because it runs before the
                    // end-of-build check, a grouped end entry shows its sibling's start time, not
                    // its own end time.
                    PublishSessionEntryBase oldestSibling = psle.GroupedPrevSiblings.First();

                    // A null first sibling, or one whose start time is invalid, gives an empty
                    // string.
                    if (oldestSibling != null && oldestSibling.IsValidStartTime)
                        return ToBracketized(GetTimeByDescriptionLevel(oldestSibling.StartTime));

                    return string.Empty;
                }

                if (IsEndLogEntry)
                {
                    if (psle.IsValidEndTime)
                        return ToBracketized(GetTimeByDescriptionLevel(psle.EndTime));

                    return string.Empty;
                }

                // For example, at Minimal level a short time text T becomes "[T]".
                if (psle.IsValidStartTime)
                    return ToBracketized(GetTimeByDescriptionLevel(psle.StartTime));

                return string.Empty;
            }         
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
