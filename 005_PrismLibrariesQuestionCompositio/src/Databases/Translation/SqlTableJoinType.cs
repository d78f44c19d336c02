/*
 * SQL join kinds: inner, the three outer joins, and the cross join, which has no join condition.
 */
using Prism.Libraries.QuestionComposition.Databases.Serialization;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum SqlTableJoinType
    {
        Inner,
        LeftOuter,
        RightOuter,
        FullOuter,
        Cross
    }
}
