/*
 * Wraps another IDataReader and passes almost every call straight through to it. The exception is
 * null handling: a fixed marker string stored in place of null is read back as null. GetValue
 * performs that translation, and GetValues and IsDBNull both build on it. As a result, a cell that
 * holds the marker reads as null through these three members, while the typed getters and the
 * indexers return the stored value unchanged.
 */
using System;
using System.Text;

using System.Data.Common;
using System.Data;
using System.Data.SqlClient;

using System.ServiceProcess;

namespace Prism.Libraries.QuestionComposition.Databases.SQLite
{
    public class SQLiteReaderWrapper : IDataReader
    { 
        /// <summary>
        /// Any cell whose string value equals this marker is treated as null by GetValue, GetValues
        /// and IsDBNull.
        /// </summary>
        private const string IS_NULL_VALUE = "A56A9FC261A143a48F6019F602ABF409";

        /// <summary>
        /// Every member delegates to this reader, so closing or disposing the wrapper closes or
        /// disposes the wrapped reader as well.
        /// </summary>
        private IDataReader internalDataReader;

        /// <summary>
        /// The reader is stored without a null check, so a null argument only fails on the first
        /// member call.
        /// </summary>
        public SQLiteReaderWrapper(IDataReader sqliteDataReader)
        {
            internalDataReader = sqliteDataReader;
        }

        public void Close()
        {
            internalDataReader.Close();
        }

        public int Depth
        {
            get { return internalDataReader.Depth; }
        }

        public DataTable GetSchemaTable()
        {
            return internalDataReader.GetSchemaTable();
        }

        public bool IsClosed
        {
            get { return internalDataReader.IsClosed; }
        }

        public bool NextResult()
        {
            return internalDataReader.NextResult();
        }

        public bool Read()
        {
            return internalDataReader.Read();
        }

        public int RecordsAffected
        {
            get { return internalDataReader.RecordsAffected; }
        }

        public void Dispose()
        {
            internalDataReader.Dispose();
        }

        public int FieldCount
        {
            get { return internalDataReader.FieldCount; }
        }

        public bool GetBoolean(int i)
        {
            return this.internalDataReader.GetBoolean(i);
        }

        public byte GetByte(int i)
        {
            return this.internalDataReader.GetByte(i);
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return this.internalDataReader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public char GetChar(int i)
        {
            return internalDataReader.GetChar(i);
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            return this.internalDataReader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        }

        public IDataReader GetData(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string GetDataTypeName(int i)
        {
            return internalDataReader.GetDataTypeName(i);
        }

        public DateTime GetDateTime(int i)
        {
            return this.internalDataReader.GetDateTime(i);
        }

        public decimal GetDecimal(int i)
        {
            return this.internalDataReader.GetDecimal(i);
        }

        public double GetDouble(int i)
        {
            return this.internalDataReader.GetDouble(i);
        }

        public Type GetFieldType(int i)
        {
            return this.internalDataReader.GetFieldType(i);
        }

        public float GetFloat(int i)
        {
            return this.internalDataReader.GetFloat(i);
        }

        public Guid GetGuid(int i)
        {
            return this.internalDataReader.GetGuid(i);
        }

        public short GetInt16(int i)
        {
            return this.internalDataReader.GetInt16(i);
        }

        public int GetInt32(int i)
        {
            return this.internalDataReader.GetInt32(i);
        }

        public long GetInt64(int i)
        {
            return this.internalDataReader.GetInt64(i);
        }

        public string GetName(int i)
        {
            return this.internalDataReader.GetName(i);
        }

        public int GetOrdinal(string name)
        {
            return this.internalDataReader.GetOrdinal(name);
        }

        public string GetString(int i)
        {
            return internalDataReader.GetString(i);
        }

        /// <summary>
        /// A string equal to the marker becomes null; every other value, including DBNull, is
        /// returned as the wrapped reader gave it. For example, a cell holding the marker returns
        /// null, while a cell holding "abc" returns "abc".
        /// </summary>
        public object GetValue(int i)
        {
            Object rObj = this.internalDataReader.GetValue(i);

            //SQLite does not have a true null as a value.  Therefore use flag string to check for null.
            if (rObj is System.String && (System.String)rObj == IS_NULL_VALUE)
            {
                return null;
            }
            else
            {
                return rObj;
            }
        }


        /// <summary>
        /// Fills values by index from 0 up to FieldCount - 1 through GetValue, so marker cells come
        /// back as null. The array must hold at least FieldCount entries, or an
        /// IndexOutOfRangeException is thrown. The return value is FieldCount, not the array
        /// length.
        /// </summary>
        public int GetValues(object[] values)
        {
            for (int i = 0; i < this.internalDataReader.FieldCount; i++)
            {
                values[i] = this.GetValue(i);
            }
            return this.internalDataReader.FieldCount;
        }

        /// <summary>
        /// True when the wrapped reader reports a database null, or when GetValue maps the cell to
        /// null because it holds the marker. GetValue is only consulted when the wrapped reader
        /// reports no null.
        /// </summary>
        public bool IsDBNull(int i)
        {
            Boolean dbNull = this.internalDataReader.IsDBNull(i);

            // SQLite does not have a true NULL. We Insert a special string to use as a Flag for Null.
            if (!dbNull && this.GetValue(i) == null)
            {
                dbNull = true;
            }

            return dbNull;
        }

        /// <summary>
        /// The name and ordinal indexers read straight from the wrapped record and do not apply the
        /// marker translation that GetValue does.
        /// </summary>
        public object this[string name]
        {
            get
            {
                return (this.internalDataReader as IDataRecord)[name];
            }
        }

        public object this[int i]
        {
            get
            {
                return (this.internalDataReader as IDataRecord)[i];
            }
        }
    }


}
