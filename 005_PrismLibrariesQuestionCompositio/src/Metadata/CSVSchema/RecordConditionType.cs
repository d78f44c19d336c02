/*
 * Rules that keep or drop CSV records by their text (contains, begins, ends, enclosed or regex
 * match), each in an include and an exclude form, with None applying no rule.
 */
namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    public enum RecordConditionType
    {
        None,
        IncludeIfContains,
        IncludeIfBegins,
        IncludeIfEnds,
        IncludeIfEnclosed,
        IncludeIfMatchRegex,
        ExcludeIfContains,
        ExcludeIfBegins,
        ExcludeIfEnds,
        ExcludeIfEnclosed,
        ExcludeIfMatchRegex
    }
}
