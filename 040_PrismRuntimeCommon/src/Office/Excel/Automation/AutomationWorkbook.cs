/*
 * Reads metadata from an Excel workbook through the ExcelApplication wrapper. The constructor
 * checks only that the file exists; Open starts the application and opens the workbook, and every
 * query throws InvalidOperationException until Open has succeeded. Each query fetches the
 * worksheet or named-range collection, then the single sheet, range or name, inside nested using
 * blocks, so each wrapper is disposed once its value is read. Worksheet and named-range name lists
 * are built on first use and cached until the next Open or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

namespace Prism.Runtime.Common.Office.Excel.Automation
{
	public class AutomationWorkbook: IExcelWorkbook, IDisposable
	{
		#region Private Fields

		private string					fileName;
		/// <summary>
		/// Non-null only while a workbook is open; Open and Dispose test it.
		/// </summary>
		private ExcelApplication		excelApplication;
		private ExcelWorkbook			excelWorkbook;
		/// <summary>
		/// Name lists filled lazily by the Worksheets and NamedRanges properties; null means not
		/// built yet.
		/// </summary>
		private StringCollection		worksheets;
		private StringCollection		namedRanges;

		#endregion

		//--------------------------------------------------

		#region Constructors

		public AutomationWorkbook(string fileName)
		{
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}

			// Existence is checked only here, not again in Open.
			if (File.Exists(fileName) == false)
			{
				throw new FileNotFoundException();
			}

			this.fileName = fileName;
		}

		#endregion

		//--------------------------------------------------

		#region Public Methods

		public void Open()
		{
			if (excelApplication != null)
			{
				// Calling Open twice without Close throws; Dispose resets the state so Open works
				// again.
				throw new InvalidOperationException("Already open.");
			}

			excelApplication = new ExcelApplication();
			try
			{
				excelWorkbook = excelApplication.OpenWorkbook(fileName);
			}
			catch
			{
				// If opening fails, the application is released and the field reset, so the object
				// returns to the unopened state and the original exception propagates.
				excelApplication.Release();
				excelApplication = null;
				throw;
			}
			// Cached name lists from an earlier session are dropped.
			worksheets = null;
			namedRanges = null;
		}

		public void Close()
		{
			Dispose();
		}

		public string GetUsedRange(string worksheetName)
		{
			if (worksheetName == null)
			{
				throw new ArgumentNullException("worksheetName");
			}

			if (excelWorkbook == null)
			{
				throw new InvalidOperationException("Not open.");
			}

			string result = null;

			// Nested usings dispose the range, then the sheet, then the collection, even when an
			// exception is thrown inside.
			using (ExcelWorksheetCollection excelWorksheets = excelWorkbook.Worksheets)
			{
				// An unknown sheet name throws ArgumentException rather than returning null.
				if (excelWorksheets.Contains(worksheetName) == false) 
				{
					throw new ArgumentException("Worksheet not found.");
				}

				using (ExcelWorksheet excelWorksheet = excelWorksheets[worksheetName])
				{
					using (ExcelRange excelRange = excelWorksheet.UsedRange)
					{
						// The result is the range wrapper's text form.
						result = excelRange.ToString();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the text form of the range that a named range refers to; unknown names throw
		/// ArgumentException.
		/// </summary>
		public string GetRangeReference(string namedRangeName)
		{
			if (namedRangeName == null)
			{
				throw new ArgumentNullException("namedRangeName");
			}

			if (excelWorkbook == null)
			{
				throw new InvalidOperationException("Not open.");
			}

			string result = null;

			using (ExcelNamedRangeCollection excelNamedRanges = excelWorkbook.NamedRanges)
			{
				if (excelNamedRanges.Contains(namedRangeName) == false)
				{
					throw new ArgumentException("Named range not found.");
				}
				using (ExcelNamedRange excelNamedRange = excelNamedRanges[namedRangeName])
				{
					using (ExcelRange excelRange = excelNamedRange.Range)
					{
						result = excelRange.ToString();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the name of the worksheet holding the given named range, without resolving the
		/// range itself.
		/// </summary>
		public string GetWorksheetReference(string namedRangeName)
		{
			if (namedRangeName == null)
			{
				throw new ArgumentNullException("namedRangeName");
			}

			if (excelWorkbook == null)
			{
				throw new InvalidOperationException("Not open.");
			}

			string result = null;

			using (ExcelNamedRangeCollection excelNamedRanges = excelWorkbook.NamedRanges)
			{
				if (excelNamedRanges.Contains(namedRangeName) == false)
				{
					throw new ArgumentException("Named range not found.");
				}
				using (ExcelNamedRange excelNamedRange = excelNamedRanges[namedRangeName])
				{
					result = excelNamedRange.WorksheetName;
				}
			}

			return result;
		}

		public string[] GetColumnNames(string worksheetName, string range, bool headerRow)
		{
			if (worksheetName == null)
			{
				throw new ArgumentNullException("worksheetName");
			}

			if (range == null)
			{
				throw new ArgumentNullException("range");
			}

			if (excelWorkbook == null)
			{
				throw new InvalidOperationException("Not open.");
			}

			string[] result = null;

			using (ExcelWorksheetCollection excelWorksheets = excelWorkbook.Worksheets)
			{
				if (excelWorksheets.Contains(worksheetName) == false)
				{
					throw new ArgumentException("Worksheet not found.");
				}
				using (ExcelWorksheet excelWorksheet = excelWorksheets[worksheetName])
				{
					using (ExcelRange excelRange = excelWorksheet.GetRange(range))
					{
						// headerRow is passed through unchanged to the range wrapper.
						result = excelRange.ColumnNames(headerRow);
					}
				}
			}

			return result;
		}

		public KeyValuePair<object, string>[,] GetCells(string worksheetName, string range, int maxRowCount)
		{
			throw new NotSupportedException();
		}

		public bool ContainsWorksheet(string worksheetName)
		{
			if (excelWorkbook == null)
			{
				throw new InvalidOperationException("Not open.");
			}

			bool result = false;

			using (ExcelWorksheetCollection excelWorksheets = excelWorkbook.Worksheets)
			{
				// The answer comes straight from the live worksheet collection, not the cached
				// list.
				result = excelWorksheets.Contains(worksheetName);
			}

			return result;
		}

		public bool ContainsNamedRange(string namedRangeName)
		{
			if (excelWorkbook == null)
			{
				throw new InvalidOperationException("Not open.");
			}

			bool result = false;

			using (ExcelNamedRangeCollection namedRanges = excelWorkbook.NamedRanges)
			{
				// The answer is taken from the NamedRanges name list, which is built on first use
				// and then cached.
				result = NamedRanges.Contains(namedRangeName);
			}

			return result;
		}

		public ExcelColumnType[] GetColumnTypes(string worksheetName, string range, bool headerRow)
		{
			if (worksheetName == null)
			{
				throw new ArgumentNullException("worksheetName");
			}

			if (range == null)
			{
				throw new ArgumentNullException("range");
			}

			if (excelWorkbook == null)
			{
				throw new InvalidOperationException("Not open.");
			}

			ExcelColumnType[] result = null;

			using (ExcelWorksheetCollection excelWorksheets = excelWorkbook.Worksheets)
			{
				if (excelWorksheets.Contains(worksheetName) == false)
				{
					throw new ArgumentException("Worksheet not found.");
				}
				using (ExcelWorksheet excelWorksheet = excelWorksheets[worksheetName])
				{
					using (ExcelRange excelRange = excelWorksheet.GetRange(range))
					{
						ExcelColumnType[] columnTypes = excelRange.ColumnTypes(headerRow);
						result = new ExcelColumnType[columnTypes.Length];
						// Copies only DateTime, Numeric and Text; any other type reported for a
						// column keeps the enum's default value in the result.
						for (int i = 0; i < columnTypes.Length; i++)
						{
							if (columnTypes[i] == ExcelColumnType.DateTime)
							{
								result[i] = ExcelColumnType.DateTime;
							}
							else if (columnTypes[i] == ExcelColumnType.Numeric)
							{
								result[i] = ExcelColumnType.Numeric;
							}
							else if (columnTypes[i] == ExcelColumnType.Text)
							{
								result[i] = ExcelColumnType.Text;
							}
						}
					}
				}
			}

			return result;
		}

		#endregion

		//--------------------------------------------------

		#region Public Properties

		public StringCollection Worksheets
		{
			get
			{
				if (excelWorkbook == null)
				{
					throw new InvalidOperationException("Not open.");
				}
				// Built once per open session: the count is read once and each sheet wrapper is
				// disposed right after its name is read.
				if (worksheets == null)
				{
					// The same StringCollection instance is returned on every call, so changes
					// made by callers persist in the cache.
					worksheets = new StringCollection();
					using (ExcelWorksheetCollection excelWorksheets = excelWorkbook.Worksheets)
					{
						int worksheetCount = excelWorksheets.Count;
						for (int i = 0; i < worksheetCount; i++)
						{
							using (ExcelWorksheet excelWorksheet = excelWorksheets[i])
							{
								this.worksheets.Add(excelWorksheet.Name);
							}
						}
					}
				}
				return worksheets;
			}
		}

		public StringCollection NamedRanges
		{
			get
			{
				if (excelWorkbook == null)
				{
					throw new InvalidOperationException("Not open.");
				}
				// Built the same way as Worksheets, once per open session.
				if (namedRanges == null)
				{
					namedRanges = new StringCollection();
					using (ExcelNamedRangeCollection excelNamedRanges = excelWorkbook.NamedRanges)
					{
						int namedRangeCount = excelNamedRanges.Count;
						for (int i = 0; i < namedRangeCount; i++)
						{
							using (ExcelNamedRange excelNamedRange = excelNamedRanges[i])
							{
								namedRanges.Add(excelNamedRange.Name);
							}
						}
					}
				}
				return namedRanges;
			}
		}

		public string GetWorksheetName(int index)
		{

			if (excelWorkbook == null)
			{
				throw new InvalidOperationException("Not open.");
			}
			string worksheetName = null;
			using (ExcelWorksheetCollection excelWorksheets = excelWorkbook.Worksheets)
			{
				// An index outside 0..Count-1 returns null instead of throwing.
				if (index >= 0 && index < excelWorksheets.Count)
				{
					using (ExcelWorksheet excelWorksheet = excelWorksheets[index])
					{
						worksheetName = excelWorksheet.Name;
					}
				}
			}
			return worksheetName;
		}

		public int GetWorksheetIndex(string name)
		{
			// The name is checked before the open state, so a bad name throws even on a closed
			// workbook.
			if (name == null || name == "")
			{
				throw new InvalidOperationException("Invalid name.");
			}
			if (excelWorkbook == null)
			{
				throw new InvalidOperationException("Not open.");
			}
			int currentIndex = -1;
			using (ExcelWorksheetCollection excelWorksheets = excelWorkbook.Worksheets)
			{
				using (ExcelWorksheet excelWorksheet = excelWorksheets[name])
				{
					// Returns whatever Index the worksheet wrapper reports; -1 is only the initial
					// value.
					currentIndex = excelWorksheet.Index;
				}
			}
			return currentIndex;
		}

		public string FullName
		{
			get
			{
				if (excelWorkbook == null)
				{
					throw new InvalidOperationException("Not open.");
				}
				return excelWorkbook.FullName;
			}
		}

		public string Name
		{
			get
			{
				if (excelWorkbook == null)
				{
					throw new InvalidOperationException("Not open.");
				}
				return excelWorkbook.Name;
			}
		}

		#endregion

		//--------------------------------------------------

		#region Implements IDisposable

		public void Dispose()
		{
			// Only acts while open, so repeated calls, and Close after Dispose, do nothing; the
			// workbook is released before the application.
			if (excelApplication != null)
			{
				excelWorkbook.Release();
				excelWorkbook = null;
				excelApplication.Release();
				excelApplication = null;
				worksheets = null;
				namedRanges = null;
			}
		}
		#endregion

	}
}
