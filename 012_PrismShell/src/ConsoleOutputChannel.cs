using System;

namespace Prism.Shell
{
    /// <summary>
    /// This class represents a console output channel.
    /// </summary>
    public class ConsoleOutputChannel : IOutputChannel
    {
        /// <summary>
        /// Gets or sets the foreground color of the output.
        /// </summary>
        public ConsoleColor ForegroundColor
        {
            get { return Console.ForegroundColor;  }
            set { Console.ForegroundColor = value; }
        }

        /// <summary>
        /// Gets or sets the background color of the output.
        /// </summary>
        public ConsoleColor BackgroundColor
        {
            get { return Console.BackgroundColor; }
            set { Console.BackgroundColor = value; }
        }

        /// <summary>
        /// Reset the colors of the output.
        /// </summary>
        public void ResetColor()
        {
            Console.ResetColor();
        }

        /// <summary>
        /// Errors are dropped here, so a read failure reported through SetError is never shown on
        /// the console.
        /// </summary>
        public void SetError(string error)
        {
        }

        /// <summary>
        /// Writes a line.
        /// </summary>
        public void WriteLine()
        {
            Console.WriteLine();
        }

        /// <summary>
        /// Writes a line.
        /// </summary>
        public void SetColor()
        {
            Console.WriteLine();
        }

        /// <summary>
        /// Writes a formatted line.
        /// </summary>
        /// <param name="format">The output format</param>
        /// <param name="arg">The arguments</param>
        public void WriteLine(string format, params object[] arg)
        {
            // The text is treated as a format string, so literal braces in it must be doubled.
            Console.WriteLine(format, arg);
        }

        /// <summary>
        /// Writes a line to the console
        /// </summary>
        /// <param name="format">the line to write.</param>
        /// <param name="arg">optional arguments</param>
        public void Write(string format, params object[] arg)
        {
            Console.Write(format, arg);
        }
    }
}
