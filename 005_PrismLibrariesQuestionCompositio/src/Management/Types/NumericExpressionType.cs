/*
 * Parameter type accepting numeric expressions, member expressions and dimensions flagged as
 * numeric.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
	public sealed class NumericExpressionType : ParTypeBase
	{
		public NumericExpressionType(string name)
		{
			this.name = name;
		}

		public override bool DoesMatch(object o)
		{
			// A dimension passes here only when IsNumeric is true. A non-numeric dimension falls
			// through to the interface tests below.
			if (o is IDimension && (o as IDimension).IsNumeric)
			{
				return true;
			}

			return (o is INumericExpression || o is IMemberExpression);
		}
	}
}
