/*
 * Holds the metadata of one table column: its name and alias, its SQL Server type, its size or
 * numeric precision and scale, flags for primary key and attribute, an optional expression and a
 * dictionary of extended properties. The type tests (text, numeric, floating point, Unicode, date
 * and time) and NativeType all read the stored SqlDbType, so changing DataType changes every one
 * of them. Compare uses the name and those type tests to decide whether a column can back a
 * dimension. The explicit cast builds a System.Data.DataColumn through NativeType, and Key returns
 * the name so keyed collections can find the column.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases
{
	//----------------------------------------------------------------------
	//
	// DataColumn
	//
	//----------------------------------------------------------------------

	/// <summary>
	/// Describes a collection of characteristics of a column of a <see cref="DataTable"/>.
	/// </summary>
	public class DataColumn : Disposable, IDataColumn, IDictionaryElement, ISerializable
	{
		#region Private member variables.

		/// <summary>
		/// The alias is never null after construction, because a null alias falls back to the
		/// column name.
		/// </summary>
		private string columnName;
		private string columnAlias;

		/// <summary>
		/// Size as given to the first constructor; the numeric constructor derives it from the
		/// precision instead.
		/// </summary>
		private int dataSize;

		private int numericScale;
		private int numericPrecision;

		private bool isPrimaryKey;
		private bool isAttribute;

		private System.Data.SqlDbType dataType;

		/// <summary>
		/// Created once in the constructor and only exposed through a getter, so every caller
		/// shares this one dictionary.
		/// </summary>
		private ExtendedPropertyDictionary extendedProperties;

		/// <summary>
		/// No constructor sets this, so it stays null until a caller assigns Expression.
		/// </summary>
		private ISqlColumn expression;
		#endregion

		#region Factory methods (internal).

		/// <summary>
		/// Indicates whether the meaning of a data column can be assigned to the meaning of a dimension.
		/// </summary>
		/// <param name="dataColumn">The data column to check.</param>
		/// <param name="dimension">The dimension to check.</param>
		/// <returns><b>true</b> if the data column and the dimension are compatible; <b>false</b> otherwise.</returns>
		internal static bool Compare(IDataColumn dataColumn, IDimension dimension)
		{
			//
			// Check column name.
			//
			if (dataColumn.Name != dimension.BaseColumn) return false;

			//
			// Check column type.
			//
			if (dataColumn.IsDateTime)
			{
				// A date and time column fits a dimension whose last level is any of these eight
				// time level types, or a dimension of type TimeStamp.
				if (dimension.LastLevel.LevelType == LevelTypes.Time_DaysOfWeek) return true;
				if (dimension.LastLevel.LevelType == LevelTypes.Time_Years) return true;
				if (dimension.LastLevel.LevelType == LevelTypes.Time_Quarters) return true;
				if (dimension.LastLevel.LevelType == LevelTypes.Time_Months) return true;
				if (dimension.LastLevel.LevelType == LevelTypes.Time_Days) return true;
				if (dimension.LastLevel.LevelType == LevelTypes.Time_Hours) return true;
				if (dimension.LastLevel.LevelType == LevelTypes.Time_Minutes) return true;
				if (dimension.LastLevel.LevelType == LevelTypes.Time_Seconds) return true;
				if (dimension.DimensionType == DimensionTypes.TimeStamp) return true;
				return false;
			}
			// A text column fits only a non-numeric dimension, and a numeric column fits only a
			// numeric one. Any other type, such as Bit, binary or UniqueIdentifier, never matches.
			if (dataColumn.IsText) return (!dimension.IsNumeric);
			if (dataColumn.IsNumeric) return (dimension.IsNumeric);
			return false;
		}
		#endregion

		#region Casting.

		public static explicit operator System.Data.DataColumn(DataColumn c)
		{
			// Goes through NativeType, so casting a column whose SqlDbType has no mapping there
			// throws ArgumentException.
			return new System.Data.DataColumn(c.Name, c.NativeType);
		}
		#endregion

		#region Constructors & clonning method.

		public DataColumn(string columnName, string columnAlias, System.Data.SqlDbType dataType, int dataSize)
		{
			if (columnName == null) throw new ArgumentNullException("columnName");
			// With a null alias, for example ("Price", null, ...), both Name and Alias become
			// "Price".
			if (columnAlias == null)
				this.columnAlias = columnName;
			else
				this.columnAlias = columnAlias;

			this.columnName = columnName;

			this.dataType = dataType;
			this.dataSize = dataSize;

			isPrimaryKey = false;

			numericPrecision = 0;
			numericScale = 0;

			// New columns count as attributes by default, and only internal code can change this.
			isAttribute = true;

			extendedProperties = new ExtendedPropertyDictionary();
		}

		public DataColumn(string columnName, string columnAlias, System.Data.SqlDbType dataType, int numericPrecision, int numericScale)
			: this(columnName, columnAlias, dataType, 0)
		{
			// Only the scale is range-checked; the precision is taken as given and only steers the
			// size below.
			if (numericScale < 0) throw new ArgumentOutOfRangeException("numericScale");

			this.numericPrecision = numericPrecision;
			this.numericScale = numericScale;

			// The size follows from the precision band. For example, precision 12 falls in 10 to
			// 19 and gives 9. Precision 0, a negative value or anything above 28 falls to the last
			// branch and gives 17. The size of 0 passed to the chained constructor is always
			// replaced here.
			if (numericPrecision >= 1 && numericPrecision <= 9)
				dataSize = 5;
			else if (numericPrecision >= 10 && numericPrecision <= 19)
				dataSize = 9;
			else if (numericPrecision >= 20 && numericPrecision <= 28)
				dataSize = 13;
			else
				dataSize = 17;
		}

		public DataColumn Clone()
		{
			// Copies name, alias, type, size, precision and scale. The flags, expression and
			// extended properties come from the constructor defaults, so the clone gets its own
			// empty dictionary.
			return new DataColumn(
				columnName,
				columnAlias,
				dataType,
				dataSize)
			{
				numericPrecision = numericPrecision,
				numericScale = numericScale
			};
		}
		#endregion

		#region Public read-only properties.

		public System.Data.SqlDbType DataType
		{
			get { return this.dataType; }
			set { this.dataType = value; }
		}

		/// <summary>
		/// Indicates the size of a data column, in bytes.
		/// </summary>
		public int DataSize
		{
			get { return dataSize; }
			internal set { dataSize = value; }
		}

		/// <summary>
		/// Indicates the real size of a data column, in bytes.
		/// </summary>
		/// <remarks>
		/// If the data column is of a Unicode type, the real size in bytes is twice the size of the column.
		/// </remarks>
		public int DataRealSize
		{
			get
			{
				// The shift doubles the size for NChar, NText and NVarChar, so an NVarChar of size
				// 50 reports 100.
				if (IsUnicode)
					return dataSize << 1;
				else
					return dataSize;
			}
		}

		/// <summary>
		/// Indicates the maximum number of digits that the <see cref="IDataColumn"/> can have.
		/// </summary>
		public int NumericPrecision
		{
			get { return numericPrecision; }
			internal set { numericPrecision = value; }
		}

		/// <summary>
		/// Indicates the maximum number of decimals that the <see cref="IDataColumn"/> can have.
		/// </summary>
		public int NumericScale
		{
			get { return numericScale; }
			internal set { numericScale = value; }
		}

		public string Name
		{
			get { return columnName; }
			set { columnName = value; }
		}

		public string Alias
		{
			get { return columnAlias; }
			set { columnAlias = value; }
		}

		public ISqlColumn Expression
		{
			get { return expression; }
			set { expression = value; }
		}

		public bool IsPrimaryKey
		{
			get { return isPrimaryKey; }
			set { isPrimaryKey = value; }
		}

		public bool IsText
		{
			get
			{ 
				return (   DataType == System.Data.SqlDbType.NChar
					    || DataType == System.Data.SqlDbType.NText
						|| DataType == System.Data.SqlDbType.NVarChar
						|| DataType == System.Data.SqlDbType.Char
						|| DataType == System.Data.SqlDbType.Text
						|| DataType == System.Data.SqlDbType.VarChar);
			}
		}

		public bool IsDateTime
		{
			get
			{
				// Timestamp is counted as date and time here, so Compare treats it like DateTime
				// and SmallDateTime.
				return (   (dataType == System.Data.SqlDbType.DateTime)
					    || (dataType == System.Data.SqlDbType.SmallDateTime)
					    || (dataType == System.Data.SqlDbType.Timestamp));
			}
		}

		public bool IsNumeric
		{
			get
			{ 
				return ((dataType == System.Data.SqlDbType.BigInt)
					| (dataType == System.Data.SqlDbType.Decimal)
					| (dataType == System.Data.SqlDbType.Float)
					| (dataType == System.Data.SqlDbType.Int)
					| (dataType == System.Data.SqlDbType.Money)
					| (dataType == System.Data.SqlDbType.Real)
					| (dataType == System.Data.SqlDbType.TinyInt)
					| (dataType == System.Data.SqlDbType.SmallInt)
					| (dataType == System.Data.SqlDbType.SmallMoney));
			}
		}

		public bool IsFloatingPoint
		{
			get
			{
				// Every type listed here is also in IsNumeric, so a floating-point column is
				// always numeric too.
				return ((dataType == System.Data.SqlDbType.Decimal)
					|| (dataType == System.Data.SqlDbType.Float)
					|| (dataType == System.Data.SqlDbType.Money)
					|| (dataType == System.Data.SqlDbType.Real)
					|| (dataType == System.Data.SqlDbType.SmallMoney));
			}
		}

		public bool IsUnicode
		{
			get
			{
				return (DataType == System.Data.SqlDbType.NChar
				     || DataType == System.Data.SqlDbType.NText
				     || DataType == System.Data.SqlDbType.NVarChar);
			}
		}

		public bool IsAttribute
		{
			get { return isAttribute; }
			internal set { isAttribute = value; }
		}

		public System.Type NativeType
		{
			get
			{
				// Maps each handled SqlDbType to its CLR type; several SQL types share one CLR
				// type, such as string for all six text types plus Xml.
				if (DataType == System.Data.SqlDbType.BigInt)
					return typeof(long);
				else if(DataType == System.Data.SqlDbType.Binary)
					return typeof(byte[]);
				else if(DataType == System.Data.SqlDbType.Bit)
					return typeof(bool);
				else if(DataType == System.Data.SqlDbType.Char)
					return typeof(string);
				else if(DataType == System.Data.SqlDbType.DateTime)
					return typeof(System.DateTime);
				else if(DataType == System.Data.SqlDbType.Decimal)
					return typeof(decimal);
				else if(DataType == System.Data.SqlDbType.Float)
					return typeof(double);
				else if(DataType == System.Data.SqlDbType.Image)
					return typeof(byte[]);
				else if(DataType == System.Data.SqlDbType.Int)
					return typeof(int);
				else if(DataType == System.Data.SqlDbType.Money)
					return typeof(decimal);
				else if(DataType == System.Data.SqlDbType.NChar)
					return typeof(string);
				else if(DataType == System.Data.SqlDbType.NText)
					return typeof(string);
				else if(DataType == System.Data.SqlDbType.NVarChar)
					return typeof(string);
				else if(DataType == System.Data.SqlDbType.Real)
					return typeof(float);
				else if(DataType == System.Data.SqlDbType.SmallDateTime)
					return typeof(System.DateTime);
				else if(DataType == System.Data.SqlDbType.SmallInt)
					return typeof(short);
				else if(DataType == System.Data.SqlDbType.SmallMoney)
					return typeof(decimal);
				else if(DataType == System.Data.SqlDbType.Text)
					return typeof(string);
				else if(DataType == System.Data.SqlDbType.Timestamp)
					return typeof(byte[]);
				else if(DataType == System.Data.SqlDbType.TinyInt)
					return typeof(byte);
				else if(DataType == System.Data.SqlDbType.UniqueIdentifier)
					return typeof(Guid);
				else if(DataType == System.Data.SqlDbType.VarBinary)
					return typeof(byte[]);
				else if(DataType == System.Data.SqlDbType.VarChar)
					return typeof(string);
				else if(DataType == System.Data.SqlDbType.Variant)
					return typeof(object);
				else if(DataType == System.Data.SqlDbType.Xml)
					return typeof(string);

				// Any SqlDbType not listed above ends up here, and that exception also reaches the
				// explicit cast.
				throw new ArgumentException();
			}
		}

		public ExtendedPropertyDictionary ExtendedProperties
		{
			get { return extendedProperties; }
		}
		#endregion

		#region Interface implementation.

		#region IDataColumn Members

		/// <summary>
		/// Returns the same dictionary as the public property, typed as the interface.
		/// </summary>
		IExtendedPropertyDictionary IDataColumn.ExtendedProperties
		{
			get { return ExtendedProperties; }
		}

		#endregion

		#region IDictionaryElement Members

		public object Key
		{
			// The key is the current Name, so it changes whenever Name is assigned.
			get { return this.Name; }
		}

		#endregion
		#endregion

		#region Serialization methods.

		public string Serialize()
		{
			// A new writer is created on each call, so no writer state is shared between calls.
			DataColumnWriter dataColumnWriter = new DataColumnWriter();
			return dataColumnWriter.Write(this);
		}
		#endregion

		#region Others.

		public override string ToString()
		{
			// For example, a column named Price of type Decimal prints as "Price (Decimal)".
			return string.Format("{0} ({1})", Name, DataType);
		}
		#endregion
	}
}
