using System;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Common.Office.Excel.Automation
{
  /// <summary>Provides an object for accessing a spreadsheet in Excel.</summary>
  public class ExcelWorksheet : ExcelComObjectWrapper
  {
    /// <summary>
    /// Wraps a single Worksheet COM object.
    /// </summary>
    internal ExcelWorksheet(object objWorksheet) : base(objWorksheet)
    {
    }

    #region Methods
    /// <summary>Gets a range object representing the range of cells specified.</summary>
    /// <param name="row">The starting row of the range (Excel indexes from 1).</param>
    /// <param name="column">The starting column of the range (Excel indexes from 1).</param>
    /// <param name="rowCount">The total number of rows of the range.</param>
    /// <param name="columnCount">The total number of columns of the range.</param>
    /// <returns>An ExcelRange object mirroring the defined range.</returns>
    public ExcelRange GetRange( int row, int column, int rowCount, int columnCount )
    {
      // Row and column are 1-based, like Excel's own.
      if ( row < 1 )
        throw new ArgumentOutOfRangeException("Argument 'row' must be greater than zero.");
      if ( column < 1 )
        throw new ArgumentOutOfRangeException("Argument 'column' must be greater than zero.");

      // A count of zero is accepted, but it makes the end cell fall before the start; for example
      // columnCount 0 at column 1 asks for column 0, which the column conversion rejects.
      if ( rowCount < 0 )
        throw new ArgumentOutOfRangeException("Argument 'rowCount' must be non-negative.");
      if ( columnCount < 0 )
        throw new ArgumentOutOfRangeException("Argument 'columnCount' must be non-negative.");
          
      string leftColumn = ExcelAssistant.ConvertOrdinalToExcelColumn(column);
      string topRow = row.ToString();

      string rightColumn = ExcelAssistant.ConvertOrdinalToExcelColumn(column + columnCount - 1);
      string bottomRow = (row + rowCount - 1).ToString();

      string startLocation = leftColumn + topRow;
      string endLocation = rightColumn + bottomRow;
      // The range is requested by its two corner addresses; for example row 2, column 2, 3 rows by
      // 2 columns gives "B2" and "C4".
      object objRange = GetProperty("Range", startLocation, endLocation);

      return new ExcelRange(objRange);
    }

    /// <summary>Gets a range object representing the range of cells specified in standard Excel range format.  Example: "B2:CC10"</summary>
    /// <param name="excelFormatRange">The range of cells to be acquired.  For example, "A1:B10" is the leftmost two columns,
    /// first 10 rows in the worksheet.</param>
    /// <returns>An ExcelRange object mirroring the defined range.</returns>
    public ExcelRange GetRange( string excelFormatRange )
    {
      // The rectangle's Top and Left are 1-based and Height and Width are cell counts, matching
      // the other overload.
      ExcelRectangle rect = ExcelAssistant.ConvertExcelRangeToRectangle(excelFormatRange);

      return this.GetRange(rect.Top, rect.Left, rect.Height, rect.Width);
    }
  
    /// <summary>Gets the string representing the indicated cell.</summary>
    /// <param name="row">Row in spreadsheet.</param>
    /// <param name="column">Column in spreadsheet.</param>
    /// <returns>Value as string representation.</returns>
    public string GetCellValue( int row, int column )
    {
      // Every call fetches Cells again, so reading many cells makes many COM round trips.
      object cells = GetProperty("Cells");
      object item = XLGetProperty(cells, "Item", row, column);
      object val = XLGetProperty(item, "Value");

      string retVal = null;
      // Empty cells return null, not an empty string; callers such as the column-type guess rely
      // on this.
      if ( val != null )
        retVal = val.ToString();
        
      // The Value result is not a COM object, so only the Item and Cells references need
      // releasing.
      Marshal.ReleaseComObject(item);
      item = null;

      Marshal.ReleaseComObject(cells);
      cells = null;

      return retVal;
    }

    #endregion

    #region Properties
    /// <summary>Gets the name of the worksheet.</summary>
    public string Name
    {
      get 
      { 
        return (string)GetProperty("Name", null); 
      }
    }
    /// <summary>Gets the index of the worksheet in the workbook.
    /// Indexing begins at 1.</summary>
    public int Index
    {
      get 
      { 
        return (int)GetProperty("Index", null); 
      }
    }
    /// <summary>Gets an ExcelWorkbook object reprsenting the parent workbook
    /// that encapsulates this worksheet.</summary>
    public ExcelWorkbook Workbook
    {
      get 
      { 
        return new ExcelWorkbook(GetProperty("Workbook"));
      }
    }
    /// <summary>Gets an ExcelRange object representing the range of cells containing
    /// values on the worksheet.</summary>
    public ExcelRange UsedRange
    {
      get
      {
        return new ExcelRange(GetProperty("UsedRange", null));
      }
    }
    #endregion
  }
}
