/*
 * Parameter type accepting only StaticString values.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
	public sealed class StringType : ParTypeBase
	{
		public StringType(string name)
		{
			this.name = name;
		}

		public override bool DoesMatch(object o)
		{
			// A plain System.String is not a StaticString and fails.
			return (o is StaticString);
		}
	}
}
