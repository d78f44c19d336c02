/*
 * Looks up extended properties by name and tests membership or finds positions either by name or
 * by property instance.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IExtendedPropertyDictionary {
        bool Contains(string propertyName);
        bool Contains(IExtendedProperty property);
        int IndexOf(string propertyName);
        int IndexOf(IExtendedProperty property);
        IExtendedProperty this[string property] { get; }
    }
}
