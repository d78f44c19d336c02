/*
 * Result of comparing two query tables: identical, one contained in the other, or unrelated.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum SqlTableComparison
    {
        Identical,
        Contained,
        Unrelated
    }
}
