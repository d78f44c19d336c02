/*
 * Names four reference values of a column: first, last, minimum and maximum.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public enum KnownColumnValues {
        First,
        Last,
        Min,
        Max
    }
}
