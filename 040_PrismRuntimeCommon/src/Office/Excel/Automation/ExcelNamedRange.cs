using System;
using System.Runtime.InteropServices;
using System.Drawing;
using Prism.Runtime.Common.Office.Excel;

namespace Prism.Runtime.Common.Office.Excel.Automation
{
  /// <summary>Provides an object for accessing an Excel range that has been assigned
  /// a name in the Excel workbook.</summary>
  public class ExcelNamedRange : ExcelComObjectWrapper
  {
    /// <summary>
    /// Wraps a single Name object taken from a workbook's Names collection.
    /// </summary>
    internal ExcelNamedRange( object objName ) : base(objName)
    {
    }

    /// <summary>Gets the name of this named range in the workbook.</summary>
    public string Name
    {
      get 
      { 
        return (string)GetProperty("Name", null); 
      }
    }

    /// <summary>Gets the name of the worksheet this named range resides in.</summary>
    public string WorksheetName
    {
      get 
      { 
        using ( ExcelWorksheet sheet = this.Worksheet )
          return sheet.Name; 
      }
    }

    /// <summary>Gets the worksheet object this named range resides in.</summary>
    public ExcelWorksheet Worksheet
    {
      get
      {
        // The intermediate range is released before returning so that only the worksheet reference
        // survives; the caller owns the returned sheet.
        object range = GetProperty("RefersToRange");
        object sheet = XLGetProperty(range, "Worksheet");
        Marshal.ReleaseComObject(range);
        range = null;
        return new ExcelWorksheet(sheet);
      }
    }

    /// <summary>Gets an ExcelRange object encapsulating the underlying Excel range.</summary>
    public ExcelRange Range
    {
      get 
      { 
        return new ExcelRange(GetProperty("RefersToRange", null));
      }
    }

    /// <summary>Gets a rectangle representation of the exact range this named range 
    /// object occupies in the Excel workbook.</summary>
    public Rectangle RangeRectangle
    {
      get
      {
        using ( ExcelRange range = this.Range )
        {
          // Rectangle takes x, y, width, height, so the row is stored as X, the column as Y, the
          // column count as width and the row count as height.
          Rectangle ourRectangle = new Rectangle(range.Row, range.Column, range.ColumnCount, range.RowCount);
          return ourRectangle;
        }
      }
    }
  }
}
