/*
 * Holds a Relative member call: a member expression and a member count, with no evaluation logic
 * of its own. PrevFunction builds it with a negated count. ParentDimension and ParentLevel both
 * come from the member expression in Parameters[0], so that parameter must stay first.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [MemberFunctionTypeC]
    public sealed class RelativeFunction : MemberFunctionBase
    {
        public RelativeFunction()
        {
            Parameters.Add(new Parameter(this, "Member Expression", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false));
            Parameters.Add(new Parameter(this, "Member Count", ParameterValueTypes.Number, false));
        }

        internal RelativeFunction(string uniqueId) : this()
        {
            uniqueID = uniqueId;
        }

        public override IDimension ParentDimension
        {
            get
            {
                // Cleared on each read, so an unassigned expression leaves no dimension from an
                // earlier read.
                parentDimension = null;

                if(Parameters[0].IsAssigned)
                {
                    parentDimension = (Parameters[0].Value.AsIAssignable as IMemberExpression).ParentDimension;
                }

                return base.ParentDimension;
            }
        }

        public override ILevel ParentLevel
        {
            get
            {
                parentLevel = null;

                if(Parameters[0].IsAssigned)
                {
                    // This is the expression's own level; the member count does not change it.
                    parentLevel = (Parameters[0].Value.AsIAssignable as IMemberExpression).ParentLevel;
                }

                return base.ParentLevel;
            }
        }

        public override string Name
        {
            get { return "Relative"; }
        }
    }
}
