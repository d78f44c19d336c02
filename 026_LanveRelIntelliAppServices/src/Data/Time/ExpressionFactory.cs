/*
 * Builds time-filter sets for a time dimension, where each set is a range between two member
 * expressions with a caption. Each public Set method picks a caption and builds the end
 * expressions. Those expressions come from CreateFirstExp, CreateLastExp or CreateNowExp, and may
 * be wrapped in a RelativeFunction by a signed offset. CreateRange then places the ends in a
 * RangeSlicer and turns it into a Set. GetTimeLevel is the one place that turns a TimeLevels value
 * into a concrete level, and the path it takes depends on whether the dimension's connection is
 * OLAP. The class is static and holds no state, so calls may come in any order.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Time;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.IntelliAppServices.iMenu.Resources;
using Prism.Runtime.Base.Exceptions;
using System;

namespace LanveRel.IntelliAppServices.Data.Time
{
    /// <summary>
    /// Functions for the Simple Time Filter
    /// </summary>
    public static class ExpressionFactory
    {
        /// <summary>
        /// Creates the last exp.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public static IMemberExpression CreateLastExp(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level)
        {
            // Rejects a null dimension before GetTimeLevel reads its data source. The only
            // parameter set on the new function is its level, looked up by the string key, which
            // has to match the parameter name the function class defines.
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            LastMemberFunction lastMemberTmp = new LastMemberFunction();
            lastMemberTmp.Parameters["Dimension Expression"].Assign(GetTimeLevel(dimension, level));    
            return lastMemberTmp;
        }

        /// <summary>
        /// Creates the first exp.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public static IMemberExpression CreateFirstExp(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level)
        {
            // Builds the function the same way as CreateLastExp, using the same string key for the
            // level parameter.
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            FirstMemberFunction firstMemberTmp = new FirstMemberFunction();
            firstMemberTmp.Parameters["Dimension Expression"]
                .Assign(GetTimeLevel(dimension, level));
            return firstMemberTmp;
        }

        /// <summary>
        /// Creates the now exp.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public static NowFunction CreateNowExp(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level)
        {
            // The return type is the concrete NowFunction rather than IMemberExpression.
            // CreateRelativeToNow keeps it in that form, and CreateLastX uses it as the end of its
            // range.
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            NowFunction exp = new NowFunction();
            exp.Parameters["Dimension Expression"].Assign(GetTimeLevel(dimension, level));
            return exp;
        }

        /// <summary>
        /// Gets the time level.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        private static ILevel GetTimeLevel(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level)
        {
            // On an OLAP connection the level is read straight from the dimension's own day,
            // month, quarter or year level. The dimension has to implement ITimeDimension for
            // this, because the as cast otherwise gives null and the property access throws.
            if (dimension.ParentDataSource.ParentConnection.IsOlap)
            {
                switch (level)
                {
                    case SimpleTimeFilterMenu.TimeLevels.Days:
                        return (dimension as ITimeDimension).DayLevel;
                    case SimpleTimeFilterMenu.TimeLevels.Months:
                        return (dimension as ITimeDimension).MonthLevel;
                    case SimpleTimeFilterMenu.TimeLevels.Quarters:
                        return (dimension as ITimeDimension).QuarterLevel;
                    case SimpleTimeFilterMenu.TimeLevels.Years:
                        return (dimension as ITimeDimension).YearLevel;
                }
            }
            // This is reached for non-OLAP connections, and also for OLAP ones when the level
            // matched none of the cases above. The DataSourceDocument helper returns a dimension
            // for the chosen granularity, and its LastLevel is used.
            switch (level)
            {
                case SimpleTimeFilterMenu.TimeLevels.Days:
                    return DataSourceDocument.GetDayDimension(dimension as ITimeDimension).LastLevel;
                case SimpleTimeFilterMenu.TimeLevels.Months:
                    return DataSourceDocument.GetMonthsDimension(dimension as ITimeDimension).LastLevel;
                case SimpleTimeFilterMenu.TimeLevels.Quarters:
                    return DataSourceDocument.GetQuartersDimension(dimension as ITimeDimension).LastLevel;
                case SimpleTimeFilterMenu.TimeLevels.Years:
                    return DataSourceDocument.GetYearDimension(dimension as ITimeDimension).LastLevel;
            }
            // Reached only when the level is none of Days, Months, Quarters or Years, so callers
            // then assign null as the level parameter.
            return null;
        }

        /// <summary>
        /// Creates the exp of offset relative to the last available member.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <param name="offset">The offset.</param>
        /// <returns></returns>
        public static IMemberExpression CreateRelativeToLast(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level, int offset)
        {
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            // Starts from the last-member expression and, when offset is nonzero, wraps it so the
            // result is shifted by offset members.
            IMemberExpression relativeTmp = null;
            IMemberExpression exp = CreateLastExp(dimension, level);
            // With an offset of zero the plain LastMemberFunction is returned unwrapped, so no
            // RelativeFunction is ever built with a count of zero.
            if (offset == 0)
            {
                relativeTmp = exp;
            }
            else
            {
                RelativeFunction relativeMemberTmp = new RelativeFunction();
                relativeMemberTmp.Parameters["Member Expression"].Assign(exp);
                // The signed offset is kept as it is, so -1 gives the member just before the base.
                // The explicit conversion turns the int into a StaticNumber parameter value.
                relativeMemberTmp.Parameters["Member Count"].Assign((StaticNumber)offset);
                relativeTmp = relativeMemberTmp;
            }
            return relativeTmp;
        }

        /// <summary>
        /// Creates the exp of offset relative to now.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <param name="offset">The offset.</param>
        /// <returns></returns>
        public static IMemberExpression CreateRelativeToNow(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level, int offset)
        {
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            // Mirrors CreateRelativeToLast, but the base expression is the NowFunction instead of
            // the last member.
            IMemberExpression relativeTmp = null;
            //Get now exp
            NowFunction nowTmp = CreateNowExp(dimension, level);
            // An offset of zero returns the NowFunction itself. CreateNow depends on this to
            // produce a range over the current member alone.
            if (offset == 0)
            {
                relativeTmp = nowTmp;
            }
            else
            {
                RelativeFunction relativeMemberTmp = new RelativeFunction();
                relativeMemberTmp.Parameters["Member Expression"].Assign(nowTmp);
                relativeMemberTmp.Parameters["Member Count"].Assign((StaticNumber)offset);
                relativeTmp = relativeMemberTmp;
            }
            return relativeTmp;
        }

        /// <summary>
        /// Creates the single member range.
        /// </summary>
        /// <param name="m">The m.</param>
        /// <param name="caption">The caption.</param>
        /// <returns></returns>
        private static Set CreateSingleMemberRange(IMemberExpression m, string caption)
        {
            // The same expression object is passed as both the start and the end, which gives a
            // range holding one member.
            return CreateRange(m, m, caption);
        }

        /// <summary>
        /// Creates the range.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <param name="caption">The caption.</param>
        /// <returns></returns>
        public static Set CreateRange(IMemberExpression from, IMemberExpression to, String caption)
        {
            // Both ends are required, but the caption may be null or empty.
            PrismNullArgumentException.VerifyNotNull(from, "from");
            PrismNullArgumentException.VerifyNotNull(to, "to");
            RangeSlicer rangeTmp = new RangeSlicer();
            // The two ends are assigned before the caption is set, so a generated title is
            // computed from a slicer whose start and end are already set.
            rangeTmp.Parameters["Start Member"].Assign(from);
            rangeTmp.Parameters["End Member"].Assign(to);
            // A null or empty caption falls back to a title taken from the slicer; any other
            // caption is used as given.
            if (string.IsNullOrEmpty(caption))
            {
                rangeTmp.Caption = SlicerTools.GetSlicerInitTitle(rangeTmp);
            }
            else
            {
                rangeTmp.Caption = caption;
            }
            return Set.CreateCustomRageSet(rangeTmp);
        }

        /// <summary>
        /// Creates the first.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public static Set CreateFirst(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level)
        {
            // The localized First format is filled with the single-member caption for the level,
            // and the result is a one-member range over the first member.
            string capTmp = string.Format(TimeFilters.First, SimpleTimeFilterMenu.GetLevelCaptionForSingleTimeMember(level));
            IMemberExpression expTmp = ExpressionFactory.CreateFirstExp(dimension, level);
            return CreateSingleMemberRange(expTmp, capTmp);
        }

        /// <summary>
        /// Creates the last.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public static Set CreateLast(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level)
        {
            // Same pattern as CreateFirst, using the Last format and the last-member expression.
            string capTmp = string.Format(TimeFilters.Last, SimpleTimeFilterMenu.GetLevelCaptionForSingleTimeMember(level));
            IMemberExpression expTmp = ExpressionFactory.CreateLastExp(dimension, level);
            return CreateSingleMemberRange(expTmp, capTmp);
        }

        /// <summary>
        /// Creates the now.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public static Set CreateNow(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level)
        {
            // The caption is asked for a count of 0, and the true flag marks the now-based
            // wording, which CreateLastAvailableX sets to false. An offset of 0 means the range is
            // just the NowFunction.
            string capTmp = SimpleTimeFilterMenu.FixedItem.GetLastCaption(level, 0, true);
            IMemberExpression expTmp = ExpressionFactory.CreateRelativeToNow(dimension, level, 0);
            return CreateSingleMemberRange(expTmp, capTmp);
        }

        /// <summary>
        /// Creates the previous.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public static Set CreatePrevious(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level)
        {
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            // Uses an offset of -1 from now, so the range covers only the member before the
            // current one, with the same expression at both ends.
            string capTmp = SimpleTimeFilterMenu.PreviousItem.GetPrevCaption(level);
            IMemberExpression expTmp = ExpressionFactory.CreateRelativeToNow(dimension, level, -1);
            return CreateRange(expTmp, expTmp, capTmp);
        }

        /// <summary>
        /// Creates the last available previous.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public static Set CreateLastAvailablePrevious(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level)
        {
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            // Like CreatePrevious, but -1 is measured from the last member instead of from now,
            // and the caption is the same.
            IMemberExpression expTmp = ExpressionFactory.CreateRelativeToLast(dimension, level, -1);
            return CreateRange(expTmp, expTmp, SimpleTimeFilterMenu.PreviousItem.GetPrevCaption(level));
        }

        /// <summary>
        /// Creates the last X.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <param name="x">The x.</param>
        /// <returns></returns>
        public static Set CreateLastX(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level, int x)
        {
            // Turns a count of members into an offset back from now, ignoring the sign. For
            // example, x = 3 gives 2, so the range runs from now-2 to now, which is three members.
            // Inputs of -1, 0 or 1 end at or below 0 and give the current member alone. Math.Abs
            // throws OverflowException for int.MinValue.
            x = Math.Abs(x) - 1;
            if (x <= 0)
            {
                return CreateNow(dimension, level);
            }
            // The end is a fresh NowFunction, and the start is built from its own NowFunction. The
            // caption receives x + 1, which restores the member count the caller asked for.
            return CreateRange(ExpressionFactory.CreateRelativeToNow(dimension, level, -x),
                               ExpressionFactory.CreateNowExp(dimension, level),
                               SimpleTimeFilterMenu.FixedItem.GetLastCaption(level, x + 1, true));
        }

        /// <summary>
        /// Creates the last available X.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="level">The level.</param>
        /// <param name="x">The x.</param>
        /// <returns></returns>
        public static Set CreateLastAvailableX(IDimension dimension, SimpleTimeFilterMenu.TimeLevels level, int x)
        {
            // Same conversion as in CreateLastX, but counted back from the last member. For
            // example, x = -4 gives 3, so the range runs from last-3 to last, which is four
            // members. A result of 0 or below falls back to CreateLast.
            x = Math.Abs(x) - 1;
            if (x <= 0)
            {
                return CreateLast(dimension, level);
            }
            // Passing false to GetLastCaption picks the last-available wording rather than the
            // now-based one used by CreateLastX.
            return CreateRange(ExpressionFactory.CreateRelativeToLast(dimension, level, -x),
                               ExpressionFactory.CreateLastExp(dimension, level),
                               SimpleTimeFilterMenu.FixedItem.GetLastCaption(level, x + 1, false));
        }
    }
}
