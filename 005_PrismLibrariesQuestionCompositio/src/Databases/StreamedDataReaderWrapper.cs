using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Forward-only data reader wrapper
    /// </summary>
    public class StreamedDataReaderWrapper: IDbReader
    {
        private IDataReader dataReader;
        private Dictionary<string, int> columnOrdinals;
        /// <summary>
        /// Holds the converted values of the current row, indexed by reader ordinal. It is replaced
        /// on every Read.
        /// </summary>
        private object[] cache;
        /// <summary>
        /// Per reader column, maps a raw string to its converted value, so repeated strings in
        /// non-text columns are parsed only once.
        /// </summary>
        private Dictionary<string, object>[] stringCache;
        private ITableSchema tableSchema;
        /// <summary>
        /// Indexed by reader ordinal, not by schema index.
        /// </summary>
        private TypeCastMethod[] typeCastMethods;
        private int rowCount;

        /// <summary>
        /// Initializes a new instance of the StreamedDataReaderWrapper class.
        /// </summary>
        public StreamedDataReaderWrapper(IDataReader dataReader, ITableSchema tableSchema)
        {
            if (dataReader == null)
                throw new ArgumentNullException("dataReader");

            if (tableSchema == null)
                throw new ArgumentNullException("tableSchema");

            this.dataReader = dataReader;
            this.tableSchema = tableSchema;
            
            typeCastMethods = new TypeCastMethod[dataReader.FieldCount];            
            cache = new object[dataReader.FieldCount];
            stringCache = new Dictionary<string, object>[dataReader.FieldCount];
            columnOrdinals = new Dictionary<string, int>();
            // Comes from RecordsAffected. In ADO.NET this is -1 for a plain SELECT, so it is not a
            // row count.
            rowCount = dataReader.RecordsAffected;
            
            TypeCasterMethods methods = new TypeCasterMethods(tableSchema.Culture);

            for (int index = 0; index < tableSchema.DataColumns.Count; index++)
            {
                IDataColumn column = tableSchema.DataColumns[index];

                string columnName = column.Name;
                // Throws if a schema column is missing from the reader.
                int readerIndex = this.dataReader.GetOrdinal(columnName);
                columnOrdinals.Add(columnName, index);

                // Checks run in order: date, then Integer as Int64, then other non-floating
                // numerics as Int32, then floating point, then string.
                if (column.IsDateTime)
                {
                    typeCastMethods[readerIndex] = methods.CastToDateTime;
                }
                else if (column.DataType == System.Data.SqlDbType.BigInt)
                {
                    typeCastMethods[readerIndex] = methods.CastToInt64;
                }
                else if (column.IsNumeric && !column.IsFloatingPoint)
                {
                    typeCastMethods[readerIndex] = methods.CastToInt32;
                }
                else if (column.IsFloatingPoint)
                {
                    typeCastMethods[readerIndex] = methods.CastToDouble;
                }
                else
                {
                    typeCastMethods[readerIndex] = methods.CastToString;
                }

                stringCache[readerIndex] = new Dictionary<string, object>();
            }
        }
        
        /// <summary>
        /// Advances the reader to the next row.
        /// </summary>
        public bool Read()
        {
            // A fresh cache makes every column of the new row convert again instead of returning
            // the previous row's values.
            cache = new object[dataReader.FieldCount];
            return dataReader.Read();
        }

        /// <summary>
        /// Closes the data reader.
        /// </summary>
        public void Close()
        {
            // Unlike the buffered readers, this closes the underlying reader. Afterwards
            // DataReader returns null and other members throw.
            if (dataReader != null)
            {
                dataReader.Close();
                dataReader = null;
                
                dataReader = null;
                columnOrdinals = null;
                cache = null;
                stringCache = null;
                tableSchema = null;
                typeCastMethods = null;
            }
        }

        /// <summary>
        /// Gets or sets the table schema.
        /// </summary>
        public ITableSchema TableSchema { get { return tableSchema; } set { tableSchema = value; } }


        /// <summary>
        /// Gets how many columns are in the resultset.
        /// </summary>
        public int FieldCount { get { return tableSchema.DataColumns.Count; } }
        

        /// <summary>
        /// Gets how many rows are in the resultset.
        /// </summary>
        public int RowCount { get { return rowCount; } }


        /// <summary>
        /// Gets whether or not the data reader has records.
        /// </summary>
        public bool HasRows { get { throw new NotSupportedException(); } }

        /// <summary>
        /// Gets the name of a field by its index.
        /// </summary>
        public string GetFieldName(int index) { return dataReader.GetName(dataReader.GetOrdinal(tableSchema.DataColumns[index].Name)); }

        /// <summary>
        /// Gets the index of a named field
        /// </summary>
        public int GetFieldOrdinal(string name) { return columnOrdinals[name]; }

        /// <summary>
        /// Gets the value of the current row, given a column index.
        /// </summary>
        public object GetValue(int index)
        {
            object value;
            // The schema index is translated to the reader ordinal through the column name on
            // every call.
            int readerIndex = dataReader.GetOrdinal(tableSchema.DataColumns[index].Name);

            // A value whose conversion gives null is not cached, so it is converted again on every
            // call.
            if (cache[readerIndex] == null)
            {
                // For DbDataReader, byte-array columns are read through GetString.
                if (dataReader is System.Data.Common.DbDataReader && dataReader.GetFieldType(readerIndex) == typeof(byte[]))
                    value = dataReader.GetString(readerIndex);
                else
                    value = dataReader.GetValue(readerIndex);

                bool addKey = false;

                // The string cache is used only for non-text schema columns. A cache hit feeds the
                // already converted value through the cast again.
                if (value is string && !tableSchema.DataColumns[index].IsText)
                {                    
                    object cacheValue;

                    if (stringCache[readerIndex].TryGetValue(value as string, out cacheValue))
                    {
                        value = cacheValue;
                    }                    
                    else
                    {
                        addKey = true;
                    }
                }

                try
                {
                    // If conversion fails, the raw value is returned and nothing is cached, so the
                    // next call tries to convert again.
                    object converted_value = typeCastMethods[readerIndex](value);
                    cache[readerIndex] = converted_value;

                    if (addKey)
                        stringCache[readerIndex].Add(value.ToString(), converted_value);
                }
                catch
                {
                    return value;
                }
            }
            else
            {
                value = cache[readerIndex];
            }

            return value;
        }

        /// <summary>
        /// Gets the value of the current row, given a column name.
        /// </summary>
        public object GetValue(string name) { return GetValue(columnOrdinals[name]); }

        /// <summary>
        /// Gets an extended attribute of a column.
        /// </summary>
        public object GetAttribute(string attrName, int index) { return null; }

        /// <summary>
        /// Gets an extended attribute of a column.
        /// </summary>
        public object GetAttribute(string attrName, string name) { return null; }
        
        /// <summary>
        /// Gets the current row value for the column as a string.
        /// </summary>
        public string GetString(int index)
        {
            object value = GetValue(index);
            // Formats with the schema culture, unlike the buffered readers.
            return Convert.ToString(value, tableSchema.Culture);
        }

        /// <summary>
        /// Gets the current row value for the column as a string.
        /// </summary>
        public string GetString(string name) { return GetString(columnOrdinals[name]); }

        /// <summary>
        /// Gets a value as a short given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as short.</returns>
        public short GetInt16(int index) {
            return Convert.ToInt16(GetValue(index));
        }

        /// <summary>
        /// Gets a value as a short given a column name.
        /// </summary>
        /// <param name="name">Name of column.</param>
        /// <returns>Value of column as short.</returns>
        public short GetInt16(string name) { return GetInt16(columnOrdinals[name]); }

        /// <summary>
        /// Gets the current row value for the column as integer.
        /// </summary>
        public int GetInt32(int index) {
            return Convert.ToInt32(GetValue(index));
        }

        /// <summary>
        /// Gets a value as a int given a column  name.
        /// </summary>
        public int GetInt32(string name) { return GetInt32(columnOrdinals[name]); }

        /// <summary>
        /// Gets a value as a long given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as long.</returns>
        public long GetInt64(int index) { 
            return Convert.ToInt64(GetValue(index));
        }

        /// <summary>
        /// Gets a value as a long given a column  name.
        /// </summary>
        public long GetInt64(string name) { return GetInt64(columnOrdinals[name]); }
        
        /// <summary>
        /// Gets a value as a DateTime given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as DateTime.</returns>
        public DateTime GetDateTime(int index)
        {
            object value = GetValue(index);
            return Convert.ToDateTime(value);
        }

        /// <summary>
        /// Gets a value as a DateTime given a column index and CultureInfo.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as DateTime.</returns>
        public DateTime GetDateTime(int index, CultureInfo culture)
        {
            object value = GetValue(index);

            // A double is taken as an OLE Automation date, and the culture is not used for it.
            if (value is double)
                return DateTime.FromOADate((double)value);
            else
                return Convert.ToDateTime(value, culture);
        }

        /// <summary>
        /// Gets a value as a DateTime given a column name.
        /// </summary>
        public DateTime GetDateTime(string name) { return GetDateTime(columnOrdinals[name]); }

        /// <summary>
        /// Gets a value as a DateTime given a column name and CultureInfo.
        /// </summary>
        public DateTime GetDateTime(string name, CultureInfo culture) { return GetDateTime(columnOrdinals[name], culture); }

        /// <summary>
        /// Gets a value as a bool given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as bool.</returns>
        public bool GetBool(int index) {
            object value = GetValue(index);
            return Convert.ToBoolean(value);
        }

        /// <summary>
        /// Gets a value as a bool given a column  name.
        /// </summary>
        public bool GetBool(string name) { return GetBool(columnOrdinals[name]); }  
        
        /// <summary>
        /// Gets a value as a double given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as double.</returns>
        public double GetDouble(int index)
        {
            object value = GetValue(index);
            return Convert.ToDouble(value);
        }

        /// <summary>
        /// Gets a value as a double given a column  name.
        /// </summary>
        public double GetDouble(string name) { return GetDouble(columnOrdinals[name]); }  

        /// <summary>
        /// Gets a value as a decimal given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as decimal.</returns>
        public decimal GetDecimal(int index)
        {
            object value = GetValue(index);
            return Convert.ToDecimal(value);
        }

        /// <summary>
        /// Gets a value as a decimal given a column  name.
        /// </summary>
        public decimal GetDecimal(string name) { return GetDecimal(columnOrdinals[name]); }  

        /// <summary>
        /// Determines whether or not a value is null given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>True if the value of the column is null.</returns>
        public bool IsNull(int index)
        {
            object value = GetValue(index);
            // Both a null reference and DBNull count as null.
            return value == null || value == DBNull.Value;
        }

        /// <summary>
        /// Determines whether or not a value is null given a column  name.
        /// </summary>
        public bool IsNull(string name) { return IsNull(columnOrdinals[name]); }

        /// <summary>
        /// Gets the source IDataReader object.
        /// </summary>
        public IDataReader DataReader { get { return dataReader; } }

        /// <summary>
        /// Gets the source DataTable object.
        /// </summary>
        public DataTable DataTable { get { return null; } }  
    }   
}
