/*
 * Lists the supported database engines with fixed numeric values from zero to four.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public enum DatabaseType {
        MsSqlServer8 = 0,
        MsSqlServer9 = 1,
        MsAnalysisServices8 = 2,
        MsAnalysisServices9 = 3,
        MsExcel = 4
    }
}
