/*
 * Models one query as a table expression: its source table or nested query, output columns,
 * grouping, ordering, row limit, WHERE and HAVING conditions, joins to other tables, and unions or
 * intersections with other queries. Because it is itself a numeric expression, a whole query can
 * appear where a value is expected.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Data;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlTable : INumericExpression
    {
        String Name { get; }
        String SchemaName { get; }
        Boolean IsDistinct { get; }
        Boolean IsBaseTable { get; }
        Boolean IsNestedQuery { get; }
        Boolean NoFromClause { get; }
        long RestrictRows { get; set; }
        ISqlTable FromTable { get; set; }
        ISqlColumnCollection Columns { get; }
        ISqlColumnCollection GroupBy { get; }
        List<IOrderByColumn> OrderBy { get; }

        IBooleanExpression WhereClause { get; }
        
        /// <summary>
        /// WHERE filters kept as a flat list of comparisons, with the operators that join them in a
        /// separate list.
        /// </summary>
        List<IComparisonExpression> WhereFilters { get ; }
        List<BooleanOperator> WhereFilterOperators { get ; }
        
        List<IComparisonExpression> HavingFilters { get ; }
        List<BooleanOperator> HavingFilterOperators { get ; }

        Dictionary<ISqlTable, ISqlTableJoinInfo> JoinInfo { get; }

        List<ISqlTable> UnionWith { get; }
        List<ISqlTable> IntersectWith { get; }

        ISqlColumnCollection GetWhereClauseColumns();
        List<ISqlTable> GetSortedJoinPath(out List<ISqlTableJoinInfo> joinInfos);

        IDataRowEnumerator ExplicitValues { get; }
        PagingInfo PagingInfo { get; }
    }
}
