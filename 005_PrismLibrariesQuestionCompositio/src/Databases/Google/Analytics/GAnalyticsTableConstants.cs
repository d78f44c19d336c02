/*
 * Fixed display names for report tables drawn from a web analytics source, grouped by subject
 * (traffic or goals), then by breakdown (none, geography, keyword, content, navigation), then by
 * period (daily, monthly, weekly). They are compile-time constants, so any caller that compares or
 * stores them copies the literal text in when it is built. Changing a string here takes effect in
 * other assemblies only after they are rebuilt, and a table name already saved under the old text
 * will no longer equal the constant.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Google.Analytics
{
    public static class GAnalyticsTableConstants
    {
        /// <summary>
        /// Totals with no breakdown: the text before the comma names the subject and the text after
        /// it names the period.
        /// </summary>
        public const string Traffic_Daily = "Traffic, Daily Report";
        public const string Traffic_Monthly = "Traffic, Monthly Report";
        public const string Traffic_Weekly = "Traffic, Weekly Report";

        public const string Traffic_Geography_Daily = "Traffic By Geography, Daily Report";
        public const string Traffic_Geography_Monthly = "Traffic By Geography, Monthly Report";
        public const string Traffic_Geography_Weekly = "Traffic By Geography, Weekly Report";

        public const string Traffic_Keyword_Daily = "Traffic By Keyword, Daily Report";
        public const string Traffic_Keyword_Monthly = "Traffic By Keyword, Monthly Report";
        public const string Traffic_Keyword_Weekly = "Traffic By Keyword, Weekly Report";

        public const string Traffic_Content_Daily = "Traffic By Content, Daily Report";
        public const string Traffic_Content_Monthly = "Traffic By Content, Monthly Report";
        public const string Traffic_Content_Weekly = "Traffic By Content, Weekly Report";

        public const string Traffic_Navigation_Daily = "Traffic By Navigation, Daily Report";
        public const string Traffic_Navigation_Monthly = "Traffic By Navigation, Monthly Report";
        public const string Traffic_Navigation_Weekly = "Traffic By Content, Navigation Report";

        /// <summary>
        /// The goal groups repeat the five traffic breakdowns with the same three periods, giving
        /// fifteen constants on each side.
        /// </summary>
        public const string Goals_Daily = "Goals, Daily Report";
        public const string Goals_Monthly = "Goals, Monthly Report";
        public const string Goals_Weekly = "Goals, Weekly Report";

        public const string Goals_Geography_Daily = "Goals By Geography, Daily Report";
        public const string Goals_Geography_Monthly = "Goals By Geography, Monthly Report";
        public const string Goals_Geography_Weekly = "Goals By Geography, Weekly Report";

        public const string Goals_Keyword_Daily = "Goals By Keyword, Daily Report";
        public const string Goals_Keyword_Monthly = "Goals By Keyword, Monthly Report";
        public const string Goals_Keyword_Weekly = "Goals By Keyword, Weekly Report";

        public const string Goals_Content_Daily = "Goals By Content, Daily Report";
        public const string Goals_Content_Monthly = "Goals By Content, Monthly Report";
        public const string Goals_Content_Weekly = "Goals By Content, Weekly Report";

        public const string Goals_Navigation_Daily = "Goals By Navigation, Daily Report";
        public const string Goals_Navigation_Monthly = "Goals By Navigation, Monthly Report";
        public const string Goals_Navigation_Weekly = "Goals By Navigation, Weekly Report";
    }
}
