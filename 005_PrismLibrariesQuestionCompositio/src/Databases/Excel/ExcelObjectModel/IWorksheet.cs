using System;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel {
    /// <summary>
    ///  Represents an excel worksheet.
    /// </summary>
    public interface IWorksheet: ISheet {
        /// <summary>
        /// Returns the named ranges defined for the workbook only.
        /// This collection will never contain ranges that are defined for
        /// individual worksheets.
        /// </summary>
        Excel.ExcelObjectModel.INames Names { get; }

        /// <summary>
        /// Gets the used range of the worksheet.
        /// </summary>
        Excel.ExcelObjectModel.IRange UsedRange { get; }

        /// <summary>
        /// Gets a range object by its excel A1 formatted string.
        /// </summary>
        Excel.ExcelObjectModel.IRange Range(string rangeStr);
    }
}
