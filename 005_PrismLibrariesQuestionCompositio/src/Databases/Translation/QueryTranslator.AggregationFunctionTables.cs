/*
 * Builds SQL tables for three kinds of calculation during query translation: date differences,
 * aggregation over a slicer's dimension with an optional override, and aggregation over a list of
 * measures. The table-building methods follow a common pattern. They extend the caller's axes with
 * helper axes of last-level descendants so the needed rows exist, build a table through
 * CreateTable or CreateMeasuresTable, and nest it as a subquery before adding more columns. They
 * then place the requested aggregation on one measure column and fill the group-by. When the
 * override slicer's dimension sits on an axis, a second table built from a clone of the base table
 * is inner-joined back to supply that dimension's columns. Output columns are trimmed to, and
 * ordered by, the dimensions of visible axes.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public abstract partial class QueryTranslator
    {
        #region Private Methods

        #region CreateAggregationFunctionTable

        /// <summary>
        /// DateDiff (<Start>, <End>, <unit>) (optional -> , DateExpression)<para/>
        /// CDT Function table:<para/>
        /// 1___________2___________3___________4___________5___________6<para/>
        /// L:  timestamp             timestamp               n           timestamp<para/>
        /// O:  timestamp                 x                   x           timestamp<para/>
        /// Q:  quarter                   x                   x             null<para/>
        /// Y:  year                      x                   x             null<para/>
        /// Column                                                   DateDiff(1,2,3,4)
        /// </summary>
        private static SqlTable CreateDateDiffTable(IAssignable dateDiff, ScopeInfoCollection scope, ScopeInfoCollection[] axes, SqlTable baseTable, ITranslationData tData)
        {
            // The cast fails with InvalidCastException when the function does not implement
            // IParameterized. The two endpoints are read by the parameter names "Start Member" and
            // "End Member".
            var parameterized = (IParameterized)dateDiff;
            var p1 = parameterized.Parameters["Start Member"].Value.AsIAssignable;
            var p2 = parameterized.Parameters["End Member"].Value.AsIAssignable;

            // Each endpoint is turned into a member expression. A member expression is replaced by
            // the concrete member GetAsMember finds for it, or kept as it is when none is found. A
            // dimension is wrapped in a CurrentFunction so each row compares its own current
            // member. Any other type throws, with the type name as the message.
            IMemberExpression me1;
            if (p1 is IMemberExpression)
            {
                var member1 = MemberExpressionTranslator.GetAsMember(p1 as IMemberExpression, tData);
                if (member1 != null)
                {
                    me1 = member1;
                }
                else
                {
                    me1 = p1 as IMemberExpression;
                }
            }
            else if (p1 is IDimension)
            {
                // This looks for a TimeStamp-type dimension matching p1 in its data source. When
                // there is none, it falls back to p1 itself, so a plain date dimension still
                // works.
                var dim = (p1 as IDimension).ParentDataSource.FindDimensionByType(p1 as IDimension, DimensionTypes.TimeStamp);
                if (dim == null)
                {
                    dim = p1 as IDimension;
                }

                var current = new CurrentFunction();
                current.Parameters[0].Assign(dim);
                me1 = current;
            }
            else
            {
                throw new InvalidOperationException(p1.GetType().ToString());
            }

            // This is the same normalization as for the start endpoint, applied to the end
            // endpoint.
            IMemberExpression me2;
            if (p2 is IMemberExpression)
            {
                var member2 = MemberExpressionTranslator.GetAsMember(p2 as IMemberExpression, tData);
                if (member2 != null)
                {
                    me2 = member2;
                }
                else
                {
                    me2 = p2 as IMemberExpression;
                }
            }
            else if (p2 is IDimension)
            {
                var dim = (p2 as IDimension).ParentDataSource.FindDimensionByType(p2 as IDimension, DimensionTypes.TimeStamp);
                if (dim == null)
                {
                    dim = p2 as IDimension;
                }

                var current = new CurrentFunction();
                current.Parameters[0].Assign(dim);
                me2 = current;
            }
            else
            {
                throw new InvalidOperationException(p2.GetType().ToString());
            }


            // make sure both are parsed to member expressions
            var member = MemberExpressionTranslator.GetAsMember(me1, tData);
            // The second pass matters for endpoints wrapped in CurrentFunction, which have not
            // been through GetAsMember yet. A null result leaves the expression unchanged.
            if (member != null)
            {
                me1 = member;
            }

            member = MemberExpressionTranslator.GetAsMember(me2, tData);
            if (member != null)
            {
                me2 = member;
            }

            // dimensions used in the visual totals
            var visibleDims = new DimensionReadOnlyCollection();
            // visibleDims collects, without duplicates, the dimensions of every non-null,
            // non-empty, visible axis. Example: visible axis [Region, Region.City] plus hidden
            // axis [Product] gives {Region}. The set decides below which date dimensions survive
            // as output columns.
            for (int i = 0; i < axes.Length; i++)
            {
                if ((axes[i] != null) && (axes[i].Count > 0) && axes[i].IsVisible)
                {
                    for (int j = 0; j < axes[i].Count; j++)
                    {
                        if (!visibleDims.Contains(axes[i][j].Slicer.Dimensionality.UniqueID))
                        {
                            visibleDims.Add(axes[i][j].Slicer.Dimensionality);
                        }
                    }
                }
            }

            //
            // get the base table
            // ------------------

            var tableAxes = new List<ScopeInfoCollection>(axes);
            // This extra visible axis holds leaf-level descendants of both date dimensions. The
            // table therefore carries the start and end members for each row, and
            // ApplyMemberExpressions can turn them into columns.
            var newAxis = new ScopeInfoCollection();
            newAxis.IsVisible = true;
            newAxis.Add(new ScopeInfo(DescendantsSlicer.Create(me1.ParentDimension.LastLevel)));
            newAxis.Add(new ScopeInfo(DescendantsSlicer.Create(me2.ParentDimension.LastLevel)));
            tableAxes.Add(newAxis);

            // distinct is false, so rows are not collapsed before the difference is computed.
            var table = CreateTable(scope, tableAxes.ToArray(), baseTable, false, tData);

            // convert first param to column
            var expressions = MemberExpressionTranslator.ApplyMemberExpressions(new IAssignable[] { me1, me2 }, table, table, null, tData);

            // The DateDiff arguments are start column, end column and unit. The unit comes from
            // the concrete function class; for example, a MonthDiffFunction adds Time_Months. Any
            // other subclass throws, so a new diff function needs its own branch here.
            var dateDiffNumeric = new NumericFunction(NumericFunctionType.DateDiff);
            dateDiffNumeric.Parameters.Add(expressions[0]);
            dateDiffNumeric.Parameters.Add(expressions[1]);
            if (dateDiff is YearDiffFunction)
            {
                dateDiffNumeric.Parameters.Add(LevelTypes.Time_Years);
            }
            else if (dateDiff is QuarterDiffFunction)
            {
                dateDiffNumeric.Parameters.Add(LevelTypes.Time_Quarters);
            }
            else if (dateDiff is MonthDiffFunction)
            {
                dateDiffNumeric.Parameters.Add(LevelTypes.Time_Months);
            }
            else if (dateDiff is DayDiffFunction)
            {
                dateDiffNumeric.Parameters.Add(LevelTypes.Time_Days);
            }
            else if (dateDiff is HourDiffFunction)
            {
                dateDiffNumeric.Parameters.Add(LevelTypes.Time_Hours);
            }
            else if (dateDiff is MinuteDiffFunction)
            {
                dateDiffNumeric.Parameters.Add(LevelTypes.Time_Minutes);
            }
            else if (dateDiff is SecondDiffFunction)
            {
                dateDiffNumeric.Parameters.Add(LevelTypes.Time_Seconds);
            }
            else
            {
                throw new InvalidOperationException(dateDiff.GetType().ToString());
            }

            // The date dimensions were added only to compute the difference. Their columns are
            // dropped again unless a visible axis shows them, so they do not add unrequested
            // grouping columns.
            if (!visibleDims.Contains(me1.ParentDimension.UniqueID))
            {
                table.Columns.RemoveDimension(me1.ParentDimension);
            }

            if (!visibleDims.Contains(me2.ParentDimension.UniqueID))
            {
                table.Columns.RemoveDimension(me2.ParentDimension);
            }


            // The result is a null column on the measures level whose value is the DateDiff
            // expression. It is appended after all other columns.
            var column = SqlColumn.GetNullColumn(tData.MeasuresLevel);
            column.NumericExpression = dateDiffNumeric;
            table.Columns.Add(column);

            return table;
        }

        /// <summary>
        /// Aggregation Function Table (2)
        /// 
        /// note: the override slicer must be on the axis
        /// </summary>
        private static SqlTable CreateAggregationFunctionTable2(ISlicer slicer, ScopeInfoCollection scope, ScopeInfoCollection[] axes, IAssignable measure, SqlTable baseTable, SqlTable resultTable, ColumnAggregation aggregation, ITranslationData tData)
        {
            // Only slicer and measure are checked; scope and axes are used without null checks.
            if (slicer == null)
            {
                throw new ArgumentNullException("slicer");
            }

            if (measure == null)
            {
                throw new ArgumentNullException("measure");
            }

            // make sure we have no invisible axes
            var vis = ScopeInfoCollection.GetVisible(axes).ToArray();

            // visible axes' dimensions
            var axesVisDims = ScopeInfoCollection.GetDimensions(vis);

            // total axes' dimensions
            var axesDims = ScopeInfoCollection.GetDimensions(axes);

            // add all dimensions in the scope that are not in the axes to the
            // axes dimensions
            for (int i = 0; i < scope.Count; i++)
            {
                // axesDims is widened with the scope's dimensions. Later, "not in axesDims" means
                // the slicer's dimension appears neither on an axis nor in the scope.
                var info = scope[i];
                if (!axesDims.Contains(info.Slicer.Dimensionality.UniqueID))
                {
                    axesDims.Add(info.Slicer.Dimensionality);
                }
            }

            // the override slicer
            bool overriden = IsOverridingSlicer(slicer, tData);

            // helper axes collection needed for table creation/consolidation
            var consAxes = new List<ScopeInfoCollection>();

            // add "fake" axis with slicer (defined in first step) so we can 
            // easily determine which columns are the slicer specific ones
            ScopeInfo info2;

            // The fake axis marks the slicer-specific columns. An overriding slicer keeps the rest
            // of the scope, minus its own dimension, as its own scope. A non-overriding slicer is
            // replaced by all leaf descendants of its dimension.
            var fakeAxis = new ScopeInfoCollection();
            fakeAxis.IsVisible = true;
            if (overriden)
            {
                info2 = new ScopeInfo(slicer);
                info2.Scope.AddRange(scope.GetWithoutDimension(slicer.Dimensionality).GetSlicers());
            }
            else
            {
                info2 = new ScopeInfo(DescendantsSlicer.Create(slicer.Dimensionality.LastLevel));
            }

            fakeAxis.Add(info2);

            consAxes.Add(fakeAxis);

            // dimensions part of override axes
            var overrideAxes = new List<ScopeInfoCollection>();
            // Each non-empty axis is inserted at the front of fakeAxis as descendant slicers, so
            // later axes end up first. Example: axes A then B give fakeAxis = [B..., A..., slicer
            // info].
            for (int i = 0; i < axes.Length; i++)
            {
                var axis = axes[i];
                if (axis.Count != 0)
                {
                    // add new info
                    fakeAxis.InsertRange(0, axis.GetAsDescendantSlicers());

                    // was this a slicer based on the same dimension as the 
                    // override slicer
                    bool found = false;
                    // The scan runs only when the slicer overrides. Without an override, found
                    // stays false and every axis goes into consAxes unchanged.
                    for (int j = 0; j < axis.Count && !found & overriden; j++)
                    {
                        info2 = axis[j];
                        if (info2.Slicer.Dimensionality.UniqueID.Equals(slicer.Dimensionality.UniqueID))
                        {
                            found = true;
                        }
                    }

                    // An axis holding the override dimension is remembered for the later total
                    // join. In consAxes it is widened to descendants so the aggregation sees every
                    // member, not just the selected ones.
                    if (found)
                    {
                        overrideAxes.Add(axis);
                        consAxes.Add(axis.GetAsDescendantSlicers());
                    }
                    else
                    {
                        consAxes.Add(axis);
                    }
                }
            }


            // split scope up into scope without override dimension
            // and one with it
            var s = new ScopeInfoCollection();
            // sOver receives the scope entries on the slicer's dimension, and s receives the rest.
            // Only s filters the measures table, so the override dimension is not restricted
            // there.
            var sOver = new ScopeInfoCollection();
            for (int i = 0; i < scope.Count; i++)
            {
                info2 = scope[i];
                if (info2.Slicer.Dimensionality.UniqueID.Equals(slicer.Dimensionality.UniqueID))
                {
                    sOver.Add(info2);
                }
                else
                {
                    s.Add(info2);
                }
            }

            // When the slicer does not override and its dimension appears nowhere in axes or
            // scope, the measure becomes a calculated member with the constant 0. The slicer
            // becomes the leaf descendants of its dimension, so the aggregation runs over zeros.
            if (!overriden && !axesDims.Contains(slicer.Dimensionality.UniqueID))
            {
                // add a new calculated measure with only a 0-constant in it
                Data.Calculations.CalculationFormula f = new CalculationFormula(((Data.Calculations.ILevelExpression)tData.MeasuresLevel).ParentDimension, "", new StaticNumber(0));
                measure = new Data.Calculations.CalculatedMember(tData.MeasuresLevel, "") { Formula = f };
                slicer = DescendantsSlicer.Create(slicer.Dimensionality.LastLevel);

            }


            // build the first table to do the actual aggregation, measures as
            // column
            var m = new AssignableCollection();
            // The measures table holds just the one measure and is built on s and consAxes without
            // distinct. Nesting lets the following steps treat it as a subquery.
            m.Add(measure);
            var table = CreateMeasuresTable(s, consAxes.ToArray(), m, baseTable, false, tData);
            table = SqlTable.NestTable(table);


            if (overriden)
            {
                // good to remove both computationally and conceptionally bc
                // it's messing with other queries
                table.Columns.RemoveDimension(slicer.Dimensionality);
            }
            else
            {
                // replace slicer in scope with children of dimensionality
                info2 = new ScopeInfo(slicer);
                info2.Scope.AddRange(scope.GetSlicers());

                var sliceAxis = new ScopeInfoCollection();
                // The slice axis is visible only when the slicer's dimension is on a visible axis.
                // Its scope is the full scope.
                sliceAxis.IsVisible = (axesVisDims.Contains(slicer.Dimensionality.UniqueID));
                sliceAxis.Add(info2);

                // generate the measures table with that slicer
                List<SqlTable> consTables;
                // ApplyAxes restricts the nested table to the members of the slicer. The result is
                // nested again before the measure is aggregated.
                ApplyAxes(new ScopeInfoCollection[] { sliceAxis }, baseTable, table
                    , table, true, true, out consTables, tData);
                table = SqlTable.NestTable(table);
            }

            // only output measure
            var measures = table.Columns.RemoveMeasures();

            // aggregate measures to columns
            var mc = measures[0];
            // RemoveMeasures takes every measure column out of the table. Only the first is
            // re-added, carrying the requested aggregation and a fresh "agg" key.
            mc.Aggregation = aggregation;
            mc.Key = Helpers.GetColumnKey("agg");
            table.Columns.Add(mc);


            // make sure we have a group by!
            table.FillGroupByColumns();

            // consolidate back
            if ((axesVisDims.Count > 0) && (sOver.Count + overrideAxes.Count > 0))
            {
                // A second pass runs only when visible axis dimensions exist and the override
                // dimension is in the scope or on an axis. sOver is then completed with the scope
                // entries of every other dimension, so the override table is filtered like the
                // outer query.
                table = SqlTable.NestTable(table);

                if (axesVisDims.Count > 0)
                {
                    for (int i = 0; i < scope.Count; i++)
                    {
                        if (sOver.GetByDimension(scope[i].Slicer.Dimensionality).Count == 0)
                        {
                            sOver.Add(scope[i]);
                        }
                    }
                }

                // create actual total now
                for (int i = 0; i < overrideAxes.Count; i++)
                {
                    // Each override axis gets its own distinct table over sOver, built from a
                    // clone so the base table is not altered. The random five-character suffix
                    // keeps the names of several joined tables apart.
                    var overTable = CreateTable(
                        sOver, new ScopeInfoCollection[] { overrideAxes[i] }
                        , baseTable.Clone(), true, tData);
                    overTable.Name = "Ovrride_" + Guid.NewGuid().ToString().Substring(0, 5);

                    // join tables together
                    table.JoinWith(overTable, SqlTableJoinType.Inner, false, tData);

                    // readd override dimension to first table
                    for (int j = 0; j < overTable.Columns.Count; j++)
                    {
                        // Columns of the override dimension come from the override table. The
                        // matching columns in the aggregated table are removed first, then clones
                        // bound to overTable are added under the override column's name as alias.
                        var column = overTable.Columns[j];
                        if (slicer.Dimensionality.UniqueID.Equals(((Data.Calculations.ILevelExpression)column.Level).ParentDimension.UniqueID))
                        {
                            table.Columns.RemoveDimension(((Data.Calculations.ILevelExpression)column.Level).ParentDimension);
                            var ncolumn = column.Clone(overTable);
                            ncolumn.Alias = column.Name;
                            table.Columns.Add(ncolumn);
                        }
                    }
                }
            }

            // finally order all columns
            table.Columns.OrderColumns(axesVisDims);

            return table;
        }

        /// <summary>
        /// Aggregates across several measures, which the MemberSlicer lists in its first parameter.
        /// A single measure goes to CreateAggregationFunctionTable with no slicer. Several measures
        /// become one calculated member evaluated by CreateFormulaTable, so the measures are
        /// combined per cell by the formula rather than by a SQL aggregate. Sum, Avg, Count and
        /// DistinctCount are handled; any other aggregation throws NotImplementedException.
        /// </summary>
        private static SqlTable CreateMeasureAggregationFunctionTable(ISlicer slicer, ScopeInfoCollection scope, ScopeInfoCollection[] axes, SqlTable baseTable, SqlTable resultTable, ColumnAggregation aggregation, ITranslationData tData)
        {
            var slicer2 = (MemberSlicer)slicer;
            var ms = slicer2.Parameters[0].Value.AsReadOnlyDictionary;

            if (ms.Count == 1)
            {
                return CreateAggregationFunctionTable(null, scope, axes, ms[0], baseTable, resultTable, aggregation, tData);
            }
            else
            {
                if (aggregation == ColumnAggregation.Sum)
                {
                    // The sum is built left-nested. Example with measures m0, m1, m2: first m0 +
                    // m1, then (m0 + m1) + m2.
                    var op = new PlusOperator();
                    op.Parameters[0].Assign(ms[0]);
                    op.Parameters[1].Assign(ms[1]);

                    for (int i = 2; i < ms.Count; i++)
                    {
                        var top = new PlusOperator();
                        top.Parameters[0].Assign(op);
                        top.Parameters[1].Assign(ms[i]);
                        op = top;
                    }

                    // The formula belongs to the measures level's dimension and has an empty name.
                    // It is wrapped in an unnamed calculated member on the measures level.
                    var formula = new CalculationFormula(((Data.Calculations.ILevelExpression)tData.MeasuresLevel).ParentDimension, string.Empty, op);
                    var measure = new Data.Calculations.CalculatedMember(tData.MeasuresLevel, string.Empty) { Formula = formula };

                    return CreateFormulaTable(scope, axes, measure, baseTable, resultTable, tData);
                }
                else if (aggregation == ColumnAggregation.Avg)
                {
                    var op = new PlusOperator();
                    op.Parameters[0].Assign(ms[0]);
                    op.Parameters[1].Assign(ms[1]);

                    for (int i = 2; i < ms.Count; i++)
                    {
                        var top = new PlusOperator();
                        top.Parameters[0].Assign(op);
                        top.Parameters[1].Assign(ms[i]);
                        op = top;
                    }

                    // The parentheses keep the whole sum as the dividend. Example with three
                    // measures: (m0 + m1 + m2) / 3.
                    op.WithinParenthesis = true;
                    var division = new DivideOperator();
                    division.Parameters[0].Assign(op);
                    division.Parameters[1].Assign(new StaticNumber(ms.Count));

                    var formula = new CalculationFormula(((Data.Calculations.ILevelExpression)tData.MeasuresLevel).ParentDimension, string.Empty, division);
                    var measure = new Data.Calculations.CalculatedMember(tData.MeasuresLevel, string.Empty) { Formula = formula };

                    return CreateFormulaTable(scope, axes, measure, baseTable, resultTable, tData);
                }
                else if (aggregation == ColumnAggregation.Count || aggregation == ColumnAggregation.DistinctCount)
                {
                    // Count and DistinctCount do not look at measure values. Each cell gets the
                    // number of listed measures; for example, four measures yield the constant 4.
                    var formula = new CalculationFormula(((Data.Calculations.ILevelExpression)tData.MeasuresLevel).ParentDimension, string.Empty, new StaticNumber(ms.Count));
                    var measure = new Data.Calculations.CalculatedMember(tData.MeasuresLevel, string.Empty) { Formula = formula };

                    return CreateFormulaTable(scope, axes, measure, baseTable, resultTable, tData);
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Aggregates a measure, or a slicer's dimension values, over the current axes, honoring an
        /// optional override slicer. A slicer that overrides and sits on an axis is replaced there
        /// by its dimension's descendants, and the selected members are joined back afterwards from
        /// a separate override table. Output is one measure column with the given aggregation,
        /// grouped by the dimensions of visible axes.
        /// </summary>
        private static SqlTable CreateAggregationFunctionTable(ISlicer slicer
            , ScopeInfoCollection scope, ScopeInfoCollection[] axes, IAssignable measure
            , SqlTable baseTable, SqlTable resultTable
            , ColumnAggregation aggregation, ITranslationData tData)
        {
            var consAxes = new List<ScopeInfoCollection>();

            // get measure from slicer, if slicer is on measures path
            MemberSlicer measureSlicer = null;
            // A measure slicer is used when a measure is given or the slicer lies on the measures
            // dimension. A measures-dimension slicer takes precedence over the one built from the
            // measure.
            if (measure != null || (slicer != null && slicer.Dimensionality.DimensionType == DimensionTypes.Measure))
            {
                measure = GetMemberExpression(measure, tData);
                measureSlicer = MemberSlicer.CreateFromMember(measure as IMemberExpression);
                if ((slicer != null) && (slicer.Dimensionality.DimensionType == DimensionTypes.Measure))
                {
                    measureSlicer = (MemberSlicer)slicer;
                }
            }

            // create this as microcube to work with CObject
            SqlTable table;

            // By default the table uses the whole scope and no override scope. The override branch
            // below can move the slicer dimension's scope entries into overrideScope.
            var overrideScope = new ScopeInfoCollection();
            var tableScope = scope;

            var overrideAxes = new List<ScopeInfoCollection>();

            // dimensions used in the visual totals
            DimensionReadOnlyCollection visibleDims = new DimensionReadOnlyCollection();
            // This collects only visible axes. The collection decides which dimensions remain as
            // columns and group-by entries, and it orders the output.
            for (int i = 0; i < axes.Length; i++)
            {
                var axis = axes[i];
                if (axis.IsVisible)
                {
                    for (int j = 0; j < axis.Count; j++)
                    {
                        if (!visibleDims.Contains(axis[j].Slicer.Dimensionality.UniqueID))
                        {
                            visibleDims.Add(axis[j].Slicer.Dimensionality);
                        }
                    }
                }
            }

            //
            // is an override slicer given
            //
            if (slicer != null)
            {
                //
                // split scope & axes into one without overridden dimension & one with
                //
                bool slicerIsOnAxes = false;
                // Axes carrying the overriding slicer's dimension go to overrideAxes unchanged. A
                // copy goes to consAxes in which that dimension is replaced by its leaf
                // descendants. Example: axis [Time, Product] yields [Time descendants, Product] in
                // consAxes.
                for (int i = 0; i < axes.Length; i++)
                {
                    var axis = axes[i];
                    if ((axis != null) && (axis.Count > 0))
                    {
                        if (IsOverridingSlicer(slicer, tData) && axis.GetByDimension(slicer.Dimensionality).Count > 0)
                        {
                            overrideAxes.Add(axis);

                            // extract axis without this dimension in it into the scope
                            var newAxis = new ScopeInfoCollection();
                            for (int j = 0; j < axis.Count; j++)
                            {
                                if (axis[j].Slicer.Dimensionality.UniqueID != slicer.Dimensionality.UniqueID)
                                {
                                    newAxis.Add(axis[j]);
                                }
                                else
                                {
                                    newAxis.Add(new ScopeInfo(DescendantsSlicer.Create(axis[j].Slicer.Dimensionality.LastLevel)));
                                    slicerIsOnAxes = true;
                                }
                            }
                            consAxes.Add(newAxis);
                        }
                        else
                        {
                            consAxes.Add(axis);
                        }
                    }
                }



                // When the override dimension is on an axis and also in the scope, its scope
                // entries move to overrideScope, and a descendants axis joins the override tables.
                // The main table's scope then drops the dimension. When the dimension is not on an
                // axis, overrideScope takes the whole scope.
                if (slicerIsOnAxes)
                {
                    if (scope.GetByDimension(slicer.Dimensionality).Count > 0)
                    {
                        // move slicers of correct dimension onto axes
                        overrideScope.AddRange(scope.GetByDimension(slicer.Dimensionality));

                        var newAxis = new ScopeInfoCollection();
                        newAxis.Add(new ScopeInfo(DescendantsSlicer.Create(slicer.Dimensionality.LastLevel)));
                        overrideAxes.Add(newAxis);

                        tableScope = scope.GetWithoutDimension(slicer.Dimensionality);

                        // feed in dimension with all elements for further injoins
                    }
                }
                else
                {
                    overrideScope = scope;
                }

                // create correct axis to define how the calc members need to behave
                var info = new ScopeInfo(DescendantsSlicer.Create(slicer.Dimensionality.LastLevel));
                var axis2 = new ScopeInfoCollection();
                axis2.Add(info);
                consAxes.Add(axis2);

                // With a non-overriding slicer and no visible axes, the slicer's dimension is
                // removed from tableScope as well.
                if (!IsOverridingSlicer(slicer, tData) && visibleDims.Count == 0)
                {
                    tableScope = tableScope.GetWithoutDimension(slicer.Dimensionality);
                }
            }
            else
            {
                consAxes = new List<ScopeInfoCollection>(axes);
            }


            // A measure slicer produces a measures table of its listed members. Otherwise the
            // table holds dimension rows, made distinct and nested unless the aggregation is Avg
            // or Count.
            if (measureSlicer != null)
            {
                table = CreateMeasuresTable(tableScope, consAxes.ToArray(), measureSlicer.Parameters[0].Value.AsReadOnlyDictionary, baseTable, false, tData);
            }
            else
            {
                // only apply distinctness here if we are not aggregating with 
                //  avg
                var distinct = aggregation != ColumnAggregation.Avg
                    && aggregation != ColumnAggregation.Count;

                table = CreateTable(tableScope, consAxes.ToArray(), baseTable, distinct, tData);
                if (distinct)
                {
                    table = SqlTable.NestTable(table);
                }
            }

            if (slicer != null)
            {
                if (measureSlicer != null)
                {
                    // An already grouped or aggregated table is nested, so ApplyAxes below works
                    // on a subquery rather than on a grouped query.
                    if (table.GroupBy.Count > 0 || table.Columns.ContainsAggregations)
                    {
                        table = SqlTable.NestTable(table);
                    }
                }

                var newAxes = new List<ScopeInfoCollection>();
                // An overriding slicer's axis carries the full table scope. A non-overriding
                // slicer drops its own dimension from that scope, and the scope's entries for the
                // dimension are applied back afterwards.
                var info = new ScopeInfo(slicer);
                bool needToAddBack;
                if (IsOverridingSlicer(slicer, tData))
                {
                    info.Scope.AddRange(tableScope.GetSlicers());
                    needToAddBack = false;
                }
                else
                {
                    info.Scope.AddRange(tableScope.GetWithoutDimension(slicer.Dimensionality).GetSlicers());

                    // we need to add back that dimension
                    needToAddBack = true;
                }

                var axis2 = new ScopeInfoCollection();
                axis2.Add(info);
                newAxes.Add(axis2);

                List<SqlTable> consTables;
                ApplyAxes(newAxes.ToArray(), baseTable, table, table, true, true, out consTables, tData);

                // This second ApplyAxes call re-applies the scope's entries for the slicer's
                // dimension as a visible axis. It passes false where the first call passed true.
                if (needToAddBack)
                {
                    var axis = scope.GetByDimension(slicer.Dimensionality);
                    axis.IsVisible = true;
                    ApplyAxes(new ScopeInfoCollection[] { axis }, baseTable, table, table, false, true, out consTables, tData);
                }
            }

            // Nesting here makes sure the final aggregation wraps earlier aggregates and
            // calculated columns instead of mixing with them.
            if (table.Columns.ContainsAggregations || table.Columns.ContainsCalculatedColumns)
            {
                table = SqlTable.NestTable(table);
            }


            SqlColumnCollection measureCols;
            // Without a measure slicer, the aggregated values are those of the slicer dimension's
            // column, cloned without a table binding.
            if (measureSlicer != null)
            {
                measureCols = table.Columns.GetMeasureColumns();
            }
            else
            {
                measureCols = new SqlColumnCollection();
                var measureCol = table.Columns.FindByDimension(slicer.Dimensionality).Clone(null);
                measureCols.Add(measureCol);
            }

            // add alias     
            string measureName = Helpers.GetQualifiedName("Agg_" + Guid.NewGuid().ToString().Substring(0, 5));
            // Exactly one value column is supported. Zero or several throw
            // NotImplementedException.
            if (measureCols.Count != 1)
            {
                throw new NotImplementedException();
            }

            // remove texts
            table.Columns.KeepDimensions(visibleDims);
            // Columns and group-by are cut down to visible dimensions. An overriding slicer's
            // dimension is removed as well, because the override join supplies it again.
            table.GroupBy.KeepDimensions(visibleDims);
            if (slicer != null && IsOverridingSlicer(slicer, tData))
            {
                table.Columns.RemoveDimension(slicer.Dimensionality);
                table.GroupBy.RemoveDimension(slicer.Dimensionality);
            }

            // set correct aggregation also in actual sql column            
            measureCols[0].Aggregation = aggregation;
            // Setting the measures level marks the column as a measure for later processing. It is
            // added only if its key is not already in the table, since measure columns from
            // GetMeasureColumns are already present.
            measureCols[0].Level = tData.MeasuresLevel;

            if (!table.Columns.Contains(measureCols[0].Key.ToString()))
            {
                table.Columns.Add(measureCols[0]);
            }

            // FillGroupByColumns adds the remaining non-aggregated columns to the group-by.
            table.FillGroupByColumns();

            // The override join needs the slicer. Only the override branch fills overrideAxes, but
            // the check makes that precondition explicit.
            if (overrideAxes.Count > 0)
            {
                if (slicer == null)
                {
                    throw new InvalidOperationException("assuming slicer isn't null.");
                }

                table = SqlTable.NestTable(table);

                // The override table is distinct, built from a clone of the base table, and given
                // a key-based name that its cloned columns refer to.
                var overTable = CreateTable(overrideScope, overrideAxes.ToArray(), baseTable.Clone(), true, tData);
                overTable.Name = Helpers.GetQualifiedName(Helpers.GetColumnKey("Override"));
                // Adding the slicer's dimension to visibleDims keeps its columns in the override
                // table and includes it in the column ordering below.
                if (!visibleDims.Contains(slicer.Dimensionality.UniqueID))
                {
                    visibleDims.Add(slicer.Dimensionality);
                }
                overTable.Columns.KeepDimensions(visibleDims);
                overTable.GroupBy.KeepDimensions(visibleDims);

                // join tables together
                table.JoinWith(overTable, SqlTableJoinType.Inner
                    , tData.AddNullComparisonToJoins, tData);

                // readd override dimension to first table
                for (int i = 0; i < overTable.Columns.Count; i++)
                {
                    var column = overTable.Columns[i];
                    // Each override-dimension column is rebuilt as a reference into the override
                    // table, using the alias as its name and the same key. Any column with that
                    // key in the main table is removed first, so the key is not duplicated.
                    if (((Data.Calculations.ILevelExpression)column.Level).ParentDimension.UniqueID == slicer.Dimensionality.UniqueID)
                    {
                        var ncolumn = overTable.Columns.FindByLevelRef(column.Level).Clone(null);
                        ncolumn.TableName = overTable.Name;

                        ncolumn.Name = column.Alias;
                        ncolumn.Key = column.Key;
                        table.Columns.Remove(ncolumn.Key.ToString());
                        table.Columns.Add(ncolumn);
                    }
                }

                table.Columns.OrderColumns(visibleDims);
            }

            // order all columns
            table.Columns.OrderColumns(visibleDims);

            return table;
        }


        #endregion

        #endregion // Private Methods
    }
}
