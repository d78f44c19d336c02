/*
 * Declares a parameterless delegate with no result, for Excel automation calls.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Automation {
    public delegate void ExcelInvocationDelegate();
}
