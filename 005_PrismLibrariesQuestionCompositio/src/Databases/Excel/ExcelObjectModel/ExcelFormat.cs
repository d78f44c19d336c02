namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel {
    /// <summary>
    ///  The available file formats on which we can save an excel workbook.
    /// </summary>
    public enum ExcelFormat {
        /// <summary>
        /// Values are not consecutive; they are passed through as file format codes, so keep them
        /// unchanged.
        /// </summary>
        XLS2003 = 56,
        XLS2007 = 51,
        CSV = 6,
        CSV_WINDOWS = 23,
        TXT_WINDOWS = 20
    }
}
