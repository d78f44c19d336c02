using System;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel {
    /// <summary>
    ///  Represents an excel range.
    /// </summary>
    public interface IRange: IDisposable {
        /// <summary>
        ///  Gets a sub-range object relative by its row and colun indices
        ///  in the parent range.
        /// </summary>
        Excel.ExcelObjectModel.IRange this[int row, int column] { get; }

        /// <summary>
        ///  Gets a sub-range object relative by its row and colun indices
        ///  in the parent range.
        /// </summary>
        Excel.ExcelObjectModel.IRange this[int row, int column, int rowCount, int columnCount] { get; }

        /// <summary>
        ///  Gets the total row (not number) count in the range.
        /// </summary>
        int RowCount { get; }

        /// <summary>
        ///  Gets the total column (not number) count in the range.
        /// </summary>
        int ColumnCount { get; }

        /// <summary>
        ///  Gets the excel's A1 formatted string representing
        ///  the range as a string.
        /// </summary>
        string Address { get; }

        /// <summary>
        ///  Gets a A1 formatted text of the range as
        /// </summary>
        string Text { get; }

        /// <summary>
        ///  Gets the column's index (zero based) in the sheet.
        /// </summary>
        int Column { get; }

        /// <summary>
        ///  Determines whether the range contains dateTime values.
        /// </summary>
        bool IsDateTime(int column);

        /// <summary>
        ///  Determines whether the range contains int values.
        /// </summary>
        bool IsInteger(int column);

        /// <summary>
        ///  Determines whether the range contains double values.
        /// </summary>
        bool IsDouble(int column);

        /// <summary>
        ///  Determines whether the range contains string values.
        /// </summary>
        bool IsString(int column);

        /// <summary>
        /// Cell contents as raw values, whereas Text is the formatted view. Call Materialize first,
        /// since access through IRange requires it.
        /// </summary>
        object Value { get; }

        /// <summary>
        ///  Materialize individual cell access to a range of cells.
        ///  To be used BEFORE accessing abything through IRange
        /// </summary>
        /// <returns>void</returns>
        void Materialize();
    }
}
