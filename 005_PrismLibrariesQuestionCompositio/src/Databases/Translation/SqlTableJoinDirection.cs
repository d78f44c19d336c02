/*
 * Direction of a join step: next, previous, current or parallel.
 */
using Prism.Libraries.QuestionComposition.Databases.Serialization;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum SqlTableJoinDirection
    {
        Next,
        Prev,
        Current,
        Parallel,
    }
}
