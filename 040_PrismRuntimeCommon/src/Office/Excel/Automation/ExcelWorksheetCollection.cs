namespace Prism.Runtime.Common.Office.Excel.Automation
{
  /// <summary>Provides an object for accessing a collection of spreadsheets in Excel.</summary>
  public class ExcelWorksheetCollection : ExcelComObjectWrapper
  {
    internal ExcelWorksheetCollection( object objWorksheetCollection ) : base(objWorksheetCollection)
    {
    }

    /// <summary> Determines whether the named worksheet is part of the collection of worksheets.</summary>
    /// <param name="name">Name of the worksheet to check for.</param>
    /// <returns>True if the worksheet exists.</returns>
    public bool Contains( string name )
    {
      // The comparison is exact and case-sensitive on the sheet name; the search stops at the
      // first match.
      int count = this.Count;
      bool found = false;
      for ( int i = 0 ; i < count && !found; i++ )
      {
        using (ExcelWorksheet sheet = this[i])
          found = (sheet.Name == name);
      }
      return found;
    }

    /// <summary>Gets a worksheet object from the collection of spreadsheets using
    /// the ordinal of the spreadsheet in the workbook.</summary>
    public ExcelWorksheet this[int index]
    {
      get 
      {
        // Callers index from 0 while Worksheets.Item indexes from 1; for example index 0 returns
        // the first sheet.
        return new ExcelWorksheet(GetProperty("Item", index + 1));
      }
    }

    /// <summary>Gets a worksheet object from the collection of worksheets using the name of the specific worksheet.</summary>
    public ExcelWorksheet this[ string name ]
    {
      get 
      { 
        return new ExcelWorksheet(GetProperty("Item", name));
      }
    }

    /// <summary>Gets the number of spreadsheets in the collection.</summary>
    public int Count
    {
      get 
      {
        return (int)GetProperty("Count", null);
      }
    }
  }
}
