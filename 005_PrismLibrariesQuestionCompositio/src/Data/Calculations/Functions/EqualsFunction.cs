namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using System;
    using System.Text;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;

    /// <summary>
    /// A function to check if a dimension is of a particular type.
    /// </summary>
    public class EqualsFunction : BoolFunctionBase
    {
        /// <summary>
        /// Constructs a type check function, given a dimension argument to check type on.
        /// </summary>
        public EqualsFunction(IDimension d, String expression)
            : this()
        {
            // Parameter 0 is the dimension expression and parameter 1 the string expression,
            // following the order set up in the default constructor.
            this.Parameters[0].Assign(new IAssignable[] { d });
            // The raw string is wrapped as a StaticString so it can be assigned like any other
            // parameter value.
            this.Parameters[1].Assign(new IAssignable[] { (StaticString)expression });
        }

        /// <summary>
        /// Constructs a type check function.
        /// </summary>
        public EqualsFunction()
        {
            Parameter p = new Parameter(this, "Dimension Expression", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression, false);
            this.Parameters.Add(p);

            p = new Parameter(this, "String Expression", ParameterValueTypes.String | ParameterValueTypes.StringExpression, false);
            this.Parameters.Add(p);
        }

        /// <summary>
        /// Constructs a function from a unique name.
        /// 
        /// This constructor is required per IPrototype.
        /// </summary>
        internal EqualsFunction(String uniqueId)
            : this()
        {
            // The prototype system creates the function through this constructor, so the
            // parameters must already exist before the ID is stored.
            this.uniqueID = uniqueId;
        }

        #region IFunction Members

        /// <summary>
        /// The name of the function.
        /// </summary>
        public override String Name
        {
            get { return "Equals"; }
        }

        /// <summary>
        /// Expresses the function's state as a string, in a readable format.
        /// </summary>
        public override String ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Equals");
            sb.Append("(");
            // Both parameters must be assigned and must implement IUalExpression, or these casts
            // fail.
            sb.Append(((IUalExpression)this.Parameters["Dimension Expression"].Value.AsIAssignable).ToFlatExpression());
            sb.Append(", ");
            sb.Append(((IUalExpression)this.Parameters["String Expression"].Value.AsIAssignable).ToFlatExpression());
            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// Expresses the function's state as a string, in a format that can be re-parsed by the default parser.
        /// </summary>
        public override String ToExpression()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Equals");
            sb.Append("(");
            // ToExpression is used on each parameter so the whole result can be parsed again;
            // ToFlatExpression would not be enough here.
            sb.Append(((IUalExpression)this.Parameters["Dimension Expression"].Value.AsIAssignable).ToExpression());
            sb.Append(", ");
            sb.Append(((IUalExpression)this.Parameters["String Expression"].Value.AsIAssignable).ToExpression());
            sb.Append(")");

            return sb.ToString();
        }
        #endregion
    }
}
