/*
 * Declares an empty public DatabaseSchemaManager class with no members.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
	public class DatabaseSchemaManager
	{
	}
}
