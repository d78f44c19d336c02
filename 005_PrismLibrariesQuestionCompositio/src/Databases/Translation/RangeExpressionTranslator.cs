/*
 * Turns a two-ended range slicer into SQL: CreateTable builds a table for the range, and
 * CreateColumn turns each endpoint member expression into a column. CreateColumn picks a private
 * translator by the runtime type of the expression. It rewrites bare dimensions and All functions
 * into Current functions first. Relative and Ancestor translate their inner member expression by
 * calling back into CreateColumn, so nested expressions are built inside out. First and Last
 * attach a grouped, correlated subquery as the column's value. Translators can change the columns
 * they are given, such as adding modifiers or setting constants, as well as building new ones.
 */
using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Has only static members and, being abstract, cannot be instantiated directly; callers go
    /// through CreateTable and CreateColumn.
    /// </summary>
    public abstract class RangeExpressionTranslator
    {
        /// <summary>
        /// Builds the range table and appends one translated column for the range's start and one
        /// for its end. range.Parameters must hold at least two entries whose values are
        /// IMemberExpression, or the casts below throw InvalidCastException.
        /// </summary>
        public static SqlTable CreateTable(Data.Slicers.Functions.RangeSlicer range, ScopeInfoCollection scope, SqlTable baseTable, ITranslationData tData)
        {
            SqlTable rangeTable;

            // With scope entries the table is produced by QueryTranslator with an empty secondary
            // scope collection; with none it works on baseTable.Clone() rather than on baseTable,
            // so the columns added below go to the copy.
            if (scope.Count > 0)
            {
                rangeTable = QueryTranslator.CreateTable(scope, new ScopeInfoCollection[0], null, baseTable, false, tData);
            }
            else
            {
                rangeTable = baseTable.Clone();
            }

            // The default GUID format starts with hex digits, so the name is "Range_" followed by
            // five hex characters, which keeps several range tables in one query apart.
            rangeTable.Name = Helpers.GetQualifiedName("Range_" + Guid.NewGuid().ToString().Substring(0, 5));

            // Parameter 0 is taken as the range start and parameter 1 as the end; any further
            // parameters are ignored.
            Data.Calculations.IMemberExpression start = (Data.Calculations.IMemberExpression)range.Parameters[0].Value.AsIAssignable;
            Data.Calculations.IMemberExpression end = (Data.Calculations.IMemberExpression)range.Parameters[1].Value.AsIAssignable;

            List<Data.Calculations.IMemberExpression> members = new List<Data.Calculations.IMemberExpression>();
            members.Add(start);
            members.Add(end);

            List<SqlColumn> newColumns = new List<SqlColumn>();

            // Index 0 is the start and index 1 the end, and the index also becomes the "Exp0" or
            // "Exp1" prefix of the column name.
            for(int i = 0; i < members.Count; i++)
            {
                Data.Calculations.IMemberExpression memberExpression = members[i];

                // The endpoint's dimension columns are added first so the lookup below has a
                // column to find; a null result would make CreateColumn throw
                // ArgumentNullException for baseColumn.
                Helpers.AddDimensionColumns(memberExpression.ParentDimension, rangeTable, tData);

                SqlColumn baseColumn = rangeTable.Columns.FindByDimension(memberExpression.ParentDimension);

                // The translated column replaces the variable only; the dimension column found
                // above stays in the table.
                baseColumn = RangeExpressionTranslator.CreateColumn(memberExpression, rangeTable, baseColumn, tData);

                // The full GUID suffix keeps the name unique even when both endpoints share a
                // dimension, and Key and Alias get the same text so lookups by key and the SQL
                // alias agree.
                string columnName = Helpers.GetQualifiedName("Exp" + i.ToString() + "_" + Guid.NewGuid().ToString());

                baseColumn.Key = columnName;
                baseColumn.Alias = columnName;

                newColumns.Add(baseColumn);
            }

            // New columns are appended only after both endpoints are built, so the lookup for the
            // end member sees the table without the start column in it.
            rangeTable.Columns.AddRange(newColumns);

            return rangeTable;
        }
        /// <summary>
        /// All four arguments are required. The branches are tested in order and the first type
        /// that matches wins. A dimension, or an All function, is replaced by a Current function on
        /// that dimension, so it translates like the current member. Any other type throws
        /// InvalidOperationException carrying its full type name.
        /// </summary>
        public static SqlColumn CreateColumn(Data.Parameterization.IAssignable function, SqlTable table, SqlColumn baseColumn, ITranslationData tData)
        {
            if (function == null)
            {
                throw new ArgumentNullException("function");
            }

            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            if (baseColumn == null)
            {
                throw new ArgumentNullException("baseColumn");
            }

            if (tData == null)
            {
                throw new ArgumentNullException("tData");
            }

            TranslationMethod method;

            if (function is Data.Calculations.Functions.RelativeFunction)
            {
                method = new TranslationMethod(RangeExpressionTranslator.Relative);
            }
            else if (function is Data.Calculations.Functions.AncestorFunction)
            {
                method = new TranslationMethod(RangeExpressionTranslator.Ancestor);
            }
            else if (function is Data.IDimension)
            {
                function = Data.Calculations.Functions.CurrentFunction.Create(function as Data.IDimension);

                method = new TranslationMethod(RangeExpressionTranslator.Current);
            }
            else if (function is Data.Calculations.Functions.AllFunction)
            {
                function = Data.Calculations.Functions.CurrentFunction.Create((function as Data.Calculations.Functions.AllFunction).ParentDimension);

                method = new TranslationMethod(RangeExpressionTranslator.Current);
            }
            else if (function is Data.Calculations.Functions.CurrentFunction)
            {
                method = new TranslationMethod(RangeExpressionTranslator.Current);
            }
            else if (function is Data.Calculations.Functions.FirstMemberFunction)
            {
                method = new TranslationMethod(RangeExpressionTranslator.First);
            }
            else if (function is Data.Calculations.Functions.LastMemberFunction)
            {
                method = new TranslationMethod(RangeExpressionTranslator.Last);
            }
            else
            {
                throw new InvalidOperationException(function.GetType().FullName);
            }

            // Invoked with the possibly rewritten function, so Current always receives a
            // CurrentFunction.
            return method.Invoke(function, table, baseColumn, tData);
        }

        /// <summary>
        /// Shifts a member expression by a number of members. It reads the "Member Expression" and
        /// "Member Count" parameters and translates the inner expression first. For date-time time
        /// dimensions it adds a Relative modifier; otherwise it builds a Minus expression over a
        /// constant.
        /// </summary>
        private static SqlColumn Relative(Data.Parameterization.IAssignable function, SqlTable table, SqlColumn baseColumn, ITranslationData tData)
        {
            Data.Calculations.Functions.RelativeFunction relativeFunction = (Data.Calculations.Functions.RelativeFunction)function;

            Data.Parameterization.IAssignable parentTimeDimensionMemberExpression = relativeFunction.Parameters["Member Expression"].Value.AsIAssignable;

            // The count is kept as a double here. The date-time branch truncates it with an int
            // cast, so 2.7 becomes 2, while the other branch passes the full double on.
            double nTimeDimensionLevels = (double)((Data.StaticNumber)relativeFunction.Parameters["Member Count"].Value.AsIAssignable);

            // Recursion through CreateColumn lets the inner expression be any supported type,
            // including another Relative, against the same table and base column.
            SqlColumn timeColumn = RangeExpressionTranslator.CreateColumn(parentTimeDimensionMemberExpression, table, baseColumn, tData);

            string dateTimeColumnName = Helpers.GetColumnKey("Relative");

            Data.IDimension parentTimeDimension = timeColumn.Level.ParentDimension;

            // The result sits on table.FromTable at the dimension's last level, whichever level
            // the inner column was at.
            SqlColumn column2 = new SqlColumn(dateTimeColumnName, table.FromTable, parentTimeDimension.LastLevel);

            if (parentTimeDimension is Data.Time.ITimeDimension && (parentTimeDimension as Data.Time.ITimeDimension).HasDateTimeMembers)
            {
                DateTimeModifier modifier = new DateTimeModifier(DateTimeModifierType.Relative);

                modifier.ParamLevel = timeColumn.Level;

                // When the table holds measures the distance is negated, so a Member Count of 3
                // gives -3; without measures it stays 3.
                if (table.Columns.ContainsMeasures)
                {
                    modifier.ParamDistance = (int)nTimeDimensionLevels * -1;
                }
                else
                {
                    modifier.ParamDistance = (int)nTimeDimensionLevels;
                }

                // The modifier is added to the inner column itself, which then becomes the
                // result's expression; the result also takes the inner column's name.
                timeColumn.DateTimeModifiers.Add(modifier);

                column2.NumericExpression = timeColumn;

                column2.Name = timeColumn.Name;
            }
            else
            {
                BinaryNumericOperator numExp;

                // As in the date-time branch, the sign flips with measures present: a count of 3
                // gives a constant of -3 with measures and 3 without, combined with timeColumn
                // under Minus.
                if (table.Columns.ContainsMeasures)
                {
                    numExp = new BinaryNumericOperator(NumericOperator.Minus, SqlColumn.GetConstantColumn(timeColumn.Level, -nTimeDimensionLevels), timeColumn);
                }
                else
                {
                    numExp = new BinaryNumericOperator(NumericOperator.Minus, SqlColumn.GetConstantColumn(timeColumn.Level, nTimeDimensionLevels), timeColumn);
                }

                column2.NumericExpression = numExp;
            }

            return column2;
        }
        /// <summary>
        /// Follows the same steps as Relative, using the "Time Period" and "Time Period Count"
        /// parameters. It differs in two ways: the modifier level is the dimension's last level
        /// rather than the inner column's level, and the distance is never negated.
        /// </summary>
        private static SqlColumn Parallel(Data.Parameterization.IAssignable function, SqlTable table, SqlColumn baseColumn, ITranslationData tData)
        {
            Data.Calculations.Functions.ParallelPeriodFunction parallelFunction = (Data.Calculations.Functions.ParallelPeriodFunction)function;

            Data.ILevel timeLevel = parallelFunction.TimeLevel;

            Data.Parameterization.IAssignable parentTimeDimensionMemberExpression = parallelFunction.Parameters["Time Period"].Value.AsIAssignable;

            // The count goes from StaticNumber to double and back to StaticNumber. It is then cast
            // to int for the modifier, which truncates it, and passed as a StaticNumber to
            // GetConstantColumn.
            Data.StaticNumber nTimeDimensionLevels = (Data.StaticNumber)(double)((Data.StaticNumber)parallelFunction.Parameters["Time Period Count"].Value.AsIAssignable);

            SqlColumn timeColumn = RangeExpressionTranslator.CreateColumn(parentTimeDimensionMemberExpression, table, baseColumn, tData);

            string dateTimeColumnName = Helpers.GetColumnKey("Parallel");

            Data.IDimension parentTimeDimension = timeColumn.Level.ParentDimension;

            SqlColumn column2 = new SqlColumn(dateTimeColumnName, table.FromTable, parentTimeDimension.LastLevel);

            if (parentTimeDimension is Data.Time.ITimeDimension && (parentTimeDimension as Data.Time.ITimeDimension).HasDateTimeMembers)
            {
                DateTimeModifier modifier = new DateTimeModifier(DateTimeModifierType.Relative);

                modifier.ParamLevel = parentTimeDimension.LastLevel;

                modifier.ParamDistance = (int)nTimeDimensionLevels;

                timeColumn.DateTimeModifiers.Add(modifier);

                column2.NumericExpression = timeColumn;

                column2.Name = timeColumn.Name;
            }
            else
            {
                BinaryNumericOperator numExp = new BinaryNumericOperator(NumericOperator.Minus, SqlColumn.GetConstantColumn(timeColumn.Level, nTimeDimensionLevels), timeColumn);

                column2.NumericExpression = numExp;
            }

            return column2;
        }
        /// <summary>
        /// If baseColumn's expression is a DateTimeFunction, a clone of baseColumn is returned as
        /// is. Otherwise a new column on table, not table.FromTable, at the dimension's last level
        /// wraps a clone of baseColumn. The "Current" key is used only in that second case.
        /// </summary>
        private static SqlColumn Current(Data.Parameterization.IAssignable function, SqlTable table, SqlColumn baseColumn, ITranslationData tData)
        {
            Data.Calculations.Functions.CurrentFunction currentFunction = (Data.Calculations.Functions.CurrentFunction)function;

            string columnName = Helpers.GetColumnKey("Current");

            SqlColumn column2;

            if (baseColumn.NumericExpression is DateTimeFunction)
            {
                column2 = baseColumn.Clone();

                // TableName is assigned from baseColumn after cloning so the copy names the same
                // source table as baseColumn.
                column2.TableName = baseColumn.TableName;
            }
            else
            {
                column2 = new SqlColumn(columnName, table, currentFunction.ParentDimension.LastLevel);

                SqlColumn member = baseColumn.Clone();
                member.TableName = baseColumn.TableName;

                column2.NumericExpression = member;
            }

            return column2;
        }
        /// <summary>
        /// Builds a subquery over the base table. It groups by the outer table's other dimensions,
        /// takes the minimum of the base column's dimension, and is matched to the outer row on
        /// equal levels. The result column at the target dimension's last level uses that subquery
        /// as its value.
        /// </summary>
        private static SqlColumn First(Data.Parameterization.IAssignable function, SqlTable table, SqlColumn baseColumn, ITranslationData tData)
        {
            Data.Calculations.Functions.FirstMemberFunction firstFunction = (Data.Calculations.Functions.FirstMemberFunction)function;

            Data.IDimension targetDimension = (Data.IDimension)firstFunction.Parameters[0].Value.AsIAssignable;

            // The GUID name is set on the first wrapper of the base table, and that wrapper is
            // wrapped again before any dimension columns are added.
            SqlTable dateTimeSelectStatement = tData.GetBaseTable();
            dateTimeSelectStatement = SqlTable.NestTable(dateTimeSelectStatement);
            dateTimeSelectStatement.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());

            dateTimeSelectStatement = SqlTable.NestTable(dateTimeSelectStatement);

            // Add Original Dimension Columns
            Data.IDimensionEnumerator dimensions = table.Columns.GetDimensions();

            for (int i = 0; i < dimensions.Count; i++)
            {
                Data.IDimension dimension = dimensions[i];

                // Measures are skipped and never grouped. The target dimension is skipped so the
                // subquery does not group by the dimension whose value it computes.
                if (dimension.DimensionType == Data.DimensionTypes.Measure || dimension == targetDimension)
                {
                    continue;
                }

                Helpers.AddDimensionColumns(dimension, dateTimeSelectStatement, tData);
            }

            // The base column's dimension is added after the loop even when it equals the target
            // dimension that the loop skipped.
            Helpers.AddDimensionColumns(baseColumn.Level.ParentDimension, dateTimeSelectStatement, tData);

            dateTimeSelectStatement = SqlTable.NestTable(dateTimeSelectStatement);

            SqlColumn selectColumn = dateTimeSelectStatement.Columns.FindByDimension(baseColumn.Level.ParentDimension);
            // Min yields the earliest value of the base dimension within each group; Last uses Max
            // at this step instead.
            selectColumn.Aggregation = ColumnAggregation.Min;

            // Group-by columns are filled after the aggregation is set on the selected column.
            dateTimeSelectStatement.FillGroupByColumns();

            // Create the Where Clause
            IBooleanExpression whereClause = null;

            SqlColumn joinOnColumn;

            for (int i = 0; i < dateTimeSelectStatement.Columns.Count; i++)
            {
                SqlColumn column = dateTimeSelectStatement.Columns[i];

                // The aggregated base dimension and any level with ordinal 0 are left out of the
                // correlation.
                if (column.Level.ParentDimension == baseColumn.Level.ParentDimension || column.Level.Ordinal == 0)
                {
                    continue;
                }

                // Subquery columns with no outer column at the same level are skipped; if none
                // match, whereClause stays null and the subquery is not filtered.
                joinOnColumn = table.Columns.FindByLevelRef(column.Level);

                if (joinOnColumn == null)
                {
                    continue;
                }

                ComparisonExpression whereComparison = new ComparisonExpression(ComparisonOperator.EqualTo, column, joinOnColumn);

                if (whereClause == null)
                {
                    whereClause = whereComparison;
                }
                else
                {
                    // Comparisons chain to the left, so three matches give ((a AND b) AND c).
                    whereClause = new BinaryBooleanOperator(BooleanOperator.And, whereClause, whereComparison);
                }
            }

            dateTimeSelectStatement.WhereClause = whereClause;

            // Add Value column
            dateTimeSelectStatement.Columns.RemoveButDimension(baseColumn.Level.ParentDimension);

            string dateTimeColumnName = Helpers.GetColumnKey("First");

            SqlColumn valueColumn = new SqlColumn(dateTimeColumnName, table.FromTable, targetDimension.LastLevel);

            valueColumn.NumericExpression = dateTimeSelectStatement;

            return valueColumn;
        }
        /// <summary>
        /// Mirrors First step for step, except the base dimension column is aggregated with Max,
        /// giving the latest value per group.
        /// </summary>
        private static SqlColumn Last(Data.Parameterization.IAssignable function, SqlTable table, SqlColumn baseColumn, ITranslationData tData)
        {
            Data.Calculations.Functions.LastMemberFunction firstFunction = (Data.Calculations.Functions.LastMemberFunction)function;

            Data.IDimension targetDimension = (Data.IDimension)firstFunction.Parameters[0].Value.AsIAssignable;

            SqlTable dateTimeSelectStatement = tData.GetBaseTable();
            dateTimeSelectStatement = SqlTable.NestTable(dateTimeSelectStatement);
            dateTimeSelectStatement.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());

            dateTimeSelectStatement = SqlTable.NestTable(dateTimeSelectStatement);

            // Add Original Dimension Columns
            Data.IDimensionEnumerator dimensions = table.Columns.GetDimensions();

            for (int i = 0; i < dimensions.Count; i++)
            {
                Data.IDimension dimension = dimensions[i];

                if (dimension.DimensionType == Data.DimensionTypes.Measure || dimension == targetDimension)
                {
                    continue;
                }

                Helpers.AddDimensionColumns(dimension, dateTimeSelectStatement, tData);
            }

            Helpers.AddDimensionColumns(baseColumn.Level.ParentDimension, dateTimeSelectStatement, tData);

            dateTimeSelectStatement = SqlTable.NestTable(dateTimeSelectStatement);

            SqlColumn selectColumn = dateTimeSelectStatement.Columns.FindByDimension(baseColumn.Level.ParentDimension);
            selectColumn.Aggregation = ColumnAggregation.Max;

            dateTimeSelectStatement.FillGroupByColumns();

            // Create the Where Clause
            IBooleanExpression whereClause = null;

            SqlColumn joinOnColumn;

            for (int i = 0; i < dateTimeSelectStatement.Columns.Count; i++)
            {
                SqlColumn column = dateTimeSelectStatement.Columns[i];

                if (column.Level.ParentDimension == baseColumn.Level.ParentDimension || column.Level.Ordinal == 0)
                {
                    continue;
                }

                joinOnColumn = table.Columns.FindByLevelRef(column.Level);

                if (joinOnColumn == null)
                {
                    continue;
                }

                ComparisonExpression whereComparison = new ComparisonExpression(ComparisonOperator.EqualTo, column, joinOnColumn);

                if (whereClause == null)
                {
                    whereClause = whereComparison;
                }
                else
                {
                    whereClause = new BinaryBooleanOperator(BooleanOperator.And, whereClause, whereComparison);
                }
            }

            dateTimeSelectStatement.WhereClause = whereClause;

            // Add Value column
            dateTimeSelectStatement.Columns.RemoveButDimension(baseColumn.Level.ParentDimension);

            string dateTimeColumnName = Helpers.GetColumnKey("First");

            SqlColumn valueColumn = new SqlColumn(dateTimeColumnName, table.FromTable, targetDimension.LastLevel);

            valueColumn.NumericExpression = dateTimeSelectStatement;

            return valueColumn;
        }
        /// <summary>
        /// Moves a member expression up to the level given by "Level Expression". It translates the
        /// inner expression first, then either pins the lower date parts to constants or rebuilds
        /// the value from the level columns up to the target. The result column uses the inner
        /// dimension's level with the target's ordinal.
        /// </summary>
        private static SqlColumn Ancestor(Data.Parameterization.IAssignable function, SqlTable table, SqlColumn baseColumn, ITranslationData tData)
        {
            Data.Calculations.Functions.AncestorFunction ancestorFunction = (Data.Calculations.Functions.AncestorFunction)function;

            Data.ILevel toLevel = (Data.ILevel)ancestorFunction.Parameters["Level Expression"].Value.AsIAssignable;

            Data.Parameterization.IAssignable parentTimeDimensionMemberExpression = ancestorFunction.Parameters["Member Expression"].Value.AsIAssignable;

            SqlColumn timeColumn = RangeExpressionTranslator.CreateColumn(parentTimeDimensionMemberExpression, table, baseColumn, tData);

            string dateTimeColumnName = Helpers.GetColumnKey("Ancestor");

            Data.IDimension parentTimeDimension = timeColumn.Level.ParentDimension;

            SqlColumn column2 = new SqlColumn(dateTimeColumnName, table.FromTable, parentTimeDimension.Levels[toLevel.Ordinal]);

            // If it is a dateTimeFunction, set the parameters below the target level
            // to constant
            if (timeColumn.NumericExpression is DateTimeFunction)
            {
                DateTimeFunction dFunction = timeColumn.NumericExpression as DateTimeFunction;

                for (int i = 0; i < dFunction.Parameters.Count; i++)
                {
                    // Each parameter must be a SqlColumn or the cast throws. Parameters without a
                    // level are left alone, and the changes are made in place on timeColumn's
                    // expression.
                    SqlColumn param = (SqlColumn)dFunction.Parameters[i];

                    // With a target ordinal of 2, parameters at ordinals 3 and above become
                    // constants: time-of-day parts become 0 and other parts become 1, which gives
                    // the first instant of the ancestor period.
                    if (param.Level != null && param.Level.Ordinal > toLevel.Ordinal)
                    { 
                        param.IsConstant = true;

                        if (param.Level.LevelType == Data.LevelTypes.Time_Minutes || param.Level.LevelType == Data.LevelTypes.Time_Hours || param.Level.LevelType == Data.LevelTypes.Time_Seconds)
                        {
                            param.ConstantValue = 0;
                        }
                        else
                        {
                            param.ConstantValue = 1;
                        }
                    }
                }

                column2.NumericExpression = timeColumn;
            }
            else
            {
                SqlColumnCollection columns = new SqlColumnCollection();

                // Builds one column per level from ordinal 1 up to the target level, so ordinal 0
                // is included only when it is the target. A target ordinal of 2 yields the columns
                // for levels 1 and 2.
                for (long i = Math.Min(1, toLevel.Ordinal); i <= toLevel.Ordinal; i++)
                {
                    string columnName = Helpers.GetColumnKey(parentTimeDimension.Levels[(long)i].LevelType.ToString());

                    // Every level column carries the inner column's name and wraps the inner
                    // column as its value, and it is keyed and aliased by its level type.
                    SqlColumn tColumn = new SqlColumn(timeColumn.Name, table.FromTable, parentTimeDimension.Levels[(long)i]);
                    tColumn.Key = columnName;
                    tColumn.Alias = columnName;
                    tColumn.ApplyLevelType(parentTimeDimension.Levels[(long)i].LevelType);
                    tColumn.NumericExpression = timeColumn;

                    columns.Add(tColumn);
                }

                // For date-time dimensions the level columns are combined into one timestamp
                // column, which is renamed to the base column's name.
                if (parentTimeDimension is Data.Time.ITimeDimension && (parentTimeDimension as Data.Time.ITimeDimension).HasDateTimeMembers)
                {
                    SqlColumn dateTimeColumn = SqlColumn.GetTimeStampColumn(columns);

                    dateTimeColumn.Name = baseColumn.Name;

                    column2.NumericExpression = dateTimeColumn;
                }
                else
                {
                    // Without date-time members only the target level column, the last one built,
                    // is used.
                    column2.NumericExpression = columns[columns.Count - 1];
                }
            }

            return column2;
        }
        /// <summary>
        /// Turns a member into a constant column. Time dimensions with date-time members get one
        /// constant per level, combined into a timestamp. Other time dimensions and numeric
        /// dimensions parse the member name as a double. All remaining dimensions use the name as a
        /// string.
        /// </summary>
        private static SqlColumn Member(Data.Parameterization.IAssignable function, SqlTable table, SqlColumn baseColumn, ITranslationData tData)
        {
            Data.IMember member = (Data.IMember)function;

            SqlColumn constantColumn;

            if (member.ParentDimension is Data.Time.ITimeDimension && ((member.ParentDimension as Data.Time.ITimeDimension).HasDateTimeMembers))
            {
                SqlColumnCollection columns = new SqlColumnCollection();

                // Levels start at ordinal 1. A member in the fifth month gives the Months column
                // the value 5. Level types other than years, quarters, months and days keep the
                // ConstantValue copied from baseColumn.
                for (int i = 1; i < member.ParentDimension.Levels.Count; i++)
                {
                    SqlColumn tColumn = baseColumn.Clone();
                    tColumn.Level = member.ParentDimension.Levels[(long)i];
                    tColumn.IsConstant = true;

                    if (tColumn.Level.LevelType == Data.LevelTypes.Time_Years)
                    {
                        tColumn.ConstantValue = member.DateTimeInfo.Year;
                    }
                    else if (tColumn.Level.LevelType == Data.LevelTypes.Time_Quarters)
                    {
                        tColumn.ConstantValue = member.DateTimeInfo.Quarter;
                    }
                    else if (tColumn.Level.LevelType == Data.LevelTypes.Time_Months)
                    {
                        tColumn.ConstantValue = member.DateTimeInfo.Month;
                    }
                    else if (tColumn.Level.LevelType == Data.LevelTypes.Time_Days)
                    {
                        tColumn.ConstantValue = member.DateTimeInfo.Day;
                    }

                    columns.Add(tColumn);
                }

                constantColumn = SqlColumn.GetTimeStampColumn(columns);
            }
            else if (member.ParentDimension is Data.Time.ITimeDimension || member.ParentDimension.IsNumeric)
            {
                constantColumn = baseColumn.Clone();
                constantColumn.IsConstant = true;
                // Double.Parse uses the current culture and throws FormatException when the member
                // name is not numeric.
                constantColumn.ConstantValue = Double.Parse(((Data.Parameterization.IAssignable)member).Name);
            }
            else
            {
                constantColumn = baseColumn.Clone();
                constantColumn.IsConstant = true;
                constantColumn.ConstantValue = ((Data.Parameterization.IAssignable)member).Name;
            }

            return constantColumn;
        }

        /// <summary>
        /// Shared signature of all the translators, so CreateColumn can choose one in its type
        /// checks and invoke it once at the end.
        /// </summary>
        private delegate SqlColumn TranslationMethod(Data.Parameterization.IAssignable function, SqlTable table, SqlColumn baseColumn, ITranslationData tData);
    }
}
