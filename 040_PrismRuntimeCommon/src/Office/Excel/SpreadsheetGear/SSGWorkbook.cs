/*
 * Wraps a SpreadsheetGear workbook loaded from a file path and answers read-only queries about its
 * worksheets, named ranges and cell contents through IExcelWorkbook. The constructor only checks
 * the path. Open loads the workbook with the current culture and recalculates it, and most queries
 * throw InvalidOperationException until then. Range addresses are rebuilt as A1-style strings from
 * SpreadsheetGear's zero-based row and column indexes, and named ranges are found by a linear scan
 * in GetNamedRange. Close and Dispose release the loaded workbook but keep the path, so Open may
 * be called again.
 */
namespace Prism.Runtime.Common.Office.Excel.SpreadsheetGear
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Collections.Generic;
	using System.Collections.Specialized;

	using SG = global::SpreadsheetGear;

	public class SSGWorkbook : IExcelWorkbook, IDisposable
	{
		/// <summary>
		/// Path whose existence was checked at construction; kept so that Open can load it later,
		/// and again after Close.
		/// </summary>
		private	string		fileName;
		/// <summary>
		/// Null until Open succeeds and again after Dispose; most queries test this field to decide
		/// whether the workbook is open.
		/// </summary>
		private	SG.IWorkbook	workbook;

		public	SSGWorkbook( string fileName )
		{
			if ( fileName == null ) {
				throw new ArgumentNullException( "fileName" );
			}

			// The existence check happens only here, not in Open.
			if ( !File.Exists( fileName ) ) {
				throw new FileNotFoundException();
			}
			this.fileName = fileName;
			this.workbook = null;
		}

		/// <summary>
		/// Linear scan over the workbook's names using ordinal, case-sensitive string equality.
		/// Returns the first match or null, which callers turn into an ArgumentException or a false
		/// result. Needs an open workbook.
		/// </summary>
		private SG.IName GetNamedRange( string name )
		{
			for ( int namedRangeNo = 0; namedRangeNo < this.workbook.Names.Count; namedRangeNo++ )
			{
				if ( name == this.workbook.Names[namedRangeNo].Name ) {
					return workbook.Names[namedRangeNo];
				}
			}
			
			return null;
		}

		#region IExcelWorkbook Members

		public void Open() {
			// Loads the file using the current culture, then calculates the workbook set so
			// formula cells hold computed values before any Value or Text is read.
			this.workbook = SG.Factory.GetWorkbook( this.fileName, CultureInfo.CurrentCulture );
			this.workbook.WorkbookSet.Calculate();
		}

		public void Close() {
			// Same as Dispose, so repeated calls do nothing once the workbook is released.
			this.Dispose();
		}

		public string GetUsedRange( string worksheetName )
		{
			if ( worksheetName == null ) {
				throw new ArgumentNullException( "worksheetName" );
			}
			if ( this.workbook == null ) {
				throw new InvalidOperationException( "Not open." );
			}
			if ( this.workbook.Worksheets[worksheetName] == null ) {
				throw new ArgumentException( "Worksheet not found." );
			}

			SG.IWorksheet worksheet = this.workbook.Worksheets[worksheetName];
			// UsedRange spans the cells in use on the sheet; its Row and Column are zero-based,
			// hence the +1 below.
			SG.IRange range = worksheet.UsedRange;
			string range1 = ExcelAssistant.ConvertOrdinalToExcelColumn( range.Column + 1 );
			string range2 = ExcelAssistant.ConvertOrdinalToExcelColumn( range.Column + range.ColumnCount );
			// Example: a used range covering the second to fourth columns and second to fifth rows
			// has Column 1, ColumnCount 3, Row 1 and RowCount 4. The column ordinals passed are 2
			// and 4, and the row numbers written are 2 and 5.
			return range1 + ( range.Row + 1 ).ToString() + ":" + range2 + ( range.Row + range.RowCount ).ToString();
		}

		public string GetRangeReference( string namedRangeName )
		{
			if ( namedRangeName == null ) {
				throw new ArgumentNullException( "namedRangeName" );
			}
			if ( this.workbook == null ) {
				throw new InvalidOperationException( "Not open." );
			}

			SG.IName namedReference = GetNamedRange( namedRangeName );
			if ( namedReference == null ) {
				throw new ArgumentException( "Named range not found." );
			}
			// Builds the same first-cell:last-cell address as GetUsedRange, but for the range the
			// name refers to. The sheet name is not included; GetWorksheetReference supplies it.
			SG.IRange range = namedReference.RefersToRange;
			string range1 = ExcelAssistant.ConvertOrdinalToExcelColumn( range.Column + 1 );
			string range2 = ExcelAssistant.ConvertOrdinalToExcelColumn( range.Column + range.ColumnCount );
			return range1 + (range.Row + 1).ToString() + ":" + range2 + ( range.Row + range.RowCount ).ToString();
		}

		public string GetWorksheetReference( string namedRangeName )
		{
			if ( namedRangeName == null ) {
				throw new ArgumentNullException( "namedRangeName" );
			}
			if ( this.workbook == null ) {
				throw new InvalidOperationException( "Not open." );
			}

			SG.IName namedReference = GetNamedRange( namedRangeName );
			if ( namedReference == null ) {
				throw new ArgumentException( "Named range not found." );
			}
			SG.IRange range = namedReference.RefersToRange;
			// Only the sheet of the range the name refers to; paired with GetRangeReference, it
			// locates a named range fully.
			return range.Worksheet.Name;
		}

		public string[] GetColumnNames( string worksheetName, string range, bool headerRow )
		{
			if ( this.workbook == null ) {
				throw new InvalidOperationException( "Not open." );
			}
			if ( this.workbook.Worksheets[worksheetName] == null ) {
				throw new ArgumentException( "Worksheet not found." );
			}

			SG.IWorksheet worksheet = this.workbook.Worksheets[worksheetName];
			SG.IRange range2 = worksheet.Range[range];

			string[] columnNames = new string[range2.ColumnCount];
			// With a header row, each column name is the first row's displayed Text. Otherwise
			// names are generated from one-based ordinals, so a three-column range gets the names
			// for 1, 2 and 3.
			if ( headerRow ) {
				for ( int columnNo = 0; columnNo < columnNames.Length; columnNo++ )
				{
					columnNames[columnNo] = range2[0, columnNo].Text;
				}
			} else {
				for ( int columnNo = 0; columnNo < columnNames.Length; columnNo++ )
				{
					columnNames[columnNo] = ExcelAssistant.ConvertOrdinalToExcelColumn( columnNo + 1 );
				}
			}
			return columnNames;
		}

		public KeyValuePair<object, string>[,] GetCells( string worksheetName, string range, int maxRowCount )
		{
			if ( worksheetName == null ) {
				throw new ArgumentNullException( "worksheetName" );
			}
			if ( range == null ) {
				throw new ArgumentNullException( "range" );
			}
			// A negative limit yields an empty 0 by 0 array; a limit of zero yields zero rows but
			// keeps the column count.
			if ( maxRowCount < 0 ) {
				return new KeyValuePair<object, string>[0, 0];
			}
			
			SG.IWorksheet worksheet = this.workbook.Worksheets[worksheetName];
			SG.IRange r = worksheet.Range[range];

			KeyValuePair<object, string>[,] data;
			// Rows are capped at maxRowCount. A 10-row range with maxRowCount 3 gives a 3 by
			// ColumnCount array, and maxRowCount 50 gives all 10 rows.
			if ( maxRowCount > r.RowCount ) {
				data = new KeyValuePair<object, string>[r.RowCount, r.ColumnCount];
			} else {
				data = new KeyValuePair<object, string>[maxRowCount, r.ColumnCount];
			}
			
			// maxRowCount counts down as rowNo counts up, so the loop ends at the range end or the
			// limit, whichever comes first, matching the array's first dimension.
			for ( int rowNo = 0; ( rowNo < r.RowCount ) && ( maxRowCount > 0 ); maxRowCount-- , rowNo++ )
			{
				for ( int columnNo = 0; columnNo < r.ColumnCount; columnNo++ )
				{
					object value = r[rowNo, columnNo].Value;
					string text = r[rowNo, columnNo].Text;

					// Each cell keeps both its raw Value and its displayed Text, so callers can
					// use either the typed or the formatted data.
					data[rowNo, columnNo] = new KeyValuePair<object, string>( value, text );
				}
			}
			return data;
		}

		public bool ContainsWorksheet( string worksheetName )
		{
			if ( this.workbook == null ) {
				throw new InvalidOperationException( "Not open." );
			}
			if ( worksheetName == null ) {
				// A null name means not found rather than an error, unlike the other lookups.
				return false;
			}
			else return ( this.workbook.Worksheets[worksheetName] != null );
		}

		public bool ContainsNamedRange( string namedRangeName )
		{
			if ( this.workbook == null ) {
				throw new InvalidOperationException( "Not open." );
			}
			SG.IName namedReference = GetNamedRange( namedRangeName );
			// A name counts only when it refers to a cell range; names whose RefersToRange is null
			// are treated as absent, as in the NamedRanges list.
			return ( namedReference != null && namedReference.RefersToRange != null );			
		}

		public ExcelColumnType[] GetColumnTypes( string worksheetName, string range, bool headerRow )
		{
			if ( worksheetName == null ) {
				throw new ArgumentNullException( "worksheetName" );
			}
			if ( range == null ) {
				throw new ArgumentNullException( "range" );
			}
			if ( this.workbook == null ) {
				throw new InvalidOperationException( "Not open." );
			}
			if ( this.workbook.Worksheets[worksheetName] == null ) {
				throw new ArgumentException( "Worksheet not found." );
			}

			SG.IWorksheet worksheet = this.workbook.Worksheets[worksheetName];
			SG.IRange r = worksheet.Range[range];

			// Each column is classified by scanning its cells from the second row of the range
			// onward. The first row is skipped, and the scan stops early once the column is known
			// to be text.
			ExcelColumnType[] columns = new ExcelColumnType[r.ColumnCount];
			for ( int columnNo = 0; columnNo < r.ColumnCount; columnNo++ )
			{
				bool isIntegerColumn = false;
				bool isTextColumn = false;
				bool isWholeNumberDateColumn = false;
				// Stays true only while every examined cell is empty, so a column with no values
				// at all is reported as Text.
				bool isAllowEmptyNumericValues = true;
				bool isNumericColumn = false;

				for ( int rowNo = 1; rowNo < r.RowCount && !isTextColumn; rowNo++ )
				{
					object value = r[rowNo, columnNo].Value;
					// Strings that are empty or only whitespace count as empty cells.
					if ( value is string && ( ( (string)value ).Trim() == string.Empty ) ) {
						value = null;
					}
					string text = r[rowNo, columnNo].Text;

					// Integer and decimal values mark the column numeric and cancel any date guess
					// made from earlier rows.
					if ( ( value is Int32 ) || ( value is Int16 ) ) {
						isIntegerColumn = true;
						isWholeNumberDateColumn = false;
						isAllowEmptyNumericValues = false;
						isNumericColumn = true;
					} else if ( ( value is decimal ) ) {
						isIntegerColumn = true;
						isAllowEmptyNumericValues = false;
						isNumericColumn = true;
						isWholeNumberDateColumn = false;
					} else if ( value is double ) {
						isAllowEmptyNumericValues = false;

						if ( !isNumericColumn ) {
							DateTime test1;
							if ( DateTime.TryParse( text, CultureInfo.CurrentCulture, DateTimeStyles.None, out test1 ) ) {
								DateTime test2;
								if ( DateTime.TryParse( text.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.None, out test2 ) ) {
									if ( test1 == test2 ) {
										isWholeNumberDateColumn = true;
									} else {
										isWholeNumberDateColumn = false;
										isIntegerColumn = true;
										isNumericColumn = true;
									}
								} else {
									isIntegerColumn = true;
									isWholeNumberDateColumn = false;
									isNumericColumn = true;
								}
							} else {
								isIntegerColumn = true;
								isWholeNumberDateColumn = false;
								isNumericColumn = true;
							}
						} else {
							isIntegerColumn = true;
							isWholeNumberDateColumn = false;
						}
					} else if ( value is DateTime ) {
						isAllowEmptyNumericValues = false;
						if ( !isNumericColumn ) {
							isWholeNumberDateColumn = true;
						} else {
							isTextColumn = true;
							isWholeNumberDateColumn = false;
						}
					} else if ( ( value != null ) && ( value != DBNull.Value ) ) {
						isAllowEmptyNumericValues = false;

						if ( !isNumericColumn ) {
							DateTime test1;
							if ( DateTime.TryParse( text, CultureInfo.CurrentCulture, DateTimeStyles.None, out test1 ) ) {
								isWholeNumberDateColumn = true;
							} else {
								isNumericColumn = true;
								isWholeNumberDateColumn = false;
								isTextColumn = true;
							}
						} else {
							isTextColumn = true;
						}
					}
				}

				// Text wins first, then DateTime when no row set the integer flag, else Numeric.
				// Example: Int32 12 then "abc" sets the numeric flags on 12. The string then meets
				// a numeric column, sets isTextColumn and ends the scan, giving Text.
				if ( isTextColumn || isAllowEmptyNumericValues ) {
					columns[columnNo] = ExcelColumnType.Text;
				} else if ( ( isWholeNumberDateColumn ) && ( !isIntegerColumn ) ) {
					columns[columnNo] = ExcelColumnType.DateTime;
				} else {
					columns[columnNo] = ExcelColumnType.Numeric;
				}
			}

			return columns;
		}

		/// <summary>
		/// Sheet names in workbook order, rebuilt into a new collection on each read.
		/// </summary>
		public StringCollection Worksheets
		{
			get
			{
				if ( this.workbook == null ) {
					throw new InvalidOperationException( "Not open." );
				}
				
				StringCollection worksheets = new StringCollection();
				for ( int worksheetNo = 0; worksheetNo < workbook.Worksheets.Count; worksheetNo++ )
				{
					worksheets.Add( workbook.Worksheets[worksheetNo].Name );
				}

				return worksheets;
			}
		}

		/// <summary>
		/// Names that refer to a cell range, rebuilt on each read; other names are left out, as in
		/// ContainsNamedRange.
		/// </summary>
		public StringCollection NamedRanges
		{
			get
			{
				if ( this.workbook == null ) {
					throw new InvalidOperationException( "Not open." );
				}
				
				StringCollection namedRanges = new StringCollection();
				for ( int namedRangeNo = 0; namedRangeNo < workbook.Names.Count; namedRangeNo++ )
				{
					if ( workbook.Names[namedRangeNo].RefersToRange != null ) {
						namedRanges.Add( this.workbook.Names[namedRangeNo].Name );
					}
				}
				return namedRanges;
			}
		}



		#endregion

		#region IDisposable Members

		/// <summary>
		/// Closes and drops the workbook; later calls do nothing until Open loads it again.
		/// </summary>
		public void Dispose()
		{
			if ( workbook != null ) {
				workbook.Close();
				workbook = null;
			}
		}

		#endregion
	}
}
