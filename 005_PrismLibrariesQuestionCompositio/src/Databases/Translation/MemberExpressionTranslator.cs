/*
 * Translates member expressions (current, relative, parallel period, ancestor, parent, first and
 * last member, now, date and explicit members) into SQL columns and tables. ApplyMemberExpression
 * returns one column per expression and recurses into each function's inner expression.
 * ApplyExpression and ApplyRangeExpression rewrite whole tables: they unwind a nested expression
 * into a chain with TryGetNextExpression, apply it innermost first through ApplyExpressions and
 * the Apply* helpers, and wrap the table with SqlTable.NestTable between steps. GetAsMember and
 * the nested TimeOperations class resolve an expression to a concrete member with DateTime
 * arithmetic when it does not depend on the current row. Every translator takes an
 * ITranslationData that supplies the base table and the current time, and many helpers change the
 * SqlTable or SqlColumn passed in instead of returning a new one.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Provides translation mechanisms for converting member expression to sql.
    /// </summary>
    public abstract class MemberExpressionTranslator
    {
        // ***************************************************************************************
        // Constructor
        // ***************************************************************************************

        /// <summary>
        /// Initializes a new instance of the <b>MemberExpressionTranslator</b> class.
        /// </summary>
        protected MemberExpressionTranslator()
        {

        }

        /// <summary>
        /// Dispatches on the runtime type of the expression and returns one SQL column for it. The
        /// checks run in the order written and the first match wins, so a type that satisfied
        /// several branches would take the earliest. aggregationTable is read and changed only
        /// along the Ancestor path, which the function branches can also reach through recursion;
        /// joinOnTable is where the dimension's existing column is looked up. Unknown types throw
        /// InvalidOperationException carrying the type name.
        /// </summary>
        public static SqlColumn ApplyMemberExpression(IAssignable expression, SqlTable aggregationTable, SqlTable joinOnTable, IMember memberFilter, ITranslationData tData)
        {
            if (expression is RelativeFunction)
            {
                return MemberExpressionTranslator.Relative(expression, aggregationTable, joinOnTable, memberFilter, tData);
            }
            else if (expression is ParallelPeriodFunction)
            {
                return MemberExpressionTranslator.Parallel(expression, aggregationTable, joinOnTable, memberFilter, tData);
            }
            else if (expression is AncestorFunction)
            {
                return MemberExpressionTranslator.Ancestor(expression, aggregationTable, joinOnTable, memberFilter, tData);
            }
            else if (expression is ParentFunction)
            {
                return MemberExpressionTranslator.Parent(expression, aggregationTable, joinOnTable, memberFilter, tData);
            }
            else if (expression is IDimension)
            {
                CurrentFunction f = new CurrentFunction();
                // The new CurrentFunction takes the dimension as its first parameter before
                // Current looks up the function's dimension column in joinOnTable.
                f.Parameters[0].Assign(expression);
                return MemberExpressionTranslator.Current(f, aggregationTable, joinOnTable, memberFilter, tData);
            }
            else if (expression is AllFunction)
            {
                CurrentFunction f = new CurrentFunction();
                // An AllFunction is translated through its parent dimension, so it yields the same
                // cloned current column that a bare dimension would.
                f.Parameters[0].Assign((expression as AllFunction).ParentDimension);
                return MemberExpressionTranslator.Current(f, aggregationTable, joinOnTable, memberFilter, tData);
            }
            else if (expression is NowFunction)
            {
                // Now is resolved to a concrete date member at tData.Now through GetAsMember, and
                // that member's timestamp is then built like any explicit member's.
                return MemberExpressionTranslator.ExplicitMember(GetAsMember(expression as NowFunction, tData), aggregationTable, joinOnTable, tData);
            }
            else if (expression is IMember)
            {
                // An explicit member needs no resolving and goes straight to the timestamp
                // builder.
                return MemberExpressionTranslator.ExplicitMember(expression, aggregationTable, joinOnTable, tData);
            }
            else if (expression is FirstMemberFunction)
            {
                return MemberExpressionTranslator.FirstMember(expression, aggregationTable, joinOnTable, tData);
            }
            else if (expression is LastMemberFunction)
            {
                return MemberExpressionTranslator.LastMember(expression, aggregationTable, joinOnTable, tData);
            }
            else if (expression is CurrentFunction)
            {
                // A CurrentFunction passed in directly goes straight to Current; the dimension and
                // All branches above build one first.
                return MemberExpressionTranslator.Current(expression, aggregationTable, joinOnTable, memberFilter, tData);
            }
            else
            {
                throw new InvalidOperationException(expression.GetType().FullName);
            }
        }

        /// <summary>
        /// Translates the expressions in array order with the same tables and filter, and
        /// overwrites each result's Key with a new GUID, so two expressions that yield the same
        /// column still enter the collection under distinct keys. Ancestor expressions change
        /// aggregationTable as they go, so a later expression sees columns an earlier one added or
        /// removed. An empty array returns an empty collection.
        /// </summary>
        public static SqlColumnCollection ApplyMemberExpressions(IAssignable[] expressions, SqlTable aggregationTable, SqlTable joinOnTable, IMember memberFilter, ITranslationData tData)
        {
            SqlColumnCollection columns = new SqlColumnCollection();
            for (int i = 0; i < expressions.Length; i++)
            {
                SqlColumn column = MemberExpressionTranslator.ApplyMemberExpression(expressions[i], aggregationTable, joinOnTable, memberFilter, tData);
                column.Key = Guid.NewGuid().ToString();
                columns.Add(column);
            }

            return columns;
        }

        /// <summary>
        /// Builds a timestamp column for a fixed member. It finds the column of the member's
        /// dimension in joinOnTable, throws InvalidOperationException if the table has none, asks
        /// SqlColumnCollection.GetTimeMemberColumns for the member's per-level columns and combines
        /// them with GetTimeStampColumn.
        /// </summary>
        private static SqlColumn ExplicitMember(IAssignable expression, SqlTable aggregationTable, SqlTable joinOnTable, ITranslationData tData)
        {
            IMember member = (IMember)expression;

            SqlColumn baseColumn = joinOnTable.Columns.FindByDimension(member.ParentDimension);
            if (baseColumn == null)
            {
                throw new InvalidOperationException("Dimension column not found for member.");
            }

            SqlColumnCollection columns;

            columns = SqlColumnCollection.GetTimeMemberColumns(baseColumn, member);

            return SqlColumn.GetTimeStampColumn(columns);
        }

        /// <summary>
        /// Returns a clone of the dimension's column in joinOnTable, rekeyed through
        /// Helpers.GetColumnKey("Current"). Throws InvalidOperationException when joinOnTable has
        /// no column for the dimension.
        /// </summary>
        private static SqlColumn Current(IAssignable expression, SqlTable aggregationTable, SqlTable joinOnTable, IMember memberFilter, ITranslationData tData)
        {
            CurrentFunction function = (CurrentFunction)expression;

            SqlColumn baseColumn = joinOnTable.Columns.FindByDimension(function.ParentDimension);
            if (baseColumn == null)
            {
                throw new InvalidOperationException("Dimension column not found for current function.");
            }

            baseColumn = baseColumn.Clone(null);

            baseColumn.Key = Helpers.GetColumnKey("Current");

            return baseColumn;
        }

        /// <summary>
        /// Translates the inner member expression first, so nested functions take effect innermost
        /// first, then shifts the result by Member Count. The sign depends on joinOnTable: when it
        /// holds measures the distance is negated, so a count of 2 becomes -2, otherwise it stays
        /// 2. For date-time time dimensions the shift is a DateTimeModifier appended to the inner
        /// column itself at that column's level; for other dimensions a new column on
        /// joinOnTable.FromTable at the dimension's last level carries a Minus expression over a
        /// constant and the inner column.
        /// </summary>
        private static SqlColumn Relative(IAssignable expression, SqlTable aggregationTable, SqlTable joinOnTable, IMember memberFilter, ITranslationData tData)
        {
            RelativeFunction function = (RelativeFunction)expression;

            IAssignable expr = function.Parameters["Member Expression"].Value.AsIAssignable;
            // Member Count must hold a StaticNumber; converting to double and later to int
            // truncates toward zero, so 1.7 becomes 1.
            double count = (double)(StaticNumber)(function.Parameters["Member Count"].Value.AsIAssignable);

            SqlColumn baseColumn = MemberExpressionTranslator.ApplyMemberExpression(expr, aggregationTable, joinOnTable, memberFilter, tData);
            string key = Helpers.GetColumnKey("Relative");

            IDimension dim = baseColumn.Level.ParentDimension;
            SqlColumn column;

            if (dim is ITimeDimension && (dim as ITimeDimension).HasDateTimeMembers)
            {
                // The returned column is the same object as baseColumn, so the modifier added
                // below lands on the column the recursion returned.
                column = baseColumn;

                DateTimeModifier modifier = new DateTimeModifier(DateTimeModifierType.Relative);
                modifier.ParamLevel = baseColumn.Level;

                if (joinOnTable.Columns.ContainsMeasures)
                {
                    modifier.ParamDistance = (int)(count * -1);
                }
                else
                {
                    modifier.ParamDistance = (int)count;
                }

                baseColumn.DateTimeModifiers.Add(modifier);
            }
            else
            {
                column = new SqlColumn(key, joinOnTable.FromTable, dim.LastLevel);

                if (joinOnTable.Columns.ContainsMeasures)
                {
                    // With measures the constant is -count, without them it is count; in both
                    // cases the constant is the first operand of the Minus and the inner column
                    // the second.
                    column.NumericExpression = new BinaryNumericOperator(NumericOperator.Minus, SqlColumn.GetConstantColumn(baseColumn.Level, -count), baseColumn);
                }
                else
                {
                    column.NumericExpression = new BinaryNumericOperator(NumericOperator.Minus, SqlColumn.GetConstantColumn(baseColumn.Level, count), baseColumn);
                }
            }

            return column;
        }

        /// <summary>
        /// Same shape as Relative for date-time dimensions, but the modifier's level comes from the
        /// function's TimeLevel instead of the inner column's level, so the step size is set by
        /// TimeLevel and not by the column's own grain. Time Period Count must be a StaticNumber
        /// and is negated when joinOnTable contains measures. Any dimension without date-time
        /// members throws InvalidOperationException.
        /// </summary>
        private static SqlColumn Parallel(IAssignable expression, SqlTable aggregationTable, SqlTable joinOnTable, IMember memberFilter, ITranslationData tData)
        {
            ParallelPeriodFunction function = (ParallelPeriodFunction)expression;

            ILevel timeLevel = function.TimeLevel;

            IAssignable expr = function.Parameters["Time Period"].Value.AsIAssignable;
            StaticNumber count = (StaticNumber)(function.Parameters["Time Period Count"].Value.AsIAssignable);

            SqlColumn baseColumn = MemberExpressionTranslator.ApplyMemberExpression(expr, aggregationTable, joinOnTable, memberFilter, tData);
            string key = Helpers.GetColumnKey("Relative");

            IDimension dim = baseColumn.Level.ParentDimension;
            SqlColumn column;

            if (dim is ITimeDimension && (dim as ITimeDimension).HasDateTimeMembers)
            {
                column = baseColumn;

                DateTimeModifier modifier = new DateTimeModifier(DateTimeModifierType.Relative);
                modifier.ParamLevel = timeLevel;

                if (joinOnTable.Columns.ContainsMeasures)
                {
                    modifier.ParamDistance = (int)count * -1;
                }
                else
                {
                    modifier.ParamDistance = (int)count;
                }

                baseColumn.DateTimeModifiers.Add(modifier);
            }
            else
            {
                throw new InvalidOperationException("Parallel: non-time dimension.");
            }

            return column;
        }

        /// <summary>
        /// Rewrites Parent as an Ancestor whose level is the one directly above the dimension's
        /// last level, then translates that Ancestor. For a dimension whose last level has ordinal
        /// 3 the ancestor level is Levels[2]. The member expression parameter is passed through
        /// unchanged.
        /// </summary>
        private static SqlColumn Parent(IAssignable expression, SqlTable aggregationTable, SqlTable joinOnTable, IMember memberFilter, ITranslationData tData)
        {
            ParentFunction function = (ParentFunction)expression;

            AncestorFunction ancestor = new AncestorFunction();
            ancestor.Parameters[0].Assign(function.Parameters[0].Value.AsIAssignable);
            ancestor.Parameters[1].Assign(function.ParentDimension.Levels[(function.ParentDimension.LastLevel.Ordinal - 1)]);

            return MemberExpressionTranslator.Ancestor(ancestor, aggregationTable, joinOnTable, memberFilter, tData);
        }

        /// <summary>
        /// Rolls the inner expression up to an ancestor level by regrouping aggregationTable. When
        /// the resolved level's ordinal equals the function dimension's last ordinal no roll-up is
        /// needed and the inner expression is translated directly. Otherwise a column for the
        /// locked dimension is found or added in aggregationTable.FromTable, surfaced in
        /// aggregationTable (and in its GROUP BY when the table aggregates), and the function's own
        /// dimension columns are stripped from both tables before the inner expression is
        /// translated against aggregationTable.
        /// </summary>
        private static SqlColumn Ancestor(IAssignable expression, SqlTable aggregationTable, SqlTable joinOnTable, IMember memberFilter, ITranslationData tData)
        {
            AncestorFunction function = (AncestorFunction)expression;

            ILevel level = (ILevel)(function.Parameters["Level Expression"].Value.AsIAssignable);
            IAssignable expr = function.Parameters["Member Expression"].Value.AsIAssignable;

            // The requested level is replaced by the last level of the dimension
            // FindUnrealDimension returns for its level type, and that level's ordinal is the one
            // compared below and used for the result column.
            level = ((IMetadataElement)level).ParentDataSource.FindUnrealDimension(level.ParentDimension, level.LevelType).LastLevel;
            if (level.Ordinal == function.ParentDimension.LastLevel.Ordinal)
            {
                return MemberExpressionTranslator.ApplyMemberExpression(expr, aggregationTable, joinOnTable, memberFilter, tData);
            }

            IDimension lockedDimension = ((IMetadataElement)level).ParentDataSource.FindUnrealDimension(function.ParentDimension, level.LevelType);

            SqlColumn lockedColumn = aggregationTable.FromTable.Columns.FindByDimension(lockedDimension);
            if (lockedColumn == null)
            {
                // AddDimensionColumns adds the locked dimension's columns to the from table, the
                // lookup is repeated to get the new column, and that column gets an alias built
                // from an Ancestor column key.
                Helpers.AddDimensionColumns(lockedDimension, aggregationTable.FromTable, tData);
                lockedColumn = aggregationTable.FromTable.Columns.FindByDimension(lockedDimension);

                lockedColumn.Alias = Helpers.GetQualifiedName(Helpers.GetColumnKey("Ancestor"));
            }

            SqlColumn column;
            // The outer aggregation table gets a column that reads the locked column by alias
            // under the same key, so it can be found by key later. It joins the GROUP BY only if
            // the table already aggregates or groups, so a plain projection stays ungrouped.
            if (aggregationTable.Columns.FindByDimension(lockedColumn.Level.ParentDimension) == null)
            {
                column = new SqlColumn(lockedColumn.Alias, aggregationTable.FromTable, lockedColumn.Level);
                column.Key = lockedColumn.Key;
                aggregationTable.Columns.Add(column);

                if (aggregationTable.Columns.ContainsAggregations || aggregationTable.GroupBy.Count > 0)
                {
                    aggregationTable.GroupBy.Add(column);
                }
            }

            // Removing the function's dimension from the columns and GROUP BY of both the
            // aggregation table and its from table leaves the locked ancestor column as the only
            // column for that dimension in the grouping.
            aggregationTable.Columns.RemoveDimension(function.ParentDimension);
            aggregationTable.GroupBy.RemoveDimension(function.ParentDimension);
            aggregationTable.FromTable.Columns.RemoveDimension(function.ParentDimension);
            aggregationTable.FromTable.GroupBy.RemoveDimension(function.ParentDimension);
            // The locked column is re-read from aggregationTable by key and given the function
            // dimension's last level, and the inner expression is then translated with
            // aggregationTable as its join table.
            lockedColumn = aggregationTable.Columns[lockedColumn.Key.ToString()];
            lockedColumn.Level = function.ParentDimension.LastLevel;

            SqlColumn baseColumn = MemberExpressionTranslator.ApplyMemberExpression(expr, aggregationTable, aggregationTable, memberFilter, tData);

            // The temporary locked column is swapped for the translated one, and the returned
            // column points at aggregationTable under the same key and alias, at the function
            // dimension's level whose ordinal matches the resolved ancestor level.
            aggregationTable.Columns.Remove(lockedColumn.Key.ToString());
            aggregationTable.Columns.Add(baseColumn);

            return new SqlColumn((baseColumn.Alias), aggregationTable, function.ParentDimension.Levels[level.Ordinal])
            {
                Key = baseColumn.Key,
                Alias = baseColumn.Alias
            };
        }

        private static SqlColumn FirstMember(IAssignable expression, SqlTable aggregationTable, SqlTable joinOnTable, ITranslationData tData)
        {
            FirstMemberFunction function = (FirstMemberFunction)expression;
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds a nested copy of the base table holding the dimension's columns and sets Max
        /// aggregation on the most recently appended column, then returns a rekeyed clone of the
        /// dimension's joinOnTable column whose NumericExpression is that table, so the column's
        /// value comes from the subquery. Throws InvalidOperationException when joinOnTable has no
        /// column for the dimension.
        /// </summary>
        private static SqlColumn LastMember(IAssignable expression, SqlTable aggregationTable, SqlTable joinOnTable, ITranslationData tData)
        {
            LastMemberFunction function = (LastMemberFunction)expression;

            SqlTable table = tData.GetBaseTable();
            table = SqlTable.NestTable(table);

            Helpers.AddDimensionColumns(function.ParentDimension, table, tData);
            table.Columns.Last.Aggregation = ColumnAggregation.Max;

            SqlColumn baseColumn = joinOnTable.Columns.FindByDimension(function.ParentDimension);
            if (baseColumn == null)
            {
                throw new InvalidOperationException("Dimension column not found for lastmember function.");
            }

            SqlColumn output = baseColumn.Clone(null);
            output.Key = Guid.NewGuid().ToString();
            output.NumericExpression = table;

            return output;
        }

        /// <summary>
        /// Evaluates an expression to determine if it represents a member, and if so, return it as an <b>IMember</b>.
        /// </summary>
        public static IMember GetAsMember(IMemberExpression memberExpression, ITranslationData tData)
        {
            // Resolves an expression to a fixed member without touching SQL, or returns null when
            // it cannot. A CurrentFunction depends on the row being evaluated, so it has no fixed
            // member. Each function branch resolves its inner expression recursively and returns
            // null as soon as any step of the chain does, so one CurrentFunction deep inside makes
            // the whole chain null.
            if (memberExpression is CurrentFunction)
            {
                return null;
            }

            if (memberExpression is RelativeFunction)
            {
                IParameterized tmp = memberExpression as IParameterized;
                IMember member = GetAsMember(tmp.Parameters["Member Expression"].Value.AsIAssignable as IMemberExpression, tData);
                if (member != null)
                {
                    StaticNumber distance = (StaticNumber)tmp.Parameters["Member Count"].Value.AsIAssignable;
                    // Member Count is converted to double and then int, truncating any fraction,
                    // and Shift moves the date by that many units of the member's own level; Shift
                    // throws for levels other than years, quarters, months and days.
                    return MemberExpressionTranslator.TimeOperations.Shift(member, (int)(double)distance);
                }
                else
                {
                    return null;
                }
            }

            if (memberExpression is ParallelPeriodFunction)
            {
                IParameterized tmp = memberExpression as IParameterized;
                IMember member = GetAsMember(tmp.Parameters["Time Period"].Value.AsIAssignable as IMemberExpression, tData);
                if (member != null)
                {
                    // The Time Level parameter is read with as, so a missing or non-level value
                    // gives null instead of an exception.
                    ILevel level = tmp.Parameters["Time Level"].Value.AsIAssignable as ILevel;
                    if (level != null)
                    {
                        StaticNumber count = (StaticNumber)tmp.Parameters["Time Period Count"].Value.AsIAssignable;
                        // SamePeriod shifts by count units of Time Level; for a month member, a
                        // year level and a count of -1 the result is the same month one year
                        // earlier.
                        return MemberExpressionTranslator.TimeOperations.SamePeriod(member, level, (int)count);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            if (memberExpression is AncestorFunction)
            {
                IParameterized tmp = memberExpression as IParameterized;
                IMember member = GetAsMember(tmp.Parameters["Member Expression"].Value.AsIAssignable as IMemberExpression, tData);
                if (member != null)
                {
                    ILevel level = (ILevel)tmp.Parameters["Level Expression"].Value.AsIAssignable;
                    // Ancestor returns the member itself when it already sits on the level, null
                    // when it sits above it, and otherwise a new member truncated to the start of
                    // the ancestor period.
                    return MemberExpressionTranslator.TimeOperations.Ancestor(member, level);
                }
                else
                {
                    return null;
                }
            }

            if (memberExpression is ParentFunction)
            {
                IParameterized tmp = memberExpression as IParameterized;
                IMember member = GetAsMember(tmp.Parameters["Member Expression"].Value.AsIAssignable as IMemberExpression, tData);
                if (member != null)
                {
                    // Parent returns null for a member on level 0 and the first member of level 0
                    // for a member on level 1.
                    return MemberExpressionTranslator.TimeOperations.Parent(member);
                }
                else
                {
                    return null;
                }
            }

            if (memberExpression is FirstMemberFunction)
            {
                IParameterized tmp = memberExpression as IParameterized;
                // Dimension Expression may hold a dimension or a level, and a level is mapped to
                // its parent dimension; anything else, or a dimension with no FirstMember, gives
                // null. The LastMember branch below follows the same rule with LastMember.
                IDimension dim = tmp.Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
                if (dim == null)
                {
                    ILevel level = tmp.Parameters["Dimension Expression"].Value.AsIAssignable as ILevel;
                    if (level != null)
                    {
                        dim = level.ParentDimension;
                    }
                }

                if (dim != null && dim.FirstMember != null)
                {
                    return dim.FirstMember;
                }
                else
                {
                    return null;
                }
            }

            if (memberExpression is LastMemberFunction)
            {
                IParameterized tmp = memberExpression as IParameterized;
                IDimension dim = tmp.Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
                if (dim == null)
                {
                    ILevel level = tmp.Parameters["Dimension Expression"].Value.AsIAssignable as ILevel;
                    if (level != null)
                    {
                        dim = level.ParentDimension;
                    }
                }

                if (dim != null && dim.LastMember != null)
                {
                    return dim.LastMember;
                }
                else
                {
                    return null;
                }
            }

            if (memberExpression is NowFunction)
            {
                NowFunction tmp = memberExpression as NowFunction;
                // Parameter 0 is tried as a time dimension first; otherwise it is cast to a level,
                // which throws InvalidCastException for any other type, and that level's dimension
                // is cast to ITimeDimension. The member is created in the function's data source
                // at tData.Now.
                ITimeDimension dim = tmp.Parameters[0].Value.AsIAssignable as ITimeDimension;

                if (dim == null)
                {
                    ILevel level = (ILevel)tmp.Parameters[0].Value.AsIAssignable;
                    dim = (ITimeDimension)level.ParentDimension;
                }

                return Member.CreateDateTimeMember(tmp.ParentDataSource, dim, tData.Now);
            }

            // A plain member resolves to itself; any other expression type gives null.
            if (memberExpression is IMember)
            {
                return memberExpression as IMember;
            }

            return null;
        }

        /// <summary>
        /// Checks that a current function can be applied to a table.
        /// </summary>
        private static MemberFunctionTranslationInfo ApplyCurrentFunction(CurrentFunction function, SqlTable table, ITranslationData tData)
        {
            IDimension dim = (IDimension)function.Parameters[0].Value.AsIAssignable;

            SqlColumn baseColumn = table.Columns.FindByDimension(dim);

            if (baseColumn == null)
            {
                throw new InvalidOperationException("Cannot apply current function.");
            }

            MemberFunctionTranslationInfo result = new MemberFunctionTranslationInfo(table);

            return result;
        }

        /// <summary>
        /// Applies a time shift modification to a column.
        /// </summary>
        private static void TimeShift(SqlColumn baseColumn, int shift, ITranslationData tData)
        {
            // The modifier takes its level from the column's current Level, which is why
            // ApplyParallelPeriod swaps that Level before calling here; the modifier is appended,
            // so repeated shifts stack on the same column.
            DateTimeModifier modifier = new DateTimeModifier(DateTimeModifierType.Relative);
            modifier.ParamLevel = baseColumn.Level;
            modifier.ParamDistance = shift;

            baseColumn.DateTimeModifiers.Add(modifier);
        }

        /// <summary>
        /// Applies a numeric shift modification to a column.
        /// </summary>
        private static void NumericShift(SqlColumn baseColumn, int shift, ITranslationData tData)
        {
            // The column's previous state is cloned before its NumericExpression is replaced, and
            // the clone becomes the second operand of the Minus. Callers pass the negated
            // distance, so a relative distance of 1 arrives here as -1 and the expression becomes
            // the constant -1 minus the earlier column.
            SqlColumn column = baseColumn.Clone(null);

            baseColumn.NumericExpression = new BinaryNumericOperator(NumericOperator.Minus, SqlColumn.GetConstantColumn(baseColumn.Level, shift), column);
        }

        /// <summary>
        /// For a given ragged hierarchy dimension, change its ordinal to that of a parent level.
        /// </summary>
        private static void LevelOverride(IDimension dimension, SqlTable table, ILevel level, ITranslationData tData)
        {
            // Replaces the dimension's columns in table with columns read from a grouped, nested
            // base-table query that is inner-joined to table. That query carries every non-measure
            // dimension of table, leaving out those Helpers.IsSameDimension matches to the target
            // unless they are the target itself, and FillGroupByColumns groups it by those
            // columns. After the join, table's own columns of the dimension are removed and
            // wrappers are added that read each joined column by its alias, keeping its key and
            // alias and naming the owner table.
            SqlTable owner = tData.GetBaseTable();
            owner = SqlTable.NestTable(owner);
            // A fresh GUID name keeps this derived table's name apart from the other generated
            // tables in the same query.
            owner.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());

            IDimensionEnumerator e = table.Columns.GetDimensions();
            for (int i = 0; i < e.Count; i++)
            {
                IDimension dim = e[i];
                if (dim.DimensionType != DimensionTypes.Measure && (dim == dimension || !Helpers.IsSameDimension(dimension, dim)))
                {
                    Helpers.AddDimensionColumns(dim, owner, tData);
                }
            }

            owner.FillGroupByColumns();

            owner = SqlTable.NestTable(owner);
            table.JoinWith(owner, SqlTableJoinType.Inner, false, tData);

            table.Columns.RemoveDimension(dimension);

            SqlColumnCollection columns = owner.Columns.FindAllByDimension(dimension);
            for (int i = 0; i < columns.Count; i++)
            {
                SqlColumn column = columns[i];
                SqlColumn wrapper = new SqlColumn(column.Alias, owner, column.Level);
                wrapper.TableName = owner.Name;
                wrapper.Key = column.Key;
                wrapper.Alias = column.Alias;
                table.Columns.Add(wrapper);
            }
        }

        /// <summary>
        /// Applies a Descendants function to a given dimension.
        /// </summary>
        private static void ApplyDescendantsFunction(IDimension dimension, long levelOrdinal, SqlTable table, string timeStampKey, ITranslationData tData)
        {
            // Regenerates level columns from a timestamp column: for each level from ordinal 1 up
            // to levelOrdinal, capped below Levels.Count, it adds a column reading the timestamp
            // column's alias from the from table, unless a column keyed by the level's UniqueID is
            // already there. Level 0 is never added. Year, quarter, month and day levels get the
            // matching ColumnType, and other level types keep what GetLevelColumn gave them. For a
            // dimension with levels 0 to 3 and levelOrdinal 3, levels 1, 2 and 3 are added.
            SqlColumn timeStampColumn = table.Columns[timeStampKey];

            for (long i = 1; i <= levelOrdinal && (i < dimension.Levels.Count); i++)
            {
                ILevel lvl = dimension.Levels[i];
                if (!table.Columns.Contains(lvl.UniqueID))
                {
                    SqlColumn column = SqlColumn.GetLevelColumn(lvl);
                    column.Key = lvl.UniqueID;
                    column.Name = timeStampColumn.Alias;
                    column.TableName = table.FromTable.Name;
                    column.Alias = Helpers.GetQualifiedName(lvl.UniqueID);

                    if (lvl.LevelType == LevelTypes.Time_Years)
                    {
                        column.Type = ColumnType.Years;
                    }
                    else if (lvl.LevelType == LevelTypes.Time_Quarters)
                    {
                        column.Type = ColumnType.Quarters;
                    }
                    else if (lvl.LevelType == LevelTypes.Time_Months)
                    {
                        column.Type = ColumnType.Months;
                    }
                    else if (lvl.LevelType == LevelTypes.Time_Days)
                    {
                        column.Type = ColumnType.Days;
                    }

                    table.Columns.Add(column);
                }
            }
        }

        /// <summary>
        /// Applies an Ancestor function to a given dimension.
        /// </summary>
        private static void ApplyAncestorFunction(IDimension dimension, long levelOrdinal, SqlTable table, ITranslationData tData)
        {
            // Walks down the FromTable chain from table until the next table is a base table or
            // absent, keeping currentTable one step above the table being examined; on the first
            // pass both are the same object. At the first table that aggregates or groups, it
            // drops that table's columns and GROUP BY entries of the dimension at ordinal
            // levelOrdinal + 1 or deeper, drops the same keys from currentTable, applies
            // LevelOverride to currentTable and stops. Non-aggregating tables have each union
            // branch processed recursively and put back at the same index before the walk moves
            // on.
            SqlTable currentTable = table;

            while ((table.FromTable != null) && (!table.FromTable.IsBaseTable))
            {
                //CASE: Is Table Aggregated
                if (table.Columns.ContainsAggregations || table.GroupBy.Count > 0)
                {
                    SqlColumnCollection columns = table.Columns.FindByDimensionMinOrdinal(dimension, levelOrdinal + 1);
                    SqlColumnCollection groupBys = table.GroupBy.FindByDimensionMinOrdinal(dimension, levelOrdinal + 1);

                    table.Columns.RemoveKeys(columns);
                    table.GroupBy.RemoveKeys(groupBys);

                    currentTable.Columns.RemoveKeys(columns);
                    currentTable.GroupBy.RemoveKeys(groupBys);

                    MemberExpressionTranslator.LevelOverride(dimension, currentTable, dimension.Levels[(levelOrdinal)], tData);
                    break;
                }

                for (int i = 0; i < table.UnionWith.Count; i++)
                {
                    SqlTable subTable = (SqlTable)table.UnionWith[i];
                    ApplyAncestorFunction(dimension, levelOrdinal, subTable, tData);
                    table.UnionWith.RemoveAt(i);
                    table.UnionWith.Insert(i, subTable);
                }

                currentTable = table;
                table = table.FromTable;
            }
        }

        /// <summary>
        /// Inner-joins table with a derived table built around the first or last value of a
        /// dimension. The derived table aggregates the dimension's level 0 column with the given
        /// Min or Max, nests, and rebuilds level columns 1 and up from the aggregated value's
        /// alias. Level columns of the other non-measure dimensions are added, and the columns are
        /// ordered like table's before the join. Throws NotSupportedException when table has no
        /// column for the dimension.
        /// </summary>
        private static void ApplyFirstLastMember(IDimension dimension, ColumnAggregation aggregation, SqlTable table, ITranslationData tData)
        {
            SqlColumnCollection columns = table.Columns.FindAllByDimension(dimension);
            if (columns.Count == 0)
            {
                throw new NotSupportedException();
            }
            else
            {
                SqlTable table1 = tData.GetBaseTable();
                table1 = SqlTable.NestTable(table1);
                table1 = SqlTable.NestTable(table1);
                table1.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());

                Helpers.AddLevelColumn(dimension.Levels[0], table1, dimension.Levels[0].UniqueID, tData);
                SqlColumn column4 = table1.Columns[dimension.Levels[0].UniqueID];
                column4.Aggregation = aggregation;
                table1 = SqlTable.NestTable(table1);
                // After nesting, the aggregated column is looked up by key in the outer table and
                // removed from its column list; its alias stays in use as the Name of each rebuilt
                // level column.
                column4 = table1.Columns[column4.Key.ToString()];
                table1.Columns.Remove(column4.Key.ToString());

                for (int i = 1; i < dimension.Levels.Count; i++)
                {
                    ILevel level = dimension.Levels[i];
                    SqlColumn column1 = SqlColumn.GetLevelColumn(dimension.Levels[i]);
                    column1.Name = column4.Alias;
                    column1.Alias = Helpers.GetQualifiedName(level.UniqueID);
                    column1.TableName = table1.FromTable.Name;
                    column1.Key = level.UniqueID;
                    table1.Columns.Add(column1);
                }

                for (int j = 0; j < table.Columns.Count; j++)
                {
                    SqlColumn column2 = table.Columns[j];
                    // Measure levels and the target dimension are skipped; every other column
                    // contributes its level to the derived table.
                    if (column2.Level.LevelType != LevelTypes.Measures_Level && column2.Level.ParentDimension != dimension)
                    {
                        Helpers.AddLevelColumn(column2.Level, table1, column2.Level.UniqueID, tData);
                    }
                }

                table1.Columns.OrderColumns(table.Columns.GetDimensions());
                table.JoinWith(table1, SqlTableJoinType.Inner, false, tData);
            }
        }

        /// <summary>
        /// Applies a parallel period shift to a column.
        /// </summary>
        private static void ApplyParallelPeriod(SqlColumn baseColumn, ILevel timeShiftLevel, int distance, ITranslationData tData)
        {
            // For date-time dimensions the column's Level is set to the shift level only for the
            // TimeShift call, which reads Level for the modifier, and restored afterwards, so the
            // column keeps its own grain. Other dimensions use NumericShift with the negated
            // distance, so a distance of 2 becomes a constant of -2, and timeShiftLevel plays no
            // part there.
            ILevel curlevel = baseColumn.Level;
            if (baseColumn.Level.ParentDimension is ITimeDimension
                && (baseColumn.Level.ParentDimension as ITimeDimension).HasDateTimeMembers)
            {
                baseColumn.Level = timeShiftLevel;
                TimeShift(baseColumn, distance, tData);
                baseColumn.Level = curlevel;
            }
            else
            {
                NumericShift(baseColumn, (distance * -1), tData);
            }
        }

        /// <summary>
        /// Applies a relative function to a given column.
        /// </summary>
        private static void ApplyRelativeFunction(SqlColumn baseColumn, int distance, ITranslationData tData)
        {
            // Same split as ApplyParallelPeriod, except the date-time shift steps by the column's
            // own level.
            if (baseColumn.Level.ParentDimension is ITimeDimension
                && (baseColumn.Level.ParentDimension as ITimeDimension).HasDateTimeMembers)
            {
                TimeShift(baseColumn, distance, tData);
            }
            else
            {
                NumericShift(baseColumn, (distance * -1), tData);
            }
        }

        /// <summary>
        /// Applies an ancestor function to a column.
        /// </summary>
        private static void ApplyAncestorFunction(SqlColumn baseColumn, ILevel ancestorLevel, ITranslationData tData)
        {
            // Collects the dimension columns for the column and the ancestor level from
            // GetDimensionColumns and fixes those deeper than the ancestor to the constant 1, so
            // with a year ancestor any month and day columns read 1; the timestamp of these
            // columns becomes the column's value.
            SqlColumnCollection columns = SqlColumnCollection.GetDimensionColumns(baseColumn, ancestorLevel);

            for (int i = 0; i < columns.Count; i++)
            {
                SqlColumn column = columns[i];
                if (column.Level.Ordinal > ancestorLevel.Ordinal)
                {
                    column.IsConstant = true;
                    column.ConstantValue = 1;
                }
            }

            baseColumn.NumericExpression = SqlColumn.GetTimeStampColumn(columns);
            // The new level is taken by ordinal from the column's own dimension, so the column
            // stays on its dimension while taking the ancestor's ordinal.
            baseColumn.Level = baseColumn.Level.ParentDimension.Levels[ancestorLevel.Ordinal];
        }

        /// <summary>
        /// Modifies a column to return values for a given member.
        /// </summary>
        private static void ApplyMember(SqlColumn baseColumn, IMember member, ITranslationData tData)
        {
            // Replaces the column's value with a fixed member: a date-time member becomes a
            // timestamp of its time columns, a numeric dimension's member name is parsed with the
            // dimension's Culture (double.Parse throws FormatException if it is not a number), and
            // any other member name becomes a string constant. The column is then set to the
            // member dimension's last level.
            if (member.ParentDimension is ITimeDimension && (member.ParentDimension as ITimeDimension).HasDateTimeMembers)
            {
                SqlColumnCollection columns = SqlColumnCollection.GetTimeMemberColumns(baseColumn, member);
                baseColumn.NumericExpression = SqlColumn.GetTimeStampColumn(columns);
            }
            else if (member.ParentDimension.IsNumeric)
            {
                baseColumn.NumericExpression = SqlColumn.GetConstantColumn(member.ParentDimension.LastLevel, double.Parse(member.Name, member.ParentDimension.Culture));
            }
            else
            {
                baseColumn.NumericExpression = SqlColumn.GetConstantColumn(member.ParentDimension.LastLevel, member.Name);
            }

            baseColumn.Level = member.ParentDimension.LastLevel;
        }

        /// <summary>
        /// Applies a FirstMember or LastMember function to a given dimension.
        /// </summary>
        private static void ApplyFirstLastFunction(SqlTable table, SqlColumn baseColumn, ColumnAggregation aggregation, ITranslationData tData)
        {
            // Sets baseColumn's NumericExpression to a subquery returning the Min or Max of the
            // column's dimension over the base table, grouped by every other non-measure dimension
            // of table. Its WHERE ties each level column of those dimensions with a non-zero
            // ordinal to the column of table with the same level reference, ANDed together, so the
            // extreme is taken for the outer row's combination of other dimensions. With no
            // matching columns the WHERE stays null, and at the end only the target dimension's
            // columns are kept.
            SqlTable table1 = tData.GetBaseTable();
            table1 = SqlTable.NestTable(table1);
            table1.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());

            table1 = SqlTable.NestTable(table1);

            IDimensionEnumerator e = table.Columns.GetDimensions();

            for (int i = 0; i < e.Count; i++)
            {
                IDimension dim = e[i];
                if (dim.DimensionType != DimensionTypes.Measure && dim != baseColumn.Level.ParentDimension)
                {
                    Helpers.AddDimensionColumns(dim, table1, tData);
                }
            }

            Helpers.AddDimensionColumns(baseColumn.Level.ParentDimension, table1, tData);

            table1 = SqlTable.NestTable(table1);
            SqlColumn c = table1.Columns.FindByDimension(baseColumn.Level.ParentDimension);
            c.Aggregation = aggregation;
            table1.FillGroupByColumns();

            IBooleanExpression expression = null;
            for (int i = 0; i < table1.Columns.Count; i++)
            {
                SqlColumn column = table1.Columns[i];
                if (column.Level.ParentDimension != baseColumn.Level.ParentDimension && column.Level.Ordinal != 0)
                {
                    SqlColumn matchColumn = table.Columns.FindByLevelRef(column.Level);
                    if (matchColumn != null)
                    {
                        ComparisonExpression exp = new ComparisonExpression(ComparisonOperator.EqualTo, column, matchColumn);
                        if (expression == null)
                        {
                            expression = exp;
                        }
                        else
                        {
                            expression = new BinaryBooleanOperator(BooleanOperator.And, expression, exp);
                        }
                    }
                }
            }

            table1.WhereClause = expression;
            table1.Columns.RemoveButDimension(baseColumn.Level.ParentDimension);

            baseColumn.NumericExpression = table1;
        }

        /// <summary>
        /// Applies a current function to a given column.
        /// </summary>
        private static void ApplyCurrentFunction(SqlColumn baseColumn, ITranslationData tData)
        {
            // For date-time dimensions the column becomes a timestamp built from the dimension's
            // columns down to its own level; columns of other dimensions are left as they are.
            if (baseColumn.Level.ParentDimension is ITimeDimension
                && (baseColumn.Level.ParentDimension as ITimeDimension).HasDateTimeMembers)
            {
                SqlColumnCollection columns = SqlColumnCollection.GetDimensionColumns(baseColumn, baseColumn.Level);
                baseColumn.NumericExpression = SqlColumn.GetTimeStampColumn(columns);
            }
        }

        /// <summary>
        /// Builds a date column from year, month and day expressions.
        /// </summary>
        private static SqlTable ApplyDateFunction(SqlTable table, SqlColumn baseColumn, IAssignable year, IAssignable month, IAssignable day, ScopeInfoCollection context, ITranslationData tData)
        {
            //Get all of the members in order of date
            List<IAssignable[]> expressions = new List<IAssignable[]>();
            // The parts row is added first and each unwinding step inserts at the front, so the
            // list ends up innermost first with the original parts last. TryGetNextExpression sets
            // its out value to null when it cannot go further, so the loop stops once all three
            // chains are exhausted, and the final row inserted holds only nulls, which
            // ApplyExpressions skips. A Relative over a member as year with plain month and day
            // gives rows (null, null, null), (member, null, null), then the parts.
            IAssignable[] parts = new IAssignable[] { year, month, day };
            expressions.Add(parts);

            IMemberExpression memberExpression1 = year as IMemberExpression;
            IMemberExpression memberExpression2 = month as IMemberExpression;
            IMemberExpression memberExpression3 = day as IMemberExpression;

            while (memberExpression1 != null || memberExpression2 != null || memberExpression3 != null)
            {
                MemberExpressionTranslator.TryGetNextExpression(memberExpression1, out memberExpression1);
                MemberExpressionTranslator.TryGetNextExpression(memberExpression2, out memberExpression2);
                MemberExpressionTranslator.TryGetNextExpression(memberExpression3, out memberExpression3);
                expressions.Insert(0, new IAssignable[] { memberExpression1, memberExpression2, memberExpression3 });
            }

            //Create the columns
            string[] keys = new string[3];
            bool nestTable = false;

            for (int i = 0; i < 3; i++)
            {
                IAssignable expression = parts[i];
                IDimension dim = null;
                // The part's dimension comes from its member expression or from a slicer's
                // Dimensionality; other part types leave it null.
                if (expression is IMemberExpression)
                {
                    dim = (expression as IMemberExpression).ParentDimension;
                }
                else if (expression is ISlicer)
                {
                    dim = (expression as ISlicer).Dimensionality;
                }

                //Key
                string key = "date_" + i + "_" + Guid.NewGuid().ToString();
                keys[i] = key;

                // A part with no dimension, or on the base column's own dimension, gets a column
                // on the from table with the base column's name; its level is the part dimension's
                // last level, or level 0 of the base dimension when the part has none.
                if (dim == null || dim == baseColumn.Level.ParentDimension)
                {
                    SqlColumn column = new SqlColumn("", table.FromTable, baseColumn.Level);
                    column.Name = baseColumn.Name;
                    column.Key = key;
                    column.Alias = Helpers.GetQualifiedName(key);
                    column.Level = dim != null ? dim.LastLevel : baseColumn.Level.ParentDimension.Levels[0];
                    table.Columns.Add(column);
                }
                else
                {
                    // For a part from another dimension, that dimension's level columns 1 and up
                    // are gathered, added when missing, and taken out of the table's column list.
                    // A date-time dimension combines them into one timestamp and marks the table
                    // for nesting; any other dimension uses a clone of the first of them.
                    SqlColumnCollection cols = new SqlColumnCollection();
                    for (long x = 1; x < dim.Levels.Count; x++)
                    {
                        ILevel level = dim.Levels[x];
                        if (!table.Columns.Contains(level.UniqueID))
                        {
                            Helpers.AddLevelColumn(level, table, level.UniqueID, tData);
                        }
                        cols.Add(table.Columns[level.UniqueID]);
                        table.Columns.Remove(level.UniqueID);
                    }

                    SqlColumn column;
                    if (dim is ITimeDimension && (dim as ITimeDimension).HasDateTimeMembers)
                    {
                        column = SqlColumn.GetTimeStampColumn(cols);
                        nestTable = true;
                    }
                    else
                    {
                        column = cols[0].Clone(table.FromTable);
                    }

                    column.Key = key;
                    column.Level = dim.LastLevel;
                    column.Alias = Helpers.GetQualifiedName(key);

                    table.Columns.Add(column);
                }
            }

            if (nestTable)
            {
                table = SqlTable.NestTable(table);
            }

            // Each row is applied against the three part keys by index, innermost first, and the
            // table is nested after every row, so each row is applied over the previous row's
            // output.
            for (int i = 0; i < expressions.Count; i++)
            {
                table = MemberExpressionTranslator.ApplyExpressions(expressions[i], keys,
                    baseColumn.Level.ParentDimension, table, context, tData);

                table = SqlTable.NestTable(table);
            }

            SqlColumnCollection dateCols = new SqlColumnCollection();

            for (int i = 0; i < keys.Length; i++)
            {
                SqlColumn column = table.Columns[keys[i]];
                if (column.Level.ParentDimension is ITimeDimension && (column.Level.ParentDimension as ITimeDimension).HasDateTimeMembers)
                {
                    //Shifts can leave values outside the correct level ranges, such as
                    //month = 13. It is the same as jumping to the next year.
                    column.ApplyLevelType(column.Level.LevelType);
                }

                // Whatever dimension a part came from, the three columns are relabelled to the
                // base dimension's year, month and day levels before they are combined; this
                // expects the base column's dimension to be an ITimeDimension.
                if (i == 0)
                {
                    column.Level = (baseColumn.Level.ParentDimension as ITimeDimension).YearLevel;
                }
                else if (i == 1)
                {
                    column.Level = (baseColumn.Level.ParentDimension as ITimeDimension).MonthLevel;

                }
                else
                {
                    column.Level = (baseColumn.Level.ParentDimension as ITimeDimension).DayLevel;
                }

                dateCols.Add(column);
            }

            // The combined timestamp takes the base column's key, alias and level and replaces it
            // in the table, and the three part columns are removed, so callers find the date under
            // the base column's key.
            SqlColumn tsc = SqlColumn.GetTimeStampColumn(dateCols);
            tsc.Key = baseColumn.Key;
            tsc.Alias = baseColumn.Alias;
            tsc.Level = baseColumn.Level;
            table.Columns.Remove(baseColumn.Key.ToString());
            table.Columns.Add(tsc);
            table.Columns.RemoveKeys(dateCols);

            return table;
        }

        /// <summary>
        /// Restricts a table to the rows of a given member.
        /// </summary>
        private static void ApplyMember(IMember member, SqlTable table, ITranslationData tData)
        {
            // Adds an equality test to the WHERE clause for each column of the member's dimension,
            // ANDed onto any existing clause. Time columns compare against the matching part of
            // member.DateTimeInfo for year, quarter, month and day levels and against the member
            // name as a number for week and day-of-week levels, while other time levels are
            // skipped. Numeric dimensions without a lookup table compare as numbers, everything
            // else as the member name string. Throws NotSupportedException when the table has no
            // column for the dimension.
            SqlColumnCollection columns = table.Columns.FindAllByDimension(member.ParentDimension);
            if (columns.Count == 0)
            {
                throw new NotSupportedException();
            }
            else
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    SqlColumn column = columns[i];

                    SqlColumn constant;
                    if (column.Level.ParentDimension is ITimeDimension)
                    {
                        if (column.Level.LevelType == LevelTypes.Time_Years)
                        {
                            constant = SqlColumn.GetConstantColumn(column.Level, member.DateTimeInfo.Year);
                        }
                        else if (column.Level.LevelType == LevelTypes.Time_Quarters)
                        {
                            constant = SqlColumn.GetConstantColumn(column.Level, member.DateTimeInfo.Quarter);
                        }
                        else if (column.Level.LevelType == LevelTypes.Time_Months)
                        {
                            constant = SqlColumn.GetConstantColumn(column.Level, member.DateTimeInfo.Month);
                        }
                        else if (column.Level.LevelType == LevelTypes.Time_Days)
                        {
                            constant = SqlColumn.GetConstantColumn(column.Level, member.DateTimeInfo.Day);
                        }
                        else if (column.Level.LevelType == LevelTypes.Time_Weeks
                            || column.Level.LevelType == LevelTypes.Time_DaysOfWeek)
                        {
                            constant = SqlColumn.GetConstantColumn(column.Level, Convert.ToDouble(member.Name));
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else if (column.Level.ParentDimension.IsNumeric &&
                        String.IsNullOrEmpty(column.Level.ParentDimension.LookupTable))
                    {
                        constant = SqlColumn.GetConstantColumn(column.Level, Convert.ToDouble(member.Name));
                    }
                    else
                    {
                        constant = SqlColumn.GetConstantColumn(column.Level, member.Name);
                    }

                    ComparisonExpression expression = new ComparisonExpression(ComparisonOperator.EqualTo, column, constant);
                    if (table.WhereClause == null)
                    {
                        table.WhereClause = expression;
                    }
                    else
                    {
                        table.WhereClause = new BinaryBooleanOperator(BooleanOperator.And, table.WhereClause, expression);
                    }
                }
            }
        }

        /// <summary>
        /// Modifies a column to apply a filter to the dimension.
        /// </summary>
        private static void ApplyFilter(ScopeInfo filter, SqlTable table, SqlColumn dimensionColumn, ITranslationData tData)
        {
            // Replaces dimensionColumn's value with a subquery over the filter's dimension. When
            // the slicer resolves to a fixed member, either a valid MemberSlicer's member or a
            // RangeSlicer's start member, the subquery holds that dimension's level columns down
            // to the column's grain and the member is applied to them through ApplyExpressions;
            // otherwise the slicer itself is translated onto the subquery.
            IMemberExpression expression = null;

            if (filter.Slicer is MemberSlicer
                && ((IValidatable)filter.Slicer).IsValid)
            {
                IMemberExpression tmp = (IMemberExpression)((IParameterized)filter.Slicer).Parameters["Members Of The Same Dimension"].Value.AsIAssignable;
                IMember member = MemberExpressionTranslator.GetAsMember(tmp, tData);
                if (member != null)
                {
                    expression = member;
                }
            }
            else if (filter.Slicer is RangeSlicer)
            {
                IMemberExpression start = (IMemberExpression)((IParameterized)filter.Slicer).Parameters["Start Member"].Value.AsIAssignable;
                IMember member = MemberExpressionTranslator.GetAsMember(start, tData);
                if (member != null)
                {
                    expression = member;
                }
            }

            SqlTable aggTable = tData.GetBaseTable();
            aggTable = SqlTable.NestTable(aggTable);
            aggTable = SqlTable.NestTable(aggTable);
            if (expression != null)
            {
                //Everything but this grain should be aggregated out. We need to add columns.
                for (long i = 1; i <= dimensionColumn.Level.Ordinal; i++)
                {
                    Helpers.AddLevelColumn(dimensionColumn.Level.ParentDimension.Levels[i], aggTable, dimensionColumn.Level.ParentDimension.Levels[i].UniqueID, tData);
                }

                // Level 1's column is the default target for the member. For date-time dimensions
                // the slicer dimension's columns are replaced by one timestamp column, the table
                // is nested, and the target becomes that timestamp as seen from the outer table.
                SqlColumn relativeColumn = aggTable.Columns[dimensionColumn.Level.ParentDimension.Levels[1].UniqueID];
                if (dimensionColumn.Level.ParentDimension is ITimeDimension
                    && (dimensionColumn.Level.ParentDimension as ITimeDimension).HasDateTimeMembers)
                {
                    SqlColumnCollection cols = aggTable.Columns.RemoveDimension(filter.Slicer.Dimensionality);
                    relativeColumn = SqlColumn.GetTimeStampColumn(cols);
                    aggTable.Columns.Add(relativeColumn);
                    aggTable = SqlTable.NestTable(aggTable);
                    relativeColumn = aggTable.Columns[relativeColumn.Key.ToString()];
                }

                IAssignable[] expressions = new IAssignable[]
                {
                    expression
                };

                // The member is applied to the single target key with no filters; as an explicit
                // member it rewrites that column through ApplyMember.
                aggTable = MemberExpressionTranslator.ApplyExpressions(expressions, new string[] { relativeColumn.Key.ToString() }, filter.Slicer.Dimensionality, aggTable, null, tData);
            }
            else
            {
                aggTable = SlicerTranslator.ApplySlicer(filter.Slicer, new ScopeInfoCollection(filter.Scope),
                    aggTable, tData).ResultTable;
            }

            // RestrictRows is set to 1, and after nesting only the slicer dimension's columns
            // remain, grouped, before the table becomes the column's NumericExpression.
            aggTable.RestrictRows = 1;
            aggTable = SqlTable.NestTable(aggTable);
            aggTable.Columns.RemoveButDimension(filter.Slicer.Dimensionality);
            aggTable.FillGroupByColumns();

            dimensionColumn.NumericExpression = aggTable;
        }

        /// <summary>
        /// Evaluates an expression to determine if it provides any additional information.
        /// </summary>
        private static bool TryGetNextExpression(IMemberExpression expression, out IMemberExpression nextExpression)
        {
            // Steps one level into a nested member expression. Function types that wrap another
            // expression return it with true, and leaf expressions (null, Current, members, Now,
            // All, Date) return false with a null out value. First and Last step only when their
            // argument is itself a member expression, not a dimension or level. Ancestor over a
            // bare dimension yields a new CurrentFunction on it, while Parent over a bare
            // dimension stops; any other argument to either throws, as does any type not listed.
            nextExpression = null;

            if (expression == null)
            {
                return false;
            }

            if (expression is CurrentFunction)
            {
                return false;
            }

            if (expression is IMember)
            {
                return false;
            }

            if (expression is NowFunction)
            {
                return false;
            }

            if (expression is AllFunction)
            {
                return false;
            }

            if (expression is FirstMemberFunction)
            {
                IAssignable dimExpr = (expression as FirstMemberFunction).Parameters["Dimension Expression"].Value.AsIAssignable;
                if (dimExpr is IMemberExpression)
                {
                    nextExpression = dimExpr as IMemberExpression;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (expression is LastMemberFunction)
            {
                IAssignable dimExpr = (expression as LastMemberFunction).Parameters["Dimension Expression"].Value.AsIAssignable;
                if (dimExpr is IMemberExpression)
                {
                    nextExpression = dimExpr as IMemberExpression;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (expression is DateFunction)
            {
                return false;
            }

            if (expression is RelativeFunction)
            {
                // Relative and ParallelPeriod cast their inner parameter, so a non-null value
                // there that is not a member expression throws InvalidCastException instead of
                // returning false.
                nextExpression = (IMemberExpression)(expression as RelativeFunction).Parameters["Member Expression"].Value.AsIAssignable;
                return true;
            }

            if (expression is ParallelPeriodFunction)
            {
                nextExpression = (IMemberExpression)(expression as ParallelPeriodFunction).Parameters["Time Period"].Value.AsIAssignable;
                return true;
            }

            if (expression is AncestorFunction)
            {
                IAssignable dimExpr = (expression as IParameterized).Parameters["Member Expression"].Value.AsIAssignable;
                if (dimExpr is IMemberExpression)
                {
                    nextExpression = dimExpr as IMemberExpression;
                    return true;
                }
                else if (dimExpr is IDimension)
                {
                    // A CurrentFunction is created for the bare dimension so the walk can continue
                    // into a row-dependent leaf.
                    nextExpression = CurrentFunction.Create(dimExpr as IDimension);
                    return true;
                }
                else
                {
                    throw new InvalidOperationException("Ancestor");
                }
            }

            if (expression is ParentFunction)
            {
                IAssignable dimExpr = (expression as IParameterized).Parameters["Member Expression"].Value.AsIAssignable;
                if (dimExpr is IMemberExpression)
                {
                    nextExpression = dimExpr as IMemberExpression;
                    return true;
                }
                else if (dimExpr is IDimension)
                {
                    return false;
                }
                else
                {
                    throw new InvalidOperationException("Ancestor");
                }
            }

            throw new InvalidOperationException(expression.GetType().FullName);
        }

        /// <summary>
        /// Applies a group of member expressions to a table.
        /// </summary>
        private static SqlTable ApplyExpressions(IAssignable[] expressions, string[] keys, IDimension dimension, SqlTable table, ScopeInfoCollection filters, ITranslationData tData)
        {
            // Applies expressions[i] to the column under keys[i]; the two arrays are matched by
            // index and a null expression leaves its column alone. Now is first replaced by a date
            // member at tData.Now and a bare dimension by a CurrentFunction, so the later branches
            // see only function, member or number types. The table can be replaced by a nested
            // one, after a filter leaves calculated columns or through ApplyDateFunction, so
            // callers must use the returned table. Unhandled types throw
            // InvalidOperationException.
            for (int i = 0; i < expressions.Length; i++)
            {
                IAssignable expression = expressions[i];
                if (expression == null)
                {
                    continue;
                }

                if (expression is NowFunction)
                {
                    NowFunction tmp = expression as NowFunction;
                    expression = Member.CreateDateTimeMember(tmp.ParentDataSource, (ITimeDimension)tmp.ParentDimension, tData.Now);
                }

                if (expression is IDimension)
                {
                    expression = CurrentFunction.Create(expression as IDimension);
                }

                if (expression is ParallelPeriodFunction)
                {
                    ILevel l = (expression as ParallelPeriodFunction).TimeLevel;
                    StaticNumber persision = (StaticNumber)(expression as ParallelPeriodFunction).Parameters["Time Period Count"].Value.AsIAssignable;
                    // Parallel and Relative counts must be StaticNumbers and are cast to int.
                    MemberExpressionTranslator.ApplyParallelPeriod(table.Columns[keys[i]], l, (int)persision, tData);
                }
                else if (expression is RelativeFunction)
                {
                    StaticNumber period = (StaticNumber)(expression as RelativeFunction).Parameters["Member Count"].Value.AsIAssignable;
                    MemberExpressionTranslator.ApplyRelativeFunction(table.Columns[keys[i]], (int)period, tData);
                }
                else if (expression is AncestorFunction || expression is ParentFunction)
                {
                    ILevel l;
                    if (expression is AncestorFunction)
                    {
                        l = (ILevel)(expression as AncestorFunction).Parameters["Level Expression"].Value.AsIAssignable;
                    } 
                    else
                    {
                        // Parent targets the level one above the column's current level, so a
                        // column at ordinal 3 rolls up to ordinal 2 of the function's dimension.
                        l = (expression as ParentFunction).ParentDimension.Levels[(table.Columns[keys[i]].Level.Ordinal - 1)];
                    }

                    MemberExpressionTranslator.ApplyAncestorFunction(table.Columns[keys[i]], l, tData);
                }
                else if (expression is CurrentFunction)
                {
                    if (filters != null)
                    {
                        // Only the first filter scope found for the function's dimension is used.
                        ScopeInfoCollection set = filters.GetByDimension((expression as CurrentFunction).ParentDimension);
                        if (set.Count > 0)
                        {
                            MemberExpressionTranslator.ApplyFilter(set[0], table, table.Columns[keys[i]], tData);
                            if (table.Columns.ContainsCalculatedColumns) //c# Alias bug
                            {
                                table = SqlTable.NestTable(table);
                            }
                        }
                    }

                    MemberExpressionTranslator.ApplyCurrentFunction(table.Columns[keys[i]], tData);
                }
                else if (expression is FirstMemberFunction || expression is LastMemberFunction)
                {
                    IMemberFunction function = expression as IMemberFunction;
                    if (filters != null)
                    {
                        ScopeInfoCollection set = filters.GetByDimension(function.ParentDimension);
                        if (set.Count > 0)
                        {
                            MemberExpressionTranslator.ApplyFilter(set[0], table, table.Columns[keys[i]], tData);
                            if (table.Columns.ContainsCalculatedColumns) //c# Alias bug
                            {
                                table = SqlTable.NestTable(table);
                            }
                        }
                    }

                    // FirstMember maps to Min and LastMember to Max over the dimension's values.
                    ColumnAggregation func = (expression is FirstMemberFunction ? ColumnAggregation.Min : ColumnAggregation.Max);
                    MemberExpressionTranslator.ApplyFirstLastFunction(table, table.Columns[keys[i]], func, tData);
                }
                else if (expression is DateFunction)
                {
                    DateFunction df = expression as DateFunction;
                    // A Date function can return a different table, which replaces table for the
                    // rest of the loop.
                    table = MemberExpressionTranslator.ApplyDateFunction(table, table.Columns[keys[i]], df.Year, df.Month, df.Day, filters, tData);
                }
                else if (expression is IMember)
                {
                    IMember member = expression as IMember;
                    MemberExpressionTranslator.ApplyMember(table.Columns[keys[i]], member, tData);
                }
                else if (expression is StaticNumber)
                {
                    SqlColumn column = table.Columns[keys[i]];
                    double value = (double)(expression as StaticNumber);
                    // A static number replaces the column's value with a numeric constant at the
                    // column's level.
                    column.NumericExpression = SqlColumn.GetConstantColumn(column.Level, value);
                }
                else
                {
                    throw new InvalidOperationException(expression.GetType().FullName);
                }
            }

            return table;
        }

        /// <summary>
        /// Applies a member expression to a SQL table.
        /// </summary>
        public static MemberFunctionTranslationInfo ApplyExpression(IMemberExpression expression, SqlTable table, ScopeInfoCollection filters, ITranslationData tData)
        {
            // Rewrites a nested clone of table so its rows follow a member expression, and returns
            // it wrapped in MemberFunctionTranslationInfo; a null filters collection is treated as
            // empty. The working dimension is the expression's own when its last level is deeper
            // than the deepest hierarchy level table holds for it, otherwise the dimension of that
            // deepest level: an expression dimension with last ordinal 3 against a table reaching
            // ordinal 2 uses the expression's dimension.
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            if (filters == null)
            {
                filters = new ScopeInfoCollection();
            }

            //level will be the lowest level operated 
            //on by any member expression function, or the
            //level being targeted by 'expression'.
            //Should not be the all member or above.

            IDimension dimension;
            ILevel level;

            ILevel deepestLevel = table.Columns.FindDeepestHierarchyLevel(expression.ParentDimension);
            if (deepestLevel == null)
            {
                // A table with no column on the expression's dimension hierarchy cannot be
                // translated and throws.
                throw new InvalidOperationException();
            }
            if (expression.ParentDimension.LastLevel.Ordinal > deepestLevel.Ordinal)
            {
                dimension = expression.ParentDimension;
            }
            else
            {
                dimension = deepestLevel.ParentDimension;
            }

            // level tracks the grain reached so far; it starts at the expression dimension's last
            // level and moves up with each Ancestor or Parent step.
            level = expression.ParentDimension.LastLevel;

#region First pass

            // The chain is pushed outermost first, so popping yields the innermost expression
            // first; for Relative(Parent(m)) the pops are m, then Parent, then Relative.
            Stack<IMemberExpression> expressions = new Stack<IMemberExpression>();

            expressions.Push(expression);

            IMemberExpression currentExpression = expression;
            IMemberExpression nextExpression;
            while (TryGetNextExpression(currentExpression, out nextExpression))
            {
                expressions.Push(nextExpression);
                currentExpression = nextExpression;
            }

            SqlTable translationTable;

            translationTable = table.Clone();
            translationTable = SqlTable.NestTable(translationTable);

            IMemberExpression latestExpression = null;
            // initialExpressionCount is the chain length; an Ancestor or Parent in a chain of two
            // or more marks the table for a level override in the second pass.
            int initialExpressionCount = expressions.Count;

            bool requiresLevelOverride = false;
            bool requiresNoDim = false;
            while (expressions.Count > 0)
            {
                currentExpression = expressions.Pop();

                if (currentExpression is NowFunction)
                {
                    // Now is resolved to a date member at tData.Now before dispatch, so it is
                    // treated as an explicit member below.
                    currentExpression = Member.CreateDateTimeMember(((IMetadataElement)currentExpression).ParentDataSource, (ITimeDimension)currentExpression.ParentDimension, tData.Now);
                }

                if (currentExpression is AncestorFunction || currentExpression is ParentFunction)
                {
                    ILevel l;
                    if (currentExpression is AncestorFunction)
                    {
                        l = (ILevel)(currentExpression as AncestorFunction).Parameters["Level Expression"].Value.AsIAssignable;
                    } 
                    else
                    {
                        // Parent uses the tracked level, so two nested Parents over a level at
                        // ordinal 3 step to 2 and then 1.
                        l = currentExpression.ParentDimension.Levels[(level.Ordinal - 1)];
                    }

                    ApplyAncestorFunction(dimension, l.Ordinal,
                        translationTable, tData);
                    
                    // The new level is taken by ordinal from the tracked level's dimension, so a
                    // later Relative shifts at the ancestor's grain.
                    level = level.ParentDimension.Levels[l.Ordinal];
                    
                    if (initialExpressionCount > 1)
                    {
                        requiresLevelOverride = true;
                    }
                }
                else if (currentExpression is RelativeFunction
                    || currentExpression is ParallelPeriodFunction)
                {
                    StaticNumber grain;
                    ILevel shiftLevel;

                    //set time shift grain
                    if (currentExpression is RelativeFunction)
                    {
                        grain = (StaticNumber)(currentExpression as RelativeFunction).Parameters["Member Count"].Value.AsIAssignable;
                        // Relative shifts at the tracked level and Parallel at its TimeLevel; both
                        // map the ordinal onto the working dimension.
                        shiftLevel = dimension.Levels[level.Ordinal];
                    }
                    else
                    {
                        grain = (StaticNumber)(currentExpression as ParallelPeriodFunction).Parameters["Time Period Count"].Value.AsIAssignable;
                        ILevel l = (currentExpression as ParallelPeriodFunction).TimeLevel;
                        shiftLevel = dimension.Levels[l.Ordinal];
                    }

                    //If we're dealing with time, this should be very inexpensive.
                    if (dimension is ITimeDimension && (dimension as ITimeDimension).HasDateTimeMembers)
                    {
                        // For date-time dimensions the dimension's columns are folded into a
                        // timestamp, shifted, nested twice and expanded back into level columns
                        // down to the last level by ApplyDescendantsFunction, and then the
                        // timestamp column is dropped. Other dimensions shift their first column
                        // of the dimension numerically in place.
                        SqlColumnCollection cols = translationTable.Columns.RemoveDimension(dimension);

                        SqlColumn tsColumn = SqlColumn.GetTimeStampColumn(cols);
                        MemberExpressionTranslator.ApplyParallelPeriod(tsColumn, shiftLevel, (int)grain, tData);
                        translationTable.Columns.Add(tsColumn);

                        translationTable = SqlTable.NestTable(translationTable);
                        translationTable = SqlTable.NestTable(translationTable);

                        MemberExpressionTranslator.ApplyDescendantsFunction(dimension,
                            dimension.LastLevel.Ordinal, translationTable,
                            tsColumn.Key.ToString(), tData);

                        translationTable.Columns.Remove(tsColumn.Key.ToString());
                    }
                    else
                    {
                        SqlColumn col = translationTable.Columns.FindByDimension(dimension);
                        MemberExpressionTranslator.ApplyParallelPeriod(col, shiftLevel, (int)grain, tData);
                    }

                    translationTable = SqlTable.NestTable(translationTable);

                    // Columns were removed and re-added above, so they are reordered to follow
                    // table's dimension order.
                    translationTable.Columns.OrderColumns(table.Columns.GetDimensions());
                }
                else if (currentExpression is FirstMemberFunction || currentExpression is LastMemberFunction)
                {
                    // First, Last and explicit members are not applied here; the outermost one
                    // popped is kept for the second pass, and the dimension's columns are dropped
                    // at the end.
                    latestExpression = currentExpression;
                    requiresNoDim = true;
                }
                else if (currentExpression is IMember)
                {
                    latestExpression = currentExpression;
                    requiresNoDim = true;
                }
            }
#endregion
#region Second Pass
            // A fixed member adds WHERE conditions and First or Last inner-joins the extreme
            // value; LevelOverride reads the table's dimensions, so it runs before the dimension's
            // columns are removed under requiresNoDim.
            if (latestExpression is IMember)
            {
                ApplyMember((IMember)latestExpression, translationTable, tData);
            }
            else if (latestExpression is FirstMemberFunction)
            {
                ApplyFirstLastMember(dimension, ColumnAggregation.Min, translationTable, tData);
            }
            else if (latestExpression is LastMemberFunction)
            {
                ApplyFirstLastMember(dimension, ColumnAggregation.Max, translationTable, tData);
            }

            if (requiresLevelOverride)
            {
                // IsDistinct is set on the table before the override joins it to the grouped owner
                // table.
                translationTable.IsDistinct = true;
                LevelOverride(dimension, translationTable, level, tData);
            }

            if (requiresNoDim)
            {
                translationTable.Columns.RemoveDimension(dimension);
            }
#endregion
#region Done!
            // Need to re-order columns, as we may have changed the column order otherwise.
            translationTable.Columns.OrderColumns(table.Columns.GetDimensions());

            //Filter support
            if (filters.Count > 0)
            {
                // Each filter must be on a dimension Helpers.IsSameDimension matches to the
                // working dimension, otherwise the method throws. The dimension columns are
                // relabelled onto the filter dimension by ordinal while the filter is applied and
                // restored afterwards. The slicer is first tried on a fresh double-nested base
                // table: if that yields a simple table the slicer is applied directly to the
                // translation table, otherwise its result, trimmed to the filter dimension, is
                // inner-joined.
                for (int i = 0; i < filters.Count; i++)
                {
                    ScopeInfo set = filters[i];

                    if (!Helpers.IsSameDimension(set.Slicer.Dimensionality, dimension))
                    {
                        throw new InvalidOperationException("Filters must be of the same dimension as the expression.");
                    }

                    //Move the dimension columns onto the filter's dimension while the filter is applied.
                    SqlColumnCollection dimCols = translationTable.Columns.FindAllByDimension(dimension);
                    for (int c = 0; c < dimCols.Count; c++)
                    {
                        SqlColumn col = dimCols[c];
                        col.Level = set.Slicer.Dimensionality.Levels[col.Level.Ordinal];
                    }

                    SqlTable cTable = tData.GetBaseTable();
                    cTable = SqlTable.NestTable(cTable);
                    cTable = SqlTable.NestTable(cTable);
                    SlicerTranslationInfo sInfo = SlicerTranslator.ApplySlicer(set.Slicer, new ScopeInfoCollection(set.Scope), cTable, tData);
                    if (sInfo.IsSimpleTable)
                    {
                        translationTable = SlicerTranslator.ApplySlicer(set.Slicer, new ScopeInfoCollection(set.Scope),
                            translationTable, tData).ResultTable;
                    }
                    else
                    {
                        sInfo.ResultTable.Columns.RemoveButDimension(set.Slicer.Dimensionality);
                        translationTable.JoinWith(sInfo.ResultTable, SqlTableJoinType.Inner, false, tData);
                    }

                    for (int c = 0; c < dimCols.Count; c++)
                    {
                        SqlColumn col = dimCols[c];
                        col.Level = dimension.Levels[col.Level.Ordinal];
                    }
                }
            }

            return new MemberFunctionTranslationInfo(translationTable);
#endregion
        }

        /// <summary>
        /// Returns a SQL column containing the salient values from an expression set.
        /// </summary>
        public static MemberFunctionTranslationInfo ApplyRangeExpression(IMemberExpression startExpression, IMemberExpression endExpression, SqlTable table, SqlColumn baseColumn, ScopeInfoCollection filters,
            out SqlColumn startCol, out SqlColumn endCol, out SqlColumn dimCol, ITranslationData tData)
        {
            // Builds a table holding, for each combination of the other dimensions, the start, end
            // and current values of the base column's dimension, and returns those three columns
            // through the out parameters. Null start or end expressions and a base column without
            // a level throw, and null filters become an empty collection.
            if (startExpression == null)
            {
                throw new ArgumentNullException("startExpression");
            }

            if (endExpression == null)
            {
                throw new ArgumentNullException("endExpression");
            }

            if (baseColumn == null)
            {
                throw new ArgumentNullException("baseColumn");
            }
            else
            {
                if (baseColumn.Level == null)
                {
                    throw new ArgumentException("baseColumn must have a level");
                }
            }

            if (filters == null)
            {
                filters = new ScopeInfoCollection();
            }

            //Get dimensions
            IDimension startDim = startExpression.ParentDimension;
            IDimension endDim = endExpression.ParentDimension;
            IDimension baseDim = baseColumn.Level.ParentDimension;

            //Set standard columns
            string dimKey = "current_" + Guid.NewGuid().ToString().Substring(0, 5);
            string startKey = (startExpression == null ? dimKey : "start_" + Guid.NewGuid().ToString().Substring(0, 5));
            string endKey = (endExpression == null ? dimKey : "end_" + Guid.NewGuid().ToString().Substring(0, 5));

            // When both expressions render to the same text they share one key, so only one chain
            // is translated, no range WHERE clause is added, and the end column is later produced
            // as a copy of the start column.
            if (startExpression.ToExpression().Equals(endExpression.ToExpression()))
            {
                endKey = startKey;
            }

            //Create a base of all dimension columns
            SqlTable sort = tData.GetBaseTable();
            // The sort table starts from the base table, nested, given a GUID name and nested
            // again, then gets every non-measure dimension of table except the base dimension,
            // plus level 0 columns under the start, end and current keys.
            sort = SqlTable.NestTable(sort);
            sort.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());
            sort = SqlTable.NestTable(sort);

            IDimensionEnumerator e = table.Columns.GetDimensions();
            for (int i = 0; i < e.Count; i++)
            {
                IDimension dim = e[i];
                if (dim.DimensionType != DimensionTypes.Measure && dim != baseDim)
                {
                    Helpers.AddDimensionColumns(dim, sort, tData);
                }
            }

            Helpers.AddLevelColumn(startDim.Levels[0], sort, startKey, tData);
            if (!startKey.Equals(endKey))
            {
                Helpers.AddLevelColumn(endDim.Levels[0], sort, endKey, tData);
            }
            Helpers.AddLevelColumn(baseDim.Levels[0], sort, dimKey, tData);
            // For date-time base dimensions the current column is rebuilt as a timestamp of the
            // dimension's columns down to its last level, keeping its key and alias, and the table
            // is nested.
            if (baseDim is ITimeDimension && (baseDim as ITimeDimension).HasDateTimeMembers)
            {
                SqlColumnCollection set = SqlColumnCollection.GetDimensionColumns(sort.Columns[dimKey], baseDim.LastLevel);
                SqlColumn c = SqlColumn.GetTimeStampColumn(set);
                c.Key = dimKey;
                c.Alias = sort.Columns[dimKey].Alias;
                sort.Columns.Remove(dimKey);
                sort.Columns.Add(c);
                sort = SqlTable.NestTable(sort);
            }

            //Order does matter here.
            //1) We need the sort to remain consistent as other columns are aggregated.
            //2) In most dialects, columns must be ordered by expressions instead of columns.
            sort.Columns[dimKey].Level = null;
            // The current column's Level stays null through the expression steps and is set back
            // to the base dimension's level 0 after them, while start and end carry their
            // expression dimensions' last levels.
            sort.Columns[startKey].Level = startDim.LastLevel;
            sort.Columns[endKey].Level = endDim.LastLevel;

            string[] keys = new string[] { startKey, endKey };

            //Get all of the range members in a linked list.
            List<IMemberExpression[]> expressions = new List<IMemberExpression[]>();
            IMemberExpression memberExpression1 = startExpression;
            IMemberExpression memberExpression2 = endExpression;

            bool advanced1;
            bool advanced2;

            // Pairs are inserted at the front before each step, so the list runs innermost first
            // with the original start and end pair last; with a shared key the end chain is nulled
            // on every step and only the start chain is walked. The loop stops once neither chain
            // advances, and a chain that ends earlier contributes nulls to the remaining rows.
            do
            {
                if (startKey.Equals(endKey))
                {
                    memberExpression2 = null;
                }

                expressions.Insert(0, new IMemberExpression[] { memberExpression1, memberExpression2 });
                advanced1 = MemberExpressionTranslator.TryGetNextExpression(memberExpression1, out memberExpression1);
                advanced2 = MemberExpressionTranslator.TryGetNextExpression(memberExpression2, out memberExpression2);
            }
            while (advanced1 || advanced2);

            //Apply each member in expression list to the times.
            for (int i = 0; i < expressions.Count; i++)
            {
                // Each row is applied to the start and end keys with the filters, and the table is
                // nested after each row.
                sort = MemberExpressionTranslator.ApplyExpressions(expressions[i], keys, baseDim, sort, filters, tData);
                sort = SqlTable.NestTable(sort);
            }

            sort = SqlTable.NestTable(sort);
            // After the last step the current column gets back the base dimension's level 0, which
            // the range comparison and the returned column carry.
            sort.Columns[dimKey].Level = baseDim.Levels[0];

            // With distinct keys the current value must lie between start and end inclusive; for a
            // start of 3 and an end of 5, current values 3, 4 and 5 pass.
            if (startKey != endKey)
            {
                ComparisonExpression greater = new ComparisonExpression(ComparisonOperator.GreaterThanOrEqualTo, sort.Columns[dimKey], sort.Columns[startKey]);
                ComparisonExpression less = new ComparisonExpression(ComparisonOperator.LessThanOrEqualTo, sort.Columns[dimKey], sort.Columns[endKey]);
                sort.WhereClause = new BinaryBooleanOperator(BooleanOperator.And, greater, less);
            }

            //Setup the return columns.
            startCol = sort.Columns[startKey];
            if (!startKey.Equals(endKey))
            {
                endCol = sort.Columns[endKey];
            }
            else
            {
                // With a shared key, the end column is a clone of the start column under a new key
                // and alias, inserted directly after it so the columns still read start, end.
                endCol = startCol.Clone(null);
                endCol.TableName = startCol.TableName;
                endCol.Key = "end_" + Guid.NewGuid().ToString().Substring(0, 5);
                endCol.Alias = Helpers.GetQualifiedName(endCol.Key.ToString());
                sort.Columns.Insert(sort.Columns.IndexOf(startCol.Key.ToString()) + 1, endCol);
            }
            dimCol = sort.Columns[dimKey];

            return new MemberFunctionTranslationInfo(sort);
        }

        /// <summary>
        /// Filters table itself to rows whose first column for the start member's dimension lies
        /// between the two members' timestamps, inclusive. The new condition is parenthesised and
        /// ANDed after any existing WHERE clause, which is parenthesised too so operator precedence
        /// cannot merge the two. The result wraps the same table object and is marked as a simple
        /// table.
        /// </summary>
        public static MemberFunctionTranslationInfo ApplyRange(IMember startMember, IMember endMember, SqlTable table, ITranslationData tData)
        {
            if (startMember == null)
            {
                throw new ArgumentNullException("startMember");
            }

            if (endMember == null)
            {
                throw new ArgumentNullException("endMember");
            }

            IDimension dimension = startMember.ParentDimension;

            SqlTable info = table;
            SqlColumnCollection cols = info.Columns.FindAllByDimension(dimension);

            SqlColumn baseCol = cols[0];
            baseCol = info.Columns[baseCol.Key.ToString()];
            SqlColumn startColumn = SqlColumn.GetTimeStampColumn(SqlColumnCollection.GetTimeMemberColumns(baseCol, startMember));
            SqlColumn endColumn = SqlColumn.GetTimeStampColumn(SqlColumnCollection.GetTimeMemberColumns(baseCol, endMember));

            IBooleanExpression greater = new ComparisonExpression(ComparisonOperator.GreaterThanOrEqualTo, baseCol, startColumn);
            IBooleanExpression less = new ComparisonExpression(ComparisonOperator.LessThanOrEqualTo, baseCol, endColumn);
            IBooleanExpression both = new BinaryBooleanOperator(BooleanOperator.And, greater, less);
            (both as Expression).InParentheses = true;

            if (info.WhereClause == null)
            {
                info.WhereClause = both;
            }
            else
            {
                (info.WhereClause as Expression).InParentheses = true;
                info.WhereClause = new BinaryBooleanOperator(BooleanOperator.And, info.WhereClause, both);
            }

            return new MemberFunctionTranslationInfo(info)
            {
                IsSimpleTable = true
            };
        }
#region Nested Classes
        /// <summary>
        /// Provides general purpose time shifting functionality for members.
        /// </summary>
        static class TimeOperations
        {
            // ***************************************************************************************
            // Static methods
            // ***************************************************************************************

            /// <summary>
            /// Shifts a member by a given distance.
            /// </summary>
            public static IMember Shift(IMember member, int distance)
            {
                // Moves a member's date by distance units of the member's own level, with quarters
                // counted as three months, and returns a new date member in the same data source
                // and dimension; a quarter member shifted by -1 moves three months back. Other
                // level types throw InvalidOperationException. DateTime.AddMonths keeps the day
                // where the target month has it and otherwise uses that month's last day.
                if (member == null)
                {
                    throw new ArgumentNullException("member");
                }

                DateTime date = member.DateTimeInfo.AsDateTime;

                if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Years)
                {
                    date = date.AddYears(distance);
                }
                else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Quarters)
                {
                    date = date.AddMonths(distance * 3);
                }
                else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Months)
                {
                    date = date.AddMonths(distance);
                }
                else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Days)
                {
                    date = date.AddDays(distance);
                }
                else
                {
                    throw new InvalidOperationException(member.GetType().FullName.ToString());
                }

                return Member.CreateDateTimeMember(((IMetadataElement)member).ParentDataSource, (ITimeDimension)((IMemberExpression)member).ParentDimension, date);
            }

            /// <summary>
            /// Returns the parent of a given member.
            /// </summary>
            public static IMember Parent(IMember member)
            {
                // Returns null for a member on level 0, the first member of level 0 for a member
                // on level 1, and otherwise the Ancestor at the last level of the dimension
                // FindUnrealDimension returns for the level type one ordinal up.
                if (member == null)
                {
                    throw new ArgumentNullException("member");
                }

                if (((IMemberExpression)member).ParentLevel.Ordinal == 0)
                {//all member

                    return null;
                }
                else if (((IMemberExpression)member).ParentLevel.Ordinal == 1)
                {
                    return ((IMemberExpression)member).ParentDimension.Levels[0].Members[0];
                }
                else
                {
                    ILevel l = ((IMemberExpression)member).ParentLevel.ParentDimension.Levels[((IMemberExpression)member).ParentLevel.Ordinal - 1];
                    l = ((IMetadataElement)member).ParentDataSource.FindUnrealDimension(((IMemberExpression)member).ParentDimension, l.LevelType).LastLevel;
                    return MemberExpressionTranslator.TimeOperations.Ancestor(member, l);
                }
            }

            /// <summary>
            /// Returns the ancestor of a member at a given level.
            /// </summary>
            public static IMember Ancestor(IMember member, ILevel level)
            {
                // Returns null when the member sits above the target level and the member itself
                // when it is on that level. Otherwise the date is truncated to the start of the
                // target period and a new member is created on the target level's dimension. The
                // quarter start month is (month + 2) / 3 * 3 - 2 in integer arithmetic: month 8
                // gives 10 / 3 = 3, then 9 - 2 = 7; month 12 gives 10.
                if (member == null)
                {
                    throw new ArgumentNullException("member");
                }

                if (level == null)
                {
                    throw new ArgumentNullException("level");
                }

                if (((IMemberExpression)member).ParentLevel.Ordinal < level.Ordinal)
                {
                    return null;
                }
                else if (((IMemberExpression)member).ParentLevel.Ordinal == level.Ordinal)
                {
                    return member;
                }

                DateTime date = member.DateTimeInfo.AsDateTime;

                if (level.LevelType == LevelTypes.Time_Years)
                {
                    date = new DateTime(date.Year, 1, 1);
                }
                else if (level.LevelType == LevelTypes.Time_Quarters)
                {
                    date = new DateTime(date.Year, (date.Month + 2) / 3 * 3 - 2, 1);
                }
                else if (level.LevelType == LevelTypes.Time_Months)
                {
                    date = new DateTime(date.Year, date.Month, 1);
                }
                else if (level.LevelType == LevelTypes.Time_Days)
                {
                    // Day truncation drops the time of day and keeps the calendar day.
                    date = new DateTime(date.Year, date.Month, date.Day);
                }
                else
                {
                    throw new InvalidOperationException(member.GetType().FullName.ToString());
                }

                return Member.CreateDateTimeMember(((IMetadataElement)level).ParentDataSource, (ITimeDimension)level.ParentDimension, date);
            }

            /// <summary>
            /// Returns a relative member.
            /// </summary>
            public static IMember SamePeriod(IMember member, ILevel level, int distance)
            {
                // Moves a member by distance units of level while keeping its position inside that
                // period, so a month member moved by -1 at year level becomes the same month one
                // year earlier. A member above level gives null, and one on level is handled by
                // Shift. The new member stays on the member's own dimension.
                if (member == null)
                {
                    throw new ArgumentNullException("member");
                }

                if (level == null)
                {
                    throw new ArgumentNullException("level");
                }

                if (((IMemberExpression)member).ParentLevel.Ordinal < level.Ordinal)
                {
                    return null;
                }
                else if (((IMemberExpression)member).ParentLevel.Ordinal == level.Ordinal)
                {
                    return Shift(member, distance);
                }

                DateTime date = member.DateTimeInfo.AsDateTime;

                if (level.LevelType == LevelTypes.Time_Years)
                {
                    date = date.AddYears(distance);
                }
                else if (level.LevelType == LevelTypes.Time_Quarters)
                {
                    date = date.AddMonths(distance * 3);
                }
                else if (level.LevelType == LevelTypes.Time_Months)
                {
                    date = date.AddMonths(distance);
                }
                else if (level.LevelType == LevelTypes.Time_Days)
                {
                    date = date.AddDays(distance);
                }
                else
                {
                    throw new InvalidOperationException(member.GetType().FullName.ToString());
                }

                return Member.CreateDateTimeMember(((IMetadataElement)member).ParentDataSource, (ITimeDimension)((IMemberExpression)member).ParentDimension, date);
            }
        }
        #endregion
    }
}
