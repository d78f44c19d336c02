/*
 * Pairs a column with the direction, ascending or descending, in which results are sorted by it.
 */
using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IOrderByColumn
    {
        ISqlColumn Column { get; }
        OrderByDirection Direction { get; }
    }
}
