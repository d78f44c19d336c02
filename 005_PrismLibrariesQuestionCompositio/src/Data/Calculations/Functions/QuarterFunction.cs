/*
 * Rewrites a Quarter call into an AncestorFunction that takes a member's ancestor at the quarter
 * level of its time dimension. IShortcut.Evaluate accepts a bare dimension or a member expression.
 * It rejects non-time dimensions, and dimensions whose resolved form has no quarter level, with an
 * AssemblyResult carrying a build message. Otherwise it returns the built AncestorFunction.
 * ParentDimension and ParentLevel report the dimension and its quarter level without running that
 * rewrite.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [MemberFunctionTypeB]
    public class QuarterFunction : MemberFunctionBase, IShortcut
    {
        public QuarterFunction()
        {
            Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression, false));
        }

        public QuarterFunction(string uniqueId) : this()
        {
            uniqueID = uniqueId;
        }

        public override string Name
        {
            get { return "Quarter"; }
        }

        public override IDimension ParentDimension
        {
            get
            {
                // An unassigned parameter gives null here, and so does ParentLevel.
                if(!Parameters["Time Dimension"].IsAssigned)
                {
                    return null;
                }

                IAssignable assigned = Parameters["Time Dimension"].Value.AsIAssignable;
                IDimension timeDimension = assigned as IDimension;
                // A value that is neither a dimension nor a member expression leaves this null.
                if(timeDimension == null && assigned is IMemberExpression)
                {
                    timeDimension = (assigned as IMemberExpression).ParentDimension;
                }

                return timeDimension;
            }
        }

        public override ILevel ParentLevel
        {
            get
            {
                IDimension dimension = ParentDimension;
                // Unlike Evaluate, this reads QuarterLevel straight from ParentDimension without
                // resolving it through FindRealDimension. It returns null for a non-time
                // dimension.
                if(dimension is ITimeDimension)
                {
                    ITimeDimension timeDimension = dimension as ITimeDimension;
                    return timeDimension.QuarterLevel;
                }

                return null;
            }
        }

        #region IShortcut Members

        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            IAssignable dimMbr = Parameters["Time Dimension"].Value.AsIAssignable;
            IMemberExpression mbrExp;
            if(dimMbr is IDimension)
            {
                // A bare dimension is turned into its current member at Levels[1], which is
                // passed to Ancestor below.
                mbrExp = new CurrentFunction((dimMbr as IDimension).Levels[1]);
            }
            else
            {
                mbrExp = (IMemberExpression)dimMbr;
            }

            IDimension dimension = mbrExp.ParentDimension;

            // The type is checked on the expression's own dimension, before it is resolved.
            if(!(dimension is ITimeDimension))
            {
                return new AssemblyResult(node, BuildMessage.NotATimeDimension(dimension.Caption));
            }

            ITimeDimension timeDimension = dimension as ITimeDimension;
            // The quarter level is taken from the dimension that FindRealDimension returns, not
            // from the one the expression reports.
            timeDimension = dimension.ParentDataSource.FindRealDimension(timeDimension) as ITimeDimension;

            if(timeDimension.QuarterLevel == null)
            {
                return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(timeDimension.Caption, "Quarters"));
            }

            ILevel quarterLevel = timeDimension.QuarterLevel;

            AncestorFunction ancestor = new AncestorFunction();
            // The converted expression is passed to Ancestor, so a bare dimension reaches it as
            // its current member.
            ancestor.Parameters["Member Expression"].Assign((IAssignable)mbrExp);
            // Both Ancestor parameters are assigned by name.
            ancestor.Parameters["Level Expression"].Assign(quarterLevel);

            return new AssemblyResult(ancestor);
        }

        #endregion
    }
}
