/*
 * Rewrites a LatestYear call over a time dimension into a LastMemberFunction applied to that
 * dimension's year level. The constructor registers one "Time Dimension" parameter, and all three
 * members read it. Evaluate checks it and builds the replacement function. ParentDimension and
 * ParentLevel report the assigned dimension and its year level to callers that need them without
 * running the rewrite.
 */
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Time;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
    using Prism.Runtime.Common.Parsing;

    public class LatestYearFunction : MemberFunctionBase, IShortcut
    {
        public LatestYearFunction()
        {
            base.Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression));
        }

        public LatestYearFunction(string uniqueId) : this()
        {
            this.uniqueID = uniqueId;
        }

        /// <summary>
        /// Reads the parameter value without an IsAssigned check, so the parameter must be assigned
        /// before this runs. Only the non-time case goes through result2 and returns after the if.
        /// The missing-year-level error and the LastMemberFunction rewrite return directly from the
        /// else branch.
        /// </summary>
        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            AssemblyResult result2;
            IDimension timeDimension = (IDimension) base.Parameters["Time Dimension"].Value.AsIAssignable;
            if (!(timeDimension is ITimeDimension))
            {
                result2 = new AssemblyResult(node, BuildMessage.NotATimeDimension(timeDimension.Caption));
            }
            else
            {
                ITimeDimension yearDimension = (ITimeDimension) timeDimension;
                if (yearDimension.YearLevel == null)
                {
                    // The caption is read through IMetadataElement, and the error names it
                    // together with "Years".
                    return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(((IMetadataElement) yearDimension).Caption, "Years"));
                }
                LastMemberFunction result = new LastMemberFunction();
                // The rewrite depends on the parameter name "Dimension Expression" matching what
                // LastMemberFunction registers.
                result.Parameters["Dimension Expression"].Assign(new IAssignable[] { yearDimension.YearLevel });
                return new AssemblyResult(result);
            }
            return result2;
        }

        public override string Name
        {
            get
            {
                return "LatestYear";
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
                return ((ITimeDimension) parentDimension).YearLevel;
            }
        }
    }
}
