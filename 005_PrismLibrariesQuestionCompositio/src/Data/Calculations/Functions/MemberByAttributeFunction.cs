/*
 * Defines the "ByAttr" member function. It takes three parameters: a dimension expression, an
 * attribute name string, and an attribute value that may be a string or a numeric expression. Its
 * parent dimension and parent level both come from the first parameter. Each getter refreshes
 * inherited state from the current assignment and then returns the base class result. ParentLevel
 * reads ParentDimension first, so both are refreshed together.
 */
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Management;
    using System;
    using System.Runtime.CompilerServices;

    [MemberFunctionTypeA]
    public sealed class MemberByAttributeFunction : MemberFunctionBase
    {
        public MemberByAttributeFunction()
        {
            base.Parameters.Add(new Parameter(this, "Dimension Expression", ParameterValueTypes.DimensionExpression));
            base.Parameters.Add(new Parameter(this, "Attribute Name", ParameterValueTypes.String));
            base.Parameters.Add(new Parameter(this, "Attribute Value", ParameterValueTypes.String | ParameterValueTypes.NumericExpression));
        }

        internal MemberByAttributeFunction(string uniqueId) : this()
        {
            this.uniqueID = uniqueId;
        }

        public override IDimension ParentDimension
        {
            get
            {
                this.bx = null;
                if (base.Parameters["Dimension Expression"].IsAssigned)
                {
                    this.bx = base.Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
                }
                return base.ParentDimension;
            }
        }

        public override ILevel ParentLevel
        {
            get
            {
                // Cleared first, so an unassigned parameter, or a value that is not an IDimension,
                // leaves it null. Otherwise the level at index 0 of the dimension is stored.
                this.parentLevel = null;
                IDimension parentDimension = this.ParentDimension;
                if (parentDimension != null)
                {
                    this.parentLevel = parentDimension.Levels[0L];
                }
                return base.ParentLevel;
            }
        }

        public override string Name
        {
            get
            {
                return "ByAttr";
            }
        }
    }
}
