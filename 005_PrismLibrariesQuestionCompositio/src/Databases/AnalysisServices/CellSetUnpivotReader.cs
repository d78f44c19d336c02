/*
 * Declares an IDbReader over a cell set, but its constructor ignores both arguments and stores
 * nothing. RowCount returns the row count, and GetFieldName and GetFieldOrdinal look up the schema
 * and the column map. DataReader and DataTable return null, and every other member throws a plain
 * Exception when called.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.AnalysisServices.AdomdClient;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.AnalysisServices
{
    /// <remarks>For this implementation (pivot CellSet), it is not possible to seek index by member and attribute name because coordinates are reversed for members.</remarks>
    internal class CellSetUnpivotReader : IDbReader
    {
        #region Private fields

        /// <summary>
        /// No field is assigned in the constructor, so each keeps its default: null references and
        /// zero counts.
        /// </summary>
        CellSet cellSet;
        int iteration;
        int iterationCount;
        int fieldCount;

        int measuresAxis;
        int measuresIndex;

        ITableSchema schema;
        Dictionary<string, int> columnOrdinals;
        #endregion

        #region Constructors

        /// <summary>
        /// Accepts a cell set and a schema but performs no checks and keeps neither of them.
        /// </summary>
        public CellSetUnpivotReader(CellSet cellSet, ITableSchema schema)
        {
        }

        #endregion

        #region Implementation

        /// <inheritdoc />
        public bool Read()
        {
            // Throws on every call, so this reader cannot be advanced; only the members that do
            // not throw can be used.
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IDbReader members

        /// <inheritdoc />
        public ITableSchema TableSchema
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <inheritdoc />
        public int FieldCount
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <inheritdoc />
        public int RowCount
        {
            get
            {
                // Returns iterationCount, which nothing assigns, so the result is 0.
                return iterationCount;
            }
        }

        /// <inheritdoc />
        public bool HasRows
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <inheritdoc />
        public object GetValue(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public void Close()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public string GetFieldName(int index)
        {
            // Looks up the name by position in schema.DataColumns, the same way the pivot reader
            // does.
            return schema.DataColumns[index].Name;
        }

        /// <inheritdoc />
        public int GetFieldOrdinal(string name)
        {
            // Looks the name up in columnOrdinals; an unknown name raises KeyNotFoundException.
            return columnOrdinals[name];
        }

        /// <inheritdoc />
        public object GetValue(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Attribute lookup by index or by name throws; unlike the pivot reader, there is no
        /// Caption or Level support.
        /// </summary>
        public object GetAttribute(string attrName, int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public object GetAttribute(string attrName, string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region Typed methods

        /// <inheritdoc />
        public string GetString(int index)
        {
            // Every typed getter, by index or by name, throws a plain Exception.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public string GetString(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public short GetInt16(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public short GetInt16(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public int GetInt32(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public int GetInt32(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public long GetInt64(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public long GetInt64(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public DateTime GetDateTime(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public DateTime GetDateTime(int index, CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public DateTime GetDateTime(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public DateTime GetDateTime(string name, CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public bool GetBool(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public bool GetBool(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public double GetDouble(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public double GetDouble(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public decimal GetDecimal(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public decimal GetDecimal(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public bool IsNull(int index)
        {
            // IsNull in both forms also throws rather than testing for null or DBNull.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <inheritdoc />
        public bool IsNull(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        /// <inheritdoc />
        public System.Data.IDataReader DataReader
        {
            get
            {
                // Returns null instead of an adapter, so a caller that needs an IDataReader has to
                // check for null.
                return null;
            }
        }

        /// <inheritdoc />
        public DataTable DataTable
        {
            get
            {
                // Also null: no table is ever built from the cell set.
                return null;
            }
        }

        #endregion
    }
}
