/*
 * Chooses whether filling a table appends rows or replaces them.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public enum TableFillMode
    {
        Append,
        Replace
    }
}
