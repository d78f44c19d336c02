/*
 * Parses the query service's text stream. The constructor reads the header line into column names,
 * and each Read splits the next line into the current row that the getters return. Fields are
 * strings or null, and a row must have exactly as many fields as the header. Only one row is held
 * at a time, so reading is forward-only, and Dispose closes the text reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AbacusADO
{
    /// <summary>
    /// Reads the row stream of the query service: a first line of column names, then one line per
    /// row; fields are tab-separated, "\N" is null and backslash escapes \\ \t \n \r.
    /// </summary>
    public partial class AbacusDataReader : IDisposable
    {
        readonly TextReader _reader;
        readonly string[] _names;
        object[] _row;

        public AbacusDataReader(TextReader reader)
        {
            _reader = reader;
            var header = reader.ReadLine();
            // An empty or missing header gives zero columns. Header names pass through the same
            // unescaping as rows, so a "\N" name becomes null.
            _names = string.IsNullOrEmpty(header) ? new string[0] : Array.ConvertAll(Split(header), n => (string)n);
        }

        public int FieldCount { get { return _names.Length; } }

        public bool Read()
        {
            var line = _reader.ReadLine();
            if (line == null)
            {
                _row = null;
                return false;
            }
            _row = Split(line);
            // A header of 3 names with the line "a<tab>b" throws "Row has 2 fields, header has 3."
            // instead of returning misaligned values.
            if (_row.Length != _names.Length)
            {
                throw new InvalidDataException(string.Format("Row has {0} fields, header has {1}.", _row.Length, _names.Length));
            }
            return true;
        }

        public string GetName(int i) { return _names[i]; }

        public int GetOrdinal(string name)
        {
            // The match is case-insensitive, and the first column wins when names repeat.
            int i = Array.FindIndex(_names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
            {
                throw new IndexOutOfRangeException(name);
            }
            return i;
        }

        public object GetValue(int i)
        {
            if (_row == null)
            {
                throw new InvalidOperationException("No current row.");
            }
            // A null field is returned as DBNull.Value, as ADO.NET callers expect.
            return _row[i] ?? DBNull.Value;
        }

        public int GetValues(object[] values)
        {
            // Copies only as many values as both the array and the row allow, so a shorter array
            // receives the leading columns.
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
            {
                values[i] = GetValue(i);
            }
            return count;
        }

        static object[] Split(string line)
        {
            var fields = new List<object>();
            var sb = new StringBuilder();
            bool isNull = false;
            // The loop runs one step past the end so that the last field is emitted. "a<tab>b"
            // gives "a" and "b", and an empty line gives one empty field.
            for (int i = 0; i <= line.Length; i++)
            {
                if (i == line.Length || line[i] == '\t')
                {
                    fields.Add(isNull ? null : sb.ToString());
                    sb.Clear();
                    isNull = false;
                }
                else if (line[i] == '\\' && i + 1 < line.Length)
                {
                    char c = line[++i];
                    // "\N" marks the whole field null, and other characters in the same field are
                    // dropped, so "ab\N" yields null. A backslash before 't', 'n' or 'r' gives
                    // tab, newline or carriage return; before any other character it gives that
                    // character, so "\\" gives "\".
                    if (c == 'N') isNull = true;
                    else sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(line[i]);
                }
            }
            return fields.ToArray();
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
