using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using System;

namespace Prism.Libraries.QuestionComposition.Management
{
    /// <summary>
    /// Two-way table between the names used in formulas and the objects that evaluate them. The
    /// constants are the spellings that GetInstance accepts and that GetFromInstance returns. A
    /// public const is copied into every assembly that references it when that assembly is
    /// compiled. Changing a value therefore needs those assemblies rebuilt, or they keep the old
    /// spelling.
    /// </summary>
    public sealed class FunctionNames
    {
        /// <summary>
        /// Absolute value function.
        /// Syntax: Abs(argument)
        /// </summary>
        public const string ABSOLUTE_VALUE = "Abs";

        /// <summary>
        /// Acos function.
        /// Syntax: ACos(argument)
        /// </summary>
        public const string ACOS = "ACos";

        /// <summary>
        /// Acosh function.
        /// Syntax: ACosH(argument)
        /// </summary>
        public const string ACOSH = "ACosH";

        /// <summary>
        /// Asin function.
        /// Syntax: ASin(argument)
        /// </summary>
        public const string ASIN = "ASin";

        /// <summary>
        /// Asinh function.
        /// Syntax: ASinH(argument)
        /// </summary>
        public const string ASINH = "ASinH";

        /// <summary>
        /// Atan function.
        /// Syntax: ATan(argument)
        /// </summary>
        public const string ATAN = "ATan";

        /// <summary>
        /// Atanh function.
        /// Syntax: ATanH(argument)
        /// </summary>
        public const string ATANH = "ATanH";

        /// <summary>
        /// Average function.
        /// Syntax: Avg(argument1, argument2, argument3 [,argumentN])
        /// </summary>
        public const string AVG = "Avg";

        /// <summary>
        /// Determine the average of all members from the start of the hierarchy until the current member of the hierarchy of
        /// the specified member.
        /// Syntax: AvgTD(member [, hierarchy])
        /// </summary>
        public const string AVG_TD = "AvgTD";

        /// <summary>
        /// Determine the average of all members from the start of the hierarchy until the last member of the hierarchy
        /// member the specified member
        /// Syntax: AvgYTD(member [, hierarchy])
        /// </summary>
        public const string AVG_YTD = "AvgYTD";

        /// <summary>
        /// Determine the average of all previous members from the members at the start of the level quarter until current member of the hierarchy of
        /// the specified member.
        /// Syntax: AvgQTD(member [, hierarchy])
        /// </summary>
        public const string AVG_QTD = "AvgQTD";

        /// <summary>
        /// Determine the average of all previous members from the members at the start of the level month until current member of the hierarchy of
        /// the specified member.
        /// Syntax: AvgMTD(member [, hierarchy])
        /// </summary>
        public const string AVG_MTD = "AvgMTD";

        /// <summary>
        /// Determine the average of all previous members from the members at the start of the level day until current member of the hierarchy of
        /// the specified member.
        /// Syntax: AvgDTD(member [, hierarchy])
        /// </summary>
        public const string AVG_DTD = "AvgDTD";

        /// <summary>
        /// Determine the average of all previous members from the members at the start of the level hour until current member of the hierarchy of
        /// the specified member.
        /// Syntax: AvgHTD(member [, hierarchy])
        /// </summary>
        public const string AVG_HTD = "AvgHTD";

        /// <summary>
        /// Determine the average of all previous members from the members at the start of the level minute until current member of the hierarchy of
        /// the specified member.
        /// Syntax: AvgMNTD(member [, hierarchy])
        /// </summary>
        public const string AVG_MNTD = "AvgMNTD";

        /// <summary>
        /// Determine the average of all previous members from the start of the hierarchy of 
        /// the specified member.
        /// Syntax: AvgParentTD(member [, hierarchy])
        /// </summary>
        public const string AVG_PARENTTD = "AvgParentTD";

        /// <summary>
        /// COS function.
        /// Syntax: Cos(argument)
        /// </summary>
        public const string COS = "Cos";

        /// <summary>
        /// Contribution function.
        /// Syntax: Contribution(expression1, expression2)
        /// </summary>
        public const string CONTRIBUTION = "Contribution";

        /// <summary>
        /// Growth function.
        /// Syntax: Growth(member, quantifier, sourceUniverseId, sourceMembers [, hierarchy])
        /// </summary>
        public const string GROWTH = "Growth";

        /// <summary>
        ///  Determines the growth rate of the current member from the prior member. 
        /// Syntax: GrowthRate(QuestionId, UniverseId, ElementName, HierarchyName)
        /// </summary>
        public const string GROWTHRATE = "GrowthRate";

        /// <summary>
        ///  Determines the median value of a selected question.
        /// Syntax: Median(QuestionId, UniverseId, ElementName, HierarchyName)
        /// </summary>
        public const string MEDIAN = "Median";

        /// <summary>
        /// Determines the rank value of a selected question.
        /// Syntax: Rank(QuestionId, UniverseId, ElementName, HierarchyName)
        /// </summary>
        public const string RANK = "Rank";

        /// <summary>
        /// GrowthParallelPeriod function.
        /// Function syntax: GrowthParallelPeriod(QuestionId, UniverseId, ElementName, HierarchyName)
        /// </summary>
        public const string GROWTH_PARALLEL_PERIOD = "GrowthParallelPeriod";
        /// <summary>
        /// Count function.
        /// Syntax: Count(member, sourceUniverseId, sourceMembers [, hierarchy])
        /// </summary>
        public const string COUNT = "Count";

        /// <summary>
        /// Count number of repeated occurrences.
        /// Syntax: DupCount(expression)
        /// </summary>
        public const string COUNT_DUP = "DupCount";

        /// <summary>
        /// Determine the distinct count of the expression specified.
        /// Syntax: DistinctCount(expression [, targetParameter], spanConcept, spanElement [, spanHierarchy])
        /// </summary>
        public const string DISTINCT_COUNT = "DistinctCount";

        /// <summary>
        /// Difference of expression1 with its immediate predecessor, based on the span parameters.
        /// Syntax: DiffParallel(expression1)
        /// </summary>
        public const string DIFFERENCE_PARALLEL_PERIOD="DiffParallel";

        /// <summary>
        /// Difference (percent change) of expression1 with its immediate predecessor, based on the span parameters.
        /// Syntax: DiffParallelP(expression1)
        /// </summary>
        public const string DIFFERENCE_PARALLEL_PERIOD_PERCENT = "DiffParallelP";

        /// <summary>
        /// Difference of expression1 of a selected period with its predecessor, based on the span parameters.
        /// Syntax: DiffPrior(expression1)
        /// </summary>
        public const string DIFFERENCE_PRIOR_PERIOD = "DiffPrior";

        /// <summary>
        /// Difference (percent change) of expression1 with its immediate predecessor, based on the span parameters.
        /// Syntax: DiffPriorP(expression1)
        /// </summary>
        public const string DIFFERENCE_PRIOR_PERIOD_PERCENT = "DiffPriorP";

        /// <summary>
        /// Linear Trend function
        /// </summary>
        public const string LINEAR_TREND = "LTrend";

        /// <summary>
        /// Log function.
        /// Syntax: Log(argument) 
        /// </summary>
        public const string LOG = "Log";

        /// <summary>
        /// Log10 function.
        /// Syntax: Log10(argument)
        /// </summary>
        public const string LOG10 = "Log10";

        /// <summary>
        /// MAX function.
        /// Syntax: Max(argument1, argument2, argumentN [,argumentN])
        /// </summary>
        public const string MAX = "Max";

        /// <summary>
        /// MIN function.
        /// Syntax:  Min(argument1, argument2, argument3 [,argumentN])
        /// </summary>
        public const string MIN = "Min";

        /// <summary>
        /// Average for the selected period.
        /// Syntax: AvgRP([Expression1, Period])
        /// </summary>
        public const string ROLLING_PERIOD_AVG = "AvgRP";

        /// <summary>
        /// Sum for the selected period.
        /// Syntax: SumRP([Expression1, Period])
        /// </summary>
        public const string ROLLING_PERIOD_SUM = "SumRP";

        /// <summary>
        /// Rolling sum for the previous x and future y periods.
        /// Syntax: RPSum(expression [,startPeriodOffsetexpression, endPeriodOffsetexpression])
        /// </summary>
        public const string ROLLING_SUM = "RPSum";

        /// <summary>
        /// Rolling average for the previous x and future y periods.
        /// Syntax: RPAvg(expression [,startPeriodOffsetexpression, endPeriodOffsetexpression])
        /// </summary>
        public const string ROLLING_AVG = "RPAvg";

        /// <summary>
        /// SIN function.
        /// Syntax: SIN(argument)
        /// </summary>
        public const string SIN = "Sin";

