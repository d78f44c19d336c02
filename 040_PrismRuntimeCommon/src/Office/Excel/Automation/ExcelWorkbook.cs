using System;
using System.Reflection;
using System.IO;

namespace Prism.Runtime.Common.Office.Excel.Automation
{
  /// <summary>Encapsulates a running Excel.Workbook com object.</summary>
  public class ExcelWorkbook : ExcelComObjectWrapper
  {
    /// <summary>
    /// Wraps a Workbook COM object; the caller is responsible for disposing it.
    /// </summary>
    internal ExcelWorkbook( object objWorkbook) : base(objWorkbook)
    {
    }

    /// <summary>Saves changes made to Excel.Workbook without a password.</summary>
    /// <param name="fileName">Path of the file in which the current Excel.Workbook 
    /// is to be saved, without the default extension.</param>
    public void SaveWithoutPassword( string fileName )
    {
      if ( fileName == null )
        throw new ArgumentNullException("fileName");

      // Any existing file is deleted first, so SaveAs never stops to ask about overwriting; if
      // SaveAs then fails, the old file is already gone.
      if ( File.Exists(fileName) )
        File.Delete(fileName);

      // Positional SaveAs arguments: the file name, then the file format left at its default, then
      // the password explicitly set to null, then the remaining optional arguments left out with
      // Missing.Value.
      this.InvokeMethod("SaveAs", fileName, Missing.Value, null, Missing.Value, 
        Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
        Missing.Value, Missing.Value);
    }

    /// <summary>Activates the workbook, making it the active workbook in this instance of Excel.</summary>
    public void Activate()
    {
      InvokeMethod("Activate");
    }

    /// <summary>Closes the workbook and any worksheets it may contain.</summary>
    public void Close()
     {
      // False is passed as SaveChanges, so unsaved edits are discarded without a prompt.
      InvokeMethod("Close", false);
     }


    /// <summary>Gets the name of the Excel.Workbook.</summary>
    public string Name
    {
      get 
      { 
        return (string)GetProperty("Name", null); 
      }
    }
    /// <summary>Gets the name of the Excel.Workbook, including its path.</summary>
    public string FullName
    {
      get { return (string)GetProperty("FullName", null); }
    }

    /// <summary>Gets a worksheet object mirroring the currently active 
    /// worksheet in the spreadsheet.</summary>
    public ExcelWorksheet ActiveWorksheet
    {
      get 
      {
        return new ExcelWorksheet(GetProperty("ActiveSheet"));
      }
    }

    /// <summary>Gets a worksheets collection mirroring all worksheets contained 
    /// in this workbook.</summary>
    public ExcelWorksheetCollection Worksheets
    {
      get
      {
        return new ExcelWorksheetCollection(GetProperty("Worksheets", null));
      }
    }

    /// <summary>Gets a named ranges collection mirroring the named ranges 
    /// in this workbook.</summary>
    public ExcelNamedRangeCollection NamedRanges
    {
      get
      {
        return new ExcelNamedRangeCollection(GetProperty("Names", null));
      }
    }
  }
}
