using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Transforms a pivot table datareader into a standard form
    /// </summary>
    public class PivotDataReader : IDbReader
    {
        /// <summary>
        /// Every reader row copied as-is; the measure value columns are renamed to the measure
        /// unique IDs in FillMatrix.
        /// </summary>
        DataTable pivot;
        int fieldCount;
        int measureCount;
        int measureColumnIndex;
        int iteration;
        int totalIterations;

        int firstTupleIndex;
        int inTupleIndex;
        int measureIndex;
        int memberChangeIndex;

        ITableSchema schema;
        IMember[] measures;
        /// <summary>
        /// Maps output column names from the schema to output column indexes, not to pivot table
        /// columns.
        /// </summary>
        Dictionary<string, int> columnOrdinals;
        /// <summary>
        /// Chosen once in the constructor from where the measures sit; GetValue and Read only
        /// forward to these two delegates.
        /// </summary>
        GetValueMethod getValueMethod;
        ReadMethod readMethod;
        IDataReader dataReader;

        /// <summary>
        /// Copies every row of the source reader into the pivot table. The columns before
        /// sourceIndex are the dimension level columns; the next MeasuresList.Count columns get the
        /// measure unique IDs as names so they can be found by measure.
        /// </summary>
        void FillMatrix(IDataReader dataReader)
        {
            IPivotSchema tableSchema = (IPivotSchema)schema;

            int axisAdjust;
            int sourceIndex = 0;
            // Each non-measure slicer adds its level count minus one. For example, two row slicers
            // with 2 and 3 levels give sourceIndex 1 + 2 = 3, so reader columns 3 and 4 are
            // renamed when there are two measures.
            foreach (ISlicer row in tableSchema.RowsAxis.Values.OfType<ISlicer>().Union(tableSchema.ColumnsAxis.Values.OfType<ISlicer>().Where(s => s.Dimensionality.DimensionType != DimensionTypes.Measure)))
                sourceIndex += row.Dimensionality.Levels.Count - 1;

            for (int readerIndex = 0; readerIndex < dataReader.FieldCount; readerIndex++)
            {
                axisAdjust = readerIndex - sourceIndex;

                string fieldName = dataReader.GetName(readerIndex);
                // Columns outside the measure range keep the name the source reader gives them.
                if (axisAdjust > -1 && axisAdjust < tableSchema.MeasuresList.Count)
                    fieldName = tableSchema.MeasuresList[axisAdjust].UniqueID;

                // Typed as object so any provider value can be stored without conversion.
                System.Data.DataColumn dataColumn = new System.Data.DataColumn(fieldName, typeof(object));
                pivot.Columns.Add(dataColumn);
            }
            while (dataReader.Read())
            {
                // A new array per row, because DataRowCollection.Add copies the values into the
                // new row.
                object[] dataValues = new object[dataReader.FieldCount];

                dataReader.GetValues(dataValues);
                pivot.Rows.Add(dataValues);
            }
        }

        #region Pivot methods
        /// <summary>
        /// Used when there are no measures: output rows map one to one onto pivot rows.
        /// </summary>
        private object GetValueNoMeasures(int index)
        {
            return pivot.Rows[iteration][index];
        }

        /// <summary>
        /// Output layout: dimension columns with one extra measure-name column inserted at
        /// measureColumnIndex, then the measure value as the last column. Pivot columns after the
        /// inserted column shift left by one, and the measure values start at pivot column
        /// fieldCount - 2. For example, with fieldCount 5 and measureColumnIndex 2, index 3 reads
        /// pivot column 2 and index 4 reads pivot column 3 + measureIndex.
        /// </summary>
        private object GetValueMeasuresMiddle(int index)
        {
            // The position comes from the tuple cursor kept by ReadMeasuresMiddle, not from iteration.
            int rowCol = firstTupleIndex + inTupleIndex;

            if (index == fieldCount - 1)
                return pivot.Rows[rowCol][fieldCount - 2 + measureIndex];

            if (index < measureColumnIndex)
                return pivot.Rows[rowCol][index];
            else if (index == measureColumnIndex)
                return measures[measureIndex].UniqueID;
            else
                return pivot.Rows[rowCol][index - 1];
        }

        /// <summary>
        /// Each pivot row is emitted measureCount times in a row, once per measure. For example,
        /// with 3 measures, iteration 7 gives pivot row 2 and measure 1.
        /// </summary>
        private object GetValueMeasuresLast(int index)
        {
            // Shadows the field; this mode works out the measure from iteration alone and never
            // uses the ReadMeasuresMiddle cursor.
            int measureIndex;
            int row = Math.DivRem(iteration, measureCount, out measureIndex);

            if (index == fieldCount - 1)
                return pivot.Rows[row][fieldCount - 2 + measureIndex];

            if (index == measureColumnIndex)
                return measures[measureIndex].UniqueID;

            if (index < measureColumnIndex)
                return pivot.Rows[row][index];
            else
                return pivot.Rows[row][index - 1];
        }

        /// <summary>
        /// All pivot rows are emitted for the first measure, then all of them again for the next
        /// measure. For example, with 3 pivot rows, iteration 7 gives measure 2 and pivot row 1.
        /// </summary>
        private object GetValueMeasuresFirst(int index)
        {
            int col;
            int row = Math.DivRem(iteration, pivot.Rows.Count, out col);

            if (index == fieldCount - 1)
                return pivot.Rows[col][fieldCount - 2 + row];

            if (index == measureColumnIndex)
                return measures[row].UniqueID;

            if (index < measureColumnIndex)
                return pivot.Rows[col][index];
            else
                return pivot.Rows[col][index - 1];
        }

        /// <summary>
        /// The Read methods pin iteration to totalIterations once past the end, so later calls keep
        /// returning false. An empty pivot always returns false.
        /// </summary>
        private bool ReadNoMeasures()
        {
            iteration++;

            if (iteration >= totalIterations || pivot.Rows.Count == 0)
            {
                iteration = totalIterations;
                return false;
            }

            return true;
        }

        private bool ReadMeasuresFirst()
        {
            iteration++;

            if (iteration >= totalIterations || pivot.Rows.Count == 0)
            {
                iteration = totalIterations;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared by the modes that derive the position from iteration alone.
        /// </summary>
        private bool ReadByIteration()
        {
            iteration++;

            if (iteration >= totalIterations || pivot.Rows.Count == 0)
            {
                iteration = totalIterations;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks runs of consecutive pivot rows with the same value in the column just before the
        /// measure column. Each run is replayed once per measure, then the cursor moves past it.
        /// </summary>
        private bool ReadMeasuresMiddle()
        {
            iteration++;

            if (iteration >= totalIterations || pivot.Rows.Count == 0)
            {
                iteration = totalIterations;
                return false;
            }

            // inTupleIndex starts at -1, so the first Read lands on offset 0 of the first run.
            inTupleIndex++;

            if (inTupleIndex > 0)
            {
                // A run ends at the end of the table or when the key value changes. The next
                // measure then restarts from the run's first row.
                if (firstTupleIndex + inTupleIndex >= pivot.Rows.Count ||
                    !pivot.Rows[firstTupleIndex + inTupleIndex][measureColumnIndex - 1].Equals(pivot.Rows[firstTupleIndex + inTupleIndex - 1][measureColumnIndex - 1]))
                {
                    measureIndex++;
                    if (measureIndex >= measureCount)
                    {
                        // After the last measure, move firstTupleIndex to the first row of the
                        // next run.
                        measureIndex = 0;
                        firstTupleIndex += inTupleIndex;
                    }

                    inTupleIndex = 0;
                }
            }

            return true;
        }
        #endregion

        private delegate object GetValueMethod(int index);
        private delegate bool ReadMethod();

        /// <summary>
        /// Initializes a new instance of the PivotDataReader class
        /// </summary>
        public PivotDataReader(IDataReader dataReader, IPivotSchema querySchema, bool closeReader)
        {

            if (dataReader == null)
                throw new ArgumentNullException("dataReader");

            if (querySchema == null)
                throw new ArgumentNullException("tableSchema");

            this.dataReader = dataReader;

            // iteration and inTupleIndex start at -1, so the first Read moves onto the first row.
            pivot = new DataTable();
            measureColumnIndex = -1;
            iteration = -1;
            schema = querySchema;
            fieldCount = querySchema.DataColumns.Count;
            columnOrdinals = new Dictionary<string, int>();
            firstTupleIndex = 0;
            inTupleIndex = -1;
            measureIndex = 0;

            // Adding a duplicate column name throws an ArgumentException from Dictionary.Add.
            for (int index = 0; index < schema.DataColumns.Count; index++)
                columnOrdinals.Add(schema.DataColumns[index].Name, index);

            measures = querySchema.MeasuresList.ToArray();
            ILevel measureLevel = null;

            // Measures placed on no axis count as no measures: measureCount stays 0 and
            // measureColumnIndex stays -1, which selects the flat mode below.
            if (measures.Length > 0 && querySchema.MeasuresAxis != Axis.None)
            {
                // The measure-name column is found by matching the parent level of the first
                // measure against the schema column names.
                measureLevel = ((IMemberExpression)measures[0]).ParentLevel;
                measureCount = measures.Length;

                for (int index = 0; index < querySchema.DataColumns.Count; index++)
                {
                    IDataColumn column = querySchema.DataColumns[index];
                    if (column.Name == measureLevel.UniqueID)
                    {
                        measureColumnIndex = index;
                        break;
                    }
                }
            }

            // Must be set before FillMatrix reads any rows, so the copied date values come through
            // as strings.
            if (dataReader is AbacusADO.AbacusDataReader)
                ((AbacusADO.AbacusDataReader)dataReader).GetDateTimeAsString = true;

            FillMatrix(dataReader);

            if (measureCount == 0)
            {
                totalIterations = pivot.Rows.Count;
                getValueMethod = GetValueNoMeasures;
                readMethod = ReadByIteration;
            }
            else
            {
                // Every pivot row is expanded once per measure. For example, 10 rows and 3
                // measures give 30 output rows.
                totalIterations = pivot.Rows.Count * measureCount;

                // The checks run in order. Measures first on the rows axis wins over the later
                // position checks.
                if (querySchema.MeasuresAxis == Axis.Rows && querySchema.MeasuresPositionInAxis == 0)
                {
                    getValueMethod = GetValueMeasuresFirst;
                    readMethod = ReadMeasuresFirst;
                }
                else if (querySchema.MeasuresPositionInAxis == querySchema.MeasuresAxisDimCount - 1)
                {
                    getValueMethod = GetValueMeasuresLast;
                    readMethod = ReadByIteration;
                }
                else if (measureColumnIndex == 0)
                {
                    getValueMethod = GetValueMeasuresFirst;
                    readMethod = ReadByIteration;
                }
                else
                {
                    getValueMethod = GetValueMeasuresMiddle;
                    readMethod = ReadMeasuresMiddle;
                }
            }

            // Safe to close here, because every row has already been copied into the pivot table.
            if (closeReader)
                dataReader.Close();
        }

        /// <summary>
        /// Closes the data reader
        /// </summary>
        public void Close()
        {
            // A second Close does nothing. After Close, every accessor except DataReader throws
            // because the fields it uses are null. The source reader is kept so DataReader still
            // returns it.
            if (pivot != null)
            {
                pivot = null;

                schema = null;
                measures = null;
                columnOrdinals = null;
                getValueMethod = null;
                readMethod = null;
            }
        }

        /// <summary>
        /// Gets whether or not the data reader has records.
        /// </summary>
        public bool HasRows
        {
            // Counts pivot rows, not the expanded rows that RowCount reports.
            get { return pivot.Rows.Count > 0; }
        }

        /// <summary>
        /// Advances the reader to the next row
        /// </summary>
        public bool Read() { return readMethod(); }

        /// <summary>
        /// Gets how many columns are in the resultset.
        /// </summary>
        public int FieldCount { get { return fieldCount; } }

        /// <summary>
        /// Gets how many rows are in the resultset.
        /// </summary>
        public int RowCount { get { return totalIterations; } }

        /// <summary>
        /// Gets the current row index
        /// </summary>
        public int CurrentRow { get { return iteration; } }

        /// <summary>
        /// Gets or sets the table schema.
        /// </summary>
        public ITableSchema TableSchema { get { return schema; } set { schema = value; } }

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
        public object GetValue(int index) { return getValueMethod(index); }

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
            // A DBNull value gives an empty string; a null from the measure path throws.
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
        /// Gets the pivot DataTable.
        /// </summary>
        public DataTable DataTable { get { return pivot; } }
    }
}
