using System;
using Prism.Runtime.Common.Office.Excel.Automation;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Automation
{
    /// <summary>
    /// A defined name of a workbook open in Excel.
    /// </summary>
    public class ExcelName : ExcelComObjectWrapper, IName
    {
        internal ExcelName(object comObject)
            : base(comObject)
        {
        }

        public int Index
        {
            get { return Convert.ToInt32(GetProperty("Index")) - 1; }
        }

        public string NameString
        {
            get { return (string)GetProperty("Name"); }
            set { SetProperty("Name", (object)value); }
        }

        public string RefersTo
        {
            get { return (string)GetProperty("RefersTo"); }
            set { SetProperty("RefersTo", (object)value); }
        }

        /// <summary>
        /// Null when the name does not refer to a range, for example a constant or a formula.
        /// </summary>
        public IRange RefersToRange
        {
            get
            {
                try
                {
                    return new ExcelRange(GetProperty("RefersToRange"));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public void Delete()
        {
            InvokeMethod("Delete");
        }
    }
}
