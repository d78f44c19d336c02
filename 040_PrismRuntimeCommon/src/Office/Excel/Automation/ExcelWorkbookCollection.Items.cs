namespace Prism.Runtime.Common.Office.Excel.Automation
{
  public partial class ExcelWorkbookCollection
  {
    /// <summary>Number of open workbooks.</summary>
    public int Count
    {
      get { return (int)GetProperty("Count"); }
    }

    /// <summary>Workbook by 0-based index (Excel collections are 1-based).</summary>
    public ExcelWorkbook this[int index]
    {
      get { return new ExcelWorkbook(GetProperty("Item", index + 1)); }
    }
  }
}
