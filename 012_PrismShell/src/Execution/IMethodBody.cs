namespace Prism.Shell.Execution
{
    /// <summary>
    /// Body of an execution method: created per run, its settable properties filled from the
    /// parameters, then executed.
    /// </summary>
    public interface IMethodBody
    {
        ExecutionResult Execute(ExecutionMethod m, ExecutionArgs args);
    }
}
