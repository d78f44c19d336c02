using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Common.Office.Excel.Automation
{
	using DateTime = System.DateTime;
  /// <summary>Object for accessing a range of cells in an ExcelWorksheet.</summary>
  public class ExcelRange : ExcelComObjectWrapper
  {
    /// <summary>
    /// Type detection stops once this many non-empty cells in a column have been examined.
    /// </summary>
    private const int NUMBER_OF_ROWS_REQUIRED_TO_DETERMINE_COLUMN_TYPE = 10;
    /// <summary>
    /// A column with more empty cells in a row than this is given up on and treated as text.
    /// </summary>
    private const int MAX_NUMBER_OF_CONSECUTIVE_NULLS_BEFORE_GIVE_UP = 20;

    internal ExcelRange(object objRange) : base(objRange)
    {
    }

    private bool IsDateTime(string value, out DateTime result)
    {
      // Result holds the current time on failure; callers must look only at the return value.
      result = DateTime.Now;
      if ( value == null )
        return false;

      try
      {
        // Parsing follows the current thread culture, so the same cell text can be read as a date
        // on one machine and rejected on another.
        result = DateTime.Parse(value, CultureInfo.CurrentCulture.DateTimeFormat);
        return true;
      }
      catch
      {
        return false;
      }
    }

    private bool IsInteger(string value, out int result)
    {
      result = -1;
      try
      {
        // Convert.ToInt32 on a null string returns 0 without throwing, so null counts as an
        // integer here; the caller filters out nulls before this point.
        result = Convert.ToInt32(value);
        return true;
      }
      catch
      {
        return false;
      }
    }

    private bool IsDecimal(string value, out double result)
    {
      result = -1.0;
      try
      {
        result = Convert.ToDouble(value);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>Gets the names of the columns in the range.</summary>
    /// <param name="firstRowIsTitle">If true, the values of the first row are used as
    /// column names; empty title cells fall back to the Excel column letters.</param>
    /// <returns>One name per column in the range.</returns>
    public string[] ColumnNames( bool firstRowIsTitle )
    {
      int top = this.Row;
      int left = this.Column;
      int width = this.ColumnCount;

      string[] retNames = new string[width];
      if ( firstRowIsTitle )
      {
        using ( ExcelWorksheet sheet = this.Worksheet )
        {
          for ( int i = 0 ; i < width; i++ )
          {
            // Titles come from the range's first row; empty cells fall back to column letters, for
            // example column 3 becomes "C".
            string title = sheet.GetCellValue(top, left + i);
            if ( title == null )
              retNames[i] = ExcelAssistant.ConvertOrdinalToExcelColumn(left + i);
            else
              retNames[i] = title;
          }
        }
      }
      else
      {
        for ( int i = 0 ; i < width; i++ )
          retNames[i] = ExcelAssistant.ConvertOrdinalToExcelColumn(left + i);
      }

      return retNames;
    }

    /// <summary>Gets the names of the columns in the range, taking the first row as titles.</summary>
    public string[] ColumnNames()
    {
      return ColumnNames(true);
    }

    /// <summary>Guesses the type of data held by each column in the range by sampling its values.</summary>
    /// <param name="firstRowIsTitle">If true, the first row is skipped.</param>
    /// <returns>One column type per column in the range.</returns>
    public ExcelColumnType[] ColumnTypes( bool firstRowIsTitle )
    {
      int top = this.Row;
      int left = this.Column;
      int height = this.RowCount;
      int width = this.ColumnCount;
      // The returned value is discarded.
      GetProperty("NumberFormat");

      ExcelColumnType[] retTypes = new ExcelColumnType[width];
      using ( ExcelWorksheet sheet = this.Worksheet )
      {
        for ( int col = 0 ; col < width; col++ )
        {
          int valuesChecked = 0;
          int consecutiveNulls = 0;
          bool isDateTime = false;
          bool isNumeric = false;
          for ( int row = 0 ; row < height; row++ )
          {
            if ( firstRowIsTitle && row == 0 )
              continue;

            // Rows skipped as titles do not count toward the sample limit.
            if ( valuesChecked >= NUMBER_OF_ROWS_REQUIRED_TO_DETERMINE_COLUMN_TYPE )
              break;

            string cellValue = sheet.GetCellValue(top + row, left + col);
            if ( cellValue == null )
            {
              consecutiveNulls++;
              // Runs of up to 20 empty cells are skipped; the 21st in a row clears both flags and
              // ends sampling for this column.
              if ( consecutiveNulls <= MAX_NUMBER_OF_CONSECUTIVE_NULLS_BEFORE_GIVE_UP )
                continue;

              isDateTime = false;
              isNumeric = false;
              break;
            }
            consecutiveNulls = 0;

            int intValue;
            double doubleValue;
            DateTime dateValue;
            bool isInteger = IsInteger(cellValue, out intValue);
            // All parses run on the text form of the cell, so the result depends on how Excel's
            // value converts to string.
            bool isDate = IsDateTime(cellValue, out dateValue);

            // Whole numbers only count as years within a plausible range.
            if ( isDate && isInteger && (intValue < 1900 || intValue > 2100) )
              isDate = false;

            // The flags stay set only while every non-empty sampled value agrees with them.
            isDateTime = isDate && (valuesChecked == 0 || isDateTime);
            isNumeric = (isInteger || IsDecimal(cellValue, out doubleValue)) && (valuesChecked == 0 || isNumeric);
            valuesChecked++;
          }

          // A value that is both numeric and a date, such as "2005", is classed as Numeric,
          // because Numeric takes precedence here.
          if ( isDateTime && !isNumeric )
            retTypes[col] = ExcelColumnType.DateTime;
          else if ( isNumeric )
            retTypes[col] = ExcelColumnType.Numeric;
          else
            retTypes[col] = ExcelColumnType.Text;
        }
      }

      return retTypes;
    }

    /// <summary>Guesses the type of data held by each column in the range, skipping the first row.</summary>
    public ExcelColumnType[] ColumnTypes()
    {
      return ColumnTypes(true);
    }

    /// <summary>
    /// Returns a representation of the range in Excel Range format, one example
    /// of which is A4:B10.
    /// </summary>
    /// <returns>An Excel representation (string) of the current range.</returns>
    public override string ToString()
    {
      int top = this.Row;
      int left = this.Column;
      int height = this.RowCount;
      int width = this.ColumnCount;

      // Example: Row 3, Column 3, 5 rows by 5 columns gives "C3:G7".
      return ExcelAssistant.ConvertRangeToExcelFormat(top, left, height, width);
    }

    /// <summary>Gets an ExcelWorksheet object representing the worksheet this 
    /// range resides on.</summary>
    public ExcelWorksheet Worksheet
    {
      get 
      {
        return new ExcelWorksheet(GetProperty("Worksheet"));
      }
    }

    /// <summary>Gets the name of the worksheet these ranges reside in.</summary>
    public string WorksheetName
    {
      get 
      { 
        using (ExcelWorksheet sheet = this.Worksheet)
          return sheet.Name; 
      }
    }
    /// <summary>Gets the first row in the range.</summary>
    public int Row
    {
      get 
      { 
        return (int)GetProperty("Row", null);
      }
    }

    /// <summary>Gets the first column in the range.</summary>
    public int Column
    {
      get 
      { 
        return (int)GetProperty("Column", null); 
      }
    }

    /// <summary>Gets the number of rows in the range.</summary>
    public int RowCount
    {
      get
      {
        // The Rows collection object is released in finally so the COM reference is freed even if
        // the Count call throws.
        object range = this.GetProperty("Rows", null);
        try
        {
          return (int)range.GetType().InvokeMember("Count",
                                                   System.Reflection.BindingFlags.GetProperty, 
                                                   null, range, new object[]{}); 
        }
        finally
        {
          Marshal.ReleaseComObject(range);
          range = null;
        }
      }
    }

    /// <summary>Gets the number of columns in the range.</summary>
    public int ColumnCount
    {
      get
      {
        object range = this.GetProperty("Columns", null);
        try
        {
          return (int)range.GetType().InvokeMember("Count",
                                                   System.Reflection.BindingFlags.GetProperty, 
                                                   null, range, new object[]{}); 
        }
        finally
        {
          Marshal.ReleaseComObject(range);
          range = null;
        }
      }
    }
  }
}
