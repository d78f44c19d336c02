/*
 * A read-only list of serializable items that gives each item by position and has a count.
 */
namespace Prism.Libraries.QuestionComposition.Serialization
{
    public interface ISerializableEnumerator
    {
        ISerializable this[int index] { get; }
        int Count { get; }
    }
}
