/*
 * Turns a Query into an SqlTable. The query's scope is split into dimension selections and a
 * single measure selection, which is merged with the measures found on the rows and columns. Those
 * selections are pushed into the per-dimension ScopeInfos, and CreateTable is run over a base
 * table from tData that is nested twice. The result is then, in order: optionally unioned with a
 * table of per-measure default values, joined to dimension or lookup tables, ordered, and given
 * its final column list. tData.MeasuresLevel and tData.RowLimit are set before any CreateTable
 * call reads tData.
 */
using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Tools;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public abstract partial class QueryTranslator
    {
        /// <summary>
        /// Main function.
        /// </summary>
        /// <param name="query"></param>
        /// <param name="tData"></param>
        /// <returns></returns>
        public static SqlTable Translate(Query query, ITranslationData tData)
        {
            // Validating the method arguments.
            if (query == null)
                throw new ArgumentNullException("query");

            if (tData == null)
                throw new ArgumentNullException("tData");


            // Separating the selection, the filter and the multi selections.
            // Selection is a Dimensionality object holding a Dimension object and the 'defining' selections.
            ISlicer tempSel;
            // selection takes scope slicers on non-measure dimensions that pass
            // Helpers.CheckDimensions; rows and cols take the first slicer of each row or column
            // section that is not on a measure dimension.
            SlicerCollection selection = new SlicerCollection();
            SlicerCollection rows = new SlicerCollection();
            SlicerCollection cols = new SlicerCollection();

            // Stays null when no measure appears in the scope, rows or columns, and the later
            // measure-only steps are then skipped.
            MemberSlicer measureTempSel = null;
            // Stays true only if no row or column section starts with a measure slicer, meaning
            // any measure came from the scope alone.
            bool isRowColMeasuresEmpty = true;
            Dictionary<IDimension, ISlicer> dimensionsInfo = new Dictionary<IDimension, ISlicer>();

            // Extracting the selection and the dimensions of the query.
            for (int i = 0; i < query.Scope.Count; i++)
            {
                // If the scope holds several measure slicers, each overwrites the previous one, so
                // only the last is kept; the cast throws if a measure slicer is not a
                // MemberSlicer.
                tempSel = query.Scope[i];
                if (tempSel.Dimensionality.DimensionType == DimensionTypes.Measure)
                    measureTempSel = (MemberSlicer)tempSel;
                else if (Helpers.CheckDimensions(tempSel))
                {
                    selection.Add(tempSel);
                    // Dictionary.Add throws an ArgumentException if two scope slicers share the
                    // same Dimensionality.
                    dimensionsInfo.Add(tempSel.Dimensionality, tempSel);
                }
            }

            //validating the measure and extracting to the measureTempSel object the combination of the measures of the row and col
            for (int i = 0; i < query.Rows.Count; i++)
            {
                // Only the first slicer of each row section is examined; any further slicers in
                // the section are ignored here.
                tempSel = query.Rows[i].Slicers[0];
                if (tempSel.Dimensionality.DimensionType == DimensionTypes.Measure)
                {
                    isRowColMeasuresEmpty = false;
                    // Without IsFilteringMeasures each row measure replaces the previous one, so
                    // the last wins; with it, the row measure is intersected with what was
                    // gathered so far, scope measures included.
                    if (measureTempSel == null || !query.IsFilteringMeasures)
                        measureTempSel = (MemberSlicer)tempSel;
                    else
                        measureTempSel = MemberSlicer.Intersection(measureTempSel, (MemberSlicer)tempSel);
                }
                else
                {
                    rows.Add(tempSel);
                    Helpers.ValidateDimensions(tempSel);
                }
            }
            for (int i = 0; i < query.Columns.Count; i++)
            {
                tempSel = query.Columns[i].Slicers[0];
                // Same handling as the rows loop, except that Intersection receives the column
                // slicer as its first argument.
                if (tempSel.Dimensionality.DimensionType == DimensionTypes.Measure)
                {
                    isRowColMeasuresEmpty = false;
                    if (measureTempSel == null || !query.IsFilteringMeasures)
                        measureTempSel = (MemberSlicer)tempSel;
                    else if (query.IsFilteringMeasures)
                        measureTempSel = MemberSlicer.Intersection((MemberSlicer)tempSel, measureTempSel);
                }
                else
                {
                    cols.Add(tempSel);
                    Helpers.ValidateDimensions(tempSel);
                }
            }

            //in case of a single measure set in row or col, we will use the measureTempSel as it is.
            if (measureTempSel != null)
                if (isRowColMeasuresEmpty)
                    if (measureTempSel.Parameters["Members Of The Same Dimension"].Value.Count > 1)
                    {
                        // When the measures come only from the scope and name more than one
                        // member, they are folded into one calculated member that adds them, so
                        // the rest of the translation sees a single measure.
                        IAssignableEnumerator enumerator = measureTempSel.Parameters["Members Of The Same Dimension"].Value.AsReadOnlyDictionary;

                        // Left fold: for members A, B, C the loop builds Plus(Plus(A, B), C).
                        IAssignable tempMember = enumerator[0];
                        for (int i = 1; i < enumerator.Count; i++)
                        {
                            PlusOperator plus = new PlusOperator();
                            plus.Parameters["Operator Left"].Assign(tempMember);
                            plus.Parameters["Operator Right"].Assign(enumerator[i]);
                            tempMember = plus;
                        }

                        // The summed expression becomes a formula with an empty name, wrapped in a
                        // calculated member on the last level of the measure dimensionality, and
                        // measureTempSel is replaced by a slicer over that member.
                        CalculationFormula newFormula = new CalculationFormula(measureTempSel.Dimensionality, "", (Data.Calculations.INumericExpression)tempMember);
                        measureTempSel = MemberSlicer.CreateFromMember(new CalculatedMember(measureTempSel.Dimensionality.LastLevel, "") { Formula = newFormula });
                    }

            // Only the first measure dimension of the data source supplies the measures level;
            // CreateTable and the later default-value members read it from tData.
            tData.MeasuresLevel = query.DataSource.MeasureDimensions[0].LastLevel;
            tData.RowLimit = query.DataSource.RowLimit;

            ScopeInfoCollection datasetIncludedSelections = new ScopeInfoCollection();
            ScopeInfoCollection rowDimensionsSelections = new ScopeInfoCollection(rows, true);
            ScopeInfoCollection colDimensionsSelections = new ScopeInfoCollection(cols, true);

            // Adding the selections.
            for (int i = 0; i < selection.Count; i++)
            {
                ISlicer sel = selection[i];

                // Descendants slicers are dropped on single-table sources. Otherwise one survives
                // only when its dimensionality has a shared dimension and at most one dimension
                // field.
                if (tData.IsSingleTable && (sel is DescendantsSlicer)) //Do not include DescendantSelection in SQL database
                    continue;

                if (!tData.IsSingleTable && (sel is DescendantsSlicer) && !sel.Dimensionality.HasSharedDimension) // this case relevant only for OLAP Data Sources, when there is a Descendants selection on a non shared dimension.
                    continue;

                if (!tData.IsSingleTable && (sel is DescendantsSlicer) && (sel.Dimensionality.DimensionFields.Count > 1 || !sel.Dimensionality.HasSharedDimension))
                    continue;

                ScopeInfo newScopeInfo = new ScopeInfo(sel);

                datasetIncludedSelections.Add(newScopeInfo);
            }


            //Add all the selections of the rows and cols to each others dimensionSelcetionsScopeInfo
            datasetIncludedSelections.IsVisible = false;
            // Each kept scope selection is appended to the Scope of the row and column ScopeInfos
            // in order. The inner loop stops after the first ScopeInfo on the same dimensionality,
            // so for rows [Product, Region] a Product selection reaches only the Product row info,
            // while the column infos are still visited.
            for (int i = 0; i < datasetIncludedSelections.Count; i++)
            {
                ScopeInfo datasetIncludedSelection = datasetIncludedSelections[i];

                ScopeInfoCollection[] scopeInfos = new ScopeInfoCollection[] { rowDimensionsSelections, colDimensionsSelections };

                for (int j = 0; j < scopeInfos.Length; j++)
                    for (int k = 0; k < scopeInfos[j].Count; k++)
                    {
                        ScopeInfo dimensionSelection = scopeInfos[j][k];

                        dimensionSelection.Scope.Add(datasetIncludedSelection.Slicer);

                        if (datasetIncludedSelection.Slicer.Dimensionality == dimensionSelection.Slicer.Dimensionality)
                            break;

                    }
            }


            // Separating the table into three tables. This is done in order to bypass the error
            // in Oracle that does not support return GROUP BY columns, the aggregate on a GROUP BY column in the SELECT.
            SqlTable mainTable = SqlTable.NestTable(SqlTable.NestTable(tData.GetBaseTable()));

            // Both CreateTable overloads receive the dataset selections and the row and column
            // ScopeInfos; the measure-less overload is used when no measure was found.
            SqlTable resultTable;
            if (measureTempSel != null)
                resultTable = CreateTable(datasetIncludedSelections, new ScopeInfoCollection[] { rowDimensionsSelections, colDimensionsSelections }, measureTempSel, mainTable, true, tData);
            else
                resultTable = CreateTable(datasetIncludedSelections, new ScopeInfoCollection[] { rowDimensionsSelections, colDimensionsSelections }, mainTable, true, tData);


            // Grouping, date-time modifiers, calculated columns, aggregations, unions or joins
            // cause the table to be wrapped, so the later union, joins and ordering act on an
            // outer query over it.
            if (resultTable.GroupBy.Count > 0 || resultTable.Columns.ContainsDateTimeModifiers || resultTable.Columns.ContainsCalculatedColumns || resultTable.Columns.ContainsAggregations || resultTable.UnionWith.Count > 0 || resultTable.JoinInfo.Count > 0)
                resultTable = SqlTable.NestTable(resultTable);

            // Sorting the columns according to the original query.
            DimensionReadOnlyCollection dimensions = new DimensionReadOnlyCollection();
            // Output columns are ordered by the row dimensions first, then the column dimensions.
            dimensions.AddRange(rows.Dimensions);
            dimensions.AddRange(cols.Dimensions);
            resultTable.Columns.OrderColumns(dimensions);

            // Default-value handling runs only when there is a measure and at least one row or
            // column dimension.
            if (measureTempSel != null && dimensions.Count > 0)
            {
                IAssignableEnumerator enumerator = measureTempSel.Parameters[0].Value.AsReadOnlyDictionary;

                for (int i = 0; i < enumerator.Count; i++)
                {
                    IAssignable measure = enumerator[i];

                    // The first measure with a ValueIfNull triggers building one companion
                    // selection that covers every measure; the break at the end keeps it from
                    // being built again.
                    if (measure is CalculatedMember && (measure as CalculatedMember).ValueIfNull != null)
                    {
                        MemberSlicer outerMSel = new MemberSlicer();

                        for (int j = 0; j < enumerator.Count; j++)
                        {
                            measure = enumerator[j];

                            //createing the needed column for this measure
                            StaticNumber number;
                            // Measures with a ValueIfNull contribute that value converted to
                            // double; all others contribute 0.
                            if (measure is CalculatedMember && (measure as CalculatedMember).ValueIfNull != null)
                                number = Convert.ToDouble((measure as CalculatedMember).ValueIfNull);
                            else
                                number = 0;

                            // The formula's name is the constant's text, for example a ValueIfNull
                            // of "5" gives a formula named after the number 5.
                            CalculationFormula formula = new CalculationFormula(((ILevelExpression)tData.MeasuresLevel).ParentDimension, number.ToString(), number);

                            CalculatedMember cm = new CalculatedMember(tData.MeasuresLevel, "");
                            cm.Formula = formula;

                            outerMSel.Parameters[0].Value.Append(cm);
                        }

                        //remove time dimension scope infos
                        ScopeInfoCollection consScopeInfo = new ScopeInfoCollection();
                        // Time-dimension selections are left out of the default-value table, so
                        // its constant rows are not limited by the time filter.
                        for (int j = 0; j < datasetIncludedSelections.Count; j++)
                        {
                            ScopeInfo scopeInfo = datasetIncludedSelections[j];
                            if (scopeInfo.Slicer.Dimensionality is ITimeDimension)
                                continue;

                            consScopeInfo.Add(scopeInfo);
                        }

                        // The companion table is unioned with the result. The wrapping query sums
                        // every measure column and groups by all others, so each dimension
                        // combination gets one row combining real and constant values.
                        SqlTable unionedTable = CreateTable(consScopeInfo, new ScopeInfoCollection[] { rowDimensionsSelections, colDimensionsSelections }, outerMSel, mainTable, false, tData);

                        unionedTable.IsNestedQuery = true;
                        resultTable.UnionWith.Add((ISqlTable)unionedTable);
                        resultTable.IsNestedQuery = true;
                        resultTable = SqlTable.NestTable(resultTable);

                        for (int j = 0; j < resultTable.Columns.Count; j++)
                        {
                            SqlColumn column = resultTable.Columns[j];
                            if (column.Level != null && column.Level.LevelType == LevelTypes.Measures_Level)
                                column.Aggregation = ColumnAggregation.Sum;
                            else
                                resultTable.GroupBy.Add(column);
                        }


                        break;
                    }
                }
            }

            // Maps dimension table names to the table already joined. The first column of a
            // dimension table creates the join; later columns of the same table are only
            // redirected to its key column alias.
            Dictionary<string, SqlTable> visitedDimTablesAlias = new Dictionary<string, SqlTable>();
            for (int i = 0; i < resultTable.Columns.Count; i++)
            {
                SqlColumn column = resultTable.Columns[i];
                // Measure columns, columns without a level and time-dimension columns are never
                // joined.
                if (column.Level != null && column.Level.LevelType != LevelTypes.Measures_Level && !(((ILevelExpression)column.Level).ParentDimension is ITimeDimension))
                {
                    if (((ILevelExpression)column.Level).ParentDimension.DimensionTable != null || !string.IsNullOrEmpty(((ILevelExpression)column.Level).ParentDimension.LookupTable))
                    {
                        SqlColumn dimensionKeyColumn;
                        SqlTable dimensionTable = SqlTable.CreateDimensionTable(Helpers.GetDimensionTable(((ILevelExpression)column.Level).ParentDimension), column.Level, null, out dimensionKeyColumn, tData);

                        if (!dimensionTable.Columns.Contains(dimensionKeyColumn.Key.ToString()))
                            dimensionTable.Columns.Add(dimensionKeyColumn);

                        // Lookup-table dimensions are always joined and get a cloned key column
                        // with a fresh GUID key and a "key_" alias, inserted before the current
                        // column; i++ steps past the shifted column so each original column is
                        // visited once.
                        if (!string.IsNullOrEmpty(((ILevelExpression)column.Level).ParentDimension.LookupTable))
                        {
                            SqlColumn foreignKey = column.Clone(null);
                            foreignKey.Key = Guid.NewGuid().ToString();
                            foreignKey.Alias = Helpers.GetQualifiedName("key_" + column.Alias);

                            resultTable.JoinWithDimensionTable(dimensionTable, column, dimensionKeyColumn);
                            resultTable.Columns.Insert(i, foreignKey);
                            i++;
                        }
                        else if (!visitedDimTablesAlias.ContainsKey(dimensionTable.Name))
                        {
                            resultTable.JoinWithDimensionTable(dimensionTable, column, dimensionKeyColumn);
                            visitedDimTablesAlias.Add(dimensionTable.Name, dimensionTable);
                        }
                        else
                        {
                            column.Name = dimensionKeyColumn.Alias;
                            column.TableName = dimensionTable.Name;
                        }
                    }
                }
            }

            // Nested once more so that ordering and the column rebuild below work on aliases
            // exposed by the inner query.
            resultTable = SqlTable.NestTable(resultTable);
            // Without sort info, every non-measure column with a level gets an ascending ORDER BY,
            // in the current column order.
            if (query.SQLSortInfo == null)
            {
                //Adding the orderBy only by the dimensions, toawhish measures added when ther `s sorting info
                for (int i = 0; i < resultTable.Columns.Count; i++)
                {
                    SqlColumn column = resultTable.Columns[i];
                    if (column.Level != null && column.Level.LevelType != LevelTypes.Measures_Level)
                    {
                        SqlColumn orderByColumn = new SqlColumn(column.Alias, null, column.Level);
                        orderByColumn.TableName = column.TableName;
                        resultTable.OrderBy.Add(new OrderByColumn(orderByColumn, OrderByDirection.Asc));
                    }
                }
            }
            else
            {
                // Maps each measure's UniqueID to its column by position: the n-th measure column
                // found is paired with the n-th member of measureTempSel.
                Dictionary<string, SqlColumn> measureListCalls = new Dictionary<string, SqlColumn>();
                if (measureTempSel != null)
                {
                    IAssignableEnumerator enumerator = measureTempSel.Parameters[0].Value.AsReadOnlyDictionary;
                    for (int i = 0; i < resultTable.Columns.Count; i++)
                    {
                        SqlColumn column = resultTable.Columns[i];
                        if (column.Level != null && column.Level.LevelType == LevelTypes.Measures_Level)
                        {
                            measureListCalls.Add(enumerator[measureListCalls.Count].UniqueID, column);
                        }
                    }
                }

                ApplySorting(resultTable, query.SQLSortInfo, measureListCalls);
            }


            // Paging is copied as-is from the query onto the outermost table.
            resultTable.PagingInfo = query.PagingInfo;

            // Go over the columns and replace them with columnt that point over the table. This will help us align the dimension with the correct column
            SqlColumnCollection columns = resultTable.Columns.GetRange(0, resultTable.Columns.Count);
            // Columns are cleared and rebuilt per query section, so the final order follows the
            // rows sections and then the columns sections, with measures last.
            resultTable.Columns.Clear();

            SqlColumnCollection columnsToAppend = new SqlColumnCollection();

            //This will make sure we give each dimension the correct columns as defined by all the selections sum (hierarchies)
            QuerySectionCollection allSections = new QuerySectionCollection();
            allSections.AddRange(query.Rows);
            allSections.AddRange(query.Columns);

            for (int i = 0; i < allSections.Count; i++)
            {
                IDimension dim = allSections[i].Dimension;
                if (dim.DimensionType != DimensionTypes.Measure)
                {
                    SqlColumnCollection hierCols = new SqlColumnCollection();
                    // Single-table sources take the existing columns of a non-time dimension
                    // unchanged. Otherwise one column is produced for each level from index 1
                    // onward, each cloned from the deepest level's column with its key, alias and
                    // level replaced. For levels [L0, Year, Month] that gives Year and Month.
                    if (tData.IsSingleTable && !(dim is ITimeDimension))
                    {
                        hierCols.AddRange(columns.FindAllByDimension(dim));
                    }
                    else
                    {
                        ILevel deepestLevel = columns.FindDeepestHierarchyLevel(dim);

                        for (long j = 1; j < dim.Levels.Count; j++)
                        {
                            SqlColumn column = (columns.FindByLevelRef(deepestLevel)).Clone(resultTable.FromTable);
                            column.Key = ((IAssignable)dim.Levels[j]).UniqueID;
                            column.Alias = Helpers.GetQualifiedName(StringTools.GetPhysicalName(((IAssignable)dim.Levels[j]).UniqueID));
                            column.Level = dim.Levels[j];

                            // For time dimensions with date-time members the column takes its
                            // level's type, and its alias gets a random five-character suffix so
                            // repeated level types do not clash.
                            if (dim is ITimeDimension && (dim as ITimeDimension).HasDateTimeMembers)
                            {
                                column.ApplyLevelType(dim.Levels[j].LevelType);
                                column.Alias = Helpers.GetColumnKey(dim.Levels[j].LevelType.ToString() + "_" + Guid.NewGuid().ToString().Substring(0, 5));
                            }

                            hierCols.Add(column);
                        }
                    }

                    // When time-level columns are not requested, a date-time time dimension's
                    // level columns collapse into one timestamp column.
                    if (!tData.ReturnTimeLevelCols && dim is ITimeDimension && (dim as ITimeDimension).HasDateTimeMembers)
                    {
                        columnsToAppend.Add(SqlColumn.GetTimeStampColumn(hierCols));
                    }
                    else
                        columnsToAppend.AddRange(hierCols);
                }
            }

            columnsToAppend.AddRange(columns.GetMeasureColumns());
            resultTable.Columns.AddRange(columnsToAppend);

            return resultTable;
        }
    }
}
