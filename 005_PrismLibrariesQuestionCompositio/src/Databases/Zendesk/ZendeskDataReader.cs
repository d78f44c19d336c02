namespace Prism.Libraries.QuestionComposition.Databases.Zendesk
{
    /// <summary>
    /// Reader returned by ZendeskDatabase.ExecuteReportReader and ZendeskCommand: reads the rows
    /// of a Zendesk view fetched into a Table.
    /// </summary>
    public class ZendeskDataReader : GenericDataReader
    {
        public ZendeskDataReader(Table table)
            : base(table)
        {
        }
    }
}
