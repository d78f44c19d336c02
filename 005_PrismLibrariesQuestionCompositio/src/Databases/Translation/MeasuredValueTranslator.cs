/*
 * Turns measured values and measures into query sections, column keys and SQL table changes. A
 * measured value carries its settings in two named parameters, "Measured Value Members" and
 * "Measured Value Measure", and the helpers read these to collect levels, dimensions, slicers and
 * a measure and to build query sections. GetAsMeasure reduces an assignable to a single measure
 * where it can, and GetMeasureKey and GetMeasuredValueKey name the resulting columns. ApplyMeasure
 * and JoinWithMeasuredValueTable write those columns into chains of SqlTable objects, and
 * NestTable wraps a table so another layer can be built over its aliased columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
  internal class MeasuredValueTranslator
  {
    /// <summary>
    /// Builds the query for a measured value evaluated inside a scope. First, the levels fixed by
    /// the measured value's own members are gathered into mvBaseLevels, deduplicated by UniqueName.
    /// Every scope level not fixed there is then left free through a CurrentFunction, with one
    /// section per dimension. Example: scope {Year, Month, Region} with base {Region} gives one
    /// section whose slicer holds current-member functions for Year and Month, if both belong to
    /// the same dimension.
    /// </summary>
    private static QuerySectionCollection GetMeasuredValueQuery(MeasuredValue measuredValue, LevelReadOnlyCollection scope, out LevelReadOnlyCollection mvBaseLevels)
    {
      mvBaseLevels = new LevelReadOnlyCollection();
      if (measuredValue.Parameters["Measured Value Members"].IsAssigned)
      {
        IAssignableEnumerator membersEnumerator = measuredValue.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
        for (int i = 0; i < membersEnumerator.Count; i++)
        {
          IAssignable iAssignable = membersEnumerator[i];
          if (iAssignable is ISlicer)
          {
            LevelReadOnlyCollection slicerLevels = (iAssignable as ISlicer).GetLevels();
            for (int j = 0; j < slicerLevels.Count; j++)
            {
              ILevel slicerLevel = slicerLevels[j];
              if (!mvBaseLevels.Contains(slicerLevel.UniqueName))
              {
                mvBaseLevels.Add(slicerLevel);
              }
            }
          }
          else
          {
            // Any member that is not a slicer is treated as a member expression and contributes
            // its parent level.
            IMemberExpression memberExpression = iAssignable as IMemberExpression;
            if (!mvBaseLevels.Contains(memberExpression.ParentLevel.UniqueName))
            {
              mvBaseLevels.Add(memberExpression.ParentLevel);
            }
          }
        }
      }

      QuerySectionCollection mvQuery = new QuerySectionCollection();
      Dictionary<IDimension, QuerySection> querySections = new Dictionary<IDimension, QuerySection>();
      for (int i = 0; i < scope.Count; i++)
      {
        ILevel level = scope[i];
        if (!mvBaseLevels.Contains(level.UniqueName))
        {
          QuerySection mvSection;
          // Keeping one section per dimension means several free levels of the same dimension
          // share one MemberSlicer instead of each adding a section.
          if (querySections.ContainsKey(level.ParentDimension))
          {
            mvSection = querySections[level.ParentDimension];
          }
          else
          {
            mvSection = new QuerySection();
            mvSection.Slicers.Add(new MemberSlicer());
            mvQuery.Add(mvSection);
            querySections.Add(level.ParentDimension, mvSection);
          }

          CurrentFunction cFunction = new CurrentFunction(level);
          cFunction.Parameters["Dimension Expression"].Assign(level.ParentDimension);

          (mvSection.Slicers[0] as IParameterized).Parameters["Members Of The Same Dimension"].Value.Append(cFunction);
        }
      }
      //add Measured Value Measure iterator
      if (measuredValue.Parameters["Measured Value Measure"].IsAssigned)
      {
        // When assigned, the measure becomes its own final section; otherwise the query holds only
        // the scope sections.
        QuerySection mvMeasureSection = new QuerySection();
        IMemberExpression measuredValueMeasure = measuredValue.Parameters["Measured Value Measure"].Value.AsIAssignable as IMemberExpression;

        mvMeasureSection.Slicers.Add(MemberSlicer.CreateFromMember(measuredValueMeasure));
        mvQuery.Add(mvMeasureSection);
      }

      return mvQuery;
    }

    /// <summary>
    /// Joins a measured-value table onto table by matching the columns both tables have by key.
    /// Measure-level columns are left out of the join condition, and if no other common column
    /// remains the join becomes a cross join. The measured value's trailing measure columns are
    /// inserted next, followed by its other columns whose key or level the table still lacks.
    /// removeMvMeasureColumn keeps that second pass from adding measure-level columns.
    /// </summary>
    public static void JoinWithMeasuredValueTable(SqlTable table, SqlTable mvTable, bool removeMvMeasureColumn, bool addNullComparisons)
    {
      // base table
      List<string> commonColumns = SqlTable.GetCommonColumns(table, mvTable);
      SqlColumnCollection joinedColumnsOuter = new SqlColumnCollection();
      SqlColumnCollection joinedColumnsInner = new SqlColumnCollection();
      for (int i = 0; i < commonColumns.Count; i++)
      {
        string key = commonColumns[i];
        SqlColumn outerColumn = table.Columns[key];
        SqlColumn innerColumn = mvTable.Columns[key];
        if (outerColumn.Level == null || outerColumn.Level.LevelType != LevelTypes.Measures_Level)
        {
          // The outer side refers to the column by its name in the table read from, and the inner
          // side by its alias in the measured-value table.
          SqlColumn newOuterColumn = new SqlColumn(outerColumn.Name, table, outerColumn.Level);
          newOuterColumn.Key = key;
          newOuterColumn.TableName = table.FromTable.Name;
          joinedColumnsOuter.Add(newOuterColumn);
          SqlColumn newInnerColumn = new SqlColumn(innerColumn.Alias, mvTable, innerColumn.Level);
          newInnerColumn.Key = key;
          newInnerColumn.TableName = mvTable.Name;
          joinedColumnsInner.Add(newInnerColumn);
        }
      }
      SqlTableJoinType joinType;
      if (joinedColumnsOuter.Count > 0)
      {
        joinType = SqlTableJoinType.Inner;
      }
      else
      {
        joinType = SqlTableJoinType.Cross;
      }
      SqlTableJoinInfo joinInfo = new SqlTableJoinInfo(mvTable);
      joinInfo.JoinLeftColumns.AddRange(joinedColumnsOuter);
      joinInfo.JoinRightColumns.AddRange(joinedColumnsInner);
      joinInfo.Type = joinType;
      // One EqualTo per joined pair is added only when null comparisons are off; otherwise the
      // operator list stays empty for this join.
      if (!addNullComparisons)
      {
        for (int i = 0; i < joinedColumnsOuter.Count; i++)
        {
          joinInfo.ComparisonOperators.Add(ComparisonOperator.EqualTo);
        }
      }
      table.JoinInfo.Add(mvTable, joinInfo);
      int joinedCount = 0;
      // Walks the measured-value columns from the end and stops at the first one whose level is
      // not a measure, so only the trailing run of measure columns is copied. A column with a null
      // Level also stops the walk.
      for (int i = mvTable.Columns.Count - 1; i >= 0; i--)
      {
        SqlColumn c = mvTable.Columns[i];
        if (c.Level == null || c.Level.LevelType != LevelTypes.Measures_Level)
        {
          break;
        }

        SqlColumn newColumn = new SqlColumn(c.Alias, c.Table, c.Level);
        newColumn.Key = c.Key;
        newColumn.Alias = c.Alias;
        if (!table.Columns.Contains(newColumn.Key.ToString()))
        {
          // Inserting at Count - joinedCount places each new column before the ones inserted
          // earlier in this loop, which keeps the original order. Example: trailing M1, M2 are
          // visited as M2 then M1; M2 goes to the end and M1 goes just before it.
          table.Columns.Insert(table.Columns.Count - joinedCount, newColumn);
          joinedCount++;
        }
      }

      for (int i = 0; i < mvTable.Columns.Count; i++)
      {
        SqlColumn column = mvTable.Columns[i];
        // Columns without a level are added when their key is missing. Columns with a level are
        // added only when no column of the table refers to that level yet.
        if (column.Level == null || !removeMvMeasureColumn || column.Level.LevelType != LevelTypes.Measures_Level)
        {
          if (column.Level == null && !table.Columns.Contains(column.Key.ToString()))
          {
            table.Columns.Add(column);
          }
          else if (table.Columns.FindByLevelRef(column.Level) == null)
          {
            // If the table's source has no column for this level, a clone made with mvTable is
            // added instead of mvTable's own column.
            if (table.FromTable.Columns.FindByLevelRef(column.Level) == null)
            {
              column = column.Clone(mvTable);
            }
            if (!table.Columns.Contains(column.Key.ToString()))
            {
              table.Columns.Add(column);
            }
          }
        }
      }
    }

    /// <summary>
    /// Adds the measure's column under key to each table from baseTable down the FromTable chain,
    /// stopping before the base table, and to the same chains of every unioned table. The table
    /// reading directly from the base table aggregates the measure's base column and adjusts its
    /// GROUP BY. Tables above it read the already-aggregated column by key. Throws
    /// InvalidOperationException when baseTable has no FromTable.
    /// </summary>
    public static void ApplyMeasure(IMeasure measure, string key, SqlTable baseTable, ITranslationData tData)
    {
      if (baseTable.FromTable == null)
      {
        throw new InvalidOperationException();
      }
      SqlTable currentTable = baseTable;
      // Walks down the FromTable chain until the base table is reached. The table reading from the
      // base table gets the aggregated base column, and every other table visited gets the
      // already-aggregated key column.
      while (!(currentTable.IsBaseTable))
      {
        SqlColumn measureColumn;

        if (currentTable.FromTable.IsBaseTable)
        {
          //Use base column only if the child table is the base table
          measureColumn = new SqlColumn(measure.BaseColumn, baseTable, (measure as IMemberExpression).ParentLevel);
          measureColumn.Alias = key;
          measureColumn.Key = key;

          ColumnAggregation aggregation;
          // Each AggregationTypes value maps onto the ColumnAggregation of the same name; anything
          // else becomes ColumnAggregation.None.
          if (measure.AggregationType == AggregationTypes.Sum)
          {
            aggregation = ColumnAggregation.Sum;
          }
          else if (measure.AggregationType == AggregationTypes.Avg)
          {
            aggregation = ColumnAggregation.Avg;
          }
          else if (measure.AggregationType == AggregationTypes.Min)
          {
            aggregation = ColumnAggregation.Min;
          }
          else if (measure.AggregationType == AggregationTypes.Max)
          {
            aggregation = ColumnAggregation.Max;
          }
          else if (measure.AggregationType == AggregationTypes.Count)
          {
            aggregation = ColumnAggregation.Count;
          }
          else if (measure.AggregationType == AggregationTypes.DistinctCount)
          {
            aggregation = ColumnAggregation.DistinctCount;
          }
          else
          {
            aggregation = ColumnAggregation.None;
          }
          measureColumn.Aggregation = aggregation;
          measureColumn.TableName = tData.GetBaseTable().Name;

          // An aggregated column gets the GROUP BY filled through FillGroupByColumns; without
          // aggregation the GROUP BY list is cleared.
          if (aggregation != ColumnAggregation.None)
          {
            currentTable.FillGroupByColumns();
          }
          else
          {
            currentTable.GroupBy.Clear();
          }
        }
        else
        {
          //Use key as aggregation for all other tables, so that it is already aggregated
          measureColumn = new SqlColumn(key, baseTable, (measure as IMemberExpression).ParentLevel);
          measureColumn.Alias = key;
          measureColumn.Key = key;
          measureColumn.TableName = currentTable.FromTable.Name;
        }
        // The key check keeps repeated calls for the same measure from adding a second column.
        if (!currentTable.Columns.Contains(measureColumn.Key.ToString()))
        {
          currentTable.Columns.Add(measureColumn);
        }

        for (int i = 0; i < currentTable.UnionWith.Count; i++)
        {
          //tables are passed by value so no need for ref
          ApplyMeasure(measure, key, currentTable.UnionWith[i] as SqlTable, tData);
        }

        currentTable = currentTable.FromTable;
      }
    }

    /// <summary>
    /// Reduces an assignable to one measure, or returns null when it cannot. It accepts an IMeasure
    /// itself, and a measured value with no members whose measure is an IMeasure. It also accepts a
    /// supported aggregate function over a real dimension, which yields a DummyMeasure, and a
    /// calculated member, handled by recursing into the root of its evaluated formula.
    /// </summary>
    public static IMeasure GetAsMeasure(IAssignable assignable)
    {
      if (assignable == null)
      {
        return null;
      }

      if (assignable is IMeasure)
      {
        return assignable as IMeasure;
      }
      if (assignable is MeasuredValue)
      {
        MeasuredValue measuredValue = assignable as MeasuredValue;
        // A measured value with members assigned is not reduced to a measure; it returns null at
        // once instead of reaching the later checks.
        if (measuredValue.Parameters["Measured Value Members"].IsAssigned)
        {
          return null;
        }
        IMemberExpression measuredValueMeasure = measuredValue.Parameters["Measured Value Measure"].Value.AsIAssignable as IMemberExpression;
        if (measuredValueMeasure is IMeasure)
        {
          return measuredValueMeasure as IMeasure;
        }
      }
      if (assignable is INumericFunction)
      {
        Data.Calculations.Functions.INumericFunction function = assignable as Data.Calculations.Functions.INumericFunction;
        AggregationTypes aggregationType = AggregationTypes.None;
        if (function is SumFunction)
        {
          aggregationType = AggregationTypes.Sum;
        }
        else if (function is AvgFunction)
        {
          aggregationType = AggregationTypes.Avg;
        }
        else if (function is CountFunction)
        {
          // CountFunction and DistinctCountFunction both map to DistinctCount, while
          // CountDupFunction maps to Count.
          aggregationType = AggregationTypes.DistinctCount;
        }
        else if (function is CountDupFunction)
        {
          aggregationType = AggregationTypes.Count;
        }
        else if (function is DistinctCountFunction)
        {
          aggregationType = AggregationTypes.DistinctCount;
        }
        else if (function is MinFunction)
        {
          aggregationType = AggregationTypes.Min;
        }
        else if (function is MaxFunction)
        {
          aggregationType = AggregationTypes.Max;
        }
        if (aggregationType != AggregationTypes.None)
        {
          // A DummyMeasure is built only when the function has no "Function Context" or its "Of"
          // is a slicer, and "Of" is a real dimension. Its level is the last level of the data
          // source's first measure dimension.
          if ((!(function.Parameters["Function Context"].IsAssigned)) || 
            function.Parameters["Of"].Value.AsIAssignable is ISlicer)
          {
            IDimension function1OfDimension = function.Parameters["Of"].Value.AsIAssignable as IDimension;
            if (function1OfDimension != null && function1OfDimension.IsRealDimension)
            {
            return new DummyMeasure(function1OfDimension, aggregationType, function1OfDimension.ParentDataSource.MeasureDimensions[0].LastLevel);
            }
          }
        }
      }
      if (assignable is CalculatedMember)
      {
        CalculatedMember calcMem = assignable as CalculatedMember;
        //should contain only one measure
        return GetAsMeasure(calcMem.EvaluatedFormula.NumericExpressionRootObject as IAssignable);
      }
      return null;
    }

    /// <summary>
    /// Example: base column Sales with AggregationTypes.Sum gives the qualified form of
    /// "Sales_Sum", so measures sharing column and aggregation share one key.
    /// </summary>
    public static string GetMeasureKey(IMeasure measure)
    {
      return Helpers.GetQualifiedName(measure.BaseColumn + "_" + measure.AggregationType.ToString());
    }


    public static string GetMeasuredValueKey(MeasuredValue measuredValue)
    {
      // The key is the qualified name built from the whole unique ID.
      return Helpers.GetQualifiedName("MV_" + measuredValue.UniqueID);
    }

    /// <summary>
    /// Lists the levels fixed by the measured value's members, skipping CurrentFunction entries.
    /// Member expressions add their parent level and slicers add all their levels. Duplicates are
    /// kept, and an unassigned member list gives an empty collection.
    /// </summary>
    public static LevelReadOnlyCollection GetMeasuredValueLevels(MeasuredValue measuredValue)
    {
      LevelReadOnlyCollection levels = new LevelReadOnlyCollection();
      if (measuredValue.Parameters["Measured Value Members"].IsAssigned)
      {
        IAssignableEnumerator membersEnumerator = measuredValue.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
        for (int i = 0; i < membersEnumerator.Count; i++)
        {
          IAssignable iAssignable = membersEnumerator[i];
          if (!(iAssignable is CurrentFunction))
          {
            if (iAssignable is IMemberExpression)
            {
              levels.Add((iAssignable as IMemberExpression).ParentLevel);
            }
            else
            {
              levels.AddRange((iAssignable as ISlicer).GetLevels());
            }
          }
        }
      }
      return levels;
    }

    /// <summary>
    /// Follows the same walk as GetMeasuredValueLevels but yields one dimension per member: a
    /// member expression's parent dimension or a slicer's Dimensionality. Duplicates are kept.
    /// </summary>
    public static DimensionReadOnlyCollection GetMeasuredValueDimensions(MeasuredValue measuredValue)
    {
      DimensionReadOnlyCollection dimensions = new DimensionReadOnlyCollection();
      if (measuredValue.Parameters["Measured Value Members"].IsAssigned)
      {
        IAssignableEnumerator membersEnumerator = measuredValue.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
        for (int i = 0; i < membersEnumerator.Count; i++)
        {
          IAssignable iAssignable = membersEnumerator[i];
          if (!(iAssignable is CurrentFunction))
          {
            if (iAssignable is IMemberExpression)
            {
              dimensions.Add((iAssignable as IMemberExpression).ParentDimension);
            }
            else
            {
              dimensions.Add((iAssignable as ISlicer).Dimensionality);
            }
          }
        }
      }

      return dimensions;
    }

    /// <summary>
    /// Returns the levels that every measured value has, matched by UniqueName and added once. The
    /// two inner loops check the lists before and after the current one and stop at the first miss.
    /// Example: A {Year, Region}, B {Year} and C {Year, Product} give {Year}. A single measured
    /// value returns its levels unchanged, duplicates included, and an empty list gives an empty
    /// collection.
    /// </summary>
    public static LevelReadOnlyCollection GetCommonLevels(List<MeasuredValue> measuredValues)
    {
      if (measuredValues.Count == 0)
      {
        return new LevelReadOnlyCollection();
      }
      else if (measuredValues.Count == 1)
      {
        return MeasuredValueTranslator.GetMeasuredValueLevels(measuredValues[0]);
      }

      // Levels are computed once per measured value so the nested loops reuse them. A measured
      // value listed twice makes Dictionary.Add throw.
      Dictionary<MeasuredValue, LevelReadOnlyCollection> levelsByMeasuredValue = new Dictionary<MeasuredValue, LevelReadOnlyCollection>();
      for (int i = 0; i < measuredValues.Count; i++)
      {
        MeasuredValue measuredValue = measuredValues[i];
        levelsByMeasuredValue.Add(measuredValue, MeasuredValueTranslator.GetMeasuredValueLevels(measuredValue));
      }
      LevelReadOnlyCollection commonLevels = new LevelReadOnlyCollection();
      for (int i = 0; i < measuredValues.Count; i++)
      {
        MeasuredValue measuredValue = measuredValues[i];
        LevelReadOnlyCollection levels = levelsByMeasuredValue[measuredValue];
        for (int j = 0; j < levels.Count; j++)
        {
          ILevel level = levels[j];
          bool create = true;
          for (int k = 0; k < i && create != false; k++)
          {
            MeasuredValue prev = measuredValues[k];
            LevelReadOnlyCollection prevlevels = levelsByMeasuredValue[prev];
            create = prevlevels.Contains(level.UniqueName);
          }
          for (int k = i + 1; k < measuredValues.Count && create != false; k++)
          {
            MeasuredValue after = measuredValues[k];
            LevelReadOnlyCollection afterlevels = levelsByMeasuredValue[after];
            create = afterlevels.Contains(level.UniqueName);
          }
          if (create && !commonLevels.Contains(level.UniqueName))
          {
            commonLevels.Add(level);
          }
        }
      }

      return commonLevels;
    }

    /// <summary>
    /// Builds one section per member that is not a CurrentFunction: a member expression becomes a
    /// MemberSlicer and a slicer is used as is. A measure section follows. Without an assigned
    /// measure, the default member of the first measure dimension is used, so the result always
    /// ends with a measure section.
    /// </summary>
    public static QuerySectionCollection GetMeasuredValueQuery(MeasuredValue measuredValue)
    {
      QuerySectionCollection query = new QuerySectionCollection();
      if (measuredValue.Parameters["Measured Value Members"].IsAssigned)
      {
        IAssignableEnumerator membersEnumerator = measuredValue.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
        for (int i = 0; i < membersEnumerator.Count; i++)
        {
          IAssignable iAssignable = membersEnumerator[i];
          if (!(iAssignable is CurrentFunction))
          {
            QuerySection section = new QuerySection();
            if (iAssignable is IMemberExpression)
            {
              section.Slicers.Add(MemberSlicer.CreateFromMember(iAssignable as IMemberExpression));
            }
            else
            {
              section.Slicers.Add(iAssignable as ISlicer);
            }
            query.Add(section);
          }
        }
      }
      IMember measure;
      if (measuredValue.Parameters["Measured Value Measure"].IsAssigned)
      {
        measure = measuredValue.Parameters["Measured Value Measure"].Value.AsIAssignable as IMember;
      }
      else
      {
        measure = measuredValue.DataSource.MeasureDimensions[0].DefaultMember;
      }
      QuerySection mvMeasureSection = new QuerySection();
      mvMeasureSection.Slicers.Add(MemberSlicer.CreateFromMember(measure));
      query.Add(mvMeasureSection);
      return query;
    }

    /// <summary>
    /// Collects a measured value's measure, slicers, slicer levels and slicer dimensions into a
    /// MeasuredValueInfo. Levels and dimensions are deduplicated by UniqueName. Member functions
    /// add a slicer and their parent dimension but no levels. Measure stays null when none is
    /// assigned.
    /// </summary>
    public static MeasuredValueInfo GetInfo(MeasuredValue measuredValue)
    {
      MeasuredValueInfo info = new MeasuredValueInfo();
      if (measuredValue.Parameters["Measured Value Measure"].IsAssigned)
      {
        info.Measure = measuredValue.Parameters["Measured Value Measure"].Value.AsIAssignable as IMemberExpression;
      }
      if (measuredValue.Parameters["Measured Value Members"].IsAssigned)
      {
        IAssignableEnumerator membersEnumerator = measuredValue.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
        for (int i = 0; i < membersEnumerator.Count; i++)
        {
          IAssignable iAssignable = membersEnumerator[i];
          // The IMember test comes first, so an IMember is turned into a MemberSlicer even if it
          // also implements IMemberFunction.
          if (iAssignable is IMember)
          {
            iAssignable = MemberSlicer.CreateFromMember(iAssignable as IMember);
          }
          else if (iAssignable is CurrentFunction)
          {
            continue;
          }
          if (iAssignable is ISlicer)
          {
            ISlicer slicer = iAssignable as ISlicer;
            info.Slicers.Add(slicer);
            LevelReadOnlyCollection slicerLevels = slicer.GetLevels();
            for (int j = 0; j < slicerLevels.Count; j++)
            {
              ILevel slicerLevel = slicerLevels[j];
              if (!info.SlicerLevels.Contains(slicerLevel.UniqueName))
              {
                info.SlicerLevels.Add(slicerLevel);
              }
            }
            if (!info.SlicerDimensions.Contains(slicer.Dimensionality.UniqueName))
            {
              info.SlicerDimensions.Add(slicer.Dimensionality);
            }
          }
          else if (iAssignable is IMemberFunction)
          {
            IMemberFunction memberFunction = iAssignable as IMemberFunction;
            info.Slicers.Add(MemberSlicer.CreateFromMember(iAssignable as IMemberFunction));
            if (!info.SlicerDimensions.Contains(memberFunction.ParentDimension.UniqueName))
            {
              info.SlicerDimensions.Add(memberFunction.ParentDimension);
            }
          }
        }
      }

      return info;
    }
    
    /// <summary>
    /// Wraps table in a new table of the same name that reads from it. Each column is re-exposed by
    /// its alias: the alias becomes the new name and the inner table's name becomes the table name.
    /// Key, level and measure are carried over.
    /// </summary>
    public static SqlTable NestTable(SqlTable table)
    {
      SqlTable newTable = new SqlTable(table.Name, null, table);
      for (int i = 0; i < table.Columns.Count; i++)
      {
        SqlColumn column = table.Columns[i];
        SqlColumn newColumn = new SqlColumn(column.Alias, newTable, column.Level, column.Measure);
        newColumn.Key = column.Key;
        newColumn.Name = column.Alias;
        newColumn.TableName = table.Name;
        newTable.Columns.Add(newColumn);
      }
      return newTable;
    }
  }
}
