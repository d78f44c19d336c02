/*
 * Parameter type accepting exactly the objects that implement IMemberExpression.
 */
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
    public class MemberExpressionType : ParTypeBase
    {
        public MemberExpressionType(string name)
        {
            this.name = name;
        }

        public override bool DoesMatch(object o)
        {
            // Null gives false, as does an object of any other type.
            return (o is IMemberExpression);
        }
    }
}
