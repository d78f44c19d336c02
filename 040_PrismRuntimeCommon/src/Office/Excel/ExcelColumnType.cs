/*
 * Three column data kinds, with DateTime as the zero value.
 */
namespace Prism.Runtime.Common.Office.Excel
{
	public enum ExcelColumnType
	{
		DateTime,
		Text,
		Numeric
	}
}
