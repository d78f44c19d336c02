namespace Prism.Libraries.QuestionComposition.Tools
{
    /// <summary>
    /// Notifies about one found item, with the arguments the notifier was given.
    /// </summary>
    public delegate void GenericHandler<T>(T item, params object[] args);
}
