/*
 * Condition that compares a left column with one other operand, which may be a column, a string,
 * an int, a decimal or null. The Is... flags say which kind of operand applies, and the operator
 * says how the two are compared.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IComparisonExpression : IBooleanExpression
    {
        ISqlColumn LeftColumn { get; }
        ISqlColumn ComparedColumn { get; }

        string ComparedString { get; }
        int ComparedInt { get; }
        decimal ComparedDecimal { get; }

        bool IsColumnComparison { get; }
        bool IsStringComparison { get; }
        bool IsIntComparison { get; }
        bool IsDecimalComparison { get; }
        bool IsNullComparison { get; }

        ComparisonOperator Operator { get; }
    }
}
