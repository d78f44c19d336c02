using System;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel {
    /// <summary>
    ///  An excel workbook object.
    /// </summary>
    public interface IWorkbook: IDisposable {
        /// <summary>
        ///  Gets/sets the full name of the workbook
        /// </summary>
        string FullName { get; set; }

        /// <summary>
        ///  Gets or sets whether the workbook has modified.
        /// </summary>
        bool IsModified { get; set; }

        /// <summary>
        ///  Gets the name of the workbook.
        /// </summary>
        string Name { get; }

        /// <summary>
        ///  Gets the names defined in this workbook.
        /// </summary>
        Excel.ExcelObjectModel.INames Names { get; }

        /// <summary>
        ///  Gets the worksheets collection in this workbook.
        /// </summary>
        Excel.ExcelObjectModel.IWorksheets Worksheets { get; }

        /// <summary>
        ///  Closes the workbook without saving any changes.
        /// </summary>
        void Close();

        /// <summary>
        ///  Saves the current workbook;
        /// </summary>
        void Save();

        /// <summary>
        ///  Saves the current workbook as specified filename (as an excel file).
        /// </summary>
        /// <param name="fileName"></param>
        void SaveAs(string fileName, ExcelFormat excelFormat);
    }
}
