/*
 * Gives indexed access to rows, together with their count.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDataRowContainer {
        IDataRow this[int index] { get; }
        int Count { get; }
    }
}
