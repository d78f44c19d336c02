using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Transforms a table datareader into a standardized form
    /// </summary>
    public class TableDataReader : IDbReader
    {
        ITableSchema schema;
        /// <summary>
        /// Each entry is one source row in reader column order.
        /// </summary>
        List<object[]> rows;
        Dictionary<string, int> columnOrdinals;
        int iteration;
        int fieldCount;
        IDataReader dataReader;

        /// <summary>
        /// Walks the scope first, then the Rows and Columns sections, merging every measure slicer
        /// found by intersection.
        /// </summary>
        void CreateSchema(Query query)
        {
            TableSchema schema = new TableSchema();
            MemberSlicer measuresSlicer = null;

            for (int i = 0; i < query.Scope.Count; i++)
            {
                if (query.Scope[i].Dimensionality.DimensionType == DimensionTypes.Measure)
                {
                    measuresSlicer = (MemberSlicer)query.Scope[i];
                    break;
                }
            }

            for (int pass = 0; pass < 2; pass++)
            {
                // Pass 0 reads the rows section and pass 1 reads the columns section. Only the
                // first slicer of each entry is checked.
                QuerySectionCollection section = pass == 0 ? query.Rows : query.Columns;

                for (int i = 0; i < section.Count; i++)
                {
                    ISlicer slicer = section[i].Slicers[0];
                    if (slicer.Dimensionality.DimensionType == DimensionTypes.Measure)
                    {
                        if (measuresSlicer == null)
                        {
                            measuresSlicer = (MemberSlicer)slicer;
                        }
                        else
                        {
                            measuresSlicer = MemberSlicer.Intersection((MemberSlicer)slicer, measuresSlicer);
                        }
                    }
                }
            }

            this.schema = schema;
        }
        private void FillRows(IDataReader dataReader)
        {
            while (dataReader.Read())
            {
                // A new array per row, because the list keeps a reference to it.
                object[] dataValues = new object[dataReader.FieldCount];

                dataReader.GetValues(dataValues);
                rows.Add(dataValues);
            }
        }

        /// <summary>
        /// Initializes a new instance of the TableDataReader class.
        /// </summary>
        public TableDataReader(IDataReader dataReader, IFlatSchema tableSchema, bool closeReader)
        {
            if (dataReader == null)
                throw new ArgumentNullException("dataReader");

            if (tableSchema == null)
                throw new ArgumentNullException("tableSchema");

            this.dataReader = dataReader;
            iteration = -1;
            // Taken from the source reader, so it can differ from the number of schema columns
            // used for ordinals.
            fieldCount = dataReader.FieldCount;
            rows = new List<object[]>();
            schema = tableSchema;
            columnOrdinals = new Dictionary<string, int>();
            // Ordinals come from schema names and are assumed to match reader positions. A
            // duplicate name throws from Dictionary.Add.
            for (int index = 0; index < schema.DataColumns.Count; index++)
                columnOrdinals.Add(schema.DataColumns[index].Name, index);
            // All rows are buffered before the reader can be closed.
            FillRows(dataReader);
            if (closeReader)
                dataReader.Close();
        }

        /// <summary>
        /// Advances the reader to the next row.
        /// </summary>
        public bool Read()
        {
            iteration++;
            // Past the end, iteration stays on the last row, so GetValue still returns that row.
            // With no rows, iteration becomes -1 and GetValue throws.
            if (iteration >= rows.Count)
            {
                iteration = rows.Count - 1;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the data reader.
        /// </summary>
        public void Close()
        {
            // A second Close does nothing. After Close, RowCount, HasRows and the GetValue calls
            // throw. The source reader stays available through DataReader.
            if (rows != null)
            {
                schema = null;
                rows = null;
                columnOrdinals = null;
                rows = null;
            }
        }

        /// <summary>
        /// Gets or sets the table schema.
        /// </summary>
        public ITableSchema TableSchema { get { return schema; } set { schema = value; } }

        /// <summary>
        /// Gets how many columns are in the resultset.
        /// </summary>
        public int FieldCount { get { return fieldCount; } }

        /// <summary>
        /// Gets the number of records
        /// </summary>
        public int RowCount { get { return rows.Count; } }

        /// <summary>
        /// Gets whether or not the data reader has records.
        /// </summary>
        public bool HasRows { get { return rows.Count > 0; } }

        /// <summary>
        /// Gets the name of a field by its index.
        /// </summary>
        public string GetFieldName(int index) { return schema.DataColumns[index].Name; }

        /// <summary>
        /// Gets the index of a named field
        /// </summary>
        public int GetFieldOrdinal(string name) { return columnOrdinals[name]; }

        /// <summary>
        /// Gets the value of the current row, given a column index.
        /// </summary>
        public object GetValue(int index) { return rows[iteration][index]; }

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
            // A DBNull value gives an empty string; a null value throws.
            return GetValue(index).ToString();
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
        public short GetInt16(int index) { return Convert.ToInt16(GetValue(index)); }

        /// <summary>
        /// Gets a value as a short given a column name.
        /// </summary>
        /// <param name="name">Name of column.</param>
        /// <returns>Value of column as short.</returns>
        public short GetInt16(string name) { return GetInt16(columnOrdinals[name]); }

        /// <summary>
        /// Gets the current row value for the column as integer.
        /// </summary>
        public int GetInt32(int index) { return Convert.ToInt32(GetValue(index)); }

        /// <summary>
        /// Gets a value as a int given a column  name.
        /// </summary>
        public int GetInt32(string name) { return GetInt32(columnOrdinals[name]); }

        /// <summary>
        /// Gets a value as a long given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as long.</returns>
        public long GetInt64(int index) { return Convert.ToInt64(GetValue(index)); }

        /// <summary>
        /// Gets a value as a long given a column  name.
        /// </summary>
        public long GetInt64(string name) { return GetInt64(columnOrdinals[name]); }

        /// <summary>
        /// Gets a value as a DateTime given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as DateTime.</returns>
        public DateTime GetDateTime(int index) { return Convert.ToDateTime(GetValue(index)); }

        /// <summary>
        /// Gets a value as a DateTime given a column index and CultureInfo.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as DateTime.</returns>
        public DateTime GetDateTime(int index, CultureInfo culture) { return Convert.ToDateTime(GetValue(index), culture); }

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
        public bool GetBool(int index) { return Convert.ToBoolean(GetValue(index)); }

        /// <summary>
        /// Gets a value as a bool given a column  name.
        /// </summary>
        public bool GetBool(string name) { return GetBool(columnOrdinals[name]); }

        /// <summary>
        /// Gets a value as a double given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as double.</returns>
        public double GetDouble(int index) { return Convert.ToDouble(GetValue(index)); }

        /// <summary>
        /// Gets a value as a double given a column  name.
        /// </summary>
        public double GetDouble(string name) { return GetDouble(columnOrdinals[name]); }

        /// <summary>
        /// Gets a value as a decimal given a column index.
        /// </summary>
        /// <param name="index">Index of column.</param>
        /// <returns>Value of column as decimal.</returns>
        public decimal GetDecimal(int index) { return Convert.ToDecimal(GetValue(index)); }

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
