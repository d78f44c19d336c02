/*
 * Translates calculated members into SqlTable query structures: arithmetic operator trees, stored
 * measures, aggregations over a measure or a slicer, date-difference functions, measured values
 * with member filters, constants and null defaults. Each public Apply method clones the caller's
 * base table, adds columns keyed mostly by fresh GUIDs so they never collide, and returns a
 * MeasureTranslationInfo whose result table carries the computed measure column. When a table
 * already aggregates or computes, SqlTable.NestTable wraps it so later work runs on the aggregated
 * output. Operands that need a full translation of their own go back through
 * QueryTranslator.GetMeasureTable. Separately built measure tables are merged by
 * UnionAndSumMeasureTables, which pads each union branch with constant columns and sums per group.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    using System;
    using System.Collections.Generic;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

    /// <summary>
    /// Holds no state: every method gets what it needs from its parameters and from
    /// ITranslationData, which supplies the measures level, the base table and the single-table
    /// flag.
    /// </summary>
    public static class CalculatedMemberTranslator
    {
        #region Arithmetic Implementation

        /// <summary>
        /// Operator to enum
        /// </summary>
        /// <param name="arOperator">The ar operator.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns></returns>
        private static NumericOperator GetNumericOperator(IAssignable arOperator, out IAssignable left, out IAssignable right)
        {
            // Recognises only the four binary arithmetic classes and reads their "Operator Left"
            // and "Operator Right" parameters. Any other input returns NotAnOperator with both
            // outputs null, and callers use that result as their test for a leaf operand.
            NumericOperator result = NumericOperator.NotAnOperator;

            // Out parameters must be assigned on every path, so null here marks "no operands" for
            // non-operator input.
            left = null;
            right = null;

            if (arOperator is PlusOperator)
            {
                result = NumericOperator.Plus;
                left = (arOperator as IParameterized).Parameters["Operator Left"].Value.AsIAssignable;
                right = (arOperator as IParameterized).Parameters["Operator Right"].Value.AsIAssignable;
            }
            else if (arOperator is MinusOperator)
            {
                result = NumericOperator.Minus;
                left = (arOperator as IParameterized).Parameters["Operator Left"].Value.AsIAssignable;
                right = (arOperator as IParameterized).Parameters["Operator Right"].Value.AsIAssignable;
            }
            else if (arOperator is MultiplyOperator)
            {
                result = NumericOperator.Multiply;
                left = (arOperator as IParameterized).Parameters["Operator Left"].Value.AsIAssignable;
                right = (arOperator as IParameterized).Parameters["Operator Right"].Value.AsIAssignable;
            }
            else if (arOperator is DivideOperator)
            {
                result = NumericOperator.Divide;
                left = (arOperator as IParameterized).Parameters["Operator Left"].Value.AsIAssignable;
                right = (arOperator as IParameterized).Parameters["Operator Right"].Value.AsIAssignable;
            }

            return result;
        }

        /// <summary>
        /// Get operands
        /// </summary>
        /// <param name="arOperator">The ar operator.</param>
        /// <returns></returns>
        private static List<IAssignable> GetArithmeticOperands(IAssignable arOperator)
        {
            // Flattens an operator tree into its leaves, left before right, by recursing into both
            // sides of every operator node. Example: (a + b) * 2 yields [a, b, 2]. Repeated leaves
            // stay in the list, so a + a yields [a, a]; the public ApplyArithmeticOperator later
            // skips the second one through its ContainsKey check.
            List<IAssignable> operands = new List<IAssignable>();

            IAssignable left, right;
            NumericOperator op = GetNumericOperator(arOperator, out left, out right);

            if (op != NumericOperator.NotAnOperator)
            {
                // Left is expanded before right, so the operand order follows the written
                // expression.
                operands.AddRange(GetArithmeticOperands(left));
                operands.AddRange(GetArithmeticOperands(right));
            }
            else
            {
                operands.Add(arOperator);
            }

            return operands;
        }

        /// <summary>
        /// Get column
        /// </summary>
        /// <param name="measureColumns">The measure columns.</param>
        /// <param name="root">The root.</param>
        /// <param name="tData">The t data.</param>
        /// <returns></returns>
        private static SqlColumn GetArithmeticColumn(Dictionary<IAssignable, SqlColumn> measureColumns, IAssignable root, ITranslationData tData)
        {
            // Rebuilds the operator tree bottom-up as SQL expression columns. Each leaf must
            // already map to a column in measureColumns. Each operator node gets a new column
            // whose NumericExpression combines the two child columns.
            IAssignable left, right;
            NumericOperator op = GetNumericOperator(root, out left, out right);
            SqlColumn retCol;

            if (op == NumericOperator.NotAnOperator)
            {
                // Lookup uses the dictionary's equality on IAssignable, so a leaf that the caller
                // did not register throws "invalid state" here.
                if (measureColumns.TryGetValue(root, out retCol))
                {
                    return retCol;
                }
                else
                {
                    throw new InvalidOperationException("invalid state");
                }
            }

            SqlColumn leftCol = GetArithmeticColumn(measureColumns, left, tData);
            SqlColumn rightCol = GetArithmeticColumn(measureColumns, right, tData);

            // A GUID-based qualified name keeps every intermediate column distinct, even when two
            // nodes look the same.
            retCol = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), null, tData.MeasuresLevel);
            // The node's WithinParenthesis flag is copied onto the expression on the next line, so
            // the grouping written by the user survives in the generated SQL.
            retCol.NumericExpression = new BinaryNumericOperator(op, rightCol, leftCol);
            (retCol.NumericExpression as Expression).InParentheses = (root as Data.Calculations.Functions.INumericFunction).WithinParenthesis;

            return retCol;
        }

        /// <summary>
        /// Apply
        /// </summary>
        /// <param name="arOperator">The ar operator.</param>
        /// <param name="background">The background.</param>
        /// <param name="baseTable">The base table.</param>
        /// <param name="defaultAggregation">The default aggregation.</param>
        /// <param name="preAggTable">The pre agg table.</param>
        /// <param name="postAggTables">The post agg tables.</param>
        /// <param name="calcColumn">The calc column.</param>
        /// <param name="tData">The t data.</param>
        private static void ApplyArithmeticOperator(IAssignable arOperator, ScopeInfoCollection background, SqlTable baseTable, ColumnAggregation defaultAggregation, ref SqlTable preAggTable, ref List<SqlTable> postAggTables, out SqlColumn calcColumn, ITranslationData tData)
        {
            // Recursive per-side translation. Measure, dimension and date-diff operands add
            // columns to one shared pre-aggregation table, which is created lazily from baseTable.
            // Aggregate functions and measured values each get their own table, appended to
            // postAggTables. Nested operators recurse with the same ref tables, and constants
            // become constant columns. The caller owns the accumulated tables and receives
            // calcColumn as the combined expression.
            IAssignable opLeft, opRight;
            NumericOperator op = GetNumericOperator(arOperator, out opLeft, out opRight);

            if (op == NumericOperator.NotAnOperator)
            {
                // Reaching here means the caller passed a non-operator; the exception message
                // carries the operand's type name.
                throw new InvalidOperationException(arOperator.GetType().FullName);
            }

            SqlColumn left, right;

            // A DescendantsSlicer operand is reduced to its dimension, so it is handled by the
            // IDimension branch below.
            if (opLeft is DescendantsSlicer)
            {
                opLeft = (opLeft as DescendantsSlicer).Dimensionality;
            }

            if (opRight is DescendantsSlicer)
            {
                opRight = (opRight as DescendantsSlicer).Dimensionality;
            }

            // A plain member that is not a measure is wrapped as a MeasuredValue and goes to the
            // per-operand table branch. Otherwise GetAsMeasure may reduce the operand to an
            // IMeasure, which then takes the pre-aggregation column path.
            if ((opLeft is IMemberExpression) && !(opLeft is IMeasure))
            {
                opLeft = MeasuredValue.CreateFromMember(opLeft as IMemberExpression);
            }
            else
            {
                IMeasure left_measure_temp = MeasuredValueTranslator.GetAsMeasure(opLeft);

                if (left_measure_temp != null)
                {
                    opLeft = left_measure_temp;
                }
            }

            // Only a plain member on the right is wrapped and then tried with GetAsMeasure. Any
            // other right operand keeps its original type into the branches below.
            if (opRight is IMemberExpression && !(opRight is IMeasure))
            {
                opRight = MeasuredValue.CreateFromMember(opRight as IMemberExpression);
                IMeasure right_measure_temp = MeasuredValueTranslator.GetAsMeasure(opRight);
                if (right_measure_temp != null)
                {
                    opRight = right_measure_temp;
                }
            }

            // left
            if (opLeft is IMeasure)
            {
                // The table is created only on first need. Because preAggTable is passed by ref,
                // all measure, dimension and date-diff operands on both sides and at every nesting
                // depth share this one table.
                if (preAggTable == null)
                {
                    preAggTable = baseTable.Clone();
                }

                IMeasure measure = opLeft as IMeasure;
                string key = Guid.NewGuid().ToString();

                AddMeasureColumn(measure, preAggTable, key);
                // The column is cloned against the FromTable, and then only its alias and level
                // are kept. The expression therefore refers to the column by alias, with no table
                // name.
                SqlColumn returnColumn = preAggTable.Columns[key].Clone(preAggTable.FromTable);
                left = new SqlColumn(returnColumn.Alias, null, returnColumn.Level);
                left.TableName = null;
            }
            else if (opLeft is MeasuredValue || opLeft is SumFunction || opLeft is AvgFunction
                || opLeft is MinFunction || opLeft is MaxFunction
                || opLeft is CountFunction || opLeft is DistinctCountFunction || opLeft is CountDupFunction)
            {
                if (postAggTables == null)
                {
                    postAggTables = new List<SqlTable>();
                }

                // Always requests Sum from QueryTranslator, whatever defaultAggregation is. The
                // returned table's last column is taken as the measure and referenced by its
                // alias.
                SqlTable table = QueryTranslator.GetMeasureTable(opLeft, background, baseTable, ColumnAggregation.Sum, tData).ResultTable;

                postAggTables.Add(table);
                left = new SqlColumn(table.Columns.Last.Alias, null, table.Columns.Last.Level);
            }
            else if (opLeft is PlusOperator || opLeft is MinusOperator || opLeft is DivideOperator || opLeft is MultiplyOperator)
            {
                ApplyArithmeticOperator(opLeft, background, baseTable, defaultAggregation, ref preAggTable, ref postAggTables, out left, tData);
            }
            else if (opLeft is IDimension)
            {
                if (preAggTable == null)
                {
                    preAggTable = baseTable.Clone();
                }

                IDimension dimension = opLeft as IDimension;
                string key = Guid.NewGuid().ToString();

                // The level column is added only to obtain a resolved column clone. The key is
                // then removed from preAggTable, so the dimension value is used inside the
                // expression without staying in the select list.
                Helpers.AddLevelColumn(dimension.LastLevel, preAggTable, key, tData);
                SqlColumn returnColumn = preAggTable.Columns[key].Clone(preAggTable.FromTable);
                left = returnColumn;
                left.TableName = null;
                preAggTable.Columns.Remove(key);
            }
            else if (opLeft is StaticNumber)
            {
                // The explicit double conversion of StaticNumber supplies the literal value for
                // the constant column at the measures level.
                left = SqlColumn.GetConstantColumn(tData.MeasuresLevel, (double)(opLeft as StaticNumber));
            }
            else if (opLeft is YearDiffFunction || opLeft is QuarterDiffFunction || opLeft is MonthDiffFunction || opLeft is DayDiffFunction || opLeft is HourDiffFunction || opLeft is MinuteDiffFunction || opLeft is SecondDiffFunction)
            {
                if (preAggTable == null)
                {
                    preAggTable = baseTable.Clone();
                }

                // The date-diff table is built on top of the current preAggTable and then nested.
                // This makes the date difference, its last column, addressable by alias from the
                // outer query, and it becomes the new shared preAggTable.
                preAggTable = ApplyDateDiffFunction(opLeft, background, preAggTable, defaultAggregation, tData).ResultTable;
                preAggTable = SqlTable.NestTable(preAggTable);
                SqlColumn returnColumn = preAggTable.Columns.Last;
                left = new SqlColumn(returnColumn.Alias, null, returnColumn.Level);
            }
            else
            {
                // Operand types not listed above are rejected with their type name.
                throw new InvalidOperationException(opLeft.GetType().FullName);
            }

            // right
            if (opRight is IMeasure)
            {
                // Mirrors the left branch. It runs after it, so any preAggTable the left side
                // created or replaced by nesting is the one the right-side columns are added to.
                if (preAggTable == null)
                {
                    preAggTable = baseTable.Clone();
                }

                IMeasure measure = opRight as IMeasure;
                string key = Guid.NewGuid().ToString();

                AddMeasureColumn(measure, preAggTable, key);
                SqlColumn returnColumn = preAggTable.Columns[key].Clone(preAggTable.FromTable);
                right = returnColumn;
                right.TableName = null;
                // As on the left, only alias and level are kept, so the column reference has no
                // table qualifier.
                right = new SqlColumn(right.Alias, null, right.Level);
            }
            else if (opRight is MeasuredValue || opRight is SumFunction || opRight is AvgFunction
                || opRight is MinFunction || opRight is MaxFunction
                || opRight is CountFunction || opRight is DistinctCountFunction || opRight is CountDupFunction)
            {
                if (postAggTables == null)
                {
                    postAggTables = new List<SqlTable>();
                }

                SqlTable table = QueryTranslator.GetMeasureTable(opRight, background, baseTable, ColumnAggregation.Sum, tData).ResultTable;

                postAggTables.Add(table);
                right = new SqlColumn(table.Columns.Last.Alias, null, table.Columns.Last.Level);
            }
            else if (opRight is PlusOperator || opRight is MinusOperator || opRight is DivideOperator || opRight is MultiplyOperator)
            {
                // A nested operator on the right accumulates into the same pre- and
                // post-aggregation tables as the left side.
                ApplyArithmeticOperator(opRight, background, baseTable, defaultAggregation, ref preAggTable, ref postAggTables, out right, tData);
            }
            else if (opRight is IDimension)
            {
                if (preAggTable == null)
                {
                    preAggTable = baseTable.Clone();
                }

                IDimension dimension = opRight as IDimension;
                string key = Guid.NewGuid().ToString();

                Helpers.AddLevelColumn(dimension.LastLevel, preAggTable, key, tData);
                SqlColumn returnColumn = preAggTable.Columns[key].Clone(preAggTable.FromTable);
                right = returnColumn;
                right.TableName = null;
                preAggTable.Columns.Remove(key);
            }
            else if (opRight is StaticNumber)
            {
                right = SqlColumn.GetConstantColumn(tData.MeasuresLevel, (double)(opRight as StaticNumber));
            }
            else if (opRight is YearDiffFunction || opRight is QuarterDiffFunction || opRight is MonthDiffFunction || opRight is DayDiffFunction || opRight is HourDiffFunction || opRight is MinuteDiffFunction || opRight is SecondDiffFunction)
            {
                if (preAggTable == null)
                {
                    preAggTable = baseTable.Clone();
                }

                preAggTable = ApplyDateDiffFunction(opRight, background, preAggTable, defaultAggregation, tData).ResultTable;
                preAggTable = SqlTable.NestTable(preAggTable);
                SqlColumn returnColumn = preAggTable.Columns.Last;
                right = new SqlColumn(returnColumn.Alias, null, returnColumn.Level);
            }
            else
            {
                throw new InvalidOperationException(opRight.GetType().FullName);
            }

            // The combined column lives at the measures level under a GUID-based name. Its
            // expression joins the two operand columns with this node's operator.
            string calcKey = Helpers.GetQualifiedName(Guid.NewGuid().ToString());
            ILevel level = tData.MeasuresLevel;
            calcColumn = new SqlColumn(calcKey, null, level);
            calcColumn.NumericExpression = new BinaryNumericOperator(op, right, left);
            (calcColumn.NumericExpression as Expression).InParentheses = (arOperator as Data.Calculations.Functions.INumericFunction).WithinParenthesis;
        }

        /// <summary>
        /// Apply
        /// </summary>
        /// <param name="arOperator">The ar operator.</param>
        /// <param name="background">The background.</param>
        /// <param name="baseTable">The base table.</param>
        /// <param name="defaultAggregation">The default aggregation.</param>
        /// <param name="tData">The t data.</param>
        /// <returns></returns>
        public static MeasureTranslationInfo ApplyArithmeticOperator(IAssignable arOperator, ScopeInfoCollection background, SqlTable baseTable, ColumnAggregation defaultAggregation, ITranslationData tData)
        {
            // Table-merging strategy for a whole operator tree. Its leaves are flattened.
            // Constants, dimensions, and measures that GetAsMeasure resolves in single-table mode
            // become columns on one clone of baseTable. Every other leaf is translated into its
            // own table. The tables are then merged, the leaf columns re-resolved in the merged
            // table, and the expression built from them.
            List<IAssignable> operands = GetArithmeticOperands(arOperator);

            SqlTable mainMeasureTable = baseTable.Clone();
            List<SqlTable> otherMeasureTables = new List<SqlTable>();
            Dictionary<IAssignable, SqlColumn> measureColumns = new Dictionary<IAssignable, SqlColumn>();
            bool isSimpleTable = true;

            for (int i = 0; i < operands.Count; i++)
            {
                IMeasure mv = null;

                // GetAsMeasure is tried only in single-table mode. Otherwise measures take the
                // full translation branch below.
                if (tData.IsSingleTable)
                {
                    mv = MeasuredValueTranslator.GetAsMeasure(operands[i]);
                }

                IAssignable measure = operands[i];
                // The key is the operand's expression text, so operands with identical text share
                // a column key. The key is also used to detect a table that was already built.
                string key = (measure as IUalExpression).ToExpression();

                // An operand object already registered is translated only once.
                if (!measureColumns.ContainsKey(measure))
                {
                    if (measure is StaticNumber)
                    {
                        measureColumns.Add(measure, SqlColumn.GetConstantColumn(tData.MeasuresLevel, (double)(measure as StaticNumber)));
                    }
                    else if (mv != null)
                    {
                        AddMeasureColumn(mv, mainMeasureTable, key);
                        measureColumns.Add(measure, mainMeasureTable.Columns[key]);
                    }
                    else if (measure is IDimension)
                    {
                        Helpers.AddLevelColumn((measure as IDimension).LastLevel, mainMeasureTable, key, tData);
                        measureColumns.Add(measure, mainMeasureTable.Columns[key]);
                    }
                    else
                    {
                        // Any operand needing its own table marks the whole result as not simple.
                        isSimpleTable = false;

                        SqlTable resultCalculated = baseTable.Clone();
                        resultCalculated = QueryTranslator.GetMeasureTable(measure, background, baseTable, defaultAggregation, tData).ResultTable;
                        SqlColumn mColumn = resultCalculated.Columns.Last;
                        bool containsMeasureColumn = false;
                        int j = 0;

                        // Scans the other tables' last columns for this key. The loop increments j
                        // past the match before it stops, which is why the lookup below reads
                        // index j - 1.
                        for (; j < otherMeasureTables.Count && !containsMeasureColumn; j++)
                        {
                            SqlColumn c = otherMeasureTables[j].Columns.Last;
                            containsMeasureColumn = (c.Key.ToString() == key);
                        }

                        if (!containsMeasureColumn)
                        {
                            // The measure column is removed and added back under the
                            // expression-text key, so it can be found by key after the union. The
                            // table is nested when it aggregates, so the measure becomes a plain
                            // selectable column.
                            resultCalculated.Columns.RemoveLast();
                            mColumn.Key = key;
                            resultCalculated.Columns.Add(mColumn);
                            if (resultCalculated.Columns.ContainsAggregations)
                            {
                                resultCalculated = SqlTable.NestTable(resultCalculated);
                            }
                            otherMeasureTables.Add(resultCalculated);
                        }
                        else
                        {
                            mColumn = otherMeasureTables[j - 1].Columns.Last;
                        }

                        measureColumns.Add(measure, mColumn);
                    }
                }
            }

            // If the main table received measure columns, it is nested so their aggregates can be
            // referenced. If it did not but other tables exist, the first of them becomes the
            // union base. With only constants and dimensions, the unnested clone is kept.
            if (mainMeasureTable.Columns.ContainsMeasures)
            {
                mainMeasureTable = SqlTable.NestTable(mainMeasureTable);
            }
            else if (otherMeasureTables.Count > 0)
            {
                //the first other measure table becomes the base for the union
                mainMeasureTable = otherMeasureTables[0];
                //and is removed from the list so that it is not unioned twice
                otherMeasureTables.RemoveAt(0);
            }

            // Null constants pad each union branch, so a branch contributes nothing to the other
            // operands' sums.
            mainMeasureTable = UnionAndSumMeasureTables(mainMeasureTable, otherMeasureTables, baseTable, null, null, tData);

            // allMeasures stays true only when every operand is a StaticNumber, that is, when the
            // whole expression is constant.
            bool allMeasures = true;
            for (int i = 0; i < operands.Count; i++)
            {
                if (!(operands[i] is StaticNumber))
                {
                    allMeasures = false;
                    // Union and nesting produce new column objects, so each operand is looked up
                    // again by key in the merged table. The dictionary then points at columns the
                    // outer query can reference.
                    SqlColumn c = measureColumns[operands[i]];
                    c = mainMeasureTable.Columns[c.Key.ToString()];
                    measureColumns[operands[i]] = c;
                }
            }

            // The operand columns are dropped from the select list, so only the computed column is
            // output. The expression built next still references them.
            for (int i = 0; i < operands.Count; i++)
            {
                if (!(operands[i] is StaticNumber))
                {
                    allMeasures = false;
                    SqlColumn c = measureColumns[operands[i]];
                    mainMeasureTable.Columns.Remove(c.Key.ToString());
                }
            }

            // Leaves now map to merged-table columns, as GetArithmeticColumn requires.
            SqlColumn calcColumn = GetArithmeticColumn(measureColumns, arOperator, tData);

            mainMeasureTable.Columns.Add(calcColumn);

            // For an all-constant expression: when base columns exist, the result groups by them.
            // Without base columns, the calculated column moves into the FromTable and is selected
            // by alias, with the select list used as the grouping.
            if (allMeasures)
            {
                if (baseTable.Columns.Count > 0)
                {
                    mainMeasureTable.FillGroupByColumns();
                }
                else
                {
                    mainMeasureTable.FromTable.Columns.Add(calcColumn);
                    mainMeasureTable.Columns.Remove(calcColumn.Key.ToString());
                    mainMeasureTable.Columns.Add(new SqlColumn(calcColumn.Alias, mainMeasureTable.FromTable, calcColumn.Level));
                    mainMeasureTable.GroupBy.AddRange(mainMeasureTable.Columns);
                }
            }

            return new MeasureTranslationInfo(mainMeasureTable) { IsSimpleTable = isSimpleTable };
        }

        #endregion

        #region Measures Implementation

        /// <summary>
        /// Adds the measure column.
        /// </summary>
        /// <param name="measure">The measure.</param>
        /// <param name="table">The table.</param>
        /// <param name="key">The key.</param>
        private static void AddMeasureColumn(IMeasure measure, SqlTable table, string key)
        {
            // Walks from table down the FromTable chain until a base table, adding a column under
            // key at each level. The innermost level reads the measure's BaseColumn aliased to the
            // qualified key, and outer levels reference that alias. The aggregation is then set on
            // the outermost level that aggregates or groups, or on table itself if none does.
            AggregationTypes at = measure.AggregationType;
            string baseColumn = measure.BaseColumn;
            ILevel parentLevel = (measure as IMemberExpression).ParentLevel;

            SqlTable current1 = table, current2 = table;

            string qName = Helpers.GetQualifiedName(key);

            while (current1 != null && !current1.IsBaseTable)
            {
                SqlColumn c;

                // The level directly above the base table reads the physical column. Every higher
                // level selects the alias produced below it.
                if (current1.FromTable == null || current1.FromTable.IsBaseTable)
                {
                    c = new SqlColumn(baseColumn, current1.FromTable, parentLevel);
                    c.Key = key;
                    c.Alias = qName;
                }
                else
                {
                    c = new SqlColumn(qName, current1.FromTable, parentLevel);
                    c.Key = key;
                }

                c.Measure = measure;

                // A key already present at this level is not added again, so a repeated key leaves
                // the existing column in place.
                if (!current1.Columns.Contains(c.Key.ToString()))
                {
                    current1.Columns.Add(c);
                }

                // current2 is fixed at the first table in the walk that aggregates or groups.
                // Example: a plain outer select over a grouped inner query puts the aggregation on
                // the inner query. If no level qualifies, current2 stays as the table passed in.
                if (current2 == table)
                {
                    if (current1.Columns.ContainsAggregations || current1.GroupBy.Count > 0)
                    {
                        current2 = current1;
                    }
                }

                current1 = current1.FromTable;
            }

            SqlColumn newC = current2.Columns[key];

            // Aggregation types not listed here leave the column's aggregation unchanged.
            if (at == AggregationTypes.Sum)
            {
                newC.Aggregation = ColumnAggregation.Sum;
            }
            else if (at == AggregationTypes.Avg)
            {
                newC.Aggregation = ColumnAggregation.Avg;
            }
            else if (at == AggregationTypes.Min)
            {
                newC.Aggregation = ColumnAggregation.Min;
            }
            else if (at == AggregationTypes.Max)
            {
                newC.Aggregation = ColumnAggregation.Max;
            }
            else if (at == AggregationTypes.Count)
            {
                newC.Aggregation = ColumnAggregation.Count;
            }
            else if (at == AggregationTypes.DistinctCount)
            {
                newC.Aggregation = ColumnAggregation.DistinctCount;
            }

            // Regrouping is done after the aggregation is set, so the new measure column is not
            // treated as a grouping column.
            current2.FillGroupByColumns();
        }

        /// <summary>
        /// Applies the aggregation.
        /// </summary>
        /// <param name="slicer">The slicer.</param>
        /// <param name="background">The background.</param>
        /// <param name="measure">The measure.</param>
        /// <param name="baseTable">The base table.</param>
        /// <param name="aggregation">The aggregation.</param>
        /// <param name="tData">The t data.</param>
        /// <returns></returns>
        public static MeasureTranslationInfo ApplyAggregation(ISlicer slicer, ScopeInfoCollection background, IMemberExpression measure, SqlTable baseTable, ColumnAggregation aggregation, ITranslationData tData)
        {
            // Two modes. With a measure, the measure is translated, then re-keyed and given the
            // requested aggregation over the base columns. Without one, the requested aggregation
            // is applied to the slicer's dimension column. Both modes return a table limited to
            // the base table's columns plus the new aggregated column at the measures level.
            SqlTable returnTable;
            MeasureTranslationInfo result;
            if (measure != null)
            {
                result = new MeasureTranslationInfo(null);
                SqlTable table = baseTable.Clone();
                ScopeInfoCollection scope = background;

                if (slicer != null)
                {
                    scope = background.GetWithoutDimension(slicer.Dimensionality);
                    Helpers.AddDimensionColumns(slicer.Dimensionality, table, tData);

                    ScopeInfoCollection sic = new ScopeInfoCollection();
                    sic.Add(new ScopeInfo(slicer));
                    MemberSlicer ms = MemberSlicer.CreateFromMember(measure);
                    throw new NotImplementedException();
                }

                MeasureTranslationInfo measureTranslationData = QueryTranslator.GetMeasureTable(measure, scope, table, aggregation, tData);
                returnTable = measureTranslationData.ResultTable;
                bool isSimpleTable = false;

                // Takes the first measure column of the translated table. Nesting follows when the
                // table computes or already aggregates, so the new aggregation applies on top of
                // that result; the column is then re-fetched by key from the nested table.
                SqlColumn c = returnTable.Columns.GetMeasureColumns()[0];

                if (returnTable.Columns.ContainsCalculatedColumns || c.Aggregation != ColumnAggregation.None)
                {
                    returnTable = SqlTable.NestTable(returnTable);
                    c = returnTable.Columns[c.Key.ToString()];
                }

                // Keeps only the columns whose keys are in the base table, which drops helper
                // columns. The re-keyed measure column is appended back after regrouping.
                returnTable.Columns.KeepKeys(baseTable.Columns);
                // A fresh GUID key and alias keep this aggregate distinct from the measure column
                // it was derived from.
                c.Key = Guid.NewGuid().ToString();
                c.Alias = Helpers.GetQualifiedName(c.Key.ToString());
                c.Aggregation = aggregation;
                c.Level = tData.MeasuresLevel;
                returnTable.FillGroupByColumns();
                returnTable.Columns.Add(c);
                result.ResultTable = returnTable;
                result.IsSimpleTable = isSimpleTable && background.Count == 0;
                return result;
            }
            else
            {
                // In this branch slicer must be non-null, since its Dimensionality is read
                // unconditionally.
                SqlTable table = baseTable.Clone();
                // The clone is nested when a background scope exists, so slicer filtering applies
                // over a subquery.
                if (background.Count > 0)
                {
                    table = SqlTable.NestTable(table);
                }

                SlicerCollection collection = new SlicerCollection();
                collection.Add(slicer);

                Helpers.AddDimensionColumns(slicer.Dimensionality, table, tData);
                SlicerTranslationInfo slicerTranslationData = SlicerTranslator.ApplySlicer(slicer, background, table, tData);

                bool simpleTable = slicerTranslationData.IsSimpleTable;
                returnTable = slicerTranslationData.ResultTable;
                // The slicer's dimension column is cloned against the FromTable. This clone is the
                // value that receives the requested aggregation, such as a count of members.
                SqlColumn c = returnTable.Columns.FindByDimension(slicer.Dimensionality).Clone(returnTable.FromTable);

                if (returnTable.Columns.ContainsCalculatedColumns || returnTable.Columns.ContainsAggregations)
                {
                    returnTable = SqlTable.NestTable(returnTable);
                    c = returnTable.Columns[c.Key.ToString()];
                }
                returnTable.Columns.KeepKeys(baseTable.Columns);
                c.Key = Guid.NewGuid().ToString();
                c.Alias = Helpers.GetQualifiedName(c.Key.ToString());
                c.Aggregation = aggregation;
                c.Level = tData.MeasuresLevel;
                returnTable.FillGroupByColumns();
                returnTable.Columns.Add(c);
                MeasureTranslationInfo result1 = new MeasureTranslationInfo(returnTable);
                // Only a DescendantsSlicer with no background scope counts as simple.
                result1.IsSimpleTable = (slicer is Prism.Libraries.QuestionComposition.Data.Slicers.Selection.DescendantsSlicer) ? background.Count == 0 : false;
                return result1;
            }
        }

        /// <summary>
        ///  Applies the measure.
        /// </summary>
        /// <param name="measure">The measure.</param>
        /// <param name="background">The background.</param>
        /// <param name="baseTable">The base table.</param>
        /// <param name="tData">The t data.</param>
        /// <returns></returns>
        public static MeasureTranslationInfo ApplyMeasure(IAssignable measure, ScopeInfoCollection background, SqlTable baseTable, ITranslationData tData)
        {
            // Groups by the cloned base columns before the measure column is added under a fresh
            // GUID key. The result counts as simple only when there is no background scope.
            SqlTable table = baseTable.Clone();
            table.FillGroupByColumns();
            AddMeasureColumn(measure as IMeasure, table, Guid.NewGuid().ToString());
            return new MeasureTranslationInfo(table) { IsSimpleTable = background.Count == 0 };
        }
        #endregion

        #region Functions Implementation

        /// <summary>
        /// Applies the date diff funcition.
        /// </summary>
        /// <param name="dateDiffFunction">The date diff function.</param>
        /// <param name="background">The background.</param>
        /// <param name="baseTable">The base table.</param>
        /// <param name="defaultAggregation">The default aggregation.</param>
        /// <param name="tData">The t data.</param>
        /// <returns></returns>
        public static MeasureTranslationInfo ApplyDateDiffFunction(IAssignable dateDiffFunction, ScopeInfoCollection background, SqlTable baseTable, ColumnAggregation defaultAggregation, ITranslationData tData)
        {
            // Maps the function class to the time unit passed to DateDiff, for example
            // MonthDiffFunction to Time_Months. Any other class is rejected.
            LevelTypes dateDiffType;

            if (dateDiffFunction is YearDiffFunction)
            {
                dateDiffType = LevelTypes.Time_Years;
            }
            else if (dateDiffFunction is QuarterDiffFunction)
            {
                dateDiffType = LevelTypes.Time_Quarters;
            }
            else if (dateDiffFunction is MonthDiffFunction)
            {
                dateDiffType = LevelTypes.Time_Months;
            }
            else if (dateDiffFunction is DayDiffFunction)
            {
                dateDiffType = LevelTypes.Time_Days;
            }
            else if (dateDiffFunction is HourDiffFunction)
            {
                dateDiffType = LevelTypes.Time_Hours;
            }
            else if (dateDiffFunction is MinuteDiffFunction)
            {
                dateDiffType = LevelTypes.Time_Minutes;
            }
            else if (dateDiffFunction is SecondDiffFunction)
            {
                dateDiffType = LevelTypes.Time_Seconds;
            }
            else
            {
                throw new InvalidOperationException(dateDiffFunction.GetType().FullName);
            }

            // A dimension operand stands for the current member of its last level. Any other
            // operand is cast to IMemberExpression.
            IAssignable dateDiffFirstOperand = (dateDiffFunction as IParameterized).Parameters["Start Member"].Value.AsIAssignable;
            IAssignable dateDiffSecondOperand = (dateDiffFunction as IParameterized).Parameters["End Member"].Value.AsIAssignable;
            IMemberExpression start;
            IMemberExpression end;
            SqlColumn mComp1;
            SqlColumn mComp2;

            if (dateDiffFirstOperand is IDimension)
            {
                start = new CurrentFunction((dateDiffFirstOperand as IDimension).LastLevel);
            }
            else
            {
                start = (IMemberExpression)dateDiffFirstOperand;
            }

            if (dateDiffSecondOperand is IDimension)
            {
                end = new CurrentFunction((dateDiffSecondOperand as IDimension).LastLevel);
            }
            else
            {
                end = (IMemberExpression)dateDiffSecondOperand;
            }

            SqlTable resultTable = baseTable.Clone();
            resultTable = baseTable.Clone();

            // Levels on the copied columns are set to null while the two date columns are built.
            // They are restored from baseTable after both helper passes.
            for (int i = 0; i < resultTable.Columns.Count; i++)
            {
                SqlColumn col = resultTable.Columns[i];
                col.Level = null;
            }

            string colKey;
            colKey = Guid.NewGuid().ToString();
            // Adds the top level of the start member's dimension under a GUID key. For a member
            // other than the current one, ApplyMemberExpression rewrites the table and reports
            // through colKey the key of the column holding that member.
            Helpers.AddLevelColumn(start.ParentDimension.Levels[0], resultTable, colKey, tData);

            if (!(start is CurrentFunction))
            {
                resultTable = MemberExpresionTranslator.ApplyMemberExpression(start, resultTable, tData, out colKey);
            }

            // The column is captured before the cleanup loop removes it from the select list. It
            // stays referenced as the first DateDiff argument.
            mComp1 = resultTable.Columns[colKey];

            SqlColumn col2;
            // Removes every column whose key is not in baseTable. The index steps back after each
            // RemoveAt, so the column shifted into that slot is also checked.
            for (int i = 0; i < resultTable.Columns.Count; i++)
            {
                col2 = resultTable.Columns[i];
                if (!baseTable.Columns.Contains(col2.Key.ToString()))
                {
                    resultTable.Columns.RemoveAt(i);
                    i--;
                }
            }

            colKey = Guid.NewGuid().ToString();
            // The same steps are repeated for the end member on the cleaned table, giving the
            // second DateDiff argument.
            Helpers.AddLevelColumn(end.ParentDimension.Levels[0], resultTable, colKey, tData);

            if (!(end is CurrentFunction))
            {
                resultTable = MemberExpresionTranslator.ApplyMemberExpression(end, resultTable, tData, out colKey);
            }

            mComp2 = resultTable.Columns[colKey];

            for (int i = 0; i < resultTable.Columns.Count; i++)
            {
                SqlColumn col = resultTable.Columns[i];
                if (!baseTable.Columns.Contains(col.Key.ToString()))
                {
                    resultTable.Columns.RemoveAt(i);
                    i--;
                }
            }

            // Restores each surviving base column's original level, which the earlier pass set to
            // null.
            for (int i = 0; i < baseTable.Columns.Count; i++)
            {
                SqlColumn c = baseTable.Columns[i];
                if (resultTable.Columns.Contains(c.Key.ToString()))
                {
                    resultTable.Columns[c.Key.ToString()].Level = c.Level;
                }
            }

            // DateDiff takes its parameters in this order: start column, end column, unit.
            NumericFunction dateDiff = new NumericFunction(NumericFunctionType.DateDiff);
            dateDiff.Parameters.Add(mComp1);
            dateDiff.Parameters.Add(mComp2);
            dateDiff.Parameters.Add(dateDiffType);
            // The result column's level is the last level of the first measure dimension of the
            // start member's data source.
            SqlColumn resultColumn = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), resultTable, (start as IMetadataElement).ParentDataSource.MeasureDimensions[0].LastLevel);
            resultColumn.NumericExpression = dateDiff;
            resultTable.Columns.Add(resultColumn);

            // With None, no aggregation or grouping is added. The recursive arithmetic path nests
            // the table itself afterwards.
            if (defaultAggregation != ColumnAggregation.None)
            {
                resultColumn.Aggregation = defaultAggregation;
                resultTable.FillGroupByColumns();
            }

            return new MeasureTranslationInfo(resultTable) { IsSimpleTable = false };
        }
        #endregion

        #region Complex Implementation

        /// <summary>
        /// Applies the measured value.
        /// </summary>
        /// <param name="measuredValue">The measured value.</param>
        /// <param name="background">The background.</param>
        /// <param name="baseTable">The base table.</param>
        /// <param name="defaultAggregation">The default aggregation.</param>
        /// <param name="tData">The t data.</param>
        /// <returns></returns>
        public static MeasureTranslationInfo ApplyMeasuredValue(IAssignable measuredValue, ScopeInfoCollection background, SqlTable baseTable, ColumnAggregation defaultAggregation, ITranslationData tData)
        {
            // With no members, the bare measure is translated under the background. Otherwise each
            // member becomes a MemberSlicer scope entry whose inner scope holds the background's
            // slicers. Those entries are appended to a copy of the background, and the measure is
            // translated under that enlarged scope. Members that are neither member expressions
            // nor slicers add no scope.
            MeasuredValue mv = measuredValue as MeasuredValue;
            IMemberExpression measure = null;
            // An empty default keeps the Count check valid when the members parameter is
            // unassigned.
            IAssignableEnumerator members = new AssignableCollection();

            if (mv.Parameters["Measured Value Measure"].IsAssigned)
            {
                measure = mv.Parameters["Measured Value Measure"].Value.AsIAssignable as IMemberExpression;
            }

            if (mv.Parameters["Measured Value Members"].IsAssigned)
            {
                members = mv.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
            }

            if (members.Count == 0)
            {
                return QueryTranslator.GetMeasureTable(measure, background, baseTable, defaultAggregation, tData);
            }

            ScopeInfoCollection scopeForBase = new ScopeInfoCollection();

            scopeForBase.AddRange(background);

            SqlTable result = baseTable.Clone();

            for (int i = 0; i < members.Count; i++)
            {
                IAssignable a = members[i];

                if (a is IMemberExpression)
                {
                    a = MemberSlicer.CreateFromMember(a as IMemberExpression);
                }

                if (a is ISlicer)
                {
                    ISlicer slicer = a as ISlicer;
                    ScopeInfo si = new ScopeInfo(slicer);
                    si.Scope.AddRange(background.GetSlicers());
                    scopeForBase.Add(si);
                }
            }

            return QueryTranslator.GetMeasureTable(measure, scopeForBase, result, defaultAggregation, tData);
        }

        /// <summary>
        /// Applies the constant.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <param name="background">The background.</param>
        /// <param name="baseTable">The base table.</param>
        /// <param name="tData">The t data.</param>
        /// <returns></returns>
        public static MeasureTranslationInfo ApplyConstant(StaticNumber number, ScopeInfoCollection background, SqlTable baseTable, ITranslationData tData)
        {
            // When the base table has no columns, the constant goes into the FromTable and the
            // outer query selects it by alias. Otherwise the result groups by the base columns and
            // the constant is appended as the measure.
            SqlTable resultTable = baseTable.Clone();
            SqlColumn resultColumn = SqlColumn.GetConstantColumn(tData.MeasuresLevel, (double)number);

            if (resultTable.Columns.Count == 0)
            {
                resultTable.Columns.Add(new SqlColumn(resultColumn.Alias, resultTable.FromTable, resultColumn.Level));
                resultTable.FromTable.Columns.Add(resultColumn);
            }
            else
            {
                resultTable.FillGroupByColumns();
                resultTable.Columns.Add(resultColumn);
            }

            return new MeasureTranslationInfo(resultTable) { IsSimpleTable = background.Count == 0 };
        }

        /// <summary>
        /// Applies the value if null.
        /// </summary>
        /// <param name="background">The background.</param>
        /// <param name="table">The table.</param>
        /// <param name="value">The value.</param>
        /// <param name="tData">The t data.</param>
        /// <returns></returns>
        public static SqlTable ApplyValueIfNull(ScopeInfoCollection background, SqlTable table, object value, ITranslationData tData)
        {
            // Builds a subquery listing every combination of the non-measure levels of table found
            // in the base data, with a null measure. It unions that with table, sums the measure
            // per group and wraps it in COALESCE with value. Groups that appear in the base data
            // but not in table therefore come out with value instead of missing.
            SqlTable result = tData.GetBaseTable();
            result = SqlTable.NestTable(result);

            result.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());
            // The base table is nested twice, with the intermediate level given a GUID-based
            // qualified name.
            result = SqlTable.NestTable(result);

            ScopeInfoCollection subBackground = new ScopeInfoCollection();

            for (int i = 0; i < background.Count; i++)
            {
                ScopeInfo si = background[i];
                
                if (si.Slicer.GetLevels().Count> 0)
                {
                    subBackground.Add(si);
                }
            }

            result.Columns.Clear();

            SqlTableJoinInfo sti = new SqlTableJoinInfo(table);

            for (int i = 0; i < table.Columns.Count; i++)
            {
                SqlColumn c = table.Columns[i];

                // Only non-measure level columns are copied, under the same keys as in table, so
                // both union branches line up by key.
                if (c.Level != null && c.Level.LevelType != LevelTypes.Measures_Level)
                {
                    Helpers.AddLevelColumn(c.Level, result, c.Key.ToString(), tData);
                }
            }

            SqlTable subResult = table.Clone();

            // When table has no non-measure level columns, result stays empty and the method
            // returns an unchanged clone of table.
            if (result.Columns.Count > 0)
            {
                result.FillGroupByColumns();
                // The null column takes the place of the measure in the padding branch, at the
                // level of table's last column.
                result.Columns.Add(SqlColumn.GetNullColumn(table.Columns.Last.Level));

                subResult.IsNestedQuery = true;
                result.IsNestedQuery = true;
                subResult.UnionWith.Add(result);

                subResult = SqlTable.NestTable(subResult);

                SqlColumn resultMeasureColumn = subResult.Columns.Last;
                subResult.Columns.RemoveLast();

                // Summing per group merges the real row with the null padding row. SQL SUM ignores
                // NULL, so groups that have only padding sum to NULL and are caught by COALESCE.
                resultMeasureColumn.Aggregation = ColumnAggregation.Sum;

                NumericFunction nullMeasureValue = new NumericFunction(NumericFunctionType.Coalesce);
                nullMeasureValue.Parameters.Add(resultMeasureColumn);
                nullMeasureValue.Parameters.Add(new Number(Convert.ToDouble(value)));
                resultMeasureColumn = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), subResult.FromTable, resultMeasureColumn.Level);
                resultMeasureColumn.NumericExpression = nullMeasureValue;
                subResult.Columns.Add(resultMeasureColumn);
                subResult.FillGroupByColumns();
            }

            return subResult;
        }
        #endregion

        /// <summary>
        /// Updates the background.
        /// </summary>
        /// <param name="background">The background.</param>
        /// <param name="measuredValue">The measured value.</param>
        /// <param name="baseTable">The base table.</param>
        /// <returns></returns>
        private static ScopeInfoCollection UpdateBackground(ScopeInfoCollection background, MeasuredValue measuredValue, SqlTable baseTable)
        {
            // Converts the measured value's members into local slicers and removes background
            // entries on the same dimensions that they override. It then gives each local slicer a
            // scope made of the remaining background slicers and descendants of every other
            // base-table dimension. The returned collection lists the remaining background first,
            // then the new entries.
            IAssignableEnumerator members = measuredValue.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
            DimensionReadOnlyCollection baseDimensions = baseTable.Columns.GetDimensions();
            SlicerCollection localSlicers = new SlicerCollection();

            for (int i = 0; i < members.Count; i++)
            {
                IAssignable a = members[i];

                if (a is IMemberExpression)
                {
                    IMemberExpression me = a as IMemberExpression;

                    // An All member or All function is replaced by the first member of the top
                    // level of its dimension. The dimension is taken from a level valid for the
                    // base table, falling back to the last level, before the member is wrapped as
                    // a MemberSlicer.
                    if (a is AllFunction || a is AllMember)
                    {
                        ILevel level = MemberExpresionTranslator.GetValidLevel(me.ParentDimension, baseTable, background);

                        if (level == null)
                        {
                            level = me.ParentDimension.LastLevel;
                        }

                        IDimension d = (level as ILevelExpression).ParentDimension;
                        a = d.Levels[0].Members[0];
                    }

                    a = MemberSlicer.CreateFromMember(a as IMemberExpression);
                }

                ISlicer s = a as ISlicer;

                // Levels are sorted by ordinal, so the last entry is the deepest level the slicer
                // touches.
                LevelReadOnlyCollection levels = s.GetLevels().SortByOrdinal();

                ILevel parentLevel = null;

                if (levels.Count > 0)
                {
                    parentLevel = levels[levels.Count - 1];
                }

                // When the deepest level is ordinal 0, the slicer covers only the top level. It is
                // then replaced by descendants of the last level of its dimension, plus
                // descendants of each distinct but matching dimension among the base-table
                // columns.
                if (parentLevel != null && parentLevel.Ordinal == 0)
                {
                    for (int j = 0; j < baseDimensions.Count; j++)
                    {
                        IDimension d = baseDimensions[j];

                        if (d != s.Dimensionality && Helpers.IsSameDimension(d, s.Dimensionality))
                        {
                            localSlicers.Add(DescendantsSlicer.Create(d.LastLevel));
                        }
                    }

                    localSlicers.Add(DescendantsSlicer.Create(s.Dimensionality.LastLevel));
                }
                else
                {
                    localSlicers.Add(s);
                }
            }

            ScopeInfoCollection remainingScope = new ScopeInfoCollection();

            for (int i = 0; i < background.Count; i++)
            {
                ScopeInfo si = background[i];
                ISlicer s = si.Slicer;

                // A background entry is dropped when a local slicer on the same dimension has
                // levels. It is also dropped when a local member slicer holds exactly one
                // CurrentFunction; that local slicer is then removed as well, leaving the
                // background entry's place empty.
                for (int j = 0; j < localSlicers.Count; j++)
                {
                    ISlicer ls = localSlicers[j];

                    if (ls.Dimensionality == s.Dimensionality)
                    {
                        if (ls.GetLevels().Count > 0)
                        {
                            si = null;
                            break;
                        }
                        else if (ls.GetLevels().Count == 0 && ls is MemberSlicer)
                        {
                            IAssignableEnumerator assignables = (ls as IParameterized).Parameters["Members Of The Same Dimension"].Value.AsReadOnlyDictionary;

                            if (assignables.Count == 1 && assignables[0] is CurrentFunction)
                            {
                                si = null;
                                localSlicers.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }

                if (si != null)
                {
                    remainingScope.Add(si);
                }
            }

            ScopeInfoCollection updatedBackground = new ScopeInfoCollection();

            // Any remaining member slicer whose only member is a CurrentFunction is removed. The
            // index steps back, so the next slicer is still checked.
            for (int i = 0; i < localSlicers.Count; i++)
            {
                ISlicer s = localSlicers[i];

                if (s.GetLevels().Count == 0 && s is MemberSlicer)
                {
                    IAssignableEnumerator assignables = (s as IParameterized).Parameters["Members Of The Same Dimension"].Value.AsReadOnlyDictionary;

                    if (assignables.Count == 1 && assignables[0] is CurrentFunction)
                    {
                        localSlicers.RemoveAt(i);
                        i--;
                    }
                }
            }

            for (int i = 0; i < localSlicers.Count; i++)
            {
                // Scope entries are de-duplicated by UniqueID. A base-table dimension not yet in
                // scope, and not the slicer's own, is added as descendants of its last level.
                ScopeInfo si = new ScopeInfo(localSlicers[i]);

                for (int j = 0; j < remainingScope.Count; j++)
                {
                    ISlicer s = remainingScope[j].Slicer;

                    if (s.Dimensionality != si.Slicer.Dimensionality)
                    {
                        if (!si.Scope.Contains(s.UniqueID))
                        {
                            si.Scope.Add(s);
                        }
                    }
                }

                for (int j = 0; j < baseTable.Columns.Count; j++)
                {
                    SqlColumn c = baseTable.Columns[j];

                    if (c.Level != null)
                    {
                        if (!si.Scope.Dimensions.Contains((c.Level as ILevelExpression).ParentDimension))
                        {
                            if (si.Slicer.Dimensionality != (c.Level as ILevelExpression).ParentDimension)
                            {
                                si.Scope.Add(DescendantsSlicer.Create((c.Level as ILevelExpression).ParentDimension.LastLevel));
                            }
                        }
                    }
                }

                updatedBackground.Add(si);
            }


            ScopeInfoCollection translatorArgument = new ScopeInfoCollection();
            translatorArgument.AddRange(remainingScope);
            translatorArgument.AddRange(updatedBackground);
            return translatorArgument;
        }

        /// <summary>
        /// Gets the measures table.
        /// </summary>
        /// <param name="measuresSlicer">The measures slicer.</param>
        /// <param name="background">The background.</param>
        /// <param name="baseTable">The base table.</param>
        /// <param name="tData">The t data.</param>
        /// <returns></returns>
        private static MeasureTranslationInfo GetMeasuresTable(ISlicer measuresSlicer, ScopeInfoCollection background, SqlTable baseTable, ITranslationData tData)
        {
            // Translates each measure of the slicer. Simple ones are chained into one main table,
            // with the background scope applied only when that table is first created. The rest
            // get separate formula tables. The parts are then merged with
            // UnionAndSumMeasureTables, and the measure columns are reordered to match the
            // slicer's member order.
            if (measuresSlicer == null)
            {
                throw new ArgumentNullException("measuresSlicer");
            }

            if (!((IValidatable)measuresSlicer).IsValid)
            {
                throw new ArgumentException("Measures slicer is invalid.");
            }

            // A null background is treated as an empty scope.
            if (background == null)
            {
                background = new ScopeInfoCollection();
            }

            MeasureTranslationInfo tResult = new MeasureTranslationInfo(tData.GetBaseTable());
            IAssignableEnumerator measures = (measuresSlicer as IParameterized).Parameters["Members Of The Same Dimension"].Value.AsReadOnlyDictionary;
            SqlTable mainTable = null;
            List<SqlTable> otherMeasuresTables = new List<SqlTable>();

            for (int i = 0; i < measures.Count; i++)
            {
                IAssignable measure = measures[i];
                IMemberExpression me = measure as IMemberExpression;
                IMeasure mv = null;

                // GetAsMeasure is tried only in single-table mode. Where it resolves, the
                // underlying measure replaces the member.
                if (tData.IsSingleTable)
                {
                    mv = MeasuredValueTranslator.GetAsMeasure(me);
                }

                if (mv != null)
                {
                    me = mv;
                }

                // A trial translation with no scope classifies the measure. Its result is
                // discarded for simple measures and recomputed with the background for formulas.
                MeasureTranslationInfo mti = QueryTranslator.GetMeasureTable(me, null, baseTable, ColumnAggregation.Sum, tData);
                // && binds tighter than ||, so a measure counts as simple if the trial is simple,
                // or if the data source is not multi-table and the member resolves to a stored
                // measure.
                if (mti.IsSimpleTable || !(measuresSlicer as IMetadataElement).ParentDataSource.ISMultiTable && MeasuredValueTranslator.GetAsMeasure(me) != null)
                {
                    tResult.Measures.Add(measure as IMemberExpression);
                    if (mainTable == null)
                    {
                        mainTable = QueryTranslator.GetMeasureTable(me, background, baseTable, ColumnAggregation.Sum, tData).ResultTable;
                    }
                    else
                    {
                        mainTable = QueryTranslator.GetMeasureTable(me, null, mainTable, ColumnAggregation.Sum, tData).ResultTable;
                    }

                    // The column just appended is remembered, so the final reordering can find it
                    // by key in the merged result.
                    tResult.OrderedColumns.Add(mainTable.Columns.Last);
                }
                else
                {
                    mti = QueryTranslator.GetMeasureTable(me, background, baseTable, ColumnAggregation.Sum, tData);

                    tResult.Formulas.Add(measure as IMemberExpression);
                    tResult.OrderedColumns.Add(mti.ResultTable.Columns.Last);
                    otherMeasuresTables.Add(mti.ResultTable);
                }
            }

            // There are three outcomes: only simple measures, at least one formula, or no measures
            // at all, which throws.
            if (otherMeasuresTables.Count == 0 && mainTable != null)
            {
                tResult.ResultTable = mainTable;
                tResult.IsSimpleTable = true;
                tResult.MeasureTable = mainTable;
            }
            else if (otherMeasuresTables.Count > 0)
            {
                SqlTable result;

                if (mainTable != null)
                {
                    result = mainTable;
                    tResult.MeasureTable = mainTable;
                    tResult.FormulaTables.AddRange(otherMeasuresTables);
                }
                else
                {
                    tResult.FormulaTables.AddRange(otherMeasuresTables);
                    // Without a main table, the first formula table becomes the union base and is
                    // removed from the list so it is not unioned twice. It stays listed in
                    // FormulaTables.
                    result = otherMeasuresTables[0];
                    otherMeasuresTables.RemoveAt(0);
                }

                tResult.ResultTable = UnionAndSumMeasureTables(result, otherMeasuresTables, baseTable, null, null, tData);
            }
            else
            {
                throw new InvalidOperationException("No complex/simple tables found.");
            }


            SqlColumnCollection newColumns = new SqlColumnCollection();

            // Every remembered column key must exist in the result. Measures are then removed and
            // added back in slicer order, so they follow the non-measure columns.
            for (int i = 0; i < tResult.OrderedColumns.Count; i++)
            {
                SqlColumn c = tResult.OrderedColumns[i];
                if (!tResult.ResultTable.Columns.Contains(c.Key.ToString()))
                {
                    throw new InvalidOperationException("Cannot find measure for ordering.");
                }

                SqlColumn mc = tResult.ResultTable.Columns[c.Key.ToString()];
                newColumns.Add(mc);
            }
            tResult.ResultTable.Columns.RemoveMeasures();
            tResult.ResultTable.Columns.AddRange(newColumns);

            return tResult;
        }

        /// <summary>
        /// Unions the and sum measure tables.
        /// </summary>
        /// <param name="firstTable">The first table.</param>
        /// <param name="unionTables">The union tables.</param>
        /// <param name="baseTable">The base table.</param>
        /// <param name="firstConstantValue">The first constant value.</param>
        /// <param name="secondConstantValue">The second constant value.</param>
        /// <param name="tData">The t data.</param>
        /// <returns></returns>
        public static SqlTable UnionAndSumMeasureTables(SqlTable firstTable, List<SqlTable> unionTables, SqlTable baseTable, object firstConstantValue, object secondConstantValue, ITranslationData tData)
        {
            // Unions tables that each carry one measure into one row layout: the first table's
            // measures followed by one slot per union table. Example, with first measure M and
            // union tables A and B: the first branch selects dims, M, k, k; branch A selects dims,
            // k, A, s; branch B selects dims, k, s, B. Here k is firstConstantValue and s is
            // secondConstantValue. The outer query sums the measure slots per group.
            SqlTable result = firstTable.Clone();

            // Only when base columns exist, CrossjoinOverride may replace result through its out
            // parameter. A true return marks a join, and the joined table is then nested.
            if (baseTable.Columns.Count > 0 && Helpers.CrossjoinOverride(baseTable, result, tData, out result))//join
            {
                result = SqlTable.NestTable(result);
            }

            // The first table's measure count decides how many leading constant slots each union
            // branch needs.
            SqlColumnCollection measureColumns = firstTable.Columns.GetMeasureColumns();
            result.IsNestedQuery = true;

            for (int i = 0; i < unionTables.Count; i++)
            {
                SqlTable current = unionTables[i].Clone();
                SqlColumn measureColumn = current.Columns.Last;
                SqlColumn constantColumn = SqlColumn.GetConstantColumn(tData.MeasuresLevel, firstConstantValue);
                // The padding constant takes the union table's measure key, so after nesting the
                // summed slot is found by that key.
                constantColumn.Key = measureColumn.Key;

                result.Columns.Add(constantColumn);

                // The branch's measure is removed and added back after the padding, so it lands in
                // its own slot.
                current.Columns.RemoveLast();

                for (int j = 0; j < measureColumns.Count; j++)
                {
                    current.Columns.Add(SqlColumn.GetConstantColumn(tData.MeasuresLevel, firstConstantValue));
                }

                for (int j = 0; j < i; j++)
                {
                    current.Columns.Add(SqlColumn.GetConstantColumn(tData.MeasuresLevel, secondConstantValue));
                }

                current.Columns.Add(measureColumn);

                for (int j = i + 1; j < unionTables.Count; j++)
                {
                    current.Columns.Add(SqlColumn.GetConstantColumn(tData.MeasuresLevel, secondConstantValue));
                }

                if (baseTable.Columns.Count > 0)
                {
                    // The return value is ignored here; only the possibly replaced table from the
                    // out parameter is used.
                    Helpers.CrossjoinOverride(baseTable, current, tData, out current);
                }
                current.IsNestedQuery = true;
                result.UnionWith.Add(current);
            }

            // With no union tables, result is returned without summing, changed only by the
            // optional crossjoin.
            if (result.UnionWith.Count > 0)
            {
                result = SqlTable.NestTable(result);

                for (int i = 0; i < result.Columns.Count; i++)
                {
                    SqlColumn c = result.Columns[i];

                    // Measure-level slots are summed and all other columns become the grouping.
                    // Per group, each slot therefore combines its own branch's value with the
                    // other branches' padding constants.
                    if (c.Level != null && c.Level.LevelType == LevelTypes.Measures_Level)
                    {
                        c.Aggregation = ColumnAggregation.Sum;
                    }
                    else
                    {
                        result.GroupBy.Add(c);
                    }
                }
            }

            return result;
        }
    }
}
