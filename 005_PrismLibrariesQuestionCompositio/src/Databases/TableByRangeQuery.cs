namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Reads one table of a report source for a date range; the range comes from the
    /// connection properties of the database (e.g. StartDate/EndDate of Adwords or Analytics).
    /// </summary>
    public class TableByRangeQuery : TableQuery
    {
        public TableByRangeQuery()
        {
        }

        public TableByRangeQuery(string table)
            : base(table)
        {
        }
    }
}
