using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Performs query translation.
    /// </summary>
    public abstract partial class QueryTranslator
    {
        #region Private static methods

        /// <summary>
        /// Creates a table with the specified measures.
        /// </summary>
        /// <param name="scope">All of the members in the scope will be filtered in the result table.</param>
        /// <param name="axes">Each axis determines a group by to include in the table.</param>
        /// <param name="measures">The measures to be retrieved.</param>
        /// <param name="baseTable">The table in which the table is to be built.</param>
        /// <param name="topLevel">Specifies whether to record the top level total in the table's filter collection.</param>
        /// <param name="tData">Contains translation information.</param>
        /// <returns></returns>
        private static SqlTable CreateMeasuresTable(ScopeInfoCollection scope, ScopeInfoCollection[] axes, IAssignableEnumerator measures, SqlTable baseTable, bool topLevel, ITranslationData tData)
        {
            if (measures == null) { throw new ArgumentNullException("measures"); }

            MemberSlicer ms = new MemberSlicer();
            bool evalFilters;
            string hashCode;
            SqlColumn column;
            SqlTable 
                measureTable, 
                formulaTable;

            // Simplify the calculated members
            AssignableReadOnlyDictionary measures2 = new AssignableReadOnlyDictionary();
            for (int i = 0; i < measures.Count; i++)
            {
                IAssignable iAble = measures[i];
                if (!(iAble is CalculatedMember))
                {
                    measures2.Add(iAble);
                }
                else
                {
                    CalculatedMember calcMember = (CalculatedMember)iAble;
                    // The formula is flattened before it is used. It is stored on a deep clone, so
                    // the caller's calculated member keeps its original formula.
                    Data.Calculations.INumericExpression numExpr = SimplifyAssignable(calcMember.EvaluatedFormula.NumericExpressionRootObject as IAssignable, new Dictionary<IDimension, IAssignable>(), tData, out evalFilters);
                    CalculatedMember newCalcMember = (CalculatedMember)calcMember.DeepClone(true);
                    newCalcMember.Formula = new CalculationFormula(calcMember.ParentDimension, string.Empty, numExpr);
                    measures2.Add(newCalcMember);
                }
            }
            // From here on, measures means the simplified list. GetFinalMeasureColumns orders the
            // output by this list.
            measures = measures2;

            // Homogenize the axes
            axes = ScopeInfoCollection.GetWithoutEmpties(axes).ToArray();

            // Isolate the dimensions
            DimensionReadOnlyCollection axesDimensions = ScopeInfoCollection.GetDimensions(axes);
            // Scope dimensions are passed on so the fundamental check can treat filtered
            // dimensions as forced.
            DimensionReadOnlyCollection alwaysForceDims = ScopeInfoCollection.GetDimensions(new ScopeInfoCollection[] { scope });

            // Homogenize the visible axes
            List<ScopeInfoCollection> visibleAxes = ScopeInfoCollection.GetVisible(axes);
            int visibleAxesCount = visibleAxes.Count;

            // Create a group by table with the dimensions of the axes
            SqlTable grouped = baseTable.Clone();
            for (int i = 0; i < axesDimensions.Count; i++)
            {
                Helpers.AddDimensionColumns(axesDimensions[i], grouped, tData);

                // A single-field time dimension with its own dimension table needs that table
                // joined as well, so its fields resolve by ID.
                if (axesDimensions[i] is ITimeDimension &&
                    axesDimensions[i].DimensionFields.Count == 1 && 
                    axesDimensions[i].DimensionTable != null)
                {
                    // This is a single-field time dimensions that have a special dimension table.
                    // The table is also added to the SQL navigation process, so that its fields can be accesses by ID.
                    ApplyDimensionTable(axesDimensions[i], grouped, tData);
                }
            }

            // Group the measures in order to leave no duplicate measures
            IAssignableEnumerator basicMeasures;
            {
                string aggHashCode;
                Dictionary<string, IAssignable> aggregationDict = new Dictionary<string, IAssignable>();
                for (int i = 0; i < measures.Count; i++)
                {
                    List<IAssignable> aggs = GetBasicMeasures(measures[i], baseTable, tData, out evalFilters);
                    for (int j = 0; j < aggs.Count; j++)
                    {
                        aggHashCode = Helpers.CreateHashCode(aggs[j]);
                        if (!aggregationDict.ContainsKey(aggHashCode)) { aggregationDict.Add(aggHashCode, aggs[j]); }
                    }
                }
                basicMeasures = new AssignableCollection();
                // The dictionary holds one entry per hash, so a basic measure used by several
                // formulas is computed once.
                foreach (KeyValuePair<string, IAssignable> item in aggregationDict)
                {
                    (basicMeasures as AssignableCollection).Add(item.Value);
                }
                // If no basic measures could be extracted, the simplified measures are used as
                // they are. The main loop then always has something to iterate when any measure
                // was requested.
                if (basicMeasures.Count == 0) { basicMeasures = measures; }
            }

            // Get the list of column indices and column IDs indicating where to get each measure in the final table
            SortedDictionary<int, string> measureDict = new SortedDictionary<int, string>();

            // Start looping between the items in the basicMeasures list
            Dictionary<string, string> calculationsDict = new Dictionary<string, string>();
            Dictionary<string, SqlTable> aggDict = new Dictionary<string, SqlTable>();
            Dictionary<string, SqlTable> dict = new Dictionary<string, SqlTable>();
            List<SqlTable> cdList = new List<SqlTable>();
            List<IAssignable> added = new List<IAssignable>();
            {
                List<string> modelTables = new List<string>();
                for (int i = 0; i < basicMeasures.Count; i++)
                {
                    IAssignable ens = basicMeasures[i];

                    // Determine whether the measure is a fundamental measure
                    if (IsFundamentalMeasure(ens, baseTable, alwaysForceDims, axesDimensions, tData, out List<string> modelLevelIDs, out evalFilters))
                    {
                        hashCode = String.Empty;

                        // This allows a bypass when the BA model decomposition process is not used.
                        if (!tData.IsSingleTable)
                        {
                            hashCode = Helpers.CreateSortedUniqueStringKey(modelLevelIDs);
                        }

                        // An empty key happens whenever IsSingleTable is set, and also when no
                        // model levels come back. Reusing the first key puts every such
                        // fundamental into the table already built, so a single-table translation
                        // makes at most one plain measure table.
                        if (hashCode == string.Empty && modelTables.Count > 0)
                        {
                            // When the key is empty, the first table created is reused.
                            hashCode = modelTables[0];
                        }

                        ColumnAggregation agg = Helpers.GetAggregation(ens, out IDimension dim);
                        // Only additive aggregations on a measure with a host dimension get their
                        // own grouped table. None, Avg and Count stay in the plain path, and
                        // single-table mode never takes this branch.
                        if (!tData.IsSingleTable && dim != null && agg != ColumnAggregation.None && agg != ColumnAggregation.Avg && agg != ColumnAggregation.Count && IsMeasure(ens))
                        {
                            if (!aggDict.TryGetValue(hashCode, out SqlTable aggTable))
                            {
                                // The fundamental has an aggregation. It is sent to its own SQL table and group by'ed appropriately.
                                // Create a nested measure table
                                aggTable = baseTable.Clone();
                                // Calculated columns are nested first, so the dimension columns
                                // below are added to a plain FromTable and not next to
                                // expressions.
                                if (aggTable.Columns.ContainsCalculatedColumns) { aggTable = SqlTable.NestTable(aggTable); }

                                // Add dimension columns
                                for (int j = 0; j < axesDimensions.Count; j++)
                                {
                                    Helpers.AddDimensionColumns(axesDimensions[j], aggTable.FromTable, tData);
                                    column = aggTable.FromTable.Columns.FindByDimension(axesDimensions[j]);
                                    // The column key decides duplicates. Each axis dimension is
                                    // exposed once in the outer table, even when an earlier pass
                                    // added it already.
                                    if (!aggTable.Columns.Contains(column.Key.ToString()))
                                    {
                                        SqlColumn mc2 = new SqlColumn(column.Alias, aggTable.FromTable, column.Level);
                                        mc2.Key = column.Key;
                                        aggTable.Columns.Add(mc2);
                                    }
                                }

                                // Re-nest the table
                                aggTable = SqlTable.NestTable(aggTable);

                                // Name the table
                                aggTable.Name = Helpers.GetQualifiedName("fundamental_" + Guid.NewGuid().ToString().Substring(0, 5));

                                aggDict.Add(hashCode, aggTable);
                                modelTables.Add(hashCode);
                            }

                            // Each aggregated fundamental is added as a level column on a
                            // placeholder dimension wrapping dim. Its UniqueID then serves as the
                            // column key in the shared aggregated table.
                            IDimension hostDim = new DummyDimension(dim);
                            ILevel hostLev = new DummyLevel(hostDim.ParentDataSource, hostDim, LevelTypes.Undetermined, 1L);
                            Helpers.AddLevelColumn(hostLev, aggTable, hostLev.UniqueID, tData);

                            column = aggTable.Columns[hostLev.UniqueID];
                            // Retagging the column as a measure with the fundamental's aggregation
                            // makes it an aggregated measure and not a group-by column.
                            column.Level = tData.MeasuresLevel;
                            column.Aggregation = agg;

                            aggTable.FillGroupByColumns();
                        }
                        else
                        {
                            if (!dict.TryGetValue(hashCode, out measureTable))
                            {
                                // Create a nested measure table
                                measureTable = baseTable.Clone();
                                if (measureTable.Columns.ContainsCalculatedColumns) { measureTable = SqlTable.NestTable(measureTable); }

                                // Add dimension columns
                                for (int j = 0; j < axesDimensions.Count; j++)
                                {
                                    Helpers.AddDimensionColumns(axesDimensions[j], measureTable.FromTable, tData);
                                    column = measureTable.FromTable.Columns.FindByDimension(axesDimensions[j]);
                                    if (!measureTable.Columns.Contains(column.Key.ToString()))
                                    {
                                        SqlColumn mc2 = new SqlColumn(column.Alias, measureTable.FromTable, column.Level);
                                        mc2.Key = column.Key;
                                        measureTable.Columns.Add(mc2);
                                    }
                                }

                                if (!tData.IsSingleTable)
                                {
                                    measureTable = SqlTable.NestTable(measureTable);
                                }

                                measureTable.FillGroupByColumns();

                                // A new table starts as constant. Any fundamental whose filters
                                // cannot be evaluated in place clears the flag below, which forces
                                // the axes to be applied later.
                                measureTable.IsConstantMeasureTable = true;

                                // Name the table
                                measureTable.Name = Helpers.GetQualifiedName("fundamental_" + Guid.NewGuid().ToString().Substring(0, 5));

                                dict.Add(hashCode, measureTable);
                                modelTables.Add(hashCode);
                            }

                            ApplyFundamental(ens, measureTable, out column, tData);

                            if (!evalFilters) { measureTable.IsConstantMeasureTable = false; }
                        }

                        // Here column is the one last set in this iteration: by the aggregated
                        // branch or by ApplyFundamental. Its key is what the final loop looks up
                        // to place measure i.
                        measureDict.Add(i, column.Key.ToString());
                    }
                    else
                    {
                        hashCode = Helpers.CreateHashCode(ens);
                        if (calculationsDict.ContainsKey(hashCode))
                        {
                            // The calculation has been added before
                            measureDict.Add(i, calculationsDict[hashCode]);
                        }
                        else
                        {
                            // Calculated formulas get their own table. They are never merged into
                            // the fundamental tables, and the hash check above builds each
                            // distinct formula only once.
                            formulaTable = CreateFormulaTable(scope, axes, ens, baseTable, baseTable, tData);

                            // The last column is always a measure column, the rest are grouped by columns
                            SqlColumn lastColumn = formulaTable.Columns.Last;
                            // The measure column is taken off and added back with the formula's
                            // hash as its key. The final mapping can then find it by that hash.
                            formulaTable.Columns.RemoveLast();
                            lastColumn.Key = hashCode;
                            formulaTable.Columns.Add(lastColumn);
                            measureDict.Add(i, formulaTable.Columns.Last.Key.ToString());
                            calculationsDict.Add(hashCode, formulaTable.Columns.Last.Key.ToString());

                            cdList.Add(formulaTable);
                        }
                    }
                }

                if (aggDict.Count > 0)
                {
                    foreach (KeyValuePair<string, SqlTable> item in aggDict)
                    {
                        SqlTable aggTable = item.Value;
                        OptimizeAggregatedTable(aggTable);
                        // The aggregated tables join the plain ones under fresh keys, so the keys
                        // cannot clash with model-level hash codes. They are then processed
                        // exactly like the plain tables.
                        dict.Add(Guid.NewGuid().ToString(), aggTable);
                    }
                }
            }

            // Create as many measure tables as the dimensions dictate
            SqlTable lastJoin, basicOptimization;
            MeasureTranslationInfo mti = null;

            List<SqlTable> measureTableList = new List<SqlTable>();
            List<SqlTable> axesTables = new List<SqlTable>();
            if (dict.Count > 0)
            {
                // Create the measure tables
                List<ScopeInfoCollection> scopes = scope.GetSeparateCollections();
                // Scope members only filter. Hiding them keeps them from adding visible group-by
                // columns next to the axes.
                for (int i = 0; i < scopes.Count; i++) { scopes[i].IsVisible = false; }
                List<ScopeInfoCollection> jointScope = new List<ScopeInfoCollection>(axes);
                jointScope.AddRange(scopes);

                foreach (KeyValuePair<string, SqlTable> pair in dict)
                {
                    measureTable = pair.Value;
                    lastJoin = measureTable;
                    basicOptimization = measureTable;

                    // Apply the axes if:
                    // There is at least one visible axis (visibleAxesCount > 0)
                    // There is at least one filter (baseTable.Columns.Count > 0)
                    // The table is not marked as a constant measure table
                    if (visibleAxesCount > 0 || baseTable.Columns.Count > 0 || !measureTable.IsConstantMeasureTable)
                    {
                        basicOptimization = SqlTable.NestTable(measureTable);
                        SqlColumnCollection measureColumns = basicOptimization.Columns.GetMeasureColumns();
                        // Rows where every measure column is null are dropped. Measures are joined
                        // with Or, so a row stays if any one measure has a value.
                        basicOptimization.ApplyNoNulls(measureColumns, BooleanOperator.Or);

                        // The last argument is true only when there is a single measure table.
                        // axesTables holds the value from the last table processed, and it is
                        // joined after the union below.
                        ApplyAxes(jointScope.ToArray(), baseTable, lastJoin, basicOptimization, true, dict.Count == 1, out axesTables, tData);
                    }
                    measureTableList.Add(basicOptimization);
                }
            }

            // Union all those measure tables
            SqlTable unionTable = null;

            if (measureTableList.Count == 1)
            {
                unionTable = measureTableList[0];
            }
            else if (measureTableList.Count > 1)
            {
                // Null comparers are requested only when no formula tables follow. Whenever
                // formula tables exist, they are requested in the later unions instead.
                bool nullComparers = cdList.Count == 0;
                unionTable = UnionMeasureTables(measureTableList, nullComparers, tData);

                if (axesTables.Count > 0)
                {
                    // The union is nested before the joins, so the axis joins apply to its
                    // combined rows and not to a branch of it.
                    unionTable = SqlTable.NestTable(unionTable);

                    for (int i = 0; i < axesTables.Count; i++)
                    {
                        unionTable.JoinWith(axesTables[i], SqlTableJoinType.Inner, tData.AddNullComparisonToJoins, tData);
                    }
                }
            }

            // Union any calculated member tables with the measure table
            if (cdList.Count == 0)
            {
                mti = new MeasureTranslationInfo(unionTable);
            }
            else if (cdList.Count == 1)
            {
                formulaTable = cdList[0];

                // A formula table with computed columns or joins is wrapped, so the union sees
                // plain output columns.
                if (formulaTable.Columns.ContainsCalculatedColumns || formulaTable.JoinInfo.Count > 0)
                { formulaTable = SqlTable.NestTable(formulaTable); }

                if (unionTable != null)
                {
                    // With more than one measure table, the union is a compound query. Nesting it
                    // lets it act as a single branch in the next union.
                    if (dict.Count > 1)
                    {
                        unionTable = SqlTable.NestTable(unionTable);
                    }
                    mti = new MeasureTranslationInfo(UnionMeasureTables(new List<SqlTable>() { unionTable, formulaTable }, true, tData));
                }
                else
                {
                    mti = new MeasureTranslationInfo(formulaTable);
                }
            }
            else
            {
                // Only the first formula table is checked for aggregations or grouping before the
                // union. The union is then nested again if the result has computed columns or
                // joins.
                if (cdList[0].Columns.ContainsAggregations || cdList[0].GroupBy.Count > 0)
                {
                    cdList[0] = SqlTable.NestTable(cdList[0]);
                }
                SqlTable cdTable = UnionMeasureTables(cdList, true, tData);

                if (cdTable.Columns.ContainsCalculatedColumns || cdTable.JoinInfo.Count > 0)
                { cdTable = SqlTable.NestTable(cdTable); }

                if (unionTable != null)
                {
                    if (dict.Count > 1)
                    {
                        unionTable = SqlTable.NestTable(unionTable);
                    }
                    List<SqlTable> lt = new List<SqlTable>();
                    lt.Add(unionTable);
                    cdTable = SqlTable.NestTable(cdTable);
                    lt.Add(cdTable);
                    mti = new MeasureTranslationInfo(UnionMeasureTables(lt, true, tData));
                }
                else
                {
                    mti = new MeasureTranslationInfo(cdTable);
                }
            }

            // The final nesting gives a flat outer select. Measure columns can be removed, cloned
            // and reordered there without touching the inner query.
            mti.ResultTable = SqlTable.NestTable(mti.ResultTable);

            SqlColumnCollection columns = mti.ResultTable.Columns.RemoveMeasures();
            foreach (KeyValuePair<int, string> pair in measureDict)
            {
                // measureDict is keyed by the index into basicMeasures, so the key is rebuilt from
                // that list and not from the requested measures. Duplicates that share a key are
                // added only once.
                string columnKey = Helpers.CreateHashCode(basicMeasures[pair.Key]);
                if (!mti.ResultTable.Columns.Contains(columnKey))
                {
                    // The column is cloned from the set RemoveMeasures returned, so the original
                    // measure column stays out of the result table. Only the copy with the
                    // measure's own key and a fresh alias goes back in.
                    column = columns[pair.Value];
                    column = column.Clone(null);
                    column.Key = columnKey;
                    column.Alias = Helpers.GetQualifiedName(Helpers.GetColumnKey("measure"));
                    mti.ResultTable.Columns.Add(column);
                }
            }

            // Sort the measures according to the original list
            SqlColumnCollection finalColumns = GetFinalMeasureColumns(measures, mti.ResultTable, tData);

            mti.ResultTable.Columns.RemoveMeasures();
            mti.ResultTable.Columns.AddRange(finalColumns);

            return mti.ResultTable;
        }

        #endregion

        #region Create table public static methods

        /// <summary>
        /// Creates a table with the specified axes.
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="axes">Each axis group by to include in the table.</param>
        /// <param name="baseTable">The table in which the table is to be built.</param>
        /// <param name="group">Indicates whether to group the table.</param>
        /// <param name="tData">Contains translation information.</param>
        /// <returns></returns>
        public static SqlTable CreateTable(ScopeInfoCollection scope, ScopeInfoCollection[] axes, SqlTable baseTable, bool group, ITranslationData tData)
        {
            // Fetch all dimensions
            DimensionReadOnlyCollection dimensions = new DimensionReadOnlyCollection();
            int visibleAxesCount = 0, axesCount = 0, dimensionCount = 0;

            for (int i = 0; i < axes.Length; i++)
            {
                // Only non-empty axes are counted, but dimensions are still collected from every
                // axis.
                if (axes[i].Count > 0)
                {
                    axesCount++;
                    if (axes[i].IsVisible) { visibleAxesCount++; }
                    dimensionCount += axes[i].Count;
                }
                IDimensionEnumerator dd = axes[i].Dimensions;
                for (int j = 0; j < dd.Count; j++)
                {
                    if (!dimensions.Contains(dd[j].UniqueID))
                    {
                        dimensions.Add(dd[j]);
                    }
                }
            }

            // Add the dimension columns to the base table
            SqlTable nt = baseTable.Clone();
            for (int i = 0; i < dimensions.Count; i++)
            {
                // A dimension already present in the base table is not added twice.
                if (nt.Columns.FindByDimension(dimensions[i]) == null)
                {
                    Helpers.AddDimensionColumns(dimensions[i], nt, tData);
                }
            }

            nt = SqlTable.NestTable(nt);

            // Grouping by every column turns the table into the distinct combinations of the axis
            // members.
            if (group)
            {
                nt.FillGroupByColumns();
            }

            SqlTable nestedTable2 = SqlTable.NestTable(nt);
            List<ScopeInfoCollection> scopes = scope.GetSeparateCollections();
            for (int i = 0; i < scopes.Count; i++) { scopes[i].IsVisible = false; }

            List<ScopeInfoCollection> jointSet = new List<ScopeInfoCollection>(axes);
            jointSet.AddRange(scopes);

            List<SqlTable> additionalTables = new List<SqlTable>();
            ApplyAxes(jointSet.ToArray(), baseTable, nt, nestedTable2, true, true, out additionalTables, tData);

            return nestedTable2;
        }

        /// <summary>
        /// Creates a table with all the specified parameters.
        /// </summary>
        /// <param name="scope">All of the members in the scope will be filtered in the result table.</param>
        /// <param name="axes">Each axis group by to include in the table.</param>
        /// <param name="measuresSlicer">The measures to be retrieved.</param>
        /// <param name="baseTable">The table in which the table is to be built.</param>
        /// <param name="topLevel">Specifies whether to record the top level total in the table's filter collection.</param>
        /// <param name="tData">Contains translation information.</param>
        /// <returns></returns>
        public static SqlTable CreateTable(ScopeInfoCollection scope, ScopeInfoCollection[] axes, MemberSlicer measuresSlicer, SqlTable baseTable, bool topLevel, ITranslationData tData)
        {
            if (axes == null || baseTable == null) { throw new ArgumentNullException("measuresSlicer"); }
            // A null scope is treated as no filter.
            if (scope == null) { scope = new ScopeInfoCollection(); }

            // Get the table that will contain the measures 
            if (measuresSlicer == null)
            {
                // When no measures are requested, the result is only the grouped axis table.
                return CreateTable(scope, axes, baseTable, true, tData);
            }

            // The measures are read from the slicer's first parameter, so the slicer must have at
            // least one parameter.
            IAssignableEnumerator measures = measuresSlicer.Parameters[0].Value.AsReadOnlyDictionary;
            MeasureTranslationInfo m = new MeasureTranslationInfo(null);

            // Create the measure table
            return CreateMeasuresTable(scope, axes, measures, baseTable, topLevel, tData);
        }
        #endregion
    }
}
