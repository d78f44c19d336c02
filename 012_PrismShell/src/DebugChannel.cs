/*
 * Output channel that discards all colour handling and forwards text to OutputHandler and errors
 * to ErrorHandler. It does nothing for either when the matching handler is null.
 */
using System;

namespace Prism.Shell
{
	public class DebugChannel : IOutputChannel
	{
		/// <summary>
		/// Colours always read as Black, and assignments are ignored.
		/// </summary>
		public ConsoleColor ForegroundColor { get { return ConsoleColor.Black; } set { } }

		public ConsoleColor BackgroundColor { get { return ConsoleColor.Black; } set { } }

		public void ResetColor() { }

		internal Action<string> ErrorHandler { get; set; }
		internal Action<string> OutputHandler { get; set; }

		public void SetError(string error)
		{
			if (ErrorHandler == null) return;
			ErrorHandler(error);
		}

		public void WriteLine() { WriteLine(string.Empty); }

		public void SetColor() { }

		public void WriteLine(string format, params object[] arg)
		{
			if (OutputHandler == null) return;
			OutputHandler(String.Format(format, arg) + Environment.NewLine);
		}

		/// <summary>
		/// Text passes through String.Format, so literal braces in it must be doubled.
		/// </summary>
		public void Write(string format, params object[] arg)
		{
			if (OutputHandler == null) return;
			OutputHandler(String.Format(format, arg));
		}
	}
}
