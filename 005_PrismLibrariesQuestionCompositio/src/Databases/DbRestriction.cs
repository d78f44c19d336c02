/*
 * Declares DbRestriction with only a private constructor, so no code outside the class can create
 * an instance.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases
{
	public class DbRestriction
	{
		private DbRestriction() {}
	}
}
