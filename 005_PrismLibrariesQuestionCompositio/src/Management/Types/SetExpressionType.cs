/*
 * Parameter type accepting sets, slicers or an assignables placeholder.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;


namespace Prism.Libraries.QuestionComposition.Management.Types
{
	public sealed class SetExpressionType : ParTypeBase
	{
		public SetExpressionType(string name)
		{
			this.name = name;
		}

		public override bool DoesMatch(object o)
		{
			// Unlike LiteralTypes, this does not separate measure sets from other sets; both pass
			// here.
			return (o is ISet || o is ISlicer || o is AssignablesPlaceholder);
		}
	}
}
