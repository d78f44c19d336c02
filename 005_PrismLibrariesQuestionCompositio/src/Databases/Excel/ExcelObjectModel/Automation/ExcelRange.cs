using System;
using Prism.Runtime.Common.Office.Excel.Automation;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Automation
{
    /// <summary>
    /// A cell range of a workbook open in Excel. Rows and columns are zero-based and relative to
    /// the range, as in the other object models; Excel counts from 1. The Is* checks classify a
    /// column by its first non-blank cell, skipping the first row as a header when the range has
    /// more than one row.
    /// </summary>
    public class ExcelRange : ExcelComObjectWrapper, IRange
    {
        internal ExcelRange(object comObject)
            : base(comObject)
        {
        }

        public IRange this[int row, int column]
        {
            get { return new ExcelRange(GetProperty("Item", row + 1, column + 1)); }
        }

        public IRange this[int row, int column, int rowCount, int columnCount]
        {
            get
            {
                object first = GetProperty("Item", row + 1, column + 1);
                object last = GetProperty("Item", row + rowCount, column + columnCount);
                return new ExcelRange(GetProperty("Range", first, last));
            }
        }

        public int RowCount
        {
            get { return Convert.ToInt32(XLGetProperty(GetProperty("Rows"), "Count")); }
        }

        public int ColumnCount
        {
            get { return Convert.ToInt32(XLGetProperty(GetProperty("Columns"), "Count")); }
        }

        public string Address
        {
            get { return (string)GetProperty("Address"); }
        }

        public string Text
        {
            get { return Convert.ToString(GetProperty("Text")); }
        }

        /// <summary>
        /// Zero-based index of the range's first column on its sheet.
        /// </summary>
        public int Column
        {
            get { return Convert.ToInt32(GetProperty("Column")) - 1; }
        }

        /// <summary>
        /// A single cell gives its value; a larger range gives an array whose bounds start at 1.
        /// Date cells give DateTime values.
        /// </summary>
        public object Value
        {
            get { return GetProperty("Value"); }
        }

        public bool IsDateTime(int column)
        {
            object value = FirstValue(column);
            return value is DateTime;
        }

        public bool IsInteger(int column)
        {
            object value = FirstValue(column);
            return value is double && Math.Floor((double)value) == (double)value;
        }

        public bool IsDouble(int column)
        {
            object value = FirstValue(column);
            return value is double || value is decimal;
        }

        public bool IsString(int column)
        {
            object value = FirstValue(column);
            return value is string || value is bool;
        }

        /// <summary>
        /// The values stay in Excel and are read cell by cell.
        /// </summary>
        public void Materialize()
        {
        }

        private object FirstValue(int column)
        {
            int rowCount = RowCount;
            for (int i = rowCount > 1 ? 1 : 0; i < rowCount; i++)
            {
                object value = XLGetProperty(GetProperty("Item", i + 1, column + 1), "Value");
                if (value is string && ((string)value).Trim().Length == 0)
                {
                    value = null;
                }
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }
    }
}
