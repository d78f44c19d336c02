/*
 * A read-only list of serializable items that gives each item by position and has a count, with no
 * add or remove.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
    public interface ISerializableEnumerator
    {
        int Count { get; }
        ISerializable this [int index]{ get; }
    }
}
