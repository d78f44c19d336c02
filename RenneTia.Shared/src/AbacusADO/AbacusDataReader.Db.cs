/*
 * Implements IDataReader over the text rows. Every column is reported as string, and the typed
 * getters convert the text with the invariant culture, so "1.5" parses the same under any thread
 * culture. Null fields come through as DBNull.Value.
 */
using System;
using System.Data;
using System.Globalization;

namespace AbacusADO
{
    /// <summary>
    /// IDataReader face of the row stream. Every field arrives as text; the typed getters convert
    /// it with the invariant culture.
    /// </summary>
    public partial class AbacusDataReader : IDataReader
    {
        /// <summary>
        /// Set by Close so that a second Close does not dispose the underlying reader again.
        /// </summary>
        bool _closed;

        /// <summary>
        /// When set, date/time values are handed out as their text instead of DateTime.
        /// </summary>
        public bool GetDateTimeAsString { get; set; }

        public object this[int i] { get { return GetValue(i); } }
        public object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public int Depth { get { return 0; } }
        public bool IsClosed { get { return _closed; } }
        public int RecordsAffected { get { return -1; } }

        public void Close()
        {
            if (!_closed)
            {
                _closed = true;
                Dispose();
            }
        }

        public bool NextResult() { return false; }

        /// <summary>
        /// Built from the header names alone, so it is available before the first Read. DataType is
        /// always string, matching GetFieldType.
        /// </summary>
        public DataTable GetSchemaTable()
        {
            DataTable table = new DataTable("SchemaTable");
            table.Columns.Add("ColumnName", typeof(string));
            table.Columns.Add("ColumnOrdinal", typeof(int));
            table.Columns.Add("DataType", typeof(Type));
            for (int i = 0; i < FieldCount; i++)
            {
                table.Rows.Add(GetName(i), i, typeof(string));
            }
            return table;
        }

        public bool IsDBNull(int i) { return GetValue(i) == DBNull.Value; }
        public Type GetFieldType(int i) { return typeof(string); }
        public string GetDataTypeName(int i) { return "string"; }
        public string GetString(int i) { return Convert.ToString(GetValue(i), CultureInfo.InvariantCulture); }
        /// <summary>
        /// "1" gives true. Any other text, such as "0", goes to bool.Parse, which accepts only
        /// "true" or "false" in any case and throws FormatException otherwise.
        /// </summary>
        public bool GetBoolean(int i) { string s = GetString(i); return s == "1" || bool.Parse(s); }
        public byte GetByte(int i) { return Convert.ToByte(GetValue(i), CultureInfo.InvariantCulture); }
        /// <summary>
        /// Returns the first character of the text, so an empty field throws
        /// IndexOutOfRangeException.
        /// </summary>
        public char GetChar(int i) { return GetString(i)[0]; }
        public Guid GetGuid(int i) { return new Guid(GetString(i)); }
        public short GetInt16(int i) { return Convert.ToInt16(GetValue(i), CultureInfo.InvariantCulture); }
        public int GetInt32(int i) { return Convert.ToInt32(GetValue(i), CultureInfo.InvariantCulture); }
        public long GetInt64(int i) { return Convert.ToInt64(GetValue(i), CultureInfo.InvariantCulture); }
        public float GetFloat(int i) { return Convert.ToSingle(GetValue(i), CultureInfo.InvariantCulture); }
        public double GetDouble(int i) { return Convert.ToDouble(GetValue(i), CultureInfo.InvariantCulture); }
        public decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i), CultureInfo.InvariantCulture); }
        /// <summary>
        /// Always returns a parsed DateTime, using the invariant culture.
        /// </summary>
        public DateTime GetDateTime(int i) { return DateTime.Parse(GetString(i), CultureInfo.InvariantCulture); }
        public IDataReader GetData(int i) { throw new NotSupportedException(); }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            string s = GetString(i);
            // For field "hello" with fieldoffset 2 and length 10, n = min(10, 3) = 3, so "llo" is
            // copied and 3 is returned. An offset past the end makes n negative, copies nothing
            // and returns 0. A null buffer returns the available count without copying.
            int n = (int)Math.Min(length, s.Length - fieldoffset);
            if (buffer != null && n > 0) s.CopyTo((int)fieldoffset, buffer, bufferoffset, n);
            return Math.Max(n, 0);
        }
    }
}
