/*
 * Entry point for a full token list. It resolves the first token to a top-level command and hands
 * the rest to alphaCommandRunner. If no command matches, it prints an unknown-command error and
 * runs the help command instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Shell.Parameters;
using Prism.Shell;
using Prism.Shell.Execution;
using Prism.Runtime.Base.Tools;
using Prism.Shell.Resources;

namespace Prism.Shell
{
	internal sealed class alphaRootRunner
	{
		#region constructors

		internal alphaRootRunner(IShellEnvironment environment, IEnumerable<string> tokens)
		{
			// Null or empty input becomes a single help token.
			if ((tokens == null) || (tokens.Count() == 0))
			{
				tokens = new string[] { "help" };
			}

			_env = environment;
			_tokens = tokens;
		} 
		#endregion

		#region operations

		public void Run()
		{
			#region commands && children

			// reject parameters (they are evaluated at the method)
			var entry = _tokens.First();
			// Top-level names are matched case-sensitively, unlike the case-insensitive child
			// lookup in alphaCommandRunner.
			var command = _env.Commands.FirstOrDefault(c => c.Name.Equals(entry));
			if (command != null)
			{
				new alphaCommandRunner(_env, command, _tokens.Skip(1)).Run();
			}
			#endregion

			#region command not found

			else
			{
				_env.Out.SetError("Command not found");
				_env.Out.ForegroundColor = ConsoleColor.Red;
				_env.Out.WriteLine(Prism.Shell.Resources.Main.UnknownCommand, entry);
                _env.Out.ResetColor();

                command = Command.GetHelpCommand(_env);
                // The help command is run with no tokens, because Skip(1) of the empty array is
                // empty.
                _tokens = new string[] {};
                new alphaCommandRunner(_env, command, _tokens.Skip(1)).Run();
			} 
			#endregion
		} 
		#endregion

		#region private members

		private IEnumerable<string> _tokens;
		private IShellEnvironment _env;
		#endregion
	}
}
