/*
 * Declares the three value kinds a CSV column can be classed as.
 */
namespace Prism.Libraries.QuestionComposition.Databases.CSV {
    public enum CSVDataType {
        Numeric,
        Text,
        DateTime
    }
}
