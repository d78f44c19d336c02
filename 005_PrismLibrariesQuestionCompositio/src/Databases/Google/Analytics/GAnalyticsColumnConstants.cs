/*
 * Holds the fixed column name string used for the site column.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Google.Analytics
{
    internal class GAnalyticsColumnConstants
    {
        public const string D_Site = "Site";
    }
}
