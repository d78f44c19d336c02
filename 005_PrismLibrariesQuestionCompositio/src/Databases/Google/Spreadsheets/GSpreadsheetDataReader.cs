namespace Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets
{
    /// <summary>
    /// Reader returned by GSpreadsheetDatabase.ExecuteReportReader: reads the rows of a worksheet
    /// fetched into a Table.
    /// </summary>
    public class GSpreadsheetDataReader : GenericDataReader
    {
        public GSpreadsheetDataReader(Table table)
            : base(table)
        {
        }
    }
}
