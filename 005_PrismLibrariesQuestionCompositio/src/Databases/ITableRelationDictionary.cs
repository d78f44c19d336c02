/*
 * Holds relations to child tables, added one at a time and found by position or by child table
 * name.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface ITableRelationDictionary
    {
        int Count { get; }
        bool Contains(string childTable);
        void Add(TableRelation relation);
        TableRelation this[int index] { get; }
        TableRelation this[string childTable] { get; }
    }
}
