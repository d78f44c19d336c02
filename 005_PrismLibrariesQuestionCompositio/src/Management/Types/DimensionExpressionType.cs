/*
 * Parameter type accepting any dimension or level.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
	public sealed class DimensionExpressionType : ParTypeBase
	{
		public DimensionExpressionType(string name)
		{
			this.name = name;
		}

		public override bool DoesMatch(object o)
		{
			// Null fails both tests and yields false.
			return (o is IDimension || o is ILevel);
		}
	}
}
