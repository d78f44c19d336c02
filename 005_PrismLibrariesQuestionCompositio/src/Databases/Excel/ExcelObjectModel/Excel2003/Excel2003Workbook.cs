/*
 * Wraps a SpreadsheetGear workbook as IWorkbook, for a workbook that has already been opened or
 * for one loaded from a file with a given culture. Both constructors recalculate the workbook set,
 * so formula cells report current results before any reads. Names and Worksheets build new
 * wrappers on every access, so each Names access takes a fresh snapshot of range-backed names.
 * Close closes the wrapped workbook, and the two save methods throw.
 */
using System;
using Prism.Runtime.Common.Office.Excel;
namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003
{
    public class Excel2003Workbook : IWorkbook
    {
        internal SpreadsheetGear.IWorkbook spgWorkbook;
        /// <summary>
        /// Excel2003Worksheet.WorkBook uses this constructor, so that property recalculates the
        /// workbook set each time it is read.
        /// </summary>
        internal Excel2003Workbook(SpreadsheetGear.IWorkbook spgWorkbook)
        {
            this.spgWorkbook = spgWorkbook;
            this.spgWorkbook.WorkbookSet.Calculate();
        }
        public Excel2003Workbook(string fileName, System.Globalization.CultureInfo cultureInfo)
        {
            // File and format errors from SpreadsheetGear propagate to the caller, and no wrapper
            // is created.
            spgWorkbook = SpreadsheetGear.Factory.GetWorkbook(fileName, cultureInfo);
            spgWorkbook.WorkbookSet.Calculate();
        }
        public string FullName
        {
            get
            {
                return spgWorkbook.FullName;
            }
            set
            {
                spgWorkbook.FullName = value;
            }
        }
        public bool IsModified
        {
            get
            {
                return spgWorkbook.IsModified;
            }
            set
            {
                spgWorkbook.IsModified = value;
            }
        }
        public string Name
        {
            get
            {
                return spgWorkbook.Name;
            }
        }
        public INames Names
        {
            get
            {
                return new Excel2003Names(spgWorkbook.Names);
            }
        }
        public IWorksheets Worksheets
        {
            get
            {
                return new Excel2003Worksheets(spgWorkbook.Worksheets);
            }
        }
        public void Close()
        {
            spgWorkbook.Close();
        }
        public void Save()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public void SaveAs(string fileName, ExcelFormat excelFormat)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public void Dispose()
        {
        }
    }
}
