using Prism.Libraries.QuestionComposition.Data.Parameterization;
using System.Text;

namespace Prism.Libraries.QuestionComposition.Data.Expressions
{
    /// <summary>
    /// Represents a logical 'AND' operator.
    /// </summary>
    public class AndOperator : OperatorBase
    {
        #region construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.AndOperator">AndOperator</see> class.
        /// </summary>
        public AndOperator()
        {
            // Add a boolean expression parameter to this class that accepts boolean expressions.
            Parameter p1 = new Parameter(this, "BooleanExpressionInput", ParameterValueTypes.BooleanExpression, true);
            // Single parameter holding every condition to combine; the true argument is passed to
            // the Parameter constructor.
            this.Parameters.Add(p1);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.AndOperator">AndOperator</see> using a specific unique id.
        /// </summary>
        /// <param name="uniqueId">Unqiue id to use.</param>
        internal AndOperator(string uniqueId)
            : this()
        {
            _UniqueId = uniqueId;
        }
        #endregion construction

        #region methods

        /// <summary>
        /// Clones this object to create a new, independent copy of the original object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public override IAssignable DeepClone()
        {
            return DeepClone(false);
        }
        /// <summary>
        /// Clones this object to create a new, independent copy of the original object.
        /// </summary>
        /// <param name="keepID">If true the clone operation yields the same ID as the source object.</param>
        /// <returns>A copy of this object.</returns>
        public override IAssignable DeepClone(bool keepID)
        {
            // The constructor recreates the parameter list, so parameter i of the clone lines up
            // with parameter i here.
            AndOperator o = new AndOperator();
            if (keepID) {
                o._UniqueId = _UniqueId;
            }
            for (int i = 0; i < this.Parameters.Count; i++) {
                if (this.Parameters[i].IsAssigned) {
                    IAssignable[] assignableParamValues = this.Parameters[i].Value.AsIAssignableArray;
                    IAssignable[] clonedparamValues = new IAssignable[assignableParamValues.Length];
                    for (int j = 0; j < assignableParamValues.Length; j++) {
                        // keepID is passed on, so child ids are kept or renewed together with this
                        // operator's.
                        clonedparamValues[j] = assignableParamValues[j].DeepClone(keepID);
                    }
                    o.Parameters[i].Assign(clonedparamValues);
                }
            }
            return o;
        }

        /// <summary>
        /// Returns parameter value type that the filter object expression returns.
        /// </summary>
        /// <returns>The value type that the calculation object returns.</returns>
        public override ParameterValueTypes GetValueType() {
            return ParameterValueTypes.BooleanExpression;
        }

        /// <summary>
        /// Returns the flat query execution expression for this calculation object.
        /// </summary>
        /// <returns>The query execution expression.</returns>
        public override string ToFlatExpression()
        {
            StringBuilder expression = new StringBuilder();
            AssignableReadOnlyDictionary arguments = this.Parameters["BooleanExpressionInput"].Value.AsReadOnlyDictionary;
            // Needs at least one assigned condition; each one must implement IUalExpression or the
            // cast throws.
            expression.Append(((IUalExpression)arguments[0]).ToFlatExpression());
            for (int i = 1; i < arguments.Count; i++) {
                // Conditions join in argument order with no parentheses added, e.g. A, B, C give
                // "A AND B AND C".
                expression.Append(" AND ");
                expression.Append(((IUalExpression)arguments[i]).ToFlatExpression());
            }
            return expression.ToString();
        }

        /// <summary>
        /// Returns the reconstructable expression for this calculation object.
        /// </summary>
        /// <returns>The query execution expression.</returns>
        public override string ToExpression()
        {
            StringBuilder expression = new StringBuilder();
            AssignableReadOnlyDictionary arguments = this.Parameters["BooleanExpressionInput"].Value.AsReadOnlyDictionary;
            expression.Append(((IUalExpression)arguments[0]).ToExpression());
            for (int i = 1; i < arguments.Count; i++) {
                expression.Append(" AND ");
                expression.Append(((IUalExpression)arguments[i]).ToExpression());
            }
            return expression.ToString();
        }

        #endregion methods
    }
}
