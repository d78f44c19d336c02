/*
 * Abstract base class that declares no members of its own.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	internal abstract class TableOptimizer
	{
	}
}
