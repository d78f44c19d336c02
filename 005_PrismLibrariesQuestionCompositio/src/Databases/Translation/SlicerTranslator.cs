/*
 * Translates slicers into SqlTable query trees that narrow a base table. The slicer kinds handled
 * are filters, top and bottom rankings, percentiles, member lists, ranges, unions, intersections,
 * exceptions and descendants. ApplySlicer is the entry point: it dispatches on the slicer's
 * runtime type to one Apply* method, and the filter and exclude translators call back into
 * ApplySlicer for their input slicers, so translation recurses down the slicer tree. Each
 * translator returns a SlicerTranslationInfo whose IsSimpleTable flag is set true where the result
 * is the base table itself with criteria added or none. Ranking and percentile paths build a
 * measure table through QueryTranslator.CreateTable and then layer rank, running-aggregation and
 * join tables over it, choosing window functions or correlated subqueries from flags on tData.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Data;
	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Data.Calculations;
	using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
	using Prism.Libraries.QuestionComposition.Data.Expressions;
	using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
	using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
	using Prism.Libraries.QuestionComposition.Data.Time;

	/// <summary>
	/// Holds no state besides a constant: every method works only on its arguments. Several methods
	/// set WhereClause or JoinInfo directly on the table they receive, so callers that need the
	/// base table untouched, such as ApplyExcludeSlicer when probing, pass Clone().
	/// </summary>
	public static class SlicerTranslator
    {
		private const int MAX_MEMBERS_IN_WHERE_CLAUSE = 200;

		/// <summary>
		/// Maps a filter operator to a SQL comparison. With not set it returns the logical
		/// complement of the comparison rather than swapping its operands, so a &lt; b negated
		/// becomes a &gt;= b. ApplyFilterSlicer relies on this when it pushes a negation down into
		/// each comparison. Any other operator type, AndOperator included, throws
		/// NotImplementedException carrying the type name.
		/// </summary>
		private static ComparisonOperator GetBooleanComparison(OperatorBase operatorObj, bool not)
        {
			// Each operator pairs with its complement under negation: EqualTo with NotEqualTo,
			// LessThan with GreaterThanOrEqualTo, and LessThanOrEqualTo with GreaterThan.
			if (operatorObj is EqualsToOperator)
            {
				if (!not)
                {
					return ComparisonOperator.EqualTo;
				}
				return ComparisonOperator.NotEqualTo;
			}
			if (operatorObj is NotEqualsToOperator)
            {
				if (!not)
                {
					return ComparisonOperator.NotEqualTo;
				}
				return ComparisonOperator.EqualTo;
			}
			if (operatorObj is LessThanOperator)
            {
				if (!not)
                {
					return ComparisonOperator.LessThan;
				}
				return ComparisonOperator.GreaterThanOrEqualTo;
			}
			if (operatorObj is LessThanOrEqualToOperator)
            {
				if (!not)
                {
					return ComparisonOperator.LessThanOrEqualTo;
				}
				return ComparisonOperator.GreaterThan;
			}
			if (operatorObj is GreaterThanOperator)
            {
				if (!not)
                {
					return ComparisonOperator.GreaterThan;
				}
				return ComparisonOperator.LessThanOrEqualTo;
			}
			if (operatorObj is GreaterThanOrEqualToOperator)
            {
				if (!not)
                {
					return ComparisonOperator.GreaterThanOrEqualTo;
				}
				return ComparisonOperator.LessThan;
			}
            throw new NotImplementedException(operatorObj.GetType().Name);
        }

        /// <summary>
        /// Reads the target dimension and the literal text from a string-test function's "Dimension
        /// Expression" and "String Expression" parameters, and reports which BooleanFunctionType
        /// applies. The casts are unchecked, so a parameter that is not an IDimension or a
        /// StaticString throws InvalidCastException. A function type not listed here throws
        /// InvalidOperationException with its full type name.
        /// </summary>
        private static BooleanFunctionType GetBoolFunctionInfo(
            BoolFunctionBase boolFunction,
            out IDimension dimension,
            out string value,
            out bool not)
        {
			BooleanFunctionType result;
			
            if (boolFunction is ContainsFunction)
            {
				result = BooleanFunctionType.Contains;
                // The literal goes through StaticString's explicit string conversion; this text
                // becomes the compare value that ApplyFilterSlicer passes to the BooleanFunction.
                dimension = (IDimension)boolFunction.Parameters["Dimension Expression"].Value.AsIAssignable;
                value = (string)(StaticString)boolFunction.Parameters["String Expression"].Value.AsIAssignable;
                not = false;
            }
            else if (boolFunction is DoesntContainFunction)
            {
                // Negated variants report the same function type as their positive form; only the
                // out flag tells them apart. For example, DoesntBeginWith yields BeginsWith with
                // the flag true.
                result = BooleanFunctionType.Contains;
                dimension = (IDimension)boolFunction.Parameters["Dimension Expression"].Value.AsIAssignable;
                value = (string)(StaticString)boolFunction.Parameters["String Expression"].Value.AsIAssignable;
                not = true;
            }
            else if (boolFunction is BeginsWithFunction)
            {
                result = BooleanFunctionType.BeginsWith;
                dimension = (IDimension)boolFunction.Parameters["Dimension Expression"].Value.AsIAssignable;
                value = (string)(StaticString)boolFunction.Parameters["String Expression"].Value.AsIAssignable;
                not = false;
            }
            else if (boolFunction is DoesntBeginWithFunction)
            {
                result = BooleanFunctionType.BeginsWith;
                dimension = (IDimension)boolFunction.Parameters["Dimension Expression"].Value.AsIAssignable;
                value = (string)(StaticString)boolFunction.Parameters["String Expression"].Value.AsIAssignable;
                not = true;
            }
            else if (boolFunction is EndsWithFunction)
            {
                result = BooleanFunctionType.EndsWith;
                dimension = (IDimension)boolFunction.Parameters["Dimension Expression"].Value.AsIAssignable;
                value = (string)(StaticString)boolFunction.Parameters["String Expression"].Value.AsIAssignable;
                not = false;
            }
            else if (boolFunction is DoesntEndWithFunction)
            {
                result = BooleanFunctionType.EndsWith;
                dimension = (IDimension)boolFunction.Parameters["Dimension Expression"].Value.AsIAssignable;
                value = (string)(StaticString)boolFunction.Parameters["String Expression"].Value.AsIAssignable;
                not = true;
            }
            else if (boolFunction is EqualsFunction)
            {
                result = BooleanFunctionType.Equals;
				dimension = (IDimension)boolFunction.Parameters["Dimension Expression"].Value.AsIAssignable;
                value = (string)(StaticString)boolFunction.Parameters["String Expression"].Value.AsIAssignable;
                not = true;
            }
            else
            {
                throw new InvalidOperationException(boolFunction.GetType().FullName);
            }
			return result;
        }
		
        /// <summary>
        /// Decides whether members on a date-time time dimension form one run at the dimension's
        /// last level, so that they can be expressed as a from/to pair. It finds the earliest and
        /// latest timestamps and checks that stepping from the earliest by Count-1 units lands on
        /// the latest. Three month members January, February and March give min+2 months = March,
        /// which matches. January, March and April give March against April, so the result is
        /// false.
        /// </summary>
        private static bool TryGetRange(
            IAssignableEnumerator members, 
            out IMember fromMember,
            out IMember toMember)
        {
            // Both out members are null on every false return.
            fromMember = toMember = null;

            if (members.Count == 0)
            {
                return false;
            }

            // The first member's dimension is taken for the whole list. members[0] must be an
            // IMember that is also an IMemberExpression, otherwise the chained as-casts yield null
            // and reading ParentDimension throws NullReferenceException.
            IDimension dimension = ((members[0] as IMember) as IMemberExpression).ParentDimension;

            if (!(dimension is ITimeDimension))
            {
                return false;
            }

            if (!(dimension as ITimeDimension).HasDateTimeMembers)
            {
                return false;
            }

            ITimeDimension timeDimension = dimension as ITimeDimension;

            // Quarter-level lists are rejected here, and any last level other than years, months
            // or days falls to the default case, so only those three granularities can produce a
            // range.
            if (timeDimension.LastLevel.LevelType == LevelTypes.Time_Quarters)
            {
                return false;
            }

            // The bounds are seeded with the opposite extremes, so the first member sets both of
            // them.
            long minTicks = long.MaxValue;
            long maxTicks = long.MinValue;
			
            // Each member's DateTimeInfo is converted to a DateTime and only the extremes are
            // kept, so the order of the list does not matter.
            for (int i = 0; i < members.Count; i++)
            {
                IMember member = members[i] as IMember;
                DateTime dt = member.DateTimeInfo.AsDateTime;
				long ticks = dt.Ticks;
                minTicks = ticks < minTicks ? ticks : minTicks;
                maxTicks = ticks > maxTicks ? ticks : maxTicks;
            }

            DateTime minDate = new DateTime(minTicks);
            DateTime maxDate = new DateTime(maxTicks);
			DateTime dtMax;
			
            switch (timeDimension.LastLevel.LevelType)
            {
                case LevelTypes.Time_Years:

                    // Years are compared by year number only: minDate plus Count-1 years must fall
                    // in maxDate's year.
                    if (minDate.AddYears(members.Count - 1).Year == maxDate.Year)
                    {
                        // The endpoints are new date-time members built from the extreme
                        // timestamps, not the list's own member objects.
                        fromMember = Member.CreateDateTimeMember(timeDimension.ParentDataSource, timeDimension, minDate);
                        toMember = Member.CreateDateTimeMember(timeDimension.ParentDataSource, timeDimension, maxDate);
                        return true;
                    }

                    return false;

                case LevelTypes.Time_Months:

                    // AddMonths is compared on year and month only, so the day within each month
                    // is not checked.
                    dtMax = minDate.AddMonths(members.Count - 1);
                    if (dtMax.Year == maxDate.Year && dtMax.Month == maxDate.Month)
                    {
                        fromMember = Member.CreateDateTimeMember(timeDimension.ParentDataSource, timeDimension, minDate);
                        toMember = Member.CreateDateTimeMember(timeDimension.ParentDataSource, timeDimension, maxDate);
                        return true;
                    }

                    return false;

                case LevelTypes.Time_Days:

                    // Days compare year, month and day but not the time of day, so members whose
                    // clock times differ on matching dates still qualify.
                    dtMax = minDate.AddDays(members.Count - 1);
                    if (dtMax.Year == maxDate.Year && dtMax.Month == maxDate.Month && dtMax.Day == maxDate.Day)
                    {
                        fromMember = Member.CreateDateTimeMember(timeDimension.ParentDataSource, timeDimension, minDate);
                        toMember = Member.CreateDateTimeMember(timeDimension.ParentDataSource, timeDimension, maxDate);
                        return true;
                    }

                    return false;

                default:

                    return false;
            }
        }

        /// <summary>
        /// Builds a constant timestamp column for the start or end of the period that dt falls in
        /// at the given level. It uses a CreateFromLevels function fed six constants in the order
        /// year, month, day, hour, minute, second. With roundUp false the parts below the level
        /// take their minimum (month 1, day 1, 00:00:00). With roundUp true they take their
        /// maximum, so a Months value in a 30-day month yields day 30 at 23:59:59. Any other level
        /// type throws InvalidOperationException.
        /// </summary>
        private static SqlColumn GetTimeStampColumn(DateTime dt, ILevel level, bool roundUp)
        {
            DateTimeFunction argFunct = new DateTimeFunction(DateTimeFunctionType.CreateFromLevels);

            if (level.LevelType == Data.LevelTypes.Time_Years)
            {
                argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, dt.Year));
				
                if (roundUp)
                {
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 12));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 31));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 23));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 59));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 59));
                }
                else
                {
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 1));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 1));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
                }
            }
            else if (level.LevelType == Data.LevelTypes.Time_Months)
            {
                argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, dt.Year));
                argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, dt.Month));
				
                if (roundUp)
                {
                    // DaysInMonth makes the last day follow the real length of the month,
                    // including February in leap years.
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, DateTime.DaysInMonth(dt.Year, dt.Month)));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 23));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 59));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 59));
                }
                else
                {
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 1));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
                }
            }
            else if (level.LevelType == Data.LevelTypes.Time_Days)
            {
                argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, dt.Year));
                argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, dt.Month));
                argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, dt.Day));
				
                if (roundUp)
                {
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 23));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 59));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 59));
                }
                else
                {
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
                    argFunct.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
                }
            }
            else
            {
                throw new InvalidOperationException(level.LevelType.ToString());
            }
			
            // The column gets a fresh GUID name and the time level; the function is attached as
            // its NumericExpression rather than as a stored value.
            return new SqlColumn(Guid.NewGuid().ToString(), null, level) { NumericExpression = argFunct };
        }

        /// <summary>
        /// Joins slicerTable to inputSlicerTable on every level that both share, then exposes the
        /// input table's extra columns through slicerTable. Left join columns address
        /// slicerTable.FromTable by column name, and right join columns address the input table by
        /// alias. An EqualTo operator is added for each pair only when AddNullComparisonToJoins is
        /// false; with that flag set, the operator list stays empty while the column lists fill.
        /// </summary>
        private static void JoinWithInputTable(SqlTable slicerTable, SqlTable inputSlicerTable, ITranslationData tData)
        {
            SqlTableJoinInfo join = new SqlTableJoinInfo(inputSlicerTable);

			for (int i = 0; i < slicerTable.Columns.Count; i++)
            {
                SqlColumn currentCol = slicerTable.Columns[i];
				
                SqlColumn inputSlicerTableCol = inputSlicerTable.Columns.FindByLevelRef(currentCol.Level);

                if (inputSlicerTableCol != null)
                {
                    join.JoinLeftColumns.Add(new SqlColumn(currentCol.Name, slicerTable.FromTable, currentCol.Level));
                    join.JoinRightColumns.Add(new SqlColumn(inputSlicerTableCol.Alias, inputSlicerTable, inputSlicerTableCol.Level));
					
                    if (!tData.AddNullComparisonToJoins)
                    {
                        join.ComparisonOperators.Add(ComparisonOperator.EqualTo);
                    }
                }
            }

            // Input columns without a level are skipped. Measure columns are always added, while
            // dimension columns are added only when slicerTable has no column at that level, so a
            // shared level appears once.
            for (int i = 0; i < inputSlicerTable.Columns.Count; i++)
            {
                SqlColumn currentCol = inputSlicerTable.Columns[i];

                if (currentCol.Level != null)
                {
                    if (currentCol.Level.LevelType == LevelTypes.Measures_Level 
                        || slicerTable.Columns.FindByLevelRef(currentCol.Level) == null)
                    {
                        slicerTable.Columns.Add(new SqlColumn(currentCol.Alias, inputSlicerTable, currentCol.Level));
                    }
                }
            }
			
            // With no shared level the tables are cross joined, pairing every row of one with
            // every row of the other.
            join.Type = join.JoinLeftColumns.Count > 0 
                ? SqlTableJoinType.Inner 
                : SqlTableJoinType.Cross;
			
            slicerTable.JoinInfo.Add(inputSlicerTable, join);
        }

        /// <summary>
        /// Adds a rank column to a nested copy of measureTable using the Rank numeric function; the
        /// ranked measure is the last column. LessThan orders ascending and any other operator
        /// orders descending, so GreaterThan puts the largest value first. Columns of the ranked
        /// dimension come from the container copy. Non-measure columns of every other dimension are
        /// collected twice: once from the outer table and once from its from-table.
        /// </summary>
        internal static SqlTable CreateRankedTableWithFunction(
            SqlTable measureTable, 
            SqlTable baseTable, 
            IDimension dimension,
            ComparisonOperator compOp,
            bool allowDuplicateRanks,
            bool captionColumns,
            ITranslationData tData)
        {
            // Nesting makes the cloned query a subquery. containerTable is a further clone that
            // supplies column references for the function's parameters and is not returned.
            SqlTable slicerTable = measureTable.Clone();
            slicerTable = SqlTable.NestTable(slicerTable);

            SqlTable containerTable = slicerTable.Clone();
            SqlTable containerFromTable = containerTable.FromTable;

            // overCol orders the container's last column and orderCol the container from-table's
            // last column, both in the direction chosen from compOp.
            OrderByColumn overCol = new OrderByColumn(
                containerTable.Columns.Last, 
                compOp == ComparisonOperator.LessThan ? OrderByDirection.Asc : OrderByDirection.Desc);

            OrderByColumn orderCol = new OrderByColumn(
                containerFromTable.Columns.Last, 
                compOp == ComparisonOperator.LessThan ? OrderByDirection.Asc : OrderByDirection.Desc);
            
            // These are the container's columns that belong to the ranked dimension.
            SqlColumnCollection partitionByColumns = containerTable.Columns.FindAllByDimension(dimension);
            SqlColumnCollection partitionByColumns1 = new SqlColumnCollection();
            
            // Every column here must carry a level, because Level is dereferenced without a null
            // check. Measure columns and columns of the ranked dimension are left out.
            for (int i = 0; i < slicerTable.Columns.Count; i++)
            {
                SqlColumn slicerCol = slicerTable.Columns[i];
                if (slicerCol.Level.LevelType != LevelTypes.Measures_Level
                    && ((ILevelExpression)slicerCol.Level).ParentDimension != dimension)
                {
                    partitionByColumns1.Add(slicerCol);
                }
            }

            SqlColumnCollection partitionByColumns2 = new SqlColumnCollection();
            
            for (int i = 0; i < slicerTable.FromTable.Columns.Count; i++)
            {
                SqlColumn argCol = slicerTable.FromTable.Columns[i];
                if (argCol.Level.LevelType != LevelTypes.Measures_Level
                    && ((ILevelExpression)argCol.Level).ParentDimension != dimension)
                {
                    partitionByColumns2.Add(argCol);
                }
            }

            // The Rank parameters are positional and their order is fixed: table, outer
            // other-dimension columns, ranked-dimension columns, outer order column, inner
            // other-dimension columns, inner order column, and then the flag.
            NumericFunction thisFunction = new NumericFunction(NumericFunctionType.Rank);
            thisFunction.Parameters.Add(slicerTable);
            thisFunction.Parameters.Add(partitionByColumns1);
            thisFunction.Parameters.Add(partitionByColumns);
            thisFunction.Parameters.Add(overCol);
            thisFunction.Parameters.Add(partitionByColumns2);
            thisFunction.Parameters.Add(orderCol);
            // The flag is the inverse of allowDuplicateRanks, so it is true when duplicate ranks
            // are not allowed.
            thisFunction.Parameters.Add(!allowDuplicateRanks);

            // The rank becomes the new last column, at tData's measures level and under a unique
            // GUID-based name, so callers find it as Columns.Last.
            SqlColumn measureCol = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), slicerTable.FromTable, tData.MeasuresLevel);
            measureCol.NumericExpression = thisFunction;
            slicerTable.Columns.Add(measureCol);

            return slicerTable;
        }

        /// <summary>
        /// Computes a rank or running value with a correlated subquery instead of a window
        /// function. For each outer row, containerTable aggregates the inner rows whose measure
        /// satisfies outer compOp inner and whose other-dimension columns equal the outer row's.
        /// With Count and LessThan this counts rows with a larger measure, so values 10, 7 and 3
        /// get 0, 1 and 2 before the tie-breaking below. The subquery becomes the NumericExpression
        /// of a new last column.
        /// </summary>
        internal static SqlTable CreateRunningAggregationTableWithCalculatedColumn(
            SqlTable measureTable, 
            SqlTable baseTable, 
            IDimension dimension,
            ComparisonOperator compOp,
            ColumnAggregation aggregation,
            bool allowDuplicateRanks,
            bool captionColumns,
            ITranslationData tData)
        {
            SqlTable slicerTable = SqlTable.NestTable(measureTable.Clone());

            // The container gets its own GUID name before nesting, so the references inside the
            // correlated subquery name a table distinct from the outer one.
            SqlTable containerTable = slicerTable.Clone();
            containerTable.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());
            containerTable = SqlTable.NestTable(containerTable);

            // The left side addresses the outer row's measure by name on slicerTable.FromTable,
            // and the right side addresses the container's measure by alias. Both take the last
            // column, so the measure must be last in measureTable.
            SqlColumn measureColLeft = new SqlColumn(slicerTable.Columns.Last.Name, slicerTable.FromTable, slicerTable.Columns.Last.Level);
            SqlColumn measureColRight = new SqlColumn(containerTable.Columns.Last.Alias, containerTable, containerTable.Columns.Last.Level);
            ComparisonExpression preparatoryCondition = new ComparisonExpression(compOp, measureColLeft, measureColRight);
            preparatoryCondition.InParentheses = true;

            // The WHERE clause starts as the measure comparison; every later condition is ANDed
            // onto the front of it.
            containerTable.WhereClause = preparatoryCondition;

            IBooleanExpression aggrFuncCondition = null;

            for (int i = 0; i < slicerTable.Columns.Count; i++)
            {
                SqlColumn currentCol = slicerTable.Columns[i];

                // Only non-measure columns of dimensions other than the ranked one add equality
                // conditions. When dimension is null, the inner test skips every column.
                if (currentCol.Level == null || currentCol.Level.LevelType != LevelTypes.Measures_Level)
                {
                    if (dimension != null && ((ILevelExpression)currentCol.Level).ParentDimension != dimension)
                    {
                        SqlColumn leftDimCol = slicerTable.Columns.FindByLevelRef(currentCol.Level);
                        SqlColumn rightDimCol = containerTable.Columns.FindByLevelRef(currentCol.Level);

                        if (leftDimCol != null && rightDimCol != null)
                        {
                            ComparisonExpression argCondition = new ComparisonExpression(
                                ComparisonOperator.EqualTo, leftDimCol, rightDimCol);

                            // aggrFuncCondition keeps the other-dimension equalities on their own
                            // so the tie-break branches below can reuse them; each equality is
                            // also ANDed into the container's WHERE clause.
                            if (aggrFuncCondition == null)
                            {
                                aggrFuncCondition = argCondition;
                            }
                            else
                            {
                                aggrFuncCondition = new BinaryBooleanOperator(BooleanOperator.And, argCondition, aggrFuncCondition);
                            }

                            containerTable.WhereClause = new BinaryBooleanOperator(
                                BooleanOperator.And, argCondition, containerTable.WhereClause);
                        }
                    }
                }
            }

            // When duplicate ranks are disallowed, two OR branches widen the subquery so that ties
            // get distinct counts. Take a top ranking with LessThan, values A=10, B=10, C=5, and
            // A's key below B's. A counts itself and B (2); B counts only itself (1); C counts A,
            // B and itself (3). The ranks come out distinct, 1 to 3.
            if (!allowDuplicateRanks)
            {
                ((containerTable.WhereClause as Expression) as Expression).InParentheses = true;

                SqlColumnCollection inputCols;
                
                if (dimension != null)
                {
                    // inputCols are the outer columns of the ranked dimension, or all outer
                    // columns when no dimension is given. One column per dimension is kept on each
                    // side, so each dimension adds one comparison.
                    inputCols = slicerTable.Columns.FindAllByDimension(dimension);
                }
                else
                {
                    inputCols = slicerTable.Columns;
                }

                inputCols = inputCols.GetSingleColumnPerDimension();
                SqlColumnCollection outputCols = containerTable.Columns.GetSingleColumnPerDimension();

                IBooleanExpression paritiyCondition = null;

                // First branch: an inner row whose dimension columns all equal the outer row's,
                // that is the outer row itself, is counted.
                for (int i = 0; i < inputCols.Count; i++)
                {
                    SqlColumn inputCol = inputCols[i];

                    if (inputCol.Level == null || inputCol.Level.LevelType != LevelTypes.Measures_Level)
                    {
                        SqlColumn outputCol = outputCols.FindByDimension(
                            ((ILevelExpression)inputCol.Level).ParentDimension);

                        ComparisonExpression temp = new ComparisonExpression(
                                ComparisonOperator.EqualTo, inputCol, outputCol);

                        if (paritiyCondition == null)
                        {
                            paritiyCondition = temp;
                        }
                        else
                        {
                            paritiyCondition = new BinaryBooleanOperator(BooleanOperator.And, temp, paritiyCondition);
                        }
                    }
                }

                // Without any dimension column the branch falls back to the other-dimension
                // equalities alone; if both are null, no branch is added.
                if (paritiyCondition == null)
                {
                    paritiyCondition = aggrFuncCondition;
                }
                else if (aggrFuncCondition != null)
                {
                    paritiyCondition = new BinaryBooleanOperator(BooleanOperator.And, aggrFuncCondition, paritiyCondition);
                }

                // The WHERE clause was parenthesized above, so ORing this branch with it keeps the
                // AND groups intact.
                if (paritiyCondition != null)
                {
                    ((paritiyCondition as Expression) as Expression).InParentheses = true;

                    containerTable.WhereClause = new BinaryBooleanOperator(
                        BooleanOperator.Or, paritiyCondition, containerTable.WhereClause);
                }

                // The variable is reset so that the second branch is built from scratch.
                paritiyCondition = null;

                for (int i = 0; i < inputCols.Count; i++)
                {
                    SqlColumn inputCol = inputCols[i];

                    if (inputCol.Level == null || inputCol.Level.LevelType != LevelTypes.Measures_Level)
                    {
                        SqlColumn outputCol = outputCols.FindByDimension(
                            ((ILevelExpression)inputCol.Level).ParentDimension);

                        ComparisonExpression temp;

                        // Ties go to inner rows with a greater key when compOp is GreaterThan or
                        // GreaterThanOrEqualTo, and to inner rows with a smaller key otherwise.
                        // The outer column is the left operand, so LessThan here means outer key <
                        // inner key.
                        if (compOp == ComparisonOperator.GreaterThan || compOp == ComparisonOperator.GreaterThanOrEqualTo)
                        {
                            temp = new ComparisonExpression(
                                ComparisonOperator.LessThan, inputCol, outputCol);
                        }
                        else
                        {
                            temp = new ComparisonExpression(
                                ComparisonOperator.GreaterThan, inputCol, outputCol);
                        }

                        if (paritiyCondition == null)
                        {
                            paritiyCondition = temp;
                        }
                        else
                        {
                            paritiyCondition = new BinaryBooleanOperator(BooleanOperator.And, temp, paritiyCondition);
                        }
                    }
                }

                // Second branch: equal measures combined with the key order above and, when
                // present, with the other-dimension equalities.
                preparatoryCondition = new ComparisonExpression(ComparisonOperator.EqualTo, measureColLeft, measureColRight);

                if (paritiyCondition == null)
                {
                    paritiyCondition = aggrFuncCondition;
                }
                else if (aggrFuncCondition != null)
                {
                    paritiyCondition = new BinaryBooleanOperator(BooleanOperator.And, aggrFuncCondition, paritiyCondition);
                }

                if (paritiyCondition != null)
                {
                    // The second branch is parenthesized as one unit before it is ORed in.
                    BinaryBooleanOperator temp = new BinaryBooleanOperator(BooleanOperator.And, preparatoryCondition, paritiyCondition);
                    (temp as Expression).InParentheses = true;

                    containerTable.WhereClause = new BinaryBooleanOperator(BooleanOperator.Or, temp, containerTable.WhereClause);
                }
            }

            // The container's last column receives the aggregation, for example Count for
            // rankings. RemoveButDimension is then applied with that column's dimension before the
            // container is used as an expression.
            containerTable.Columns.Last.Aggregation = aggregation;
            containerTable.Columns.RemoveButDimension(((ILevelExpression)containerTable.Columns.Last.Level).ParentDimension);

            // The subquery becomes the expression of a new last column at tData's measures level;
            // callers filter on it or remove it through Columns.Last.
            SqlColumn measureCol = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), slicerTable.FromTable, tData.MeasuresLevel);
            measureCol.NumericExpression = containerTable;
            slicerTable.Columns.Add(measureCol);
            
            return slicerTable;
        }

        /// <summary>
        /// Built the same way as CreateRankedTableWithFunction, but it emits a RunningAggregation
        /// function whose last parameter is the ColumnAggregation instead of the duplicate-rank
        /// flag. The new column's level is read through dimension.ParentDataSource, so dimension
        /// must not be null.
        /// </summary>
        private static SqlTable CreateRunningAggregationTableWithAggregationFunction(
            SqlTable measureTable, 
            SqlTable baseTable, 
            IDimension dimension,
            ComparisonOperator compOp,
            ColumnAggregation aggregation,
            bool captionColumns,
            ITranslationData tData)
        {
            SqlTable slicerTable = measureTable.Clone();
            slicerTable = SqlTable.NestTable(slicerTable);

            SqlTable containerTable = slicerTable.Clone();
            SqlTable containerFromTable = containerTable.FromTable;

            // The order is ascending only for LessThan. ApplyPercentileSlicer passes
            // GreaterThanOrEqualTo for top percentiles, which therefore sorts descending.
            OrderByColumn overCol = new OrderByColumn(
                containerTable.Columns.Last,
                compOp == ComparisonOperator.LessThan ? OrderByDirection.Asc : OrderByDirection.Desc);

            OrderByColumn orderCol = new OrderByColumn(
                containerFromTable.Columns.Last,
                compOp == ComparisonOperator.LessThan ? OrderByDirection.Asc : OrderByDirection.Desc);
            
            SqlColumnCollection partitionByColumns = containerTable.Columns.FindAllByDimension(dimension);
            SqlColumnCollection partitionByColumns1 = new SqlColumnCollection();

            for (int i = 0; i < slicerTable.Columns.Count; i++)
            {
                SqlColumn slicerCol = slicerTable.Columns[i];
                if (slicerCol.Level.LevelType != LevelTypes.Measures_Level
                    && ((ILevelExpression)slicerCol.Level).ParentDimension != dimension)
                {
                    partitionByColumns1.Add(slicerCol);
                }
            }

            SqlColumnCollection partitionByColumns2 = new SqlColumnCollection();

            for (int i = 0; i < slicerTable.FromTable.Columns.Count; i++)
            {
                SqlColumn argCol = slicerTable.FromTable.Columns[i];
                if (argCol.Level.LevelType != LevelTypes.Measures_Level
                    && ((ILevelExpression)argCol.Level).ParentDimension != dimension)
                {
                    partitionByColumns2.Add(argCol);
                }
            }

            // The first six parameters match the Rank call in position.
            NumericFunction thisFunction = new NumericFunction(NumericFunctionType.RunningAggregation);
            thisFunction.Parameters.Add(slicerTable);
            thisFunction.Parameters.Add(partitionByColumns1);
            thisFunction.Parameters.Add(partitionByColumns);
            thisFunction.Parameters.Add(overCol);
            thisFunction.Parameters.Add(partitionByColumns2);
            thisFunction.Parameters.Add(orderCol);
            thisFunction.Parameters.Add(aggregation);

            // The level is the last level of the data source's first measure dimension, not
            // tData.MeasuresLevel.
            SqlColumn measureCol = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), slicerTable.FromTable, dimension.ParentDataSource.MeasureDimensions[0].LastLevel);
            measureCol.NumericExpression = thisFunction;
            slicerTable.Columns.Add(measureCol);

            return slicerTable;
        }

        /// <summary>
        /// Computes a running aggregation by self-joining ranked rows. The measure table is first
        /// ranked with duplicates disallowed, then nested and joined to a copy named RunningTable.
        /// The join requires equal other-dimension columns plus the running copy's rank compared
        /// with compOp to the original's rank. The dimension column is then switched to the running
        /// copy, so each output member gathers the measures of the original rows its rank relation
        /// admits. The outer levels aggregate and group those measures.
        /// </summary>
        private static SqlTable CreateRunningAggregationTableWithRankFunction(
            SqlTable measureTable, 
            SqlTable baseTable, 
            IDimension dimension,
            ComparisonOperator compOp,
            ColumnAggregation aggregation,
            bool captionColumns,
            ITranslationData tData)
        {
            // Duplicate ranks are disallowed here so that the rank values form a strict order for
            // the self-join comparison.
            SqlTable slicerTable = CreateRankedTableWithFunction(measureTable, baseTable, dimension, compOp, false, captionColumns, tData);
            slicerTable = SqlTable.NestTable(slicerTable);

            SqlTable containerTable = slicerTable.Clone();
            // The running copy is named with a column key built from "RunningTable".
            containerTable.Name = Helpers.GetColumnKey("RunningTable");
			
            SqlTableJoinInfo join = new SqlTableJoinInfo(containerTable);

            // Columns without a level, columns of the ranked dimension (matched by UniqueID) and
            // measure columns are skipped. The rest join by equality, so rows pair only within the
            // same combination of other members.
            for (int i = 0; i < slicerTable.Columns.Count; i++)
            {
                SqlColumn currentCol = slicerTable.Columns[i];
				
                if (currentCol.Level == null)
                { continue; }
				
                if (((ILevelExpression)currentCol.Level).ParentDimension.UniqueID == dimension.UniqueID)
                { continue; }
				
                if (currentCol.Level.LevelType == LevelTypes.Measures_Level)
                { continue; }
				
                SqlColumn slicerTableRunningCol = containerTable.Columns[currentCol.Key.ToString()];
				
                // Right columns address the original copy by name on its from-table, and left
                // columns address the running copy by alias. These join columns carry no level.
                join.JoinRightColumns.Add(new SqlColumn(currentCol.Name, slicerTable.FromTable, null));
                join.JoinLeftColumns.Add(new SqlColumn(slicerTableRunningCol.Alias, containerTable, null));
                join.ComparisonOperators.Add(ComparisonOperator.EqualTo);
            }

            // The final join pair compares the two rank columns, which
            // CreateRankedTableWithFunction left as the last column; compOp is applied here.
            join.JoinRightColumns.Add(new SqlColumn(slicerTable.Columns.Last.Name, slicerTable.FromTable, null));
            join.JoinLeftColumns.Add(new SqlColumn(containerTable.Columns.Last.Alias, containerTable, null));
            join.ComparisonOperators.Add(compOp);
			
            slicerTable.JoinInfo.Add(containerTable, join);

            // Pointing the dimension column at the running copy's alias and table makes each
            // output row belong to the running copy's member.
            SqlColumn dimensionCol = slicerTable.Columns.FindByDimension(dimension);
            SqlColumn runningDimensionCol = containerTable.Columns[dimensionCol.Key.ToString()];

            dimensionCol.Name = runningDimensionCol.Alias;
            dimensionCol.TableName = containerTable.Name;
            // Dropping the last column removes the rank.
            slicerTable.Columns.RemoveLast();

            // The nested table's last column gets the requested aggregation, Sum in the percentile
            // path.
            slicerTable = SqlTable.NestTable(slicerTable);
            slicerTable.Columns.Last.Aggregation = aggregation;
           
			// FillGroupByColumns supplies the grouping that the aggregation needs, and the final
			// nest wraps the grouped query as a derived table.
			slicerTable.FillGroupByColumns();

            slicerTable = SqlTable.NestTable(slicerTable);
            
            return slicerTable;
        }

        /// <summary>
        /// Adds to a clone of baseTable a column that evaluates a member expression against a
        /// timestamp for its dimension. If the clone has a column at the dimension's first level,
        /// that column is cloned onto the from-table and used; otherwise a timestamp is assembled
        /// from all of the dimension's columns. Throws NotImplementedException when the table has
        /// no column of that dimension. The out parameter ends up as the new member column.
        /// </summary>
        private static SqlTable ApplyMemberExpression(
            IMemberExpression memberExpression,
            SqlTable baseTable,
            ComparisonOperator compOp,
            ITranslationData tData,
            out SqlColumn timeStampColumn)
        {
            IDimension dimension = memberExpression.ParentDimension;
            SqlTable slicerTable = baseTable.Clone();
            SqlColumnCollection baseTableDimensionCols = slicerTable.Columns.FindAllByDimension(dimension);

            if (baseTableDimensionCols.Count == 0)
            {
                throw new NotImplementedException();
            }

            timeStampColumn = baseTableDimensionCols.FindByLevelRef(dimension.Levels[0]);
			
            if (timeStampColumn == null)
            {
                timeStampColumn = SqlColumn.GetTimeStampColumn(baseTableDimensionCols);
            }
            else
            {
                timeStampColumn = timeStampColumn.Clone(slicerTable.FromTable);
                baseTableDimensionCols.Clear();
            }

            // The timestamp column is relabelled to the dimension's last level before it is handed
            // to MemberExpresionTranslator.
            timeStampColumn.Level = memberExpression.ParentDimension.LastLevel;

            SqlColumn memberCol = MemberExpresionTranslator.ApplyMemberExpression(
                memberExpression,
                timeStampColumn,
                tData);

            // A new GUID key keeps the added column distinct from the column it was derived from.
            // The out parameter is then pointed at it, so callers receive the translated column.
            memberCol.Key = Guid.NewGuid().ToString();
            slicerTable.Columns.Add(memberCol);
            timeStampColumn = memberCol;

            // After the append, the columns are put back into the base table's dimension order.
            slicerTable.Columns.OrderColumns(baseTable.Columns.GetDimensions());

            return slicerTable;
        }

        /// <summary>
        /// Resolves the Start Member and End Member expressions to concrete members. When both
        /// resolve, MemberExpressionTranslator.ApplyRange is run on baseTable itself and the result
        /// is marked simple. If either fails, baseTable is returned with no range applied and
        /// marked not simple.
        /// </summary>
        private static SlicerTranslationInfo ApplyRangeSlicer(
            RangeSlicer rangeSlicer,
            ScopeInfoCollection background,
            SqlTable baseTable,
            ITranslationData tData)
        {
            // Both ends are read with as, so a value that is not an IMemberExpression reaches
            // GetAsMember as null.
            IMemberExpression startExp = rangeSlicer.Parameters["Start Member"].Value.AsIAssignable as IMemberExpression;
            IMemberExpression endExp = rangeSlicer.Parameters["End Member"].Value.AsIAssignable as IMemberExpression;

            IMember minMember = MemberExpressionTranslator.GetAsMember(startExp, tData);
            IMember maxMember = MemberExpressionTranslator.GetAsMember(endExp, tData);

            if (minMember != null && maxMember != null)
            {
                MemberExpressionTranslator.ApplyRange(minMember, maxMember, baseTable, tData);
                return new SlicerTranslationInfo(baseTable) { IsSimpleTable = true };
            }
            return new SlicerTranslationInfo(baseTable) { IsSimpleTable = false };
        }

        /// <summary>
        /// Translates a top or bottom N ranking. It builds a table holding the ranking measure for
        /// the input slicer's members, numbers its rows, and keeps the rows numbered below a bound
        /// derived from Maximum Records To Return. The numbering uses the Rank function when
        /// tData.UseRankFunction is set and a correlated counting subquery otherwise. The result is
        /// the nested, filtered table with the numbering column removed.
        /// </summary>
        private static SlicerTranslationInfo ApplyRankingSlicer(
            ISlicer rankingSlicer,
            ScopeInfoCollection background,
            SqlTable baseTable,
            ITranslationData tData)
        {
            ISlicer inputSlicer = rankingSlicer.InputParameter.Value.AsIAssignable as ISlicer;
            StaticNumber count = rankingSlicer.Parameters["Maximum Records To Return"].Value.AsIAssignable as StaticNumber;

            MemberSlicer rankSlicer = null;
            
            // Each MeasuredValue found in By replaces rankSlicer, so with several the last one
            // wins; with none, rankSlicer stays null and null is passed on to CreateTable.
            IAssignableEnumerator byParams = rankingSlicer.Parameters["By"].Value.AsReadOnlyDictionary;
            for (int i = 0; i < byParams.Count; i++)
            {
                MeasuredValue measVal = byParams[i] as MeasuredValue;
                
                if (measVal != null)
                {
                    // The measured value becomes the formula of an unnamed calculated member on
                    // tData's measures level, so it can be requested like any member.
                    CalculationFormula formula = new CalculationFormula(((ILevelExpression)tData.MeasuresLevel).ParentDimension, "", measVal);
                    CalculatedMember member = new CalculatedMember(tData.MeasuresLevel, "");
                    
                    member.Formula = formula;
                    rankSlicer = MemberSlicer.CreateFromMember(member);
                }
            }

            // The input slicer is scoped by every background slicer. Every other dimension in the
            // base table gets a DescendantsSlicer at its column's level, alongside that scope.
            ScopeInfo scopeInfo1 = new ScopeInfo(inputSlicer);
            scopeInfo1.Scope.AddRange(background.GetSlicers());

            ScopeInfoCollection scopeInfoCol = new ScopeInfoCollection();
            for (int i = 0; i < baseTable.Columns.Count; i++)
            {
                ILevel baseLevel = baseTable.Columns[i].Level;
                // Dimensions are compared by UniqueID. Each base column's level is cast to
                // ILevelExpression, so every base column needs a non-null level.
                if (((ILevelExpression)baseLevel).ParentDimension.UniqueID != rankingSlicer.Dimensionality.UniqueID)
                {
                    scopeInfoCol.Add(new ScopeInfo(DescendantsSlicer.Create(baseLevel)));
                }
            }

            scopeInfoCol.Add(scopeInfo1);
            
            // rankTable is the measure table built by QueryTranslator.CreateTable from the
            // background, this one scope collection and rankSlicer.
            SqlTable rankTable = QueryTranslator.CreateTable(background, new ScopeInfoCollection[] { scopeInfoCol }, rankSlicer, baseTable, false, tData);

            bool isSimpleTable = false;
            baseTable = baseTable.Clone();

            SqlColumn dimCol = baseTable.Columns.FindByDimension(rankingSlicer.Dimensionality);
            // This copy of the base table excludes rows whose ranked-dimension column is NULL.
            // baseTableClone is then grouped and given a unique name.
            baseTable.WhereClause = new ComparisonExpression(ComparisonOperator.NotEqualTo, dimCol, SqlColumn.GetNullColumn(null));
             
            SqlTable innerTable;
            bool allowDuplicateRanks = false;
            // The explicit conversion from StaticNumber sets the bound; any fractional count
            // follows that conversion.
            int inputCount = (int)count;
            SqlTable baseTableClone = baseTable.Clone();
            baseTableClone.FillGroupByColumns();
            baseTableClone.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());

            // Top rankings ask the Rank path for descending order (GreaterThan) and the counting
            // path for outer < inner, which counts larger values. Bottom rankings mirror both
            // choices.
            if (rankingSlicer is Data.Slicers.TopRankingSlicer)
            {
                if (tData.UseRankFunction)
                {
                    innerTable = CreateRankedTableWithFunction(rankTable, baseTableClone, inputSlicer.Dimensionality,
                        ComparisonOperator.GreaterThan, allowDuplicateRanks, false, tData);
                }
                else
                {
                    // With duplicates disallowed, the counting subquery counts the row itself, so
                    // numbers start at 1 and the bound is raised by one. For 3 records, inputCount
                    // becomes 4, and rows numbered 1, 2 and 3 pass the < filter.
                    if (!allowDuplicateRanks)
                    {
                        inputCount++;
                    }

                    innerTable = CreateRunningAggregationTableWithCalculatedColumn(rankTable, baseTableClone, inputSlicer.Dimensionality,
                        ComparisonOperator.LessThan, ColumnAggregation.Count, allowDuplicateRanks, false, tData);
                }
            }
            else
            {
                if (tData.UseRankFunction)
                {
                    innerTable = CreateRankedTableWithFunction(rankTable, baseTableClone, inputSlicer.Dimensionality,
                        ComparisonOperator.LessThan, allowDuplicateRanks, false, tData);
                }
                else
                {
                    if (!allowDuplicateRanks)
                    {
                        inputCount++;
                    }

                    innerTable = CreateRunningAggregationTableWithCalculatedColumn(rankTable, baseTableClone, inputSlicer.Dimensionality,
                        ComparisonOperator.GreaterThan, ColumnAggregation.Count, allowDuplicateRanks, false, tData);
                }
            }
            
            // Nesting the numbered table lets the outer WHERE clause filter on the numbering
            // column computed inside it.
            innerTable = SqlTable.NestTable(innerTable);

            IBooleanExpression filterClause = null;
            // The numbering column is the last column of the nested table, and the filter keeps
            // the rows whose number is strictly below inputCount.
            SqlColumn assocCol = innerTable.Columns.Last;
            ComparisonExpression rankClause;

            if (filterClause == null)
            {
                filterClause = new ComparisonExpression(ComparisonOperator.LessThan, assocCol, inputCount);
            }
            else
            {
                rankClause = new ComparisonExpression(ComparisonOperator.GreaterThan, assocCol, inputCount);
                filterClause = new BinaryBooleanOperator(BooleanOperator.And, filterClause, rankClause);
            }

            // Once the filter holds the numbering column, the column is removed from the output by
            // key, so the result exposes the original columns.
            innerTable.Columns.Remove(assocCol.Key.ToString());
            innerTable.WhereClause = filterClause;

            if (isSimpleTable)
            {
                SlicerTranslationInfo info = new SlicerTranslationInfo(baseTable.Clone());
                info.ResultTable.JoinWith(innerTable, SqlTableJoinType.Inner, true, tData);
                info.IsSimpleTable = true;
                return info;
            }
            return new SlicerTranslationInfo(innerTable);
        }

        /// <summary>
        /// Translates a top or bottom percentile. It builds the ranking measure table as
        /// ApplyRankingSlicer does, computes a running sum over it by one of three strategies, and
        /// joins each row to the measure's total over the other dimensions. It then keeps the rows
        /// whose computed percentage is at most Percentile. The strategy is a rank self-join when
        /// tData.IsSingleTable is false, the RunningAggregation function when UseRunningSumFunction
        /// is set, and a correlated summing subquery otherwise.
        /// </summary>
        private static SlicerTranslationInfo ApplyPercentileSlicer(
            ISlicer percentileSlicer,
            ScopeInfoCollection background,
            SqlTable baseTable,
            ITranslationData tData)
        {
            ISlicer inputSlicer = percentileSlicer.InputParameter.Value.AsIAssignable as ISlicer;
            StaticNumber count = percentileSlicer.Parameters["Percentile"].Value.AsIAssignable as StaticNumber;

            MemberSlicer rankSlicer = null;
            
            // As in ranking, the last MeasuredValue in By becomes the measure; none leaves
            // rankSlicer null.
            IAssignableEnumerator byParams = percentileSlicer.Parameters["By"].Value.AsReadOnlyDictionary;
            for (int i = 0; i < byParams.Count; i++)
            {
                MeasuredValue measVal = byParams[i] as MeasuredValue;
                
                if (measVal != null)
                {
                    CalculationFormula formula = new CalculationFormula(((ILevelExpression)tData.MeasuresLevel).ParentDimension, "", measVal);
                    CalculatedMember member = new CalculatedMember(tData.MeasuresLevel, "");
                    
                    member.Formula = formula;
                    rankSlicer = MemberSlicer.CreateFromMember(member);
                }
            }

            ScopeInfo scopeInfo1 = new ScopeInfo(inputSlicer);
            scopeInfo1.Scope.AddRange(background.GetSlicers());

            ScopeInfoCollection scopeInfoCol = new ScopeInfoCollection();
            for (int i = 0; i < baseTable.Columns.Count; i++)
            {
                ILevel baseLevel = baseTable.Columns[i].Level;
                if (((ILevelExpression)baseLevel).ParentDimension.UniqueID != percentileSlicer.Dimensionality.UniqueID)
                {
                    scopeInfoCol.Add(new ScopeInfo(DescendantsSlicer.Create(baseLevel)));
                }
            }

            scopeInfoCol.Add(scopeInfo1);

            // The base table is then copied, and rows whose percentile-dimension column is NULL
            // are excluded from the copy.
            SqlTable rankTable = QueryTranslator.CreateTable(background, new ScopeInfoCollection[] { scopeInfoCol }, rankSlicer, baseTable, false, tData);
            
            baseTable = baseTable.Clone();
            SqlColumn dimCol = baseTable.Columns.FindByDimension(percentileSlicer.Dimensionality);
            baseTable.WhereClause = new ComparisonExpression(ComparisonOperator.NotEqualTo, dimCol, SqlColumn.GetNullColumn(null));
            
            SqlTable innerTable;

            if (!tData.IsSingleTable)
            {
                // Each strategy gets its own comparison because each uses compOp differently. The
                // self-join compares ranks. The window function uses compOp only for sort
                // direction. The subquery compares measures, with the outer row as left operand.
                ComparisonOperator compOp = percentileSlicer is TopPercentileSlicer ? ComparisonOperator.GreaterThan : ComparisonOperator.LessThan;
                SqlTable baseTableClone = baseTable.Clone();

                innerTable = CreateRunningAggregationTableWithRankFunction(rankTable, baseTableClone, inputSlicer.Dimensionality,
                    compOp, ColumnAggregation.Sum, false, tData);
            }
            else if (tData.UseRunningSumFunction)
            {
                ComparisonOperator compOp = percentileSlicer is TopPercentileSlicer ? ComparisonOperator.GreaterThanOrEqualTo : ComparisonOperator.LessThan;
                SqlTable baseTableClone = baseTable.Clone();
                baseTableClone.FillGroupByColumns();

                innerTable = CreateRunningAggregationTableWithAggregationFunction(rankTable, baseTableClone, inputSlicer.Dimensionality,
                    compOp, ColumnAggregation.Sum, false, tData);
            }
            else
            {
                // The subquery sums inner measures with outer <= inner for top percentiles, so the
                // outer row's own value and every larger value are included; bottom percentiles
                // use >=.
                ComparisonOperator compOp = percentileSlicer is TopPercentileSlicer ? ComparisonOperator.LessThanOrEqualTo : ComparisonOperator.GreaterThanOrEqualTo;
                SqlTable baseTableClone = baseTable.Clone();
                baseTableClone.FillGroupByColumns();

                innerTable = CreateRunningAggregationTableWithCalculatedColumn(rankTable, baseTableClone, inputSlicer.Dimensionality,
                    compOp, ColumnAggregation.Sum, false, false, tData);
            }
            
            // A second measure table over the same scope has the percentile dimension removed; its
            // last column is summed and grouped, giving a total for each combination of the other
            // dimensions.
            SqlTable baseTableClone2 = QueryTranslator.CreateTable(background, new ScopeInfoCollection[] { scopeInfoCol }, rankSlicer, baseTable, false, tData);
            baseTableClone2.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());
            baseTableClone2.Columns.RemoveDimension(percentileSlicer.Dimensionality);

            // Nesting and then summing the last column totals the measure across the removed
            // dimension's members.
            baseTableClone2 = SqlTable.NestTable(baseTableClone2);
            baseTableClone2.Columns.Last.Aggregation = ColumnAggregation.Sum;
            baseTableClone2.FillGroupByColumns();

            // innerTable is joined to these totals on every non-measure level they share. With
            // none shared, a cross join attaches the single grand total to every row.
            SqlTableJoinInfo innerJoin = new SqlTableJoinInfo(baseTableClone2);

            for (int i = 0; i < innerTable.Columns.Count; i++)
            {
                SqlColumn currentCol = innerTable.Columns[i];
                if (currentCol.Level.LevelType != LevelTypes.Measures_Level)
                {
                    SqlColumn associatedCol = baseTableClone2.Columns.FindByLevelRef(currentCol.Level);
                    if (associatedCol != null)
                    {
                        innerJoin.JoinLeftColumns.Add(new SqlColumn(currentCol.Name, innerTable.FromTable, currentCol.Level));
                        innerJoin.JoinRightColumns.Add(new SqlColumn(associatedCol.Alias, baseTableClone2, associatedCol.Level));
                        innerJoin.ComparisonOperators.Add(ComparisonOperator.EqualTo);
                    }
                }
            }

            innerJoin.Type = (innerJoin.JoinLeftColumns.Count > 0) ? 
                SqlTableJoinType.Inner : SqlTableJoinType.Cross;
			
            innerTable.JoinInfo.Add(baseTableClone2, innerJoin);
			
            // col1 refers to the running value, which is innerTable's last column before the total
            // is appended, and col2 refers to the total. After nesting, col2 is looked up again by
            // its key so that it refers to the nested table's column.
            SqlColumn col1 = new SqlColumn(innerTable.Columns.Last.Alias, innerTable.FromTable, innerTable.Columns.Last.Level);
            SqlColumn col2 = new SqlColumn(baseTableClone2.Columns.Last.Alias, baseTableClone2, baseTableClone2.Columns.Last.Level);

            innerTable.Columns.Add(col2);
            innerTable = SqlTable.NestTable(innerTable);
            col2 = innerTable.Columns[col2.Key.ToString()];
            
            // col2 holds the partition total and col1 the running sum, so the value computed here
            // is running / total, and the filter keeps rows where it is at most Percentile.
            BinaryNumericOperator opr = new BinaryNumericOperator(NumericOperator.Divide, col2, col1);
            (opr as Expression).InParentheses = true;

            // The quotient is scaled by 100 so it can be compared with Percentile as a percentage;
            // the new column lives on the nested innerTable at the total's level.
            BinaryNumericOperator hundOpr = new BinaryNumericOperator(NumericOperator.Multiply, opr, SqlColumn.GetConstantColumn(null, 100));

            SqlColumn colPer = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), innerTable, col2.Level);
            colPer.NumericExpression = hundOpr;

            // Rows whose value is at most Percentile are kept; Percentile is converted to double
            // for the constant column.
            ComparisonExpression filterClause = new ComparisonExpression(ComparisonOperator.LessThanOrEqualTo, colPer, SqlColumn.GetConstantColumn(null, (double)count));
            innerTable.WhereClause = filterClause;

            return new SlicerTranslationInfo(innerTable);
        }

        /// <summary>
        /// Turns FilterCriteria into a WHERE clause in OR-of-AND form: either a single binary
        /// comparison, or a list of AndOperator groups that each hold comparisons. Criteria
        /// involving measured values force a separate measure table, built as in the ranking paths.
        /// Other criteria are applied to the input slicer's table or to the base table. With not
        /// set, each comparison is complemented; in the measure-free path AND and OR are also
        /// swapped.
        /// </summary>
        private static SlicerTranslationInfo ApplyFilterSlicer(FilterSlicer filterSlicer, ScopeInfoCollection background, SqlTable baseTable, bool not, ITranslationData tData)
        {
            AssignableReadOnlyDictionary filterCriteriaParams = filterSlicer.Parameters["FilterCriteria"].Value.AsReadOnlyDictionary;
            
            // Three parallel jagged arrays hold, for each group, the operators and their left and
            // right operands at matching indices.
            List<object>[] leftFilterArgs = new List<object>[filterCriteriaParams.Count];
            List<object>[] rightFilterArgs = new List<object>[filterCriteriaParams.Count];
            List<OperatorBase>[] filterOperators = new List<OperatorBase>[filterCriteriaParams.Count];
            
            // The shortcut applies when there is exactly one criterion that is a non-And operator
            // with exactly two parameters; it becomes one group holding one comparison.
            if (filterCriteriaParams.Count == 1 && filterCriteriaParams[0] is OperatorBase && !(filterCriteriaParams[0] is AndOperator) && ((IParameterized)filterCriteriaParams[0]).Parameters.Count == 2)
            {
                IParameterized tempFilterItem = ((IParameterized)filterCriteriaParams[0]);
                
                leftFilterArgs[0] = new List<object>();
                rightFilterArgs[0] = new List<object>();
                filterOperators[0] = new List<OperatorBase>();

                filterOperators[0].Add(tempFilterItem as OperatorBase);
                leftFilterArgs[0].Add(tempFilterItem.Parameters[0].Value.AsIAssignable);
                rightFilterArgs[0].Add(tempFilterItem.Parameters[1].Value.AsIAssignable);
            }
            else
            {
                for (int i = 0; i < filterCriteriaParams.Count; i++)
                {
                    AndOperator andOp = (filterCriteriaParams[i] as AndOperator) as AndOperator;
                    
                    // Otherwise every criterion must be an AndOperator, or NotImplementedException
                    // is thrown with its type name.
                    if (!((filterCriteriaParams[i] as AndOperator) is AndOperator))
                    {
                        throw new NotImplementedException(filterCriteriaParams[i].GetType().Name);
                    }
                    
                    // Parameter 0 of each AndOperator is the dictionary of that group's
                    // comparisons; each comparison's parameters 0 and 1 are its operands.
                    AssignableReadOnlyDictionary andOpParams = andOp.Parameters[0].Value.AsReadOnlyDictionary;
                    
                    leftFilterArgs[i] = new List<object>();
                    rightFilterArgs[i] = new List<object>();
                    filterOperators[i] = new List<OperatorBase>();
                    
                    for (int j = 0; j < andOpParams.Count; j++)
                    {
                        IParameterized tempFilterItem = (IParameterized)andOpParams[j];
                        
                        filterOperators[i].Add(tempFilterItem as OperatorBase);
                        leftFilterArgs[i].Add(tempFilterItem.Parameters[0].Value.AsIAssignable);
                        rightFilterArgs[i].Add(tempFilterItem.Parameters[1].Value.AsIAssignable);
                    }
                }
            }
            
            List<MeasuredValue> measValParams = new List<MeasuredValue>();
            List<BoolFunctionBase> boolFuncParams = new List<BoolFunctionBase>();
            List<MemberValueFunction> memberValFuncParams = new List<MemberValueFunction>();
            List<HasValueFunction> hasValueFuncParams = new List<HasValueFunction>();
            
            for (int i = 0; i < filterOperators.Length; i++)
            {
                for (int j = 0; j < filterOperators[i].Count; j++)
                {
                    // A HasValue test is rewritten as a measured value of a calculated member with
                    // formula Max(1) over the same members, compared with the plain int 1, and the
                    // group's operator is kept. Because it becomes a MeasuredValue, any filter
                    // that uses HasValue takes the measure-table path below.
                    if (leftFilterArgs[i][j] is HasValueFunction)
                    {
                        hasValueFuncParams.Add(leftFilterArgs[i][j] as HasValueFunction);
                        
                        MeasuredValue tmv = (leftFilterArgs[i][j] as HasValueFunction).Parameters["Measured Value"].Value.AsIAssignable as MeasuredValue;
                        MeasuredValue mv = new MeasuredValue();

                        // The calculated member sits on the last level of the data source's first
                        // measure dimension, and its formula is Max over the constant 1.
                        CalculatedMember cm = new CalculatedMember(filterSlicer.DataSource.MeasureDimensions[0].LastLevel, "");
                        MaxFunction tempFunct = new MaxFunction();
                        tempFunct.Parameters[0].Assign((StaticNumber)1);
                        CalculationFormula formula = new CalculationFormula(filterSlicer.DataSource.MeasureDimensions[0], "", tempFunct);
                        cm.Formula = formula;
                        
                        mv.Parameters["Measured Value Measure"].Assign(cm);
                        // The new measured value reuses the original's Measured Value Members, so
                        // the test is evaluated for the same member tuple.
                        mv.Parameters["Measured Value Members"].Assign((IAssignableEnumerator)tmv.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary);

                        leftFilterArgs[i][j] = mv;
                        rightFilterArgs[i][j] = 1;
                    }

                    // Both operands are sorted into lists by kind. The count of measured values
                    // decides which path runs, and measValParams' order determines where each
                    // measured value's column sits in the measure table.
                    Object left = leftFilterArgs[i][j];
                    if (left is MeasuredValue)
                    {
                        MeasuredValue mv = left as MeasuredValue;
                        measValParams.Add(mv);
                    }
                    else if (left is BoolFunctionBase)
                    {
                        BoolFunctionBase bolBase = left as BoolFunctionBase;
                        boolFuncParams.Add(bolBase);
                    }
                    else if (left is MemberValueFunction)
                    {
                        MemberValueFunction memberVal = left as MemberValueFunction;
                        memberValFuncParams.Add(memberVal);
                    }

                    Object right = rightFilterArgs[i][j];
                    if (right is MeasuredValue)
                    {
                        MeasuredValue mv = right as MeasuredValue;
                        measValParams.Add(mv);
                    }
                    else if (right is BoolFunctionBase)
                    {
                        BoolFunctionBase bolBase = right as BoolFunctionBase;
                        boolFuncParams.Add(bolBase);
                    }
                    else if (right is MemberValueFunction)
                    {
                        MemberValueFunction memberVal = right as MemberValueFunction;
                        memberValFuncParams.Add(memberVal);
                    }
                }
            }

            int measValCount = measValParams.Count;
            int boolFunctCount = boolFuncParams.Count;
            
            // isSimpleTable starts true and is replaced by whichever path runs.
            bool isSimpleTable = true;
            ISlicer inputSlicer = filterSlicer.InputParameter.Value.AsIAssignable as ISlicer;

            SqlTable slicerTable = null;

            IDimension measuresDim = filterSlicer.DataSource.MeasureDimensions[0];
            // scopeInfo1 scopes the input slicer by each background slicer. finalScopeCollect is
            // the background entries followed by scopeInfo1, and is used when the input slicer is
            // translated recursively.
            ScopeInfo scopeInfo1 = new ScopeInfo(inputSlicer);

            for (int i = 0; i < background.Count; i++)
            {
                scopeInfo1.Scope.Add(background[i].Slicer);
            }

            ScopeInfoCollection finalScopeCollect = new ScopeInfoCollection();
            for (int i = 0; i < background.Count; i++)
            {
                ScopeInfo info = background[i];
                finalScopeCollect.Add(info);
            }

            finalScopeCollect.Add(scopeInfo1);

            // Path without measured values: the input slicer is translated first. A derived result
            // is nested, while a simple result is replaced by baseTable itself, whose WHERE clause
            // then receives the criteria.
            if (measValParams.Count == 0)
            {
                SlicerTranslationInfo info1 = ApplySlicer(inputSlicer, finalScopeCollect, baseTable, tData);
                slicerTable = info1.ResultTable;
                isSimpleTable = info1.IsSimpleTable;

                if (!isSimpleTable)
                {
                    slicerTable = SqlTable.NestTable(slicerTable);
                }
                else
                {
                    slicerTable = baseTable;
                }

                IBooleanExpression aggregatedFilterCriteria = null;

                // Each group's comparisons are folded into aggregatedCriteria, and the groups are
                // then folded into aggregatedFilterCriteria.
                for (int h = 0; h < filterOperators.Length; h++)
                {
                    List<OperatorBase> filterOps = filterOperators[h];
                    List<object> leftArgs = leftFilterArgs[h];
                    List<object> rightArgs = rightFilterArgs[h];

                    IBooleanExpression filterCriteria = null;
                    IBooleanExpression aggregatedCriteria = null;

                    for (int i = 0; i < leftArgs.Count; i++)
                    {
                        object left = leftArgs[i];
                        object right = rightArgs[i];

                        if (left is StaticNumber || left is MemberValueFunction)
                        {
                            SqlColumn leftCol;

                            if (left is StaticNumber)
                            {
                                // Numeric literals become constant columns at the measures
                                // dimension's last level. MemberValueFunction operands resolve to
                                // the table's column for the dimension given in their first
                                // parameter.
                                leftCol = SqlColumn.GetConstantColumn(measuresDim.LastLevel, (double)(left as StaticNumber));
                            }
                            else if (left is MemberValueFunction)
                            {
                                IDimension dim = (IDimension)(left as MemberValueFunction).Parameters[0].Value.AsIAssignable;
                                leftCol = slicerTable.Columns.FindByDimension(dim);
                            }
                            else
                            {
                                throw new InvalidOperationException(left.GetType().FullName);
                            }

                            SqlColumn rightCol;

                            // In this path the right operand must be a StaticNumber or a
                            // MemberValueFunction; anything else throws InvalidOperationException.
                            if (right is StaticNumber)
                            {
                                rightCol = SqlColumn.GetConstantColumn(measuresDim.LastLevel, (double)(right as StaticNumber));
                            }
                            else if (right is MemberValueFunction)
                            {
                                IDimension dim = (IDimension)(right as MemberValueFunction).Parameters[0].Value.AsIAssignable;
                                rightCol = slicerTable.Columns.FindByDimension(dim);
                            }
                            else
                            {
                                throw new InvalidOperationException(right.GetType().FullName);
                            }

                            // The operator is complemented when not is set, so a GreaterThan test
                            // becomes LessThanOrEqualTo.
                            filterCriteria = new ComparisonExpression(GetBooleanComparison(filterOps[i], not), leftCol, rightCol);
                        }
                        else if (left is BoolFunctionBase)
                        {
                            string compareString = null;
                            IDimension compareDimension = null;
                            bool isMatchCase;
                            BooleanFunctionType funcType = GetBoolFunctionInfo(left as BoolFunctionBase, out compareDimension, out compareString, out isMatchCase);

                            // String tests without a dimension fall back to the filter slicer's
                            // own dimensionality.
                            if (compareDimension == null)
                            {
                                compareDimension = filterSlicer.Dimensionality;
                            }

                            SqlColumn boolColumn = slicerTable.Columns.FindByDimension(compareDimension).Clone(null);

                            BooleanFunction boolFunction = new BooleanFunction(funcType);
                            // The right operand must be a StaticBoolean. The first parameter says
                            // whether the test should hold and is flipped under not, so "contains
                            // X is true" becomes "contains X is false".
                            bool showTrue = (bool)((StaticBoolean)right);
                            
                            if (not)
                            {
                                showTrue = !showTrue;
                            }

                            boolFunction.Parameters.Add(showTrue);
                            boolFunction.Parameters.Add(boolColumn);
                            boolFunction.Parameters.Add(compareString);
                            filterCriteria = boolFunction;
                        }
                        else
                        {
                            throw new InvalidOperationException(left.GetType().FullName);
                        }

                        if (aggregatedCriteria == null)
                        {
                            aggregatedCriteria = filterCriteria;
                        }
                        else
                        {
                            // Under not, De Morgan's laws apply: comparisons within a group are
                            // ORed and groups are ANDed, so not((a and b) or c) becomes (not a or
                            // not b) and not c.
                            BooleanOperator opr = not ? BooleanOperator.Or : BooleanOperator.And;
                            aggregatedCriteria = new BinaryBooleanOperator(opr, filterCriteria, aggregatedCriteria);
                        }
                    }

                    ((aggregatedCriteria as IBooleanExpression) as Expression).InParentheses = true;

                    // Newer criteria go to the left of each fold, so the first group ends up
                    // rightmost.
                    if (aggregatedFilterCriteria == null)
                    {
                        aggregatedFilterCriteria = aggregatedCriteria;
                    }
                    else
                    {
                        BooleanOperator opr = not ? BooleanOperator.And : BooleanOperator.Or;
                        aggregatedFilterCriteria = new BinaryBooleanOperator(opr, aggregatedCriteria, aggregatedFilterCriteria);
                    }
                }

                ((aggregatedFilterCriteria as IBooleanExpression) as Expression).InParentheses = true;

                // The combined criteria are ANDed with any WHERE clause the table already has, so
                // earlier filters, such as those from the input slicer, stay in force.
                if (slicerTable.WhereClause == null)
                {
                    slicerTable.WhereClause = aggregatedFilterCriteria;
                }
                else
                {
                    slicerTable.WhereClause = new BinaryBooleanOperator(BooleanOperator.And, aggregatedFilterCriteria, slicerTable.WhereClause);
                }
            }
            else
            {
                if (measValCount + memberValFuncParams.Count + boolFunctCount <= 0)
                {
                    throw new InvalidOperationException("FilterSlicer has no criteria.");
                }
                else if (measValCount > 0)
                {
                    // Measure path: each measured value becomes a calculated member of one
                    // MemberSlicer. The column lookups further down take the measured values'
                    // columns to be the table's last columns, in measValParams order.
                    MemberSlicer rankSlicer = new MemberSlicer();

                    for (int i = 0; i < measValCount; i++)
                    {
                        MeasuredValue measVal = measValParams[i];

                        CalculationFormula formula = new CalculationFormula(measuresDim, "", measVal);
                        CalculatedMember member = new CalculatedMember(measuresDim.LastLevel, "");

                        member.Formula = formula;
                        rankSlicer.Parameters["Members Of The Same Dimension"].Value.Append(member);
                    }

                    // The scope is built as in ApplyRankingSlicer: the input slicer under the
                    // background slicers, plus a DescendantsSlicer for each other dimension of the
                    // base table.
                    ScopeInfo rankScopeInfo = new ScopeInfo(inputSlicer);
                    rankScopeInfo.Scope.AddRange(background.GetSlicers());

                    ScopeInfoCollection scopeInfoCol = new ScopeInfoCollection();
                    for (int i = 0; i < baseTable.Columns.Count; i++)
                    {
                        ILevel baseLevel = baseTable.Columns[i].Level;
                        if (((ILevelExpression)baseLevel).ParentDimension.UniqueID != filterSlicer.Dimensionality.UniqueID)
                        {
                            scopeInfoCol.Add(new ScopeInfo(DescendantsSlicer.Create(baseLevel)));
                        }
                    }

                    scopeInfoCol.Add(rankScopeInfo);

                    // The result is a derived measure table, so the path marks it not simple.
                    slicerTable = QueryTranslator.CreateTable(background, new ScopeInfoCollection[] { scopeInfoCol }, rankSlicer, baseTable, false, tData);

                    isSimpleTable = false;
                }
                else
                {
                    SlicerTranslationInfo info1 = ApplySlicer(inputSlicer, finalScopeCollect, baseTable, tData);
                    slicerTable = info1.ResultTable;
                    isSimpleTable = info1.IsSimpleTable;
                }

                // Nesting lets the criteria refer to the inner query's measure columns.
                slicerTable = SqlTable.NestTable(slicerTable);

                IBooleanExpression aggregatedFilterCriteria = null;

                for (int h = 0; h < filterOperators.Length; h++)
                {
                    List<OperatorBase> filterOps = filterOperators[h];
                    List<object> leftArgs = leftFilterArgs[h];
                    List<object> rightArgs = rightFilterArgs[h];
                    
                    IBooleanExpression filterCriteria = null;
                    IBooleanExpression aggregatedCriteria = null;

                    for (int i = 0; i < leftArgs.Count; i++)
                    {
                        object left = leftArgs[i];
                        object right = rightArgs[i];

                        if (left is MeasuredValue || left is StaticNumber || left is MemberValueFunction)
                        {
                            SqlColumn leftCol;

                            if (left is MeasuredValue)
                            {
                                int index = measValParams.IndexOf(left as MeasuredValue);
                                // The measured values' columns are the last measValParams.Count
                                // columns, in list order. With 5 columns and 2 measured values,
                                // the first maps to index 3 and the second to index 4. IndexOf
                                // returns the first equal entry, so a measured value listed twice
                                // maps to its first column.
                                leftCol = slicerTable.Columns[slicerTable.Columns.Count - measValParams.Count + index];
                            }
                            else if (left is StaticNumber)
                            {
                                leftCol = SqlColumn.GetConstantColumn(measuresDim.LastLevel, (double)(left as StaticNumber));
                            }
                            else if (left is MemberValueFunction)
                            {
                                IDimension dim = (IDimension)(left as MemberValueFunction).Parameters[0].Value.AsIAssignable;
                                leftCol = slicerTable.Columns.FindByDimension(dim);
                            }
                            else
                            {
                                leftCol = SqlColumn.GetConstantColumn(measuresDim.LastLevel, left);
                            }

                            SqlColumn rightCol;

                            if (right is MeasuredValue)
                            {
                                int index = measValParams.IndexOf(right as MeasuredValue);
                                rightCol = slicerTable.Columns[slicerTable.Columns.Count - measValParams.Count + index];
                            }
                            else if (right is MemberValueFunction)
                            {
                                IDimension dim = (IDimension)(right as MemberValueFunction).Parameters[0].Value.AsIAssignable;
                                rightCol = slicerTable.Columns.FindByDimension(dim);
                            }
                            else
                            {
                                rightCol = SqlColumn.GetConstantColumn(measuresDim.LastLevel, right);
                            }

                            filterCriteria = new ComparisonExpression(GetBooleanComparison(filterOps[i], not), leftCol, rightCol);
                        }
                        else if (left is BoolFunctionBase)
                        {
                            string compareString = null;
                            IDimension compareDimension = null;
                            bool isMatchCase;
                            BooleanFunctionType funcType = GetBoolFunctionInfo(left as BoolFunctionBase, out compareDimension, out compareString, out isMatchCase);

                            // The column is rebuilt by name against the nested table's from-table.
                            SqlColumn boolColumn = slicerTable.Columns.FindByDimension(compareDimension);
                            boolColumn = new SqlColumn(boolColumn.Name, slicerTable.FromTable, boolColumn.Level);

                            BooleanFunction boolFunction = new BooleanFunction(funcType);
                            // The "should hold" flag is true exactly when the StaticBoolean
                            // differs from not: true with not false stays true, and true with not
                            // true becomes false.
                            boolFunction.Parameters.Add((bool)((StaticBoolean)right) != not);
                            boolFunction.Parameters.Add(boolColumn);
                            boolFunction.Parameters.Add(compareString);
                            filterCriteria = boolFunction;
                        }
                        else
                        {
                            throw new InvalidOperationException(left.GetType().FullName);
                        }

                        if (aggregatedCriteria == null)
                        {
                            aggregatedCriteria = filterCriteria;
                        }
                        else
                        {
                            // Within a group the comparisons are ANDed here whether or not not is
                            // set; only the fold between groups switches to AND under not.
                            aggregatedCriteria = new BinaryBooleanOperator(BooleanOperator.And, filterCriteria, aggregatedCriteria);
                        }
                    }

                    ((aggregatedCriteria as IBooleanExpression) as Expression).InParentheses = true;

                    if (aggregatedFilterCriteria == null)
                    {
                        aggregatedFilterCriteria = aggregatedCriteria;
                    }
                    else
                    {
                        BooleanOperator opr = not ? BooleanOperator.And : BooleanOperator.Or;
                        aggregatedFilterCriteria = new BinaryBooleanOperator(opr, aggregatedCriteria, aggregatedFilterCriteria);
                    }
                }

                if (slicerTable.WhereClause == null)
                {
                    slicerTable.WhereClause = aggregatedFilterCriteria;
                }
                else
                {
                    slicerTable.WhereClause = new BinaryBooleanOperator(BooleanOperator.And, aggregatedFilterCriteria, aggregatedFilterCriteria);
                }
            }

            return new SlicerTranslationInfo(slicerTable) { IsSimpleTable = isSimpleTable };
        }

        /// <summary>
        /// Translates each input slicer separately, together with the background, onto its own
        /// clone of baseTable, and removes measures from each clone. The later tables are chained
        /// into the first table's UnionWith list, and the union is then nested and grouped. At
        /// least one input slicer is required, because the first is read without a count check.
        /// </summary>
        private static SlicerTranslationInfo ApplyUnionSlicer(
            UnionSlicer unionSlicer, 
            ScopeInfoCollection background, 
            SqlTable baseTable,
            ITranslationData tData)
        {
            IAssignableEnumerator inputSlicers = unionSlicer.Parameters["Slicers Of The Same Dimension"].Value.AsReadOnlyDictionary;
            SqlTable thisTable = baseTable.Clone();
            // The background is separated into per-entry collections, and the slicer's own
            // collection is appended last.
            List<ScopeInfoCollection> backgroundSeparate = background.GetSeparateCollections();
            // The first input slicer is translated onto thisTable, which carries the union.
            ScopeInfo scopeInfo1 = new ScopeInfo((ISlicer)inputSlicers[0]);
            ScopeInfoCollection scopeInfoCol1 = new ScopeInfoCollection();
            scopeInfoCol1.Add(scopeInfo1);
            backgroundSeparate.Add(scopeInfoCol1);

            List<SqlTable> clonedTables;
            // ApplyAxes receives thisTable for all three table arguments, so the translation is
            // written into that one table.
            QueryTranslator.ApplyAxes(backgroundSeparate.ToArray(), thisTable, thisTable, thisTable, true, true, out clonedTables, tData);
            // Measures are removed so that only dimension columns take part in the union.
            thisTable.Columns.RemoveMeasures();

            SqlTable returnTable;
            // Helpers.CrossjoinOverride may supply a replacement table, which then takes the
            // translated table's place.
            if (Helpers.CrossjoinOverride(baseTable, thisTable, tData, out returnTable))
            {
                thisTable = returnTable;
            }

            // The first table is marked nested only when others are unioned onto it; each later
            // table is always marked nested.
            thisTable.IsNestedQuery = inputSlicers.Count > 1;

            for (int i = 1; i < inputSlicers.Count; i++)
            {
                ISlicer inputSlicer = inputSlicers[i] as ISlicer;
                
                backgroundSeparate = background.GetSeparateCollections();
                scopeInfo1 = new ScopeInfo(inputSlicer);
                scopeInfoCol1 = new ScopeInfoCollection();
                scopeInfoCol1.Add(scopeInfo1);
                backgroundSeparate.Add(scopeInfoCol1);

                SqlTable thisTable2 = baseTable.Clone();
				
                QueryTranslator.ApplyAxes(backgroundSeparate.ToArray(), thisTable2, thisTable2, thisTable2, true, true, out clonedTables, tData);
                thisTable2.Columns.RemoveMeasures();

                if (Helpers.CrossjoinOverride(baseTable, thisTable2, tData, out returnTable))
                {
                    thisTable2 = returnTable;
                }

                thisTable2.IsNestedQuery = true;
                thisTable.UnionWith.Add(thisTable2);
            }

            // The union is wrapped as a derived table and then grouped.
            thisTable = SqlTable.NestTable(thisTable);
            thisTable.FillGroupByColumns();

            return new SlicerTranslationInfo(thisTable);
        }

        /// <summary>
        /// Applies all input slicers in a single pass. Each becomes its own scope collection next
        /// to the separated background collections, and ApplyAxes applies them all to one nested
        /// clone of baseTable, so every input constrains the same table.
        /// </summary>
        private static SlicerTranslationInfo ApplyIntersectionSlicer(
            IntersectionSlicer intersectionSlicer, 
            ScopeInfoCollection background, 
            SqlTable baseTable,
            ITranslationData tData)
        {
            IAssignableEnumerator inputSlicers = intersectionSlicer.Parameters["Slicers Of The Same Dimension"].Value.AsReadOnlyDictionary;
            List<ScopeInfoCollection> combinedBackgroundCollect = background.GetSeparateCollections();

            for (int i = 0; i < inputSlicers.Count; i++)
            {
                combinedBackgroundCollect.Add(new ScopeInfoCollection((ISlicer)inputSlicers[i]));
            }

            SqlTable returnTable = SqlTable.NestTable(baseTable.Clone());
            List<SqlTable> clonedTables;
            QueryTranslator.ApplyAxes(combinedBackgroundCollect.ToArray(), returnTable, returnTable, returnTable, true, true, out clonedTables, tData);
            
            return new SlicerTranslationInfo(returnTable);
        }

        /// <summary>
        /// Translates an input slicer minus an exception slicer. Both are first translated on
        /// clones to learn whether each yields a simple table. When both do and the exception is a
        /// member or filter slicer, the exception is applied again, negated, on the real table.
        /// Otherwise the input's table is anti-joined to the exception's table.
        /// </summary>
        private static SlicerTranslationInfo ApplyExcludeSlicer(
            ExceptionSlicer exceptionSlicer,
            ScopeInfoCollection background,
            SqlTable baseTable,
            ITranslationData tData)
        {
            // An unassigned Exception means nothing is excluded, so baseTable comes back unchanged
            // and marked simple.
            if (!exceptionSlicer.Parameters["Exception"].IsAssigned)
            {
                return new SlicerTranslationInfo(baseTable)
                {
                    IsSimpleTable = true
                };
            }

            ISlicer exceptionSlicerIn = exceptionSlicer.Parameters["Exception"].Value.AsIAssignable as ISlicer;
            ISlicer inputSlicer = exceptionSlicer.InputParameter.Value.AsIAssignable as ISlicer;

            // These translations run on clones so that IsSimpleTable can be read; only the else
            // branch uses their result tables.
            SlicerTranslationInfo inputTableInfo = ApplySlicer(inputSlicer, background, baseTable.Clone(), tData);
            SlicerTranslationInfo exceptionSlicerInTableInfo = ApplySlicer(exceptionSlicerIn, background, baseTable.Clone(), tData);
            SqlTable slicerTable;
            bool isSimpleTable = false;

            if (exceptionSlicerInTableInfo.IsSimpleTable && inputTableInfo.IsSimpleTable &&
                (exceptionSlicerIn as ISlicer) is MemberSlicer)
            {
                // The input slicer is translated again, this time on baseTable itself. The member
                // slicer is then applied with not=true and an empty background, so its members are
                // excluded with NotEqualTo tests joined by AND.
                slicerTable = ApplySlicer(inputSlicer, background, baseTable, tData).ResultTable;

                slicerTable = ApplyMemberSlicer(exceptionSlicerIn as MemberSlicer, new ScopeInfoCollection(), slicerTable, true, tData).ResultTable;

                isSimpleTable = true;
            }
            else if (exceptionSlicerInTableInfo.IsSimpleTable && inputTableInfo.IsSimpleTable &&
                (exceptionSlicerIn as ISlicer) is FilterSlicer)
            {
                slicerTable = ApplySlicer(inputSlicer, background, baseTable, tData).ResultTable;
                // The filter slicer is applied with not=true and an empty background onto the
                // input's table, which complements its criteria.
                slicerTable = ApplyFilterSlicer(exceptionSlicerIn as FilterSlicer, new ScopeInfoCollection(), slicerTable, true, tData).ResultTable;

                isSimpleTable = true;
            }
            else
            {
                // Anti-join: the input table is grouped and nested, then left-outer-joined to the
                // exception table on each non-measure level both share. The WHERE clause keeps the
                // rows where every joined exception column is NULL. For input members A, B and C
                // with exception B, B finds a match and is dropped, while A and C find none and
                // stay.
                slicerTable = inputTableInfo.ResultTable;
                slicerTable.FillGroupByColumns();
                slicerTable = SqlTable.NestTable(slicerTable);
                SqlTable inputSlicerTable = exceptionSlicerInTableInfo.ResultTable;
                // The exception table gets a unique name so that the join and the NULL tests can
                // address it.
                inputSlicerTable.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());
				
                SqlTableJoinInfo join = new SqlTableJoinInfo(inputSlicerTable);
                SqlColumnCollection leftJoinColumns = new SqlColumnCollection();
                
                for (int i = 0; i < slicerTable.Columns.Count; i++)
                {
                    SqlColumn currentCol = slicerTable.Columns[i];
					
                    // Measure columns and columns without a level never take part in the join.
                    if (currentCol.Level == null || currentCol.Level.LevelType == LevelTypes.Measures_Level)
                    {
                        continue;
                    }

                    SqlColumn inputSlicerTableCol = inputSlicerTable.Columns.FindByLevelRef(currentCol.Level);
					
                    if (inputSlicerTableCol != null)
                    {
                        join.JoinLeftColumns.Add(new SqlColumn(currentCol.Name, slicerTable.FromTable, currentCol.Level));
                        join.JoinRightColumns.Add(new SqlColumn(inputSlicerTableCol.Alias, inputSlicerTable, inputSlicerTableCol.Level));
						
                        if (!tData.AddNullComparisonToJoins)
                        {
                            join.ComparisonOperators.Add(ComparisonOperator.EqualTo);
                        }
						
                        // Each right-hand join column is recorded so that a NULL test can be built
                        // on it.
                        leftJoinColumns.Add(join.JoinRightColumns.Last);
                    }
                }
				
                // The left outer join keeps every input row; rows without a match carry NULL in
                // the exception columns.
                join.Type = SqlTableJoinType.LeftOuter;
                slicerTable.JoinInfo.Add(inputSlicerTable, join);
				
                IBooleanExpression aggregatedJoinCriteria = null;
				
                for (int i = 0; i < leftJoinColumns.Count; i++)
                {
                    SqlColumn leftJoinCol = leftJoinColumns[i];

                    ComparisonExpression filterCriteria = new ComparisonExpression(ComparisonOperator.EqualTo, leftJoinCol, SqlColumn.GetNullColumn(null));
					
                    if (aggregatedJoinCriteria == null)
                    {
                    aggregatedJoinCriteria = filterCriteria;
                    }
                    else
                    {
                        // The NULL tests are ANDed, so a row is kept only when all of its joined
                        // exception columns are NULL.
                        aggregatedJoinCriteria = new BinaryBooleanOperator(BooleanOperator.And, aggregatedJoinCriteria, filterCriteria);
                    }
                }

                if (slicerTable.WhereClause == null)
                {
                    slicerTable.WhereClause = aggregatedJoinCriteria;
                }
                else
                {
                    slicerTable.WhereClause = new BinaryBooleanOperator(BooleanOperator.And, aggregatedJoinCriteria, slicerTable.WhereClause);
                }
            }

            return new SlicerTranslationInfo(slicerTable) { IsSimpleTable = isSimpleTable };
        }

        /// <summary>
        /// Returns baseTable with no criteria added; ApplyMemberSlicer calls it when none of the
        /// slicer's entries resolved to a concrete member.
        /// </summary>
        private static SlicerTranslationInfo ApplyMemberExpressions(
            MemberSlicer memberSlicer,
            ScopeInfoCollection background,
            SqlTable baseTable,
            ITranslationData tData)
        {
            return new SlicerTranslationInfo(baseTable);
        }

        /// <summary>
        /// Builds an inline table of the given members and joins baseTable to it. Each member
        /// becomes a FROM-less select of one constant member column, and every member after the
        /// first is unioned onto the first. The third JoinWith argument is set when any member's
        /// name equals either of two fixed identifiers. The result is marked simple. members must
        /// hold at least one IMember.
        /// </summary>
        private static SlicerTranslationInfo ApplyMembersAsUnion(AssignableCollection members, SqlTable baseTable, bool not, ITranslationData tData)
        {
            IMember firstMember = members[0] as IMember;
            bool needsLeftJoin = (firstMember.Name == "A56A9FC261A143a48F6019F602ABF409"
                || firstMember.Name == "B05AF705BB8D449bB44528D7B791A699");
            
            SqlTable firstTable = tData.GetBaseTable();
            // tData's base table is nested twice and its FROM clause is turned off, giving a
            // select of constants only.
            firstTable = SqlTable.NestTable(firstTable);
            firstTable = SqlTable.NestTable(firstTable);
            firstTable.NoFromClause = true;
            firstTable.Columns.Add(SqlColumn.GetConstantMemberColumn(firstMember));

            SqlTable returnTable = firstTable;
            for (int i = 1; i < members.Count; i++)
            {
                IMember currentMember = members[i] as IMember;

                if (currentMember.Name == "A56A9FC261A143a48F6019F602ABF409"
                    || currentMember.Name == "B05AF705BB8D449bB44528D7B791A699")
                {
                    needsLeftJoin = true;
                }

                SqlTable unionTable = tData.GetBaseTable();
                unionTable = SqlTable.NestTable(unionTable);
                unionTable = SqlTable.NestTable(unionTable);
                unionTable.NoFromClause = true;
                unionTable.Columns.Add(SqlColumn.GetConstantMemberColumn(currentMember));

                returnTable.UnionWith.Add((ISqlTable)unionTable);
            }

            // The union is named with a column key built from "members" before the join.
            returnTable.Name = Helpers.GetColumnKey("members");
            baseTable.JoinWith(returnTable, SqlTableJoinType.Inner, needsLeftJoin, tData);

            return new SlicerTranslationInfo(baseTable) { IsSimpleTable = true };
        }

        /// <summary>
        /// Translates an explicit member list into a WHERE clause on baseTable itself. Entries are
        /// first resolved to members. The filter is one parenthesized test per member, ORed
        /// together; with not set, each test uses NotEqualTo and the tests are ANDed, so none of
        /// the members may match. The clause is ANDed onto any existing WHERE clause, and the table
        /// is returned as simple.
        /// </summary>
        private static SlicerTranslationInfo ApplyMemberSlicer(
            MemberSlicer memberSlicer,
            ScopeInfoCollection background,
            SqlTable baseTable,
            bool not,
            ITranslationData tData)
        {
            // The member list is parameter 0 of the slicer.
            IAssignableEnumerator members = memberSlicer.Parameters[0].Value.AsReadOnlyDictionary;

            AssignableCollection translatedMembers = new AssignableCollection();
            for (int i = 0; i < members.Count; i++)
            {
                IAssignable asgbl = members[i];

                // Member expressions that resolve are replaced by their member. Only Member
                // entries and NowFunction entries are kept; anything else, including expressions
                // that did not resolve, is dropped.
                if (asgbl is IMemberExpression)
                {
                    IMember tempMember = MemberExpressionTranslator.GetAsMember(asgbl as IMemberExpression, tData);
                    if (tempMember != null)
                    {
                        asgbl = tempMember;
                    }
                }
                
                if (asgbl is Member)
                {
                    translatedMembers.Add(asgbl as Member);
                }
                else if (asgbl is NowFunction)
                {
                    // A NowFunction becomes a date-time member at tData.Now only when its first
                    // parameter is assigned and is a time dimension; otherwise it adds nothing.
                    NowFunction nf = asgbl as NowFunction;
                    if (nf.Parameters[0].IsAssigned)
                    {
                        ITimeDimension td = nf.Parameters[0].Value.AsIAssignable as ITimeDimension;
                        if (td != null)
                        {
                            translatedMembers.Add(Member.CreateDateTimeMember(nf.ParentDataSource, td, tData.Now));
                        }
                    }
                }
            }

            // If nothing resolved, no criteria are added and baseTable is returned through
            // ApplyMemberExpressions.
            if (translatedMembers.Count == 0)
            {
                return ApplyMemberExpressions(memberSlicer, background, baseTable, tData);
            }
            else
            {
                int memberCount = 0;
                SqlTable slicerTable = null;
                List<SqlTable> parallelSlicerTables = new List<SqlTable>();
                bool isSimpleTable = true;

                SqlColumnCollection dimensionCols = baseTable.Columns.FindAllByDimension(memberSlicer.Dimensionality);
                SqlColumn slicerCol = null;
                // slicerCol is the base table's column for the slicer's dimension. It is used for
                // the NULL and timestamp comparisons and as the default value column.
                slicerCol = baseTable.Columns.FindByDimension(memberSlicer.Dimensionality);

                SqlTable inputTable = baseTable;
                IBooleanExpression aggregatedFilterCriteria = null;
                // compOp and boolOp carry the negation. With not set, equality becomes inequality
                // and the per-level conditions of a date member are ORed, so not (year = Y and
                // month = M) becomes year <> Y or month <> M.
                ComparisonOperator compOp = (ComparisonOperator)(not ? ComparisonOperator.NotEqualTo : ComparisonOperator.EqualTo);
                BooleanOperator boolOp = not ? BooleanOperator.Or : BooleanOperator.And;
                
                // Members are processed in name order, so the generated predicate does not depend
                // on the order in which they were listed.
                foreach (IMember member in translatedMembers.OfType<IMember>().OrderBy(m => m.Name))
                {
                    IBooleanExpression filterCriteria;

                    // Members named by either fixed identifier are matched by comparing the
                    // dimension column with NULL rather than with a value.
                    if (member.Name == "A56A9FC261A143a48F6019F602ABF409"
                        || member.Name == "B05AF705BB8D449bB44528D7B791A699")
                    {
                        filterCriteria = new ComparisonExpression(
                            compOp,
                            slicerCol,
                            SqlColumn.GetNullColumn(null));

                        (filterCriteria as Expression).InParentheses = true;
                    }
                    else if (((IMemberExpression)member).ParentDimension is ITimeDimension
                        && (((IMemberExpression)member).ParentDimension as ITimeDimension).HasDateTimeMembers)
                    {
                        // On a dimension table, a date-time member is matched through per-level
                        // aggregate columns. The loop walks levels 1 up to the member's level
                        // ordinal and skips quarter levels above the member's own level. For a
                        // month member at ordinal 3, below years at 1 and quarters at 2, this
                        // yields (year = Y) and (month = M). If a needed column is missing, the
                        // loop stops and keeps the conditions built so far.
                        filterCriteria = null;

                        // the below logic is for perforance optimizations

                        for (int j = 1; (inputTable.IsDimensionTable && j <= ((IMemberExpression)member).ParentLevel.Ordinal); j++)
                        {
                            ILevel level = ((IMemberExpression)member).ParentDimension.Levels[j];

                            // A quarter level is used only when it is the member's own level.
                            if (level.LevelType == LevelTypes.Time_Quarters && j < ((IMemberExpression)member).ParentLevel.Ordinal)
                            {
                                continue;
                            }

                            object lVal;
                            string colName;
                            if (level.LevelType == LevelTypes.Time_Years)
                            {
                                lVal = member.DateTimeInfo.Year;
                                colName = SqlTable.DIMTABLE_YEAR_AGG;
                            }
                            else if (level.LevelType == LevelTypes.Time_Quarters)
                            {
                                lVal = member.DateTimeInfo.Quarter;
                                colName = SqlTable.DIMTABLE_QUARTER_AGG;
                            }
                            else if (level.LevelType == LevelTypes.Time_Months)
                            {
                                lVal = member.DateTimeInfo.Month;
                                colName = SqlTable.DIMTABLE_MONTH_AGG;
                            }
                            else if (level.LevelType == LevelTypes.Time_Days)
                            {
                                lVal = member.DateTimeInfo.Day;
                                colName = SqlTable.DIMTABLE_DAY_AGG;
                            }
                            else
                            {
                                throw new InvalidOperationException(level.LevelType.ToString());
                            }
							
                            // The loop stops at the first level whose aggregate column baseTable
                            // lacks.
                            if (!baseTable.Columns.Contains(colName))
                            {
                                break;
                            }
							
                            SqlColumn lCol = baseTable.Columns[colName];
                            // The constant is created at tData's measures level and holds the
                            // member's year, quarter, month or day number.
                            SqlColumn rCol = SqlColumn.GetConstantColumn(tData.MeasuresLevel, lVal);
                            ComparisonExpression temp = new ComparisonExpression(compOp, lCol, rCol);
                            (temp as Expression).InParentheses = true;
							
                            if (filterCriteria == null)
                            {
                                filterCriteria = temp;
                            }
                            else
                            {
                                filterCriteria = new BinaryBooleanOperator(boolOp, temp, filterCriteria);
                                (filterCriteria as Expression).InParentheses = true;
                            }
                        }

                        // When no per-level condition was built, either because the table is not a
                        // dimension table or because its first aggregate column is missing, the
                        // dimension column is compared with a timestamp built from the member.
                        if (filterCriteria == null)
                        {
                            SqlColumnCollection timeMemberCols = SqlColumnCollection.GetTimeMemberColumns(
                                slicerCol.Clone(baseTable.FromTable), member);

                            SqlColumn dtCol = SqlColumn.GetTimeStampColumn(timeMemberCols);
                            filterCriteria = new ComparisonExpression(compOp, slicerCol, dtCol);
                            (filterCriteria as Expression).InParentheses = true;
                        }
                    }
                    else
                    {
                        // Other members are compared by value against the most specific column
                        // available. Preference goes first to the aggregate column for the
                        // member's time level type, then to the value column, then to the key
                        // column, and finally to the dimension column itself.
                        object val = null;

                        if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Years
                            && baseTable.Columns.Contains(SqlTable.DIMTABLE_YEAR_AGG))
                        {
                            slicerCol = baseTable.Columns[SqlTable.DIMTABLE_YEAR_AGG];
                            // double.Parse uses the current culture and throws FormatException
                            // when the name is not numeric, so members on these levels need
                            // numeric names.
                            val = double.Parse(member.Name);
                        }
                        else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Quarters
                            && baseTable.Columns.Contains(SqlTable.DIMTABLE_QUARTER_AGG))
                        {
                            slicerCol = baseTable.Columns[SqlTable.DIMTABLE_QUARTER_AGG];
                            val = double.Parse(member.Name);
                        }
                        else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Months
                            && baseTable.Columns.Contains(SqlTable.DIMTABLE_MONTH_AGG))
                        {
                            slicerCol = baseTable.Columns[SqlTable.DIMTABLE_MONTH_AGG];
                            val = double.Parse(member.Name);
                        }
                        else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Days
                            && baseTable.Columns.Contains(SqlTable.DIMTABLE_DAY_AGG))
                        {
                            slicerCol = baseTable.Columns[SqlTable.DIMTABLE_DAY_AGG];
                            val = double.Parse(member.Name);
                        }
                        else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Hours
                            && baseTable.Columns.Contains(SqlTable.DIMTABLE_HOUR_AGG))
                        {
                            slicerCol = baseTable.Columns[SqlTable.DIMTABLE_HOUR_AGG];
                            val = double.Parse(member.Name);
                        }
                        else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_DaysOfWeek
                            && baseTable.Columns.Contains(SqlTable.DIMTABLE_DAYOFWEEK_AGG))
                        {
                            slicerCol = baseTable.Columns[SqlTable.DIMTABLE_DAYOFWEEK_AGG];
                            val = double.Parse(member.Name);
                        }
                        else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Weeks
                            && baseTable.Columns.Contains(SqlTable.DIMTABLE_FISCALWEEK_AGG))
                        {
                            slicerCol = baseTable.Columns[SqlTable.DIMTABLE_FISCALWEEK_AGG];
                            val = double.Parse(member.Name);
                        }
                        else if (baseTable.Columns.Contains(SqlTable.DIMTABLE_VALUE))
                        {
                            slicerCol = baseTable.Columns[SqlTable.DIMTABLE_VALUE];
                            // On the value column, a numeric dimension's member name is parsed as
                            // a number; any other name is compared as text.
                            if (((IMemberExpression)member).ParentDimension.IsNumeric)
                            {
                                val = double.Parse(member.Name);
                            }
                            else
                            {
                                val = member.Name;
                            }
                        }
                        else if (baseTable.Columns.Contains(SqlTable.DIMTABLE_KEY))
                        {
                            slicerCol = baseTable.Columns[SqlTable.DIMTABLE_KEY];
                            val = double.Parse(member.Name);
                        }
                        else if (((IMemberExpression)member).ParentDimension.IsNumeric)
                        {
                            val = double.Parse(member.Name);
                        }
                        else
                        {
                            val = member.Name;
                        }

                        filterCriteria = new ComparisonExpression(
                            compOp,
                            slicerCol,
                            SqlColumn.GetConstantColumn(((IMemberExpression)member).ParentDimension.LastLevel, val));

                        (filterCriteria as Expression).InParentheses = true;
                    }

                    if (aggregatedFilterCriteria == null)
                    {
                        aggregatedFilterCriteria = filterCriteria;
                    }
                    else
                    {
                        // Per-member tests are ORed, so a row matching any listed member passes;
                        // under not they are ANDed, so a row must differ from every listed member.
                        aggregatedFilterCriteria = new BinaryBooleanOperator(not ? BooleanOperator.And : BooleanOperator.Or, filterCriteria, aggregatedFilterCriteria);
                    }

                    memberCount++;
                }

                (aggregatedFilterCriteria as Expression).InParentheses = true;
                
                // inputTable is baseTable, so the criteria are written onto the caller's table and
                // ANDed with any earlier WHERE clause.
                if (inputTable.WhereClause == null)
                {
                    inputTable.WhereClause = aggregatedFilterCriteria;
                }
                else
                {
                    inputTable.WhereClause = new BinaryBooleanOperator(BooleanOperator.And, aggregatedFilterCriteria, inputTable.WhereClause);
                }

                parallelSlicerTables.Add(inputTable);

                if (parallelSlicerTables.Count == 0)
                {
                    throw new InvalidOperationException("Empty member slicer.");
                }
                else if (parallelSlicerTables.Count == 1)
                {
                    slicerTable = parallelSlicerTables[0];
                }
                else
                {
                    throw new NotImplementedException();
                }

                return new SlicerTranslationInfo(slicerTable) { IsSimpleTable = isSimpleTable, };
            }
        }

        /// <summary>
        /// Adds no criteria: baseTable is returned unchanged and marked simple.
        /// </summary>
        private static SlicerTranslationInfo ApplyDescendantsSlicer(DescendantsSlicer descendantsSlicer, ScopeInfoCollection background, SqlTable baseTable, ITranslationData tData)
        {
            return new SlicerTranslationInfo(baseTable)
            {
                IsSimpleTable = true
            };
        }

        /// <summary>
        /// Attaches a descriptive column taken from the dimension's lookup table. The lookup table
        /// is inner-joined on its LookupJoinColumn to slicerTable's column for the dimension. Its
        /// LookupResultColumn is then added under the given key. Each of the three lookup settings
        /// must be non-empty, or ArgumentNullException is thrown; a missing dimension column throws
        /// InvalidOperationException. Because the join is inner, rows without a lookup match are
        /// dropped.
        /// </summary>
        internal static void ApplyDescriptiveJoin(SqlTable slicerTable, IDimension dimension, string key)
        {
            string lookupTableName = dimension.LookupTable;
            string onColumnName = dimension.LookupJoinColumn;
            string resColumnName = dimension.LookupResultColumn;
			
            if (string.IsNullOrEmpty(lookupTableName))
            {
                throw new ArgumentNullException("lookupTableName");
            }
			
            if (string.IsNullOrEmpty(onColumnName))
            {
                throw new ArgumentNullException("onColumnName");
            }
			
            if (string.IsNullOrEmpty(resColumnName))
            {
                throw new ArgumentNullException("resColumnName");
            }

            // The descriptive level's index is the dimension's level count, which places it after
            // all existing levels.
            ILevel descriptiveLevel = new DescriptiveJoinLevel(dimension, dimension.Levels.Count);
            SqlTable lookupTable = new SqlTable(lookupTableName, null, null);
            lookupTable = SqlTable.NestTable(lookupTable);

            SqlColumn onColumn = new SqlColumn(onColumnName, lookupTable.FromTable, null);
            SqlColumn resColumn = new SqlColumn(resColumnName, lookupTable, descriptiveLevel);
            resColumn.Key = key;
            lookupTable.Columns.Add(onColumn);
            lookupTable.Columns.Add(resColumn);

            SqlColumn dimColumn = slicerTable.Columns.FindByDimension(dimension);
            
            if (dimColumn == null)
            {
                throw new InvalidOperationException("Dimension column not found for descriptive join.");
            }

            // Each lookup gets a unique GUID-based name, so several descriptive joins can sit in
            // one query.
            lookupTable.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());
            SqlTableJoinInfo join = new SqlTableJoinInfo(lookupTable);
            join.JoinLeftColumns.Add(dimColumn);
            join.JoinRightColumns.Add(new SqlColumn(onColumn.Alias, lookupTable, descriptiveLevel));
            join.ComparisonOperators.Add(ComparisonOperator.EqualTo);
            join.Type = SqlTableJoinType.Inner;
            slicerTable.JoinInfo.Add(lookupTable, join);

            slicerTable.Columns.Add(resColumn.Clone(lookupTable));
            
            // When the table already groups or aggregates, the new column is added to GROUP BY as
            // well, since a non-aggregated select column must be grouped for the SQL to be valid.
            if (slicerTable.GroupBy.Count > 0 || slicerTable.Columns.ContainsAggregations)
            {
                slicerTable.GroupBy.Add(slicerTable.Columns.Last);
            }
        }

        /// <summary>
        /// Column key for a descriptive join: the dimension's UniqueID followed by "descjoin", so a
        /// dimension with UniqueID D gets the key Ddescjoin.
        /// </summary>
        internal static string GetDescriptiveJoinColumnKey(IDimension dimension)
        {
            return dimension.UniqueID + "descjoin";
        }

        /// <summary>
        /// Dispatches on the slicer's runtime type to the matching Apply* method and returns that
        /// method's result unchanged. A null background is replaced by an empty collection, so the
        /// translators can iterate it. An unsupported slicer type throws NotImplementedException.
        /// Filter and member slicers are applied without negation here; negated forms arise only
        /// through ApplyExcludeSlicer.
        /// </summary>
        public static SlicerTranslationInfo ApplySlicer(
            ISlicer slicer,
            ScopeInfoCollection background,
            SqlTable baseTable,
            ITranslationData tData)
        {
            if (background == null)
            {
                background = new ScopeInfoCollection();
            }

            SqlTable slicerTable = baseTable;
            SlicerTranslationInfo info;
            if (slicer is FilterSlicer)
            {
                info = ApplyFilterSlicer(slicer as FilterSlicer, background, slicerTable, false, tData);
            }
            else if (slicer is TopRankingSlicer || slicer is BottomRankingSlicer)
            {
                info = ApplyRankingSlicer(slicer, background, slicerTable, tData);
            }
            else if (slicer is TopPercentileSlicer || slicer is BottomPercentileSlicer)
            {
                info = ApplyPercentileSlicer(slicer, background, slicerTable, tData);
            }
            else if (slicer is MemberSlicer)
            {
                info = ApplyMemberSlicer(slicer as MemberSlicer, background, slicerTable, false, tData);
            }
            else if (slicer is DescendantsSlicer)
            {
                info = ApplyDescendantsSlicer(slicer as DescendantsSlicer, background, slicerTable, tData);
            }
            else if (slicer is ExceptionSlicer)
            {
                info = ApplyExcludeSlicer(slicer as ExceptionSlicer, background, slicerTable, tData);
            }
            else if (slicer is IntersectionSlicer)
            {
                info = ApplyIntersectionSlicer(slicer as IntersectionSlicer, background, slicerTable, tData);
            }
            else if (slicer is UnionSlicer)
            {
                info = ApplyUnionSlicer(slicer as UnionSlicer, background, slicerTable, tData);
            }
            else if (slicer is RangeSlicer)
            {
                info = ApplyRangeSlicer(slicer as RangeSlicer, background, slicerTable, tData);
            }
            else
            {
                throw new NotImplementedException();
            }

            return info;
        }
    }
}
