/*
 * Pairs a table schema with the collection of schemas joined to it.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public interface ITableJoin {
        ITableSchema Schema { get; }
        ITableSchemaCollection JoinedSchemas { get; }
    }
}