        /// <summary>
        /// SUM function.
        /// Syntax: SUM(argument1, argument2, argument3 [,argumentN])
        /// </summary>
        public const string SUM = "Sum";

        /// <summary>
        /// Conditional Aggregation function.
        /// Syntax: CondAgg([if Statement] , [then Statement], else [Statement])
        /// </summary>
        public const string CONDITIONAL_AGG = "CondAgg";

        /// <summary>
        /// Determine the sum of all members from the start of the hierarchy until the current member of the hierarchy of
        /// the specified member.
        /// Syntax: SumTD(member [, hierarchy])
        /// </summary>
        public const string SUM_TD = "SumTD";

        /// <summary>
        /// Determine the sum of all members from the start of the hierarchy until the last member of the hierarchy
        /// member the specified member
        /// Syntax: SumYTD(member [, hierarchy])
        /// </summary>
        public const string SUM_YTD = "SumYTD";

        /// <summary>
        /// Determine the sum of all previous members from the members at the start of the level quarter until current member of the hierarchy of
        /// the specified member.
        /// Syntax: SumQTD(member [, hierarchy])
        /// </summary>
        public const string SUM_QTD = "SumQTD";

        /// <summary>
        /// Determine the sum of all previous members from the members at the start of the level month until current member of the hierarchy of
        /// the specified member.
        /// Syntax: SumMTD(member [, hierarchy])
        /// </summary>
        public const string SUM_MTD = "SumMTD";

        /// <summary>
        /// Determine the sum of all previous members from the members at the start of the level day until current member of the hierarchy of
        /// the specified member.
        /// Syntax: SumDTD(member [, hierarchy])
        /// </summary>
        public const string SUM_DTD = "SumDTD";

        /// <summary>
        /// Determine the sum of all previous members from the members at the start of the level hour until current member of the hierarchy of
        /// the specified member.
        /// Syntax: SumHTD(member [, hierarchy])
        /// </summary>
        public const string SUM_HTD = "SumHTD";

        /// <summary>
        /// Determine the sum of all previous members from the members at the start of the level minute until current member of the hierarchy of
        /// the specified member.
        /// Syntax: SumMNTD(member [, hierarchy])
        /// </summary>
        public const string SUM_MNTD = "SumMNTD";

        /// <summary>
        /// Determine the sum of all members from the start of the hierarchy until the last member of the hierarchy of the specified member.
        /// Syntax: YTDSum(member [, hierarchy])
        /// </summary>
        public const string YTD_SUM = "YTDSum";

        /// <summary>
        /// Determine the sum of all members from the start of the hierarchy until the last member of the hierarchy of the specified member.
        /// Syntax: QTDSum(member [, hierarchy])
        /// </summary>
        public const string QTD_SUM = "QTDSum";

        /// <summary>
        /// Determine the sum of all members from the start of the hierarchy until the last member of the hierarchy of the specified member.
        /// Syntax: MTDSum(member [, hierarchy])
        /// </summary>
        public const string MTD_SUM = "MTDSum";

        /// <summary>
        /// Determine the average of all members from the start of the hierarchy until the last member of the hierarchy of the specified member.
        /// Syntax: YTDAvg(member [, hierarchy])
        /// </summary>
        public const string YTD_AVG = "YTDAvg";

        /// <summary>
        /// Determine the average of all members from the start of the hierarchy until the last member of the hierarchy of the specified member.
        /// Syntax: QTDAvg(member [, hierarchy])
        /// </summary>
        public const string QTD_AVG = "QTDAvg";

        /// <summary>
        /// Determine the average of all members from the start of the hierarchy until the last member of the hierarchy of the specified member.
        /// Syntax: MTDAvg(member [, hierarchy])
        /// </summary>
        public const string MTD_AVG = "MTDAvg";

        /// <summary>
        /// TAN function.
        /// Syntax: TAN(argument)
        /// </summary>
        public const string TAN = "Tan";

        /// <summary>
        /// Subtracts an offset from a Year-type member along a certain hierarchy and returns that 
        /// member.
        /// Syntax: ParallelYear(member, newHierarchy, parallelYearOffset)
        /// </summary>
        public const string PARALLEL_YEAR = "ParallelYear";
        /// <summary>
        /// Subtracts an offset from a Quarter-type member along a certain hierarchy and returns that 
        /// member.
        /// Syntax: ParallelQuarter(member, newHierarchy, parallelQuarterOffset)
        /// </summary>
        public const string PARALLEL_QUARTER = "ParallelQuarter";

        /// <summary>
        /// Subtracts an offset from a Month-type member along a certain hierarchy and returns that 
        /// member.
        /// Syntax: ParallelMonth(member, newHierarchy, parallelMonthOffset)
        /// </summary>
        public const string PARALLEL_MONTH = "ParallelMonth";

        /// <summary>
        /// Subtracts an offset from a Day-type member along a certain hierarchy and returns that 
        /// member.
        /// Syntax: ParallelDay(member, newHierarchy, parallelDayOffset)
        /// </summary>
        public const string PARALLEL_DAY = "ParallelDay";

        /// <summary>
        /// Subtracts an offset from a Hour-type member along a certain hierarchy and returns that 
        /// member.
        /// Syntax: ParallelHour(member, newHierarchy, parallelHourOffset)
        /// </summary>
        public const string PARALLEL_HOUR = "ParallelHour";

        /// <summary>
        /// Determine the number of different time pieces between any two dates.
        /// Syntax: TimeCount(member, compareWith)
        /// </summary>
        public const string TIME_COUNT = "TimeCount";

        /// <summary>
        /// Determines the contribution to the specified year.
        /// Syntax: ContributionY(expression1 [, hierarchy])
        /// </summary>
        public const string CONTRIBUTION_TO_YEAR = "ContributionY";

        /// <summary>
        /// Determines the contribution to the quarter.
        /// Syntax: ContributionQ(expression1 [, hierarchy])
        /// </summary>
        public const string CONTRIBUTION_TO_QUARTER = "ContributionQ";

        /// <summary>
        /// Determines the contribution to the month.
        /// Syntax: ContributionM(expression1 [, hierarchy])
        /// </summary>
        public const string CONTRIBUTION_TO_MONTH = "ContributionM";

        /// <summary>
        /// Determines the contribution to the day.
        /// Syntax: ContributionD(expression1 [, hierarchy])
        /// </summary>
        public const string CONTRIBUTION_TO_DAY = "ContributionD";

        /// <summary>
        /// Determines the contribution to the hour.
        /// Syntax: ContributionH(expression1 [, hierarchy])
        /// </summary>
        public const string CONTRIBUTION_TO_HOUR = "ContributionH";

        /// <summary>
        /// Determines the contribution to the minute.
        /// Syntax: ContributionMN(expression1 [, hierarchy])
        /// </summary>
        public const string CONTRIBUTION_TO_MINUTE = "ContributionMN";

        /// <summary>
        /// Determines the contribution to the parent.
        /// Syntax: ContributionToParent(expression1 [, hierarchy])
        /// </summary>
        public const string CONTRIBUTION_TO_PARENT = "ContributionToParent";

        /// <summary>
        /// Determines the sum of the data for all years.
        /// Syntax: SumY(expression1[,hierarchy],parameter)
        /// </summary>
        public const string SUM_YEARS = "SumY";
        
        /// <summary>
        /// Determines the sum of the data for all quarters.
        /// Syntax: SumQ(expression1[,hierarchy],parameter)
        /// </summary>
        public const string SUM_QUARTERS = "SumQ";

        /// <summary>
        /// Determines the sum of the data for all months.
        /// Syntax: SumM(expression1[,hierarchy],parameter)
        /// </summary>
        public const string SUM_MONTHS = "SumM";

        /// <summary>
        /// Determines the sum of the data for all days.
        /// Syntax: SumD(expression1[,hierarchy],parameter)
        /// </summary>
        public const string SUM_DAYS = "SumD";

        /// <summary>
        /// Determines the sum of the data for all hours.
        /// Syntax: SumH(expression1[,hierarchy],parameter)
        /// </summary>
        public const string SUM_HOURS = "SumH";

        /// <summary>
        /// Determines the sum of the data for all minutes.
        /// Syntax: SumMN(expression1[,hierarchy],parameter)
        /// </summary>
        public const string SUM_MINUTES = "SumMN";

        /// <summary>
        /// Determines the sum of the data for all seconds.
        /// Syntax: SumS(expression1[,hierarchy],parameter)
        /// </summary>
        public const string SUM_SECONDS = "SumS";

        /// <summary>
        /// Determines the average of the data for all years.
        /// Syntax: AvgY(expression1[,hierarchy],parameter)
        /// </summary>
        public const string AVG_YEARS = "AvgY";
        
