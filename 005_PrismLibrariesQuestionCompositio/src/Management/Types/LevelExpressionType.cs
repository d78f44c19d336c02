/*
 * Parameter type accepting level expressions, and dimensions as well.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
	public sealed class LevelExpressionType : ParTypeBase
	{
		public LevelExpressionType(string name)
		{
			this.name = name;
		}

		public override bool DoesMatch(object o)
		{
			// An IDimension passes even though it is not an ILevelExpression.
			return (o is ILevelExpression || o is IDimension);
		}
	}
}
