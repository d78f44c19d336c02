/*
 * Declares a named dictionary element that carries a value and its string form.
 */
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IExtendedProperty: IDictionaryElement {
        string Name { get; }
        object Value { get; }
        string AsString { get; }
    }
}
