namespace Prism.Runtime.AES.Commands
{
    /// <summary>
    /// Called back by commands when the command has changed its state
    /// </summary>
    public delegate void CommandExecuteDelegate(ICommand source, CommandEventArgs e);

    /// <summary>
    /// Represents a method that receives a command.
    /// </summary>
    public delegate void CommandDelegate(ICommand cmd);
}
