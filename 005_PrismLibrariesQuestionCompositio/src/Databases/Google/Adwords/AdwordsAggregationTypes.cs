/*
 * String tags for how report rows are grouped. AdwordsTableConstants.GetInfoFromTableName hands
 * one of them back through its aggregationType out parameter.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    public class AdwordsAggregationTypes
    {
        public const string Daily = "Daily";

        public const string Monthly = "Monthly";

        public const string Weekly = "Weekly";

        public const string Quarterly = "Quarterly";

        public const string DayOfWeek = "DayOfWeek";

        public const string Account = "Account";

        public const string AdGroup = "AdGroup";

        public const string Campaign = "Campain";
    }
}
