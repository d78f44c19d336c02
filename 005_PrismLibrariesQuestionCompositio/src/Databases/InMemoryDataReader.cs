/*
 * Buffers every row of another data reader in memory, so the rows can still be read after the
 * source is gone. The constructor drains the source, stores each row as its own object array and
 * can close the source. Read then steps an index through the stored rows, and the value accessors
 * index into the current array. Every member is an explicit interface implementation, so callers
 * must use it through IDataReader or IDataRecord.
 */
using System;
using System.Collections;
using System.Data;


namespace Prism.Libraries.QuestionComposition.Databases
{
    internal class InMemoryDataReader : IDataReader
    {
        /// <summary>
        /// Holds one object[] per source row, in read order. Close and Dispose set it to null,
        /// after which any read fails with NullReferenceException.
        /// </summary>
        private ArrayList data;
        /// <summary>
        /// currentIndex is -1 before the first Read; fieldCount is taken once from the source.
        /// </summary>
        private int currentIndex,
            fieldCount;

        public InMemoryDataReader(IDataReader dataReader, bool closeReader)
        {
            if (dataReader == null)
                throw new ArgumentNullException("dataReader");

            this.data = new ArrayList();
            // FieldCount is read before the source's first Read, so every buffered row has the
            // width reported at that point.
            this.fieldCount = dataReader.FieldCount;
            while (dataReader.Read())
            {
                // A fresh array is needed per row because GetValues writes into the array it is
                // given; reusing one array would leave every entry pointing at the last row.
                object[] values = new object[this.fieldCount];
                dataReader.GetValues(values);
                this.data.Add(values);
            }
            this.currentIndex = -1;
            // With closeReader false, the source stays open, already read to its end, and the
            // caller still owns it.
            if (closeReader)
                dataReader.Close();
        }

        #region IDataReader Members

        void IDataReader.Close()
        {
            this.data = null;
        }

        int IDataReader.Depth
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        DataTable IDataReader.GetSchemaTable()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        bool IDataReader.IsClosed
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        bool IDataReader.NextResult()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Example with three rows: the first three Reads move currentIndex to 0, 1 and 2 and
        /// return true. The fourth moves it to 3, clamps it back to 2 and returns false, so the
        /// last row stays current. With no rows, the index ends at -1 and any value access throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        bool IDataReader.Read()
        {
            this.currentIndex++;
            if (this.currentIndex >= this.data.Count)
            {
                this.currentIndex = this.data.Count - 1;
                return false;
            }
            return true;
        }

        int IDataReader.RecordsAffected
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            this.data = null;
        }

        #endregion

        #region IDataRecord Members

        int IDataRecord.FieldCount
        {
            get { return this.fieldCount; }
        }

        bool IDataRecord.GetBoolean(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        byte IDataRecord.GetByte(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        char IDataRecord.GetChar(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        IDataReader IDataRecord.GetData(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        string IDataRecord.GetDataTypeName(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        DateTime IDataRecord.GetDateTime(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        decimal IDataRecord.GetDecimal(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        double IDataRecord.GetDouble(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        Type IDataRecord.GetFieldType(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        float IDataRecord.GetFloat(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        Guid IDataRecord.GetGuid(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        short IDataRecord.GetInt16(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        int IDataRecord.GetInt32(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        long IDataRecord.GetInt64(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        string IDataRecord.GetName(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        int IDataRecord.GetOrdinal(string name)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        string IDataRecord.GetString(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        object IDataRecord.GetValue(int i)
        {
            // Reads the buffered array directly. Before the first Read, currentIndex is -1 and the
            // ArrayList indexer throws.
            return ((object[])this.data[this.currentIndex])[i];
        }

        /// <summary>
        /// CopyTo copies the whole row, so values must hold at least fieldCount entries or an
        /// ArgumentException is thrown; entries past fieldCount are left untouched.
        /// </summary>
        int IDataRecord.GetValues(object[] values)
        {
            ((object[])this.data[this.currentIndex]).CopyTo(values, 0);

            return this.fieldCount;
        }

        bool IDataRecord.IsDBNull(int i)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        object IDataRecord.this[string name]
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        object IDataRecord.this[int i]
        {
            get { return ((object[])this.data[this.currentIndex])[i]; }
        }

        #endregion
    }
}
