namespace Prism.Runtime.AES.Commands
{
    /// <summary>
    /// Chain of inner commands with the index of the next one to run.
    /// </summary>
    public interface ICommandChainOLD : ICommand
    {
        /// <summary>
        /// Determines the next internal command to be run in the command chain
        /// </summary>
        int NextInternalCommand { get; }
        /// <summary>
        /// Returns list of internal commands
        /// </summary>
        CommandsCollection InternalCommands { get; }
    }
}
