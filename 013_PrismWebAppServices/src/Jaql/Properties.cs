/*
 * Request and response property names for query handling, kept as string constants. They cover
 * query settings such as sql, datasource and sort, the result sections headers and values, output
 * format options, and offset and count for paging.
 */
namespace Prism.Web.AppServices.Jaql
{
    public static class Properties
    {
        public const string Sql = "sql";
        public const string IsMaskedResponse = "isMaskedResponse";
        public const string Datasource = "datasource";
        public const string Sort = "sort";
        public const string Metadata = "metadata";
        public const string Panel = "panel";

        public const string Headers = "headers";
        public const string Values = "values";
        public const string IncludeHeaders = "includeHeaders";

        public const string Format = "format";
        public const string CsvSeparator = "csvSeparator";

        public const string Offset = "offset";
        public const string Count = "count";
    }
}
