using System;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel {
    /// <summary>
    ///  An excel sheet object.
    /// </summary>
    public interface ISheet: IDisposable {
        /// <summary>
        ///  Gets the index of the worksheet in the worksheets collection.
        /// </summary>
        int Index { get; }

        /// <summary>
        ///  Gets/sets the name of the worksheet.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        ///  Gets the workbook object of this worksheet.
        /// </summary>
        Excel.ExcelObjectModel.IWorkbook WorkBook { get; }
    }
}
