using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;

namespace Prism.Libraries.QuestionComposition.Databases
{
	/// <summary>
	/// In-memory table that also serves as a forward-only data reader over its own rows. The read
	/// position lives on the table itself, so only one reader pass can run at a time and every
	/// IDataRecord getter reads the row at that position.
	/// </summary>
	public class Table : ITable, System.Data.IDataReader, System.IDisposable, System.Data.IDataRecord
	{
		/// <summary>
		/// Contains the table name.
		/// </summary>
		private string name;

		/// <summary>
		/// Contains the collection of rows.
		/// </summary>
		private DataRowCollection rows;

		/// <summary>
		/// Contains the schema for this table.
		/// </summary>
		private TableSchema schema;

		/// <summary>
		/// Contains the index of the current row when read as a data reader.
		/// </summary>
		private int dataReaderIndex = -1;

		/// <summary>
		/// Initialize a new instance of the <code>Table</code> class.
		/// </summary>
		/// <param name="baseSchema">
		/// Null not allowed.
		/// </param>
		internal Table(TableSchema baseSchema)
		{
			if(baseSchema == null)
				throw new ArgumentNullException("baseSchema");

			// The table shares the given schema object rather than copying it, so columns and
			// indexes added through this table also appear in baseSchema.
			this.name = baseSchema.TableName;
			this.schema = baseSchema;
			this.rows = new DataRowCollection();
		}

		/// <summary>
		/// Create new GUID table name. Initializes a new instance of the <code>Table</code> class.
		/// </summary>
		public Table() : this(System.Guid.NewGuid().ToString()) {	}

		/// <summary>
		/// Initializes a new instance of the <code>Table</code> class.
		/// </summary>
		/// <param name="tableName">
		/// Null not allowed.
		/// </param>
		public Table(string tableName)
		{
			if(tableName == null)
				throw new ArgumentNullException("tableName");
			this.name = tableName;
			this.rows = new DataRowCollection();
			// A schema is built from the name alone. Its creation and modified dates are left as
			// DateTime.MinValue.
			this.schema = new TableSchema(null, null, tableName, DateTime.MinValue, DateTime.MinValue, String.Empty, null);	// Invalid creation date and modified date. Ok to assign due to temporality.
		}

		/// <summary>
		/// Performs data merging between two different <code>Table</code> instances by mapping
		/// columns of the currenet Table instance to columns of the target table.
		/// </summary>
		/// <param name="table">
		/// Table instance as target for merging.
		/// </param>
		/// <param name="columnMappings">
		/// Collection of column mappings where each key represents the key name in the current
		/// Table instance, and the value represents the key name in the target table. If a 
		/// key is not present and its target value is null then it will be assumed that the 
		/// same key name is used in the target table, else an exception will occur.
		/// </param>
		public void Fill(Table table, Dictionary<string, string> columnMappings)
		{
			if(table == null)
				throw new ArgumentNullException("table");
			if(columnMappings == null)
				columnMappings = new Dictionary<string, string>();

			// Create lookup table for quick access to this.DataColumns indexes
			int i;
			Dictionary<string, int> myColumnIndexes = new Dictionary<string, int>();
			// Column names become dictionary keys, so a duplicate column name in either table
			// throws ArgumentException before any row is copied.
			for(i = 0; i < this.DataColumns.Count; i++)
				myColumnIndexes.Add(this.DataColumns[i].Name, i);

			// Create lookup table for quick access target DataColumns
			Dictionary<string, int> targetColumnIndexes = new Dictionary<string, int>();
			for(i = 0; i < table.DataColumns.Count; i++)
				targetColumnIndexes.Add(table.DataColumns[i].Name, i);

			for(int r = 0; r < table.DataRows.Count; r++)
			{
				object[] newRow = new object[this.DataColumns.Count];
				for(int c = 0; c < this.DataColumns.Count; c++)
				{
					string targetColumn;
					// An unmapped column is looked up by the same name in the source table. If the
					// source has no such column, the lookup throws and nothing more is copied.
					if(!columnMappings.TryGetValue(this.DataColumns[c].Name, out targetColumn))
						targetColumn = table.DataColumns[this.DataColumns[c].Name].Name;

					// A mapping that names a column missing from the source throws
					// KeyNotFoundException. Rows already appended before that point stay in the
					// table.
					int targetColumnIndex = targetColumnIndexes[targetColumn];
					int myColumnIndex = myColumnIndexes[this.DataColumns[c].Name];
					newRow[myColumnIndex] = table.DataRows[r][targetColumnIndex];
				}

				this.DataRows.Add(newRow);
			}
		}

