/*
 * Inputs and settings for turning a query into SQL: the base table, its schema, the segmented
 * query, switches for rank, running sum and conditional aggregation, a row limit, a fixed current
 * time and a schema name.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ITranslationData
    {
        SqlTable GetBaseTable();
        ITableSchema TableSchema { get; }
        SegmentedQuery SegmentedQuery { get; }
        Boolean UseRankFunction { get; set; }
        Boolean UseRunningSumFunction { get; set; }
        Boolean UseConditionalAggergation { get; set; }
        Boolean AddNullComparisonToJoins { get; set; }
        Boolean SimpleMeasureArithmeticInNestedFormulas { get; set; }
        Boolean IsSingleTable { get; set;}
        Boolean ReturnTimeLevelCols { get; set; }
        ILevel MeasuresLevel { get; set; }
        long RowLimit { get; set; }
        DateTime Now { get; }
        String SchemaName { get; }
    }
}
