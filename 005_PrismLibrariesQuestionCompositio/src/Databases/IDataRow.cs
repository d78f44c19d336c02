/*
 * Declares a row of indexed, settable values with a count and with empty and error flags.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDataRow {
        int ItemCount { get; }
        object this[int index] { get; set; }
        bool IsEmpty { get; }
        bool ContainsErrors { get; }
    }
}
