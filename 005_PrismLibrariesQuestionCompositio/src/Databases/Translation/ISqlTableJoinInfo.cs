/*
 * Describes how one table joins another: paired left and right columns with comparison operators,
 * a join type and an ordinal, plus lists of directions, distances and parallel time levels for
 * joins across time periods.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlTableJoinInfo
    {
        ISqlColumnCollection JoinLeftColumns { get; }
        ISqlColumnCollection JoinRightColumns { get; }
        List<SqlTableJoinDirection> Direction { get; }
        List<ComparisonOperator> ComparisonOperators { get; }
        SqlTableJoinType Type { get; }
        List<int> Distance { get; }
        List<LevelTypes> ParallelTimeLevel { get; }
        int Ordinal { get; }
    }
}
