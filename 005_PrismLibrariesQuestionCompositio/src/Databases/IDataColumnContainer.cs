/*
 * Exposes columns by index together with total and text size figures. It can also return a second
 * container that holds only the date-time columns.
 */
using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDataColumnContainer: ISerializableEnumerator {
        IDataColumn this[int index] { get; }
        int TotalSize { get; }
        int TotalRealSize { get; }
        int TextSize { get; }
        int TextRealSize { get; }

        IDataColumnContainer GetDateTimeColumns();
    }
}