        /// <summary>
        /// Determines the average of the data for all quarters.
        /// Syntax: AvgQ(expression1[,hierarchy],parameter)
        /// </summary>
        public const string AVG_QUARTERS = "AvgQ";

        /// <summary>
        /// Determines the average of the data for all months.
        /// Syntax: AvgM(expression1[,hierarchy],parameter)
        /// </summary>
        public const string AVG_MONTHS = "AvgM";

        /// <summary>
        /// Determines the average of the data for all days.
        /// Syntax: AvgD(expression1[,hierarchy],parameter)
        /// </summary>
        public const string AVG_DAYS = "AvgD";

        /// <summary>
        /// Determines the average of the data for all hours.
        /// Syntax: AvgH(expression1[,hierarchy],parameter)
        /// </summary>
        public const string AVG_HOURS = "AvgH";

        /// <summary>
        /// Determines the average of the data for all minutes.
        /// Syntax: AvgMN(expression1[,hierarchy],parameter)
        /// </summary>
        public const string AVG_MINUTES = "AvgMN";

        /// <summary>
        /// Determines the average data for all seconds.
        /// Syntax: AvgS(expression1[,hierarchy],parameter)
        /// </summary>
        public const string AVG_SECONDS = "AvgS";

        /// <summary>
        /// Determines the maximum value of the data for all years.
        /// Syntax: MaxY(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MAX_YEARS = "MaxY";
        
        /// <summary>
        /// Determines the maximum value of the data for all quarters.
        /// Syntax: MaxQ(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MAX_QUARTERS = "MaxQ";

        /// <summary>
        /// Determines the maximum value of the data for all months.
        /// Syntax: MaxM(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MAX_MONTHS = "MaxM";

        /// <summary>
        /// Determines the maximum value of the data for all days.
        /// Syntax: MaxD(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MAX_DAYS = "MaxD";

        /// <summary>
        /// Determines the maximum value of the data for all hours member.
        /// Syntax: MaxH(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MAX_HOURS = "MaxH";

        /// <summary>
        /// Determines the max of the data for all minutes member.
        /// Syntax: MaxMN(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MAX_MINUTES = "MaxMN";

        /// <summary>
        /// Determines the max of the data for all seconds member.
        /// Syntax: MaxS(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MAX_SECONDS = "MaxS";

        /// <summary>
        /// Determines the minimum value of the data for all years.
        /// Syntax: MinY(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MIN_YEARS = "MinY";

        /// <summary>
        /// Determines the minimum value of the data for all quarters.
        /// Syntax: MinQ(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MIN_QUARTERS = "MinQ";

        /// <summary>
        /// Determines the minimum value of the data for all months.
        /// Syntax: MinM(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MIN_MONTHS = "MinM";

        /// <summary>
        /// Determines the minimum value of the data for all days.
        /// Syntax: MinD(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MIN_DAYS = "MinD";

        /// <summary>
        /// Determines the minimum value of the data for all hours.
        /// Syntax: MinH(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MIN_HOURS = "MinH";

        /// <summary>
        /// Determines the min of the data for all minutes.
        /// Syntax: MinMN(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MIN_MINUTES = "MinMN";

        /// <summary>
        /// Determines the min of the data for all seconds.
        /// Syntax: MinS(expression1[,hierarchy],parameter)
        /// </summary>
        public const string MIN_SECONDS = "MinS";

        /// <summary>
        /// Determines the count of the data for all years.
        /// Syntax: CountY(expression1[,hierarchy],parameter)
        /// </summary>
        public const string COUNT_YEARS = "CountY";
        
        /// <summary>
        /// Determines the count of the data for all quarters.
        /// Syntax: CountQ(expression1[,hierarchy],parameter)
        /// </summary>
        public const string COUNT_QUARTERS = "CountQ";

        /// <summary>
        /// Determines the count of the data for all months.
        /// Syntax: CountM(expression1[,hierarchy],parameter)
        /// </summary>
        public const string COUNT_MONTHS = "CountM";

        /// <summary>
        /// Determines the count of the data for all days.
        /// Syntax: CountD(expression1[,hierarchy],parameter)
        /// </summary>
        public const string COUNT_DAYS = "CountD";

        /// <summary>
        /// Determines the count of the data for all hours.
        /// Syntax: CountH(expression1[,hierarchy],parameter)
        /// </summary>
        public const string COUNT_HOURS = "CountH";

        /// <summary>
        /// Determines the count of the data for all minutes.
        /// Syntax: CountMN(expression1[,hierarchy],parameter)
        /// </summary>
        public const string COUNT_MINUTES = "CountMN";

        /// <summary>
        /// Determines the count of the data for all seconds.
        /// Syntax: CountS(expression1[,hierarchy],parameter)
        /// </summary>
        public const string COUNT_SECONDS = "CountS";

        /// <summary>
        /// Determine the actual number of all members from all higher levels through to the lowest level.
        /// Syntax: YearToDate(member)
        /// </summary>
        public const string YEAR_TO_DATE = "YearToDate";

        /// <summary>
        /// Determine the actual number of all members from all higher levels through to the lowest level.
        /// Syntax: QuarterToDate(member)
        /// </summary>
        public const string QUARTER_TO_DATE = "QuarterToDate";

        /// <summary>
        /// Determine the actual number of all members from all higher levels through to the lowest level.
        /// Syntax: MonthToDate(member)
        /// </summary>
        public const string MONTH_TO_DATE = "MonthToDate";

        /// <summary>
        /// Determine the actual number of all members from all higher levels through to the lowest level.
        /// Syntax: DayToDate(member)
        /// </summary>
        public const string DAY_TO_DATE = "DayToDate";

        /// <summary>
        /// Determine the actual number of all members from all higher levels through to the lowest level.
        /// Syntax: HourToDate(member)
        /// </summary>
        public const string HOUR_TO_DATE = "HourToDate";

        /// <summary>
        /// Determine the actual number of all members from all higher levels through to the lowest level.
        /// Syntax: MinuteToDate(member)
        /// </summary>
        public const string MINUTE_TO_DATE = "MinuteToDate";

        /// <summary>
        /// Determine the number of different time pieces between any two dates.
        /// Syntax: DateDiff(member, compareWith, dateQuantifier)
        /// </summary>
        public const string DATE_DIFF = "DateDiff";

        /// <summary>
        /// Determine the number of years between any two dates.
        /// Syntax: YDiff(member, compareWith)
        /// </summary>
        public const string YEAR_DIFF = "YDiff";

        /// <summary>
        /// Determine the number of quarter between any two dates.
        /// Syntax: QDiff(member, compareWith)
        /// </summary>
        public const string QTR_DIFF = "QDiff";

        /// <summary>
        /// Determine the number of month between any two dates.
        /// Syntax: MDiff(member, compareWith)
        /// </summary>
        public const string MONTH_DIFF = "MDiff";

        /// <summary>
        /// Determine the number of different days between any two dates.
        /// Syntax: DDiff(member, compareWith)
        /// </summary>
        public const string DAY_DIFF = "DDiff";

        /// <summary>
        /// Determine the number of Different Hours between the specified dates.
        /// Syntax: HDiff(member, compareWith)
        /// </summary>
        public const string HOUR_DIFF = "HDiff";

        /// <summary>
        /// Determine the number of different minutes between the specified dates.
        /// Syntax: MnDiff(member, compareWith)
        /// </summary>
        public const string MINUTE_DIFF = "MnDiff";

        /// <summary>
        /// Determine the number of different seconds between the specified dates.
        /// Syntax: SDiff(member, compareWith)
        /// </summary>
        public const string SECOND_DIFF = "SDiff";

        /// <summary>
        /// PastYear function.
        /// Syntax: PastYear(expression1)
        /// </summary>
        public const string PAST_YEAR = "PastYear";

        /// <summary>
        /// PastQuarter function.
        /// Syntax: PastQuarter(expression1)
        /// </summary>
        public const string PAST_QUARTER = "PastQuarter";

        /// <summary>
        /// PastMonth function.
        /// Syntax: PastMonth(expression1)
        /// </summary>
        public const string PAST_MONTH = "PastMonth";

        /// <summary>
        /// PastDay function.
        /// Syntax: PastDay(expression1)
        /// </summary>
        public const string PAST_DAY = "PastDay";

        /// <summary>
        /// PastWeek function.
        /// Syntax: PastWeek(expression1)
        /// </summary>
        public const string PAST_WEEK = "PastWeek";

        /// <summary>
        /// PastPeriod function.
        /// Syntax: PastPeriod(expression1)
        /// </summary>
        public const string PAST_PERIOD = "PastPeriod";

