using System.Dynamic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace System.Data
{
    /// <summary>
    /// Provides extension methods for the <see cref="DataTable"/> type.
    /// </summary>
    public static class DataTableExtensions
    {
        /// <summary>
        /// Writes the contents of the data table to the specified <see cref="TextWriter"/>, using a specific separator.
        /// </summary>
        /// <param name="table">The data table.</param>
        /// <param name="writer">The text writer.</param>
        /// <param name="separator">The separator character.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteCSV(this DataTable table, TextWriter writer, char separator)
        {
            int rowsAmount = table.Rows.Count;
            int colsAmount = table.Columns.Count;

            // write headers
            for (int c = 0; c < colsAmount; c++)
            {
                // The separator is replaced with "_" instead of quoting, so no caption or value
                // ever contains it.
                if (c > 0)
                    writer.Write(separator);
                // prevent char issues.
                writer.Write(table.Columns[c].Caption.Replace(separator, '_'));
            }

            // write data
            for (int r = 0; r < rowsAmount; r++)
            {
                // The line break is written before each row, so the output has no trailing newline
                // and an empty table writes only the header line.
                writer.WriteLine();
                DataRow? row = table.Rows[r];
                for (int c = 0; c < colsAmount; c++)
                {
                    object? value = table.Rows[r][c];
                    if (c > 0)
                        writer.Write(separator);
                    // DBNull is not null, and its ToString gives an empty string, so database
                    // nulls become empty fields.
                    if (value != null)
                    {
                        // prevent char issues.
                        writer.Write(value.ToString().Replace(separator, '_'));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the table to a string.
        /// </summary>
        /// <param name="table">The data table.</param>
        /// <returns>A string representing the table.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "It is a word!")]
        public static string ToStringExt(this DataTable table)
        {
            StringBuilder text = new StringBuilder();
            Action<object?> delCol = value =>
            {
                string str;

                if (value == null)
                    str = "null";
                else
                    str = value.ToString();

                // Each cell is cut or padded to exactly 25 characters and followed by " | ", which
                // takes 28 characters per column.
                int colWidth = 25;

                if (str.Length > colWidth)
                    str = str.Substring(0, colWidth);

                str = str.PadRight(colWidth);

                text.Append(str);
                text.Append(" | ");
            };

            foreach (var column in table.Columns.OfType<DataColumn>())
            {
                delCol(column.Caption);
            }

            text.Append(System.Environment.NewLine);
            // The divider spans 28 characters per column to match the cell width.
            text.Append(new String('-', table.Columns.Count * 28));
            text.Append(System.Environment.NewLine);

            foreach (var tableRow in table.Rows.OfType<DataRow>())
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    // Values are read by position from ItemArray, in the same column order as the
                    // header.
                    delCol(tableRow.ItemArray[i]);
                }

                text.Append(System.Environment.NewLine);
            }

            return text.ToString();
        }

        /// <summary>
        /// A string representation of a DataTable.
        /// </summary>
        /// <param name="table">The data table.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteToConsole(this DataTable table)
        {
            Console.WriteLine(table.ToStringExt());
        }
    }
}
