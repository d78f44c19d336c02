/*
 * Translates measure-style expressions into SQL table descriptions and decides how each expression
 * may be translated. GetMeasureTable switches on the runtime type of the expression, hands each
 * case to CalculatedMemberTranslator, and recurses through calculated-member formulas until it
 * reaches measures, aggregate functions, operators or constants. The IsFundamental methods walk
 * the same expression tree without building SQL. They report whether the expression can be
 * translated as a fundamental aggregation, which dimension tables it touches, and whether it
 * reduces to constants. Smaller predicates classify expressions as measures, constants,
 * aggregations, operators or post-aggregation time references, and one test-translates a slicer to
 * see whether it fits a where clause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public abstract partial class QueryTranslator
    {
        #region Functions to Translate Measures, Measured Values, Calculated Members, and Functions to SQL Columns

        /// <summary>
        /// Builds the translated table for one measure expression against baseTable, inside the
        /// scope given by background. Nested expressions are reached by recursion or through the
        /// CalculatedMemberTranslator helpers that this method dispatches to. defaultAggregation is
        /// used whenever the expression itself does not name an aggregation.
        /// </summary>
        internal static MeasureTranslationInfo GetMeasureTable(IAssignable measure, ScopeInfoCollection background, SqlTable baseTable, ColumnAggregation defaultAggregation, ITranslationData tData)
        {
            if (measure == null) { throw new ArgumentNullException("measure"); }
            // A null background becomes an empty collection, so none of the helpers called below
            // receives null.
            if (background == null) { background = new ScopeInfoCollection(); }

            MeasureTranslationInfo mInfo = null;

            if (measure is IMeasure)
            {
                IMeasure measureMeasure = measure as IMeasure;
                // The plain measure is wrapped in a DummyDimension over its own data source and
                // base column. Slicing that dimension's last level with DescendantsSlicer lets a
                // stored column go through the same aggregation path as an explicit Sum(dimension)
                // call.
                IDimension dim = new DummyDimension(measureMeasure.ParentDataSource, measureMeasure.BaseColumn);
                ColumnAggregation newAggregation;
                // Default is treated as Sum, and any aggregation type not listed maps to
                // ColumnAggregation.None.
                if (measureMeasure.AggregationType == AggregationTypes.Default || measureMeasure.AggregationType == AggregationTypes.Sum) { newAggregation = ColumnAggregation.Sum; }
                else if (measureMeasure.AggregationType == AggregationTypes.Avg) { newAggregation = ColumnAggregation.Avg; }
                else if (measureMeasure.AggregationType == AggregationTypes.Min) { newAggregation = ColumnAggregation.Min; }
                else if (measureMeasure.AggregationType == AggregationTypes.Max) { newAggregation = ColumnAggregation.Max; }
                else if (measureMeasure.AggregationType == AggregationTypes.Count) { newAggregation = ColumnAggregation.Count; }
                else if (measureMeasure.AggregationType == AggregationTypes.DistinctCount) { newAggregation = ColumnAggregation.DistinctCount; }
                else { newAggregation = ColumnAggregation.None; }
                // The expression argument is null here because the slicer already names the column
                // that is aggregated.
                mInfo = CalculatedMemberTranslator.ApplyAggregation(DescendantsSlicer.Create(dim.LastLevel), background, null, baseTable, newAggregation, tData);
            }
            else if (measure is MeasuredValue)
            {
                mInfo = CalculatedMemberTranslator.ApplyMeasuredValue(measure, background, baseTable, defaultAggregation, tData);
            }
            else if (measure is CalculatedMember)
            {
                CalculatedMember cm = measure as CalculatedMember;
                // Calculated members are translated through their evaluated formula's root. If
                // that root is not an IAssignable, the cast gives null and the recursive call
                // throws ArgumentNullException.
                IAssignable measureExpression = cm.EvaluatedFormula.NumericExpressionRootObject as IAssignable;
                mInfo = GetMeasureTable(measureExpression, background, baseTable, defaultAggregation, tData);
                // The last result column is relabelled with the calculated member's own level, so
                // the column is tied to the member and not to the inner expression.
                mInfo.ResultTable.Columns.Last.Level = cm.ParentLevel;
                // ValueIfNull is only applied when baseTable already has columns. Once it is
                // applied, the result is no longer a simple table.
                if (baseTable.Columns.Count > 0 && cm.ValueIfNull != null)
                {
                    mInfo.ResultTable = CalculatedMemberTranslator.ApplyValueIfNull(background, mInfo.ResultTable, cm.ValueIfNull, tData);
                    mInfo.IsSimpleTable = false;
                }
            }
            else if (measure is SumFunction || measure is AvgFunction || measure is MinFunction || measure is MaxFunction || measure is CountFunction || measure is DistinctCountFunction || measure is CountDupFunction)
            {
                // Each assigned parameter is classified by type. An ISlicer is used as the slicer,
                // and an IDimension becomes a DescendantsSlicer over its last level. A member of
                // the Measure dimension becomes the aggregated expression, and any other member
                // becomes a member slicer. A numeric expression is wrapped in an unnamed
                // calculated member on the measures level.
                IParameterized sumFun = measure as IParameterized;
                ISlicer slicer = null;
                IMemberExpression expression = null;
                // Unassigned parameters are skipped, so slicer or expression can stay null. If two
                // parameters fill the same role, the later one wins.
                for (int i = 0; i < sumFun.Parameters.Count; i++)
                {
                    if (sumFun.Parameters[i].IsAssigned)
                    {
                        IAssignable parameter = sumFun.Parameters[i].Value.AsIAssignable;

                        if (parameter is ISlicer) { slicer = parameter as ISlicer; }
                        else if (parameter is IDimension) { slicer = DescendantsSlicer.Create((parameter as IDimension).LastLevel); }
                        else if (parameter is IMemberExpression)
                        {
                            IMemberExpression parameterExpression = parameter as IMemberExpression;
                            if (parameterExpression.ParentDimension.DimensionType == DimensionTypes.Measure) { expression = parameterExpression; }
                            else { slicer = MemberSlicer.CreateFromMember(parameterExpression); }
                        }
                        else if (parameter is Data.Calculations.INumericExpression)
                        {
                            CalculationFormula formula = new CalculationFormula(tData.MeasuresLevel.ParentDimension, "", parameter as Data.Calculations.INumericExpression);
                            expression = new CalculatedMember(tData.MeasuresLevel, "");
                            (expression as CalculatedMember).Formula = formula;
                        }
                    }
                }
                // CountFunction and DistinctCountFunction both become DistinctCount. Only
                // CountDupFunction produces a plain Count, which counts duplicates.
                ColumnAggregation aggregation = defaultAggregation;
                if (measure is SumFunction) { aggregation = ColumnAggregation.Sum; }
                else if (measure is AvgFunction) { aggregation = ColumnAggregation.Avg; }
                else if (measure is MinFunction) { aggregation = ColumnAggregation.Min; }
                else if (measure is MaxFunction) { aggregation = ColumnAggregation.Max; }
                else if (measure is CountFunction || measure is DistinctCountFunction) { aggregation = ColumnAggregation.DistinctCount; }
                else if (measure is CountDupFunction) { aggregation = ColumnAggregation.Count; }
                mInfo = CalculatedMemberTranslator.ApplyAggregation(slicer, background, expression, baseTable, aggregation, tData);
                // The aggregate's result column always belongs to the measures level, whatever its
                // parameters were.
                mInfo.ResultTable.Columns.Last.Level = tData.MeasuresLevel;
            }
            else if (measure is YearDiffFunction || measure is QuarterDiffFunction || measure is MonthDiffFunction || measure is DayDiffFunction || measure is HourDiffFunction || measure is MinuteDiffFunction || measure is SecondDiffFunction)
            {
                mInfo = CalculatedMemberTranslator.ApplyDateDiffFunction(measure, background, baseTable, defaultAggregation, tData);
            }
            else if (measure is PlusOperator || measure is MinusOperator || measure is DivideOperator || measure is MultiplyOperator)
            {
                mInfo = CalculatedMemberTranslator.ApplyArithmeticOperator(measure, background, baseTable, defaultAggregation, tData);
            }
            else if (measure is StaticNumber)
            {
                // Constants are translated separately from columns.
                mInfo = CalculatedMemberTranslator.ApplyConstant((measure as StaticNumber), background, baseTable, tData);
                // When the constant translation returns a single column, the group-by list is
                // replaced by exactly that column.
                if (mInfo.ResultTable.Columns.Count == 1)
                {
                    mInfo.ResultTable.GroupBy.Clear();
                    mInfo.ResultTable.GroupBy.AddRange(mInfo.ResultTable.Columns);
                }
            }
            // Result columns are reordered to follow the order of the dimensions in baseTable,
            // whichever branch produced them.
            mInfo.ResultTable.Columns.OrderColumns(baseTable.Columns.GetDimensions());
            return mInfo;
        }

        /// <summary>
        /// Returns true when an arithmetic operator has only dimensions, DescendantsSlicers,
        /// StaticNumbers or nested operators of the same kind as operands, at any depth. tables
        /// collects the dimension table names reached through those operands. isConstant is true
        /// only when both operands are constant. For example, dim + 5 gives true with dim's tables
        /// and isConstant false. 2 * 3 gives true, no tables and isConstant true. An op that is not
        /// one of the four operators returns false with an empty list.
        /// </summary>
        private static bool IsFundamentalArithmetic(IAssignable op, SqlTable table, ITranslationData tData, out List<string> tables, out bool isConstant)
        {
            tables = new List<string>();
            bool isFundamental = false;
            bool firstIsConstant = false;
            bool secondIsConstant = false;
            if (op is PlusOperator || op is MinusOperator || op is DivideOperator || op is MultiplyOperator)
            {
                IParameterized math = op as IParameterized;
                // The operands are looked up by the parameter names "Operator Left" and "Operator
                // Right".
                IAssignable firstParam = math.Parameters["Operator Left"].Value.AsIAssignable;
                IAssignable secondParam = math.Parameters["Operator Right"].Value.AsIAssignable;

                if (firstParam is IDimension)
                {
                    isFundamental = true;
                    tables.AddRange(Helpers.GetDimensionTableNames(firstParam as IDimension));
                }
                else if (firstParam is DescendantsSlicer)
                {
                    isFundamental = true;
                    tables.AddRange(Helpers.GetDimensionTableNames((firstParam as DescendantsSlicer).Dimensionality));
                }
                else if (firstParam is StaticNumber)
                {
                    firstIsConstant = true;
                    isFundamental = true;
                }
                else
                {
                    IAssignable num1;
                    IAssignable num2;
                    NumericOperator opFirst = GetNumericOperator(firstParam, out num1, out num2);
                    // GetNumericOperator is only used to test whether the operand is itself an
                    // operator. The extracted operands are ignored, and the operand is re-examined
                    // through recursion.
                    if (opFirst == NumericOperator.NotAnOperator)
                    {
                        isFundamental = false;
                    }
                    else
                    {
                        List<string> aTables;
                        // A nested left operator decides isFundamental on its own. Its constant
                        // flag becomes firstIsConstant.
                        isFundamental = IsFundamentalArithmetic(firstParam, table, tData, out aTables, out firstIsConstant);
                        tables.AddRange(aTables);
                    }
                }

                if (secondParam is IDimension)
                {
                    // "&= true" leaves the value unchanged, so a non-fundamental left side still
                    // makes the whole result false.
                    isFundamental &= true;
                    tables.AddRange(Helpers.GetDimensionTableNames(secondParam as IDimension));
                }
                else if (secondParam is DescendantsSlicer)
                {
                    isFundamental &= true;
                    tables.AddRange(Helpers.GetDimensionTableNames((secondParam as DescendantsSlicer).Dimensionality));
                }
                else if (secondParam is StaticNumber)
                {
                    secondIsConstant = true;
                    isFundamental &= true;
                }
                else
                {
                    IAssignable num1;
                    IAssignable num2;
                    NumericOperator opSecond = GetNumericOperator(secondParam, out num1, out num2);
                    if (opSecond == NumericOperator.NotAnOperator)
                    {
                        // Any right operand that is not recognised makes the operator
                        // non-fundamental, whatever the left side was.
                        isFundamental = false;
                    }
                    else
                    {
                        List<string> aTables;
                        // The recursive call comes before the && so it always runs, and its tables
                        // are collected even when the left side has already failed.
                        isFundamental = IsFundamentalArithmetic(secondParam, table, tData, out aTables, out secondIsConstant) && isFundamental;
                        tables.AddRange(aTables);
                    }
                }
            }
            isConstant = firstIsConstant && secondIsConstant;
            return isFundamental;
        }

        /// <summary>
        /// A measured value is fundamental when its measure is fundamental and its slicers can
        /// become conditional aggregation. isConstant comes only from the measure part. tables
        /// holds the measure's tables plus the tables of the measured value's dimensions, which are
        /// added even when the result is false.
        /// </summary>
        private static bool IsFundamentalMeasuredValue(IAssignable measuredValue, SqlTable table, DimensionReadOnlyCollection scopeDimensions, DimensionReadOnlyCollection axesDimensions, ITranslationData tData, out List<string> tables, out bool isConstant)
        {
            MeasuredValue mv = (MeasuredValue)measuredValue;
            List<string> measureTables;
            bool isFundamental = IsFundamentalMeasure(mv.Measure, table, scopeDimensions, axesDimensions, tData, out measureTables, out isConstant);
            // The starting value comes from the translation settings. If conditional aggregation
            // is switched off there, the slicer loop never runs and the result is false.
            bool canUseConditionalAggregation = tData.UseConditionalAggergation;

            tables = new List<string>();
            tables.AddRange(measureTables);

            if (mv.Parameters[1].IsAssigned)
            {
                // The table is cloned so that the dimension columns added by each trial
                // translation do not change the caller's table.
                table = table.Clone();
                IAssignableEnumerator slicers = mv.Parameters[1].Value.AsReadOnlyDictionary;
                // Any slicer that fails a check sets the flag to false and ends the loop. Entries
                // that are neither slicers nor member functions are ignored.
                for (int j = 0; j < slicers.Count && canUseConditionalAggregation != false; j++)
                {
                    IAssignable slicer = slicers[j];
                    if (slicer is ISlicer)
                    {
                        ISlicer s = slicer as ISlicer;
                        // Dimensions that use a lookup table are rejected.
                        if (!string.IsNullOrEmpty(s.Dimensionality.LookupTable))
                        {
                            canUseConditionalAggregation = false;
                            break;
                        }
                        // Any dimension with its own dimension table is rejected, except a time
                        // dimension with DateTime members.
                        if (!(s.Dimensionality is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension && (s.Dimensionality as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension).HasDateTimeMembers))
                        {
                            if (s.Dimensionality.DimensionTable != null)
                            {
                                canUseConditionalAggregation = false;
                                break;
                            }
                        }
                        // A slicer on a dimension that is already in the scope or on an axis is
                        // rejected.
                        if (scopeDimensions.Contains(s.Dimensionality.UniqueID) || axesDimensions.Contains(s.Dimensionality.UniqueID))
                        {
                            canUseConditionalAggregation = false;
                            break;
                        }
                        Helpers.AddDimensionColumns(s.Dimensionality, table, tData);
                        // A FilterSlicer is only accepted on a numeric dimension.
                        if (s is FilterSlicer)
                        {
                            if (!s.Dimensionality.IsNumeric)
                            {
                                canUseConditionalAggregation = false;
                                break;
                            }
                        }
                        // The slicer is test-translated, and only a result that stays a simple
                        // table is accepted.
                        SlicerTranslationInfo sInfo = SlicerTranslator.ApplySlicer(s, null, table, tData);
                        if (!sInfo.IsSimpleTable)
                        {
                            canUseConditionalAggregation = false;
                            break;
                        }
                    }
                    else if (slicer is IMemberFunction)
                    {
                        canUseConditionalAggregation = false;
                        break;
                    }
                }
            }
            else
            {
                // With no slicers, the measured value is allowed regardless of the translation
                // setting, because there is nothing to turn into a condition.
                canUseConditionalAggregation = true;
            }

            isFundamental = isFundamental && canUseConditionalAggregation;
            tables.AddRange(Helpers.GetDimensionsTableNames(mv.Dimensions));
            return isFundamental;
        }

        /// <summary>
        /// Decides, by expression type, whether an expression can be translated as a fundamental
        /// aggregation. It fills tables with the dimension tables involved and sets isConstant for
        /// constant-only expressions. Plain measures, dimensions and DescendantsSlicers are always
        /// fundamental. Date-difference functions and any type not listed are never fundamental.
        /// </summary>
        private static bool IsFundamentalMeasure(IAssignable measure, SqlTable table, DimensionReadOnlyCollection scopeDimensions, DimensionReadOnlyCollection axesDimensions, ITranslationData tData, out List<string> tables, out bool isConstant)
        {
            tables = new List<string>();
            isConstant = false;
            if (measure is IMeasure)
            {
                isConstant = false;
                return true;
            }
            else if (measure is IDimension)
            {
                IDimension dim = measure as IDimension;
                tables.AddRange(Helpers.GetDimensionTableNames(dim));
                isConstant = false;
                return true;
            }
            else if (measure is DescendantsSlicer)
            {
                ISlicer s = measure as ISlicer;
                tables.AddRange(Helpers.GetDimensionTableNames(s.Dimensionality));
                isConstant = false;
                return true;
            }
            else if (measure is MeasuredValue)
            {
                List<string> mTables;
                bool isFun = IsFundamentalMeasuredValue(measure, table, scopeDimensions, axesDimensions, tData, out mTables, out isConstant);
                tables.AddRange(mTables);
                // A measured value is never reported as constant here, even when its measure is
                // constant.
                isConstant = false;
                return isFun;
            }
            else if (measure is CalculatedMember)
            {
                CalculatedMember cm = measure as CalculatedMember;
                List<string> mTables;
                bool isFun = IsFundamentalMeasure(cm.EvaluatedFormula.NumericExpressionRootObject as IAssignable, table, scopeDimensions, axesDimensions, tData, out mTables, out isConstant);
                tables.AddRange(mTables);
                return isFun;
            }
            else if (measure is SumFunction || measure is AvgFunction || measure is MinFunction || measure is MaxFunction || measure is CountFunction || measure is DistinctCountFunction || measure is CountDupFunction)
            {
                IParameterized fun = measure as IParameterized;
                bool canTranslate;
                List<string> funTables;
                // An aggregate function with both its first and second parameters assigned is not
                // treated as fundamental.
                if (fun.Parameters[0].IsAssigned && fun.Parameters[1].IsAssigned)
                {
                    canTranslate = false;
                    funTables = new List<string>();
                }
                else
                {
                    // Only the first parameter is inspected. Dimensions and DescendantsSlicers
                    // return early, and isConstant stays false for them.
                    IAssignable param = fun.Parameters[0].Value.AsIAssignable;

                    if (param is DescendantsSlicer)
                    {
                        tables.AddRange(Helpers.GetDimensionTableNames((param as ISlicer).Dimensionality));
                        return true;
                    }
                    else if (param is IDimension)
                    {
                        tables.AddRange(Helpers.GetDimensionTableNames(param as IDimension));
                        return true;
                    }
                    else if (IsFundamentalArithmetic(param, table, tData, out funTables, out isConstant))
                    {
                        // A freshly generated GUID string is appended, so this aggregate's table
                        // list always contains one name that no other list shares.
                        funTables.Add(Guid.NewGuid().ToString());
                        tables.AddRange(funTables);
                        canTranslate = true;
                    }
                    else if (param is MeasuredValue)
                    {
                        // An aggregated measured value is only accepted when it is fundamental and
                        // its measure part is constant.
                        if (IsFundamentalMeasuredValue(param as MeasuredValue, table, scopeDimensions, axesDimensions, tData, out funTables, out isConstant) && isConstant != false)
                        {
                            tables.AddRange(funTables);
                            canTranslate = true;
                        }
                        else
                        {
                            canTranslate = false;
                        }
                    }
                    else if (IsConstant(param))
                    {
                        isConstant = true;
                        canTranslate = true;
                    }
                    else
                    {
                        canTranslate = false;
                        funTables = new List<string>();
                    }
                }
                return canTranslate;
            }
            else if (measure is YearDiffFunction || measure is QuarterDiffFunction || measure is MonthDiffFunction || measure is DayDiffFunction || measure is HourDiffFunction || measure is MinuteDiffFunction || measure is SecondDiffFunction)
            {
                isConstant = false;
                return false;
            }
            else if (measure is PlusOperator || measure is MinusOperator || measure is DivideOperator || measure is MultiplyOperator)
            {
                List<string> mTables;
                bool isFun = IsFundamentalArithmetic(measure, table, tData, out mTables, out isConstant);
                tables.AddRange(mTables);
                return isFun;
            }
            else if (measure is StaticNumber)
            {
                isConstant = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// This overload is for callers that only need the yes/no answer. The table list and
        /// constant flag are discarded.
        /// </summary>
        private static bool IsFundamentalMeasure(IAssignable measure, SqlTable table, DimensionReadOnlyCollection scopeDimensions, DimensionReadOnlyCollection axesDimensions, ITranslationData tData)
        {
            List<string> tables;
            bool theBool;
            return IsFundamentalMeasure(measure, table, scopeDimensions, axesDimensions, tData, out tables, out theBool);
        }

        /// <summary>
        /// Returns true for a plain measure, or for a wrapper that reduces to one. This covers a
        /// measured value with no slicers whose first parameter is a measure, a calculated member
        /// whose formula is a measure, and an aggregate function whose only parameter is a
        /// DescendantsSlicer or dimension.
        /// </summary>
        private static bool IsMeasure(IAssignable measure)
        {
            if (measure is IMeasure)
            {
                return true;
            }
            else if (measure is MeasuredValue)
            {
                MeasuredValue mv = measure as MeasuredValue;
                if (mv.Parameters[1].IsAssigned)
                {
                    // Any assigned slicer parameter disqualifies a measured value. If neither
                    // parameter is assigned, control falls through to the final false.
                    return false;
                }
                else if (mv.Parameters[0].IsAssigned)
                {
                    return IsMeasure(mv.Parameters[0].Value.AsIAssignable);
                }
            }
            else if (measure is CalculatedMember)
            {
                CalculatedMember cm = measure as CalculatedMember;
                CalculationFormula formula = cm.EvaluatedFormula;
                return IsMeasure(formula.NumericExpressionRootObject as IAssignable);
            }
            else if (measure is SumFunction || measure is AvgFunction || measure is MinFunction || measure is MaxFunction || measure is CountFunction || measure is DistinctCountFunction || measure is CountDupFunction)
            {
                IParameterized fun = measure as IParameterized;
                if (fun.Parameters[0].IsAssigned && !fun.Parameters[1].IsAssigned)
                {
                    IAssignable param = fun.Parameters[0].Value.AsIAssignable;
                    return param is DescendantsSlicer || param is IDimension;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Recursively decides whether an expression is made only of static numbers, strings and
        /// booleans. For example, (2 + 3) * 4 is constant, while 2 + dim is not because the
        /// dimension operand fails. Anything that is neither a literal nor a wrapper nor a numeric
        /// operator gives false through the NotAnOperator check.
        /// </summary>
        private static bool IsConstant(IAssignable measure)
        {
            if (measure is StaticNumber || measure is StaticString || measure is StaticBoolean)
            {
                return true;
            }
            else if (measure is CalculatedMember)
            {
                return IsConstant((measure as CalculatedMember).EvaluatedFormula.NumericExpressionRootObject as IAssignable);
            }
            else if (measure is MeasuredValue)
            {
                MeasuredValue mv = measure as MeasuredValue;
                // A measured value with no first parameter is not constant.
                return mv.Parameters[0].IsAssigned && IsConstant(mv.Parameters[0].Value.AsIAssignable);
            }
            else
            {
                IAssignable op1;
                IAssignable op2;
                NumericOperator op = GetNumericOperator(measure, out op1, out op2);
                return op != NumericOperator.NotAnOperator && (IsConstant(op1) && IsConstant(op2));
            }
        }

        /// <summary>
        /// Any expression from which GetAggregation derives an aggregation other than None counts
        /// as an aggregation. The slicer and inner expression it extracts are ignored.
        /// </summary>
        private static bool IsAggregation(IAssignable aggregation)
        {
            ISlicer s;
            Data.Calculations.INumericExpression ie;
            return !(GetAggregation(aggregation, out s, out ie) == ColumnAggregation.None);
        }

        /// <summary>
        /// Returns true for CurrentFunction itself, and for a relative or parallel-period function
        /// whose inner member or time-period parameter is CurrentFunction. Any other inner
        /// expression returns false.
        /// </summary>
        private static bool IsPostAggregationExpression(IAssignable expression)
        {
            if (expression is RelativeFunction)
            {
                IAssignable innerExpression = (expression as RelativeFunction).Parameters["Member Expression"].Value.AsIAssignable;
                return innerExpression is CurrentFunction;
            }
            else if (expression is ParallelPeriodFunction)
            {
                IAssignable innerExpression = (expression as ParallelPeriodFunction).Parameters["Time Period"].Value.AsIAssignable;
                return innerExpression is CurrentFunction;
            }
            else if (expression is CurrentFunction)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Only the four basic arithmetic operators count.
        /// </summary>
        private static bool IsOperator(IAssignable expression)
        {
            return expression is PlusOperator || expression is MinusOperator || expression is DivideOperator || expression is MultiplyOperator;
        }
        #endregion

        /// <summary>
        /// This is used to check to see whether the slicer can be a where clause
        /// right now the only way we can check this is by trying to translate the SQL.
        /// </summary>
        private static bool IsWhereClauseSlicer(ISlicer slicer, SqlTable table, ITranslationData tData)
        {
            // The slicer is translated against a clone, so the dimension columns added for the
            // test never reach the caller's table.
            SqlTable sqlTable = table.Clone();
            Helpers.AddDimensionColumns(slicer.Dimensionality, sqlTable, tData);
            SlicerTranslationInfo sInfo = SlicerTranslator.ApplySlicer(slicer, null, sqlTable, tData);
            return sInfo.IsSimpleTable;
        }
    }
}
