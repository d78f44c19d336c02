namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Properties for a file-based source given by its path and an optional password.
    /// </summary>
    public interface IFileConnectionProperties : IConnectionProperties {
        string Password { get; set; }
        string Path { get; set; }
    }
}
