using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel
{
    /// <summary>
    /// Exposes a SpreadsheetGear range as a forward-only reader whose rows are the range rows and
    /// whose fields are the range columns, addressed by 0-based offsets within the range.
    /// </summary>
    internal class RangeDataReader : System.Data.IDataReader
    {
        /// <summary>
        /// This constant is never read by the reader; rows are taken straight from the materialized
        /// range one at a time.
        /// </summary>
        private const int SLIDING_WINDOW_ROW_COUNT = 10000;
        private IRange range;
        private Dictionary<string, int> columnOrdinals;
        /// <summary>
        /// Row offset of the current record inside the range; -1 means before the first row, so the
        /// first Read moves it to 0.
        /// </summary>
        private int iteration;

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeDataReader"/> class.
        /// </summary>
        /// <param name="range">A SpreadsheetGear IRange.</param>
        public RangeDataReader(IRange range)
        {
            // A null range is rejected here because every member dereferences the range, and
            // IsClosed treats a null range as closed.
            if (range == null)
                throw new ArgumentNullException("range");

            this.range = range;
            this.iteration = -1;

            // Store the ordinals corresponding to the sheet columns:
            this.columnOrdinals = new Dictionary<string, int>();
            for (int i = 0; i < range.ColumnCount; i++)
            {
                // The range's Column is 0-based while the converter takes a 1-based ordinal, hence
                // the +1. For a range starting at sheet column 2 (C), field 0 maps to "C" and
                // field 1 to "D".
                string excelColumn = Prism.Runtime.Common.Office.Excel.ExcelAssistant.ConvertOrdinalToExcelColumn(range.Column + i + 1);
                // Add throws on a duplicate key, so each sheet column letter must occur once;
                // GetOrdinal relies on this map and throws for letters outside the range.
                this.columnOrdinals.Add(excelColumn, i);
            }

            // Materialize is called only after the ordinals are built, and before any Read, so the
            // rows are available when Read first touches them.
            this.range.Materialize();
        }

        /// <summary>
        /// Closes the <see cref="T:System.Data.IDataReader"/> Object.
        /// </summary>
        public void Close()
        {
            // Close can be called more than once; only the first call disposes the range, and
            // IsClosed reports true from then on.
            if (this.range != null)
            {
                this.range.Dispose();
                this.range = null;
            }
        }

        /// <summary>
        /// Gets a value indicating the depth of nesting for the current row.
        /// </summary>
        /// <returns>The level of nesting.</returns>
        public int Depth
        {
            // Not supported; callers must not use Depth on this reader.
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Returns a <see cref="T:System.Data.DataTable"/> that describes the column metadata of the <see cref="T:System.Data.IDataReader"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Data.DataTable"/> that describes the column metadata.
        /// </returns>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        public System.Data.DataTable GetSchemaTable()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets a value indicating whether the data reader is closed.
        /// </summary>
        /// <returns>true if the data reader is closed; otherwise, false.</returns>
        public bool IsClosed
        {
            // Closed is judged only by the range having been released by Close or Dispose.
            get { return this.range == null; }
        }

        /// <summary>
        /// Advances the data reader to the next result, when reading the results of batch Transact-SQL statements.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <returns>
        /// true if there are more result sets; otherwise false.
        /// </returns>
        public bool NextResult()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Advances the IDataReader to the next record.
        /// </summary>
        /// <returns>true if there are more rows; otherwise, false.</returns>
        public bool Read()
        {
            // A row counts as empty when every field returns null from GetValue, which includes
            // cells holding only whitespace. Such rows are passed over, so record count can be
            // lower than RowCount.
            while (true) // Skip empty rows.
            {
                this.iteration++;
                // Once past the last row, iteration stays beyond RowCount, so further calls also
                // return false.
                if (this.iteration >= this.range.RowCount)
                    return false;

                // A row is returned as soon as its first non-null field is found; the remaining
                // fields are not inspected.
                for (int i = 0; i < this.FieldCount; i++)
                {
                    object o = this.GetValue(i);
                    if (o != null)
                        return true;
                }
            }
        }

        /// <summary>
        /// Gets the RecordsAffected value.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public int RecordsAffected
        {
            // -1 follows the IDataReader convention for readers that run no modifying statement.
            get { return -1; }
        }

        #region IDisposable Members

        /// <summary>
        /// Closes the <see cref="T:System.Data.IDataReader"/> Object.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        #endregion IDisposable Members

        #region IDataRecord Members

        /// <summary>
        /// Gets the FieldCount value.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public int FieldCount
        {
            // Field count always equals the column count of the range; no schema or header row is
            // used.
            get { return this.range.ColumnCount; }
        }

        /// <summary>
        /// Gets the value of the specified column as a Boolean.
        /// </summary>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The value of the column.
        /// </returns>
        public bool GetBoolean(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the 8-bit unsigned integer value of the specified column.
        /// </summary>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The 8-bit unsigned integer value of the specified column.
        /// </returns>
        public byte GetByte(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Reads a stream of bytes from the specified column offset into the buffer an array starting at the given buffer offset.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <param name="fieldOffset">The index within the field from which to begin the read operation.</param>
        /// <param name="buffer">The buffer into which to read the stream of bytes.</param>
        /// <param name="bufferoffset">The index for <paramref name="buffer"/> to begin the read operation.</param>
        /// <param name="length">The number of bytes to read.</param>
        /// <returns>
        /// The actual number of bytes read.
        /// </returns>
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the character value of the specified column.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The character value of the specified column.
        /// </returns>
        public char GetChar(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Reads a stream of characters from the specified column offset into the buffer as an array starting at the given buffer offset.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <param name="fieldoffset">The index within the row from which to begin the read operation.</param>
        /// <param name="buffer">The buffer into which to read the stream of bytes.</param>
        /// <param name="bufferoffset">The index for <paramref name="buffer"/> to begin the read operation.</param>
        /// <param name="length">The number of characters to read.</param>
        /// <returns>
        /// The actual number of characters read.
        /// </returns>
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the <see cref="T:System.Data.IDataReader"/> value of the specified column.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The <see cref="T:System.Data.IDataReader"/> value of the specified column.
        /// </returns>
        public System.Data.IDataReader GetData(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the data type information for the specified field.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The string representing the data type of the specified column.
        /// </returns>
        public string GetDataTypeName(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the date and time data value of the specified field.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The date and time data value of the specified field.
        /// </returns>
        public DateTime GetDateTime(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the fixed-position numeric value of the specified field.
        /// </summary>
        /// <returns>
        /// The fixed-position numeric value of the specified field.
        /// </returns>
        /// <param name="i">The zero-based column ordinal.</param>
        public decimal GetDecimal(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the double-precision floating point number of the specified field.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The double-precision floating point number of the specified field.
        /// </returns>
        public double GetDouble(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the <see cref="T:System.Type"/> information corresponding to the type of <see cref="T:System.Object"/> that would be returned from <see cref="M:System.Data.IDataRecord.GetValue(System.Int32)"/>.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The <see cref="T:System.Type"/> information corresponding to the type of <see cref="T:System.Object"/> that would be returned from <see cref="M:System.Data.IDataRecord.GetValue(System.Int32)"/>.
        /// </returns>
        public Type GetFieldType(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the single-precision floating point number of the specified field.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The single-precision floating point number of the specified field.
        /// </returns>
        public float GetFloat(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns the GUID value of the specified field.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The GUID value of the specified field.
        /// </returns>
        public Guid GetGuid(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the 16-bit signed integer value of the specified field.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The 16-bit signed integer value of the specified field.
        /// </returns>
        public short GetInt16(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the 32-bit signed integer value of the specified field.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>The 32-bit signed integer value of the specified field.</returns>
        public int GetInt32(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the 64-bit signed integer value of the specified field.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The 64-bit signed integer value of the specified field.
        /// </returns>
        public long GetInt64(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the name for the field to find.
        /// </summary>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The name of the field or the empty string ("") if there is no value to return.
        /// </returns>
        public string GetName(int i)
        {
            // Despite its name, this variable holds the range's starting column; the name is the
            // Excel column letter for field i, the same letters used as keys by GetOrdinal.
            int row = this.range.Column;
            return Prism.Runtime.Common.Office.Excel.ExcelAssistant.ConvertOrdinalToExcelColumn(row + 1 + i);
        }

        /// <summary>
        /// Return the index of the named field.
        /// </summary>
        /// <param name="name">The name of the field to find.</param>
        /// <returns>
        /// The index of the named field.
        /// </returns>
        public int GetOrdinal(string name)
        {
            // Throws KeyNotFoundException for a name outside the range's column letters; names are
            // the letters, not header text.
            return this.columnOrdinals[name];
        }

        /// <summary>
        /// Gets the string value of the specified field.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>
        /// The string value of the specified field.
        /// </returns>
        public string GetString(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Return the value of the specified field.
        /// </summary>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>The <see cref="T:System.Object"/>  which will contain the field value upon return.</returns>
        public object GetValue(int i)
        {
            // Both indices are relative to the range: iteration is the row offset and i the column
            // offset.
            object o = this.range[this.iteration, i].Value;
            if (o is string)
            {
                // Ignore whitespace.
                string s = (o as string);
                // Only strings beginning with whitespace are checked, and only to decide on null.
                // The string is returned untrimmed unless it is all whitespace. " a " stays " a ";
                // "   " becomes null; "a " is returned as is.
                if (s.Length > 0 && Char.IsWhiteSpace(s[0]))
                {
                    s = s.Trim();
                    if (s.Equals(String.Empty))
                        o = null;
                }
            }

            return o;
        }

        /// <summary>
        /// Populates an array of objects with the column values of the current record.
        /// </summary>
        /// <param name="values">An array of <see cref="T:System.Object"/> to copy the attribute fields into.</param>
        /// <returns>The number of instances of <see cref="T:System.Object"/> in the array.</returns>
        public int GetValues(object[] values)
        {
            // Fills as many fields as the array holds; an array longer than FieldCount asks the
            // range for columns past its end.
            for (int i = 0; i < values.Length; i++)
                values[i] = this.GetValue(i);

            // Returns the array length, not FieldCount, so the count reflects the caller's array.
            return values.Length;
        }

        /// <summary>
        /// Return whether the specified field is set to null.
        /// </summary>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>true if the specified field is set to null; otherwise, false.</returns>
        public bool IsDBNull(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the <see cref="System.Object"/> with the specified name.
        /// </summary>
        /// <value></value>
        /// <returns>The value of the column.</returns>
        /// <remarks>
        /// Provided here just to satisfy the IDataReader interface.
        /// </remarks>
        public object this[string name]
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Gets the <see cref="System.Object"/> with the specified i.
        /// </summary>
        /// <value></value>
        public object this[int i]
        {
            // Same result as GetValue, including whitespace-only strings turned into null.
            get { return this.GetValue(i); }
        }

        #endregion IDataRecord Members
    }
}
