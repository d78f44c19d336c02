/*
 * Extends a non-generic enumerator with a typed accessor for the current row.
 */
using System.Collections;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDataRowEnumerator: IEnumerator {
        IDataRow CurrentRow { get; }
    }
}
