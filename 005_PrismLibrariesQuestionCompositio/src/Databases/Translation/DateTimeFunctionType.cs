namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Kinds of date-time function.
    /// </summary>
    public enum DateTimeFunctionType
    {
        CreateFromLevels,
        // Other names callers use: a date-time made of its year, month, day, hour, minute and
        // second parts.
        Make_Date_Time = CreateFromLevels
    }
}
