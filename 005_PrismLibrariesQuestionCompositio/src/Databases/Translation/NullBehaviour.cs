/*
 * Policy for null values: none set, always ignore, or always retain.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum NullBehaviour
    {
        None,
        IgnoreAlways,
        RetainAlways
    }
}
