/*
 * Describes a link between two tables by their keys and the list of columns on each side.
 */
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface IDataLink
    {
        string FirstTableKey { get; }
        string SecondTableKey { get; }
        List<string> FirstTableColumns { get; }
        List<string> SecondTableColumns { get; }
    }
}
