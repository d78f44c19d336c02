using System;
using System.Text;

namespace Prism.Runtime.Common.Office.Excel
{
  /// <summary>
  /// Helper class for Excel range related operations.
  /// </summary>
  public class ExcelAssistant
  {
    /// <summary>Gets the name of the first column in a range.  For example, given "AZ7:C10", 
    /// <c>GetFirstColumnName</c> will return AZ.</summary>
    /// <param name="rangeInExcelFormat">The Excel range to retrieve the column name for.</param>
    /// <returns>The name of the first column in the Excel range.</returns>
    public static string GetFirstColumnName(string rangeInExcelFormat)
    {
      // Example: "AZ7:C10" gives Left 52, which converts back to "AZ".
      ExcelRectangle rect = ConvertExcelRangeToRectangle(rangeInExcelFormat);
      return ConvertOrdinalToExcelColumn(rect.Left);
    }

    /// <summary>Converts an Excel cell column to its oridnal position in a row.</summary>
    /// <param name="columnInExcelFormat">Excel cell column to produce ordinal for.</param>
    /// <returns>The ordinal position (starting at 1) in a row of the column provided.</returns>
    public static int ConvertExcelColumnToOrdinal(string columnInExcelFormat)
    {
      if (columnInExcelFormat == null)
        throw new ArgumentNullException("columnInExcelFormat");

      // Lowercasing makes 'a' the base for both cases. The input must contain letters only; any
      // other character produces a wrong value without throwing.
      columnInExcelFormat = columnInExcelFormat.ToLower();

      int retVal = 0;
      for (int i = 0; i < columnInExcelFormat.Length; i++)
      {
        // Bijective base 26 read from the right: for "AZ", z gives 26 and a gives 1*26, for a
        // total of 52. An empty string returns 0.
        retVal += (int)Math.Pow(26.0, i) * (columnInExcelFormat[columnInExcelFormat.Length - i - 1] - 'a' + 1);
      }

      return retVal;
    }

    /// <summary>Converts a column to an Excel cell label in letter format.</summary>
    /// <param name="column">The columnar position it occupies in a row.</param>
    /// <returns>The position <paramref name="column"/> in a row expressed as an Excel column.</returns>
    public static string ConvertOrdinalToExcelColumn(int column)
    {
      // Zero and negative values are rejected; the accepted range starts at 1.
      if (column < 1)
        throw new ArgumentOutOfRangeException("Argument 'column' must be non-negative.");

      StringBuilder retStr = new StringBuilder();
      do
      {
        // The value is decremented before each digit because the letters have no zero digit; for
        // example 27 becomes 26, giving 'A' with 1 left over, then 0, giving 'A', so the result is
        // "AA".
        column--;
        byte colIndex = (byte)(column % 26);
        char parsedCol = (char)('A' + colIndex);
        retStr.Insert(0, parsedCol);

        column /= 26;
      } while (column != 0);

      return retStr.ToString();
    }

    /// <summary>Converts the given range into Excel-readable format.  For example, given top = left = 3,
    /// rowCount = colCount = 5, it produces the string "C3:G7".</summary>
    /// <param name="row">Starting row.</param>
    /// <param name="column">Starting column.</param>
    /// <param name="rowCount">Number of rows that range spans.</param>
    /// <param name="columnCount">Number of columns that span spans.</param>
    public static string ConvertRangeToExcelFormat(int row, int column, int rowCount, int columnCount)
    {
      string leftColumn = ConvertOrdinalToExcelColumn(column);
      string topRow = row.ToString();

      // This assumes columnCount and rowCount are at least 1; a zero column count makes the end
      // column 0, and the conversion throws.
      string rightColumn = ConvertOrdinalToExcelColumn(column + columnCount - 1);
      string bottomRow = (row + rowCount - 1).ToString();

      return leftColumn + topRow + ":" + rightColumn + bottomRow;
    }

    /// <summary>Converts an Excel range into something we can deal with in terms 
    /// of knowing where a corresponding cell is for us: a rectangle.</summary>
    /// <param name="rangeInExcelFormat">The Excel range to be converted, in Excel
    /// format.  An example of this format is A7:B10.</param>
    /// <returns>A rectangle representation of the specified Excel range.</returns>
    public static ExcelRectangle ConvertExcelRangeToRectangle(string rangeInExcelFormat)
    {
      if (rangeInExcelFormat == null)
        throw new ArgumentNullException("rangeInExcelFormat");

      string[] rowValues = new string[2];
      string[] colValues = new string[2];

      rangeInExcelFormat = rangeInExcelFormat.ToLower();

      int curPos = 0;
      StringBuilder outStr = new StringBuilder();
      int digits;
      // Two passes, one per corner: letters, then digits, with a ':' required only after the first
      // corner.
      for (int i = 0; i < 2; i++)
      {
        digits = curPos;
        while (curPos < rangeInExcelFormat.Length && rangeInExcelFormat[curPos] >= 'a' && rangeInExcelFormat[curPos] <= 'z')
        {
          outStr.Append(rangeInExcelFormat[curPos]); curPos++;
        }

        // Throws if there are no letters, or if the string ends right after the letters with no
        // digits.
        if (curPos == digits || curPos == rangeInExcelFormat.Length)
          throw new FormatException("Proper format is: <Letter(s)><Digit(s)>:<Letter(s)><Digit(s)>)");

        colValues[i] = outStr.ToString();
        outStr = new StringBuilder();

        digits = curPos;
        while (curPos < rangeInExcelFormat.Length && rangeInExcelFormat[curPos] >= '0' && rangeInExcelFormat[curPos] <= '9')
        {
          outStr.Append(rangeInExcelFormat[curPos]);
          curPos++;
        }
        // The second corner may end the string; the first may not, because a ':' must still follow
        // it.
        if (curPos == digits || (curPos == rangeInExcelFormat.Length && i == 0))
          throw new FormatException("Proper format is: <Letter(s)><Digit(s)>:<Letter(s)><Digit(s)>)");

        rowValues[i] = outStr.ToString();
        outStr = new StringBuilder();

        if (i == 0)
        {
          if (curPos == rangeInExcelFormat.Length || rangeInExcelFormat[curPos] != ':')
            throw new FormatException("Proper format is: <Letter(s)><Digit(s)>:<Letter(s)><Digit(s)>)");

          curPos++; // We should currentl be over a ':' character.  Now move, so that next iteration will start in its correct position.
        }
      }
      // Convert.ToInt32 can throw OverflowException when a row has too many digits to fit in an
      // int.
      int top = Convert.ToInt32(rowValues[0]);
      int left = ExcelAssistant.ConvertExcelColumnToOrdinal(colValues[0]);
      int height = Convert.ToInt32(rowValues[1]) - top + 1; // e.g., cells 1 and 3 -> 3-1 = 2, but really 3 cells.
      int width = ExcelAssistant.ConvertExcelColumnToOrdinal(colValues[1]) - left + 1; //e.g. cells C10:CA1

      // Height 0 is impossible here, since the second row always adds 1; for example "A5:A4" gives
      // height 0, passes this check, and produces an empty rectangle.
      if (height < 0)
        throw new FormatException("Top left cell first, bottom right cell second (height is a negative number.");

      if (width < 0)
        throw new FormatException("Top left cell first, bottom right cell second (width is a negative number.");

      // ExcelRectangle takes its arguments in the order left, top, width, height.
      return new ExcelRectangle(left, top, width, height);
    }
  }
}
