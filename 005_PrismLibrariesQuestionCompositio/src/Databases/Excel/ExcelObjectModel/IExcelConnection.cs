/*
 * Extends an ADO.NET connection with its workbook, a switch for validating when the connection
 * opens, and a culture.
 */
using System.Data;
using System.Globalization;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel {
    internal interface IExcelConnection: IDbConnection {
        IWorkbook Workbook { get; }
        bool ValidateOnOpen { get; set; }
        CultureInfo Culture { get; set; }
    }
}
