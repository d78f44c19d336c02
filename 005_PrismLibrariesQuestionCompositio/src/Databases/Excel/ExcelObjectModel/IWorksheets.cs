using System;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel {
    /// <summary>
    /// A collection of excel worksheets.
    /// </summary>
    public interface IWorksheets: IDisposable {
        /// <summary>
        /// Gets the number of worksheets.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets a worksheet object by its index.
        /// </summary>
        Excel.ExcelObjectModel.IWorksheet this[int index] { get; }

        /// <summary>
        /// Gets a worksheet object by its name.
        /// </summary>
        Excel.ExcelObjectModel.IWorksheet this[string name] { get; }

        /// <summary>
        /// Adds a new worksheet object to the collection.
        /// </summary>
        void Add();

        /// <summary>
        /// Adds a new worksheet object to the collection after the specified object.
        /// </summary>
        /// <param name="worksheet"></param>
        void AddAfter(Excel.ExcelObjectModel.IWorksheet worksheet);

        /// <summary>
        /// Adds a new worksheet object to the collection before the specified object.
        /// </summary>
        /// <param name="worksheet"></param>
        void AddBefore(Excel.ExcelObjectModel.IWorksheet worksheet);

        /// <summary>
        /// Determines whether the collection contains the specified worksheet.
        /// </summary>
        bool Contains(Excel.ExcelObjectModel.IWorksheet worksheet);
    }
}