        /// <summary>
        /// DiffPastPeriod function.
        /// Syntax: DiffPastPeriod(expression1)
        /// </summary>
        public const string DIFF_PAST_PERIOD = "DiffPastPeriod";

        /// <summary>
        /// DiffPastYear function.
        /// Syntax: DiffPastYear(expression1)
        /// </summary>
        public const string DIFF_PAST_YEAR = "DiffPastYear";

        /// <summary>
        /// DiffPastQuarter function.
        /// Syntax: DiffPastQuarter(expression1)
        /// </summary>
        public const string DIFF_PAST_QUARTER = "DiffPastQuarter";

        /// <summary>
        /// DiffPastMonth function.
        /// Syntax: DiffPastMonth(expression1)
        /// </summary>
        public const string DIFF_PAST_MONTH = "DiffPastMonth";

        /// <summary>
        /// DiffPastWeek function.
        /// Syntax: DiffPastWeek(expression1)
        /// </summary>
        public const string DIFF_PAST_WEEK = "DiffPastWeek";

        /// <summary>
        /// GrowthPastYear function.
        /// Syntax: GrowthPastYear(expression1)
        /// </summary>
        public const string GROWTH_PAST_YEAR = "GrowthPastYear";

        /// <summary>
        /// GrowthPastQuarter function.
        /// Syntax: GrowthPastQuarter(expression1)
        /// </summary>
        public const string GROWTH_PAST_QUARTER = "GrowthPastQuarter";

        /// <summary>
        /// GrowthPastMonth function.
        /// Syntax: GrowthPastMonth(expression1)
        /// </summary>
        public const string GROWTH_PAST_MONTH = "GrowthPastMonth";

        /// <summary>
        /// GrowthPastWeek function.
        /// Syntax: GrowthPastWeek(expression1)
        /// </summary>
        public const string GROWTH_PAST_WEEK = "GrowthPastWeek";

        /// <summary>
        /// Function that returns the member of the specified hierarchy that is related to the specified member.
        /// Function syntax is Ancestor(member, level).
        /// </summary>
        public const string ANCESTOR = "Ancestor";

        /// <summary>
        /// Function that returns a member that was constructed based on the passed arguments.
        /// Function syntax is Date(member, year, quarter, month [, day]).
        /// </summary>
        public const string DATE = "Date";

        /// <summary>
        /// Function that returns a member from the same level of a specific hierarchy forward or backward a given number of times.
        /// Function syntax is Relative(argument, hierarchy, index).
        /// </summary>
        public const string RELATIVE = "Relative";

        /// <summary>
        /// Function that returns a child of the specified member at the specified position. 
        /// Function syntax is ChildAt(member).
        /// </summary>
        public const string CHILD_AT = "ChildAt";

        /// <summary>
        /// Function that returns a member that represents the last day of the period at the specified level that contains the specified member and optionally, some other hierarchy.
        /// </summary>
        public const string CLOSING_PERIOD = "ClosingPeriod";

        /// <summary>
        /// Function that returns the current member of a specific hierarchy, because that member is passed as the argument.
        /// Function syntax is Current(expression).
        /// </summary>
        public const string CURRENT = "Current";

        /// <summary>
        /// Function that searches to the right and left when there are no questions at any positions in the list.
        /// </summary>
        public const string FIRST_NONEMPTY_PERIOD = "FirstNonEmptyPeriod";

        /// <summary>
        /// Function that returns the first child of the specified member. 
        /// Function syntax is FirstChild(member).
        /// </summary>
        public const string FIRST_CHILD = "FirstChild";

        /// <summary>
        /// Function that works the same way as the FirstNonEmptyPeriod since it returns the first non-null value from a time-based context (Question) array. However, it does not work in the same way as First Non Empty period when there are null values.
        /// </summary>
        public const string FIRST_NONZERO_PERIOD = "FirstNonZeroPeriod";

        /// <summary>
        /// Item function.
        /// </summary>
        public const string ITEM = "Item";

        /// <summary>
        /// Function that searches to the right and left when there are no questions at any positions in the list.
        /// </summary>
        public const string LAST_NONEMPTY_PERIOD = "LastNonEmptyPeriod";

        /// <summary>
        /// Function that returns the last child of the specified member based on the structure of a specific hierarchy.
        /// </summary>
        public const string LAST_CHILD = "LastChild";

        /// <summary>
        /// Function that works the same way as the LastNonEmptyPeriod since it returns the first non-null value from a time-based context (Question) array. However, it does not work in the same way as Last Non Empty period when there are null values.
        /// </summary>
        public const string LAST_NONZERO_PERIOD = "LastNonZeroPeriod";

        /// <summary>
        /// Function that returns a member that represents the first day of the period at the specified level that contains the specified member and optionally, some other hierarchy.
        /// </summary>
        public const string OPENING_PERIOD = "OpeningPeriod";

        /// <summary>
        /// Function that returns a member from a prior period in the same relative position as a specified member.
        /// </summary>
        public const string PARALLEL_PERIOD = "ParallelPeriod";

        /// <summary>
        /// Function that returns the parent of a member in the structure of a specific hierarchy.
        /// </summary>
        public const string PARENT = "Parent";

        public const string MEMBER = "Member";

        /// <summary>
        /// Function returns all members of the All level for the provided hierarchy. 
        /// syntax: All(hierarchyName)
        /// </summary>
        public const string ALL = "All";

        /// <summary>
        /// Function that returns a member associated with the given value in the provided attribute type, given the dimension. 
        /// syntax: ByAttr(hierarchyName, attribute, value)
        /// </summary>
        public const string MEMBER_BY_ATTRIBUTE = "ByAttr";

        /// <summary>
        /// Function returns default member of the provided hierarchy
        /// syntax: Default(hierarchyName)
        /// </summary>
        public const string DEFAULT = "Default";

        /// <summary>
        /// Function that returns the sum of selection of children members.
        /// Function syntax is STotal(argument).
        /// </summary>
        public const string SUB_TOTAL = "STotal";

        /// <summary>
        /// Function that returns the smallest value from a selection of subordinate members.
        /// Function syntax is SMin(argument).
        /// </summary>
        public const string SUB_MIN = "SMin";

        /// <summary>
        /// Function that returns the largest value from a selection of subordinate members.
        /// Function syntax is SMax(argument).
        /// </summary>
        public const string SUB_MAX = "SMax";

        /// <summary>
        /// SCount(member).
        /// </summary>
        public const string SUB_COUNT = "SCount";

        /// <summary>
        /// Function that returns the average of a selection of children members. 
        /// Function syntax is SAvg(argument).
        /// </summary>
        public const string SUB_AVG = "SAvg";

        /// <summary>
        /// Slicer that returns all the years i.e. YearV1,YearV2 etc
        /// </summary>
        public const string YEAR = "Year";

        /// <summary>
        /// Slicer that returns all the quarters i.e. YearV1,QuarterV1, YearV1,QuarterV2 etc
        /// </summary>
        public const string QUARTER = "Quarter";

        /// <summary>
        /// Slicer that returns all the months i.e. YearV1,QuarterV1,MonthV1 etc
        /// </summary>
        public const string MONTH = "Month";

        /// <summary>
        /// Slicer that returns all the days i.e. YearV1,QuarterV2,MonthV2,DayV1, Slicer that returns all the months 
        /// </summary>
        public const string DAY = "Day";

        /// <summary>
        /// Slicer that returns all the hours i.e. YearV1,QuarterV1,MonthV1,DayV3,HourV1. 
        /// </summary>
        public const string HOUR = "Hour";

        /// <summary>
        /// Slicer that returns all the minutes i.e. YearV1,QuarterV1,MonthV1,DayV1,HourV3, MinuteV1. 
        /// </summary>
        public const string MINUTE = "Minute";

        /// <summary>
        /// ParallelMinute.
        /// </summary>
        public const string PARALLEL_MINUTE = "ParallelMinute";

        /// <summary>
        /// Function Next that returns the next leaf member with respect to current leaf member i.e Qtr3 for Qtr2.
        /// </summary>
        public const string NEXT = "Next";

        /// <summary>
        /// Function Prev that returns the previous leaf member with respect to current leaf member i.e Qtr1 for Qtr2.
        /// </summary>
        public const string PREVIOUS = "Prev";

        /// <summary>
        /// Now function.
        /// </summary>
        public const string NOW = "Now";

        /// <summary>
        /// Alias of NEXT.
        /// </summary>
        public const string NEXT_PERIOD = "NextPeriod";

        /// <summary>
        /// Alias of PREV.
        /// </summary>
        public const string PREVIOUS_PERIOD = "PrevPeriod";

        /// <summary>
        /// This function returns the LastMember member information.
        /// </summary>
        public const string LAST_MEMBER = "LastMember";

