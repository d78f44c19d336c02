/*
 * Parameter type accepting measured values or any member expression.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
	public sealed class MeasuredValueType : ParTypeBase
	{
		public MeasuredValueType(string name)
		{
			this.name = name;
		}

		public override bool DoesMatch(object o)
		{
			// Any IMemberExpression passes, which makes this type accept everything
			// MemberExpressionType accepts, plus MeasuredValue.
			return (o is IMemberExpression || o is MeasuredValue);
		}
	}
}
