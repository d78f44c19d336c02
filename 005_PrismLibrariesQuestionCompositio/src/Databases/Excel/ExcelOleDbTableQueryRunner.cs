namespace Prism.Libraries.QuestionComposition.Databases.Excel
{
    /// <summary>
    /// Runs a <see cref="TableQuery"/> against an Excel workbook read through OLE DB, as SQL built
    /// by the database's scripter (like <see cref="Excel2007TableQueryRunner"/>).
    /// </summary>
    public class ExcelOleDbTableQueryRunner : TableQueryRunner<ExcelOleDbDatabase>
    {
    }
}
