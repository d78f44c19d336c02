using System.Reflection;

namespace Prism.Runtime.Common.Office.Excel.Automation
{
  public partial class ExcelWorkbookCollection : ExcelComObjectWrapper
  {
    internal ExcelWorkbookCollection(object objWorkbookCollection) : base(objWorkbookCollection)
    {
    }

    /// <summary>Opens a workbook corresponding to the specified file name and adds it
    /// to the workkbooks collection.</summary>
    /// <param name="fileName">Path of the file containing the xls spreadsheet data.</param>
    /// <returns>A reference to a Workbook object.</returns>
    public ExcelWorkbook Open( string fileName )
    {
      // Only the file name is passed; Excel uses its own defaults for read-only mode and the
      // password.
      return new ExcelWorkbook(this.InvokeMethod("Open", fileName));
    }

    /// <summary>Adds a new, empty workbook to the Workbook collection.</summary>
    /// <returns>The new, empty workbook</returns>
    public ExcelWorkbook Add()
    {
      return new ExcelWorkbook(InvokeMethod("Add"));
    }

    /// <summary>Opens a workbook corresponding to the specified file name and adds it to the workkbooks collection.</summary>
    /// <param name="fileName">Path of the file containing the xls spreadsheet data.</param>
    /// <param name="password">A string that represents the password for the workbook.
    /// Case-sensitive.</param>
    public ExcelWorkbook Open( string fileName, string password )
    {
      // Workbooks.Open takes its arguments by position: the password goes in the fourth slot,
      // after file name, UpdateLinks and ReadOnly; the remaining slots are filled with
      // Missing.Value.
      return new ExcelWorkbook(InvokeMethod("Open", fileName, Missing.Value, Missing.Value, password,
        Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
        Missing.Value, Missing.Value, Missing.Value, Missing.Value));
    }

    /// <summary>Opens a workbook corresponding to the specified file name and adds it to the workkbooks collection.</summary>
    /// <param name="fileName">Path of the file containing the xls spreadsheet data.</param>
    /// <param name="readOnly">True to open the workbook in read-only mode.</param>
    public ExcelWorkbook Open( string fileName, bool readOnly )
    {
      // ReadOnly is the third positional argument of Workbooks.Open.
      return new ExcelWorkbook(InvokeMethod("Open", fileName, Missing.Value, readOnly, Missing.Value,
        Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
        Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value));

    }

    /// <summary>Opens a workbook corresponding to the specified file containing the 
    /// xls spreadhseet and adds it to the workkbooks collection.</summary>
    /// <param name="fileName">Path of the file containing the xls spreadsheet data.</param>
    /// <param name="password">A string that represents the password for the workbook.
    /// Case-sensitive.</param>
    /// <param name="readOnly">True to open the workbook in read-only mode.</param>
    public ExcelWorkbook Open( string fileName, string password, bool readOnly )
    {
      // Here the password sits in the fifth slot, which Workbooks.Open uses for WriteResPassword;
      // the other overload puts it in the fourth.
      return new ExcelWorkbook(InvokeMethod("Open", fileName, Missing.Value, readOnly,
        Missing.Value, password, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
        Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value));
    }
  }
}
