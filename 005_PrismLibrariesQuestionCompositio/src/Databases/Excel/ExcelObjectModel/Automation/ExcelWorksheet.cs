/*
 * Wraps one Excel worksheet COM object and hands out a new wrapper for its names, ranges or parent
 * workbook on each property read. Excel's 1-based sheet position is turned into a zero-based
 * index.
 */
using System;
using Prism.Runtime.Common.Office.Excel.Automation;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Automation
{
    /// <summary>
    /// A worksheet of a workbook open in Excel.
    /// </summary>
    public class ExcelWorksheet : ExcelComObjectWrapper, IWorksheet
    {
        internal ExcelWorksheet(object comObject)
            : base(comObject)
        {
        }

        /// <summary>
        /// Raw COM object, exposed so ExcelWorksheets can pass it to Excel's Add as the sheet that
        /// a new one goes before or after.
        /// </summary>
        internal object ComObject
        {
            get { return comObject; }
        }

        public INames Names
        {
            get { return new ExcelNames(GetProperty("Names")); }
        }

        public IRange UsedRange
        {
            get { return new ExcelRange(GetProperty("UsedRange")); }
        }

        public IRange Range(string rangeStr)
        {
            return new ExcelRange(GetProperty("Range", rangeStr));
        }

        /// <summary>
        /// Zero-based position of the sheet in its workbook.
        /// </summary>
        public int Index
        {
            // Excel counts sheets from 1, so the first sheet gives 1 - 1 = 0.
            get { return Convert.ToInt32(GetProperty("Index")) - 1; }
        }

        public string Name
        {
            get { return (string)GetProperty("Name"); }
            set { SetProperty("Name", (object)value); }
        }

        public IWorkbook WorkBook
        {
            get { return new ExcelWorkbook(GetProperty("Parent")); }
        }
    }
}
