using System;

namespace Prism.Shell
{
    /// <summary>
    /// Where the shell writes its text, colours and error state.
    /// </summary>
    public interface IOutputChannel
    {
        ConsoleColor ForegroundColor { get; set; }

        ConsoleColor BackgroundColor { get; set; }

        void ResetColor();

        void SetError(string error);

        void WriteLine();

        void SetColor();

        void WriteLine(string format, params object[] arg);

        void Write(string format, params object[] arg);
    }
}
