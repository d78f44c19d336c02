/*
 * Gives table properties by name or by position, with a count, membership tests, and position
 * lookup by name or by instance.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public interface ITablePropertyDictionary {
        bool Contains(string propertyName);
        bool Contains(ITableProperty property);
        int IndexOf(string propertyName);
        int IndexOf(ITableProperty property);
        int Count { get; }
        ITableProperty this[string property] { get; }
        ITableProperty this[int index] { get; }
    }
}
