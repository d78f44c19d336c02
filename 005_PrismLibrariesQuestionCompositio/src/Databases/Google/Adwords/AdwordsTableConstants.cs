/*
 * Lists the report table names as display strings and maps each one to a report kind and an
 * aggregation type. GetInfoFromTableName knows all sixteen constants. The By Campaign and By
 * AdGroup keyword tables give the same result as the plain keyword table of the same period.
 * AdwordsColumnConstants.IsAggregationColumn tests the same constants to choose a table's Date,
 * Week or Month column.
 */
using System;
namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    public static class AdwordsTableConstants
    {
        /// <summary>
        /// Callers must pass these exact strings, slashes and commas included, as table names,
        /// because every lookup here compares them exactly.
        /// </summary>
        public const string Keywords_Daily = "Placement/Keyword, Daily Report";

        public const string Keywords_Monthly = "Placement/Keyword, Monthly Report";

        public const string Keywords_Weekly = "Placement/Keyword, Weekly Report";

        public const string Keywords_Daily_By_Campaign = "Placement/Keyword By Campaign, Daily Report";

        public const string Keywords_Monthly_By_Campaign = "Placement/Keyword By Campaign, Monthly Report";

        public const string Keywords_Weekly_By_Campaign = "Placement/Keyword By Campaign, Weekly Report";

        public const string Keywords_Daily_By_AdGroup = "Placement/Keyword By AdGroup, Daily Report";

        public const string Keywords_Monthly_By_AdGroup = "Placement/Keyword By AdGroup, Monthly Report";

        public const string Keywords_Weekly_By_AdGroup = "Placement/Keyword By AdGroup, Weekly Report";

        public const string SearchQuery_Daily = "Search Queries, Daily Report";

        public const string SearchQuery_Monthly = "Search Queries, Monthly Report";

        public const string SearchQuery_Weekly = "Search Queries, Weekly Report";

        public const string Geographic = "Geographic Report";

        public const string AdPerformance_Daily = "Ad Performance, Daily Report";

        public const string AdPerformance_Monthly = "Ad Performance, Monthly Report";

        public const string AdPerformance_Weekly = "Ad Performance, Weekly Report";

        /// <summary>
        /// Returns the report kind (Keyword, Query, Geographic or Creative) and sets
        /// aggregationType to one of the AdwordsAggregationTypes strings. Matching is exact and
        /// case-sensitive. Example: Placement/Keyword By AdGroup, Daily Report returns Keyword with
        /// Daily, and Ad Performance, Weekly Report returns Creative with Weekly.
        /// </summary>
        public static string GetInfoFromTableName(string tableName, out string aggregationType)
        {
            if (tableName == Keywords_Daily)
            {
                aggregationType = AdwordsAggregationTypes.Daily;
                return "Keyword";
            }
            else if (tableName == Keywords_Monthly)
            {
                aggregationType = AdwordsAggregationTypes.Monthly;
                return "Keyword";
            }
            else if (tableName == Keywords_Weekly)
            {
                aggregationType = AdwordsAggregationTypes.Weekly;
                return "Keyword";
            }
            else if (tableName == Keywords_Daily_By_Campaign)
            {
                aggregationType = AdwordsAggregationTypes.Daily;
                return "Keyword";
            }
            else if (tableName == Keywords_Daily_By_AdGroup)
            {
                aggregationType = AdwordsAggregationTypes.Daily;
                return "Keyword";
            }
            else if (tableName == Keywords_Monthly_By_Campaign)
            {
                aggregationType = AdwordsAggregationTypes.Monthly;
                return "Keyword";
            }
            else if (tableName == Keywords_Monthly_By_AdGroup)
            {
                aggregationType = AdwordsAggregationTypes.Monthly;
                return "Keyword";
            }
            else if (tableName == Keywords_Weekly_By_Campaign || tableName == Keywords_Weekly_By_AdGroup)
            {
                // The two weekly keyword variants share one branch. They give the same result as
                // the daily and monthly variants do for their periods.
                aggregationType = AdwordsAggregationTypes.Weekly;
                return "Keyword";
            }
            else if (tableName == SearchQuery_Daily)
            {
                aggregationType = AdwordsAggregationTypes.Daily;
                return "Query";
            }
            else if (tableName == SearchQuery_Monthly)
            {
                aggregationType = AdwordsAggregationTypes.Monthly;
                return "Query";
            }
            else if (tableName == SearchQuery_Weekly)
            {
                aggregationType = AdwordsAggregationTypes.Weekly;
                return "Query";
            }
            else if (tableName == Geographic)
            {
                // This is the only case whose aggregation type is not a period; the Geographic
                // table gets AdGroup.
                aggregationType = AdwordsAggregationTypes.AdGroup;
                return "Geographic";
            }
            else if (tableName == AdPerformance_Daily)
            {
                aggregationType = AdwordsAggregationTypes.Daily;
                return "Creative";
            }
            else if (tableName == AdPerformance_Monthly)
            {
                aggregationType = AdwordsAggregationTypes.Monthly;
                return "Creative";
            }
            else if (tableName == AdPerformance_Weekly)
            {
                aggregationType = AdwordsAggregationTypes.Weekly;
                return "Creative";
            }

            // Any other name, null included, throws NotSupportedException with the name as its
            // message, so there is no default report kind.
            throw new NotSupportedException(tableName);
        }
    }
}
