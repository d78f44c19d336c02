/*
 * Wraps a SpreadsheetGear range as IRange and adds four column-type probes that
 * ExcelDatabaseSQLite uses to choose column types. Each probe scans one column from row 1 (row 0
 * is the header) unless the range has a single row, skips blank cells, and returns its verdict at
 * the first non-blank cell, so no later cell affects the result. A cell is blank when its value is
 * null, an error, an empty string, or a string that begins with whitespace and trims to nothing.
 * Text and Value soften errors: Text falls back to Value, and Value turns error values into null.
 */
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel;
using System;
namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003
{
    public class Excel2003Range : IRange
    {
        /// <summary>
        /// Internal so other wrappers can reach the SpreadsheetGear object, and so the probes can
        /// read cell formats directly.
        /// </summary>
        internal SpreadsheetGear.IRange spgRange;
        public Excel2003Range(SpreadsheetGear.IRange spgRange)
        {
            this.spgRange = spgRange;
        }
        public IRange this[int row, int column]
        {
            get
            {
                // Each access wraps a new sub-range; no wrapper is cached.
                return new Excel2003Range(spgRange[row, column]);
            }
        }
        public IRange this[int row, int column, int rowCount, int coulmnCount]
        {
            get
            {
                return new Excel2003Range(spgRange[row, column, rowCount, coulmnCount]);
            }
        }
        public int Column
        {
            get
            {
                return spgRange.Column;
            }
        }
        /// <summary>
        /// When SpreadsheetGear cannot produce display text, the raw value's string form is
        /// returned instead, and an empty string is returned for a null value, so this getter
        /// itself does not throw.
        /// </summary>
        public string Text
        {
            get
            {
                try
                {
                    return spgRange.Text;
                }
                catch
                {
                    object val = Value;
                    if (val == null)
                    {
                        val = string.Empty;
                    }
                    return val.ToString();
                }
            }
        }
        public int RowCount
        {
            get
            {
                return spgRange.RowCount;
            }
        }
        public int ColumnCount
        {
            get
            {
                return spgRange.ColumnCount;
            }
        }
        public string Address
        {
            get
            {
                return spgRange.Address;
            }
        }
        /// <summary>
        /// SpreadsheetGear error values such as division errors come back as null, so callers see
        /// them as empty.
        /// </summary>
        public object Value
        {
            get
            {
                object val = spgRange.Value;
                if (val is SpreadsheetGear.ValueError)
                {
                    val = null;
                }
                return val;
            }
        }
        /// <summary>
        /// True when the first non-blank cell has a Date or DateTime number format and either is
        /// not a double or is a double that FromOADate accepts. A format that cannot be read counts
        /// as General, which returns false.
        /// </summary>
        public bool IsDateTime(int column)
        {
            // A single-row range has no separate header, so its only row is examined.
            for (int i = RowCount > 1 ? 1 : 0; i < RowCount; i++)
            {
                SpreadsheetGear.IRange cell = spgRange[i, column];
                object val = cell.Value;
                if (val is string)
                {
                    string str = val as string;
                    if (str.Length > 0 && char.IsWhiteSpace(str[0]))
                    {
                        str = str.Trim();
                        if (str.Equals(string.Empty))
                        {
                            val = null;
                        }
                    }
                }
                else if (val is SpreadsheetGear.ValueError)
                {
                    val = null;
                }
                // An empty string reaches this test unchanged and is skipped here.
                if ((val != null) && (!val.Equals(string.Empty)))
                {
                    SpreadsheetGear.NumberFormatType nft;
                    try
                    {
                        nft = cell.NumberFormatType;
                    }
                    catch
                    {
                        nft = SpreadsheetGear.NumberFormatType.General;
                    }
                    if ((nft == SpreadsheetGear.NumberFormatType.DateTime) ||
                        (nft == SpreadsheetGear.NumberFormatType.Date))
                    {
                        // The format has already said the cell is a date; this check only rejects
                        // doubles outside the range that FromOADate accepts.
                        if (cell.Value is double)
                        {
                            double dVal = (double)cell.Value;
                            try
                            {
                                DateTime.FromOADate(dVal);
                                return true;
                            }
                            catch
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// True when the first non-blank cell has a defined number format, the column is not a date
        /// column, and the value is a whole-number double (3.0 yes, 3.5 no) or a value that is
        /// neither string, bool nor double.
        /// </summary>
        public bool IsInteger(int column)
        {
            for (int i = RowCount > 1 ? 1 : 0; i < RowCount; i++)
            {
                SpreadsheetGear.IRange cell = spgRange[i, column];

                object val = cell.Value;
                if (val is string)
                {
                    string str = val as string;
                    if (str.Length > 0 && char.IsWhiteSpace(str[0]))
                    {
                        str = str.Trim();
                        if (str.Equals(string.Empty))
                        {
                            val = null;
                        }
                    }
                }
                else if (val is SpreadsheetGear.ValueError)
                {
                    val = null;
                }
                if ((val != null) && (!val.Equals(string.Empty)))
                {
                    // IsDateTime rescans the column from the top each time it is called here.
                    if ((cell.NumberFormatDefined) && (!IsDateTime(column)))
                    {
                        if (cell.Value is double)
                        {
                            double dVal = (double)cell.Value;
                            double fVal = Math.Floor(dVal);
                            if (fVal == dVal)
                            {
                                return true;
                            }
                            return false;
                        }
                        // Any type not caught by these checks falls through and counts as an
                        // integer.
                        if (cell.Value is string)
                        {
                            return false;
                        }
                        if (cell.Value is bool)
                        {
                            return false;
                        }
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// True when the first non-blank cell has a defined number format, the column is not a date
        /// column, and the value is a double or the format is Currency or Percent. Every whole
        /// number that IsInteger accepts is also accepted here, which is why GetSchema picks
        /// Decimal for such columns.
        /// </summary>
        public bool IsDouble(int column)
        {
            for (int i = RowCount > 1 ? 1 : 0; i < RowCount; i++)
            {
                SpreadsheetGear.IRange cell = spgRange[i, column];
                object val = cell.Value;
                if (val is string)
                {
                    string str = val as string;
                    if (str.Length > 0 && char.IsWhiteSpace(str[0]))
                    {
                        str = str.Trim();
                        if (str.Equals(string.Empty))
                        {
                            val = null;
                        }
                    }
                }
                else if (val is SpreadsheetGear.ValueError)
                {
                    val = null;
                }
                if ((val != null) && (!val.Equals(string.Empty)))
                {
                    if ((cell.NumberFormatDefined) && (!IsDateTime(column)))
                    {
                        SpreadsheetGear.NumberFormatType nft;
                        try
                        {
                            nft = cell.NumberFormatType;
                        }
                        catch
                        {
                            nft = SpreadsheetGear.NumberFormatType.General;
                        }
                        if (cell.Value is double)
                        {
                            return true;
                        }
                        // Reached only by non-double values, such as a string in a cell formatted
                        // as currency or percent.
                        if ((nft == SpreadsheetGear.NumberFormatType.Currency) ||
                            (nft == SpreadsheetGear.NumberFormatType.Percent))
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// True when the first non-blank cell holds a string or a bool and its format is neither
        /// Currency nor Percent. Numbers and dates make it false.
        /// </summary>
        public bool IsString(int column)
        {
            for (int i = RowCount > 1 ? 1 : 0; i < RowCount; i++)
            {
                SpreadsheetGear.IRange cell = spgRange[i, column];
                object val = cell.Value;

                if (val is string)
                {
                    string str = val as string;
                    if (str.Length > 0 && char.IsWhiteSpace(str[0]))
                    {
                        str = str.Trim();
                        if (str.Equals(string.Empty))
                        {
                            val = null;
                        }
                    }
                }
                else if (val is SpreadsheetGear.ValueError)
                {
                    val = null;
                }

                if ((val != null) && (!val.Equals(string.Empty)))
                {
                    if (cell.Value is string || cell.Value is bool)
                    {
                        SpreadsheetGear.NumberFormatType nft;
                        try
                        {
                            nft = cell.NumberFormatType;
                        }
                        catch
                        {
                            nft = SpreadsheetGear.NumberFormatType.General;
                        }
                        // A currency or percent format overrides the stored text; IsDouble counts
                        // such cells instead.
                        if (nft == SpreadsheetGear.NumberFormatType.Currency)
                        {
                            return false;
                        }
                        if (nft == SpreadsheetGear.NumberFormatType.Percent)
                        {
                            return false;
                        }

                        return true;
                    }

                    return false;
                }
            }
            return false;
        }
        public void Materialize()
        {
        }
        public void Dispose()
        {
        }
    }
}
