namespace Prism.Runtime.AES.Windows
{
    /// <summary>
    /// Marshals a one-string call (status bar texts) to the environment thread.
    /// </summary>
    public delegate void StringHandler(string value);
}
