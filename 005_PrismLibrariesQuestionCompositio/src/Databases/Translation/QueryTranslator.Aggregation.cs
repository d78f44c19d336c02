/*
 * Maps aggregation functions and arithmetic formulas onto the SQL table model used to build
 * queries. GetAggregation sorts a function into a ColumnAggregation and pulls out what it ranges
 * over (a slicer) and what it aggregates (a numeric expression). GetMeasure uses that result to
 * decide whether a measure can stand as one calculated member, wrapping a bare function in one and
 * checking it again. The flattening helpers break operator trees into their leaf operands, and
 * GetMinimalMeasuresCollection also removes duplicates by expression text. OptimizeAggregatedTable
 * pushes column aggregations down a table's FromTable chain to base columns, and
 * ApplyBinaryFundamental joins two applied operands into one computed column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common.Resources;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Translates a parameterized expression into a set of executable script statements.
    /// </summary>
    public abstract partial class QueryTranslator
    {
        #region Method Region(s)

        /// <summary>
        /// Returns the ColumnAggregation and, out an ISlicer if one exists, the aggregation as it is defined by the given aggregation function
        /// </summary>
        /// <param name="aggregation"></param>
        /// <param name="slicer"></param>
        /// <param name="numericExpression"></param>
        /// <returns></returns>
        private static ColumnAggregation GetAggregation(IAssignable aggregation, out ISlicer slicer, out Data.Calculations.INumericExpression numericExpression)
        {
            // Both outs start null and stay null on any path that sets neither, including an
            // unrecognised aggregation type or an unassigned "Of" parameter.
            slicer = null;
            numericExpression = null;

            // The function types are tested in order and the first match wins. Each branch reads
            // the same two parameters, "Of" and "Function Context", with the same rules, and
            // differs only in the ColumnAggregation it returns.
            if (aggregation is SumFunction)
            {
                IParameterized fnSum = aggregation as IParameterized;
                // With both parameters assigned, "Of" fills only the slicer and "Function Context"
                // fills only the numeric expression. For example, a sum with a dimension as "Of"
                // and a member as context yields a DescendantsSlicer over that dimension's last
                // level plus a MeasuredValue built from the member.
                if (fnSum.Parameters["Of"].IsAssigned && fnSum.Parameters["Function Context"].IsAssigned)
                {
                    IAssignable of = fnSum.Parameters["Of"].Value.AsIAssignable;
                    // A dimension becomes the descendants of its last level, so the aggregate
                    // ranges over its finest members. The type tests run in this order, so an
                    // object matching several interfaces takes the first branch. A numeric
                    // expression given as "Of" leaves slicer null here.
                    if(of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if(of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if(of is IMemberExpression)
                        slicer = MemberSlicer.CreateFromMember(of as IMemberExpression);

                    // A context that is neither a member expression nor a numeric expression
                    // leaves numericExpression null.
                    IAssignable context = fnSum.Parameters["Function Context"].Value.AsIAssignable;
                    if (context is IMemberExpression) //if user chose a measure to summate
                        numericExpression = MeasuredValue.CreateFromMember(context as IMemberExpression);
                    else if (context is Data.Calculations.INumericExpression)
                        numericExpression = context as Data.Calculations.INumericExpression;
                }
                else if (fnSum.Parameters["Of"].IsAssigned && !(fnSum.Parameters["Function Context"].IsAssigned))
                {
                    // With only "Of" assigned, a member or numeric expression becomes the value to
                    // aggregate rather than a slicer, so slicer stays null for those two kinds. A
                    // dimension or a slicer still fills only slicer.
                    IAssignable of = fnSum.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        numericExpression = MeasuredValue.CreateFromMember(of as IMemberExpression);
                    else if (of is Data.Calculations.INumericExpression)
                        numericExpression = of as Data.Calculations.INumericExpression;
                }
                // Sum is returned even when neither parameter was assigned, so a result other than
                // None does not mean either out was set.
                return ColumnAggregation.Sum;
            }
            else if (aggregation is AvgFunction)
            {
                // Parameters are handled exactly as in the sum branch; only the returned
                // aggregation differs.
                IParameterized fnAvg = aggregation as IParameterized;
                if (fnAvg.Parameters["Of"].IsAssigned && fnAvg.Parameters["Function Context"].IsAssigned)
                {
                    IAssignable of = fnAvg.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        slicer = MemberSlicer.CreateFromMember(of as IMemberExpression);

                    IAssignable context = fnAvg.Parameters["Function Context"].Value.AsIAssignable;
                    if (context is IMemberExpression) //if user chose a measure to summate
                        numericExpression = MeasuredValue.CreateFromMember(context as IMemberExpression);
                    else if (context is Data.Calculations.INumericExpression)
                        numericExpression = context as Data.Calculations.INumericExpression;
                }
                else if (fnAvg.Parameters["Of"].IsAssigned && !(fnAvg.Parameters["Function Context"].IsAssigned))
                {
                    IAssignable of = fnAvg.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        numericExpression = MeasuredValue.CreateFromMember(of as IMemberExpression);
                    else if (of is Data.Calculations.INumericExpression)
                        numericExpression = of as Data.Calculations.INumericExpression;
                }
                // Avg columns are later skipped by OptimizeAggregatedTable, so this aggregation is
                // never pushed down to a base column.
                return ColumnAggregation.Avg;
            }
            else if (aggregation is MinFunction)
            {
                IParameterized fnMin = aggregation as IParameterized;
                if (fnMin.Parameters["Of"].IsAssigned && fnMin.Parameters["Function Context"].IsAssigned)
                {
                    IAssignable of = fnMin.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        slicer = MemberSlicer.CreateFromMember(of as IMemberExpression);

                    IAssignable context = fnMin.Parameters["Function Context"].Value.AsIAssignable;
                    if (context is IMemberExpression) //if user chose a measure to summate
                        numericExpression = MeasuredValue.CreateFromMember(context as IMemberExpression);
                    else if (context is Data.Calculations.INumericExpression)
                        numericExpression = context as Data.Calculations.INumericExpression;
                }
                else if (fnMin.Parameters["Of"].IsAssigned && !(fnMin.Parameters["Function Context"].IsAssigned))
                {
                    IAssignable of = fnMin.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        numericExpression = MeasuredValue.CreateFromMember(of as IMemberExpression);
                    else if (of is Data.Calculations.INumericExpression)
                        numericExpression = of as Data.Calculations.INumericExpression;
                }
                return ColumnAggregation.Min;
            }
            else if (aggregation is MaxFunction)
            {
                IParameterized fnMax = aggregation as IParameterized;
                if (fnMax.Parameters["Of"].IsAssigned && fnMax.Parameters["Function Context"].IsAssigned)
                {
                    IAssignable of = fnMax.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        slicer = MemberSlicer.CreateFromMember(of as IMemberExpression);

                    IAssignable context = fnMax.Parameters["Function Context"].Value.AsIAssignable;
                    if (context is IMemberExpression) //if user chose a measure to summate
                        numericExpression = MeasuredValue.CreateFromMember(context as IMemberExpression);
                    else if (context is Data.Calculations.INumericExpression)
                        numericExpression = context as Data.Calculations.INumericExpression;
                }
                else if (fnMax.Parameters["Of"].IsAssigned && !(fnMax.Parameters["Function Context"].IsAssigned))
                {
                    IAssignable of = fnMax.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        numericExpression = MeasuredValue.CreateFromMember(of as IMemberExpression);
                    else if (of is Data.Calculations.INumericExpression)
                        numericExpression = of as Data.Calculations.INumericExpression;
                }
                return ColumnAggregation.Max;
            }
            else if (aggregation is CountDupFunction)
            {
                IParameterized fnCountDup = aggregation as IParameterized;
                if (fnCountDup.Parameters["Of"].IsAssigned && fnCountDup.Parameters["Function Context"].IsAssigned)
                {
                    IAssignable of = fnCountDup.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        slicer = MemberSlicer.CreateFromMember(of as IMemberExpression);

                    IAssignable context = fnCountDup.Parameters["Function Context"].Value.AsIAssignable;
                    if (context is IMemberExpression) //if user chose a measure to summate
                        numericExpression = MeasuredValue.CreateFromMember(context as IMemberExpression);
                    else if (context is Data.Calculations.INumericExpression)
                        numericExpression = context as Data.Calculations.INumericExpression;
                }
                else if (fnCountDup.Parameters["Of"].IsAssigned && !(fnCountDup.Parameters["Function Context"].IsAssigned))
                {
                    IAssignable of = fnCountDup.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        numericExpression = MeasuredValue.CreateFromMember(of as IMemberExpression);
                    else if (of is Data.Calculations.INumericExpression)
                        numericExpression = of as Data.Calculations.INumericExpression;
                }
                // A CountDupFunction maps to the plain Count aggregation, which
                // OptimizeAggregatedTable also leaves in place.
                return ColumnAggregation.Count;
            }
            else if (aggregation is DistinctCountFunction || aggregation is CountFunction)
            {
                // DistinctCountFunction and CountFunction share this branch, so both come back as
                // DistinctCount.
                IParameterized fnCount = aggregation as IParameterized;
                if (fnCount.Parameters["Of"].IsAssigned && fnCount.Parameters["Function Context"].IsAssigned)
                {
                    IAssignable of = fnCount.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        slicer = MemberSlicer.CreateFromMember(of as IMemberExpression);

                    IAssignable context = fnCount.Parameters["Function Context"].Value.AsIAssignable;
                    if (context is IMemberExpression) //if user chose a measure to summate
                        numericExpression = MeasuredValue.CreateFromMember(context as IMemberExpression);
                    else if (context is Data.Calculations.INumericExpression)
                        numericExpression = context as Data.Calculations.INumericExpression;
                }
                else if (fnCount.Parameters["Of"].IsAssigned && !(fnCount.Parameters["Function Context"].IsAssigned))
                {
                    IAssignable of = fnCount.Parameters["Of"].Value.AsIAssignable;
                    if (of is IDimension)
                        slicer = DescendantsSlicer.Create((of as IDimension).LastLevel);
                    else if (of is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                        slicer = of as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
                    else if (of is IMemberExpression)
                        numericExpression = MeasuredValue.CreateFromMember(of as IMemberExpression);
                    else if (of is Data.Calculations.INumericExpression)
                        numericExpression = of as Data.Calculations.INumericExpression;
                }
                return ColumnAggregation.DistinctCount;
            }
            else
                return ColumnAggregation.None;
        }

        /// <summary>
        /// Returns a calculated member (if it is aggregated on its own) that can be slotted into a cube's existing measure hierarchy at translation-time, where measures can be acquired by <see cref="QueryTranslator.GetFromTable"/>
        /// </summary>
        /// <param name="measure"></param>
        /// <param name="tData"></param>
        /// <returns></returns>
        private static IMemberExpression GetMeasure(IAssignable measure, ITranslationData tData)
        {
            //if the member is an IMeasure then it is a basal part of the data structure and can be returned as is:
            if (measure is IMeasure)
                return measure as IMeasure;
            //if the member is a formula composed of aggregated measures, then it may also be returned as is:
            if (measure is CalculatedMember)
            {
                // A calculated member is returned as is only when its formula root is a recognised
                // aggregation function that ranges over a dimension (a DescendantsSlicer) with no
                // separate value, such as Sum with just a dimension as "Of".
                CalculationFormula form = (measure as CalculatedMember).EvaluatedFormula;
                ISlicer unused;
                Data.Calculations.INumericExpression unused1;
                // The formula root is sorted like any function. A root that is not one of the
                // recognised aggregation functions gives None and fails the test below.
                ColumnAggregation aggregation = GetAggregation(form.NumericExpressionRootObject as IAssignable, out unused, out unused1);
                if (aggregation != ColumnAggregation.None && unused is DescendantsSlicer && unused1 == null)
                    return measure as CalculatedMember;
            }
            //otherwise, we get down to real work:
            if (measure is SumFunction || measure is AvgFunction || measure is CountFunction || measure is CountDupFunction ||
                measure is MaxFunction || measure is MinFunction || measure is DistinctCountFunction)
            {
                // A bare aggregation function is wrapped in an unnamed calculated member on the
                // measures level and sent back through this method. Whether it is returned depends
                // on the calculated-member test above; if that test fails, the recursive call
                // reaches the final null.
                CalculationFormula formula = new CalculationFormula(tData.MeasuresLevel.ParentDimension, "", (Data.Calculations.INumericExpression)measure);
                return GetMeasure(new CalculatedMember(tData.MeasuresLevel, "") { Formula = formula }, tData);
            }

            // Any other input gives null, which the caller must handle.
            return null;
        }

        /// <summary>
        /// Drills down into the given measures collection, breaking any found binary operators into their operand(s) and adding the reduction to a new collection used for querying
        /// </summary>
        /// <param name="measures"></param>
        /// <param name="measuresCol"></param>
        private static void GetMinimalMeasuresCollection(IAssignableEnumerator measures, Dictionary<string, IAssignable> measuresCol)
        {
            // Each entry is reduced recursively. Results build up in measuresCol, which the caller
            // owns and may fill in advance, and keys already present are not added again.
            for (int i = 0; i < measures.Count; i++)
            {
                IAssignable measure = measures[i];
                // A calculated member with no ValueIfNull is replaced by its formula root; one
                // with a ValueIfNull is not expanded here. A MeasuredValue with no members
                // assigned reduces to its measure.
                if (measure is CalculatedMember && (measure as CalculatedMember).ValueIfNull == null)
                    GetMinimalMeasuresCollection(new AssignableCollection() { ((measure as CalculatedMember).EvaluatedFormula.NumericExpressionRootObject as IAssignable) }, measuresCol);
                else if (measure is MeasuredValue && !((measure as MeasuredValue).Parameters["Measured Value Members"].IsAssigned))
                    GetMinimalMeasuresCollection(new AssignableCollection() { (measure as MeasuredValue).Parameters["Measured Value Measure"].Value.AsIAssignable }, measuresCol);

                else if (!(measure is StaticNumber))
                {
                    // Static numbers never reach measuresCol. Anything else is split if
                    // GetNumericOperator sees an operator and kept as a leaf otherwise.
                    IAssignable operand1, operand2;
                    NumericOperator optr = GetNumericOperator(measure, out operand1, out operand2);
                    if (optr == NumericOperator.NotAnOperator)
                    {
                        // The key is the expression's text, so equal expressions collapse into one
                        // entry and the first one seen is kept. For (a + b) * a, the collection
                        // gains a and b once each.
                        string guid = (measure as IUalExpression).ToExpression();
                        if (!measuresCol.ContainsKey(guid))
                        {
                            measuresCol.Add(guid, measure);
                        }
                    }
                    else //it's an operator
                    {
                        // Each operand is recursed through its own one-item collection, so nested
                        // operators, calculated members and measured values inside it are reduced
                        // the same way.
                        AssignableCollection op1Col = new AssignableCollection();
                        op1Col.Add(operand1);
                        GetMinimalMeasuresCollection(op1Col, measuresCol);

                        AssignableCollection op2Col = new AssignableCollection();
                        op2Col.Add(operand2);
                        GetMinimalMeasuresCollection(op2Col, measuresCol);
                    }
                }
            }
        }

        /// <summary>
        /// Decomposes a scripted arithmetic operation into its separate operands (until none remain, i.e. the operands are atomic)
        /// </summary>
        /// <param name="arOperator"></param>
        /// <returns></returns>
        private static List<IAssignable> GetArithmeticOperands(IAssignable arOperator)
        {
            // Leaves come out in left-to-right order with duplicates kept: (a - b) / c gives a, b,
            // c. A non-operator input gives a one-item list holding itself.
            List<IAssignable> operands = new List<IAssignable>();
            IAssignable operand1, operand2;
            NumericOperator optr = GetNumericOperator(arOperator, out operand1, out operand2);
            if (optr != NumericOperator.NotAnOperator)
            {
                operands.AddRange(GetArithmeticOperands(operand1));
                operands.AddRange(GetArithmeticOperands(operand2));
            }
            else
                operands.Add(arOperator);
            return operands;
        }

        /// <summary>
        /// Flattens each entry that is a plus, minus, divide or multiply operator into its leaves,
        /// keeping order, duplicates and static numbers. For a list holding a * (b + 2) and c, the
        /// result is a, b, 2, c. Unlike GetArithmeticOperands, only these four operator classes are
        /// split.
        /// </summary>
        private static IAssignableEnumerator GetBasicExpressions(IAssignableEnumerator expressions)
        {
            AssignableCollection retVal = new AssignableCollection();
            for (int i = 0; i < expressions.Count; i++)
            {
                IAssignable expression = expressions[i];
                if ((expression is PlusOperator) ||
                    (expression is MinusOperator) ||
                    (expression is DivideOperator) ||
                    (expression is MultiplyOperator))
                {
                    IAssignable operand1, operand2;
                    // The operator kind returned here is not needed; only the two operands are
                    // used.
                    GetNumericOperator(expression, out operand1, out operand2);
                    IAssignableEnumerator retEnum = GetBasicExpressions(
                        new AssignableCollection() { operand1, operand2 });
                    for (int j = 0; j < retEnum.Count; j++)
                        retVal.Add(retEnum[j]);
                }
                else
                    retVal.Add(expression);
            }
            return retVal;
        }

        /// <summary>
        /// Member expressions pass through unchanged. A numeric expression is wrapped in a
        /// calculated member on the measures level, using the expression's UniqueID and an empty
        /// name, so it can go where a member is expected. Any other input returns null.
        /// </summary>
        private static IMemberExpression GetMemberExpression(IAssignable assignable, ITranslationData tData)
        {
            if (assignable is IMemberExpression)
                return assignable as IMemberExpression;
            else if (assignable is Data.Calculations.INumericExpression)
            {
                CalculatedMember expHolder = new CalculatedMember(tData.MeasuresLevel, assignable.UniqueID, "");
                CalculationFormula formula = new CalculationFormula(tData.MeasuresLevel.ParentDimension, "", assignable as Data.Calculations.INumericExpression);
                expHolder.Formula = formula;
                return expHolder;
            }
            return null;
        }

        /// <summary>
        /// For each aggregated column, carries the column down the table's FromTable chain. Where
        /// that chain ends at a many-to-many join path, the aggregation moves onto the matching
        /// base column. Columns aggregated as None, Avg or Count are skipped, so this acts on Sum,
        /// Min, Max, DistinctCount and any other kind.
        /// </summary>
        private static void OptimizeAggregatedTable(SqlTable table)
        {
            //translate the function aggregation into coded aggregation:
            for (int i = 0; i < table.Columns.Count; i++)
            {
                SqlColumn column = table.Columns[i];

                if (column.Aggregation != ColumnAggregation.None &&
                    column.Aggregation!= ColumnAggregation.Avg &&
                    column.Aggregation!= ColumnAggregation.Count)
                {
                    SqlColumn runner = column;
                    SqlTable tRunner = table;
                    // The walk stops at the last table before a base table, or at the end of the
                    // chain. tRunner ends on that table and runner on the column there that
                    // carries the same name.
                    while (tRunner.FromTable != null && !tRunner.FromTable.IsBaseTable)
                    {
                        tRunner = tRunner.FromTable;
                        SqlColumn oldRunner = runner;

                        //Carry the column all the way through the join path so that it is available at the primary table:
                        runner = tRunner.Columns.FindByAlias(runner.Name);
                        // When a lower table lacks the column, a copy with the same name, level
                        // and Key is added. Each table on the way then exposes it, and the Key can
                        // be used below to find the base column.
                        if (runner == null)
                        {
                            runner = new SqlColumn(oldRunner.Name, tRunner, oldRunner.Level);
                            runner.Key = oldRunner.Key;
                            tRunner.Columns.Add(runner);
                        }
                    }

                    List<ISqlTableJoinInfo> joins;
                    // The join list output is not used; only the returned table list is walked.
                    List<ISqlTable> sortedTables = tRunner.GetSortedJoinPath(out joins);
                    // Only join paths with more than one table, on a many-to-many table, are
                    // rewritten. Otherwise the columns added by the walk above stay, but no
                    // aggregation moves.
                    if (sortedTables.Count > 1 && tRunner.IsManyToMany)
                    {
                        //Walking the join path, we carry the column's aggregation over to its base column:
                        for (int j = 0; j < sortedTables.Count; j++)
                        {
                            SqlTable nextTable = (SqlTable)sortedTables[j];
                            // Tables are matched by name against the table of the column the walk
                            // reached. That table must hold a column keyed by the original
                            // column's Key, or the method throws.
                            if (nextTable.Name == runner.TableName)
                            {
                                if (!nextTable.Columns.Contains(column.Key.ToString()))
                                {
                                    throw new InvalidOperationException("Cannot find base column for optimized aggregation.");
                                }
                                // From here runner is the base column, and it is this column that
                                // takes the aggregation.
                                runner = nextTable.Columns[column.Key.ToString()];

                                // DistinctCount is not copied onto the base column, but the
                                // group-by columns of the matched table are still rebuilt.
                                if (column.Aggregation != ColumnAggregation.DistinctCount)
                                {
                                    runner.Aggregation =
                                        column.Aggregation;
                                }
                                nextTable.FillGroupByColumns();
                            }
                        }
                    }
                }
            }
        }

        #endregion Method Region(s)

        /// <summary>
        /// Applies the first two fundamentals to the table as columns and replaces them with one
        /// computed column holding their binary operation. The array must hold at least two
        /// entries, and any beyond the second are ignored. The result, also returned through
        /// baseColumn, is a null column on the measures level whose NumericExpression is the
        /// operator.
        /// </summary>
        private static void ApplyBinaryFundamental(IAssignable[] fundamentals, NumericOperator op, bool inParenthesis, SqlTable table, out SqlColumn baseColumn, ITranslationData tData)
        {
            //Apply both operands of the operation to the given table:
            SqlColumn operand1;
            // The operands are applied in array order, each through ApplyFundamental, which hands
            // back the column it produced.
            ApplyFundamental(fundamentals[0], table, out operand1, tData);
            SqlColumn operand2;
            ApplyFundamental(fundamentals[1], table, out operand2, tData);

            //We remove the operand columns so that they do not obstruct subsequent copy-operations within the
            //query:
            table.Columns.Remove(operand1.Key.ToString());
            table.Columns.Remove(operand2.Key.ToString());

            //Set up the operation that's going to make up the phrase in question:
            BinaryNumericOperator binOp = new BinaryNumericOperator(op, operand2, operand1);
            // The operator receives operand2 before operand1, the reverse of the order they were
            // applied in. The inParenthesis flag is passed through unchanged.
            binOp.InParentheses = inParenthesis;

            //We return the readied base column:
            baseColumn = SqlColumn.GetNullColumn(tData.MeasuresLevel);
            // After the removals above, the operand columns can be reached from the table only
            // through binOp on this column.
            baseColumn.NumericExpression = binOp;

            //Add the base column to the table:
            table.Columns.Add(baseColumn);
        }
    }
}
