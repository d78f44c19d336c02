/*
 * Parameter type accepting static numbers or an assignables placeholder.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
	public sealed class NumberType : ParTypeBase
	{
		public NumberType(string name)
		{
			this.name = name;
		}

		public override bool DoesMatch(object o)
		{
			// A placeholder passes without any check on its content.
			return (o is StaticNumber || o is AssignablesPlaceholder);
		}
	}
}
