/*
 * Exposes an Excel workbook file as an analytic database in which worksheets and named cell ranges
 * act as tables, with column types inferred from cell contents. A nested connection class loads
 * the workbook lazily through SpreadsheetGear. When a password is set, it goes through Excel
 * automation and a temporary unprotected copy instead. Table reads first turn the name into a
 * range with GetRange; GetSchema then builds field names from the header row or column letters and
 * picks SQL types, and GetRawTable copies the range's value array into rows. Culture is kept on
 * the open connection and copied back into the database when the connection closes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.IO;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Slicers;



namespace Prism.Libraries.QuestionComposition.Databases.Excel
{
	/// <summary>
	/// Maps TableQuery to Excel2003TableQueryRunner and makes TableQuery the default query type for
	/// this database.
	/// </summary>
	[QueryRunner(typeof(TableQuery), typeof(Excel2003TableQueryRunner))]
	[DefaultQuery(typeof(TableQuery))]
	public class Excel2003Database : AnalyticDatabase
	{
		public const string PROVIDER = "Excel";

		/// <summary>
		/// Key and values that GetAllRawTables writes into each TableSchema's Properties, recording
		/// whether the table came from a named range or a whole worksheet.
		/// </summary>
		private const string PROPERTY_RANGETYPE = "RangeSource";
		private const string PROPERTYV_NAMED_RANGE = "Named Cell Range";
		private const string PROPERTYV_WORKSHEET = "Worksheet";

		/// <summary>
		/// Precision and scale given to every column whose cells were found to hold doubles: 15
		/// digits in total, 5 of them after the point.
		/// </summary>
		protected const byte DECIMAL_PRECISION = 15;
		protected const byte DECIMAL_SCALE = 5;

		/// <summary>
		/// fileName is both the workbook path and, through the constructor, the database name; a
		/// non-empty filePassword sends Excel2003Connection down the automation path.
		/// </summary>
		protected string fileName, filePassword;
		private bool validatOnOpen;

		/// <summary>
		/// Builds a fresh Excel2003Connection on each call and copies the validate flag and current
		/// culture onto it. Because no workbook is loaded yet, setting Culture here does not
		/// trigger the connection's close-and-reload behaviour.
		/// </summary>
		public override System.Data.IDbConnection GetPreparedConnection()
		{
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection connection = new Excel2003Connection(
				fileName, filePassword);

			connection.ValidateOnOpen = validatOnOpen;
			connection.Culture = this.Culture;

			return connection;
		}
		public override ISqlScripter GetSqlScripter()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Copies the whole range into a Table whose schema comes from GetSchema with all columns.
		/// The value array's lower bounds are read rather than assumed, so r and c are offsets
		/// added to them. With a header row and a range of 11 rows by 3 columns, rows 1 to 10
		/// become ten data rows of three values each. A range of one row plus a header gives a
		/// schema with no rows.
		/// </summary>
		public override Table GetRawTable(string tableName)
		{
			TableSchema tableSchema = this.GetSchema(tableName, true);
			Table table = new Table(tableSchema);
			using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange range = this.GetRange(tableName))
			{
				int rowCount = range.RowCount;
				int columnCount = range.ColumnCount;

				object[,] values = (object[,])range.Value;

				int rowLBound = values.GetLowerBound(0);
				int columnLBound = values.GetLowerBound(1);

				int start = 0;
				if (FirstRowAsFieldsName)
				{
					start = 1;
				}

				for (int r = start; r < rowCount; r++)
				{
					object[] dataRow = new object[columnCount];
					for (int c = 0; c < columnCount; c++)
					{
						dataRow[c] = values.GetValue(new int[] { r + rowLBound, c + columnLBound });
					}

					table.DataRows.Add(dataRow);
				}
			}
			return table;
		}

		/// <summary>
		/// Keeps only the range columns whose field name is a ColumnName in columns. The Where
		/// predicate runs lazily against the dictionary being filled, so a repeated ColumnName is
		/// skipped after its first occurrence instead of making Add throw. Field names follow
		/// GetSchema's rule: header text when the first row holds names and the cell is non-empty,
		/// otherwise column letters. Values are taken from the selected offsets in range order, the
		/// same order in which the filtering GetSchema adds matching columns.
		/// </summary>
		public Table GetRawTable(string tableName, IEnumerable<System.Data.DataColumn> columns)
		{
			var columnsDics = new Dictionary<string, System.Data.DataColumn>();

			foreach (var item in columns.Where(item => !columnsDics.ContainsKey(item.ColumnName)))
			{
				columnsDics.Add(item.ColumnName, item);
			}

			TableSchema tableSchema = this.GetSchema(tableName, columnsDics, true);
			Table table = new Table(tableSchema);
			using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange range = this.GetRange(tableName))
			{
				int rowCount = range.RowCount;
				int columnCount = range.ColumnCount;

				object[,] values = (object[,])range.Value;

				int rowLBound = values.GetLowerBound(0);
				int columnLBound = values.GetLowerBound(1);

				int start = 0;
				if (FirstRowAsFieldsName)
				{
					start = 1;
				}

				// Only the columns whose field name was requested are kept, matching the schema.
				List<int> selected = new List<int>();
				// range.Column is the starting index handed to GetExcelColumnName, so a range
				// whose Column is 2 names its first column "C".
				int firstColumn = range.Column;
				for (int c = 0; c < columnCount; c++)
				{
					string fieldName = this.GetExcelColumnName(firstColumn + c);
					if (FirstRowAsFieldsName)
					{
						object header = values.GetValue(new int[] { rowLBound, c + columnLBound });
						if (header != null && header.ToString() != String.Empty)
						{
							fieldName = header.ToString();
						}
					}
					if (columnsDics.ContainsKey(fieldName))
					{
						selected.Add(c);
					}
				}

				for (int r = start; r < rowCount; r++)
				{
					object[] dataRow = new object[selected.Count];
					for (int i = 0; i < selected.Count; i++)
					{
						dataRow[i] = values.GetValue(new int[] { r + rowLBound, selected[i] + columnLBound });
					}

					table.DataRows.Add(dataRow);
				}
			}
			return table;
		}

		protected override TableSchema GetRawTableSchema(string tableName)
		{
			// Reading Workbook loads the workbook on the open connection if it is not loaded yet,
			// before GetSchema resolves the range with all columns.
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorkbook workbook = ((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.connection).Workbook;
			return this.GetSchema(tableName, true);
		}
		protected override TableSchema GetTableSchema2(string tableName)
		{
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorkbook workbook = ((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.connection).Workbook;
			return this.GetSchema(tableName, true);
		}
		/// <summary>
		/// Lists named ranges first and worksheets second, tagging each schema with its range
		/// source. A name whose RefersToRange is null is skipped. Each call to GetSchema resolves
		/// the name again through GetRange, so a workbook with a named range over a sheet yields
		/// two schemas, one per source.
		/// </summary>
		protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
		{
			List<TableSchema> schemas = new List<TableSchema>();

			// Add all of the named ranges.
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection connection = (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.connection;
			using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.INames names = connection.Workbook.Names)
			{
				if (names != null)
				{
					for (int n = 0; n < names.Count; n++)
					{
						using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IName name = names[n])
						{
							Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange namedRange = name.RefersToRange;
							if (namedRange == null)
							{
								continue;
							}
							// The range serves only to test that the name resolves; it is released
							// at once because GetSchema opens its own.
							namedRange.Dispose();
							TableSchema schema = this.GetSchema(name.NameString, fetchColumns);
							schema.Properties.Add(PROPERTY_RANGETYPE, PROPERTYV_NAMED_RANGE);
							schemas.Add(schema);
						}
					}
				}
			}

			using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorksheets worksheets = connection.Workbook.Worksheets)
			{
				if (worksheets != null)
				{
					for (int w = 0; w < worksheets.Count; w++)
					{
						using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorksheet worksheet = worksheets[w])
						{
							TableSchema schema = this.GetSchema(worksheet.Name, fetchColumns);
							schema.Properties.Add(PROPERTY_RANGETYPE, PROPERTYV_WORKSHEET);
							schemas.Add(schema);
						}
					}
				}
			}

			return schemas;
		}
		protected override DataTable GetSchemaRelationshipDataTable(string databaseName)
		{
			throw new NotSupportedException();
		}
		protected override bool UseGlobalConnectionPool
		{
			get
			{
				return false;
			}
		}
		#region // NOT-SUPPORTED BECAUSE OF QUERY-RUNNER
		protected override string QueryProviderName
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}
		 internal override IExceptionProvider GetExceptionProvider()
		{
			return new ExcelExceptionProvider();
		}
		internal override IMetadataProvider GetMetadataProvider()
		{
			throw new Exception("The method or operation is not implemented.");
		}
		/// <summary>
		/// Copies the open connection's culture into the culture field before base.CloseConnection
		/// runs, so a culture set while connected is still known after the connection is gone.
		/// </summary>
		public override void CloseConnection()
		{
			if (this.connection != null && ((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.UnderlyingConnection).Culture != null)
			{
				this.culture = ((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.UnderlyingConnection).Culture;
			}
			base.CloseConnection();
		}
		/// <summary>
		/// With no connection the culture is held by the base class. Once a connection exists, it
		/// is read from and written to the Excel connection, whose setter ignores null and closes a
		/// loaded workbook so that it reloads under the new culture.
		/// </summary>
		public override System.Globalization.CultureInfo Culture
		{
			get
			{
				if (this.connection == null)
				{
					return base.Culture;
				}
				else
				{
					return ((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.UnderlyingConnection).Culture;
				}
			}
			set
			{
				if (this.connection == null)
				{
					base.Culture = value;
				}
				else
				{
					((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.UnderlyingConnection).Culture = value;
				}
			}
		}

		#endregion

		/// <summary>
		/// Returns a reader over the whole resolved range. When the first row holds field names,
		/// one Read call consumes it, so the caller's first Read yields data. The range is handed
		/// to the reader and is not disposed here.
		/// </summary>
		protected override System.Data.IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, SlicerCollection filters, int restrictRows)
		{
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange range = this.GetRange(tableSchema.TableName);
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.RangeDataReader rdr = new Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.RangeDataReader(range);
			if (this.firstRowAsFieldsName)
			{
				rdr.Read();
			}

			return rdr;
		}
		#region // DATATYPE CASTERS
		/// <summary>
		/// Null and DBNull succeed with newValue left at long.MinValue. Doubles and decimals are
		/// rounded by Convert.ToInt64 (to nearest, ties to even) and flagged Truncated when they
		/// had a fractional part: 3.7 gives 4 with Success|Truncated, while 3.0 gives 3 with
		/// Success. Values outside the long range make Convert throw OverflowException. Strings
		/// must parse as whole numbers, and any other type fails.
		/// </summary>
		protected override DataTypeCastResult CastToBigInt(object value, out long newValue)
		{
			newValue = long.MinValue;
			if (value == null || value == DBNull.Value)
			{
				return DataTypeCastResult.Success;
			}
			else if (value is long)
			{
				newValue = (long)value;
				return DataTypeCastResult.Success;
			}
			else if (value is int)
			{
				newValue = Convert.ToInt64((int)value);
				return DataTypeCastResult.Success;
			}
			else if (value is short)
			{
				newValue = Convert.ToInt64((short)value);
				return DataTypeCastResult.Success;
			}
			else if (value is double)
			{
				double val = (double)value;
				newValue = Convert.ToInt64(val);

				// val minus its floor is the fractional part, also for negatives: -1.5 minus -2 is
				// 0.5, so -1.5 is flagged as truncated.
				if ((val - Math.Floor(val)) == 0.0d)
				{
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
				}
			}
			else if (value is decimal)
			{
				decimal val = (decimal)value;
				newValue = Convert.ToInt64(val);

				if ((val - Math.Floor(val)) == new decimal(0))
				{
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
				}
			}
			else if (value is string)
			{
				long result;
				if (long.TryParse(value.ToString(), out result))
				{
					newValue = result;
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Failure;
				}
			}
			else
			{
				return DataTypeCastResult.Failure;
			}
		}
		/// <summary>
		/// Returns an object so that null input can give a null result. Every numeric type other
		/// than int is reported as Truncated even when it fits, as with a long of 5. Doubles and
		/// decimals round to nearest with ties to even, and out-of-range values make Convert throw
		/// rather than return Failure. Strings succeed only when int.TryParse accepts them.
		/// </summary>
		protected override DataTypeCastResult CastToInt(object value, out object newValue)
		{
			newValue = null;
			if (value == null || value == DBNull.Value)
			{
				return DataTypeCastResult.Success;
			}
			else if (value is int)
			{
				newValue = value;
				return DataTypeCastResult.Success;
			}
			else if (value is long)
			{
				newValue = Convert.ToInt32((long)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			else if (value is short)
			{
				newValue = Convert.ToInt32((short)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			else if (value is double)
			{
				newValue = Convert.ToInt32((double)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			else if (value is decimal)
			{
				newValue = Convert.ToInt32((decimal)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			else if (value is string)
			{
				int result;
				if (int.TryParse(value.ToString(), out result))
				{
					newValue = result;
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Failure;
				}
			}
			else
			{
				return DataTypeCastResult.Failure;
			}
		}
		/// <summary>
		/// Follows the CastToInt scheme for short: only a short passes untouched, each other
		/// numeric type is narrowed and flagged Truncated, and values outside the short range throw
		/// OverflowException from Convert.
		/// </summary>
		protected override DataTypeCastResult CastToSmallInt(object value, out object newValue)
		{
			newValue = null;
			if (value == null || value == DBNull.Value)
			{
				return DataTypeCastResult.Success;
			}
			else if (value is short)
			{
				newValue = value;
				return DataTypeCastResult.Success;
			}
			else if (value is long)
			{
				newValue = Convert.ToInt16((long)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			else if (value is int)
			{
				newValue = Convert.ToInt16((int)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			else if (value is double)
			{
				newValue = Convert.ToInt16((double)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			else if (value is decimal)
			{
				newValue = Convert.ToInt16((decimal)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			else if (value is string)
			{
				short result;
				if (short.TryParse(value.ToString(), out result))
				{
					newValue = result;
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Failure;
				}
			}
			else
			{
				return DataTypeCastResult.Failure;
			}
		}
		/// <summary>
		/// Null and DBNull give 0 with Success. Numeric inputs are converted without a Truncated
		/// flag. Convert.ToDecimal on a double keeps at most 15 significant digits and throws for
		/// NaN, infinities or magnitudes beyond decimal's range. Strings are parsed with the
		/// current thread culture, not the database culture.
		/// </summary>
		protected override DataTypeCastResult CastToDecimal(object value, out decimal newValue)
		{
			newValue = new decimal(0);
			if (value == null || value == DBNull.Value)
			{
				return DataTypeCastResult.Success;
			}
			else if (value is decimal)
			{
				newValue = (decimal)value;
				return DataTypeCastResult.Success;
			}
			else if (value is long)
			{
				newValue = Convert.ToDecimal((long)value);
				return DataTypeCastResult.Success;
			}
			else if (value is int)
			{
				newValue = Convert.ToDecimal((int)value);
				return DataTypeCastResult.Success;
			}
			else if (value is short)
			{
				newValue = Convert.ToDecimal((short)value);
				return DataTypeCastResult.Success;
			}
			else if (value is double)
			{
				double val = (double)value;
				newValue = Convert.ToDecimal(val);
				return DataTypeCastResult.Success;
			}
			else if (value is string)
			{
				decimal result;
				if (decimal.TryParse(value as string, out result))
				{
					newValue = result;
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Failure;
				}
			}
			else
			{
				return DataTypeCastResult.Failure;
			}
		}
		/// <summary>
		/// Any non-null value succeeds through ToString, so numbers and dates become text in the
		/// current culture's format; null and DBNull give a null string.
		/// </summary>
		protected override DataTypeCastResult CastToNChar(object value, out string newValue)
		{
			newValue = null;
			if (value == null || value == DBNull.Value)
			{
				return DataTypeCastResult.Success;
			}
			else if (value is string)
			{
				newValue = value.ToString();
				return DataTypeCastResult.Success;
			}
			else
			{
				newValue = value.ToString();
				return DataTypeCastResult.Success;
			}
		}
		/// <summary>
		/// DateTime values pass through, and null or DBNull succeed with DateTime.MinValue. Doubles
		/// and decimals are read as OLE Automation date serials, the form in which Excel stores
		/// dates. If FromOADate throws for an out-of-range number, the exception is swallowed, and
		/// since a number is not a string the result is Failure. Strings are parsed with the given
		/// culture, or with the current culture when none is given.
		/// </summary>
		protected override DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue)
		{
			newValue = DateTime.MinValue;
			if (value == null || value == DBNull.Value)
			{
				return DataTypeCastResult.Success;
			}
			else if (value is DateTime)
			{
				newValue = (DateTime)value;
				return DataTypeCastResult.Success;
			}
			else
			{
				if (culture == null)
				{
					culture = System.Globalization.CultureInfo.CurrentCulture;
				}

				if (value is double)
				{
					try
					{
						double val = (double)value;
						newValue = DateTime.FromOADate(val);
						return DataTypeCastResult.Success;
					}
					catch { }
				}

				if (value is decimal)
				{
					try
					{
						decimal val = (decimal)value;
						newValue = DateTime.FromOADate((double)val);
						return DataTypeCastResult.Success;
					}
					catch { }
				}

				DateTime result;
				if (value is string && DateTime.TryParse(value.ToString(), culture, DateTimeStyles.None, out result))
				{
					newValue = result;
					return DataTypeCastResult.Success;
				}

				return DataTypeCastResult.Failure;
			}
		}
		#endregion // DATATYPE CASTERS

		protected override bool SupportsSqlRankFunction
		{
			get
			{
				return false;
			}
		}

		protected override bool SupportsSqlRunningAggregationFunction
		{
			get
			{
				return false;
			}
		}

		protected virtual int SampleRowCount
		{
			get
			{
				return int.MaxValue;
			}
		}

		/// <summary>
		/// Compares worksheet names case-insensitively through ToLower, disposing each worksheet
		/// object after its name is checked; the loop stops at the first match.
		/// </summary>
		private bool WorksheetExists(string name)
		{
			name = name.ToLower();

			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorkbook workbook = ((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.connection).Workbook;

			bool exists = false;

			using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorksheets worksheets = workbook.Worksheets)
			{
				for (int w = 0; w < worksheets.Count && !exists; w++)
				{
					using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorksheet worksheet = workbook.Worksheets[w])
					{
						if (worksheet.Name.ToLower() == name)
						{
							exists = true;
						}
					}
				}
			}

			return exists;
		}
		/// <summary>
		/// Unlike WorksheetExists, this compares names with exact case.
		/// </summary>
		private bool NamedRangeExists(string name)
		{
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorkbook workbook = ((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.connection).Workbook;

			for (int n = 0; n < workbook.Names.Count; n++)
			{
				Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IName namedRange = workbook.Names[n];
				if (namedRange.NameString == name)
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Resolves a table name to a range in three steps. A name containing '$' is split at the
		/// first '$': "Sales$A1:C20" means address "A1:C20" on worksheet "Sales", and a missing
		/// sheet throws MissingTableException. Without '$', a worksheet whose name matches
		/// case-insensitively yields its UsedRange. Otherwise the named ranges are searched for an
		/// exact-case match, and MissingTableException is thrown when none matches or the match
		/// refers to no range. The returned range is left open for the caller.
		/// </summary>
		private Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange GetRange(string rangeString)
		{
			int dollarIndex = rangeString.IndexOf('$');
			string worksheetName = null;
			if (dollarIndex > -1)
			{
				worksheetName = rangeString.Substring(0, dollarIndex);
				string rangeAddress = rangeString.Substring(dollarIndex + 1, rangeString.Length - dollarIndex - 1);
				Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorkbook workbook = ((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.connection).Workbook;
				if (!this.WorksheetExists(worksheetName))
				{
					Exception innerException = new Exception(string.Concat(new string[]
					{
						"Worksheet '",
						worksheetName,
						"' not found."
					}));
					throw new MissingTableException(innerException);
				}

				using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorksheet worksheet = workbook.Worksheets[worksheetName])
				{
					// The worksheet wrapper is disposed on return, leaving only the range with the
					// caller.
					return worksheet.Range(rangeAddress);
				}
			}
			else if (this.WorksheetExists(rangeString))
			{
				worksheetName = rangeString;
				Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorkbook workbook2 = ((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.connection).Workbook;
				Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorksheet worksheet2 = workbook2.Worksheets[worksheetName];
				try
				{
					return worksheet2.UsedRange;
				}
				finally
				{
					if (worksheet2 != null)
					{
						worksheet2.Dispose();
					}
				}
			}
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorkbook workbook3 = ((Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection)this.connection).Workbook;
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange namedRange = null;
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.INames names = workbook3.Names;
			try
			{
				for (int i = 0; i < names.Count; i++)
				{
					Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IName name = workbook3.Names[i];
					try
					{
						if (name.NameString == rangeString)
						{
							// The name object and the Names collection are disposed in the finally
							// blocks whether or not a match is found, while the returned range
							// stays open.
							namedRange = workbook3.Names[i].RefersToRange;
							break;
						}
					}
					finally
					{
						if (name != null)
						{
							name.Dispose();
						}
					}
				}
			}
			finally
			{
				if (names != null)
				{
					names.Dispose();
				}
			}
			if (namedRange == null)
			{
				Exception innerException = new Exception(string.Concat(new string[]
				{
					"Named range '",
					rangeString,
					"' not found."
				}));
				throw new MissingTableException(innerException);
			}
			return namedRange;
		}

		/// <summary>
		/// Builds the same schema as the two-argument overload but adds a column only when its
		/// field name is a key of columnsDics, so the columns line up with those kept by
		/// GetRawTable's filtering overload. Both timestamps come from the workbook file and are
		/// DateTime.MinValue when the file does not exist.
		/// </summary>
		private TableSchema GetSchema(string tableName, Dictionary<string, System.Data.DataColumn> columnsDics, bool withColumns)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}
			DateTime lastModified = this.TableLastModified(this.fileName);

			DateTime createdOn;
			if (File.Exists(this.fileName))
			{
				createdOn = File.GetCreationTime(this.fileName);
			}
			else
			{
				createdOn = DateTime.MinValue;
			}
			TableSchema tableSchema = new TableSchema(this.ProviderName, this.DatabaseName, tableName, lastModified, createdOn, string.Empty, null);
			if (withColumns)
			{
				using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange range = this.GetRange(tableName))
				{
					range.Materialize();

					int columnCount = range.ColumnCount;
					string[] columns = new string[columnCount];
					int columnLBound = range.Column;
					for (int c = 0; c < columns.Length; c++)
					{
						columns[c] = this.GetExcelColumnName(columnLBound + c);
					}
					string[] columnNames = new string[columnCount];
					for (int c = 0; c < columnCount; c++)
					{
						// A null or empty header cell falls back to the column letters, so every
						// column gets a non-empty field name.
						if (this.firstRowAsFieldsName)
						{
							using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange header = range[0, c])
							{
								string headerFieldName = null;

								if (header.Value != null)
								{
									headerFieldName = header.Value.ToString();
								}

								if (headerFieldName == null || headerFieldName == String.Empty)
								{
									columnNames[c] = columns[c];
								}
								else
								{
									columnNames[c] = headerFieldName;
								}
							}
						}
						else
						{
							columnNames[c] = columns[c];
						}
					}
					bool[] hasStrings = new bool[columnCount];
					bool[] hasDoubles = new bool[columnCount];
					bool[] hasInts = new bool[columnCount];
					bool[] hasDateTime = new bool[columnCount];
					for (int c = 0; c < columnCount; c++)
					{
						// A column can have several flags set, so the branches below apply a
						// precedence. DateTime comes first. NChar of size 0 is used when no flag
						// is set, and sized NChar when any string is present. Decimal(15,5) is
						// used for doubles, and BigInt only for integers with no doubles or
						// strings. A column mixing text and numbers therefore becomes NChar.
						bool hasDate = range.IsDateTime(c);
						bool hasInteger = range.IsInteger(c);
						bool hasDouble = range.IsDouble(c);
						bool hasString = range.IsString(c);

						hasDateTime[c] = hasDate;
						hasInts[c] = hasInteger;
						hasDoubles[c] = hasDouble;
						hasStrings[c] = hasString;
					}

					for (int c = 0; c < columnCount; c++)
					{
						string colName = columns[c];
						string fieldName = columnNames[c];
						if (hasDateTime[c])
						{
							DataColumn dc = new DataColumn(colName, fieldName, SqlDbType.DateTime, 8);
							if (columnsDics.ContainsKey(fieldName))
							{
								tableSchema.DataColumns.Add(dc);
							}
						}
						else
						{
							if (!hasDateTime[c] && !hasStrings[c] && !hasInts[c] && !hasDoubles[c])
							{
								int maxSize = 0;
								DataColumn dc = new DataColumn(colName, fieldName, SqlDbType.NChar, maxSize);
								if (columnsDics.ContainsKey(fieldName))
								{
									tableSchema.DataColumns.Add(dc);
								}
							}
							else if (hasStrings[c])
							{
								int maxSize = 0;
								int rowCount = range.RowCount;

								//Limit to no more than scanning 1,000 rows to determine max length
								rowCount = Math.Min(rowCount, 1000);

								for (int r = 1; r < rowCount; r++)
								{
									using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange cell = range[r, c])
									{
										object cellValue = cell.Value;

										string cellString = null;
										if (cellValue != null)
										{
											cellString = cellValue.ToString();
										}

										if (cellString != null)
										{
											maxSize = Math.Max(maxSize, cellString.Length);
										}
									}
								}

								// Detect possible truncation
								maxSize *= 2;

								maxSize = Math.Min(maxSize, 4000);

								DataColumn dc = new DataColumn(colName, fieldName, SqlDbType.NChar, maxSize);
								if (columnsDics.ContainsKey(fieldName))
								{
									tableSchema.DataColumns.Add(dc);
								}
							}
							else
							{
								DataColumn dc;
								if (hasDoubles[c])
								{
									dc = new DataColumn(colName, fieldName, SqlDbType.Decimal, DECIMAL_PRECISION, DECIMAL_SCALE);
									if (columnsDics.ContainsKey(fieldName))
									{
										tableSchema.DataColumns.Add(dc);
									}
								}
								else if (hasInts[c])
								{
									dc = new DataColumn(colName, fieldName, SqlDbType.BigInt, 8);
									if (columnsDics.ContainsKey(fieldName))
									{
										tableSchema.DataColumns.Add(dc);
									}

								}
							}
						}
					}
				}
			}
			tableSchema.Culture = this.Culture;
			return tableSchema;
		}
		/// <summary>
		/// Builds a TableSchema for one worksheet or named range. When withColumns is set, it adds
		/// one column per range column, named from the header row or column letters and typed by
		/// the same precedence as the filtering overload. With withColumns false, the schema has
		/// only the table name, provider, database and file timestamps, and the range is never
		/// resolved.
		/// </summary>
		private TableSchema GetSchema(string tableName, bool withColumns)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}
			DateTime lastModified = this.TableLastModified(this.fileName);

			DateTime createdOn;
			if (File.Exists(this.fileName))
			{
				createdOn = File.GetCreationTime(this.fileName);
			}
			else
			{
				createdOn = DateTime.MinValue;
			}
			TableSchema tableSchema = new TableSchema(this.ProviderName, this.DatabaseName, tableName, lastModified, createdOn, string.Empty, null);
			if (withColumns)
			{
				using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange range = this.GetRange(tableName))
				{
					range.Materialize();

					int columnCount = range.ColumnCount;
					string[] columns = new string[columnCount];
					// Column letters are computed from the range's starting column, so a range
					// whose Column is 1 gets "B", "C" and so on rather than starting at "A".
					int columnLBound = range.Column;
					for (int c = 0; c < columns.Length; c++)
					{
						columns[c] = this.GetExcelColumnName(columnLBound + c);
					}
					string[] columnNames = new string[columnCount];
					for (int c = 0; c < columnCount; c++)
					{
						if (this.firstRowAsFieldsName)
						{
							using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange header = range[0, c])
							{
								string headerFieldName = null;

								if (header.Value != null)
								{
									headerFieldName = header.Value.ToString();
								}

								if (headerFieldName == null || headerFieldName == String.Empty)
								{
									columnNames[c] = columns[c];
								}
								else
								{
									columnNames[c] = headerFieldName;
								}
							}
						}
						else
						{
							columnNames[c] = columns[c];
						}
					}
					bool[] hasStrings = new bool[columnCount];
					bool[] hasDoubles = new bool[columnCount];
					bool[] hasInts = new bool[columnCount];
					bool[] hasDateTime = new bool[columnCount];
					for (int c = 0; c < columnCount; c++)
					{
						bool hasDate = range.IsDateTime(c);
						bool hasInteger = range.IsInteger(c);
						bool hasDouble = range.IsDouble(c);
						bool hasString = range.IsString(c);

						hasDateTime[c] = hasDate;
						hasInts[c] = hasInteger;
						hasDoubles[c] = hasDouble;
						hasStrings[c] = hasString;
					}

					for (int c = 0; c < columnCount; c++)
					{
						string colName = columns[c];
						string fieldName = columnNames[c];
						if (hasDateTime[c])
						{
							DataColumn dc = new DataColumn(colName, fieldName, SqlDbType.DateTime, 8);
							tableSchema.DataColumns.Add(dc);
						}
						else
						{
							if (!hasDateTime[c] && !hasStrings[c] && !hasInts[c] && !hasDoubles[c])
							{
								int maxSize = 0;
								DataColumn dc = new DataColumn(colName, fieldName, SqlDbType.NChar, maxSize);
								tableSchema.DataColumns.Add(dc);
							}
							else if (hasStrings[c])
							{
								// Scans row indexes 1 up to at most 999 for the longest text; row
								// 0 is not scanned. A longest value of 37 characters gives size
								// 74, and a longest of 2500 gives 5000, which is capped at 4000.
								int maxSize = 0;
								int rowCount = range.RowCount;

								//Limit to no more than scanning 1,000 rows to determine max length
								rowCount = Math.Min(rowCount, 1000);

								for (int r = 1; r < rowCount; r++)
								{
									using (Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange cell = range[r, c])
									{
										object cellValue = cell.Value;

										string cellString = null;
										if (cellValue != null)
										{
											cellString = cellValue.ToString();
										}

										if (cellString != null)
										{
											maxSize = Math.Max(maxSize, cellString.Length);
										}
									}
								}

								// Detect possible truncation
								maxSize *= 2;

								maxSize = Math.Min(maxSize, 4000);

								DataColumn dc = new DataColumn(colName, fieldName, SqlDbType.NChar, maxSize);
								tableSchema.DataColumns.Add(dc);
							}
							else
							{
								DataColumn dc;
								if (hasDoubles[c])
								{
									dc = new DataColumn(colName, fieldName, SqlDbType.Decimal, DECIMAL_PRECISION, DECIMAL_SCALE);
									tableSchema.DataColumns.Add(dc);
								}
								else if (hasInts[c])
								{
									dc = new DataColumn(colName, fieldName, SqlDbType.BigInt, 8);
									tableSchema.DataColumns.Add(dc);
								}
							}
						}
					}
				}
			}
			tableSchema.Culture = this.Culture;
			return tableSchema;
		}
		/// <summary>
		/// Converts a zero-based column index into Excel letters, bijective base 26. The decrement
		/// in each pass makes 0 map to "A", 25 to "Z" and 26 to "AA". For 27, the first pass gives
		/// offset 1 ("B") and leaves 1. The second decrements that to 0, giving "A" in front, so
		/// the result is "AB".
		/// </summary>
		private string GetExcelColumnName(int column)
		{
			column++;
			StringBuilder sb = new StringBuilder();
			do
			{
				column--;
				byte offset = (byte)(column % 26);
				char c = (char)(65 + offset);
				sb.Insert(0, c);
				column /= 26;
			}
			while (column != 0);
			return sb.ToString();
		}
		private void GetExcelColumnDataType(Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IRange range, int column, int startRow, int rowCount, out bool hasStrings, out bool hasDoubles, out bool hasInts, out bool hasNulls, out bool hasDateTime)
		{
			throw new NotSupportedException();
		}

		#region // CONSTRUCTORS

		/// <summary>
		/// The two-argument constructor runs first and sets the header flag to true. Only
		/// ExcelConnectionProperties overrides it with FirstRowAsColumnNames; any other
		/// FileConnectionProperties keeps the default.
		/// </summary>
		public Excel2003Database(FileConnectionProperties cp) : this(cp.Path, cp.Password)
		{
			if (cp is ExcelConnectionProperties)
			{
				this.FirstRowAsFieldsName = ((ExcelConnectionProperties)cp).FirstRowAsColumnNames;
			}
		}
		public Excel2003Database(string serverName, string fileName, string userName, string filePassword) : this(fileName, filePassword)
		{
			//serverName & userName reserved
		}
		/// <summary>
		/// The file path also serves as the database name, and the first row is treated as field
		/// names unless changed later.
		/// </summary>
		public Excel2003Database(string fileName, string filePassword)
		{
			this.databaseName = fileName;

			this.fileName = fileName;
			this.filePassword = filePassword;

			this.firstRowAsFieldsName = true;
		}

		#endregion

		#region // PUBLIC PROPERTIES

		/// <summary>
		/// GetPreparedConnection copies this onto each new connection; when true, that connection's
		/// Open loads the workbook immediately.
		/// </summary>
		protected bool ValidatOnOpen
		{
			get
			{
				return validatOnOpen;
			}
			set
			{
				validatOnOpen = value;
			}
		}

		protected override bool IsOlap
		{
			get
			{
				return false;
			}
		}

		public override bool SupportsGracefulCancellation
		{
			get
			{
				return false;
			}
		}

		public override int MaxColumnSize
		{
			get
			{
				return int.MaxValue;
			}
		}
		public override int MaxIndexSize
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}
		public override int MaxColumnsPerIndex
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}
		public override int MaxRowSize
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}
		/// <summary>
		/// Every table shares the workbook file's last write time, which is DateTime.MinValue when
		/// the file does not exist.
		/// </summary>
		public override DateTime TableLastModified(string tableName)
		{
			if (File.Exists(this.fileName))
			{
				return File.GetLastWriteTime(this.fileName);
			}
			else
			{
				return DateTime.MinValue;
			}
		}

		public override string ProviderName
		{
			get
			{
				return PROVIDER;
			}
		}
		/// <summary>
		/// Builds a new ExcelConnectionProperties on each read from the file name, password,
		/// culture and header flag.
		/// </summary>
		public override ConnectionProperties ConnectionProperties
		{
			get
			{
				return new ExcelConnectionProperties(this.fileName, this.Password, this.Culture, this.FirstRowAsFieldsName);
			}
		}
		#endregion

		/// <summary>
		/// A minimal IDbConnection whose only real state is a lazily loaded workbook. Open checks
		/// the file and can load it early, Workbook loads on first use, and Close or Dispose
		/// release it together with any temporary unprotected copy. Most other IDbConnection
		/// members throw.
		/// </summary>
		protected class Excel2003Connection : Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IExcelConnection, IDbConnection, IDisposable
		{
			private string fileName;
			private string password;
			private string tempFileName;
			private Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003.Excel2003Workbook workbook;
			private bool validateOnOpen;
			private CultureInfo culture;

			/// <summary>
			/// Opens the protected file through Excel automation, saves an unprotected copy to a
			/// temporary path and loads that copy with SpreadsheetGear under the current thread
			/// culture. GetTempFileName creates an empty file, which is deleted so the save writes
			/// a new file at that path. tempFileName stays set so that Close can delete the copy.
			/// </summary>
			private Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003.Excel2003Workbook GetPasswordProtectedWorkbookUsingAutomation()
			{
				using (Prism.Runtime.Common.Office.Excel.Automation.ExcelApplication xlApp = new Prism.Runtime.Common.Office.Excel.Automation.ExcelApplication())
				{
					using (Prism.Runtime.Common.Office.Excel.Automation.ExcelWorkbook xlWorkbook = xlApp.OpenWorkbook(this.fileName, this.password))
					{
						this.tempFileName = Path.GetTempFileName();
						File.Delete(this.tempFileName);
						xlWorkbook.SaveWithoutPassword(this.tempFileName);
						xlWorkbook.Close();
					}
				}

				return new Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003.Excel2003Workbook(SpreadsheetGear.Factory.GetWorkbook(this.tempFileName, System.Globalization.CultureInfo.CurrentCulture));
			}

			/// <summary>
			/// Deletion failures are swallowed, and tempFileName is cleared in every case so a
			/// later call does not retry the same path.
			/// </summary>
			private void DeleteTempFile()
			{
				try
				{
					try
					{
						if (this.tempFileName != null)
						{
							File.Delete(this.tempFileName);
						}

					}
					catch { }
				}
				finally
				{
					this.tempFileName = null;
				}
			}
	/// <summary>
	/// A null file name throws. The culture starts as the current thread culture, and nothing is
	/// loaded until Workbook is read.
	/// </summary>
	public Excel2003Connection(string fileName, string password)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException("fileName");
		}
		this.fileName = fileName;
		this.password = password;
		this.workbook = null;

		this.culture = System.Globalization.CultureInfo.CurrentCulture;
	}
	/// <summary>
	/// Loads the workbook on first access and caches it until Close. Without a password, the file
	/// is opened directly with the connection culture and WorkbookSet.Calculate recalculates
	/// formulas, so cells hold computed results. With a password, the automation path is used
	/// instead.
	/// </summary>
	public Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorkbook Workbook
	{
		get
		{
			if (this.workbook == null)
			{
				if (String.IsNullOrEmpty(this.password))
				{
					SpreadsheetGear.IWorkbook gearWorkbook = SpreadsheetGear.Factory.GetWorkbook(this.fileName, this.Culture);
					gearWorkbook.WorkbookSet.Calculate();
					this.workbook = new Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003.Excel2003Workbook(gearWorkbook);
				}
				else
				{
					this.workbook = this.GetPasswordProtectedWorkbookUsingAutomation();
				}
			}
			return this.workbook;
		}
	}
	public bool ValidateOnOpen
	{
		get
		{
			return this.validateOnOpen;
		}
		set
		{
			this.validateOnOpen = value;
		}
	}
	public CultureInfo Culture
	{
		get
		{
			return this.culture;
		}
		// Null is ignored. Setting a culture while a workbook is loaded closes it, so the next
		// Workbook read reloads the file under the new culture; an unloaded connection just stores
		// the value.
		set
		{
			if (value != null)
			{
				this.culture = value;

				if (this.workbook != null)
				{
					((IDbConnection)this).Close();
				}

			}
		}
	}
	IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
	{
		throw new Exception("The method or operation is not implemented.");
	}
	IDbTransaction IDbConnection.BeginTransaction()
	{
		throw new Exception("The method or operation is not implemented.");
	}
	void IDbConnection.ChangeDatabase(string databaseName)
	{
		throw new Exception("The method or operation is not implemented.");
	}
	/// <summary>
	/// Does nothing when no workbook is loaded, so repeated calls are harmless. After a close, the
	/// next Workbook read loads the file again.
	/// </summary>
	void IDbConnection.Close()
	{
		if (this.workbook != null)
		{
			this.workbook.Close();
			this.workbook.Dispose();
			this.DeleteTempFile();
			this.workbook = null;
		}
	}
	string IDbConnection.ConnectionString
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
	int IDbConnection.ConnectionTimeout
	{
		get
		{
			throw new Exception("The method or operation is not implemented.");
		}
	}
	IDbCommand IDbConnection.CreateCommand()
	{
		throw new Exception("The method or operation is not implemented.");
	}
	string IDbConnection.Database
	{
		get
		{
			throw new Exception("The method or operation is not implemented.");
		}
	}
	/// <summary>
	/// Only checks that the file exists. The workbook is loaded here only when ValidateOnOpen is
	/// set, so that load errors surface at Open rather than at the first Workbook read.
	/// </summary>
	void IDbConnection.Open()
	{
		// Fail appropriately before workbook open is called
		if (!File.Exists(this.fileName))
		{
			throw new FileNotFoundException(this.fileName);
		}
		if (this.ValidateOnOpen)
		{
			Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.IWorkbook workbook = this.Workbook;
		}
	}
	ConnectionState IDbConnection.State
	{
		get
		{
			throw new Exception("The method or operation is not implemented.");
		}
	}

	/// <summary>
	/// Disposing releases the workbook and temporary copy exactly as Close does.
	/// </summary>
	void IDisposable.Dispose()
	{
		if (this.workbook != null)
		{
			((IDbConnection)this).Close();
		}
	}
}
}
}
