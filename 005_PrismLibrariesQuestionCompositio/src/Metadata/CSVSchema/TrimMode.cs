/*
 * Which ends of a field value are trimmed: none, both, left or right.
 */
namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    public enum TrimMode
    {
        None,
        Both,
        Left,
        Right
    }
}
