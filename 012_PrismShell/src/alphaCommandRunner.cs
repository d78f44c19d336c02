/*
 * Walks a command tree by tokens. If the first token names a child of the current command
 * (ignoring case), it recurses into that child with the remaining tokens. Otherwise all the tokens
 * go to alphaExecutionMethodRunner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Shell.Parameters;
using Prism.Shell;
using Prism.Shell.Execution;
using Prism.Runtime.Base.Tools;
using System.ServiceModel;
using RenneTia.Shared.WCF;
using RenneTia.Shared.Interfaces;

namespace Prism.Shell
{
	internal sealed class alphaCommandRunner
	{
		#region constructors

		internal alphaCommandRunner(IShellEnvironment environment, Command command, IEnumerable<string> tokens)
		{
			// Missing tokens are replaced by a single help token. So are empty tokens for a
			// non-help command that has no parameterless method.
			if (tokens == null)
			{
				tokens = new string[] { "help" };
			}
			else if (tokens.Count() == 0)
			{
				if (!command.IsHelp())
				{
					if (command.ExecutionMethods.FirstOrDefault(m => m.Parameters.Count == 0) == null)
					{
						tokens = new string[] { "help" };
					}
				}
			}
			_env = environment;
			_command = command;
			_tokens = tokens;
		} 
		#endregion

		#region operations

		#region Run

		public object Run()
		{
			#region alpha-numeric children

			// The help token, like any other, is first tried as the name of a child command.
			string child = _tokens.FirstOrDefault();
			if (child != null)
			{
				var childCommand = _command.Children.FirstOrDefault(c => c.Name.Equals(child, StringComparison.OrdinalIgnoreCase));
				if (childCommand != null)
				{
					return new alphaCommandRunner(_env, childCommand, _tokens.Skip(1).ToArray()).Run();
				}
			} 
			#endregion

			// Reached with the original tokens, first one included, when that token names no
			// child.
			return new alphaExecutionMethodRunner(_env, _command, _tokens).Run();
		} 
		#endregion

		#endregion

		#region private members

		private IEnumerable<string> _tokens;
		private Command _command;
		private IShellEnvironment _env;
		#endregion
	}
}