        /// <summary>
        /// This function returns the FirstMember member information.
        /// </summary>
        public const string FIRST_MEMBER = "FirstMember";

        /// <summary>
        /// This function returns the LatestYear member information.
        /// </summary>
        public const string LATEST_YEAR = "LatestYear";

        /// <summary>
        /// This function returns the LatestQuarter member information.
        /// </summary>
        public const string LATEST_QUARTER = "LatestQuarter";

        /// <summary>
        /// This function returns the LatestMonth member information.
        /// </summary>
        public const string LATEST_MONTH = "LatestMonth";

        /// <summary>
        /// This function returns the LatestDay member information.
        /// </summary>
        public const string LATEST_DAY = "LatestDay";

        /// <summary>
        /// This function returns the LatestHour member information.
        /// </summary>
        public const string LATEST_HOUR = "LatestHour";

        /// <summary>
        /// This function returns the LatestMinute member information.
        /// </summary>
        public const string LATEST_MINUTE = "LatestMinute";

        /// <summary>
        /// This function returns the LatestSecond member information.
        /// </summary>
        public const string LATEST_SECOND = "LatestSecond";

        /// <summary>
        ///To determine the ancestor at a certain level of a specific hierarchy and then evaluate theat ancestor to return sibling members of that ancestor.
        /// </summary>
        public const string FIRST_ANCESTOR_SIBLING = "FirstAncestorSib";

        /// <summary>
        /// Function that returns the value of the member.
        /// Syntax: Val(argument)
        /// </summary>
        public const string MEMBER_VALUE = "Val";
        /// <summary>
        /// BeginsWith.
        /// </summary>
        public const string BEGINS_WITH = "BeginsWith";

        /// <summary>
        /// DoesntBeginWith.
        /// </summary>
        public const string NOT_BEGINS_WITH = "NotBeginsWith";

        /// <summary>
        /// Contains.
        /// </summary>
        public const string CONTAINS = "Contains";

        /// <summary>
        /// DoesntContain
        /// </summary>
        public const string NOT_CONTAINS = "NotContains";

        /// <summary>
        /// EndsWith
        /// </summary>
        public const string ENDS_WITH = "EndsWith";

        /// <summary>
        /// DoesntEndWith.
        /// </summary>
        public const string NOT_ENDS_WITH = "NotEndsWith";

        /// <summary>
        /// Equals.
        /// </summary>
        public const string EQUALS_TO = "Equals";

        /// <summary>
        /// Function HasValue that returns true if the expression has a value.
        /// </summary>
        public const string HAS_VALUE = "HasValue";

        /// <summary>
        /// Function that returns the after range slicer.
        /// Slicer syntax is After(value, separator)
        /// Slicer syntax is After(Hierarchy1, Hierarchy([20170101:20170601], Day))  
        /// </summary>
        public const string AFTER = "After";

        /// <summary>
        /// Function that returns the ancestors slicer.
        /// Function Syntax: Ancestors(Hierarchy, Level)
        /// Slicer syntax is Ancestors(Hierarchy1, Year)  
        /// </summary>
        public const string ANCESTORS = "Ancestors";

        /// <summary>
        /// This function returns the custom slicer of type Before Range.
        ///  Syntax: Before(Hierarchy,Value,Separator)
        /// </summary>
        public const string BEFORE = "Before";

        /// <summary>
        /// Function that returns the children slicer.
        /// Slicer Syntax: Children(Hierarchy)
        /// </summary>
        public const string CHILDREN = "Children";

        /// <summary>
        /// This function returns the descendants member information.
        ///  Function Syntax: Descendants(Hierarchy, Level)
        ///  </summary>
        public const string DESCENDANTS = "Descendants";

        /// <summary>
        /// This function returns the ParallelPeriods member information.
        ///  Function Syntax: ParallelPeriods(Hierarchy, ParallelQuarterOffset, NewHierarchy,ParallelMonthOffset, ParallelDayOffset)
        ///  Slicer Syntax : ParallelPeriods(Hierarchy2, 1, Hierarchy1,1, 1) 
        /// </summary>
        public const string PARALLEL_PERIODS = "ParallelPeriods";

        /// <summary>
        /// This function returns the PeriodsToDate member information.
        ///  Function Syntax: PeriodsToDate(Hierarchy, Level)
        /// </summary>
        public const string PERIODS_TO_DATE = "PeriodsToDate";

        /// <summary>
        /// This function returns the range slicer.
        /// Slicer syntax is Range(Hierarchy, startValue:endValue). 
        /// Slicer syntax is Range(Hierarchy1,[2013:2014])
        /// </summary>
        public const string RANGE = "Range";

        /// <summary>
        /// This function returns the Members member information.
        /// Function Syntax: Members(Element1, Element2, Element3, ...)
        /// </summary>
        public const string MEMBERS = "Members";

        /// <summary>
        /// Operator /.
        /// </summary>
        public const string DIVISION_OPERATOR = "/";

        /// <summary>
        /// Operator *
        /// Syntax: @Product1 * @Product2
        /// </summary>
        public const string MULTIPLICATION_OPERATOR = "*";

        /// <summary>
        /// Operator +.
        /// </summary>
        public const string ADDITION_OPERATOR = "+";

        /// <summary>
        /// Operator -.
        /// </summary>
        public const string SUBTRACTION_OPERATOR = "-";

