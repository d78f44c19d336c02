/*
 * Parameterless callback with no return value, used for Excel automation work.
 */
namespace Prism.Runtime.Common.Office.Excel.Automation
{
	public delegate void ExcelInvocationDelegate();
}
