namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using System;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Serialization;

    /// <summary>
    /// A class to derive a member's actual value
    /// (warning, only works when a member is in context)
    /// </summary>
    public class MemberValueFunction : NumericFunctionBase
    {
        /// <summary>
        /// Constructs an MemberValue Function.
        /// </summary>
        public MemberValueFunction()
        {
            // Accepts a dimension or a dimension expression; the member value itself comes from
            // the evaluation context.
            this.Parameters.Add(new Parameter(this, "Member", ParameterValueTypes.DimensionExpression | ParameterValueTypes.Dimension, false));
        }

        /// <summary>
        /// Constructs an MemberValue Function.
        /// </summary>
        public MemberValueFunction(IDimension d)
            : this()
        {
            this.Parameters[0].Assign(new IAssignable[] { d });
        }

        /// <summary>
        /// Constructs a function from a unique name.
        /// 
        /// This constructor is required so that the prototype system can infer our type and get our information.
        /// </summary>
        public MemberValueFunction(String uniqueId)
            : this()
        {
            this.uniqueID = uniqueId;
        }

        /// <summary>
        /// Gets the value type of this function.
        /// </summary>
        public override ParameterValueTypes GetValueType()
        {
            // Reports every value type, so the result can go into any parameter slot.
            return ParameterValueTypes.All;
        }

        /// <summary>
        /// The name of the function.
        /// </summary>
        public override String Name
        {
            get { return "Val"; }
        }
    }
}