        #region Static Helpers
        /// <summary>
        /// Returns the formula name for an evaluator object, so that a composed expression can be
        /// written back out as text. The chain of type tests runs top to bottom and the first match
        /// wins. If one evaluator type derives from another, the derived test must come before the
        /// base test, or the base name is returned. A new evaluator type must be added here as well
        /// as in GetInstance.
        /// </summary>
        internal static string GetFromInstance(IFunction function)
        {
            // A null argument is rejected up front, so the final throw can safely call GetType on
            // the argument.
            if (function == null)
            {
                // The parameter name is passed as text, as this framework has no nameof.
                throw new ArgumentNullException("function");
            }
            else if (function is AbsFunction)
            {
                return ABSOLUTE_VALUE;
            }
            else if (function is ACosFunction)
            {
                return ACOS;
            }
            else if (function is ASinFunction)
            {
                return ASIN;
            }
            else if (function is ASinhFunction)
            {
                return ASINH;
            }
            else if (function is ConditionalAggFunction)
            {
                return CONDITIONAL_AGG;
            }
            else if (function is ATanFunction)
            {
                return ATAN;
            }
            else if (function is ATanhFunction)
            {
                return ATANH;
            }
            else if (function is AvgFunction)
            {
                return AVG;
            }
            else if (function is AvgToDateFunction)
            {
                return AVG_TD;
            }
            else if (function is AvgYearToDateFunction)
            {
                return AVG_YTD;
            }
            else if (function is AvgQuarterToDateFunction)
            {
                return AVG_QTD;
            }
            else if (function is AvgMonthToDateFunction)
            {
                return AVG_MTD;
            }
            else if (function is AvgDayToDateFunction)
            {
                return AVG_DTD;
            }
            else if (function is AvgHourToDateFunction)
            {
                return AVG_HTD;
            }
            else if (function is AvgMinuteToDateFunction)
            {
                return AVG_MNTD;
            }
            else if (function is CosFunction)
            {
                return COS;
            }
            else if (function is CountFunction)
            {
                return COUNT;
            }
            else if (function is GrowthFunction)
            {
                return GROWTH;
            }
            else if (function is CountDupFunction)
            {
                return COUNT_DUP;
            }
            else if (function is ContributionFunction)
            {
                return CONTRIBUTION;
            }
            else if (function is DistinctCountFunction)
            {
                return DISTINCT_COUNT;
            }
            else if (function is DiffParallelFunction)
            {
                return DIFFERENCE_PARALLEL_PERIOD;
            }
            else if (function is DiffParallelPFunction)
            {
                return DIFFERENCE_PARALLEL_PERIOD_PERCENT;
            }
            else if (function is DiffPriorFunction)
            {
                return DIFFERENCE_PRIOR_PERIOD;
            }
            else if (function is DiffPriorPFunction)
            {
                return DIFFERENCE_PRIOR_PERIOD_PERCENT;
            }
            else if (function is MinFunction)
            {
                return MIN;
            }
            else if (function is MaxFunction)
            {
                return MAX;
            }
            else if (function is RollingPeriodAvgFunction)
            {
                return ROLLING_PERIOD_AVG;
            }
            else if (function is RollingPeriodSumFunction)
            {
                return ROLLING_PERIOD_SUM;
            }
            else if (function is SinFunction)
            {
                return SIN;
            }
            else if (function is SumFunction)
            {
                return SUM;
            }
            else if (function is SumToDateFunction)
            {
                return SUM_TD;
            }
            else if (function is SumYearToDateFunction)
            {
                return SUM_YTD;
            }
            else if (function is SumQuarterToDateFunction)
            {
                return SUM_QTD;
            }
            else if (function is SumMonthToDateFunction)
            {
                return SUM_MTD;
            }
            else if (function is SumDayToDateFunction)
            {
                return SUM_DTD;
            }
            else if (function is SumHourToDateFunction)
            {
                return SUM_HTD;
            }
            else if (function is SumMinuteToDateFunction)
            {
                return SUM_MNTD;
            }
            else if (function is TanFunction)
            {
                return TAN;
            }
            else if (function is AncestorFunction)
            {
                return ANCESTOR;
            }
            else if (function is DateFunction)
            {
                return DATE;
            }
            else if (function is RelativeFunction)
            {
                return RELATIVE;
            }
            else if (function is CurrentFunction)
            {
                return CURRENT;
            }
            else if (function is FirstNonEmptyPeriodFunction)
            {
                return FIRST_NONEMPTY_PERIOD;
            }
            else if (function is FirstNonZeroPeriodFunction)
            {
                return FIRST_NONZERO_PERIOD;
            }
            else if (function is LastNonEmptyPeriodFunction)
            {
                return LAST_NONEMPTY_PERIOD;
            }
            else if (function is LastNonZeroPeriodFunction)
            {
                return LAST_NONZERO_PERIOD;
            }
            else if (function is ParentFunction)
            {
                return PARENT;
            }
            else if (function is ParallelPeriodFunction)
            {
                return PARALLEL_PERIOD;
            }
            else if (function is AllFunction)
            {
                return ALL;
            }
            else if (function is MemberByAttributeFunction)
            {
                return MEMBER_BY_ATTRIBUTE;
            }
            else if (function is DefaultFunction)
            {
                return DEFAULT;
            }
            else if (function is AfterSlicer)
            {
                return AFTER;
            }
            else if (function is BeforeSlicer)
            {
                return BEFORE;
            }
            else if (function is ChildrenSlicer)
            {
                return CHILDREN;
            }
            else if (function is PeriodsToDateSlicer)
            {
                return PERIODS_TO_DATE;
            }
            else if (function is RangeSlicer)
            {
                return RANGE;
            }
            else if (function is PlusOperator)
            {
                return ADDITION_OPERATOR;
            }
            else if (function is MinusOperator)
            {
                return SUBTRACTION_OPERATOR;
            }
            else if (function is DivideOperator)
            {
                return DIVISION_OPERATOR;
            }
            else if (function is MultiplyOperator)
            {
                return MULTIPLICATION_OPERATOR;
            }
            else if (function is SAvgFunction)
            {
                return SUB_AVG;
            }
            else if (function is SCountFunction)
            {
                return SUB_COUNT;
            }
            else if (function is SMaxFunction)
            {
                return SUB_MAX;
            }
            else if (function is SMinFunction)
            {
                return SUB_MIN;
            }
            else if (function is STotalFunction)
            {
                return SUB_TOTAL;
            }
            else if (function is YearFunction)
            {
                return YEAR;
            }
            else if (function is QuarterFunction)
            {
                return QUARTER;
            }
            else if (function is MonthFunction)
            {
                return MONTH;
            }
            else if (function is DayFunction)
            {
                return DAY;
            }
            else if (function is HourFunction)
            {
                return HOUR;
            }
            else if (function is NextFunction)
            {
                return NEXT;
            }
            else if (function is PrevFunction)
            {
                return PREVIOUS;
            }
            else if (function is ParallelDayFunction)
            {
                return PARALLEL_DAY;
            }
            else if (function is ParallelHourFunction)
            {
                return PARALLEL_HOUR;
            }
            else if (function is ParallelMinuteFunction)
            {
                return PARALLEL_MINUTE;
            }
            else if (function is ParallelMonthFunction)
            {
                return PARALLEL_MONTH;
            }
            else if (function is ParallelQuarterFunction)
            {
                return PARALLEL_QUARTER;
            }
            else if (function is ParallelYearFunction)
            {
                return PARALLEL_YEAR;
            }
            else if (function is TimeCountFunction)
            {
                return TIME_COUNT;
            }
            else if (function is LastMemberFunction)
            {
                return LAST_MEMBER;
            }
            else if (function is FirstMemberFunction)
            {
                return FIRST_MEMBER;
            }
            else if (function is LatestYearFunction)
            {
                return LATEST_YEAR;
            }
            else if (function is LatestQuarterFunction)
            {
                return LATEST_QUARTER;
            }
            else if (function is LatestMonthFunction)
            {
                return LATEST_MONTH;
            }
            else if (function is LatestDayFunction)
            {
                return LATEST_DAY;
            }
            else if (function is LatestHourFunction)
            {
                return LATEST_HOUR;
            }
            else if (function is LatestMinuteFunction)
            {
                return LATEST_MINUTE;
            }
            else if (function is LatestSecondFunction)
            {
                return LATEST_SECOND;
            }
            else if (function is FirstChildFunction)
            {
                return FIRST_CHILD;
            }
            else if (function is LastChildFunction)
            {
                return LAST_CHILD;
            }
            else if (function is BeginsWithFunction)
            {
                return BEGINS_WITH;
            }
            else if (function is DoesntBeginWithFunction)
            {
                return NOT_BEGINS_WITH;
            }
            else if (function is ContainsFunction)
            {
                return CONTAINS;
            }
            else if (function is DoesntContainFunction)
            {
                return NOT_CONTAINS;
            }
            else if (function is EndsWithFunction)
            {
                return ENDS_WITH;
            }
            else if (function is DoesntEndWithFunction)
            {
                return NOT_ENDS_WITH;
            }
            else if (function is MemberValueFunction)
            {
                return MEMBER_VALUE;
            }
            else if (function is EqualsFunction)
            {
                return EQUALS_TO;
            }
            else if (function is HasValueFunction)
            {
                return HAS_VALUE;
            }
            else if (function is YearDiffFunction)
            {
                return YEAR_DIFF;
            }
            else if (function is QuarterDiffFunction)
            {
                return QTR_DIFF;
            }
            else if (function is MonthDiffFunction)
            {
                return MONTH_DIFF;
            }
            else if (function is DayDiffFunction)
            {
                return DAY_DIFF;
            }
            else if (function is HourDiffFunction)
            {
                return HOUR_DIFF;
            }
            else if (function is MinuteDiffFunction)
            {
                return MINUTE_DIFF;
            }
            else if (function is SecondDiffFunction)
            {
                return SECOND_DIFF;
            }
            else if (function is FirstAncestorSiblingFunction)
            {
                return FIRST_ANCESTOR_SIBLING;
            }
            else if (function is NowFunction)
            {
                return NOW;
            }
            else if (function is MedianFunction)
            {
                return MEDIAN;
            }
            else if (function is RankFunction)
            {
                return RANK;
            }
            else if (function is GrowthRateFunction)
            {
                return GROWTHRATE;
            }
            else if (function is YTDSumFunction)
            {
                return YTD_SUM;
            }
            else if (function is QTDSumFunction)
            {
                return QTD_SUM;
            }
            else if (function is MTDSumFunction)
            {
                return MTD_SUM;
            }
            else if (function is YTDAvgFunction)
            {
                return YTD_AVG;
            }
            else if (function is QTDAvgFunction)
            {
                return QTD_AVG;
            }
            else if (function is MTDAvgFunction)
            {
                return MTD_AVG;
            }
            else if (function is RPSumFunction)
            {
                return ROLLING_SUM;
            }
            else if (function is RPAvgFunction)
            {
                return ROLLING_AVG;
            }
            else if (function is PastPeriodFunction)
            {
                // Inside the PastPeriodFunction branch, the specific period types are tested
                // before falling back to the general name. Anything else that is a
                // PastPeriodFunction comes out as "PastPeriod". A new PastPeriodFunction subtype
                // needs its own test in this inner chain, or it is written as "PastPeriod".
                if (function is PastDayFunction)
                {
                    return PAST_DAY;
                }
                else if (function is PastMonthFunction)
                {
                    return PAST_MONTH;
                }
                else if (function is PastQuarterFunction)
                {
                    return PAST_QUARTER;
                }
                else if (function is PastWeekFunction)
                {
                    return PAST_WEEK;
                }
                else if (function is PastYearFunction)
                {
                    return PAST_YEAR;
                }
                else
                {
                    // This is the fallback for a plain PastPeriodFunction or any subtype not
                    // listed above.
                    return PAST_PERIOD;
                }
            }
            else if (function is DiffPastPeriodFunction)
            {
                return DIFF_PAST_PERIOD;
            }
            else if (function is DiffPastYearFunction)
            {
                return DIFF_PAST_YEAR;
            }
            else if (function is DiffPastMonthFunction)
            {
                return DIFF_PAST_MONTH;
            }
            else if (function is DiffPastQuarterFunction)
            {
                return DIFF_PAST_QUARTER;
            }
            else if (function is DiffPastWeekFunction)
            {
                return DIFF_PAST_WEEK;
            }
            else if (function is GrowthPastYearFunction)
            {
                return GROWTH_PAST_YEAR;
            }
            else if (function is GrowthPastMonthFunction)
            {
                return GROWTH_PAST_MONTH;
            }
            else if (function is GrowthPastQuarterFunction)
            {
                return GROWTH_PAST_QUARTER;
            }
            else if (function is GrowthPastWeekFunction)
            {
                return GROWTH_PAST_WEEK;
            }

            // This is reached only when no type test matched. The message carries the full type
            // name so that the unmapped evaluator can be identified.
            throw new ArgumentException("Cannot find match for '" + function.GetType().FullName + "'.");
        }

