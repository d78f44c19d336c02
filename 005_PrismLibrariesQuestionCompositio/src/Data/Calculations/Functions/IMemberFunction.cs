namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    /// <summary>
    /// A function that returns a member (e.g. LastMember, LatestDay); the translators tell such
    /// functions apart from plain members by this interface.
    /// </summary>
    public interface IMemberFunction : IMemberExpression
    {
    }
}