		/// <summary>
		/// Returns a <code>DataTable</code> class instance that describe this collection schema.
		/// @important The columns in the returned <code>DataTable</code> are indexed the same as in the <code>dataSchemaDescriptor</code>.
		/// </summary>
		/// <returns>
		/// <code>DataTable</code> class instance that describe this collection schema.
		/// </returns>
		public DataTable CreateSchemaDataTable()
		{
			// The result holds only column names and types, with no rows. Columns are added in the
			// same order as DataColumns, so ordinals match.
			DataTable dtSchema = new DataTable(this.name);

			for(int i = 0; i < this.DataColumns.Count; i++)
			{
				IDataColumn column = this.DataColumns[i];

				dtSchema.Columns.Add(column.Name, column.NativeType);
			}
			return dtSchema;
		}

		#region ITable Members

		/// <summary>
		/// Gets or sets the table name
		/// </summary>
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// Gets a <code>DataColumn</code> collection that contains the columns of the table schema.
		/// </summary>
		public DataColumnDictionary DataColumns
		{
			get { return this.schema.DataColumns; }
		}
	
		IDataColumnDictionary ITable.DataColumns
		{
			get { return this.schema.DataColumns; }
		}

		/// <summary>
		/// Gets the <code>DataRowCollection</code> collection that contains the values of this table.
		/// To add rows to the collection use <code>IDataTable.DataRows.Add(object[] row)</code>.
		/// </summary>
		public DataRowCollection DataRows
		{
			get { return this.rows; }
		}

		IDataRowEnumerator ITable.DataRows
		{
			get { return this.rows; }
		}

		/// <summary>
		/// Gets the collection of indexes for the table schema.
		/// </summary>
		public TableIndexDictionary Indexes
		{
			get { return this.schema.Indexes; }
		}

		ITableIndexDictionary ITable.Indexes
		{
			get { return this.schema.Indexes; }
		}

		#endregion ITable Members

		#region IDisposable Members

		/// <summary>
		/// Release the allocated resources.
		/// </summary>
		public void Dispose()
		{
			// Moving the position back to -1 lets the table be read again from the first row. Rows
			// and columns are not released.
			this.dataReaderIndex = -1;
		}

		#endregion IDisposable Members

		#region IDataReader Members

		void IDataReader.Close()
		{
			this.Dispose();
		}

		int IDataReader.Depth
		{
			get { return 0; }
		}

