/*
 * How CSV records are split into fields: by a delimiter or by fixed widths.
 */
namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    public enum CSVType
    {
        Delimited,
        FixedLength
    }
}
