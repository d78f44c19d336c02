/*
 * A disposable workbook that is opened and closed, lists its worksheet and named range names, and
 * resolves used ranges and named range references.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
namespace Prism.Runtime.Common.Office.Excel
{
	public interface IExcelWorkbook : IDisposable
	{
		StringCollection Worksheets
		{
			get;
		}

		StringCollection NamedRanges
		{
			get;
		}

		void Open();

		void Close();

		string GetUsedRange(string worksheetName);

		string GetRangeReference(string namedRangeName);

		string GetWorksheetReference(string namedRangeName);

		/// <summary>
		/// Returns a two-dimensional grid of pairs, each an object value with a string, for a
		/// worksheet and range text, given a maximum row count.
		/// </summary>
		KeyValuePair<object, string>[,] GetCells(string worksheetName, string range, int maxRowCount);

		bool ContainsWorksheet(string worksheetName);

		bool ContainsNamedRange(string namedRangeName);
	}
}
