/*
 * Adds lookup by index name, membership tests and position lookup to the indexed container.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface ITableIndexDictionary : ITableIndexContainer
    {
        bool Contains(string indexName);
        bool Contains(ITableIndex index);
        int IndexOf(string indexName);
        int IndexOf(ITableIndex index);
        ITableIndex this[string indexName] { get; }
    }
}
