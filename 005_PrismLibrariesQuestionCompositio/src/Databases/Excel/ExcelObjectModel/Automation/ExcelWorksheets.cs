/*
 * Wraps a workbook's worksheet collection. It shifts zero-based indexes to Excel's 1-based Item,
 * and it passes raw sheet COM objects to Add to place new sheets.
 */
using System;
using Prism.Runtime.Common.Office.Excel.Automation;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Automation
{
    /// <summary>
    /// The worksheets of a workbook open in Excel. Indexes are zero-based here; Excel counts from 1.
    /// </summary>
    public class ExcelWorksheets : ExcelComObjectWrapper, IWorksheets
    {
        internal ExcelWorksheets(object comObject)
            : base(comObject)
        {
        }

        public int Count
        {
            get { return Convert.ToInt32(GetProperty("Count")); }
        }

        public IWorksheet this[int index]
        {
            // Index 0 asks Excel for Item(1), the first sheet.
            get { return new ExcelWorksheet(GetProperty("Item", index + 1)); }
        }

        public IWorksheet this[string name]
        {
            get { return new ExcelWorksheet(GetProperty("Item", name)); }
        }

        public void Add()
        {
            InvokeMethod("Add");
        }

        public void AddAfter(IWorksheet worksheet)
        {
            // Type.Missing fills Add's first (Before) argument, so the sheet is placed by the
            // second (After) one. A worksheet that is not an ExcelWorksheet fails the cast.
            InvokeMethod("Add", Type.Missing, ((ExcelWorksheet)worksheet).ComObject);
        }

        public void AddBefore(IWorksheet worksheet)
        {
            InvokeMethod("Add", ((ExcelWorksheet)worksheet).ComObject);
        }

        public bool Contains(IWorksheet worksheet)
        {
            // Sheets match by name. Each wrapper read here is disposed by the using block, and
            // Count is read again from Excel on every pass.
            for (int i = 0; i < Count; i++)
            {
                using (IWorksheet sheet = this[i])
                {
                    if (sheet.Name == worksheet.Name)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
