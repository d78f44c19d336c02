namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Kinds of date-time function.
    /// </summary>
    public enum DateTimeFunctionType
    {
        CreateFromLevels
    }
}
