/*
 * Translates question-composition expressions into SQL table and column objects for a generated
 * query. ApplyFundamental dispatches on the expression's runtime type. It recurses through
 * calculated members, measured values, aggregation functions and arithmetic operators down to
 * dimensions, slicers and constants, returns the resulting column through its out parameter, and
 * adds columns, group-bys and joins to the table passed in. Slicer filters are built on a cloned
 * nesting table, and its WHERE clause is folded back in as a conditional-aggregation expression,
 * after which the outer table's own columns and grouping are restored. Other helpers join
 * dimension tables, add ORDER BY entries, build the outer measure expressions with NULL operands
 * coalesced to zero, and union per-measure tables after padding them to a common set of measure
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Runtime.Common.Sorting;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public abstract partial class QueryTranslator
    {
        /// <summary>
        /// Produces in baseColumn the SQL column for one expression and mutates table as a side
        /// effect. The aggregation argument reaches only the dimension and slicer branches, because
        /// every recursive call goes through the four-argument overload, which passes
        /// ColumnAggregation.None. An expression of any type not matched below raises
        /// InvalidOperationException carrying the type name.
        /// </summary>
        private static void ApplyFundamental(IAssignable fundamental, SqlTable table, ColumnAggregation aggregation, out SqlColumn baseColumn, ITranslationData tData)
        {
            // A plain measure is first rewritten into the matching aggregation function over a
            // dummy dimension on the measure's base column. That function is then handled by the
            // aggregation-function branch further down.
            if (fundamental is IMeasure)
            {
                IMeasure measure = fundamental as IMeasure;

                IDimension usedDim = new DummyDimension(measure.ParentDataSource, measure.BaseColumn);

                IParameterized aggregationFunction = null;

                if (measure.AggregationType == AggregationTypes.Sum)
                {
                    aggregationFunction = new SumFunction();
                }
                else if (measure.AggregationType == AggregationTypes.Avg)
                {
                    aggregationFunction = new AvgFunction();
                }
                else if (measure.AggregationType == AggregationTypes.Min)
                {
                    aggregationFunction = new MinFunction();
                }
                else if (measure.AggregationType == AggregationTypes.Max)
                {
                    aggregationFunction = new MaxFunction();
                }
                else if (measure.AggregationType == AggregationTypes.Count)
                {
                    // Count maps to CountDupFunction and DistinctCount to CountFunction.
                    // DistinctCountFunction is not produced here, although the aggregation branch
                    // also accepts it.
                    aggregationFunction = new CountDupFunction();
                }
                else if (measure.AggregationType == AggregationTypes.DistinctCount)
                {
                    aggregationFunction = new CountFunction();
                }

                // The dummy dimension becomes the function's only argument. Because it is not a
                // slicer, the aggregation branch takes its plain path and recurses into the
                // IDimension case for it.
                aggregationFunction.Parameters[0].Assign(new IAssignable[] { usedDim });

                fundamental = aggregationFunction as IAssignable;
            }


            // This is null when the expression is not parameterized. Only the measured-value,
            // aggregation-function and operator branches read it.
            IParameterized parameterized = fundamental as IParameterized;

            if (fundamental is CalculatedMember)
            {
                CalculatedMember calculatedMember = fundamental as CalculatedMember;

                // The formula's root expression is translated in place of the member, with no
                // aggregation of its own.
                ApplyFundamental(calculatedMember.EvaluatedFormula.NumericExpressionRootObject as IAssignable, table, out baseColumn, tData);
            }
            else if (fundamental is MeasuredValue)
            {
                // Parameter 0 holds the measure, translated first so baseColumn exists before any
                // filtering is applied. Parameter 1, when assigned, holds the members that
                // restrict it.
                ApplyFundamental(parameterized.Parameters[0].Value.AsIAssignable, table, out baseColumn, tData);

                if (parameterized.Parameters[1].IsAssigned)
                {
                    IAssignableEnumerator members = parameterized.Parameters[1].Value.AsReadOnlyDictionary;

                    List<ISlicer> slicers = new List<ISlicer>();

                    // Snapshots of the current column and group-by lists, used below to tell which
                    // dimension columns were added only to build the filter so they can be taken
                    // out again. An empty list gets a fresh collection instead of a GetRange copy.
                    SqlColumnCollection columns, groupBys;
                    columns = table.Columns.Count == 0 ? new SqlColumnCollection() : table.Columns.GetRange(0, table.Columns.Count);
                    groupBys = table.GroupBy.Count == 0 ? new SqlColumnCollection() : table.GroupBy.GetRange(0, table.GroupBy.Count);

                    for (int i = 0; i < members.Count; i++)
                    {
                        // Members that are not already slicers are wrapped in a MemberSlicer built
                        // from the member expression.
                        ISlicer slicer = members[i] is ISlicer ? members[i] as ISlicer : MemberSlicer.CreateFromMember(members[i] as IMemberExpression);

                        // Descendants slicers on a dimension without a shared dimension are
                        // dropped and contribute no condition.
                        if (slicer is DescendantsSlicer && !slicer.Dimensionality.HasSharedDimension) continue;

                        slicers.Add(slicer);

                        // For a time dimension with date-time members, the dimension columns go
                        // onto the inner FromTable. The outer table then receives a column with
                        // the same key and alias that reads the value from there. Other dimensions
                        // are added to the table directly.
                        if (slicer.Dimensionality is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension && (slicer.Dimensionality as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension).HasDateTimeMembers)
                        {
                            Helpers.AddDimensionColumns(slicer.Dimensionality, table.FromTable, tData);

                            SqlColumn measuresColumn = table.FromTable.Columns.FindByDimension(slicer.Dimensionality);

                            SqlColumn dupMeasureColumn = new SqlColumn(measuresColumn.Alias, table.FromTable, measuresColumn.Level);
                            dupMeasureColumn.Key = measuresColumn.Key;
                            dupMeasureColumn.Alias = measuresColumn.Alias;
                            table.Columns.Add(dupMeasureColumn);
                        }
                        else
                        {
                            Helpers.AddDimensionColumns(slicer.Dimensionality, table, tData);
                        }
                    }

                    // The clone is taken after the dimension columns are added. This lets the
                    // slicers build their conditions against it without putting a WHERE clause on
                    // the table itself.
                    SqlTable nestingTable = table.Clone();

                    for (int i = 0; i < slicers.Count; i++)
                    {
                        ISlicer slicer = slicers[i];

                        // The slicer is applied to the clone. Afterwards, dimension columns absent
                        // from the snapshots are removed from the outer table's columns and
                        // grouping, so the filter leaves the original output shape intact.
                        SlicerTranslator.ApplySlicer(slicer, null, nestingTable, tData);

                        if (columns.FindByDimension(slicer.Dimensionality) == null)
                        {
                            table.Columns.RemoveDimension(slicer.Dimensionality);
                        }

                        if (groupBys.FindByDimension(slicer.Dimensionality) == null)
                        {
                            table.GroupBy.RemoveDimension(slicer.Dimensionality);
                        }
                    }

                    // With no WHERE clause produced, baseColumn keeps what the measure's
                    // translation gave it. Otherwise it becomes a conditional aggregation whose
                    // parameters are, in order: the original aggregation, the condition, the
                    // unaggregated value and the value for non-matching rows.
                    if (nestingTable.WhereClause != null)
                    {
                        ColumnAggregation columnAggregationByIncomingParameter = baseColumn.Aggregation;

                        NumericFunction aggregationNumber = new NumericFunction(NumericFunctionType.ConditionalAggregation);

                        aggregationNumber.Parameters.Add(columnAggregationByIncomingParameter);
                        aggregationNumber.Parameters.Add(nestingTable.WhereClause);

                        // Cleared before cloning, so the clone used as the value branch carries no
                        // aggregation of its own. The aggregation is then expressed only as the
                        // function's first parameter.
                        baseColumn.Aggregation = ColumnAggregation.None;

                        SqlColumn memberSqlColumnClone = baseColumn.Clone(null);
                        aggregationNumber.Parameters.Add(memberSqlColumnClone);

                        // For Count, DistinctCount, Avg, Min and Max, rows that fail the condition
                        // must yield NULL rather than 0, because a 0 would still be counted or would
                        // pull an average, minimum or maximum toward 0. With values 10 and 20
                        // passing and one row failing, Avg gives 15 with NULL but 10 with 0.
                        if (columnAggregationByIncomingParameter == ColumnAggregation.Count || columnAggregationByIncomingParameter == ColumnAggregation.DistinctCount || columnAggregationByIncomingParameter == ColumnAggregation.Avg || columnAggregationByIncomingParameter == ColumnAggregation.Min || columnAggregationByIncomingParameter == ColumnAggregation.Max)
                        {
                            SqlColumn nullColumn = SqlColumn.GetNullColumn(tData.MeasuresLevel);
                            aggregationNumber.Parameters.Add(nullColumn);
                        }
                        else
                        {
                            // For Sum the non-matching branch yields a constant 0 at
                            // the measures level, so filtered-out rows add nothing to a sum.
                            aggregationNumber.Parameters.Add(SqlColumn.GetConstantColumn(tData.MeasuresLevel, 0));
                        }

                        baseColumn.NumericExpression = aggregationNumber;
                    }
                }
            }
            else if (fundamental is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.SumFunction ||
                     fundamental is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.AvgFunction ||
                     fundamental is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MinFunction ||
                     fundamental is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MaxFunction ||
                     fundamental is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.CountFunction ||
                     fundamental is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.CountDupFunction ||
                     fundamental is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.DistinctCountFunction)
            {
                // This is the aggregated argument. The plain path translates it and sets the
                // function's aggregation on the column. Conditional aggregation is used only when
                // the translation data enables it and the argument is a slicer other than
                // DescendantsSlicer.
                IAssignable value = parameterized.Parameters[0].Value.AsIAssignable;

                if ((!tData.UseConditionalAggergation) || value is DescendantsSlicer || !(value is ISlicer))
                {
                    ColumnAggregation functionAggregation = Helpers.GetColumnAggregation(fundamental);

                    ApplyFundamental(value, table, out baseColumn, tData);

                    baseColumn.Aggregation = functionAggregation;
                }
                else
                {
                    ISlicer slicer = parameterized.Parameters[0].Value.AsIAssignable as ISlicer;

                    // Snapshots taken before adding the slicer's dimension columns, so columns
                    // added only for the condition can be removed again below. Unlike the
                    // measured-value branch, GetRange is called even on empty lists.
                    SqlColumnCollection columns = table.Columns.GetRange(0, table.Columns.Count);
                    SqlColumnCollection groupBys = table.GroupBy.GetRange(0, table.GroupBy.Count);

                    if (slicer.Dimensionality is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension && (slicer.Dimensionality as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension).HasDateTimeMembers)
                    {
                        Helpers.AddDimensionColumns(slicer.Dimensionality, table.FromTable, tData);

                        SqlColumn measuresColumn = table.FromTable.Columns.FindByDimension(slicer.Dimensionality);

                        SqlColumn dupMeasureColumn = new SqlColumn(measuresColumn.Alias, table.FromTable, measuresColumn.Level);
                        dupMeasureColumn.Key = measuresColumn.Key;
                        dupMeasureColumn.Alias = measuresColumn.Alias;
                        table.Columns.Add(dupMeasureColumn);
                    }
                    else
                    {
                        Helpers.AddDimensionColumns(slicer.Dimensionality, table, tData);
                    }

                    baseColumn = table.Columns.FindByDimension(slicer.Dimensionality);

                    SqlTable nestingTable = table.Clone();


                    // The recursive call reaches the slicer branch with the clone. That branch
                    // applies the slicer's condition to the clone and adds a measure-level column
                    // there, and baseColumn becomes that column.
                    ApplyFundamental(slicer, nestingTable, out baseColumn, tData);

                    if (columns.FindByDimension(slicer.Dimensionality) == null)
                    {
                        table.Columns.RemoveDimension(slicer.Dimensionality);
                    }

                    if (groupBys.FindByDimension(slicer.Dimensionality) == null)
                    {
                        table.GroupBy.RemoveDimension(slicer.Dimensionality);
                    }

                    // Parameters follow the same order as in the measured-value branch: the
                    // function's aggregation, the clone's WHERE clause, a copy of the slicer
                    // column, then the non-matching value. The column is then moved to the
                    // measures level and added to the outer table.
                    NumericFunction aggregationNumber = new NumericFunction(NumericFunctionType.ConditionalAggregation);

                    aggregationNumber.Parameters.Add(Helpers.GetColumnAggregation(fundamental));
                    aggregationNumber.Parameters.Add(nestingTable.WhereClause);
                    aggregationNumber.Parameters.Add(baseColumn.Clone(null));

                    // The non-matching branch always yields NULL here, whatever the aggregation
                    // type. This differs from the measured-value branch, which uses 0 for Sum.
                    SqlColumn nullColumn = SqlColumn.GetNullColumn(tData.MeasuresLevel);
                    aggregationNumber.Parameters.Add(nullColumn);

                    baseColumn.NumericExpression = aggregationNumber;
                    baseColumn.Level = tData.MeasuresLevel;
                    table.Columns.Add(baseColumn);
                }
            }
            else if (fundamental is PlusOperator ||
                     fundamental is MinusOperator ||
                     fundamental is DivideOperator ||
                     fundamental is MultiplyOperator)
            {
                // Operator parameters 0 and 1 are handed to ApplyBinaryFundamental together with
                // the operator and its parenthesis flag.
                IAssignable[] parameters =
                    new IAssignable[]
                {
                    parameterized.Parameters[0].Value.AsIAssignable, 
                    parameterized.Parameters[1].Value.AsIAssignable
                };

                bool inParentheses = (fundamental as Data.Calculations.INumericExpression).WithinParenthesis;

                ApplyBinaryFundamental(parameters, Helpers.GetNumericOperator(fundamental), inParentheses, table, out baseColumn, tData);

                // When the combined column is already a conditional aggregation, the operator's
                // aggregation is inserted as its first parameter, shifting the existing ones along
                // by one. Otherwise it is set as the column's own aggregation.
                if (baseColumn.NumericExpression is NumericFunction && (baseColumn.NumericExpression as NumericFunction).Type == NumericFunctionType.ConditionalAggregation)
                {
                    (baseColumn.NumericExpression as NumericFunction).Parameters.Insert(0, Helpers.GetColumnAggregation(fundamental));
                }
                else
                {
                    baseColumn.Aggregation = Helpers.GetColumnAggregation(fundamental);
                }


            }
            else if (fundamental is StaticNumber)
            {
                // A constant at the measures level. If the table has no columns yet, the constant
                // is placed in the innermost table of the FromTable chain and forwarded outward,
                // so each nested level selects it.
                baseColumn = SqlColumn.GetConstantColumn(tData.MeasuresLevel, (double)(StaticNumber)fundamental);

                if (table.Columns.Count == 0)
                {
                    SqlTable t = table;
                    List<SqlTable> tables = new List<SqlTable>();
                    tables.Add(t);
                    // Walks inward until it reaches a base table or a table with no FromTable.
                    // With table A reading B reading base table C, tables is [A, B, C]. C gets the
                    // constant, B gets a column reading it from C, and A gets one reading it from
                    // B, all under the same key.
                    while (t.IsBaseTable == false && t.FromTable != null)
                    {
                        t = t.FromTable;
                        tables.Add(t);
                    }

                    tables[tables.Count - 1].Columns.Add(baseColumn);

                    for (int i = 0; i < tables.Count - 1; i++)
                    {
                        SqlColumn dupColumn = new SqlColumn(baseColumn.Alias, tables[i].FromTable, tData.MeasuresLevel);
                        dupColumn.Key = baseColumn.Key;
                        tables[i].Columns.Add(dupColumn);
                    }

                    // baseColumn ends up as the outermost table's forwarding column, found by the
                    // shared key.
                    baseColumn = tables[0].Columns[baseColumn.Key.ToString()];
                }
                else
                {
                    table.Columns.Add(baseColumn);
                }
            }
            else if (fundamental is IDimension)
            {
                IDimension dimension = fundamental as IDimension;

                // Records whether the dimension already had a column before AddDimensionColumns
                // adds one.
                SqlColumn foundColumn = table.Columns.FindByDimension(dimension);

                Helpers.AddDimensionColumns(dimension, table, aggregation, tData);

                baseColumn = table.Columns.FindByDimension(dimension);

                // A column added only for this lookup is taken out of both the select list and the
                // grouping, so the dimension does not become a grouping level of the table.
                if (foundColumn == null)
                {
                    table.Columns.Remove(baseColumn.Key.ToString());
                    table.GroupBy.Remove(baseColumn.Key.ToString());
                }

                // The copy reads the dimension's column from the inner FromTable and gets a fresh
                // GUID key, so it cannot clash with the dimension column. It ends at the measures
                // level under a "measure_" alias with five GUID characters.
                baseColumn = baseColumn.Clone(table.FromTable);
                baseColumn.Key = Guid.NewGuid().ToString();

                baseColumn.Alias = Helpers.GetQualifiedName(dimension.Caption + "_" + Guid.NewGuid().ToString().Substring(0, 5));
                baseColumn.Level = tData.MeasuresLevel;

                baseColumn.Alias = Helpers.GetQualifiedName("measure_" + Guid.NewGuid().ToString().Substring(0, 5));
                table.Columns.Add(baseColumn);
            }
            else if (fundamental is ISlicer)
            {
                // Same steps as the dimension branch, except that the slicer is applied to the
                // table between adding the dimension columns and looking up the column. Its
                // condition therefore lands on this table.
                IDimension dimension = (fundamental as ISlicer).Dimensionality;

                SqlColumn foundColumn = table.Columns.FindByDimension(dimension);

                Helpers.AddDimensionColumns(dimension, table, aggregation, tData);

                SlicerTranslator.ApplySlicer(fundamental as ISlicer, null, table, tData);
                baseColumn = table.Columns.FindByDimension(dimension);

                if (foundColumn == null)
                {
                    table.Columns.Remove(baseColumn.Key.ToString());
                    table.GroupBy.Remove(baseColumn.Key.ToString());
                }

                baseColumn = baseColumn.Clone(table.FromTable);
                baseColumn.Key = Guid.NewGuid().ToString();

                baseColumn.Alias = Helpers.GetQualifiedName(dimension.Caption + "_" + Guid.NewGuid().ToString().Substring(0, 5));
                baseColumn.Level = tData.MeasuresLevel;

                baseColumn.Alias = Helpers.GetQualifiedName("measure_" + Guid.NewGuid().ToString().Substring(0, 5));
                table.Columns.Add(baseColumn);
            }
            else
            {
                // Any other expression type ends up here.
                throw new InvalidOperationException(fundamental.GetType().ToString());
            }
        }

        /// <summary>
        /// Обработка параметра fundamental без агрегации.
        /// </summary>
        private static void ApplyFundamental(IAssignable fundamental, SqlTable table, out SqlColumn baseColumn, ITranslationData tData)
        {
            // Every recursive call in the five-argument version goes through this overload.
            ApplyFundamental(fundamental, table, ColumnAggregation.None, out baseColumn, tData);
        }

        /// <summary>
        /// Joins the dimension's own table onto table, so that the table's column for the dimension
        /// reads its key from the joined copy. Requires a dimension table, a matching column in
        /// table.FromTable, and a column in table with the same key.
        /// </summary>
        private static void ApplyDimensionTable(IDimension dimension, SqlTable table, ITranslationData tData)
        {
            if (dimension.DimensionTable == null)
                throw new ArgumentException("Dimension has no dimension table.");

            SqlColumn dimCol = table.FromTable.Columns.FindByDimension(dimension);
            if (dimCol == null)
                throw new InvalidOperationException("dimCol");

            SqlColumn column;
            SqlColumn dimTableCopyKeyCol, fromTableCopyDimCol = dimCol;

            List<ISqlTableJoinInfo> joins;
            List<ISqlTable> path = table.GetSortedJoinPath(out joins);

            // Index 0 is skipped. If any later table in the sorted join path already reads from
            // the dimension table, the method returns without adding a join or changing any
            // column.
            for (int i = 1; i < path.Count; i++)
            {
                if (path[i].FromTable != null && path[i].FromTable.Name == dimension.DimensionTable.TableName)
                    return;
            }

            SqlTable dimTableCopy = SqlTable.CreateDimensionTable(dimension.DimensionTable,
                dimension.LastLevel, null, out dimTableCopyKeyCol, tData);

            fromTableCopyDimCol = table.FromTable.Columns[dimCol.Key.ToString()];
            column = dimTableCopy.Columns[SqlTable.DIMTABLE_KEY];

            // An equality join of the from-table dimension column to the dimension table's key
            // column, both at the from-table column's level.
            SqlTableJoinInfo joinInfo = new SqlTableJoinInfo(dimTableCopy);
            joinInfo.JoinLeftColumns.Add(new SqlColumn(fromTableCopyDimCol.Alias, table.FromTable, fromTableCopyDimCol.Level));
            joinInfo.JoinRightColumns.Add(new SqlColumn(column.Alias, dimTableCopy, fromTableCopyDimCol.Level));
            joinInfo.ComparisonOperators.Add(ComparisonOperator.EqualTo);

            table.JoinInfo.Add(dimTableCopy, joinInfo);

            // With more than one dimension field, the DIMTABLE_KEY column supplies the name
            // instead of the key column returned by CreateDimensionTable.
            if (dimension.DimensionFields.Count > 1)
            {
                dimTableCopyKeyCol = column;
            }

            // Retargets the table's own column with the same key to the joined copy's table name
            // and key alias.
            dimCol = table.Columns[dimCol.Key.ToString()];
            dimCol.TableName = dimTableCopy.Name;
            dimCol.Name = dimTableCopyKeyCol.Alias;
        }

        /// <summary>
        /// Adds ORDER BY entries to table from sortInfo. measureColumns maps a member's UniqueID to
        /// its measure column. A null map is replaced with an empty one, and a sorting tuple then
        /// throws KeyNotFoundException on the lookup.
        /// </summary>
        private static void ApplySorting(SqlTable table, SortInfo sortInfo, Dictionary<string, SqlColumn> measureColumns)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            if (sortInfo == null)
            {
                throw new ArgumentNullException("sortInfo");
            }

            if (measureColumns == null)
            {
                measureColumns = new Dictionary<string, SqlColumn>();
            }

            // Row-axis sorting adds a single ORDER BY entry. It orders by value when the tuple has
            // one member, otherwise by the first sorted dimension only, since the loop stops after
            // one entry.
            if (sortInfo.SortAxisRows)
            {
                if (sortInfo.SortingTuple != null && sortInfo.SortingTuple.Count > 0)
                {
                    if (sortInfo.SortingTuple.Count != 1)
                    {
                        throw new NotSupportedException("More than one member in sorting tuple not supported.");
                    }

                    IMember sortingMember = sortInfo.SortingTuple[0];

                    SqlColumn sortingColumn = measureColumns[(sortingMember as IAssignable).UniqueID];

                    OrderByDirection orderByDirection;
                    // Descending and DescendingNo both map to DESC; every other sorting type gives
                    // ASC.
                    if (sortInfo.ValueSortType == SortingType.Descending || sortInfo.ValueSortType == SortingType.DescendingNo)
                    {
                        orderByDirection = OrderByDirection.Desc;
                    }
                    else
                    {
                        orderByDirection = OrderByDirection.Asc;
                    }

                    table.OrderBy.Add(new OrderByColumn(sortingColumn, orderByDirection));
                }
                else if (sortInfo.SortedDimensions != null && sortInfo.SortedDimensions.Count > 0)
                {
                    foreach (KeyValuePair<string, SortingType> obc in sortInfo.SortedDimensions)
                    {
                        SqlColumn sortingColumn = table.Columns.FindByDimensionName(obc.Key);

                        if (sortingColumn == null)
                        {
                            throw new InvalidOperationException("Dimension for sorting not found.");
                        }

                        OrderByDirection orderByDirection = OrderByDirection.Asc;

                        if (obc.Value == SortingType.Descending || obc.Value == SortingType.DescendingNo)
                        {
                            orderByDirection = OrderByDirection.Desc;
                        }

                        table.OrderBy.Add(new OrderByColumn(sortingColumn, orderByDirection));

                        break;
                    }
                }
            }
            else
            {
                // Otherwise every sorted dimension is ordered in enumeration order and the value
                // sort follows them. The remaining non-measure columns are then put in front of
                // all of these.
                SqlColumn valueColumn = null;
                Dictionary<string, SqlColumn> sortingDimensions = new Dictionary<string, SqlColumn>();

                if (sortInfo.SortedDimensions != null && sortInfo.SortedDimensions.Count > 0)
                {
                    foreach (KeyValuePair<string, SortingType> obc in sortInfo.SortedDimensions)
                    {
                        SqlColumn sortingColumn = table.Columns.FindByDimensionName(obc.Key);

                        if (sortingColumn == null)
                        {
                            throw new InvalidOperationException("Sorting dimension not found.");
                        }

                        OrderByDirection orderByDirection = OrderByDirection.Asc;

                        if (obc.Value == SortingType.Descending || obc.Value == SortingType.DescendingNo)
                        {
                            orderByDirection = OrderByDirection.Desc;
                        }

                        table.OrderBy.Add(new OrderByColumn(sortingColumn, orderByDirection));

                        // Recorded by key. The loop at the end skips any column whose dimension
                        // UniqueID is among these keys.
                        sortingDimensions.Add(obc.Key, sortingColumn);
                    }
                }

                if (sortInfo.SortingTuple != null && sortInfo.SortingTuple.Count > 0)
                {
                    if (sortInfo.SortingTuple.Count != 1)
                    {
                        throw new NotSupportedException("More than one member in sorting tuple not supported.");
                    }

                    IMember sortingMember = sortInfo.SortingTuple[0];

                    SqlColumn sortingColumn = measureColumns[(sortingMember as IAssignable).UniqueID];

                    OrderByDirection orderByDirection;
                    if (sortInfo.ValueSortType == SortingType.Descending || sortInfo.ValueSortType == SortingType.DescendingNo)
                    {
                        orderByDirection = OrderByDirection.Desc;
                    }
                    else
                    {
                        orderByDirection = OrderByDirection.Asc;
                    }

                    table.OrderBy.Add(new OrderByColumn(sortingColumn, orderByDirection));

                    valueColumn = sortingColumn;
                }

                // These are the table's non-measure columns. When a value sort exists, the last of
                // them is left out of the leading ORDER BY entries.
                SqlColumnCollection columns = table.Columns.GetRange(0, table.Columns.Count);
                columns.RemoveMeasures();

                if (valueColumn != null && columns.Count > 0)
                {
                    columns.RemoveLast();
                }

                // Iterating backwards while inserting at index 0 keeps the columns' own order.
                // With non-measure columns X, Y, Z and a value sort, Z is dropped, Y is inserted
                // first and X then goes before it, giving X, Y followed by the ordering added
                // above. Columns without a level are skipped.
                for (int i = columns.Count - 1; i >= 0; i--)
                {
                    SqlColumn column = columns[i];

                    if (column.Level != null && !sortingDimensions.ContainsKey(((column.Level as ILevelExpression).ParentDimension as IAssignable).UniqueID))
                    {
                        table.OrderBy.Insert(0, new OrderByColumn(column, OrderByDirection.Asc));
                    }
                }
            }
        }

        /// <summary>
        /// Builds one outer column per measure for the final select, reading from finalTable.
        /// Calculated members without a ValueIfNull and measured values without members are
        /// unwrapped to their inner expression. Constants become new constant columns, leaf
        /// measures copy their finalTable column, and arithmetic operators combine their operands'
        /// columns.
        /// </summary>
        private static SqlColumnCollection GetFinalMeasureColumns(IAssignableEnumerator measures, SqlTable finalTable, ITranslationData tData)
        {
            SqlColumnCollection newColumns = new SqlColumnCollection();

            for (int i = 0; i < measures.Count; i++)
            {
                AssignableCollection resultMeasure;

                if (measures[i] is CalculatedMember && (measures[i] as CalculatedMember).ValueIfNull == null)
                {
                    resultMeasure = new AssignableCollection();
                    resultMeasure.Add((measures[i] as CalculatedMember).EvaluatedFormula.NumericExpressionRootObject as IAssignable);

                    newColumns.AddRange(GetFinalMeasureColumns(resultMeasure, finalTable, tData));
                }
                else if (measures[i] is MeasuredValue && !(measures[i] as MeasuredValue).Parameters["Measured Value Members"].IsAssigned)
                {
                    resultMeasure = new AssignableCollection();
                    resultMeasure.Add((measures[i] as MeasuredValue).Parameters["Measured Value Measure"].Value.AsIAssignable);

                    newColumns.AddRange(GetFinalMeasureColumns(resultMeasure, finalTable, tData));
                }
                else if (measures[i] is StaticNumber)
                {
                    SqlColumn column = SqlColumn.GetConstantColumn(tData.MeasuresLevel, (double)(StaticNumber)measures[i]);
                    string key = Helpers.GetColumnKey("static");
                    column.Key = key;
                    column.Alias = key;
                    newColumns.Add(column);
                }
                else
                {
                    IAssignable operand1, operand2;

                    // GetNumericOperator splits an operator into its two operands. NotAnOperator
                    // marks a leaf, whose column in finalTable is keyed by Helpers.CreateHashCode
                    // of the expression.
                    NumericOperator numericOperator = GetNumericOperator(measures[i], out operand1, out operand2);

                    if (numericOperator == NumericOperator.NotAnOperator)
                    {
                        string key = Helpers.GetColumnKey("measure");
                        SqlColumn newColumn = finalTable.Columns[Helpers.CreateHashCode(measures[i])];

                        // A copy under a fresh key and alias, so finalTable's own column is
                        // unchanged.
                        newColumn = newColumn.Clone(null);
                        newColumn.Key = key;
                        newColumn.Alias = key;

                        newColumns.Add(newColumn);
                    }
                    else
                    {
                        resultMeasure = new AssignableCollection();
                        resultMeasure.Add(operand1);

                        // Each operand is translated recursively, and only its first column is
                        // used.
                        SqlColumn resultColumn = GetFinalMeasureColumns(resultMeasure, finalTable, tData)[0];

                        // COALESCE(x, 0) keeps a missing operand from nulling the whole result. In
                        // SQL, 5 + NULL is NULL, while 5 + COALESCE(NULL, 0) is 5.
                        NumericFunction nullToZero = new NumericFunction(NumericFunctionType.Coalesce);
                        nullToZero.Parameters.Add(resultColumn);
                        nullToZero.Parameters.Add(new Number(0));

                        string key = resultColumn.Key.ToString();
                        // The wrapper column keeps the operand's key and name but reads from
                        // finalTable.FromTable at the measures level.
                        resultColumn =
                            new SqlColumn(resultColumn.Name, finalTable.FromTable, tData.MeasuresLevel);
                        resultColumn.Key = key;
                        resultColumn.NumericExpression = nullToZero;

                        resultMeasure = new AssignableCollection();
                        resultMeasure.Add(operand2);

                        SqlColumn operand2Column = GetFinalMeasureColumns(resultMeasure, finalTable, tData)[0];

                        nullToZero = new NumericFunction(NumericFunctionType.Coalesce);
                        nullToZero.Parameters.Add(operand2Column);
                        nullToZero.Parameters.Add(new Number(0));

                        key = operand2Column.Key.ToString();
                        operand2Column = new SqlColumn(operand2Column.Name, finalTable.FromTable, tData.MeasuresLevel);
                        operand2Column.Key = key;
                        operand2Column.NumericExpression = nullToZero;

                        string newColumnKey = Helpers.GetColumnKey("op");
                        SqlColumn newColumn = new SqlColumn(newColumnKey, null, tData.MeasuresLevel);

                        // The second operand's column is passed before the first's, the same order
                        // CreateArithmeticFormulaColumn uses.
                        newColumn.NumericExpression = new BinaryNumericOperator(numericOperator, operand2Column, resultColumn);
                        newColumn.InParentheses = (measures[i] as Data.Calculations.INumericExpression).WithinParenthesis;

                        newColumns.Add(newColumn);
                    }
                }
            }

            return newColumns;
        }

        /// <summary>
        /// Builds a column whose expression is the operator tree of arOperator. Nested plus, minus,
        /// divide and multiply operands recurse, and any other operand must already have a column
        /// in opCols under its UniqueID. The result is a measures-level column with no table and an
        /// "op_" key with five GUID characters.
        /// </summary>
        private static SqlColumn CreateArithmeticFormulaColumn(IAssignable arOperator, SqlColumnCollection opCols, ITranslationData tData)
        {
            IAssignable operand1, operand2;

            NumericOperator numericOperator = GetNumericOperator(arOperator, out operand1, out operand2);

            SqlColumn col1;
            if (operand1 is PlusOperator || operand1 is MinusOperator || operand1 is DivideOperator || operand1 is MultiplyOperator)
            {
                col1 = CreateArithmeticFormulaColumn(operand1, opCols, tData);
            }
            else
            {
                col1 = opCols[operand1.UniqueID];
            }

            SqlColumn col2;
            if (operand2 is PlusOperator || operand2 is MinusOperator || operand2 is DivideOperator || operand2 is MultiplyOperator)
            {
                col2 = CreateArithmeticFormulaColumn(operand2, opCols, tData);
            }
            else
            {
                col2 = opCols[operand2.UniqueID];
            }

            string operationKey = Helpers.GetQualifiedName("op" + "_" + Guid.NewGuid().ToString().Substring(0, 5));
            SqlColumn operation = new SqlColumn(operationKey, null, tData.MeasuresLevel);

            // Again the second operand's column goes first, matching GetFinalMeasureColumns. The
            // parenthesis flag is copied from the operator.
            BinaryNumericOperator bno = new BinaryNumericOperator(numericOperator, col2, col1);
            bno.InParentheses = (arOperator as Data.Calculations.INumericExpression).WithinParenthesis;

            operation.NumericExpression = bno;

            return operation;
        }

        /// <summary>
        /// Объединение таблиц из measureTables. Если параметр groupAndSum == true, то делается группировка результатов
        /// и сложение агрегируемых столбцов.
        /// </summary>
        private static SqlTable UnionMeasureTables(List<SqlTable> measureTables, Boolean groupAndSum, ITranslationData tData)
        {
            // Null and empty lists are rejected. A single table is returned as a clone, while two
            // or more tables are modified in place and the first one becomes the union root.
            if (measureTables == null)
            {
                throw new ArgumentNullException();
            }

            if (measureTables.Count == 0)
            {
                throw new ArgumentException();
            }

            if (measureTables.Count == 1)
            {
                return measureTables[0].Clone();
            }

            // RemoveMeasures strips each table's measure columns and returns them. They are kept
            // per table so they can be put back in a shared layout.
            Dictionary<SqlTable, SqlColumnCollection> tableMeasureColumns = new Dictionary<SqlTable, SqlColumnCollection>();

            for (int i = 0; i < measureTables.Count; i++)
            {
                tableMeasureColumns.Add(measureTables[i], measureTables[i].Columns.RemoveMeasures());
            }

            // Each table gets NULL placeholders, keyed like the originals, for the measures of
            // every earlier table, then its own measures, then placeholders for every later table.
            // With T0 holding a and T1 holding b and c, T0 ends as its other columns, a, NULL,
            // NULL. T1 ends as its other columns, NULL, b, c, so the SQL UNION lines the measures
            // up by position.
            for (int i = 0; i < measureTables.Count; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    SqlColumnCollection measureColumns = tableMeasureColumns[measureTables[j]];

                    for (int k = 0; k < measureColumns.Count; k++)
                    {
                        SqlColumn newNullColumn = SqlColumn.GetNullColumn(tData.MeasuresLevel);
                        newNullColumn.Key = measureColumns[k].Key;

                        measureTables[i].Columns.Add(newNullColumn);
                    }
                }
            }

            for (int i = 0; i < measureTables.Count; i++)
            {
                measureTables[i].Columns.AddRange(tableMeasureColumns[measureTables[i]]);
            }

            for (int i = 0; i < measureTables.Count; i++)
            {
                for (int j = i + 1; j < measureTables.Count; j++)
                {
                    SqlColumnCollection measureColumns = tableMeasureColumns[measureTables[j]];

                    for (int k = 0; k < measureColumns.Count; k++)
                    {
                        SqlColumn newNullColumn = SqlColumn.GetNullColumn(tData.MeasuresLevel);
                        newNullColumn.Key = measureColumns[k].Key;

                        measureTables[i].Columns.Add(newNullColumn);
                    }
                }
            }

            // Every table is marked as a nested query, and the later ones hang off the first
            // through UnionWith.
            SqlTable unionSqlTable = measureTables[0];
            unionSqlTable.IsNestedQuery = true;

            for (int i = 1; i < measureTables.Count; i++)
            {
                measureTables[i].IsNestedQuery = true;
                unionSqlTable.UnionWith.Add(measureTables[i]);
            }

            // The union is wrapped in an outer query that sums measure-level columns and groups by
            // all others, merging rows with the same dimension values. SUM skips NULLs, so rows
            // (a=5, b=NULL) and (a=NULL, b=7) become one row with 5 and 7.
            if (groupAndSum)
            {
                unionSqlTable = SqlTable.NestTable(unionSqlTable);

                for (int i = 0; i < unionSqlTable.Columns.Count; i++)
                {
                    SqlColumn column = unionSqlTable.Columns[i];

                    if (column.Level != null && column.Level.LevelType == LevelTypes.Measures_Level)
                    {
                        column.Aggregation = ColumnAggregation.Sum;
                    }
                    else
                    {
                        unionSqlTable.GroupBy.Add(column);
                    }
                }
            }

            return unionSqlTable;
        }
    }
}
