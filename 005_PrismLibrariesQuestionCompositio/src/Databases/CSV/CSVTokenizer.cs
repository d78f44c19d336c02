/*
 * Declares an empty CSVTokenizer class with no members or behaviour.
 */
namespace Prism.Libraries.QuestionComposition.Databases.CSV
{
	public class CSVTokenizer
	{
	}
}
