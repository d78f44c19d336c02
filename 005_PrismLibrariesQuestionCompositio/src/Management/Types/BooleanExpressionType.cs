/*
 * Parameter type accepting boolean expressions: the nine logical and comparison operators or a
 * StaticBoolean.
 */
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
    public class BooleanExpressionType : ParTypeBase
    {
        public BooleanExpressionType(string name)
        {
            this.name = name;
        }

        public override bool DoesMatch(object o)
        {
            // Uses the same list as LiteralTypes' BOOLEAN_EXPRESSION branch. Null fails every
            // is-test and returns false.
            return (o is AndOperator || o is OrOperator || o is NotOperator || o is EqualsToOperator || o is GreaterThanOperator || o is GreaterThanOrEqualToOperator || o is LessThanOperator || o is LessThanOrEqualToOperator || o is NotEqualsToOperator || o is StaticBoolean);
        }
    }
}
