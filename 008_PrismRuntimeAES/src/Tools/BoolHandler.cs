namespace Prism.Runtime.AES.Tools
{
    /// <summary>
    /// Handles an event that reports a yes/no outcome (ExeChain.Finished: whether every command succeeded).
    /// </summary>
    public delegate void BoolHandler(bool value);
}
