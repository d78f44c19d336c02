/*
 * Presents an ADOMD.NET cell set as a flat sequence of rows. Each row's fields are the members of
 * the current axis positions, followed by the cell value. The schema constructor builds column
 * ordinals, the set of calculated measures and the level-name map, counts rows over one or two
 * axes, and picks matching value and attribute readers as delegates. Read moves one row counter,
 * and GetValue, GetAttribute and the typed getters resolve the current row through those
 * delegates, so Read must be called first. With two axes the counter is split into an axis-0 and
 * an axis-1 position.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.AnalysisServices.AdomdClient;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Member = Microsoft.AnalysisServices.AdomdClient.Member;

namespace Prism.Libraries.QuestionComposition.Databases.AnalysisServices
{
    /// <summary>
    /// Implementation of <see cref="IDbReader"/> for pivot cell sets.
    /// </summary>
    /// <remarks>For this implementation, it is not possible to seek index by attribute name because attributes may be unordered depending on their location on cell set axes.</remarks>
    internal class CellSetPivotReader : IDataReader, IDbReader
    {
        #region Private fields

        /// <summary>
        /// The cell set being read. Positions on its axes supply the member fields, and its cells
        /// supply the value field.
        /// </summary>
        private CellSet cellSet;
        /// <summary>
        /// Zero-based index of the current row, -1 before the first Read. In the two-axis case it
        /// encodes both positions at once.
        /// </summary>
        private int iteration;
        /// <summary>
        /// Row count: the number of axis-0 positions for one axis, the product of both axes'
        /// position counts for two, otherwise 0.
        /// </summary>
        private int iterationCount;
        /// <summary>
        /// Taken from schema.DataColumns. In the two-axis layout, the last field is the cell value.
        /// </summary>
        private int fieldCount;
        bool hasRows;

        private delegate object GetValueMethod(int index);
        private delegate object GetAttributeMethod(int index, string attrName);

        /// <summary>
        /// Chosen in the constructor by axis count, so GetValue and GetAttribute do not test the
        /// layout on every call.
        /// </summary>
        GetValueMethod getValueMethod;
        GetAttributeMethod getAttributeMethod;

        IPivotSchema schema;
        /// <summary>
        /// Maps each schema column name to its position; every by-name overload goes through it.
        /// </summary>
        Dictionary<string, int> columnOrdinals;
        /// <summary>
        /// Maps a level name to its unique name. It is filled in the constructor and read when the
        /// Level attribute is requested.
        /// </summary>
        Dictionary<string, string> levelNames;
        /// <summary>
        /// Calculated measures from the schema, keyed by their dictionary key. A member whose
        /// caption matches a key is reported by its caption instead of its unique name.
        /// </summary>
        Dictionary<string, IMember> calculatedMembers;

        #endregion

        #region Private methods

        /// <summary>
        /// Reads a field of the current row when the cell set has one axis. An index below the
        /// member count of the current position returns a member, and any higher index returns the
        /// cell value. With two members per position, indexes 0 and 1 give members and index 2
        /// gives cellSet[iteration].Value.
        /// </summary>
        private object GetValueOneAxis(int index)
        {
            Position position = cellSet.Axes[0].Positions[iteration];
            if (index >= position.Members.Count)
            {
                return cellSet[iteration].Value;
            }

            Member member = position.Members[index];
            if (calculatedMembers.ContainsKey(member.Caption)) return member.Caption;
            return member.UniqueName;
        }

        /// <summary>
        /// Reads a field for a two-axis cell set, where each row is one pairing of an axis-0
        /// position with an axis-1 position.
        /// </summary>
        private object GetValueTwoAxes(int index)
        {
            int colPositionIndex;
            // Splits the flat row index: the quotient is the axis-0 position and the remainder the
            // axis-1 position. With 4 positions on axis 1, iteration 9 gives axis-0 position 2 and
            // axis-1 position 1.
            int rowPositionIndex = Math.DivRem(iteration, cellSet.Axes[1].Positions.Count, out colPositionIndex);
            // The value is taken to be the last field, which relies on fieldCount covering the
            // members of both positions plus one.
            int valueIndex = fieldCount - 1;
            if (index == valueIndex)
            {
                return cellSet[rowPositionIndex, colPositionIndex].Value;
            }

            // Member fields are laid out with axis-0 members first, then axis-1 members. With 2
            // members on axis 0, index 3 is member 1 of the axis-1 position.
            if (index < cellSet.Axes[0].Positions[rowPositionIndex].Members.Count)
            {
                Member member = cellSet.Axes[0].Positions[rowPositionIndex].Members[index];
                // As in the one-axis case, a caption found among the calculated measures is
                // returned instead of the unique name.
                if (calculatedMembers.ContainsKey(member.Caption)) return member.Caption;
                return member.UniqueName;
            }
            else
            {
                Member member = cellSet.Axes[1].Positions[colPositionIndex].Members[index - cellSet.Axes[0].Positions[rowPositionIndex].Members.Count];
                if (calculatedMembers.ContainsKey(member.Caption)) return member.Caption;
                return member.UniqueName;
            }
        }

        /// <summary>
        /// Returns the Caption, or the mapped level unique name, of the member at index on the
        /// current axis-0 position. Any other attribute name gives null.
        /// </summary>
        private object GetAttributeOneAxis(int index, string attrName)
        {
            //iteration == rowIndex
            //index == member index
            if (attrName == "Caption")
                return cellSet.Axes[0].Positions[iteration].Members[index].Caption;
            // Throws KeyNotFoundException when the member's level name was not registered in
            // levelNames by the constructor.
            if (attrName == "Level")
                return levelNames[cellSet.Axes[0].Positions[iteration].Members[index].LevelName];

            return null;
        }

        /// <summary>
        /// Uses the same field layout as GetValueTwoAxes. The value field has no caption or level
        /// and yields null, and lower indexes address the axis-0 and then the axis-1 members of the
        /// current position pair.
        /// </summary>
        private object GetAttributeTwoAxes(int index, string attrName)
        {
            if (attrName == "Caption")
            {
                int colPositionIndex;
                int rowPositionIndex = Math.DivRem(iteration, cellSet.Axes[1].Positions.Count, out colPositionIndex);

                int valueIndex = fieldCount - 1;
                if (index == valueIndex)
                {
                    return null;
                }

                if (index < cellSet.Axes[0].Positions[rowPositionIndex].Members.Count)
                {
                    return cellSet.Axes[0].Positions[rowPositionIndex].Members[index].Caption;
                }
                else
                {
                    return cellSet.Axes[1].Positions[colPositionIndex].Members[index - cellSet.Axes[0].Positions[rowPositionIndex].Members.Count].Caption;
                }
            }

            if (attrName == "Level")
            {
                int colPositionIndex;
                int rowPositionIndex = Math.DivRem(iteration, cellSet.Axes[1].Positions.Count, out colPositionIndex);

                int valueIndex = fieldCount - 1;
                if (index == valueIndex)
                {
                    return null;
                }

                if (index < cellSet.Axes[0].Positions[rowPositionIndex].Members.Count)
                {
                    // Axis-0 and axis-1 levels are both mapped through levelNames.
                    return levelNames[cellSet.Axes[0].Positions[rowPositionIndex].Members[index].LevelName];
                }
                else
                {
                    return levelNames[cellSet.Axes[1].Positions[colPositionIndex].Members[index - cellSet.Axes[0].Positions[rowPositionIndex].Members.Count].LevelName];
                }
            }

            // Attribute names other than Caption and Level return null.
            return null;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new pivot instance of the <see cref="CellSetPivotReader"/> class.
        /// </summary>
        /// <param name="cellSet">The initial cell set.</param>
        /// <param name="schema">The result schema.</param>
        public CellSetPivotReader(CellSet cellSet, IPivotSchema schema)
        {
            // Both arguments are required: the schema supplies the field list, the measures and
            // the levels.
            if (cellSet == null) throw new ArgumentNullException("cellSet");
            if (schema == null) throw new ArgumentNullException("schema");

            this.cellSet = cellSet;
            this.schema = schema;

            // Starts before the first row, so the first Read moves to row 0.
            this.iteration = -1;

            columnOrdinals = new Dictionary<string, int>();
            levelNames = new Dictionary<string, string>();

            fieldCount = schema.DataColumns.Count;
            calculatedMembers = new Dictionary<string, IMember>();
            // Only CalculatedMember entries are kept; every other measure is read by its unique
            // name.
            foreach (KeyValuePair<string, IMember> pair in schema.MeasuresDictionary)
            {
                if (pair.Value is CalculatedMember)
                {
                    calculatedMembers.Add(pair.Key, pair.Value);
                }
            }

            for (int i = 0; i < schema.DataColumns.Count; i++)
            {
                // Dictionary.Add throws ArgumentException if two data columns share a name.
                columnOrdinals.Add(schema.DataColumns[i].Name, i);
            }

            // With no axes there are no rows, and both delegates stay null.
            if (cellSet.Axes.Count == 0)
            {
                this.iterationCount = 0;
                hasRows = false;
            }
            else if (cellSet.Axes.Count == 1)
            {
                // One axis: each position is one row.
                this.iterationCount = cellSet.Axes[0].Positions.Count;
                getValueMethod = this.GetValueOneAxis;
                getAttributeMethod = this.GetAttributeOneAxis;
                hasRows = cellSet.Axes[0].Positions.Count > 0;
            }
            else if (cellSet.Axes.Count == 2)
            {
                // Two axes: every combination of positions is a row, so 3 and 4 positions give 12
                // rows, and an empty axis makes the product 0. A cell set with more than two axes
                // matches no branch and keeps iterationCount at 0.
                iterationCount = cellSet.Axes[0].Positions.Count * cellSet.Axes[1].Positions.Count;
                getValueMethod = this.GetValueTwoAxes;
                getAttributeMethod = this.GetAttributeTwoAxes;
                hasRows = cellSet.Axes[0].Positions.Count > 0 && cellSet.Axes[1].Positions.Count > 0;

            }

            // map level names to their unique names
            foreach (KeyValuePair<IDataColumn, ILevel> pair in schema.Levels)
            {
                ILevel level = pair.Value;
                // process the level and the levels following it in its dimension
                for (long i = level.Ordinal; i < level.ParentDimension.Levels.Count; i++)
                {
                    ILevel ancestorLevel = level.ParentDimension.Levels[i];
                    // Uses indexer assignment rather than Add. A level reached from several
                    // entries, or two levels sharing a name, is stored once with the last unique
                    // name written.
                    levelNames[ancestorLevel.Name] = ancestorLevel.UniqueName;
                }
            }
        }

        /// <summary>
        /// Stores only the cell set; the schema, counts, dictionaries and delegates keep their
        /// default values.
        /// </summary>
        public CellSetPivotReader(CellSet cellSet)
        {
            if (cellSet == null)
                throw new ArgumentNullException("cellSet");
            this.cellSet = cellSet;
        }

        #endregion

        #region Properties

        public CellSet CellSet
        {
            get { return cellSet; }
        }

        #endregion

        #region Implementation

        /// <inheritdoc />
        public bool Read()
        {
            // Advances to the next row and returns false once the index passes iterationCount.
            iteration++;
            if (iteration >= iterationCount)
            {
                // Clamps the index back to the last row, so repeated calls past the end keep
                // returning false without the counter growing.
                iteration = iterationCount - 1;
                return false;
            }
            return true;
        }

        /// <inheritdoc />
        public void Close()
        {
            //nothing to close
        }

        #endregion

        #region IDbReader members

        /// <inheritdoc />
        public ITableSchema TableSchema
        {
            get
            {
                return schema;
            }
            set
            {
                schema = (TableSchema)value;
            }
        }

        /// <inheritdoc />
        public int FieldCount
        {
            get
            {
                return fieldCount;
            }
        }

        /// <inheritdoc />
        public int RowCount
        {
            get
            {
                return iterationCount;
            }
        }

        /// <inheritdoc />
        public bool HasRows
        {
            get
            {
                return hasRows;
            }
        }

        /// <inheritdoc />
        public string GetFieldName(int index)
        {
            return schema.DataColumns[index].Name;
        }

        /// <inheritdoc />
        public int GetFieldOrdinal(string name)
        {
            // Throws KeyNotFoundException for a name that is not among the schema's data columns.
            return columnOrdinals[name];
        }

        /// <inheritdoc />
        public object GetValue(int index)
        {
            // Calls the layout-specific reader chosen in the constructor; index refers to the row
            // made current by Read.
            return getValueMethod(index);
        }

        /// <inheritdoc />
        public object GetValue(string name)
        {
            return GetValue(columnOrdinals[name]);
        }

        /// <summary>
        /// The attribute name comes first here but second in the delegate call, which takes the
        /// index first.
        /// </summary>
        public object GetAttribute(string attrName, int index)
        {
            return getAttributeMethod(index, attrName);
        }

        public object GetAttribute(string attrName, string name)
        {
            return GetAttribute(attrName, columnOrdinals[name]);
        }

        #region Typed methods

        /// <inheritdoc />
        public string GetString(int index)
        {
            // The typed getters convert whatever object GetValue yields. A member field holds a
            // caption or unique-name string, which Convert accepts only when its text parses as
            // the target type.
            return GetValue(index).ToString();
        }

        /// <inheritdoc />
        public string GetString(string name)
        {
            return GetString(columnOrdinals[name]);
        }

        /// <inheritdoc />
        public short GetInt16(int index)
        {
            return Convert.ToInt16(GetValue(index));
        }

        /// <inheritdoc />
        public short GetInt16(string name)
        {
            return GetInt16(columnOrdinals[name]);
        }

        /// <inheritdoc />
        public int GetInt32(int index)
        {
            return Convert.ToInt32(GetValue(index));
        }

        /// <inheritdoc />
        public int GetInt32(string name)
        {
            return GetInt32(columnOrdinals[name]);
        }

        /// <inheritdoc />
        public long GetInt64(int index)
        {
            return Convert.ToInt64(GetValue(index));
        }

        /// <inheritdoc />
        public long GetInt64(string name)
        {
            return GetInt64(columnOrdinals[name]);
        }

        /// <inheritdoc />
        public DateTime GetDateTime(int index)
        {
            return Convert.ToDateTime(GetValue(index));
        }

        /// <inheritdoc />
        public DateTime GetDateTime(int index, CultureInfo culture)
        {
            return Convert.ToDateTime(GetValue(index), culture);
        }

        /// <inheritdoc />
        public DateTime GetDateTime(string name)
        {
            return GetDateTime(columnOrdinals[name]);
        }

        /// <inheritdoc />
        public DateTime GetDateTime(string name, CultureInfo culture)
        {
            return GetDateTime(columnOrdinals[name], culture);
        }

        /// <inheritdoc />
        public bool GetBool(int index)
        {
            return Convert.ToBoolean(GetValue(index));
        }

        /// <inheritdoc />
        public bool GetBool(string name)
        {
            return GetBool(columnOrdinals[name]);
        }

        /// <inheritdoc />
        public double GetDouble(int index)
        {
            return Convert.ToDouble(GetValue(index));
        }

        /// <inheritdoc />
        public double GetDouble(string name)
        {
            return GetDouble(columnOrdinals[name]);
        }

        /// <inheritdoc />
        public decimal GetDecimal(int index)
        {
            return Convert.ToDecimal(GetValue(index));
        }

        /// <inheritdoc />
        public decimal GetDecimal(string name)
        {
            return GetDecimal(columnOrdinals[name]);
        }

        /// <inheritdoc />
        public bool IsNull(int index)
        {
            object value = GetValue(index);
            // A missing value counts as null whether it arrives as a .NET null or as DBNull.
            return value == null || value == DBNull.Value;
        }

        /// <inheritdoc />
        public bool IsNull(string name)
        {
            return IsNull(columnOrdinals[name]);
        }

        #endregion

        /// <inheritdoc />
        public IDataReader DataReader
        {
            get
            {
                return this;
            }
        }

        /// <inheritdoc />
        public DataTable DataTable
        {
            get
            {
                // Builds a new table from the rows still ahead of the current position. Because it
                // advances the reader with Read, the reader ends at its last row, and reading the
                // property again returns only the columns.
                DataTable dataTable = new DataTable();
                // Filled through the IDbReader members, one object column per field.
                for (int i = 0; i < fieldCount; i++)
                {
                    dataTable.Columns.Add(GetFieldName(i), typeof(object));
                }
                object[] values = new object[fieldCount];
                while (Read())
                {
                    for (int i = 0; i < fieldCount; i++)
                    {
                        values[i] = GetValue(i);
                    }
                    // Reusing the one array is fine because Rows.Add copies the values into a new
                    // row.
                    dataTable.Rows.Add(values);
                }
                return dataTable;
            }
        }

        #endregion

        #region IDataReader implementation

        /// <summary>
        /// Forwards to the public Close, which holds no resources.
        /// </summary>
        void IDataReader.Close()
        {
            this.Close();
        }

        int IDataReader.Depth
        {
            // This and the remaining IDataReader and IDataRecord members throw a plain Exception,
            // so consumers must go through the IDbReader members.
            get { throw new Exception("The method or operation is not implemented."); }
        }

        DataTable IDataReader.GetSchemaTable()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool IDataReader.IsClosed
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool IDataReader.NextResult()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool IDataReader.Read()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IDataReader.RecordsAffected
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        void IDisposable.Dispose()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IDataRecord.FieldCount
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool IDataRecord.GetBoolean(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        byte IDataRecord.GetByte(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        char IDataRecord.GetChar(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        IDataReader IDataRecord.GetData(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IDataRecord.GetDataTypeName(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        DateTime IDataRecord.GetDateTime(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        decimal IDataRecord.GetDecimal(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        double IDataRecord.GetDouble(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        Type IDataRecord.GetFieldType(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        float IDataRecord.GetFloat(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        Guid IDataRecord.GetGuid(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        short IDataRecord.GetInt16(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IDataRecord.GetInt32(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        long IDataRecord.GetInt64(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IDataRecord.GetName(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IDataRecord.GetOrdinal(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IDataRecord.GetString(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        object IDataRecord.GetValue(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IDataRecord.GetValues(object[] values)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool IDataRecord.IsDBNull(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        object IDataRecord.this[string name]
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        object IDataRecord.this[int i]
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
        #endregion
    }
}
