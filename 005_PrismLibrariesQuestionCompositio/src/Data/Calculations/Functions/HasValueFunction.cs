namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using System;
    using System.Text;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;

    /// <summary>
    /// A boolean function returning true or false, depending on the value of an evaluated <see cref="MeasuredValue"/> operand.
    /// </summary>
    public class HasValueFunction : BoolFunctionBase
    {
        /// <summary>
        /// Creates a HasValueFunction object from the argument provided.
        /// </summary>
        public static HasValueFunction CreateFromMeasuredValue(MeasuredValue mv)
        {
            HasValueFunction function = new HasValueFunction();

            // A null argument is replaced by a default MeasuredValue, so the parameter is always
            // assigned.
            if (mv == null)
            {
                mv = new MeasuredValue();
            }
            
            // The string "Measured Value" has to match the parameter name set up in the
            // constructor, or the lookup fails.
            function.Parameters["Measured Value"].Assign(new IAssignable[] { mv });

            return function;
        }

        /// <summary>
        /// Constructs a function from a measured value argument.
        /// </summary>
        public HasValueFunction()
        {
            Parameter p = new Parameter(this, "Measured Value", ParameterValueTypes.MeasuredValue, false);
            this.Parameters.Add(p);
        }

        /// <summary>
        /// Constructs a function from a unique name.
        /// 
        /// This constructor is required per IPrototype.
        /// </summary>
        internal HasValueFunction(String uniqueId)
            : this()
        {
            this.uniqueID = uniqueId;
        }

        #region IFunction Members

        /// <summary>
        /// The name of the function.
        /// </summary>
        public override String Name
        {
            get { return "HasValue"; }
        }

        /// <summary>
        /// Expresses the function's state as a string, in a readable format.
        /// </summary>
        public override String ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(this.Name);
            sb.Append("(");
            // Throws if the parameter was never assigned; using CreateFromMeasuredValue ensures
            // that it is.
            sb.Append(((IUalExpression)this.Parameters["Measured Value"].Value.AsIAssignable).ToFlatExpression());
            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// Expresses the function's state as a string, in a format that can be re-parsed by the default parser.
        /// </summary>
        public override String ToExpression()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(this.Name);
            sb.Append("(");
            sb.Append(((IUalExpression)this.Parameters["Measured Value"].Value.AsIAssignable).ToExpression());
            sb.Append(")");

            return sb.ToString();
        }
        #endregion
    }
}
