/*
 * Implements the "Next" shortcut, which Evaluate rewrites into a RelativeFunction over a member
 * expression and a member count. "Time Dimension" is a dimension or a dimension expression, and
 * "Time Period Count" is an optional number. ParentDimension returns the first parameter, and
 * ParentLevel returns its level at index 1. That is the same level Evaluate uses when it turns a
 * bare dimension into a current-member expression.
 */
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Management;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
    using Prism.Runtime.Common.Parsing;

    [MemberFunctionTypeB]
    public class NextFunction : MemberFunctionBase, IShortcut
    {
        public NextFunction()
        {
            base.Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression));
            base.Parameters.Add(new Parameter(this, "Time Period Count", ParameterValueTypes.Number));
        }

        public NextFunction(string uniqueId) : this()
        {
            this.uniqueID = uniqueId;
        }

        public override string Name
        {
            get
            {
                return "Next";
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
                return (IDimension) base.Parameters["Time Dimension"].Value.AsIAssignable;
            }
        }

        public override ILevel ParentLevel
        {
            get
            {
                IDimension parentDimension = this.ParentDimension;
                if (parentDimension == null)
                {
                    return null;
                }
                return parentDimension.Levels[1L];
            }
        }

        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            IAssignable item = base.Parameters["Time Dimension"].Value.AsIAssignable;
            IMemberExpression expression = (item is IDimension) ? ((new CurrentFunction(((IDimension) item).Levels[1L]))) : ((IMemberExpression) item);
            IDimension parentDimension = expression.ParentDimension;
            // Time, TimeStamp and numeric dimensions pass. Any other dimension type ends
            // evaluation with an error result that names this function and the supported kinds.
            if (((parentDimension.DimensionType != DimensionTypes.Time) && (parentDimension.DimensionType != DimensionTypes.TimeStamp)) && !parentDimension.IsNumeric)
            {
                return new AssemblyResult(node, BuildMessage.FunctionDoesNotSupportDimensionType(this.Name, "Date/Time or Numeric"));
            }
            // The default count of 1 is used when no period count is assigned.
            IAssignable c = new StaticNumber(1);
            IFunction function = new RelativeFunction();
            function.Parameters["Member Expression"].Assign(new IAssignable[] { expression });
            if (base.Parameters["Time Period Count"].IsAssigned)
            {
                // Element 0 of the value is tested for a placeholder. The other path reads the
                // value through AsIAssignable and casts it.
                IAssignable assignable = base.Parameters["Time Period Count"].Value[0];
                // A placeholder assignable is passed through unchanged, and any other value is
                // cast to StaticNumber. Example: Next(Time, 3) gives Relative(Member Expression =
                // Current on level index 1, Member Count = 3), and Next(Time) gives count 1.
                c = (assignable is AssignablesPlaceholder) ? assignable : ((StaticNumber) base.Parameters["Time Period Count"].Value.AsIAssignable);
            }
            function.Parameters["Member Count"].Assign(new IAssignable[] { c });
            return new AssemblyResult((object) function);
        }
    }
}
