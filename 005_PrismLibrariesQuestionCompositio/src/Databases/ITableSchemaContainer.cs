/*
 * Gives indexed access to table schemas, together with their count.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public interface ITableSchemaContainer {
        ITableSchema this[int index] { get; }
        int Count { get; }
    }

}
