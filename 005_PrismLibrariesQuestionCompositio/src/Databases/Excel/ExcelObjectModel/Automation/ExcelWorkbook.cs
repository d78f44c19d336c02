using Prism.Runtime.Common.Office.Excel.Automation;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Automation
{
    /// <summary>
    /// A workbook open in Excel, driven through COM automation.
    /// </summary>
    public class ExcelWorkbook : ExcelComObjectWrapper, IWorkbook
    {
        internal ExcelWorkbook(object comObject)
            : base(comObject)
        {
        }

        public string FullName
        {
            get { return (string)GetProperty("FullName"); }
            // Excel renames a workbook by saving it under the new name.
            set { InvokeMethod("SaveAs", value); }
        }

        /// <summary>
        /// True while the workbook has changes not saved (Excel's Saved flag is false).
        /// </summary>
        public bool IsModified
        {
            get { return !(bool)GetProperty("Saved"); }
            set { SetProperty("Saved", !value); }
        }

        public string Name
        {
            get { return (string)GetProperty("Name"); }
        }

        public INames Names
        {
            get { return new ExcelNames(GetProperty("Names")); }
        }

        public IWorksheets Worksheets
        {
            get { return new ExcelWorksheets(GetProperty("Worksheets")); }
        }

        /// <summary>
        /// Closes the workbook without saving its changes.
        /// </summary>
        public void Close()
        {
            InvokeMethod("Close", false);
        }

        public void Save()
        {
            InvokeMethod("Save");
        }

        /// <summary>
        /// The format value is handed to Excel as its file format code.
        /// </summary>
        public void SaveAs(string fileName, ExcelFormat excelFormat)
        {
            InvokeMethod("SaveAs", fileName, (int)excelFormat);
        }
    }
}
