/*
 * Holds the report column names as string constants, plus static lookups keyed on them. The
 * lookups give a column's extra aliases, say whether it is the aggregation column of a given
 * table, whether it is a micro-units column or a constant column, and which name to use in its
 * place. Every lookup compares with ==, so matches are exact and case-sensitive, unlike
 * AdwordsColumns, which lower-cases names. A name that no branch knows gets a neutral answer: an
 * empty list, false, or the name itself.
 */
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    public class AdwordsColumnConstants
    {
        public const string AdGroup = "AdGroup";

        public const string AdGroupID = "AdGroupId";

        public const string AdGroupStatus = "AdGroupStatus";

        public const string AveragePosition = "AveragePosition";

        public const string CPC = "CPC";

        public const string CPM = "CPM";

        public const string CTR = "CTR";

        public const string Campaign = "Campaign";

        public const string CampaignID = "CampaignId";

        public const string CampaignStatus = "CampaignStatus";

        public const string Clicks = "Clicks";

        public const string ConversionRate = "ConversionRate";

        public const string Cost = "Cost";

        public const string CostPerConversion = "CostPerConverstion";

        public const string Impressions = "Impressions";

        public const string Conversions = "Conversions";

        /// <summary>
        /// This value contains spaces and parentheses, and a lookup only matches it when those are
        /// given exactly.
        /// </summary>
        public const string ConversionsManyPerClick = "Conversions (Many-Per-Click)";

        /// <summary>
        /// The escaped backslash makes this value the text Placement\Keyword with a single
        /// backslash. That differs from the forward slash used in the AdwordsTableConstants table
        /// names.
        /// </summary>
        public const string PlacementKeyword = "Placement\\Keyword";

        public const string KeywordStatus = "KeywordStatus";

        /// <summary>
        /// Date, Month and Week are the columns IsAggregationColumn accepts for daily, monthly and
        /// weekly tables. Week also has the alias weekStart.
        /// </summary>
        public const string Date = "Date";

        public const string Month = "Month";

        public const string Week = "Week";

        public const string Country = "Country";

        public const string City = "City";

        public const string DailyCTR = "DailyCTR";

        /// <summary>
        /// This is the only name for which IsConstantColumn returns true.
        /// </summary>
        public const string ClientEmail = "ClientEmail";

        public const string SearchQuery = "SearchQuery";

        public const string MatchType = "MatchType";

        public const string Metro = "Metro";

        public const string Region = "Region";

        public const string AdStatus = "AdStatus";

        public const string BottomPosition = "BottomPosition";

        public const string AdDestinationURL = "DestinationURL";

        public const string AdType = "AdType";

        public const string Headline = "HeadLine";

        public const string DescriptionLine1 = "DescriptionLine2";

        public const string DescriptionLine2 = "DescriptionLine3";

        public const string QualityScore = "QualityScore";

        public const string TopPosition = "TopPosition";

        public const string DisplayURL = "DisplayUrl";

        public const string CreativeID = "CreativeId";

        /// <summary>
        /// Returns a new list on every call, so the caller may change it freely. Example:
        /// GetAliases("Impressions") gives [imps], and GetAliases("KeywordStatus") gives
        /// [siteKwStatus, kwStatus]. GetAliases("impressions") gives an empty list, because the
        /// comparison is case-sensitive.
        /// </summary>
        public static List<string> GetAliases(string columnName)
        {
            List<string> aliases = new List<string>();

            // Each branch tests a different constant value, so a name falls into at most one
            // branch, and branch order does not change the result.
            if (columnName == AdwordsColumnConstants.PlacementKeyword)
            {
                aliases.Add("kwSite");
                aliases.Add("keyword");
            }
            else if (columnName == AdwordsColumnConstants.KeywordStatus)
            {
                aliases.Add("siteKwStatus");
                aliases.Add("kwStatus");
            }
            else if (columnName == AdwordsColumnConstants.Impressions)
            {
                aliases.Add("imps");
            }
            else if (columnName == AdwordsColumnConstants.AveragePosition)
            {
                aliases.Add("pos");
            }
            else if (columnName == AdwordsColumnConstants.AdGroupStatus)
            {
                aliases.Add("agStatus");
            }
            else if (columnName == AdwordsColumnConstants.CampaignStatus)
            {
                aliases.Add("campStatus");
            }
            else if (columnName == AdwordsColumnConstants.ConversionRate)
            {
                aliases.Add("convRate");
            }
            else if (columnName == AdwordsColumnConstants.CostPerConversion)
            {
                aliases.Add("costPerConv");
            }
            else if (columnName == AdwordsColumnConstants.ConversionsManyPerClick)
            {
                // ConversionsManyPerClick and Conversions are different strings, so transactions
                // is an alias only of the many-per-click column and conv only of Conversions.
                aliases.Add("transactions");
            }
            else if (columnName == AdwordsColumnConstants.Conversions)
            {
                aliases.Add("conv");
            }
            else if (columnName == AdwordsColumnConstants.SearchQuery)
            {
                // SearchQuery gets the alias Query, which is also the name GetRealName returns for
                // it.
                aliases.Add("Query");
            }
            else if (columnName == AdwordsColumnConstants.MatchType)
            {
                aliases.Add("queryMatchType");
            }
            else if (columnName == AdwordsColumnConstants.AdStatus)
            {
                aliases.Add("creativeStatus");
            }
            else if (columnName == AdwordsColumnConstants.BottomPosition)
            {
                aliases.Add("bottomPosition");
            }
            else if (columnName == AdwordsColumnConstants.AdDestinationURL)
            {
                aliases.Add("creativeDestUrl");
            }
            else if (columnName == AdwordsColumnConstants.AdType)
            {
                aliases.Add("creativeType");
            }
            else if (columnName == AdwordsColumnConstants.DescriptionLine1)
            {
                aliases.Add("desc1");
            }
            else if (columnName == AdwordsColumnConstants.DescriptionLine2)
            {
                aliases.Add("desc2");
            }
            else if (columnName == AdwordsColumnConstants.QualityScore)
            {
                aliases.Add("qualityScore");
            }
            else if (columnName == AdwordsColumnConstants.TopPosition)
            {
                aliases.Add("topPosition");
            }
            else if (columnName == AdwordsColumnConstants.DisplayURL)
            {
                aliases.Add("creativeVisURL");
            }
            else if (columnName == AdwordsColumnConstants.Week)
            {
                aliases.Add("weekStart");
            }

            return aliases;
        }

        /// <summary>
        /// Returns true only for one column in each of the nine plain Keyword, Search Query and Ad
        /// Performance tables: Date for the daily tables, Week for the weekly ones and Month for
        /// the monthly ones. The By Campaign and By AdGroup keyword tables and the Geographic table
        /// always give false. Example: (Search Queries, Weekly Report, Week) gives true, while
        /// (Search Queries, Weekly Report, Date) and (Placement/Keyword By Campaign, Daily Report,
        /// Date) give false.
        /// </summary>
        public static bool IsAggregationColumn(string tableName, string columnName)
        {
            if (tableName == AdwordsTableConstants.Keywords_Daily)
            {
                if (columnName == AdwordsColumnConstants.Date)
                {
                    return true;
                }
            }
            else if (tableName == AdwordsTableConstants.Keywords_Monthly)
            {
                if (columnName == AdwordsColumnConstants.Month)
                {
                    return true;
                }
            }
            else if (tableName == AdwordsTableConstants.Keywords_Weekly)
            {
                if (columnName == AdwordsColumnConstants.Week)
                {
                    return true;
                }
            }
            else if (tableName == AdwordsTableConstants.SearchQuery_Daily)
            {
                if (columnName == AdwordsColumnConstants.Date)
                {
                    return true;
                }
            }
            else if (tableName == AdwordsTableConstants.SearchQuery_Monthly)
            {
                if (columnName == AdwordsColumnConstants.Month)
                {
                    return true;
                }
            }
            else if (tableName == AdwordsTableConstants.SearchQuery_Weekly)
            {
                if (columnName == AdwordsColumnConstants.Week)
                {
                    return true;
                }
            }
            else if (tableName == AdwordsTableConstants.AdPerformance_Monthly)
            {
                if (columnName == AdwordsColumnConstants.Month)
                {
                    return true;
                }
            }
            else if (tableName == AdwordsTableConstants.AdPerformance_Daily)
            {
                if (columnName == AdwordsColumnConstants.Date)
                {
                    return true;
                }
            }
            else if (tableName == AdwordsTableConstants.AdPerformance_Weekly)
            {
                if (columnName == AdwordsColumnConstants.Week)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decided by the column name alone; tableName is never read. CPC, CPM, CostPerConversion
        /// and Cost give true in every table, and every other name gives false.
        /// </summary>
        public static bool IsMicroUnitsColumn(string tableName, string columnName)
        {
            if (columnName == AdwordsColumnConstants.CPC)
            {
                return true;
            }
            else if (columnName == AdwordsColumnConstants.CPM)
            {
                return true;
            }
            else if (columnName == AdwordsColumnConstants.CostPerConversion)
            {
                return true;
            }
            else if (columnName == AdwordsColumnConstants.Cost)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This also ignores tableName; only ClientEmail gives true.
        /// </summary>
        public static bool IsConstantColumn(string tableName, string columnName)
        {
            if (columnName == AdwordsColumnConstants.ClientEmail)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a column name to the name returned in its place. Names without a branch, such as
        /// Clicks, come back unchanged. Example: PlacementKeyword gives Keyword, SearchQuery gives
        /// Query, AdType gives CreativeType, DisplayURL gives VisibleUrl and
        /// ConversionsManyPerClick gives Transactions.
        /// </summary>
        public static string GetRealName(string columnName)
        {
            if (columnName == AdwordsColumnConstants.PlacementKeyword)
            {
                return "Keyword";
            }
            else if (columnName == AdwordsColumnConstants.SearchQuery)
            {
                return "Query";
            }
            else if (columnName == AdwordsColumnConstants.AdType)
            {
                return "CreativeType";
            }
            else if (columnName == AdwordsColumnConstants.Headline)
            {
                return "DescriptionLine1";
            }
            else if (columnName == AdwordsColumnConstants.DescriptionLine1)
            {
                return AdwordsColumnConstants.DescriptionLine1;
            }
            else if (columnName == AdwordsColumnConstants.DescriptionLine2)
            {
                return AdwordsColumnConstants.DescriptionLine2;
            }
            else if (columnName == AdwordsColumnConstants.DisplayURL)
            {
                return "VisibleUrl";
            }

            else if (columnName == AdwordsColumnConstants.ConversionsManyPerClick)
            {
                return "Transactions";
            }
           
            return columnName;
           
        }
    }
}
