/*
 * Sort direction of an order-by column: ascending or descending.
 */
using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum OrderByDirection
    {
        Asc,
        Desc
    }
}
