using System.Collections.Generic;

namespace Prism.Shell
{
    /// <summary>
    /// Host of the shell: its output channel and its loaded top-level commands.
    /// </summary>
    public interface IShellEnvironment
    {
        IOutputChannel Out { get; }

        IEnumerable<Command> Commands { get; }

        /// <summary>
        /// Loads the command definitions embedded in the shell assembly.
        /// </summary>
        void InitAttachedCommands();
    }
}
