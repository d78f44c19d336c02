/*
 * Lists where a report is kept: in memory, in a file stream, or unknown.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords {
    public enum ReportStorageType {
        InMemory,
        FileStream,
        Unknown
    }
}