		DataTable IDataReader.GetSchemaTable()
		{
			// One row per column, in the same order as DataColumns; a ColumnSize of -1 sets no
			// length limit.
			DataTable dtSchema = new DataTable("SchemaTable");
			dtSchema.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
			dtSchema.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int));
			dtSchema.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int));
			dtSchema.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
			dtSchema.Columns.Add(SchemaTableColumn.AllowDBNull, typeof(bool));
			for(int i = 0; i < this.DataColumns.Count; i++)
			{
				IDataColumn column = this.DataColumns[i];
				dtSchema.Rows.Add(column.Name, i, -1, column.NativeType, true);
			}
			return dtSchema;
		}

		/// <summary>
		/// Always reports open, even after Close, because closing only resets the read position.
		/// </summary>
		bool IDataReader.IsClosed
		{
			get { return false; }
		}

		bool IDataReader.NextResult()
		{
			return false;
		}

		bool IDataReader.Read()
		{
			// Read stops once the position reaches the last row. With zero rows, -1 + 1 == 0
			// returns false at once. Moving the position past the end by any other route would
			// make this check never match.
			if(this.dataReaderIndex + 1 == this.DataRows.Count)
				return false;
			this.dataReaderIndex++;
			return true;
		}

		int IDataReader.RecordsAffected
		{
			get { return 0; }
		}

		#endregion
		#region IDataRecord Members

		int IDataRecord.FieldCount
		{
			get { return this.DataColumns.Count;}
		}

		bool IDataRecord.GetBoolean(int i)
		{
			// Getters cast the stored object directly with no conversion. A value stored as int
			// and read through GetInt64 throws InvalidCastException, and so does DBNull.
			return (bool)this.DataRows[this.dataReaderIndex][i];
		}

		byte IDataRecord.GetByte(int i)
		{
			return (byte)this.DataRows[this.dataReaderIndex][i];
		}

		long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		char IDataRecord.GetChar(int i)
		{
			return (char)this.DataRows[this.dataReaderIndex][i];
		}

		long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		IDataReader IDataRecord.GetData(int i)
		{
			throw new NotImplementedException();
		}

		string IDataRecord.GetDataTypeName(int i)
		{
			throw new NotImplementedException();
		}

		DateTime IDataRecord.GetDateTime(int i)
		{
			return (DateTime)this.DataRows[this.dataReaderIndex][i];
		}

		decimal IDataRecord.GetDecimal(int i)
		{
			return (decimal)this.DataRows[this.dataReaderIndex][i];
		}

		double IDataRecord.GetDouble(int i)
		{
			return (double)this.DataRows[this.dataReaderIndex][i];
		}

		Type IDataRecord.GetFieldType(int i)
		{
			return this.DataColumns[i].NativeType;
		}

		float IDataRecord.GetFloat(int i)
		{
			return (float)this.DataRows[this.dataReaderIndex][i];
		}

		Guid IDataRecord.GetGuid(int i)
		{
			return (Guid)this.DataRows[this.dataReaderIndex][i];
		}

		short IDataRecord.GetInt16(int i)
		{
			return (short)this.DataRows[this.dataReaderIndex][i];
		}

		int IDataRecord.GetInt32(int i)
		{
			return (int)this.DataRows[this.dataReaderIndex][i];
		}

		long IDataRecord.GetInt64(int i)
		{
			return (long)this.DataRows[this.dataReaderIndex][i];
		}

		string IDataRecord.GetName(int i)
		{
			return this.DataColumns[i].Name;
		}

		int IDataRecord.GetOrdinal(string name)
		{
			// Returns whatever DataColumns.IndexOf returns for an unknown name, without throwing
			// here.
			return this.DataColumns.IndexOf(name);
		}

		string IDataRecord.GetString(int i)
		{
			// A stored DBNull is turned into its ToString text rather than null, so only a true
			// null reference returns null.
			object o = this.DataRows[this.dataReaderIndex][i];
			if(o == null)
				return null;
			return o.ToString();
		}

		object IDataRecord.GetValue(int i)
		{
			return this.DataRows[this.dataReaderIndex][i];
		}

		int IDataRecord.GetValues(object[] values)
		{
			// Copies every column, so values must hold at least FieldCount items. The return value
			// is values.Length, not the number of items copied.
			for(int i = 0; i < this.DataColumns.Count; i++)
				values[i] = this.DataRows[this.dataReaderIndex][i];
			return values.Length;
		}

		bool IDataRecord.IsDBNull(int i)
		{
			return (this.DataRows[this.dataReaderIndex][i] == System.DBNull.Value);
		}

		object IDataRecord.this[string name]
		{
			get
			{
				int index = this.DataColumns.IndexOf(name);
				return this.DataRows[this.dataReaderIndex][index];
			}
		}

		object IDataRecord.this[int i]
		{
			get 
			{
				return this.DataRows[this.dataReaderIndex][i];
			}
		}

		#endregion IDataRecord Members

	}

}
