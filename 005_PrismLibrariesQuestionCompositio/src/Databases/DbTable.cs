/*
 * Provides an in-memory row reader over a DataRowCollection, a set of culture-aware value
 * converters, and the argument type for query events. DbTable moves a cursor over its rows with
 * Read and resolves column names through a dictionary built from the schema at construction. Every
 * typed getter goes through GetValue and a Convert call. TypeCasterMethods turns raw values into
 * DateTime, decimal, double, long, int or string, and maps null, DBNull and empty strings to null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases
{
	public class DbTable : IDbReader
	{
		private TableSchema schema;
		private DataRowCollection rows;
		private int iteration;
		/// <summary>
		/// Built only in the constructor from the schema given there. The Schema setter does not
		/// rebuild it.
		/// </summary>
		private Dictionary<string, int> columnOrdinals;
		private IDataReader dataReader;
		
		public DbTable(TableSchema schema)
		{
			if (schema == null)
			{
				throw new ArgumentNullException("schema");
			}
			this.rows = new DataRowCollection();

			this.schema = schema;
			columnOrdinals = new Dictionary<string, int>();

			// Starts before the first row, so the first Read moves to row 0.
			iteration = -1;
			for (int i = 0; i < this.schema.DataColumns.Count; i++)
			{
				columnOrdinals.Add(this.schema.DataColumns[i].Name, i);
			}
		}
		
		public TableSchema Schema
		{
			get
			{
				return schema;
			}
			set
			{
				schema = value;
			}
		}
		
		public DataRowCollection Rows
		{
			get
			{
				return rows;
			}
		}
		
		//#### IDbReader Implementation ########################################

		public bool Read()
		{
			// Moves the cursor forward one row. Past the end it parks on the last row and returns
			// false, so GetValue still reads that row. Example: with 2 rows, calls return true,
			// true, false, and iteration is left at 1. With no rows it parks at -1.
			this.iteration++;
			if (this.iteration >= this.rows.Count)
			{
				this.iteration = this.rows.Count - 1;
				return false;
			}
			return true;
		}
		
		public void Close()
		{
		}
		
		ITableSchema IDbReader.TableSchema
		{
			get
			{
				return this.Schema;
			}
			set
			{
				// The cast throws InvalidCastException for any ITableSchema that is not a
				// TableSchema.
				this.Schema = (TableSchema)value;
			}
		}
		public int FieldCount
		{
			get
			{
				return this.schema.DataColumns.Count;
			}
		}
		public int RowCount
		{
			get
			{
				return rows.Count;
			}
		}
		
		public bool HasRows
		{
			get
			{
				return this.rows.Count > 0;
			}
		}
		
		public string GetFieldName(int index)
		{
			return this.schema.DataColumns[index].Name;
		}
		
		public int GetFieldOrdinal(string name)
		{
			return columnOrdinals[name];
		}
		
		/// <summary>
		/// Reads the current row. It needs a successful Read first, because iteration is -1 before
		/// that.
		/// </summary>
		public object GetValue(int index)
		{
			return rows[this.iteration][index];
		}
		public object GetValue(string name)
		{
			return GetValue(columnOrdinals[name]);
		}

		/// <summary>
		/// Attributes are not stored, so both overloads return null.
		/// </summary>
		public object GetAttribute(string attrName, int index) { return null; }
		public object GetAttribute(string attrName, string name) { return null; }

		public string GetString(int index)
		{
			// A null value makes ToString throw NullReferenceException. Check IsNull first.
			return this.GetValue(index).ToString();
		}
		public string GetString(string name)
		{
			return this.GetString(columnOrdinals[name]);
		}
		
		public short GetInt16(int index)
		{
			// Convert returns 0 for a null object but throws InvalidCastException for DBNull. The
			// other Convert-based getters below follow the same rule with their own defaults.
			return Convert.ToInt16(GetValue(index));
		}
		public short GetInt16(string name)
		{
			return GetInt16(columnOrdinals[name]);
		}
		
		public int GetInt32(int index)
		{
			return Convert.ToInt32(GetValue(index));
		}
		public int GetInt32(string name)
		{
			return GetInt32(columnOrdinals[name]);
		}
		
		public long GetInt64(int index)
		{
			return Convert.ToInt64(GetValue(index));
		}
		public long GetInt64(string name)
		{
			return this.GetInt64(columnOrdinals[name]);
		}
		
		public DateTime GetDateTime(int index)
		{
			return Convert.ToDateTime(GetValue(index));
		}
		public DateTime GetDateTime(int index, CultureInfo culture)
		{
			return Convert.ToDateTime(GetValue(index), culture);
		}
		public DateTime GetDateTime(string name)
		{
			return GetDateTime(columnOrdinals[name]);
		}
		public DateTime GetDateTime(string name, CultureInfo culture)
		{
			return GetDateTime(columnOrdinals[name], culture);
		}
		
		public bool GetBool(int index)
		{
			return Convert.ToBoolean(GetValue(index));
		}
		public bool GetBool(string name)
		{
			return this.GetBool(columnOrdinals[name]);
		}
		
		public double GetDouble(int index)
		{
			return Convert.ToDouble(GetValue(index));
		}
		public double GetDouble(string name)
		{
			return this.GetDouble(columnOrdinals[name]);
		}

		public decimal GetDecimal(int index)
		{
			return Convert.ToDecimal(GetValue(index));
		}
		
		public decimal GetDecimal(string name)
		{
			return this.GetDecimal(columnOrdinals[name]);
		}

		public bool IsNull(int index)
		{
			object o = GetValue(index);
			// Treats both null and DBNull as missing.
			return o == null || o == DBNull.Value;
		}

		public bool IsNull(string name)
		{
			return this.IsNull(columnOrdinals[name]);
		}

		public IDataReader DataReader
		{
			get
			{
				return dataReader;
			}
		}

		public DataTable DataTable
		{
			get
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Value converters bound to one culture. A null culture falls back to the current culture at
	/// construction.
	/// </summary>
	internal class TypeCasterMethods
	{
		CultureInfo culture;

		public TypeCasterMethods(CultureInfo culture)
		{
			if (null == culture)
			{
				culture = CultureInfo.CurrentCulture;
			}
			this.culture = culture;
		}

		public object CastToDateTime(object value)
		{
			if (value == null || value.Equals(DBNull.Value) || value.Equals(string.Empty))
			{
				return null;
			}
			else if (value is DateTime)
			{
				return value;
			}
			else if (value is double)
			{
				// A double is read as an OLE Automation date, with the whole part as days and the
				// fraction as time of day.
				return DateTime.FromOADate((double)value);
			}
			else if (value is String)
			{
				return DateTime.Parse(value.ToString(), this.culture);
			}
			// Any other type, such as int, throws InvalidCastException. Bad text in the string
			// branch throws FormatException from DateTime.Parse.
			throw new InvalidCastException(value.ToString() + " to DateTime.");
		}

		public object CastToDecimal(object value)
		{
			if (value == null || value.Equals(DBNull.Value) || value.Equals(string.Empty))
			{
				return null;
			}
			else if (value is decimal)
			{
				return value;
			}
			else
			{
				return Convert.ToDecimal(value, this.culture);
			}
		}

		public object CastToDouble(object value)
		{
			// Also treats "na" in any letter case as missing. For example, "NA" gives null.
			if (value == null || value.Equals(DBNull.Value) || value.Equals(string.Empty) || value.ToString().ToLower().Equals("na"))
			{
				return null;
			}
			else if (value is double)
			{
				return value;
			}
			else
			{
				return Convert.ToDouble(value, this.culture);
			}
		}

		public object CastToInt64(object value)
		{
			if (value == null || value.Equals(DBNull.Value) || value.Equals(string.Empty))
			{
				return null;
			}
			else if (value is long)
			{
				return value;
			}
			else
			{
				return Convert.ToInt64(value, this.culture);
			}
		}

		public object CastToInt32(object value)
		{
			if (value == null || value.Equals(DBNull.Value) || value.Equals(string.Empty))
			{
				return null;
			}
			else if (value is int)
			{
				return value;
			}
			else if (value is short)
			{
				return Convert.ToInt32(value);
			}

			// Other inputs pass through double and are truncated toward zero. For example, "3.9"
			// gives 3 and "-2.5" gives -2. long values take this path too.
			double result = Convert.ToDouble(value, this.culture);
			return (int)result;
		}

		public object CastToString(object value)
		{
			if (value == null || value.Equals(DBNull.Value) || value.Equals(string.Empty))
			{
				return null;
			}
			else
			{
				return value.ToString();
			}
		}
	}

	#region QueryEventArgs
	/// <summary>
	/// Provides data for the <see cref="Prism.Libraries.QuestionComposition.Databases.SqlDatabase.DataQueried"/> event.
	/// </summary>
	/// <remarks>
	/// <para>The <see cref="Prism.Libraries.QuestionComposition.Databases.SqlDatabase.DataQueried"/> event occurs after a query has been made using a connection to a database.
	/// The <see cref="Prism.Libraries.QuestionComposition.Databases.SqlDatabase.DataQueried"/> will send this event argument, which has the query and a timestamp for the time
	/// when the query has been made.</para>
	/// </remarks>
	public class QueryEventArgs
	{
		// Private Data
		private IQuery query;

		/// <summary>
		/// Intializes an instance of the <see cref="Prism.Libraries.QuestionComposition.Databases.QueryEventArgs"/> class with the given parameters.
		/// </summary>
		/// <param name="query">The query made.</param>
		public QueryEventArgs(IQuery query)
		{
			this.query = query;
		}

		/// <summary>
		/// Gets the query.
		/// </summary>
		/// <value>Returns the <see cref="Prism.Libraries.QuestionComposition.Data.IQuery"/> for which this event argument is sent.</value>
		public IQuery Query
		{
			get
			{
				return this.query;
			}
		}

	}
	#endregion

}
