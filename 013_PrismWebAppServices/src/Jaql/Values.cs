/*
 * Lowercase names of the two result data types, JSON and CSV.
 */
namespace Prism.Web.AppServices.Jaql
{
    public static class Values
    {
        public const string DataType_JSON = "json";
        public const string DataType_CSV = "csv";
    }
}
