using System;
using System.Linq;
using System.Collections.Generic;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Time;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Defines the base class for all query translators.
    /// </summary>
    public abstract partial class QueryTranslator
    {
        private static SqlTable CreateArithmeticFormulaTable(ScopeInfoCollection scope, ScopeInfoCollection[] axes, IAssignable formula, SqlTable baseTable, ITranslationData tData)
        {
            var arithmeticOperands = GetArithmeticOperands(formula);

            var dimensions = new AssignableReadOnlyDictionary();

            for (int i = 0; i < arithmeticOperands.Count; i++)
            {
                var me = GetMemberExpression(arithmeticOperands[i], tData);
                // Two operands can refer to the same member expression, for example A + A. Each
                // member is registered only once, so the slicer and the key renaming below see one
                // column per distinct UniqueID.
                if (!dimensions.Contains(me.UniqueID))
                {
                    dimensions.Add(me);
                }
            }

            var memberSlicer = new MemberSlicer();
            memberSlicer.Parameters[0].Assign(dimensions);

            // The member slicer over all operand dimensions gives one dimension column per
            // distinct member expression, in the order added above.
            var arithmeticTable = CreateTable(scope, axes, memberSlicer, baseTable, false, tData);
            var columnKeys = arithmeticTable.Columns.RemoveMeasures();

            // This assumes RemoveMeasures returns the dimension columns in the same order in which
            // the member slicer added the dimensions. Column i is then taken to belong to
            // dimensions[i].
            for (int i = 0; i < dimensions.Count; i++)
            {
                var column = columnKeys[i];
                column.Key = dimensions[i].UniqueID;
                // The renamed column is taken out and put back at the same index, so the order of
                // columnKeys stays aligned with the order of dimensions.
                // CreateArithmeticFormulaColumn can then find each operand's column by the member
                // expression's UniqueID.
                columnKeys.RemoveAt(i);
                columnKeys.Insert(i, column);
            }

            var arithmeticFormulaColumn = CreateArithmeticFormulaColumn(formula, columnKeys, tData);
            arithmeticTable.Columns.Add(arithmeticFormulaColumn);
            // The table is nested so that the arithmetic result becomes a plain column of an outer
            // select. The NOT NULL filter below can then be placed in a WHERE clause instead of on
            // the aggregate.
            arithmeticTable = SqlTable.NestTable(arithmeticTable);

            // filter out the rows in which the arithmetic operation cannot be performed
            var operationResultColumn = arithmeticTable.Columns.GetMeasureColumns()[0];
            // A row whose arithmetic result is NULL is dropped. This covers cases such as an
            // operand with no value or, depending on how the column is built, a division that
            // yields NULL.
            ComparisonExpression filter = new ComparisonExpression(
                ComparisonOperator.NotEqualTo,
                operationResultColumn,
                SqlColumn.GetNullColumn(tData.MeasuresLevel));

            if (arithmeticTable.WhereClause == null)
            {
                arithmeticTable.WhereClause = filter;
            }
            else
            {
                (arithmeticTable.WhereClause as Expression).InParentheses = true;
                // The existing condition is put in parentheses before it is ANDed. Otherwise an OR
                // inside it would bind looser than the new filter: "a OR b AND c" instead of "(a
                // OR b) AND c".
                arithmeticTable.WhereClause = new BinaryBooleanOperator(BooleanOperator.And, arithmeticTable.WhereClause, filter);
            }

            return arithmeticTable;
        }

        private static SqlTable CreateFormulaTable(ScopeInfoCollection scope, ScopeInfoCollection[] axes, IAssignable formula, SqlTable baseTable, SqlTable resultTable, ITranslationData tData)
        {
            /* the following code will build a SQL table to calculate a formula found in a calculation filters or a
            measure expression. The formula can be:
                    - a simple table column like measured value, dimension table column, KPI measure, etc
                    - a simple aggregation function like Sum, Avg, Max, etc
                    - a complex expression with aggregations and arithmetic operators

            EXAMPLES
                    1. Simple measure expression, no filter: SUM ( [Sales Quantity] )
                    2. Simple measure expression, with filter: SUM ( [Sales Quantity] over Products.This Level)
                    3. Complex measure expression, no filter: SUM ( [Sales Quantity] ) + SUM ( [Promo Sales Quantity] der Tiefsten Ebene)
                    4a. Complex measure expression, with filter: SUM ( [Sales Quantity] ) over Products.Product.Product [Level 2]
                                                                + SUM ( [Promo Sales Quantity] der Tiefsten Ebene)
                    4b. Complex measure expression, with filter: SUM ( [Sales Quantity] ) over Products.Product.Product [Level 2]
                       + SUM ( [Promo Sales Quantity] over Products.This Level der Tiefsten Ebene)
                    4c. Complex measure expression, with filter: SUM ( [Sales Quantity] ) over Products.Product.Product [Level 2]
                       + SUM ( [Promo Sales Quantity] über [Calendar].[Calendar Date] bis [Calendar].[Calendar Date] der Tiefsten Ebene)

                    No filter:
                    1. create normal table
                    2. create SUM table
                    3. nest table and create arithmetic column
                    4. filter out unwanted rows

                    With Filter:
                    1. create normal table
                    2. create SUM table
                    3. nest table and create arithmetic column
                    4. filter out unwanted rows

            Example 1: Simple measure expression, no filter:
                    A table like "Products.Product" x [Sales Quantity]
                    produces

                    SELECT Products.Product, SUM ( [Sales Quantity])
                    FROM ... all tables necessary for the join path
                    WHERE ... all filters
                    GROUP BY "Products"."Product"

            Example 2: Simple measure expression, with filter:
                    A table like [Calendar.A.Calendar Year] x ( [Sales Quantity] over Products.Product.Product [Level 0] von Calendar.A.Calendar Year.from ([2007]) )
                    produces

                    SELECT Calendar.A.Calendar Year,
                           SUM(Case WHEN "Products"."Product" = "Products.Product" THEN [Sales Quantity] ELSE NULL END) as measureColumn
                    FROM "Calendar", "Sales", "Products"
                    WHERE ("Products"."Product" IN ("Products"."Product") AND ...)
                            AND [Calendar Year] >= '2007'
                            AND [Calendar Year] <= '2007'
                    GROUP BY "Calendar"."Calendar Year"

            Example 3: Complex measure expression, no filter:
                    A table like [Products.Product] x ([Sales Quantity] + [Promo Sales Quantity])
                    produces

                    SELECT Products.Product, SUM([Sales Quantity]) + SUM([Promo Sales Quantity])
                    FROM "Calendar", "Sales", "Products"
                    WHERE ... filters
                    GROUP BY "Products"."Product"

            Example 4a: Complex measure expression, with filter:
                    A table like "Products.Product" x (SUM([Sales Quantity]) over Products.Product.Product [Level 2] + SUM([Promo Quantity]) over Products.This Level der Tiefsten Ebene)
                    produces

                    SELECT
                        "Products"."Product",
                        Sum(SUM(Case WHEN "Products"."Product" = "Products.Product" THEN [Sales Quantity] ELSE NULL END))
                            + Sum(SUM(Case WHEN ("Products"."Product" = "Products$e5d4f.Product" AND "Products"."Product" = "Products$150ef.Product")
                            THEN [Promo Sales Quantity] ELSE NULL END))
                    FROM "Calendar", "Sales", "Products", "$0_Products$117c4" as "Products$150ef", "$2_Products$150ef" as "Products$e5d4f"
                    WHERE ... filters
                    GROUP BY "Products"."Product"

            Example 4b: Complex measure expression, with filter:
                    A table like "Products.Product" x (SUM([Sales Quantity]) over Products.Product.Product [Level 2] + SUM([Promo Quantity]) over Products.This Level der Tiefsten Ebene)
                    produces

                    SELECT
                        "Products"."Product",
                        Sum(SUM(Case WHEN "Products"."Product" = "Products.Product" THEN [Sales Quantity] ELSE NULL END))
                            + Sum(SUM(Case WHEN ("Products"."Product" = "Products$e5d4f.Product" AND "Products"."Product" = "Products$150ef.Product")
                            THEN [Promo Sales Quantity] ELSE NULL END))
                    FROM "Calendar", "Sales", "Products", "$0_Products$117c4" as "Products$150ef", "$2_Products$150ef" as "Products$e5d4f"
                    WHERE ... filters
                    GROUP BY "Products"."Product"

            Example 4c: Complex measure expression, with filter:
                    A table like [Calendar.A.Calendar Year] x (SUM ( [Sales Quantity] ) over Products.Product.Product [Level 0] + SUM ( [Promo Sales Quantity] über [Calendar].[Calendar Date] bis [Calendar].[Calendar Date] der Tiefsten Ebene))
                    produces

                    SELECT [Calendar].[Calendar Year],
                           Sum(SUM(CASE WHEN "Products"."Product" = "Products.Product"
                                 THEN [Sales Quantity] ELSE NULL END)) + Sum(SUM(CASE WHEN (({Calendar["Calendar Date"]}) AND ("Products"."Product" = "Products$e5d4f.Product")) THEN [Promo Sales Quantity] ELSE NULL END))
                    FROM "Calendar", "Sales", "Products", "$0_Products$1e502" AS "Products$e5d4f"
                    WHERE ... filters
                    GROUP BY "Calendar"."Calendar Year" */

            if (formula is CalculatedMember)
            {
                var calcMem = formula as CalculatedMember;
                // A calculated member is replaced by its evaluated formula, and the table is built
                // for that formula.
                return CreateFormulaTable(scope, axes, calcMem.EvaluatedFormula.NumericExpressionRootObject as IAssignable, baseTable, resultTable, tData);
            }
            else if (formula is MeasuredValue)
            {
                return CreateMeasuredValueTable(formula as MeasuredValue, scope, axes, baseTable, resultTable, tData);
            }
            else if (formula is SumFunction || formula is AvgFunction || formula is MinFunction || formula is MaxFunction || formula is CountFunction || formula is DistinctCountFunction || formula is CountDupFunction)
            {
                ColumnAggregation aggrFunc = Helpers.GetColumnAggregation(formula);
                IParameterized function = formula as IParameterized;

                // An aggregation with both parameters set is handled by
                // CreateAggregationFunctionTable2. Otherwise only the first parameter is used.
                if (function.Parameters[0].IsAssigned && function.Parameters[1].IsAssigned)
                {
                    /* two-parameter aggregation
                     * Examples:
                        1a. SUM ( [Sales Quantity] over Products.Product.Product [Level 0] von Calendar.A.Calendar Year.from ([2007]) )
                        1b. SUM ( [Sales Quantity] over Products.Product.Product [Level 0] bis Calendar.A.Calendar Year.This Level )
                        1c. SUM ( [Sales Quantity] über Products.Product.Product [Level 0] bis Calendar.A.Calendar Year.This Level )
                        1d. SUM ( [Sales Quantity] über Products.Product [Produkt] bis Calendar.A.Calendar Year [2008] )
                        1e. Sum ( [Sales Quantity] over Products.Product.Product [Level 0] bis Distribution Channel.Distribution Channel.Distribution Channel [Level 1])
                        1f. SUM ( [Sales Quantity] über Products.Product.Product [Level 1].descendants of Products.Product.Product [Level 3])
                    */
                    IAssignable slicerParam1 = function.Parameters[0].Value.AsIAssignable;
                    IAssignable slicerParam2 = function.Parameters[1].Value.AsIAssignable;
                    if (slicerParam1 is IDimension)
                    {
                        // A bare dimension means all of its leaf members, so it becomes a
                        // descendants slicer on the last level.
                        slicerParam1 = DescendantsSlicer.Create((slicerParam1 as IDimension).LastLevel);
                    }
                    else if (slicerParam1 is IMemberExpression)
                    {
                        slicerParam1 = MemberSlicer.CreateFromMember(slicerParam1 as IMemberExpression);
                    }

                    // The cast assumes the first parameter is a slicer by now. Any other
                    // IAssignable throws InvalidCastException.
                    return CreateAggregationFunctionTable2((ISlicer)slicerParam1, scope, axes, slicerParam2, baseTable, resultTable, aggrFunc, tData);
                }
                else
                {
                    IAssignable param = function.Parameters[0].Value.AsIAssignable;
                    if (param is IDimension)
                    {
                        param = DescendantsSlicer.Create((param as IDimension).LastLevel);
                    }
                    else if (param is IMemberExpression)
                    {
                        param = MemberSlicer.CreateFromMember(param as IMemberExpression);
                    }

                    if (param is ISlicer)
                    {
                        var slicer = param as ISlicer;
                        // A slicer on the measures dimension aggregates a measure, and that case
                        // has its own table builder.
                        if (slicer.Dimensionality.DimensionType == DimensionTypes.Measure)
                        {
                            return CreateMeasureAggregationFunctionTable(param as ISlicer, scope, axes, baseTable, resultTable, aggrFunc, tData);
                        }
                        else
                        {
                            return CreateAggregationFunctionTable(param as ISlicer, scope, axes, null, baseTable, resultTable, aggrFunc, tData);
                        }
                    }
                    else
                    {
                        // A parameter that is not a slicer, such as a plain measure expression, is
                        // aggregated without a slicer.
                        return CreateAggregationFunctionTable(null, scope, axes, param, baseTable, resultTable, aggrFunc, tData);
                    }
                }

            }
            else if (formula is PlusOperator || formula is MinusOperator || formula is DivideOperator || formula is MultiplyOperator)
            {
                return CreateArithmeticFormulaTable(scope, axes, formula, baseTable, tData);
            }
            else if (formula is YearDiffFunction || formula is QuarterDiffFunction || formula is MonthDiffFunction || formula is DayDiffFunction || formula is HourDiffFunction || formula is MinuteDiffFunction || formula is SecondDiffFunction)
            {
                return CreateDateDiffTable(formula, scope, axes, baseTable, tData);
            }
            else
            {
                // Any other formula type is rejected, and the exception message names the type.
                throw new InvalidOperationException(formula.GetType().ToString());
            }
        }

        internal static void ApplyAxes(ScopeInfoCollection[] axes, SqlTable baseTable, SqlTable aggregationTable, SqlTable joinOnTable, bool joinPathWhereClause, bool joinVisibleSlicers, out List<SqlTable> visibleJoinTables, ITranslationData tData)
        {
            #region Step 1: Validate the input

            // All four tables are required. visibleJoinTables is assigned before anything else is
            // processed, so callers always get a list, even when it is empty.
            if (axes == null || baseTable == null || aggregationTable == null || joinOnTable == null)
                throw new ArgumentNullException();

            #endregion

            #region Step 2: Initialize variables

            visibleJoinTables = new List<SqlTable>();
            int i, j;
            ScopeInfoCollection currentScope;
            #endregion

            #region Step 3: Get all visible dimensionality in the axes

            // Only axes marked visible add to this set. It decides which dimensions stay in the
            // output and which serve only as filters.
            DimensionReadOnlyCollection visibleDimensions = new DimensionReadOnlyCollection();

            for (i = 0; i < axes.Length; i++)
            {
                currentScope = axes[i];
                if (currentScope.IsVisible)
                {
                    for (j = 0; j < currentScope.Count; j++)
                    {
                        if (!visibleDimensions.Contains(currentScope[j].Slicer.Dimensionality.UniqueID))
                        {
                            visibleDimensions.Add(currentScope[j].Slicer.Dimensionality);
                        }
                    }
                }
            }

            #endregion

            #region Step 4: The core part of axes processing

            var memberSlicers = new Dictionary<string, IDimension>();

            for (i = 0; i < axes.Length; i++)
            {
                currentScope = axes[i];
                // A null entry in axes is skipped here. The loop over visible dimensions above
                // assumes that no entry is null.
                if (currentScope == null)
                    continue;

                SqlColumn column;
                // Each axis works on its own copy of the base table, so columns added for one axis
                // do not leak into another.
                var currentTable = baseTable.Clone();

                for (j = 0; j < currentScope.Count; j++)
                {
                    var slicer = currentScope[j].Slicer;

                    Helpers.AddDimensionColumns(slicer.Dimensionality, currentTable, tData);

                    // Two kinds of slicer are handled. Slicers that can be expressed as WHERE
                    // conditions are applied in place. Member, range and other slicers are
                    // expanded into joined subtables.
                    if (IsWhereClauseSlicer(slicer, baseTable, tData))
                    {
                        // value-based filtering
                        Helpers.AddDimensionColumns(slicer.Dimensionality, aggregationTable.FromTable, tData);
                        var col = aggregationTable.FromTable.Columns.FindByDimension(slicer.Dimensionality);
                        // The FromTable column is also exposed in the outer select, so later steps
                        // can find it by key. It is added only once per key.
                        if (!aggregationTable.Columns.Contains(col.Key.ToString()))
                        {
                            var colClone = new SqlColumn(col.Alias, aggregationTable.FromTable, col.Level);
                            colClone.Key = col.Key;
                            aggregationTable.Columns.Add(colClone);
                        }

                        DimensionTable hier = null;
                        // Time dimensions and descendants slicers are filtered directly on the
                        // column, without a hierarchy table.
                        if (!(slicer.Dimensionality is ITimeDimension) && !(slicer is DescendantsSlicer))
                        {
                            hier = Helpers.GetDimensionTable(slicer.Dimensionality);
                        }

                        SqlTable tabDimExt = null;

                        if (hier != null)
                        {
                            // An existing join to the hierarchy table is reused. The search starts
                            // at index 1 to skip the table itself, which is first in the sorted
                            // path.
                            var tableJoinPath = aggregationTable.GetSortedJoinPath(out _);

                            bool joinExists = false;
                            for (int k = 1; k < tableJoinPath.Count; k++)
                            {
                                if (tableJoinPath[k].FromTable != null && tableJoinPath[k].FromTable.Name == hier.TableName)
                                {
                                    tabDimExt = (SqlTable)tableJoinPath[k];
                                    joinExists = true;

                                    break;
                                }
                            }

                            var col2 = col;

                            // join with hierarchy table to translate the column key to key_7690, the dimension's primary key
                            tabDimExt = SqlTable.CreateDimensionTable(hier, slicer.Dimensionality.LastLevel, tabDimExt, out _, tData);
                            // The column is read again from FromTable by key, because
                            // CreateDimensionTable may have added or replaced columns there.
                            col2 = aggregationTable.FromTable.Columns[col.Key.ToString()];

                            // "key_7690" is a pseudonym for the primary key of dimensions
                            var newCol = tabDimExt.Columns[SqlTable.DIMTABLE_KEY];

                            // The join is added only once. A repeated slicer on the same hierarchy
                            // reuses the table found in the join path.
                            if (!joinExists)
                            {
                                var tabDimExtJoinInfo = new SqlTableJoinInfo(tabDimExt);

                                tabDimExtJoinInfo.JoinLeftColumns.Add(new SqlColumn(col2.Alias, aggregationTable.FromTable, col2.Level));
                                tabDimExtJoinInfo.JoinRightColumns.Add(new SqlColumn(newCol.Alias, tabDimExt, col2.Level));
                                tabDimExtJoinInfo.ComparisonOperators.Add(ComparisonOperator.EqualTo);

                                aggregationTable.JoinInfo.Add(tabDimExt, tabDimExtJoinInfo);
                            }

                            // the code sets the To filter on the column coming from the hierarchy table
                            SlicerTranslator.ApplySlicer(slicer, null, tabDimExt, tData);

                            // The aggregation column is redirected to the hierarchy table's
                            // primary key, so it groups by the key the filter was applied to.
                            col = aggregationTable.Columns[col.Key.ToString()];
                            col.TableName = tabDimExt.Name;
                            col.Name = newCol.Alias;
                        }
                        else
                        {
                            bool applyFilter = true;
                            if (joinPathWhereClause)
                            {
                                // check whether filters are supposed to be applied on the base table (because it may have the column at a higher level)
                                var rootTable = aggregationTable.GetBaseTable();
                                var tablesInPath = rootTable.GetSortedJoinPath(out _);

                                // filters cannot be applied on the root table because there is no need to reduce the table further
                                if (!tData.IsSingleTable && tablesInPath.Count > 1)
                                {
                                    // check in all the tables because the slicer may get broader as we go through the tables
                                    for (int k = 0; k < tablesInPath.Count; k++)
                                    {
                                        var t = (SqlTable)tablesInPath[k];
                                        if (t.Columns.FindByDimension(slicer.Dimensionality) != null)
                                        {
                                            SlicerTranslator.ApplySlicer(slicer, null, t, tData);
                                            applyFilter = false; // no need to apply the filter on the root table, it will be done on this smaller table
                                        }
                                    }
                                }
                            }

                            if (applyFilter)
                            {
                                // A time dimension with date-time members is filtered on the
                                // nested table. There its derived columns are available, whereas
                                // FromTable only holds the raw column.
                                if (slicer.Dimensionality is ITimeDimension && ((ITimeDimension)slicer.Dimensionality).HasDateTimeMembers)
                                {
                                    SlicerTranslator.ApplySlicer(slicer, null, aggregationTable, tData); // apply the filter on the nested table
                                }
                                else
                                {
                                    SlicerTranslator.ApplySlicer(slicer, null, aggregationTable.FromTable, tData);
                                }
                            }
                        }

                        // Dimensions that are filtered but not visible are removed from the output
                        // and from GROUP BY, so they do not change the grain of the result.
                        if (!visibleDimensions.Contains(slicer.Dimensionality.UniqueID))
                        {
                            aggregationTable.Columns.RemoveDimension(slicer.Dimensionality);
                            aggregationTable.GroupBy.RemoveDimension(slicer.Dimensionality);

                            joinOnTable.Columns.RemoveDimension(slicer.Dimensionality);
                            joinOnTable.GroupBy.RemoveDimension(slicer.Dimensionality);
                        }
                    }
                    else
                    {
                        if (slicer is MemberSlicer)
                        {
                            // value-expanded filtering

                            if (!memberSlicers.ContainsKey(slicer.Dimensionality.UniqueID))
                            {
                                memberSlicers.Add(slicer.Dimensionality.UniqueID, slicer.Dimensionality);
                            }

                            var me = (IMemberExpression)((IParameterized)slicer).Parameters[0].Value.AsIAssignable;

                            // joinOnTable: e.g. "Products".key_77911 without filter
                            column = joinOnTable.Columns.FindByDimension(slicer.Dimensionality);

                            // apply the member expression to get a subset of the dimension table where the expression is true, e.g. "Products"."Brand" == "Brand 1", this will be put into a sub-query, e.g. expov_25de1
                            var rightColumn = MemberExpressionTranslator.ApplyMemberExpression(me, aggregationTable, joinOnTable, null, tData);

                            // update column referring to the dimension, let it point to the same dimension but use an expression as condition
                            column.NumericExpression = rightColumn;

                            // The extra filtered table is needed when the dimension is not shown
                            // in the view. It is also needed when the member sits on a different
                            // level than the dimension's last level. Without it, the aggregation
                            // would run over the unrestricted data of the view level.
                            if (!visibleDimensions.Contains(slicer.Dimensionality.UniqueID) || rightColumn.Level.Ordinal != me.ParentDimension.LastLevel.Ordinal)
                            {
                                // build an extra table filtering the member condition if there is no visible field on this dimensionality or the dimension is fixed on a different level compared
                                // to the current view since we want to have the view data of the correct level in the resulting table
                                // Example: View: Products.Product x Metrics Load (Visible), Calcultion: AVERAGE(Metrics Load for Products where Products.Brand Equal X) --> add some additional join tables to limit average calculation

                                var extTable = baseTable.Clone();
                                Helpers.AddDimensionColumns(slicer.Dimensionality, extTable, tData);

                                if (currentScope[j].Scope.Count > 0) // there is nested scope, add their WHERE clauses too
                                {
                                    var filterscope = new ScopeInfoCollection(currentScope[j].Scope);

                                    if (!tData.IsSingleTable)
                                    {
                                        // In multi-table mode, only the nested scopes on the same
                                        // dimension are kept. This keeps filters of unrelated
                                        // dimensions from adding joins. Single-table mode has no
                                        // join logic, so the whole nested scope is applied.
                                        filterscope = filterscope.GetByDimension(currentScope[j].Slicer.Dimensionality); // only n case of multi-table mode, in case of single table mode, no need to be concerned about joins since there is no join logic applied, cross joins are treated like union joins
                                    }

                                    ApplyAxes(new ScopeInfoCollection[] { filterscope }, baseTable, extTable, extTable, true, true, out _, tData);
                                }

                                if (extTable.Columns.ContainsCalculatedColumns)
                                {
                                    extTable = SqlTable.NestTable(extTable);
                                }

                                // Only the visible dimensions may remain in the extra table. Its
                                // rows must match the grain of the view that joinOnTable joins it
                                // on.
                                extTable.Columns.KeepDimensions(visibleDimensions);
                                extTable.FillGroupByColumns();

                                // Each extra table gets a random five-character suffix, so several
                                // member slicers in one query get distinct table names.
                                extTable.Name = Helpers.GetQualifiedName("expov_" + Guid.NewGuid().ToString().Substring(0, 5));

                                var joinInfo = new SqlTableJoinInfo(extTable);

                                long firstJoinLevel = 1L;
                                // The member expression and the view column may sit on the same
                                // level, as with the "This Level" keyword. In that case the right
                                // column is lifted to the top level (index 0), and the join then
                                // starts at level 0 instead of 1.
                                if (rightColumn.Level.Ordinal == column.Level.Ordinal)
                                {
                                    // if the expression level and the level in which the The Level keyword happens is the same, then the right side of the join should be at the level up to the expression level
                                    rightColumn.Level = rightColumn.Level.ParentDimension.Levels[0L];
                                    firstJoinLevel = 0L;
                                }

                                // add additional join conditions to make join between the tables like this: a.Year = b.Year AND a.Month = b.Month
                                for (long lvl = firstJoinLevel; lvl <= rightColumn.Level.Ordinal; lvl += 1)
                                {
                                    var levelOfJoinColumn = slicer.Dimensionality.Levels[lvl];

                                    // Quarter has to be omitted because it is dependent on months, it is effectively the same as month and year
                                    if (levelOfJoinColumn.LevelType != LevelTypes.Time_Quarters || lvl >= rightColumn.Level.Ordinal)
                                    {
                                        // create column from left doing the comparison
                                        var leftJoinColumn = column.Clone();
                                        // Each join column gets a new key, so it cannot collide
                                        // with the column it was cloned from.
                                        leftJoinColumn.Key = Guid.NewGuid().ToString();

                                        // limit base column level to less or equal than the filter member's level
                                        leftJoinColumn.ApplyLevelType(levelOfJoinColumn.LevelType);

                                        // column of the new table
                                        var rightJoinColumn = extTable.Columns.FindByDimension(slicer.Dimensionality).Clone();
                                        rightJoinColumn.Key = Guid.NewGuid().ToString();
                                        rightJoinColumn.ApplyLevelType(levelOfJoinColumn.LevelType);
                                        rightJoinColumn.Name = rightJoinColumn.Alias;
                                        rightJoinColumn.TableName = extTable.Name;

                                        joinInfo.JoinLeftColumns.Add(leftJoinColumn);
                                        joinInfo.JoinRightColumns.Add(rightJoinColumn);
                                        joinInfo.ComparisonOperators.Add(ComparisonOperator.EqualTo);
                                    }
                                }

                                joinOnTable.JoinInfo.Add(extTable, joinInfo);

                                // the dimension column is removed (not removed but updated to normal) from the output since it has to be part of the original dimension, not the _## one
                                column = joinOnTable.Columns.FindByDimension(slicer.Dimensionality);
                                // The column stops using the member expression and points at the
                                // extra table's column. The output then carries the dimension
                                // value already restricted by the join.
                                column.NumericExpression = null;
                                column.Name = extTable.Columns.FindByDimension(slicer.Dimensionality).Alias;
                                column.TableName = extTable.Name;
                            }

                            if (!visibleDimensions.Contains(slicer.Dimensionality.UniqueID))
                            {
                                // remove the dimension if it is not in the visible scope
                                joinOnTable.Columns.RemoveDimension(slicer.Dimensionality);
                                joinOnTable.GroupBy.RemoveDimension(slicer.Dimensionality);
                            }
                        }
                        else if (slicer is RangeSlicer)
                        {
                            // value-expanded filtering

                            if (!memberSlicers.ContainsKey(slicer.Dimensionality.UniqueID))
                            {
                                memberSlicers.Add(slicer.Dimensionality.UniqueID, slicer.Dimensionality);
                            }

                            var startMe = ((IParameterized)slicer).Parameters["Start Member"].Value.AsIAssignable as IMemberExpression; // new way to get member expressions
                            var endMe = ((IParameterized)slicer).Parameters["End Member"].Value.AsIAssignable as IMemberExpression; // new way to get member expressions

                            // A range needs both bounds on the same dimension. Otherwise the start
                            // and end columns below would not be comparable.
                            if (startMe.ParentDimension != endMe.ParentDimension)
                            {
                                throw new InvalidOperationException("Range: start and end members are not bound to the same dimension.");
                            }

                            // In single-table mode, a copy of the base table already holds the
                            // fact data and the dashboard filters. In multi-table mode, the root
                            // base table is nested first, because later joins trigger
                            // alias-grouping logic that needs a subquery.
                            SqlTable tab;
                            if (tData.IsSingleTable)
                            {
                                // in case of Single Table mode, not join logic is needed, simply copy the table for the filter
                                tab = baseTable.Clone(); // takes care of dashboard filters and the fact table, just have to make sure we drop the unnecessary columns before applying the slicer
                            }
                            else
                            {
                                // in the case of multi table mode, get the basetable (THIS IS IMPORTANT!),
                                // then nest it (nesting is needed since we could later apply joins which cause table alias grouping logic to be applied
                                tab = SqlTable.NestTable(joinOnTable.GetBaseTable().Clone());
                            }

                            // remove all columns except for the tested dimensionality
                            for (int s = 0; s < tab.Columns.Count; s++)
                            {
                                var currCalc = tab.Columns[s];

                                // This removes columns of the same dimension under a different
                                // UniqueID, so another instance of the dimension cannot narrow the
                                // range table. The index is stepped back after each removal so
                                // that the next column is not skipped.
                                if (currCalc.Level != null && Helpers.IsSameDimension(currCalc.Level.ParentDimension, slicer.Dimensionality) && currCalc.Level.ParentDimension.UniqueID != slicer.Dimensionality.UniqueID)
                                {
                                    // only remove different non-calculated (with dimension) columns. all other  properties will be removed too
                                    tab.Columns.RemoveAt(s);

                                    s--;
                                }
                            }

                            // The range table name is built from a generated column key so that it
                            // is unique.
                            tab.Name = Helpers.GetQualifiedName(Helpers.GetColumnKey("Range"));

                            // for compatibility with joinpath where clause
                            if (currentScope[j].Scope.Count > 0) // there is nested scope, add their WHERE clauses too
                            {
                                var filterscope = new ScopeInfoCollection(currentScope[j].Scope);
                                ApplyAxes(new ScopeInfoCollection[] { filterscope }, baseTable, tab, tab, true, true, out _, tData);
                            }

                            Helpers.AddDimensionColumns(slicer.Dimensionality, tab, tData);

                            column = tab.Columns.FindByDimension(slicer.Dimensionality);

                            var newColStart = column.Clone();
                            newColStart.Key = Guid.NewGuid().ToString();
                            newColStart.Alias = Helpers.GetQualifiedName(Helpers.GetColumnKey("Start"));

                            var newColEnd = column.Clone();
                            newColEnd.Key = Guid.NewGuid().ToString();
                            newColEnd.Alias = Helpers.GetQualifiedName(Helpers.GetColumnKey("End"));

                            tab.Columns.Add(newColStart);
                            tab.Columns.Add(newColEnd);

                            // remove member level from corresponding column to avoid applying the level filter twice
                            column.Level = null;

                            // Nesting turns the start and end copies into columns of an outer
                            // select, where member expressions can be applied to them separately.
                            tab = SqlTable.NestTable(tab);

                            newColStart = tab.Columns[newColStart.Key.ToString()];
                            newColEnd = tab.Columns[newColEnd.Key.ToString()];

                            // create a new column using the start member expression
                            newColStart.Level = slicer.Dimensionality.LastLevel;
                            // The level is set on both the outer column and its source in the
                            // nested table. The member expression translator resolves the
                            // dimension column through these levels. Only the start column has a
                            // level while the start member is applied.
                            tab.FromTable.Columns[newColStart.Key.ToString()].Level = slicer.Dimensionality.LastLevel;

                            newColEnd.Level = null;
                            tab.FromTable.Columns[newColEnd.Key.ToString()].Level = null;

                            SqlColumn startCol = MemberExpressionTranslator.ApplyMemberExpression(startMe, tab, tab, null, tData);

                            // After the member expression is applied, the column is looked up
                            // again by dimension. This returns the column the translator bound,
                            // which holds the id or the precision value used for the range bounds.
                            newColStart = tab.Columns.FindByDimension((newColStart.Level as ILevelExpression).ParentDimension); // find the column of the first dimension, this will get us the id in case of names, or the precision value for range slicers!!

                            newColStart.NumericExpression = startCol;

                            // if start and end are the same, don't apply an additional number expression
                            if (startMe.ToExpression() != endMe.ToExpression())
                            {
                                newColEnd.Level = slicer.Dimensionality.LastLevel;
                                tab.FromTable.Columns[newColEnd.Key.ToString()].Level = slicer.Dimensionality.LastLevel;

                                newColStart.Level = null;
                                // The source column's level is cleared before the end member is
                                // applied. The end filter must then be evaluated again at the
                                // right level, and would otherwise act on a key that is already
                                // filtered.
                                tab.FromTable.Columns.FindByDimension(slicer.Dimensionality).Level = null; // The filter has to be applied again in the next step, otherwise the key would be at the wrong level

                                SqlColumn endCol = MemberExpressionTranslator.ApplyMemberExpression(endMe, tab, tab, null, tData);

                                newColEnd = tab.Columns.FindByDimension(slicer.Dimensionality); // the column of the second dimension

                                newColEnd.NumericExpression = endCol;
                            }
                            else
                            {
                                // create a nested table in which end column is zero to span a range of one
                                tab = SqlTable.NestTable(tab);
                                var nullColumn = tab.Columns[newColStart.Key.ToString()].Clone();
                                tab.Columns[newColEnd.Key.ToString()].NumericExpression = nullColumn;
                            }

                            // outer most wrapper
                            tab = SqlTable.NestTable(tab);

                            // main table column
                            column = tab.Columns[column.Key.ToString()];
                            newColStart = tab.Columns[newColStart.Key.ToString()];
                            newColEnd = tab.Columns[newColEnd.Key.ToString()];

                            // join columns: set the correct left and right columns
                            column.Level = slicer.Dimensionality.LastLevel;
                            newColStart.Level = slicer.Dimensionality.LastLevel;
                            newColStart.Alias = Helpers.GetQualifiedName(Helpers.GetColumnKey("Start"));
                            newColEnd.Level = slicer.Dimensionality.LastLevel;
                            newColEnd.Alias = Helpers.GetQualifiedName(Helpers.GetColumnKey("End"));

                            // remove the old columns and readd them to the put them to the end
                            tab.Columns.Remove(column.Key.ToString());
                            tab.Columns.Remove(newColStart.Key.ToString());
                            tab.Columns.Remove(newColEnd.Key.ToString());
                            tab.Columns.Add(column);
                            tab.Columns.Add(newColStart);
                            tab.Columns.Add(newColEnd);

                            // The range table keeps only the dimensions present in joinOnTable, so
                            // it joins at the same grain.
                            tab.Columns.KeepDimensions(joinOnTable.Columns);
                            tab.FillGroupByColumns();

                            // The aggregation source must contain the dimension column, because
                            // JoinWithRangeTable joins on it.
                            Helpers.AddDimensionColumns(slicer.Dimensionality, aggregationTable.FromTable, tData);
                            column = aggregationTable.FromTable.Columns.FindByDimension(slicer.Dimensionality);

                            if (!aggregationTable.Columns.Contains(column.Key.ToString()))
                            {
                                var colClone = new SqlColumn(column.Alias, aggregationTable.FromTable, column.Level);
                                colClone.Key = column.Key;
                                aggregationTable.Columns.Add(colClone);
                            }

                            aggregationTable.JoinWithRangeTable(tab, slicer.Dimensionality, tData);

                            // A hidden range dimension only restricts the rows. It is removed from
                            // both tables so the grain is unchanged.
                            if (!visibleDimensions.Contains(slicer.Dimensionality.UniqueID))
                            {
                                joinOnTable.Columns.RemoveDimension(slicer.Dimensionality);
                                joinOnTable.GroupBy.RemoveDimension(slicer.Dimensionality);

                                aggregationTable.Columns.RemoveDimension(slicer.Dimensionality);
                                aggregationTable.GroupBy.RemoveDimension(slicer.Dimensionality);
                            }
                        }
                        else
                        {
                            // run this for all other slicers than member and Range slicers 

                            // apply each axes scope on the current table

                            SqlTable filterTable;

                            filterTable = currentTable;

                            // get the scope and clone it but set the visibility to false, otherwise we would have DEPENDENT joins. e.g. brand = premium and brand = secondprice
                            // will turn into a cross join
                            var newScope = new ScopeInfoCollection(currentScope[j].Scope);
                            newScope.IsVisible = false;

                            var resTable = SlicerTranslator.ApplySlicer(slicer, newScope, filterTable, tData).ResultTable;
                            resTable.Name = Helpers.GetQualifiedName(StringTools.GetPhysicalName(slicer.Caption + "_" + Guid.NewGuid().ToString().Substring(0, 5)));
                            // Slicers on attribute dimensions can select every column. Keeping
                            // only the filter table's dimensions keeps the join keys narrow.
                            resTable.Columns.KeepDimensions(filterTable.Columns);          // is done to reduce the number of columns (especially for attribute dimensions it will select all instead of the required one)

                            // add a column in case the dimension does not exist yet in the table
                            Helpers.AddDimensionColumns(slicer.Dimensionality, aggregationTable.FromTable, tData);
                            column = aggregationTable.FromTable.Columns.FindByDimension(slicer.Dimensionality);

                            if (!aggregationTable.Columns.Contains(column.Key.ToString()))
                            {
                                var colClone = new SqlColumn(column.Alias, aggregationTable.FromTable, column.Level);
                                colClone.Key = column.Key;
                                aggregationTable.Columns.Add(colClone);
                            }

                            var joinTable = aggregationTable;

                            // For a visible dimension, the filter joins directly on joinOnTable,
                            // where the dimension column is part of the output. For a hidden
                            // dimension, it joins on the nested aggregation table.
                            if (visibleDimensions.Contains(slicer.Dimensionality.UniqueID))
                            {
                                // for visible dimensions the join is done on the join table directly instead of the nested aggregation table
                                column = joinOnTable.FromTable.Columns.FindByDimension(slicer.Dimensionality);

                                if (!joinOnTable.Columns.Contains(column.Key.ToString()))
                                {
                                    var colClone = new SqlColumn(column.Alias, joinOnTable.FromTable, column.Level);
                                    colClone.Key = column.Key;
                                    joinOnTable.Columns.Add(colClone);
                                }

                                joinTable = joinOnTable;
                            }

                            bool isVisible = visibleDimensions.Contains(slicer.Dimensionality.UniqueID);

                            // A visible slicer that is not joined here is returned through
                            // visibleJoinTables, so the caller decides where to join it.
                            if (!isVisible || joinVisibleSlicers) // do the join, only if the slicer is not visible or joining is requested for visible slicers
                            {
                                joinTable.JoinWith(resTable, SqlTableJoinType.Inner, tData.AddNullComparisonToJoins, tData);
                            }
                            else
                            {
                                visibleJoinTables.Add(resTable);
                            }

                            // A hidden dimension was only needed as a join key. It is removed from
                            // both output and grouping so it does not split the aggregation.
                            if (!isVisible)
                            {
                                joinOnTable.Columns.RemoveDimension(slicer.Dimensionality);
                                joinOnTable.GroupBy.RemoveDimension(slicer.Dimensionality);

                                aggregationTable.Columns.RemoveDimension(slicer.Dimensionality);
                                aggregationTable.GroupBy.RemoveDimension(slicer.Dimensionality);
                            }
                        }
                    }
                }
            }

            // when filtering on a fact table and thus joining the visible dimensions and the month of a calendar table, the month of the calendar table would not
            // show up getting aggregated, so the time columns are rebuilt from the filtered dimension
            if (memberSlicers.Count > 0)
            {
                var timeDims = new Dictionary<IDimension, IDimension>();
                for (int c = 0; c < joinOnTable.Columns.Count; c++)
                {
                    var refColLeft = joinOnTable.Columns[c];

                    // This picks time dimensions with date-time members that are shown but not
                    // sliced themselves. Each one is paired with the first sliced dimension that
                    // counts as the same dimension according to IsSameDimension, and is recorded
                    // only once.
                    if (refColLeft.Level.ParentDimension is ITimeDimension && (refColLeft.Level.ParentDimension as ITimeDimension).HasDateTimeMembers && !memberSlicers.ContainsKey(refColLeft.Level.ParentDimension.UniqueID) && !timeDims.ContainsKey(refColLeft.Level.ParentDimension))
                    {
                        foreach (var kvp in memberSlicers)
                        {
                            if (Helpers.IsSameDimension(kvp.Value, refColLeft.Level.ParentDimension))
                            {
                                timeDims.Add(refColLeft.Level.ParentDimension, kvp.Value);
                                break;
                            }
                        }
                    }
                }

                foreach (var kvp in timeDims)
                {
                    joinOnTable.Columns.RemoveDimension(kvp.Key);
                    var refColLeft = joinOnTable.Columns.FindByDimension(kvp.Value);

                    var layerRef = new SqlColumnCollection();
                    // Levels from 1 up to the last level are recreated. Level 0 is not included.
                    // For example, with Year = 1, Month = 2 and Day = 3, this gives three clones,
                    // which are combined into one timestamp column.
                    for (int levelIndex = 1; levelIndex <= kvp.Key.LastLevel.Ordinal; levelIndex++)
                    {
                        var col = refColLeft.Clone();
                        col.ApplyLevelType(kvp.Key.Levels[levelIndex].LevelType);
                        col.Level = kvp.Key.Levels[levelIndex];
                        col.Key = Guid.NewGuid().ToString();
                        layerRef.Add(col);
                    }

                    var tsCol = SqlColumn.GetTimeStampColumn(layerRef);
                    // The timestamp column takes the deepest level, so it groups at the finest
                    // grain of the time dimension.
                    tsCol.Level = layerRef.Last.Level;
                    joinOnTable.Columns.Add(tsCol);
                }

                // Columns are put back in the order of the visible dimensions, because removing
                // and adding columns above changed their positions.
                joinOnTable.Columns.OrderColumns(visibleDimensions);
            }

            #endregion
        }
    }
}
