/*
 * Translates members and member expressions of the question model into SQL building blocks:
 * WHERE-clause comparisons, integer IDs and timestamp expressions for time levels, and rewritten
 * columns or tables. There are two parallel families of Apply methods. One takes and returns a
 * SqlColumn. The other takes a SqlTable and returns a new table, plus an out key naming the column
 * that holds the result. Each ApplyMemberExpression overload switches on the expression's runtime
 * type, and the composite functions (relative, parallel period, ancestor, parent) call back into
 * it to translate their inner member expression first. Time values move between separate level
 * columns and single timestamp columns built by SqlColumn.GetTimeStampColumn, while
 * AddTimeLevelColumns splits a timestamp back into level columns.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Time;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Every member is static and the constants are compile-time values, so the class keeps no
    /// state between calls and is used only through its static methods.
    /// </summary>
    public abstract class MemberExpresionTranslator
    {
        #region Constants
        /// <summary>
        /// Place values that pack year, quarter, month and day into one integer. They are used by
        /// GetMultiLevelIDValue and GetTimeMemberIDExpression. For example, 2023 Q2, May 17 gives
        /// 2023*1000000 + 2*10000 + 5*100 + 17 = 2023020517. The month (at most 12*100) stays below
        /// the quarter's place, and the day stays below 100. The packed value fits in an int only
        /// for years up to 2147.
        /// </summary>
        private const int YEAR_MULTIPLIER = 1000000;
        private const int QTR_MULTIPLIER = 10000;
        private const int MTH_MULTIPLIER = 100;
        private const int DAY_MULTIPLIER = 1;
        private const int HR_MULTIPLIER = 0;
        private const int MIN_MULTIPLIER = 0;
        private const int SEC_MULTIPLIER = 0;
        #endregion

        #region BooleanExpression Methods
        /// <summary>
        /// Builds the WHERE clause expression that restricts the base table to the member.
        /// A blank member is compared against a null column.
        /// 
        /// In: 
        ///     IMember: member
        ///     SqlTable: baseTable
        ///     ITranslationData: tData
        /// Out:
        ///     BooleanExpression Value
        /// </summary>
        public static IBooleanExpression GetMemberWhereClauseExpression(IMember member, SqlTable baseTable, ITranslationData tData)
        {
            // Uses EqualTo and combines the level comparisons with And, so a row passes only when
            // every level part of the member matches.
            return GetMemberWhereClauseExpression(member, baseTable, ComparisonOperator.EqualTo, BooleanOperator.And, tData);
        }
        /// <summary>
        /// Builds the WHERE clause expression that restricts the base table to the member.
        /// A blank member is compared against a null column.
        /// 
        /// In: 
        ///     IMember: member
        ///     SqlTable: baseTable
        ///     ComparisonOperator: memberComparison
        ///     BooleanOperator: boolOp
        ///     ITranslationData: tData
        /// Out:
        ///     BooleanExpression Value
        /// </summary>
        public static IBooleanExpression GetMemberWhereClauseExpression(IMember member, SqlTable baseTable, ComparisonOperator memberComparison, BooleanOperator boolOp, ITranslationData tData)
        {
            IBooleanExpression bool1 = null;
            // The column is looked up by the member's level reference first. If that fails, it is
            // looked up by level type on the dimension's base column. If both lookups fail, the
            // method throws InvalidOperationException instead of building a clause.
            SqlColumn c = baseTable.Columns.FindByLevelRef(((IMemberExpression)member).ParentLevel);
            if (c == null)
            {
                c = baseTable.Columns.FindByLevelType(((IMemberExpression)member).ParentDimension.BaseColumn, ((IMemberExpression)member).ParentLevel.LevelType);
            }
            if (c == null)
            {
                throw new System.InvalidOperationException("Cannot apply whereclause for member.  Column is missing from base table.");
            }

            // c0 is a fresh column carrying the found column's name, table, level, Type and
            // TableName. In the time branches it is the column that holds the member's deepest
            // level part.
            SqlColumn c0 = new QuestionComposition.Databases.Translation.SqlColumn(c.Name, c.Table, c.Level);
            c0.Type = c.Type;
            c0.TableName = c.TableName; //no alias because it is never directly queried it's only used in the WHERE clause

            IBooleanExpression bool0;
            // The level-by-level branch runs for a time dimension that is multi-level, or whose
            // last level is Years. Any other dimension, including a single-level time dimension
            // below years, goes to the plain-value branch further down.
            ITimeDimension timeDim = ((IMemberExpression)member).ParentDimension as ITimeDimension;
            if (timeDim != null && (((IDimension)timeDim).IsMultiLevel || ((IDimension)timeDim).LastLevel.LevelType == LevelTypes.Time_Years))
            {
                // A year-level member needs only one comparison, of c0 against the year.
                if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Years)
                {
                    // When the member's name equals this fixed string, c0 is compared against the
                    // level's null column instead of a value. The same test recurs in every level
                    // branch below.
                    if (((IAssignable)member).Name == "A56A9FC261A143a48F6019F602ABF409")
                    {
                        bool0 = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(((IMemberExpression)member).ParentLevel));
                    }
                    else if (member is Member)
                    {
                        bool0 = new ComparisonExpression(memberComparison, c0, member.DateTimeInfo.Year);
                    }
                    else
                    {
                        // Any member that is not a Member is read as a VirtualMember, which
                        // carries the date parts as its own properties instead of a DateTimeInfo.
                        VirtualMember vm = member as VirtualMember;
                        bool0 = new ComparisonExpression(memberComparison, c0, vm.Year);
                    }
                }
                else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Quarters)
                {
                    // The year part is compared against a clone of the base table's year column,
                    // with IsConstant cleared and its TableName copied. This year lookup is by
                    // level reference only, without the level-type fallback used for c0.
                    var yearColumn = baseTable.Columns.FindByLevelRef(timeDim.YearLevel);
                    var timeYearColumn = yearColumn.Clone(yearColumn.Table);
                    timeYearColumn.IsConstant = false;
                    timeYearColumn.TableName = yearColumn.TableName;

                    ComparisonExpression yearExpression;
                    ComparisonExpression quarterExpression;
                    // In the fixed-name case, every comparison uses c0 against the null column of
                    // each level, not the separate year column.
                    if (((IAssignable)member).Name == "A56A9FC261A143a48F6019F602ABF409")
                    {
                        yearExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.YearLevel));
                        quarterExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.QuarterLevel));
                    }
                    else if (member is Member)
                    {
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, member.DateTimeInfo.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, c0, member.DateTimeInfo.Quarter);
                    }
                    else
                    {
                        VirtualMember vm = member as VirtualMember;
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, vm.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, c0, vm.Quarter);
                    }
                    // For example, with EqualTo and And, the clause reads "quarter column = 3 AND
                    // year column = 2022" for a Q3 2022 member.
                    bool0 = new BinaryBooleanOperator(boolOp, quarterExpression, yearExpression);
                }
                else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Months)
                {
                    // Month members constrain year, quarter and month. Each upper level has its
                    // own cloned column, and c0 holds the month.
                    var yearColumn = baseTable.Columns.FindByLevelRef(timeDim.YearLevel);
                    var timeYearColumn = yearColumn.Clone(yearColumn.Table);
                    timeYearColumn.IsConstant = false;
                    timeYearColumn.TableName = yearColumn.TableName;

                    var quarterColumn = baseTable.Columns.FindByLevelRef(timeDim.QuarterLevel);
                    var timeQuarterColumn = quarterColumn.Clone(quarterColumn.Table);
                    timeQuarterColumn.IsConstant = false;
                    timeQuarterColumn.TableName = quarterColumn.TableName;

                    ComparisonExpression yearExpression;
                    ComparisonExpression quarterExpression;
                    ComparisonExpression monthExpression;
                    if (((IAssignable)member).Name == "A56A9FC261A143a48F6019F602ABF409")
                    {
                        yearExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.YearLevel));
                        quarterExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.QuarterLevel));
                        monthExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.MonthLevel));
                    }
                    else if (member is Member)
                    {
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, member.DateTimeInfo.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, timeQuarterColumn, member.DateTimeInfo.Quarter);
                        monthExpression = new ComparisonExpression(memberComparison, c0, member.DateTimeInfo.Month);
                    }
                    else
                    {
                        VirtualMember vm = member as VirtualMember;
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, vm.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, timeQuarterColumn, vm.Quarter);
                        monthExpression = new ComparisonExpression(memberComparison, c0, vm.Month);
                    }

                    // All parts are joined with the same boolOp, so the grouping of the nested
                    // operators does not change which rows match.
                    BinaryBooleanOperator innerBool = new BinaryBooleanOperator(boolOp, monthExpression, quarterExpression);
                    bool0 = new BinaryBooleanOperator(boolOp, yearExpression, innerBool);
                }
                else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Days)
                {
                    // Day members add a cloned month column. The day is compared on c0.
                    var yearColumn = baseTable.Columns.FindByLevelRef(timeDim.YearLevel);
                    var timeYearColumn = yearColumn.Clone(yearColumn.Table);
                    timeYearColumn.IsConstant = false;
                    timeYearColumn.TableName = yearColumn.TableName;

                    var quarterColumn = baseTable.Columns.FindByLevelRef(timeDim.QuarterLevel);
                    var timeQuarterColumn = quarterColumn.Clone(quarterColumn.Table);
                    timeQuarterColumn.IsConstant = false;
                    timeQuarterColumn.TableName = quarterColumn.TableName;

                    var monthColumn = baseTable.Columns.FindByLevelRef(timeDim.MonthLevel);
                    var timeMonthColumn = monthColumn.Clone(monthColumn.Table);
                    timeMonthColumn = timeMonthColumn.Clone(timeMonthColumn.Table);
                    timeMonthColumn.IsConstant = false;
                    timeMonthColumn.TableName = monthColumn.TableName;

                    ComparisonExpression yearExpression;
                    ComparisonExpression quarterExpression;
                    ComparisonExpression monthExpression;
                    ComparisonExpression dayExpression;
                    if (((IAssignable)member).Name == "A56A9FC261A143a48F6019F602ABF409")
                    {
                        yearExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.YearLevel));
                        quarterExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.QuarterLevel));
                        monthExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.MonthLevel));
                        dayExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.DayLevel));
                    }
                    else if (member is Member)
                    {
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, member.DateTimeInfo.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, timeQuarterColumn, member.DateTimeInfo.Quarter);
                        monthExpression = new ComparisonExpression(memberComparison, timeMonthColumn, member.DateTimeInfo.Month);
                        dayExpression = new ComparisonExpression(memberComparison, c0, member.DateTimeInfo.Day);
                    }
                    else
                    {
                        VirtualMember vm = member as VirtualMember;
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, vm.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, timeQuarterColumn, vm.Quarter);
                        monthExpression = new ComparisonExpression(memberComparison, timeMonthColumn, vm.Month);
                        dayExpression = new ComparisonExpression(memberComparison, c0, vm.Day);
                    }

                    // These nest as ((day, month), quarter), year. The order differs from the
                    // other branches, but the meaning does not, because every operator is boolOp.
                    BinaryBooleanOperator innerBool1 = new BinaryBooleanOperator(boolOp, dayExpression, monthExpression);
                    BinaryBooleanOperator innerBool2 = new BinaryBooleanOperator(boolOp, innerBool1, quarterExpression);
                    bool0 = new BinaryBooleanOperator(boolOp, innerBool2, yearExpression);
                }
                else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Hours)
                {
                    // Hour members need year, quarter, month and day columns in the base table.
                    // Each comes from a FindByLevelRef lookup that must succeed before Clone is
                    // called on it.
                    var yearColumn = baseTable.Columns.FindByLevelRef(timeDim.YearLevel);
                    var timeYearColumn = yearColumn.Clone(yearColumn.Table);
                    timeYearColumn = timeYearColumn.Clone(timeYearColumn.Table);
                    timeYearColumn.IsConstant = false;
                    timeYearColumn.TableName = yearColumn.TableName;

                    var quarterColumn = baseTable.Columns.FindByLevelRef(timeDim.QuarterLevel);
                    var timeQuarterColumn = quarterColumn.Clone(quarterColumn.Table);
                    timeQuarterColumn.IsConstant = false;
                    timeQuarterColumn.TableName = quarterColumn.TableName;

                    var monthColumn = baseTable.Columns.FindByLevelRef(timeDim.MonthLevel);
                    var timeMonthColumn = monthColumn.Clone(monthColumn.Table);
                    timeMonthColumn.IsConstant = false;
                    timeMonthColumn.TableName = monthColumn.TableName;

                    var dayColumn = baseTable.Columns.FindByLevelRef(timeDim.DayLevel);
                    var timeDayColumn = dayColumn.Clone(dayColumn.Table);
                    timeDayColumn.IsConstant = false;
                    timeDayColumn.TableName = dayColumn.TableName;

                    ComparisonExpression yearExpression;
                    ComparisonExpression quarterExpression;
                    ComparisonExpression monthExpression;
                    ComparisonExpression dayExpression;
                    ComparisonExpression hourExpression;
                    if (((IAssignable)member).Name == "A56A9FC261A143a48F6019F602ABF409")
                    {
                        yearExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.YearLevel));
                        quarterExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.QuarterLevel));
                        monthExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.MonthLevel));
                        dayExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.DayLevel));
                        hourExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.HourLevel));
                    }
                    else if (member is Member)
                    {
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, member.DateTimeInfo.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, timeQuarterColumn, member.DateTimeInfo.Quarter);
                        monthExpression = new ComparisonExpression(memberComparison, timeMonthColumn, member.DateTimeInfo.Month);
                        dayExpression = new ComparisonExpression(memberComparison, timeDayColumn, member.DateTimeInfo.Day);
                        hourExpression = new ComparisonExpression(memberComparison, c0, member.DateTimeInfo.Hour);
                    }
                    else
                    {
                        VirtualMember vm = member as VirtualMember;
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, vm.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, timeQuarterColumn, vm.Quarter);
                        monthExpression = new ComparisonExpression(memberComparison, timeMonthColumn, vm.Month);
                        dayExpression = new ComparisonExpression(memberComparison, timeDayColumn, vm.Day);
                        hourExpression = new ComparisonExpression(memberComparison, c0, vm.Hour);
                    }

                    // The hour and day comparisons form the innermost pair, and the year
                    // comparison wraps the whole chain.
                    BinaryBooleanOperator innerBool1 = new BinaryBooleanOperator(boolOp, hourExpression, dayExpression);
                    BinaryBooleanOperator innerBool2 = new BinaryBooleanOperator(boolOp, monthExpression, innerBool1);
                    BinaryBooleanOperator innerBool3 = new BinaryBooleanOperator(boolOp, quarterExpression, innerBool2);
                    bool0 = new BinaryBooleanOperator(boolOp, yearExpression, innerBool3);
                }
                else if (((IMemberExpression)member).ParentLevel.LevelType == LevelTypes.Time_Minutes)
                {
                    // From the minutes branch on, each cloned level column takes
                    // baseTable.FromTable.Name as its TableName, where the earlier branches copy
                    // the found column's own TableName.
                    var yearColumn = baseTable.Columns.FindByLevelRef(timeDim.YearLevel);
                    var timeYearColumn = yearColumn.Clone(yearColumn.Table);
                    timeYearColumn = timeYearColumn.Clone(timeYearColumn.Table);
                    timeYearColumn.IsConstant = false;
                    timeYearColumn.TableName = baseTable.FromTable.Name;

                    var quarterColumn = baseTable.Columns.FindByLevelRef(timeDim.QuarterLevel);
                    var timeQuarterColumn = quarterColumn.Clone(quarterColumn.Table);
                    timeQuarterColumn = timeQuarterColumn.Clone(timeQuarterColumn.Table);
                    timeQuarterColumn.IsConstant = false;
                    timeQuarterColumn.TableName = baseTable.FromTable.Name;

                    var monthColumn = baseTable.Columns.FindByLevelRef(timeDim.MonthLevel);
                    var timeMonthColumn = monthColumn.Clone(monthColumn.Table);
                    timeMonthColumn = timeMonthColumn.Clone(timeMonthColumn.Table);
                    timeMonthColumn.IsConstant = false;
                    timeMonthColumn.TableName = baseTable.FromTable.Name;

                    var dayColumn = baseTable.Columns.FindByLevelRef(timeDim.DayLevel);
                    var timeDayColumn = dayColumn.Clone(dayColumn.Table);
                    timeDayColumn = timeDayColumn.Clone(timeDayColumn.Table);
                    timeDayColumn.IsConstant = false;
                    timeDayColumn.TableName = baseTable.FromTable.Name;

                    var hourColumn = baseTable.Columns.FindByLevelRef(timeDim.HourLevel);
                    var timeHourColumn = hourColumn.Clone(hourColumn.Table);
                    timeHourColumn = timeHourColumn.Clone(timeHourColumn.Table);
                    timeHourColumn.IsConstant = false;
                    timeHourColumn.TableName = baseTable.FromTable.Name;

                    ComparisonExpression yearExpression;
                    ComparisonExpression quarterExpression;
                    ComparisonExpression monthExpression;
                    ComparisonExpression dayExpression;
                    ComparisonExpression hourExpression;
                    ComparisonExpression minuteExpression;
                    if (((IAssignable)member).Name == "A56A9FC261A143a48F6019F602ABF409")
                    {
                        yearExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.YearLevel));
                        quarterExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.QuarterLevel));
                        monthExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.MonthLevel));
                        dayExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.DayLevel));
                        hourExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.HourLevel));
                        minuteExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.MinuteLevel));
                    }
                    else if (member is Member)
                    {
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, member.DateTimeInfo.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, timeQuarterColumn, member.DateTimeInfo.Quarter);
                        monthExpression = new ComparisonExpression(memberComparison, timeMonthColumn, member.DateTimeInfo.Month);
                        dayExpression = new ComparisonExpression(memberComparison, timeDayColumn, member.DateTimeInfo.Day);
                        hourExpression = new ComparisonExpression(memberComparison, timeHourColumn, member.DateTimeInfo.Hour);
                        minuteExpression = new ComparisonExpression(memberComparison, c0, member.DateTimeInfo.Minute);
                    }
                    else
                    {
                        VirtualMember vm = member as VirtualMember;
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, vm.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, timeQuarterColumn, vm.Quarter);
                        monthExpression = new ComparisonExpression(memberComparison, timeMonthColumn, vm.Month);
                        dayExpression = new ComparisonExpression(memberComparison, timeDayColumn, vm.Day);
                        hourExpression = new ComparisonExpression(memberComparison, timeHourColumn, vm.Hour);
                        minuteExpression = new ComparisonExpression(memberComparison, c0, vm.Minute);
                    }

                    // The six comparisons are combined innermost-first from minute/hour outward to
                    // year.
                    BinaryBooleanOperator innerBool1 = new BinaryBooleanOperator(boolOp, minuteExpression, hourExpression);
                    BinaryBooleanOperator innerBool2 = new BinaryBooleanOperator(boolOp, dayExpression, innerBool1);
                    BinaryBooleanOperator innerBool3 = new BinaryBooleanOperator(boolOp, monthExpression, innerBool2);
                    BinaryBooleanOperator innerBool4 = new BinaryBooleanOperator(boolOp, quarterExpression, innerBool3);
                    bool0 = new BinaryBooleanOperator(boolOp, yearExpression, innerBool4);
                }
                else
                {
                    // This branch handles Time_Seconds and any other level type, such as weeks. It
                    // compares all seven parts and therefore needs a column for every level from
                    // years to minutes.
                    var yearColumn = baseTable.Columns.FindByLevelRef(timeDim.YearLevel);
                    var timeYearColumn = yearColumn.Clone(yearColumn.Table);
                    timeYearColumn = timeYearColumn.Clone(timeYearColumn.Table);
                    timeYearColumn.IsConstant = false;
                    timeYearColumn.TableName = baseTable.FromTable.Name;

                    var quarterColumn = baseTable.Columns.FindByLevelRef(timeDim.QuarterLevel);
                    var timeQuarterColumn = quarterColumn.Clone(quarterColumn.Table);
                    timeQuarterColumn = timeQuarterColumn.Clone(timeQuarterColumn.Table);
                    timeQuarterColumn.IsConstant = false;
                    timeQuarterColumn.TableName = baseTable.FromTable.Name;

                    var monthColumn = baseTable.Columns.FindByLevelRef(timeDim.MonthLevel);
                    var timeMonthColumn = monthColumn.Clone(monthColumn.Table);
                    timeMonthColumn = timeMonthColumn.Clone(timeMonthColumn.Table);
                    timeMonthColumn.IsConstant = false;
                    timeMonthColumn.TableName = baseTable.FromTable.Name;

                    var dayColumn = baseTable.Columns.FindByLevelRef(timeDim.DayLevel);
                    var timeDayColumn = dayColumn.Clone(dayColumn.Table);
                    timeDayColumn = timeDayColumn.Clone(timeDayColumn.Table);
                    timeDayColumn.IsConstant = false;
                    timeDayColumn.TableName = baseTable.FromTable.Name;

                    var hourColumn = baseTable.Columns.FindByLevelRef(timeDim.HourLevel);
                    var timeHourColumn = hourColumn.Clone(hourColumn.Table);
                    timeHourColumn = timeHourColumn.Clone(timeHourColumn.Table);
                    timeHourColumn.IsConstant = false;
                    timeHourColumn.TableName = baseTable.FromTable.Name;

                    var minuteColumn = baseTable.Columns.FindByLevelRef(timeDim.MinuteLevel);
                    var timeMinuteColumn = minuteColumn.Clone(minuteColumn.Table);
                    timeMinuteColumn = timeMinuteColumn.Clone(timeMinuteColumn.Table);
                    timeMinuteColumn.IsConstant = false;
                    timeMinuteColumn.TableName = baseTable.FromTable.Name;

                    ComparisonExpression yearExpression;
                    ComparisonExpression quarterExpression;
                    ComparisonExpression monthExpression;
                    ComparisonExpression dayExpression;
                    ComparisonExpression hourExpression;
                    ComparisonExpression minuteExpression;
                    ComparisonExpression secondExpression;
                    if (((IAssignable)member).Name == "A56A9FC261A143a48F6019F602ABF409")
                    {
                        yearExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.YearLevel));
                        quarterExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.QuarterLevel));
                        monthExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.MonthLevel));
                        dayExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.DayLevel));
                        hourExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.HourLevel));
                        minuteExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.MinuteLevel));
                        secondExpression = new ComparisonExpression(memberComparison, c0, SqlColumn.GetNullColumn(timeDim.SecondLevel));
                    }
                    else if (member is Member)
                    {
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, member.DateTimeInfo.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, timeQuarterColumn, member.DateTimeInfo.Quarter);
                        monthExpression = new ComparisonExpression(memberComparison, timeMonthColumn, member.DateTimeInfo.Month);
                        dayExpression = new ComparisonExpression(memberComparison, timeDayColumn, member.DateTimeInfo.Day);
                        hourExpression = new ComparisonExpression(memberComparison, timeHourColumn, member.DateTimeInfo.Hour);
                        minuteExpression = new ComparisonExpression(memberComparison, timeMinuteColumn, member.DateTimeInfo.Minute);
                        secondExpression = new ComparisonExpression(memberComparison, c0, member.DateTimeInfo.Second);
                    }
                    else
                    {
                        VirtualMember vm = member as VirtualMember;
                        yearExpression = new ComparisonExpression(memberComparison, timeYearColumn, vm.Year);
                        quarterExpression = new ComparisonExpression(memberComparison, timeQuarterColumn, vm.Quarter);
                        monthExpression = new ComparisonExpression(memberComparison, timeMonthColumn, vm.Month);
                        dayExpression = new ComparisonExpression(memberComparison, timeDayColumn, vm.Day);
                        hourExpression = new ComparisonExpression(memberComparison, timeHourColumn, vm.Hour);
                        minuteExpression = new ComparisonExpression(memberComparison, timeMinuteColumn, vm.Minute);
                        secondExpression = new ComparisonExpression(memberComparison, c0, vm.Second);
                    }

                    // Seven comparisons are chained, with second and minute innermost and year
                    // outermost.
                    BinaryBooleanOperator innerBool1 = new BinaryBooleanOperator(boolOp, secondExpression, minuteExpression);
                    BinaryBooleanOperator innerBool2 = new BinaryBooleanOperator(boolOp, hourExpression, innerBool1);
                    BinaryBooleanOperator innerBool3 = new BinaryBooleanOperator(boolOp, dayExpression, innerBool2);
                    BinaryBooleanOperator innerBool4 = new BinaryBooleanOperator(boolOp, monthExpression, innerBool3);
                    BinaryBooleanOperator innerBool5 = new BinaryBooleanOperator(boolOp, quarterExpression, innerBool4);
                    bool0 = new BinaryBooleanOperator(boolOp, yearExpression, innerBool5);
                }
            }
            else
            {
                // Outside the time path, only a concrete Member can be compared. Its name is the
                // value used.
                if ((member is Member))
                {
                    // Either of these two fixed names makes the member compare against a null
                    // constant instead of its name.
                    if (((IAssignable)member).Name == "A56A9FC261A143a48F6019F602ABF409" || ((IAssignable)member).Name=="B05AF705BB8D449bB44528D7B791A699")
                    {
                        // The comparison target is a constant column with a null ConstantValue. It
                        // is named with a new GUID so its name does not repeat.
                        SqlColumn newcol = new SqlColumn(Guid.NewGuid().ToString(), baseTable, ((IMemberExpression)member).ParentLevel);
                        newcol.IsConstant = true;
                        newcol.ConstantValue = null;
                        bool0 = new ComparisonExpression(memberComparison, c0, newcol);
                    }
                    else if (((IMemberExpression)member).ParentDimension.IsNumeric && (((IMemberExpression)member).ParentDimension.DimensionType != DimensionTypes.TimeStamp))
                    {
                        decimal decimalValue;
                        // TryParse follows the current culture. A name such as "12.5" compares as
                        // 12.5, while a name that does not parse becomes decimal.MinValue rather
                        // than throwing.
                        if (!decimal.TryParse(((IAssignable)member).Name, out decimalValue))
                        {
                            decimalValue = decimal.MinValue;
                        }
                        bool0 = new ComparisonExpression(memberComparison, c0, decimalValue);
                    }
                    else
                    {
                        // For every other dimension, the member's name is compared as a string.
                        bool0 = new ComparisonExpression(memberComparison, c0, ((IAssignable)member).Name);
                    }
                }
                else
                {
                    // A VirtualMember or any other IMember type reaching the non-time branch
                    // raises NotSupportedException with its type name.
                    throw new System.NotSupportedException(member.GetType().FullName);
                }
            }
            ((Expression)bool0).InParentheses = true;

            // bool1 is still null from its declaration at this point, so bool0, already marked as
            // parenthesized, is what gets returned.
            if (bool1 == null)
            {
                bool1 = bool0;
            }
            else
            {
                bool1 = new BinaryBooleanOperator(BooleanOperator.Or, baseTable.WhereClause, bool0) { InParentheses=true};
            }
            return bool1;
        }
        #endregion

        #region NumericExpression Methods
        /// <summary>
        /// Packs a time member into the integer layout of the multiplier constants. For example,
        /// Year 2021, Quarter 4, Month 11, Day 30 gives 2021000000 + 40000 + 1100 + 30 =
        /// 2021041130. A part left at -1 adds nothing.
        /// </summary>
        public static int GetMultiLevelIDValue(IMember member)
        {
            int year = -1;
            int qtr = -1;
            int mth = -1;
            int day = -1;

            if (member is Member)
            {
                year = member.DateTimeInfo.Year;
                qtr = member.DateTimeInfo.Quarter;
                mth = member.DateTimeInfo.Month;
                day = member.DateTimeInfo.Day;
            }
            else if (member is VirtualMember)
            {
                VirtualMember vm = member as VirtualMember;
                year = vm.Year;
                qtr = vm.Quarter;
                mth = vm.Month;
                day = vm.Day;
            }
            else
            {
                // Only Member and VirtualMember carry date parts. Any other type throws, with its
                // type name as the message.
                throw new System.NotSupportedException(member.GetType().FullName);
            }

            // Each part is added only when it differs from -1. A part with the value 0 also adds
            // nothing, because it is multiplied first.
            int id = 0;
            if (year != -1)
            {
                id += YEAR_MULTIPLIER * year;
            }
            if (qtr != -1)
            {
                id += QTR_MULTIPLIER * qtr;
            }
            if (mth != -1)
            {
                id += MTH_MULTIPLIER * mth;
            }
            if (day != -1)
            {
                // The day is added directly, which matches DAY_MULTIPLIER of 1.
                id += day;
            }
            return id;
        }
        /// <summary>
        /// Builds the SQL-side counterpart of GetMultiLevelIDValue. It sums (multiplier * column)
        /// over every column of the table that belongs to timeDimension. It returns null when no
        /// column does.
        /// </summary>
        public static INumericExpression GetTimeMemberIDExpression(SqlTable table, IDimension timeDimension)
        {
            INumericExpression expression = null;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                SqlColumn column = table.Columns[i];
                // Columns are matched by reference to the given dimension object. Columns with no
                // level are skipped.
                if ((column.Level != null) && ((IDimension)((ILevelExpression)column.Level).ParentDimension == timeDimension))
                {
                    // The column is rebuilt against table and named through its FROM table, so the
                    // expression reads the inner query's column.
                    SqlColumn c = new SqlColumn(column.Name, table, column.Level);
                    c.TableName = table.FromTable.Name;

                    INumericExpression numExpression;
                    if (column.Level.LevelType == LevelTypes.Time_Years)
                    {
                        numExpression = new BinaryNumericOperator(NumericOperator.Multiply, new Number(YEAR_MULTIPLIER), c);
                    }
                    else if (column.Level.LevelType == LevelTypes.Time_Quarters)
                    {
                        numExpression = new BinaryNumericOperator(NumericOperator.Multiply, new Number(QTR_MULTIPLIER), c);
                    }
                    else if (column.Level.LevelType == LevelTypes.Time_Months)
                    {
                        numExpression = new BinaryNumericOperator(NumericOperator.Multiply, new Number(MTH_MULTIPLIER), c);
                    }
                    else if (column.Level.LevelType == LevelTypes.Time_Days)
                    {
                        numExpression = new BinaryNumericOperator(NumericOperator.Multiply, new Number(DAY_MULTIPLIER), c);
                    }
                    else
                    {
                        // Every matching column must be at a year, quarter, month or day level. An
                        // hour or finer level column makes the whole call throw.
                        throw new NotSupportedException(column.Level.LevelType.ToString());
                    }

                    ((Expression)numExpression).InParentheses = true;
                    if (expression == null)
                    {
                        expression = numExpression;
                    }
                    else
                    {
                        // Each new term is put in front of the running sum. Year, then Quarter,
                        // then Month columns give (Month*100) + ((Quarter*10000) +
                        // (Year*1000000)).
                        expression = new BinaryNumericOperator(NumericOperator.Plus, numExpression, expression);
                    }
                }
            }

            return expression;
        }
        /// <summary>
        /// Turns a member's date parts into a column whose expression is a CreateFromLevels
        /// DateTimeFunction over constants. It returns null for a member outside a time dimension,
        /// a member without date info, or a year of 0 or below.
        /// </summary>
        public static SqlColumn GetTimeMemberColumn(SqlTable table, IMember member)
        {
            if (!(((IMemberExpression)member).ParentDimension is ITimeDimension))
            {
                return null;
            }
            if (!member.HasDateTimeInfo)
            {
                return null;
            }

            ITimeDimension timeDimension = ((IMemberExpression)member).ParentDimension as ITimeDimension;

            DateTimeFunction dtExpression = new DateTimeFunction(DateTimeFunctionType.CreateFromLevels);
            MemberDateTime dateTime = member.DateTimeInfo;
            // The year is required. Without a positive year, no column is built and null is
            // returned.
            if (member.DateTimeInfo.Year > 0)
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(timeDimension.YearLevel, dateTime.Year));
            }
            else
            {
                return null;
            }

            // Arguments are added in the fixed order year, month, day, hour, minute, second.
            // Quarter is never passed. A missing month or day becomes the constant 1.
            if (member.DateTimeInfo.Month > 0)
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(timeDimension.MonthLevel, dateTime.Month));
            }
            else
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 1));
            }
            if (member.DateTimeInfo.Day > 0)
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(timeDimension.DayLevel, dateTime.Day));
            }
            else
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 1));
            }
            // Time parts use >= 0, so midnight (hour 0) is kept as a real value. A negative hour,
            // minute or second becomes the constant 0. For example, 2020-03 with day 0 and hour -1
            // yields the arguments 2020, 3, 1, 0, 0, 0.
            if (member.DateTimeInfo.Hour >= 0)
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(timeDimension.HourLevel, dateTime.Hour));
            }
            else
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
            }
            if (member.DateTimeInfo.Minute >= 0)
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(timeDimension.MinuteLevel, dateTime.Minute));
            }
            else
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
            }
            if (member.DateTimeInfo.Second >= 0)
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(timeDimension.SecondLevel, dateTime.Second));
            }
            else
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
            }

            // The result column sits on the FROM table at the dimension's level 0. Its name is a
            // qualified new GUID, and the DateTimeFunction is its NumericExpression.
            SqlColumn cNewDate = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), table.FromTable, ((IDimension)timeDimension).Levels[0]);
            cNewDate.NumericExpression = dtExpression;

            return cNewDate;
        }
        /// <summary>
        /// Builds a CreateFromLevels timestamp from the table's own level columns. It uses only the
        /// levels whose ordinal is at most lastOrdinal and fills the rest with constants. It
        /// returns null when the dimension is not a time dimension with date-time members.
        /// </summary>
        public static SqlColumn GetTimeStampColumn(SqlTable table, IDimension dimension, long lastOrdinal)
        {
            if (!(dimension is ITimeDimension))
            {
                return null;
            }
            if (!((dimension as ITimeDimension).HasDateTimeMembers))
            {
                return null;
            }

            DateTimeFunction dtExpression = new DateTimeFunction(DateTimeFunctionType.CreateFromLevels);

            // Every level column below is found the same way: by the dimension's level reference
            // first, then by level type on the base column.
            SqlColumn c = table.Columns.FindByLevelRef((dimension as ITimeDimension).YearLevel);
            if (c == null)
            {
                c = table.Columns.FindByLevelType(dimension.BaseColumn, LevelTypes.Time_Years);
            }
            // Without a year column at or above the cut-off ordinal, no timestamp can be built,
            // and null is returned.
            if ((c == null) || (c.Level.Ordinal > lastOrdinal))
            {
                return null;
            }
            // Each taken column is cloned onto table.FromTable, so the function reads the inner
            // query's columns.
            dtExpression.Parameters.Add(c.Clone(table.FromTable));

            // When lastOrdinal is 2, the month slot is filled from the quarter column instead of a
            // month column. Any other value takes the month path below.
            if (lastOrdinal == 2)
            {
                c = table.Columns.FindByLevelRef((dimension as ITimeDimension).QuarterLevel);
                if (c == null)
                {
                    c = table.Columns.FindByLevelType(dimension.BaseColumn, LevelTypes.Time_Quarters);
                }
                if ((c != null) && (c.Level.Ordinal <= lastOrdinal))
                {
                    // The quarter column c is multiplied by the constant 3. That product and the
                    // constant 2 are combined with Minus, and the result becomes c0's
                    // NumericExpression in the month slot.
                    SqlColumn c0 = c.Clone(table.FromTable);
                    SqlColumn tm1 = SqlColumn.GetConstantColumn(null, 2);
                    SqlColumn multicol = SqlColumn.GetConstantColumn(null, 3);
                    BinaryNumericOperator multop = new BinaryNumericOperator(NumericOperator.Multiply, c, multicol);
                    multop.InParentheses = true;

                    BinaryNumericOperator tm1New = new BinaryNumericOperator(NumericOperator.Minus, tm1, multop);
                    tm1New.InParentheses = true;
                    c0.NumericExpression = tm1New;
                    dtExpression.Parameters.Add(c0);
                }
                else
                {
                    // If no quarter column qualifies, the month slot gets the constant 1.
                    dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 1));                    
                }
            }
            else
            {
                // A month column within the cut-off is passed through. Otherwise the month slot
                // gets the constant 1.
                c = table.Columns.FindByLevelRef((dimension as ITimeDimension).MonthLevel);
                if (c == null)
                {
                    c = table.Columns.FindByLevelType(dimension.BaseColumn, LevelTypes.Time_Months);
                }
                if ((c != null) && (c.Level.Ordinal <= lastOrdinal))
                {
                    dtExpression.Parameters.Add(c.Clone(table.FromTable));                    
                }
                else
                {
                    dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 1));
                }
            }
            // The day slot takes the day column when it is within lastOrdinal, and the constant 1
            // otherwise.
            c = table.Columns.FindByLevelRef((dimension as ITimeDimension).DayLevel);
            if (c == null)
            {
                c = table.Columns.FindByLevelType(dimension.BaseColumn, LevelTypes.Time_Days);
            }
            if ((c != null) && (c.Level.Ordinal <= lastOrdinal))
            {
                dtExpression.Parameters.Add(c.Clone(table.FromTable));
            }
            else
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 1));
            }
            // The hour, minute and second slots also require the dimension to define that level.
            // When a level is null or beyond lastOrdinal, its slot gets 0.
            ILevel hr = (dimension as ITimeDimension).HourLevel;
            c = table.Columns.FindByLevelRef((dimension as ITimeDimension).HourLevel);
            if (c == null)
            {
                c = table.Columns.FindByLevelType(dimension.BaseColumn, LevelTypes.Time_Hours);
            }
            if ((c != null) && ( hr!=null && c.Level.Ordinal <= lastOrdinal))
            {
                dtExpression.Parameters.Add(c.Clone(table.FromTable));
            }
            else
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
            }
            ILevel min = (dimension as ITimeDimension).MinuteLevel;
            c = table.Columns.FindByLevelRef((dimension as ITimeDimension).MinuteLevel);
            if (c == null)
            {
                c = table.Columns.FindByLevelType(dimension.BaseColumn, LevelTypes.Time_Minutes);
            }
            if ((c != null) && (min != null && c.Level.Ordinal <= lastOrdinal))
            {
                dtExpression.Parameters.Add(c.Clone(table.FromTable));
            }
            else
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
            }
            ILevel sec = (dimension as ITimeDimension).SecondLevel;
            c = table.Columns.FindByLevelRef((dimension as ITimeDimension).SecondLevel);
            if (c == null)
            {
                c = table.Columns.FindByLevelType(dimension.BaseColumn, LevelTypes.Time_Seconds);
            }
            if ((c != null) && (sec != null && c.Level.Ordinal <= lastOrdinal))
            {
                dtExpression.Parameters.Add(c.Clone(table.FromTable));
            }
            else
            {
                dtExpression.Parameters.Add(SqlColumn.GetConstantColumn(null, 0));
            }

            // As in GetTimeMemberColumn, the result is a new GUID-named column at level 0 that
            // carries the function as its expression.
            SqlColumn cNewDate = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), table.FromTable, dimension.Levels[0]);
            cNewDate.NumericExpression = dtExpression;

            return cNewDate;
        }
        /// <summary>
        /// Splits a timestamp column back into one column per level, from ordinal 1 through
        /// lastLevel. The new columns are added to table.Columns, and the same columns are returned
        /// as a separate collection.
        /// </summary>
        public static SqlColumnCollection AddTimeLevelColumns(SqlTable table, ILevel lastLevel, string timeStampKey)
        {
            // timeStampKey must name a column in table, and that column's Name must match an alias
            // in the FROM table. Both lookups must succeed before the loop can set names.
            SqlColumn cTs = table.Columns[timeStampKey];
            SqlColumn cTsFrom = table.FromTable.Columns.FindByAlias(cTs.Name);
            SqlColumnCollection cols = new SqlColumnCollection();
            // For example, a lastLevel of ordinal 3 adds three columns, for the dimension's levels
            // 1, 2 and 3.
            for (int i = 1; i <= lastLevel.Ordinal; i++)
            {
                ILevel lvl = ((ILevelExpression)lastLevel).ParentDimension.Levels[i];
                SqlColumn c = SqlColumn.GetDateTimeColumn(lvl);
                // Each new column is named after the timestamp's alias in the FROM table, so every
                // level part reads the same underlying timestamp.
                c.Name = cTsFrom.Alias;
                // Each added column gets its own new GUID key and is named through the FROM table.
                c.Key = Guid.NewGuid().ToString();
                c.TableName = table.FromTable.Name;
                table.Columns.Add(c);
                cols.Add(c);
            }

            return cols;
        }

        /// <summary>
        /// Sets the column's Type from the level type. A level type not listed here leaves Type
        /// unchanged. tData is not read.
        /// </summary>
        public static void ApplyLevel(ILevel level, SqlColumn baseColumn, ITranslationData tData)
        {
            if (level.LevelType == LevelTypes.Time_Years)
            {
                baseColumn.Type = ColumnType.Years;
            }
            else if (level.LevelType == LevelTypes.Time_Quarters)
            {
                baseColumn.Type = ColumnType.Quarters;
            }
            else if (level.LevelType == LevelTypes.Time_Months)
            {
                baseColumn.Type = ColumnType.Months;
            }
            else if (level.LevelType == LevelTypes.Time_Days)
            {
                baseColumn.Type = ColumnType.Days;
            }
            else if (level.LevelType == LevelTypes.Time_Hours)
            {
                baseColumn.Type = ColumnType.Hours;
            }
            else if (level.LevelType == LevelTypes.Time_Minutes)
            {
                baseColumn.Type = ColumnType.Minutes;
            }
            else if (level.LevelType == LevelTypes.Time_Seconds)
            {
                baseColumn.Type = ColumnType.Seconds;
            }
            else if (level.LevelType == LevelTypes.Time_Weeks)
            {
                baseColumn.Type = ColumnType.Weeks;
            }
            else if (level.LevelType == LevelTypes.Time_DaysOfWeek)
            {
                baseColumn.Type = ColumnType.DaysOfWeek;
            }
        }

        #region Individual Functions
        /// <summary>
        /// The current member of the column is the column itself, so a clone is returned unchanged.
        /// </summary>
        public static SqlColumn ApplyCurrentFunction(CurrentFunction curFunc, SqlColumn baseColumn, ITranslationData tData)
        {
            return baseColumn.Clone(baseColumn.Table);
        }

        /// <summary>
        /// Wraps the translated inner expression in a new column whose Relative modifier shifts it
        /// by the given count at the dimension's last level.
        /// </summary>
        public static SqlColumn ApplyRelativeFunction(RelativeFunction relFunc, SqlColumn baseColumn, ITranslationData tData)
        {
            // The parameters are looked up by name and cast directly. A value of another type
            // throws InvalidCastException.
            IMemberExpression memberExpression = (IMemberExpression) relFunc.Parameters["Member Expression"].Value.AsIAssignable;
            StaticNumber number = (StaticNumber) relFunc.Parameters["Member Count"].Value.AsIAssignable;

            // The inner expression is translated first, through the dispatcher, so relative
            // functions can nest.
            SqlColumn c = MemberExpresionTranslator.ApplyMemberExpression(memberExpression, baseColumn, tData);
            SqlColumn c0 = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), null, baseColumn.Level);
            DateTimeModifier newModifier = new DateTimeModifier(DateTimeModifierType.Relative);
            newModifier.ParamLevel = memberExpression.ParentDimension.LastLevel;
            // The count comes from StaticNumber's conversion to int.
            newModifier.ParamDistance = (int)number;

            c0.DateTimeModifiers.Add(newModifier);
            c0.NumericExpression = c;
            c0.Level = baseColumn.Level;

            return c0;
        }

        /// <summary>
        /// Works like ApplyRelativeFunction, but the modifier is ParallelPeriod, and its level
        /// comes from the function's TimeLevel instead of the dimension's last level.
        /// </summary>
        public static SqlColumn ApplyParallelPeriodFunction(ParallelPeriodFunction parFunc, SqlColumn baseColumn, ITranslationData tData)
        {
            IMemberExpression memberExpression = (IMemberExpression)parFunc.Parameters["Time Period"].Value.AsIAssignable;
            ILevel lastLevel = parFunc.TimeLevel;
            StaticNumber number = (StaticNumber)parFunc.Parameters["Time Period Count"].Value.AsIAssignable;

            SqlColumn c = MemberExpresionTranslator.ApplyMemberExpression(memberExpression, baseColumn, tData);
            SqlColumn c0 = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), null, baseColumn.Level);
            DateTimeModifier newModifier = new DateTimeModifier(DateTimeModifierType.ParallelPeriod);
            newModifier.ParamLevel = lastLevel;
            newModifier.ParamDistance = (int)number;

            c0.DateTimeModifiers.Add(newModifier);
            c0.NumericExpression = c;
            c0.Level = baseColumn.Level;
            return c0;
        }

        /// <summary>
        /// Rebuilds the member at the target level. It translates the inner expression, makes one
        /// column per level up to that level, and combines them into a timestamp column whose Level
        /// is the target level.
        /// </summary>
        public static SqlColumn ApplyAncestorFunction(AncestorFunction ancFunc, SqlColumn baseColumn, ITranslationData tData)
        {
            IMemberExpression me;
            IAssignable asn = ancFunc.Parameters["Member Expression"].Value.AsIAssignable;
            // A bare dimension is accepted and treated as the current member at its last level.
            // Any other assignable throws with its type name.
            if (asn is IMemberExpression)
            {
                me = asn as IMemberExpression;
            }
            else if (asn is IDimension)
            {
                me = new CurrentFunction((asn as IDimension).LastLevel);
            }
            else
            {
                throw new System.InvalidOperationException(asn.GetType().FullName);
            }
            ILevel lastLevel = (ILevel)ancFunc.Parameters["Level Expression"].Value.AsIAssignable;

            SqlColumn c = MemberExpresionTranslator.ApplyMemberExpression(me, baseColumn, tData);

            SqlColumnCollection newCols = new SqlColumnCollection();

            // One column is made per level up to the target level. ApplyLevel is applied to a
            // copy of the inner column c on each pass, so each column reads its own level.
            for (int i = 1; i <= lastLevel.Ordinal; i++)
            {
                ILevel lvl = ((ILevelExpression)lastLevel).ParentDimension.Levels[i];
                SqlColumn cNewDate = new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), baseColumn.Table, baseColumn.Level);
                SqlColumn cLevel = c.Clone(c.Table);
                cNewDate.NumericExpression = cLevel;  

                ApplyLevel(lvl, cLevel, tData);
                newCols.Add(cNewDate);
            }

            // The returned column has no table. Its expression is the timestamp built from the
            // per-level columns, and its Level is the requested level.
            return new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), null, baseColumn.Level) { NumericExpression = SqlColumn.GetTimeStampColumn(newCols), Level = lastLevel };
        }

        /// <summary>
        /// Expresses the parent as an ancestor at the level one above the dimension's last level.
        /// </summary>
        public static SqlColumn ApplyParentFunction(ParentFunction parFunc, SqlColumn baseColumn, ITranslationData tData)
        {
            AncestorFunction ancFunc = new AncestorFunction();
            ancFunc.Parameters["Member Expression"].Assign(parFunc.Parameters["Member Expression"].Value.AsIAssignable);
            // For example, a dimension with levels 0 to 3 picks Levels[2]. The dimension needs at
            // least two levels for this index to exist.
            ILevel lastLevel = parFunc.ParentDimension.Levels[parFunc.ParentDimension.Levels.Count - 2];
            if (lastLevel.Ordinal > 0)
            {
                // For a non-root level, the dimension that ends at that level type is looked up on
                // the data source, and its last level becomes the target.
                IDimension containingDimension = parFunc.ParentDataSource.FindUnrealDimension(((ILevelExpression)lastLevel).ParentDimension, lastLevel.LevelType);
                lastLevel = containingDimension.LastLevel;
            }
            ancFunc.Parameters["Level Expression"].Assign(lastLevel);

            return MemberExpresionTranslator.ApplyAncestorFunction(ancFunc, baseColumn, tData);
        }

        /// <summary>
        /// Builds a subquery column that aggregates the base table with Min or Max. Only time
        /// dimensions are accepted.
        /// </summary>
        public static SqlColumn ApplyFirstLastMemberFunction(IMemberFunction memberFunc, SqlColumn baseColumn, ITranslationData tData, ColumnAggregation aggregation)
        {
            if (!(((IMemberExpression)memberFunc).ParentDimension is ITimeDimension))
            {
                throw new System.InvalidOperationException("member dimension is not a time dimension.");
            }


            // The base table is nested twice, and a GUID-named column is appended as the last
            // column with the requested aggregation.
            SqlTable nTable = tData.GetBaseTable();
            nTable = SqlTable.NestTable(nTable);
            nTable = SqlTable.NestTable(nTable);
            nTable.Columns.Add(new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), null, baseColumn.Level));
            nTable.Columns.Last.Aggregation = aggregation;

            // The nested table itself becomes the column's expression, and the column's Level is
            // the function's own level.
            return new SqlColumn(Helpers.GetQualifiedName(Guid.NewGuid().ToString()), null, baseColumn.Level) { NumericExpression = nTable, Level = ((IMemberExpression)memberFunc).ParentLevel };
        }
        #endregion

        #region Member Translations
        /// <summary>
        /// Turns a concrete member into a constant column at the member's level. The kind of
        /// constant depends on the dimension.
        /// </summary>
        public static SqlColumn ApplyMember(IMember member, SqlColumn baseColumn, ITranslationData tData)
        {
            SqlColumn c = baseColumn.Clone(baseColumn.Table);

            // A time dimension with date-time members gets one constant per available part,
            // combined into a timestamp. Date parts count only when positive, and time parts count
            // when non-negative.
            if ((((IMemberExpression)member).ParentDimension is ITimeDimension) && ((((IMemberExpression)member).ParentDimension as ITimeDimension).HasDateTimeMembers))
            {
                SqlColumnCollection datetimeCols = new SqlColumnCollection();
                if (member.DateTimeInfo.Year > 0)
                {
                    datetimeCols.Add(SqlColumn.GetConstantColumn((((IMemberExpression)member).ParentDimension as ITimeDimension).YearLevel, member.DateTimeInfo.Year));
                }
                if (member.DateTimeInfo.Quarter > 0)
                {
                    datetimeCols.Add(SqlColumn.GetConstantColumn((((IMemberExpression)member).ParentDimension as ITimeDimension).QuarterLevel, member.DateTimeInfo.Quarter));
                }
                if (member.DateTimeInfo.Month > 0)
                {
                    datetimeCols.Add(SqlColumn.GetConstantColumn((((IMemberExpression)member).ParentDimension as ITimeDimension).MonthLevel, member.DateTimeInfo.Month));
                }
                if (member.DateTimeInfo.Day > 0)
                {
                    datetimeCols.Add(SqlColumn.GetConstantColumn((((IMemberExpression)member).ParentDimension as ITimeDimension).DayLevel, member.DateTimeInfo.Day));
                }
                if (member.DateTimeInfo.Hour >= 0)
                {
                    datetimeCols.Add(SqlColumn.GetConstantColumn((((IMemberExpression)member).ParentDimension as ITimeDimension).HourLevel, member.DateTimeInfo.Hour));
                }
                if (member.DateTimeInfo.Minute >= 0)
                {
                    datetimeCols.Add(SqlColumn.GetConstantColumn((((IMemberExpression)member).ParentDimension as ITimeDimension).MinuteLevel, member.DateTimeInfo.Minute));
                }
                if (member.DateTimeInfo.Second >= 0)
                {
                    datetimeCols.Add(SqlColumn.GetConstantColumn((((IMemberExpression)member).ParentDimension as ITimeDimension).SecondLevel, member.DateTimeInfo.Second));
                }
                c.NumericExpression = SqlColumn.GetTimeStampColumn(datetimeCols);
            }
            else if (((IMemberExpression)member).ParentDimension.IsNumeric)
            {
                c.NumericExpression = SqlColumn.GetConstantColumn(((IMemberExpression)member).ParentDimension.LastLevel, double.Parse(((IAssignable)member).Name));
            }
            else if (((IMemberExpression)member).ParentDimension is ITimeDimension)
            {
                c.NumericExpression = SqlColumn.GetConstantColumn(((IMemberExpression)member).ParentDimension.LastLevel, int.Parse(((IAssignable)member).Name));
            }
            else
            {
                // Any other dimension uses the name itself as a string constant.
                c.NumericExpression = SqlColumn.GetConstantColumn(((IMemberExpression)member).ParentDimension.LastLevel, ((IAssignable)member).Name);
            }
            c.Level = ((IMemberExpression)member).ParentLevel;
            return c;
        }

        /// <summary>
        /// Replaces the dimension's columns in a clone of the table with a single timestamp column
        /// and reports that column's key. The timestamp is built from the level columns when there
        /// are any, and otherwise derived from the full timestamp column.
        /// </summary>
        public static SqlTable ApplyCurrentFunction(CurrentFunction curFunc, SqlTable table, ITranslationData tData, out string key)
        {
            SqlTable newTable = table.Clone();

            SqlColumn fullTsColumn = null;
            SqlColumnCollection levelColumns = new SqlColumnCollection();

            // Columns are split by ordinal. Level 0 is the full timestamp, and if several exist,
            // the last one found is kept. Higher ordinals are level columns.
            for (int i = 0; i < newTable.Columns.Count; i++)
            {
                SqlColumn column = newTable.Columns[i];
                if ((column.Level != null) && ((IDimension)((ILevelExpression)column.Level).ParentDimension == curFunc.ParentDimension))
                {
                    if (column.Level.Ordinal == 0)
                    {
                        fullTsColumn = column;
                    }
                    else
                    {
                        levelColumns.Add(column);
                    }
                }
            }
            // The table must hold at least one column of the dimension, either the full timestamp
            // or a level column.
            if ((fullTsColumn == null) && (levelColumns.Count == 0))
            {
                throw new System.InvalidOperationException("Cannot apply current function.  No timestamp or level columns found.");
            }

            // When level columns exist, the dimension's columns are removed, and one timestamp
            // column combining those level columns is added in their place.
            if (levelColumns.Count > 0)
            {
                newTable.Columns.RemoveDimension(curFunc.ParentDimension);
                SqlColumn cTs = SqlColumn.GetTimeStampColumn(levelColumns);
                newTable.Columns.Add(cTs);
                key = cTs.Key.ToString();
            }
            else
            {
                // Otherwise the depth to split into is the deepest hierarchy level in the table.
                // When that is null or the timestamp level itself, the dimension's last level is
                // used.
                ILevel last = newTable.Columns.FindDeepestHierarchyLevel(curFunc.ParentDimension);
                if ((last == null) || (last.Ordinal == 0))
                {
                    last = curFunc.ParentDimension.LastLevel;
                }
                // AddTimeLevelColumns finds fullTsColumn in newTable by its key, so this call must
                // come before RemoveDimension, and cTs is added only after the removal.
                levelColumns = MemberExpresionTranslator.AddTimeLevelColumns(newTable, last, fullTsColumn.Key.ToString());
                SqlColumn cTs = SqlColumn.GetTimeStampColumn(levelColumns);
                newTable.Columns.RemoveDimension(curFunc.ParentDimension);
                newTable.Columns.Add(cTs);
                key = cTs.Key.ToString();
            }

            return newTable;
        }

        /// <summary>
        /// Table form of the relative function. It translates the inner expression, then adds a
        /// Relative modifier to the resulting column. The out key is the inner expression's key.
        /// </summary>
        public static SqlTable ApplyRelativeFunction(RelativeFunction relFunc, SqlTable table, ITranslationData tData, out string key)
        {
            IMemberExpression memberExpression = (IMemberExpression) relFunc.Parameters["Member Expression"].Value.AsIAssignable;
            StaticNumber number = (StaticNumber) relFunc.Parameters["Member Count"].Value.AsIAssignable;

            SqlTable newTable = MemberExpresionTranslator.ApplyMemberExpression(memberExpression, table, tData, out key);

            SqlColumn c = newTable.Columns[key];
            // A column that already carries a modifier or an expression is wrapped by nesting the
            // table. The new modifier then applies to the outer column, which is found again by
            // the same key.
            if ((c.DateTimeModifiers.Count > 0) || (c.NumericExpression != null))
            {
                newTable = SqlTable.NestTable(newTable);
                c = newTable.Columns[c.Key.ToString()];
            }

            DateTimeModifier newModifier = new DateTimeModifier(DateTimeModifierType.Relative);
            newModifier.ParamLevel = memberExpression.ParentDimension.LastLevel;
            newModifier.ParamDistance = (int)number;

            c.DateTimeModifiers.Add(newModifier);

            return newTable;
        }

        /// <summary>
        /// Same steps as the relative function, but with a ParallelPeriod modifier at the
        /// function's TimeLevel.
        /// </summary>
        public static SqlTable ApplyParallelPeriodFunction(ParallelPeriodFunction parFunc, SqlTable table, ITranslationData tData, out string key)
        {
            IMemberExpression memberExpression = (IMemberExpression)parFunc.Parameters["Time Period"].Value.AsIAssignable;
            ILevel lastLevel = parFunc.TimeLevel;
            StaticNumber number = (StaticNumber)parFunc.Parameters["Time Period Count"].Value.AsIAssignable;

            SqlTable newTable = MemberExpresionTranslator.ApplyMemberExpression(memberExpression, table, tData, out key);

            SqlColumn c = newTable.Columns[key];
            if ((c.DateTimeModifiers.Count > 0) || (c.NumericExpression != null))
            {
                newTable = SqlTable.NestTable(newTable);
                c = newTable.Columns[c.Key.ToString()];
            }

            DateTimeModifier newModifier = new DateTimeModifier(DateTimeModifierType.ParallelPeriod);
            newModifier.ParamLevel = lastLevel;
            newModifier.ParamDistance = (int)number;

            c.DateTimeModifiers.Add(newModifier);

            return newTable;
        }

        /// <summary>
        /// Table form of the ancestor function. It translates the inner expression, splits its
        /// column into level columns up to the target level, and swaps the dimension's columns for
        /// one new timestamp built from those parts.
        /// </summary>
        public static SqlTable ApplyAncestorFunction(AncestorFunction ancFunc, SqlTable table, ITranslationData tData, out string key)
        {
            IMemberExpression me;
            IAssignable asn= ancFunc.Parameters["Member Expression"].Value.AsIAssignable;
            if (asn is IMemberExpression)
            {
                me = asn as IMemberExpression;
            }
            else if (asn is IDimension)
            {
                me = new CurrentFunction((asn as IDimension).LastLevel);
            }
            else
            {
                throw new System.InvalidOperationException(asn.GetType().FullName);
            }
            ILevel lastLevel = (ILevel)ancFunc.Parameters["Level Expression"].Value.AsIAssignable;

            SqlTable newTable = MemberExpresionTranslator.ApplyMemberExpression(me, table, tData, out key);

            SqlColumn c = newTable.Columns[key];
            // As in the relative function, an already derived column is wrapped in a nested table
            // before it is split.
            if ((c.DateTimeModifiers.Count > 0) || (c.NumericExpression != null))
            {
                newTable = SqlTable.NestTable(newTable);
                c = newTable.Columns[key];
            }

            // Ordinal 0 means the full timestamp level, so the dimension's last level is used. Any
            // other ordinal picks the level at the same position in the function's dimension, and
            // an ordinal past its level count throws.
            ILevel level;
            if (lastLevel.Ordinal == 0)
            {
                level = ancFunc.ParentDimension.LastLevel;
            }
            else if (lastLevel.Ordinal < ancFunc.ParentDimension.Levels.Count)
            {
                level = ancFunc.ParentDimension.Levels[lastLevel.Ordinal];
            }
            else
            {
                throw new System.InvalidOperationException("Dimension '" + ancFunc.ParentDimension.Caption + "' not found in query.");
            }
            // For example, a target of ordinal 2 adds level columns for ordinals 1 and 2 read from
            // c. Those columns become the new timestamp, and key is updated to it.
            SqlColumnCollection levels = AddTimeLevelColumns(newTable, level, c.Key.ToString());
            c = SqlColumn.GetTimeStampColumn(levels);

            newTable.Columns.RemoveDimension(ancFunc.ParentDimension);

            newTable.Columns.Add(c);
            key = c.Key.ToString();

            return newTable;
        }

        /// <summary>
        /// Same parent-to-ancestor mapping as the column version, delegated to the table form of
        /// ApplyAncestorFunction.
        /// </summary>
        public static SqlTable ApplyParentFunction(ParentFunction parFunc, SqlTable table, ITranslationData tData, out string key)
        {
            AncestorFunction ancFunc = new AncestorFunction();
            ancFunc.Parameters["Member Expression"].Assign(parFunc.Parameters["Member Expression"].Value.AsIAssignable);
            ILevel lastLevel = parFunc.ParentDimension.Levels[parFunc.ParentDimension.Levels.Count - 2];
            if (lastLevel.Ordinal > 0)
            {
                IDimension containingDimension = parFunc.ParentDataSource.FindUnrealDimension(((ILevelExpression)lastLevel).ParentDimension, lastLevel.LevelType);
                lastLevel = containingDimension.LastLevel;
            }
            ancFunc.Parameters["Level Expression"].Assign(lastLevel);

            return MemberExpresionTranslator.ApplyAncestorFunction(ancFunc, table, tData, out key);
        }

        /// <summary>
        /// Joins the input table to a subquery that finds the Min or Max timestamp of the dimension
        /// in the base table. It returns the nested join, with key pointing at the current-member
        /// timestamp column.
        /// </summary>
        public static SqlTable ApplyFirstLastMemberFunction(IMemberFunction memberFunc, SqlTable table, ITranslationData tData, ColumnAggregation aggregation, out string key)
        {
            if (!(((IMemberExpression)memberFunc).ParentDimension is ITimeDimension))
            {
                throw new System.InvalidOperationException("member dimension is not a time dimension.");
            }

            SqlTable newTable = tData.GetBaseTable();
            newTable = SqlTable.NestTable(newTable);
            newTable = SqlTable.NestTable(newTable);
            newTable.Name = Helpers.GetQualifiedName(Guid.NewGuid().ToString());


            SqlColumnCollection levelColumns = new SqlColumnCollection();
            // Each level from ordinal 1 is added to the subquery, then collected and removed
            // again. As a result, the level columns appear only inside the timestamp expression
            // added next.
            for (int i = 1; i < ((IMemberExpression)memberFunc).ParentDimension.Levels.Count; i++)
            {
                ILevel lvl = ((IMemberExpression)memberFunc).ParentDimension.Levels[i];
                Helpers.AddLevelColumn(lvl, newTable, ((IAssignable)lvl).UniqueID, tData);
                levelColumns.Add(newTable.Columns[((IAssignable)lvl).UniqueID]);
                newTable.Columns.Remove(((IAssignable)lvl).UniqueID);
            }
            SqlColumn cTs = SqlColumn.GetTimeStampColumn(levelColumns);
            newTable.Columns.Add(cTs);

            // The aggregation is set on the timestamp one nesting level up. The lookup by key
            // relies on NestTable keeping column keys, and the next nesting exposes the aggregated
            // value as a plain column.
            newTable = SqlTable.NestTable(newTable);
            cTs = newTable.Columns[cTs.Key.ToString()];
            cTs.Aggregation = aggregation;

            newTable = SqlTable.NestTable(newTable);
            cTs = newTable.Columns[cTs.Key.ToString()];


            // A current-member translation of the same dimension over the input table provides the
            // left side of the join, along with the out key.
            CurrentFunction cf = new CurrentFunction();
            cf.Parameters[0].Assign(((IMemberExpression)memberFunc).ParentDimension);

            SqlTable baseTable2 = MemberExpresionTranslator.ApplyCurrentFunction(cf, table, tData, out key);
            baseTable2 = SqlTable.NestTable(baseTable2);

            SqlColumn baseCol = baseTable2.Columns[key];
            SqlColumn rightCol = newTable.Columns.Last;

            // The join matches the current timestamp to the subquery's last column, its aggregated
            // timestamp, by equality.
            SqlTableJoinInfo joinInfo = new SqlTableJoinInfo(newTable);
            joinInfo.JoinLeftColumns.Add(baseCol);
            joinInfo.JoinRightColumns.Add(rightCol);
            joinInfo.ComparisonOperators.Add(ComparisonOperator.EqualTo);
            baseTable2.JoinInfo.Add(newTable, joinInfo);

            baseTable2 = SqlTable.NestTable(baseTable2);

            return baseTable2;
        }

        /// <summary>
        /// Table form of ApplyMember. It builds a timestamp whose year, quarter, month and day
        /// parts are fixed to the member's values. It throws for a member outside a time dimension
        /// or without date info.
        /// </summary>
        public static SqlTable ApplyMember(IMember member, SqlTable table, ITranslationData tData, out string key)
        {
            if (!(((IMemberExpression)member).ParentDimension is ITimeDimension))
            {
                throw new System.InvalidOperationException("member dimension is not a time dimension.");
            }
            if (!member.HasDateTimeInfo)
            {
                throw new System.InvalidOperationException("member does not have datetime information.");
            }

            SqlTable newTable = table.Clone();


            SqlColumnCollection levelColumns = new SqlColumnCollection();
            // One column is made per level from ordinal 1 to the member's own level.
            for (int i = 1; i <= ((IMemberExpression)member).ParentLevel.Ordinal; i++)
            {
                ILevel lvl = ((ILevelExpression)((IMemberExpression)member).ParentLevel).ParentDimension.Levels[i];
                // The column is searched in the input table by level type on the base column. If
                // it is absent, it is added to newTable under the level's UniqueID.
                SqlColumn c = table.Columns.FindByLevelType(((ILevelExpression)lvl).ParentDimension.BaseColumn, lvl.LevelType);
                if (c == null)
                {
                    Helpers.AddLevelColumn(lvl, newTable, ((IAssignable)lvl).UniqueID, tData);
                    c = newTable.Columns[((IAssignable)lvl).UniqueID];
                }
                // The clone is bound to newTable's FROM table before it is fixed to a constant, so
                // the found column is not changed.
                c = c.Clone(newTable.FromTable);
                // Only positive year, quarter, month and day values become constants. For example,
                // a month member of 2021 Q1 M2 turns three level columns into the constants 2021,
                // 1 and 2. Hour and finer levels stay as table columns.
                if ((c.Level.LevelType == LevelTypes.Time_Years) && (member.DateTimeInfo.Year > 0))
                {
                    c.IsConstant = true;
                    c.ConstantValue = member.DateTimeInfo.Year;
                }
                else if ((c.Level.LevelType == LevelTypes.Time_Quarters) && (member.DateTimeInfo.Quarter > 0))
                {
                    c.IsConstant = true;
                    c.ConstantValue = member.DateTimeInfo.Quarter;
                }
                else if ((c.Level.LevelType == LevelTypes.Time_Months) && (member.DateTimeInfo.Month > 0))
                {
                    c.IsConstant = true;
                    c.ConstantValue = member.DateTimeInfo.Month;
                }
                else if ((c.Level.LevelType == LevelTypes.Time_Days) && (member.DateTimeInfo.Day > 0))
                {
                    c.IsConstant = true;
                    c.ConstantValue = member.DateTimeInfo.Day;
                }
                levelColumns.Add(c);
            }

            // The timestamp gets a new GUID key, which is also returned as key.
            SqlColumn c0 = SqlColumn.GetTimeStampColumn(levelColumns);
            key = Guid.NewGuid().ToString();
            c0.Key = key;

            newTable.Columns.Add(c0);

            return newTable;
        }

        /// <summary>
        /// Dispatches a member expression to the matching table-form Apply method. The function
        /// types are tested before plain members, and an unmatched type throws with its ToString
        /// text.
        /// </summary>
        public static SqlTable ApplyMemberExpression(IMemberExpression memberExpression, SqlTable table, ITranslationData tData, out string key)
        {
            SqlTable newTable;
            if (memberExpression is CurrentFunction)
            {
                newTable = MemberExpresionTranslator.ApplyCurrentFunction(memberExpression as CurrentFunction, table, tData, out key);
            }
            else if (memberExpression is RelativeFunction)
            {
                newTable = MemberExpresionTranslator.ApplyRelativeFunction(memberExpression as RelativeFunction, table, tData, out key);
            }
            else if (memberExpression is ParallelPeriodFunction)
            {
                newTable = MemberExpresionTranslator.ApplyParallelPeriodFunction(memberExpression as ParallelPeriodFunction, table, tData, out key);
            }
            else if (memberExpression is AncestorFunction)
            {
                newTable = MemberExpresionTranslator.ApplyAncestorFunction(memberExpression as AncestorFunction, table, tData, out key);
            }
            else if (memberExpression is ParentFunction)
            {
                newTable = MemberExpresionTranslator.ApplyParentFunction(memberExpression as ParentFunction, table, tData, out key);
            }
            else if (memberExpression is NowFunction)
            {
                // Now is handled as a concrete date-time member built from tData.Now in the given
                // time dimension.
                NowFunction nowFunc = memberExpression as NowFunction;
                Data.Time.ITimeDimension timeDimension = nowFunc.Parameters[0].Value.AsIAssignable as Data.Time.ITimeDimension;
                newTable = MemberExpresionTranslator.ApplyMember(Data.Member.CreateDateTimeMember(nowFunc.ParentDataSource, timeDimension, tData.Now), table, tData, out key);
            }
            else if (memberExpression is FirstMemberFunction)
            {
                // First and last use the dimension's stored member when it has one. Otherwise they
                // fall back to a Min or Max subquery over the data.
                if(memberExpression.ParentDimension.FirstMember!=null)
                {
                    newTable = MemberExpresionTranslator.ApplyMember(memberExpression.ParentDimension.FirstMember, table, tData, out key);
                }
                else
                {
                    newTable = MemberExpresionTranslator.ApplyFirstLastMemberFunction(memberExpression as FirstMemberFunction, table, tData, ColumnAggregation.Min, out key);
                }
            }
            else if (memberExpression is LastMemberFunction)
            {
                if(memberExpression.ParentDimension.LastMember!=null)
                {
                    newTable = MemberExpresionTranslator.ApplyMember(memberExpression.ParentDimension.LastMember, table, tData, out key);
                }
                else
                {
                    newTable = MemberExpresionTranslator.ApplyFirstLastMemberFunction(memberExpression as LastMemberFunction, table, tData, ColumnAggregation.Max, out key);
                }
            }
            else if (memberExpression is IMember)
            {
                newTable = MemberExpresionTranslator.ApplyMember(memberExpression as IMember, table, tData, out key);
            }
            else
            {
                throw new System.InvalidOperationException(memberExpression.ToString());
            }


            return newTable;
        }

        /// <summary>
        /// Column-form counterpart of the table dispatcher, with the same order of checks and the
        /// same fallbacks for Now, First and Last.
        /// </summary>
        public static SqlColumn ApplyMemberExpression(IMemberExpression memberExpression, SqlColumn baseColumn, ITranslationData tData)
        {
            SqlColumn newCol;
            if (memberExpression is CurrentFunction)
            {
                newCol = MemberExpresionTranslator.ApplyCurrentFunction(memberExpression as CurrentFunction, baseColumn, tData);
            }
            else if (memberExpression is RelativeFunction)
            {
                newCol = MemberExpresionTranslator.ApplyRelativeFunction(memberExpression as RelativeFunction, baseColumn, tData);
            }
            else if (memberExpression is ParallelPeriodFunction)
            {
                newCol = MemberExpresionTranslator.ApplyParallelPeriodFunction(memberExpression as ParallelPeriodFunction, baseColumn, tData);
            }
            else if (memberExpression is AncestorFunction)
            {
                newCol = MemberExpresionTranslator.ApplyAncestorFunction(memberExpression as AncestorFunction, baseColumn, tData);
            }
            else if (memberExpression is ParentFunction)
            {
                newCol = MemberExpresionTranslator.ApplyParentFunction(memberExpression as ParentFunction, baseColumn, tData);
            }
            else if (memberExpression is NowFunction)
            {
                NowFunction nowFunc = memberExpression as NowFunction;
                Data.Time.ITimeDimension timeDimension = nowFunc.Parameters[0].Value.AsIAssignable as Data.Time.ITimeDimension;
                newCol = MemberExpresionTranslator.ApplyMember(Data.Member.CreateDateTimeMember(nowFunc.ParentDataSource, timeDimension, tData.Now), baseColumn, tData);
            }
            else if (memberExpression is FirstMemberFunction)
            {
                if(memberExpression.ParentDimension.FirstMember!=null)
                {
                    newCol = MemberExpresionTranslator.ApplyMember(memberExpression.ParentDimension.FirstMember, baseColumn, tData);
                }
                else
                {
                    newCol = MemberExpresionTranslator.ApplyFirstLastMemberFunction(memberExpression as FirstMemberFunction, baseColumn, tData, ColumnAggregation.Min);
                }
            }
            else if (memberExpression is LastMemberFunction)
            {
                if(memberExpression.ParentDimension.LastMember!=null)
                {
                    newCol = MemberExpresionTranslator.ApplyMember(memberExpression.ParentDimension.LastMember, baseColumn, tData);
                }
                else
                {
                    newCol = MemberExpresionTranslator.ApplyFirstLastMemberFunction(memberExpression as LastMemberFunction, baseColumn, tData, ColumnAggregation.Max);
                }
            }
            else if (memberExpression is IMember)
            {
                newCol = MemberExpresionTranslator.ApplyMember(memberExpression as IMember, baseColumn, tData);
            }
            else
            {
                throw new System.InvalidOperationException(memberExpression.ToString());
            }
            return newCol;
        }
        #endregion

        #endregion

        #region Members, Dimensions and Sorting

        /// <summary>
        /// Returns the assignable unchanged. correctDimension is not read.
        /// </summary>
        public static IAssignable FixDimensionality(IAssignable assignable, IDimension correctDimension)
        {
            return assignable;
        }

        /// <summary>
        /// Chooses the level to work at for a dimension. For a real time dimension with date-time
        /// members, it returns the deepest level found on related non-real dimensions in the table
        /// columns and the background slicers. Any other dimension gets its last level.
        /// </summary>
        public static ILevel GetValidLevel(IDimension dimension, SqlTable baseTable, ScopeInfoCollection background)
        {
            if (dimension == null) throw new ArgumentNullException("dimension");
            // A null background is treated as an empty collection, so only the table columns
            // count.
            if (background == null) background = new ScopeInfoCollection();

            if (dimension is ITimeDimension && (dimension as ITimeDimension).HasDateTimeMembers && dimension.IsRealDimension)
            {
                ILevel lvl1 = null;
                for (int i = 0; i < baseTable.Columns.Count; i++)
                {
                    SqlColumn column = baseTable.Columns[i];
                    // A column counts when its level's dimension shares this dimension's base
                    // column but is not itself real. The highest ordinal seen wins.
                    if ((column.Level != null)
                        && ((ILevelExpression)column.Level).ParentDimension.BaseColumn == dimension.BaseColumn
                        && !((ILevelExpression)column.Level).ParentDimension.IsRealDimension)
                    {
                        if (lvl1 == null || lvl1.Ordinal < column.Level.Ordinal)
                        {
                            lvl1 = column.Level;
                        }
                    }
                }
                for (int i = 0; i < background.Count; i++)
                {
                    ScopeInfo info = background[i];
                    // Slicers are compared by the ordinal of their dimensionality's last level.
                    // For example, column levels 1 and 3 plus a slicer ending at 2 give the level
                    // with ordinal 3.
                    if (info.Slicer.Dimensionality.BaseColumn == dimension.BaseColumn
                        && !info.Slicer.Dimensionality.IsRealDimension)
                    {
                        if (lvl1 == null || lvl1.Ordinal < info.Slicer.Dimensionality.LastLevel.Ordinal)
                        {
                            lvl1 = info.Slicer.Dimensionality.LastLevel;
                        }
                    }
                }
                // When neither the columns nor the slicers match, lvl1 stays null and null is
                // returned.
                return lvl1;
            }
            return dimension.LastLevel;
        }
        #endregion
    }
}
