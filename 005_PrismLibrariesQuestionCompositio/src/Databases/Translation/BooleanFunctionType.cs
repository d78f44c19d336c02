/*
 * Kinds of text match a boolean function can apply: substring, prefix, suffix or exact equality.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum BooleanFunctionType
    {
        Contains,
        BeginsWith,
        EndsWith,
        Equals,
    }

}
