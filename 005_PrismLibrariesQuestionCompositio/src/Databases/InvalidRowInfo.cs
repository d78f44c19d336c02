/*
 * Declares InvalidRowInfo, a public class with no members.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public class InvalidRowInfo
    { }
}
