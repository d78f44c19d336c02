/*
 * When CSV fields are quoted: always, or optionally on read, on write, or on both.
 */
namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    public enum QuoteMode
    {
        AlwaysQuoted,
        OptionalForRead,
        OptionalForWrite,
        OptionalForBoth
    }
}
