/*
 * Rewrites a Prev call into a RelativeFunction over a member expression with a negated member
 * count. IShortcut.Evaluate turns a bare dimension into its current member at Levels[1] and
 * accepts only Time, TimeStamp or numeric dimensions. It then assigns the expression and the count
 * to the new RelativeFunction. Any other dimension type yields an AssemblyResult carrying a build
 * message instead.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [MemberFunctionTypeB]
    public class PrevFunction : MemberFunctionBase, IShortcut
    {
        public PrevFunction()
        {
            Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression, false));
            Parameters.Add(new Parameter(this, "Time Period Count", ParameterValueTypes.Number, false));
        }

        public PrevFunction(string uniqueId) : this()
        {
            uniqueID = uniqueId;
        }

        public override string Name
        {
            get { return "Prev"; }
        }

        public override IDimension ParentDimension
        {
            get
            {
                if(!Parameters["Time Dimension"].IsAssigned)
                {
                    return null;
                }

                IAssignable assigned = Parameters["Time Dimension"].Value.AsIAssignable;
                // A value that is not a dimension is cast to a member expression, so only those
                // two kinds may be assigned here.
                IDimension timeDimension = assigned is IDimension ? (IDimension)assigned : ((IMemberExpression)assigned).ParentDimension;

                return timeDimension;
            }
        }

        public override ILevel ParentLevel
        {
            // Levels[1] matches the level that Evaluate uses for a bare dimension's current
            // member.
            get { return ParentDimension.Levels[1]; }
        }

        #region IShortcut Members

        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            IAssignable dimMbr = Parameters["Time Dimension"].Value.AsIAssignable;
            IMemberExpression mbrExp;
            if(dimMbr is IDimension)
            {
                mbrExp = new CurrentFunction((dimMbr as IDimension).Levels[1]);
            }
            else
            {
                mbrExp = (IMemberExpression)dimMbr;
            }

            IDimension dim = mbrExp.ParentDimension;

            // A numeric dimension passes even when its type is not Time or TimeStamp.
            if(dim.DimensionType != DimensionTypes.Time && dim.DimensionType != DimensionTypes.TimeStamp && !dim.IsNumeric)
            {
                return new AssemblyResult(node, BuildMessage.FunctionDoesNotSupportDimensionType(Name, "Date/Time or Numeric"));
            }

            // This is the count used when none is given.
            IAssignable memberCount = new StaticNumber(-1);

            IFunction fun = new RelativeFunction();
            fun.Parameters["Member Expression"].Assign(mbrExp);
            if(Parameters["Time Period Count"].IsAssigned)
            {
                IAssignable temp = Parameters["Time Period Count"].Value[0];

                // A placeholder is passed on unchanged, without the sign flip. A literal 3 becomes
                // -3.
                if(temp is AssignablesPlaceholder)
                {
                    memberCount = temp;
                }
                else
                {
                    memberCount = new StaticNumber((int)(StaticNumber)temp * -1);
                }
            }
            fun.Parameters["Member Count"].Assign(memberCount);

            return new AssemblyResult(fun);
        }

        #endregion
    }
}
