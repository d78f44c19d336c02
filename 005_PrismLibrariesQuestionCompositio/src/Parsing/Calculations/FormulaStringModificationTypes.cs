/*
 * Edits made to a formula string: remove text or insert text.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    public enum FormulaStringModificationTypes
    {
        RemoveString,
        InsertString
    }
}
