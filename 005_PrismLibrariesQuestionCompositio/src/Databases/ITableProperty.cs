/*
 * Declares a named table property as a dictionary element that carries a value.
 */
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface ITableProperty: IDictionaryElement {
        string Name { get; }
        object Value { get; }
    }
}