        /// <summary>
        /// Convenience overload that creates the evaluator with a null uniqueId.
        /// </summary>
        internal static IFunction GetInstance(string functionName)
        {
            return GetInstance(functionName, null);
        }

        /// <summary>
        /// Creates a new evaluator for a formula name and passes uniqueId through to its
        /// constructor. The match uses string ==, which is exact, ordinal and case-sensitive. For
        /// example, "sum" or " Sum" does not match SUM and ends in the ArgumentException below.
        /// Each call returns a new instance, and the first name that matches in order wins.
        /// </summary>
        internal static IFunction GetInstance(string functionName, string uniqueId)
        {
            // A null name is rejected here, while an empty or unknown name falls through to the
            // ArgumentException at the end.
            if (functionName == null)
            {
                throw new ArgumentNullException("functionName");
            }
            if (functionName == ABSOLUTE_VALUE)
            {
                return new AbsFunction(uniqueId);
            }
            else if (functionName == ACOS)
            {
                return new ACosFunction(uniqueId);
            }
            else if (functionName == ASIN)
            {
                return new ASinFunction(uniqueId);
            }
            else if (functionName == ASINH)
            {
                return new ASinhFunction(uniqueId);
            }
            else if (functionName == ATAN)
            {
                return new ATanFunction(uniqueId);
            }
            else if (functionName == ATANH)
            {
                return new ATanhFunction(uniqueId);
            }
            else if (functionName == AVG)
            {
                return new AvgFunction(uniqueId);
            }
            else if (functionName == AVG_TD)
            {
                return new AvgToDateFunction(uniqueId);
            }
            else if (functionName == AVG_YTD)
            {
                return new AvgYearToDateFunction(uniqueId);
            }
            else if (functionName == AVG_QTD)
            {
                return new AvgQuarterToDateFunction(uniqueId);
            }
            else if (functionName == AVG_MTD)
            {
                return new AvgMonthToDateFunction(uniqueId);
            }
            else if (functionName == AVG_DTD)
            {
                return new AvgDayToDateFunction(uniqueId);
            }
            else if (functionName == AVG_HTD)
            {
                return new AvgHourToDateFunction(uniqueId);
            }
            else if (functionName == AVG_MNTD)
            {
                return new AvgMinuteToDateFunction(uniqueId);
            }
            else if (functionName == COS)
            {
                return new CosFunction(uniqueId);
            }
            else if (functionName == COUNT)
            {
                return new CountFunction(uniqueId);
            }
            else if (functionName == COUNT_DUP)
            {
                return new CountDupFunction(uniqueId);
            }
            else if (functionName == CONDITIONAL_AGG)
            {
                return new ConditionalAggFunction(uniqueId);
            }
            else if (functionName == CONTRIBUTION)
            {
                return new ContributionFunction(uniqueId);
            }
            else if (functionName == GROWTH)
            {
                return new GrowthFunction(uniqueId);
            }
            else if (functionName == GROWTHRATE)
            {
                return new GrowthRateFunction(uniqueId);
            }
            else if (functionName == DISTINCT_COUNT)
            {
                return new DistinctCountFunction(uniqueId);
            }
            else if (functionName == DIFFERENCE_PARALLEL_PERIOD)
            {
                return new DiffParallelFunction(uniqueId);
            }
            else if (functionName == DIFFERENCE_PARALLEL_PERIOD_PERCENT)
            {
                return new DiffParallelPFunction(uniqueId);
            }

            else if (functionName == DIFFERENCE_PRIOR_PERIOD)
            {
                return new DiffPriorFunction(uniqueId);
            }
            else if (functionName == DIFFERENCE_PRIOR_PERIOD_PERCENT)
            {
                return new DiffPriorPFunction(uniqueId);
            }
            else if (functionName == MAX)
            {
                return new MaxFunction(uniqueId);
            }
            else if (functionName == MIN)
            {
                return new MinFunction(uniqueId);
            }
            else if (functionName == ROLLING_PERIOD_AVG)
            {
                return new RollingPeriodAvgFunction(uniqueId);
            }
            else if (functionName == ROLLING_PERIOD_SUM)
            {
                return new RollingPeriodSumFunction(uniqueId);
            }
            else if (functionName == SIN)
            {
                return new SinFunction(uniqueId);
            }
            else if (functionName == SUM)
            {
                return new SumFunction(uniqueId);
            }
            else if (functionName == SUM_TD)
            {
                return new SumToDateFunction(uniqueId);
            }
            else if (functionName == SUM_YTD)
            {
                return new SumYearToDateFunction(uniqueId);
            }
            else if (functionName == SUM_QTD)
            {
                return new SumQuarterToDateFunction(uniqueId);
            }
            else if (functionName == SUM_MTD)
            {
                return new SumMonthToDateFunction(uniqueId);
            }
            else if (functionName == SUM_DTD)
            {
                return new SumDayToDateFunction(uniqueId);
            }
            else if (functionName == SUM_HTD)
            {
                return new SumHourToDateFunction(uniqueId);
            }
            else if (functionName == SUM_MNTD)
            {
                return new SumMinuteToDateFunction(uniqueId);
            }
            else if (functionName == TAN)
            {
                return new TanFunction(uniqueId);
            }
            else if (functionName == ANCESTOR)
            {
                return new AncestorFunction(uniqueId);
            }
            else if (functionName == DATE)
            {
                return new DateFunction(uniqueId);
            }
            else if (functionName == PARENT)
            {
                return new ParentFunction(uniqueId);
            }
            else if (functionName == RELATIVE)
            {
                return new RelativeFunction(uniqueId);
            }
            else if (functionName == CURRENT)
            {
                return new CurrentFunction(uniqueId);
            }
            else if (functionName == PARALLEL_PERIOD)
            {
                return new ParallelPeriodFunction(uniqueId);
            }
            else if (functionName == FIRST_NONZERO_PERIOD)
            {
                return new FirstNonZeroPeriodFunction(uniqueId);
            }
            else if (functionName == LAST_NONZERO_PERIOD)
            {
                return new LastNonZeroPeriodFunction(uniqueId);
            }
            else if (functionName == FIRST_NONEMPTY_PERIOD)
            {
                return new FirstNonEmptyPeriodFunction(uniqueId);
            }
            else if (functionName == LAST_NONEMPTY_PERIOD)
            {
                return new LastNonEmptyPeriodFunction(uniqueId);
            }
            else if (functionName == FIRST_CHILD)
            {
                return new FirstChildFunction(uniqueId);
            }
            else if (functionName == LAST_CHILD)
            {
                return new LastChildFunction(uniqueId);
            }
            else if (functionName == ALL)
            {
                return new AllFunction(uniqueId);
            }
            else if (functionName == MEMBER_BY_ATTRIBUTE)
            {
                return new MemberByAttributeFunction(uniqueId);
            }
            else if (functionName == RANGE)
            {
                return new RangeSlicer(uniqueId);
            }
            else if (functionName == PERIODS_TO_DATE)
            {
                return new PeriodsToDateSlicer(uniqueId);
            }
            else if (functionName == AFTER)
            {
                return new AfterSlicer(uniqueId);
            }
            else if (functionName == BEFORE)
            {
                return new BeforeSlicer(uniqueId);
            }
            else if (functionName == CHILDREN)
            {
                return new ChildrenSlicer(uniqueId);
            }
            else if (functionName == ADDITION_OPERATOR)
            {
                return new PlusOperator(uniqueId);
            }
            else if (functionName == SUBTRACTION_OPERATOR)
            {
                return new MinusOperator(uniqueId);
            }
            else if (functionName == MULTIPLICATION_OPERATOR)
            {
                return new MultiplyOperator(uniqueId);
            }
            else if (functionName == DIVISION_OPERATOR)
            {
                return new DivideOperator(uniqueId);
            }
            else if (functionName == SUB_AVG)
            {
                return new SAvgFunction(uniqueId);
            }
            else if (functionName == SUB_COUNT)
            {
                return new SCountFunction(uniqueId);
            }
            else if (functionName == SUB_MAX)
            {
                return new SMaxFunction(uniqueId);
            }
            else if (functionName == SUB_MIN)
            {
                return new SMinFunction(uniqueId);
            }
            else if (functionName == SUB_TOTAL)
            {
                return new STotalFunction(uniqueId);
            }
            else if (functionName == YEAR)
            {
                return new YearFunction(uniqueId);
            }
            else if (functionName == QUARTER)
            {
                return new QuarterFunction(uniqueId);
            }
            else if (functionName == MONTH)
            {
                return new MonthFunction(uniqueId);
            }
            else if (functionName == DAY)
            {
                return new DayFunction(uniqueId);
            }
            else if (functionName == HOUR)
            {
                return new HourFunction(uniqueId);
            }
            else if (functionName == NEXT)
            {
                return new NextFunction(uniqueId);
            }
            else if (functionName == PREVIOUS)
            {
                return new PrevFunction(uniqueId);
            }
            else if (functionName == NEXT_PERIOD)
            {
                // NextPeriod is an alias that builds the same NextFunction as Next.
                // GetFromInstance maps that type back to "Next", so a round trip changes
                // "NextPeriod" to "Next".
                return new NextFunction(uniqueId);
            }
            else if (functionName == PREVIOUS_PERIOD)
            {
                // PrevPeriod is an alias that builds the same PrevFunction as Prev. A round trip
                // through GetFromInstance yields "Prev".
                return new PrevFunction(uniqueId);
            }
            else if (functionName == PARALLEL_DAY)
            {
                return new ParallelDayFunction(uniqueId);
            }
            else if (functionName == PARALLEL_MINUTE)
            {
                return new ParallelMinuteFunction(uniqueId);
            }
            else if (functionName == PARALLEL_HOUR)
            {
                return new ParallelHourFunction(uniqueId);
            }
            else if (functionName == PARALLEL_MONTH)
            {
                return new ParallelMonthFunction(uniqueId);
            }
            else if (functionName == PARALLEL_QUARTER)
            {
                return new ParallelQuarterFunction(uniqueId);
            }
            else if (functionName == PARALLEL_YEAR)
            {
                return new ParallelYearFunction(uniqueId);
            }
            else if (functionName == TIME_COUNT)
            {
                return new TimeCountFunction(uniqueId);
            }
            else if (functionName == LAST_MEMBER)
            {
                return new LastMemberFunction(uniqueId);
            }
            else if (functionName == FIRST_MEMBER)
            {
                return new FirstMemberFunction(uniqueId);
            }
            else if (functionName == LATEST_YEAR)
            {
                return new LatestYearFunction(uniqueId);
            }
            else if (functionName == LATEST_QUARTER)
            {
                return new LatestQuarterFunction(uniqueId);
            }
            else if (functionName == LATEST_MONTH)
            {
                return new LatestMonthFunction(uniqueId);
            }
            else if (functionName == LATEST_DAY)
            {
                return new LatestDayFunction(uniqueId);
            }
            else if (functionName == LATEST_HOUR)
            {
                return new LatestHourFunction(uniqueId);
            }
            else if (functionName == LATEST_MINUTE)
            {
                return new LatestMinuteFunction(uniqueId);
            }
            else if (functionName == LATEST_SECOND)
            {
                return new LatestSecondFunction(uniqueId);
            }
            else if (functionName == BEGINS_WITH)
            {
                return new BeginsWithFunction(uniqueId);
            }
            else if (functionName == CONTAINS)
            {
                return new ContainsFunction(uniqueId);
            }
            else if (functionName == NOT_BEGINS_WITH)
            {
                return new DoesntBeginWithFunction(uniqueId);
            }
            else if (functionName == NOT_CONTAINS)
            {
                return new DoesntContainFunction(uniqueId);
            }
            else if (functionName == NOT_ENDS_WITH)
            {
                return new DoesntEndWithFunction(uniqueId);
            }
            else if (functionName == ENDS_WITH)
            {
                return new EndsWithFunction(uniqueId);
            }
            else if (functionName == MEMBER_VALUE || functionName == "MValue")
            {
                return new MemberValueFunction(uniqueId);
            }
            else if (functionName == EQUALS_TO)
            {
                return new EqualsFunction(uniqueId);
            }
            else if (functionName == HAS_VALUE)
            {
                return new HasValueFunction(uniqueId);
            }
            else if (functionName == YEAR_DIFF)
            {
                return new YearDiffFunction(uniqueId);
            }
            else if (functionName == QTR_DIFF)
            {
                return new QuarterDiffFunction(uniqueId);
            }
            else if (functionName == MONTH_DIFF)
            {
                return new MonthDiffFunction(uniqueId);
            }
            else if (functionName == DAY_DIFF)
            {
                return new DayDiffFunction(uniqueId);
            }
            else if (functionName == HOUR_DIFF)
            {
                return new HourDiffFunction(uniqueId);
            }
            else if (functionName == MINUTE_DIFF)
            {
                return new MinuteDiffFunction(uniqueId);
            }
            else if (functionName == SECOND_DIFF)
            {
                return new SecondDiffFunction(uniqueId);
            }
            else if (functionName == FIRST_ANCESTOR_SIBLING)
            {
                return new FirstAncestorSiblingFunction(uniqueId);
            }
            else if (functionName == NOW)
            {
                return new NowFunction(uniqueId);
            }
            else if (functionName == MEDIAN)
            {
                return new MedianFunction(uniqueId);
            }
            else if (functionName == RANK)
            {
                return new RankFunction(uniqueId);
            }
            else if (functionName == YTD_SUM)
            {
                return new YTDSumFunction(uniqueId);
            }
            else if (functionName == QTD_SUM)
            {
                return new QTDSumFunction(uniqueId);
            }
            else if (functionName == MTD_SUM)
            {
                return new MTDSumFunction(uniqueId);
            }
            else if (functionName == YTD_AVG)
            {
                return new YTDAvgFunction(uniqueId);
            }
            else if (functionName == QTD_AVG)
            {
                return new QTDAvgFunction(uniqueId);
            }
            else if (functionName == MTD_AVG)
            {
                return new MTDAvgFunction(uniqueId);
            }
            else if (functionName == ROLLING_SUM)
            {
                return new RPSumFunction(uniqueId);
            }
            else if (functionName == ROLLING_AVG)
            {
                return new RPAvgFunction(uniqueId);
            }
            else if (functionName == PAST_YEAR)
            {
                return new PastYearFunction(uniqueId);
            }
            else if (functionName == PAST_QUARTER)
            {
                return new PastQuarterFunction(uniqueId);
            }
            else if (functionName == PAST_MONTH)
            {
                return new PastMonthFunction(uniqueId);
            }
            else if (functionName == PAST_DAY)
            {
                return new PastDayFunction(uniqueId);
            }
            else if (functionName == PAST_PERIOD)
            {
                return new PastPeriodFunction(uniqueId);
            }
            else if (functionName == PAST_WEEK)
            {
                return new PastWeekFunction(uniqueId);
            }
            else if (functionName == DIFF_PAST_PERIOD)
            {
                return new DiffPastPeriodFunction(uniqueId);
            }
            else if (functionName == DIFF_PAST_YEAR)
            {
                return new DiffPastYearFunction(uniqueId);
            }
            else if (functionName == DIFF_PAST_QUARTER)
            {
                return new DiffPastQuarterFunction(uniqueId);
            }
            else if (functionName == DIFF_PAST_MONTH)
            {
                return new DiffPastMonthFunction(uniqueId);
            }
            else if (functionName == DIFF_PAST_WEEK)
            {
                return new DiffPastWeekFunction(uniqueId);
            }
            else if (functionName == GROWTH_PAST_YEAR)
            {
                return new GrowthPastYearFunction(uniqueId);
            }
            else if (functionName == GROWTH_PAST_QUARTER)
            {
                return new GrowthPastQuarterFunction(uniqueId);
            }
            else if (functionName == GROWTH_PAST_MONTH)
            {
                return new GrowthPastMonthFunction(uniqueId);
            }
            else if (functionName == GROWTH_PAST_WEEK)
            {
                return new GrowthPastWeekFunction(uniqueId);
            }

            // This is reached for any non-null name that matched nothing, including the empty
            // string and names that differ only in case.
            throw new ArgumentException("Cannot find match for '" + functionName + "'.");
        }
        #endregion
    }
}
