/*
 * Rewrites a LatestMonth call over a time dimension into a LastMemberFunction applied to that
 * dimension's month level. The constructor registers one "Time Dimension" parameter, and all three
 * members read it. Evaluate checks it and builds the replacement function. ParentDimension and
 * ParentLevel report the assigned dimension and its month level to callers that need them without
 * running the rewrite.
 */
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Time;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
    using Prism.Runtime.Common.Parsing;

    public class LatestMonthFunction : MemberFunctionBase, IShortcut
    {
        public LatestMonthFunction()
        {
            base.Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression));
        }

        public LatestMonthFunction(string uniqueId) : this()
        {
            this.uniqueID = uniqueId;
        }

        /// <summary>
        /// Reads the parameter value without an IsAssigned check, so the parameter must be assigned
        /// before this runs. A dimension that is not an ITimeDimension gives an error result tied
        /// to the node. A time dimension with no month level gives an error naming its caption and
        /// "Months". Otherwise the result carries the new LastMemberFunction, which takes this
        /// function's place.
        /// </summary>
        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            IDimension timeDimension = (IDimension) base.Parameters["Time Dimension"].Value.AsIAssignable;
            if (!(timeDimension is ITimeDimension))
            {
                return new AssemblyResult(node, BuildMessage.NotATimeDimension(timeDimension.Caption));
            }
            ITimeDimension dimension2 = timeDimension as ITimeDimension;
            if (dimension2.MonthLevel == null)
            {
                return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(dimension2.Caption, "Months"));
            }
            LastMemberFunction lastMemberFunction = new LastMemberFunction();
            // The rewrite depends on the parameter name "Dimension Expression" matching what
            // LastMemberFunction registers.
            lastMemberFunction.Parameters["Dimension Expression"].Assign(new IAssignable[] { dimension2.MonthLevel });
            return new AssemblyResult(lastMemberFunction);
        }

        public override string Name
        {
            get
            {
                return "LatestMonth";
            }
        }

        public override IDimension ParentDimension
        {
            get
            {
                if (!base.Parameters["Time Dimension"].IsAssigned)
                {
                    return null;
                }
                return (ITimeDimension) base.Parameters["Time Dimension"].Value.AsIAssignable;
            }
        }

        public override ILevel ParentLevel
        {
            get
            {
                IDimension parentDimension = this.ParentDimension;
                // Gives null while the parameter is unassigned, so the cast below only runs on an
                // assigned value.
                if (parentDimension == null)
                {
                    return null;
                }
                return ((ITimeDimension) parentDimension).MonthLevel;
            }
        }
    }
}
