/*
 * Turns argument tokens into named values, picks a matching execution method of the command, and
 * runs each parameter's validators. It then executes the method and returns its result, or null.
 * Every failure is reported through SetError and as a red line on the environment's output.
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
	internal sealed class alphaExecutionMethodRunner
	{
		#region constructors

		internal alphaExecutionMethodRunner(IShellEnvironment environment, Command command, IEnumerable<string> tokens)
		{
			if (tokens == null)
			{
				tokens = new string[0];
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
			#region varibles

			List<string> names = new List<string>();
			string colonl, colonr;
			int intColon;
			List<string> names2 = new List<string>();
			Dictionary<string, object> p = new Dictionary<string, object>();
			#endregion

			#region args parsing

			foreach (string s in _tokens)
			{
				// Tokens starting with '-' are set aside in names2 and take no part in matching or
				// validation.
				if (s.StartsWith("-")) { names2.Add(s); continue; }
				// Splits at the first '='. Mode=Full gives key mode and value Full, a=b=c gives a
				// and b=c, and both a= and a give a with an empty value.
				intColon = s.IndexOf('=');
				if (intColon >= 0)
				{
					colonl = s.Substring(0, intColon);
					if (intColon < s.Length - 1)
						colonr = s.Substring(intColon + 1);
					else colonr = string.Empty;
				}
				else
				{
					colonl = s;
					colonr = string.Empty;
				}
				colonl = colonl.ToLower();
				names.Add(colonl);
				// Keys are lower-cased. A repeated key keeps the last value but appears twice in
				// names.
				p[colonl] = colonr;
			} 
			#endregion

			#region parsing parameters

			// Chooses the first method whose Parameters contains every supplied name; with no
			// names, the first method matches.
			ExecutionMethod method = _command.ExecutionMethods.Where(
				m => names.All(n => m.Parameters.Contains(n))).FirstOrDefault();
			if (method == null)
			{
				_env.Out.SetError("Method not found");
				_env.Out.ForegroundColor = ConsoleColor.Red;
				_env.Out.WriteLine(Prism.Shell.Resources.Main.MethodNotFound, _command.Name, string.Concat(_tokens.Select(t => t + " ").ToArray()));
				_env.Out.ResetColor();
				return null;
			}

			bool flagValidationError = false;
			// Each parameter's validators run in order, and each receives the value left by the
			// previous one, so a validator can convert the value for the next.
			foreach (Parameter param in method.Parameters)
			{
				string paramNameLowered = param.Name.ToLower();
				foreach (IParameterValueValidator validator in param.Validators)
				{
					ParameterValidationResult validationResult;
					try
					{
						// A parameter that was not supplied makes this lookup throw
						// KeyNotFoundException, which the catch turns into a validation error.
						validationResult = validator.Validate(param, p[paramNameLowered]);
						if (validationResult == null)
						{
							validationResult = ParameterValidationResult.CreateError(
								string.Format(Prism.Shell.Resources.Main.InternalValidatorError, validator.GetType().Name));
						}
					}
					catch (Exception e)
					{
						Logger.Instance.AppendException(e, "MethodRunner.Run");
						validationResult = ParameterValidationResult.CreateError(e.Message);
					}

					// The first error stops this parameter's remaining validators. The other
					// parameters are still checked, so all errors are printed before returning.
					if (validationResult.IsError)
					{
						flagValidationError = true;
						_env.Out.SetError(
							string.Format(Prism.Shell.Resources.Main.ValidationErrorMessage, param.Name, validationResult.ErrorMessage));
						_env.Out.ForegroundColor = ConsoleColor.Red;
						_env.Out.WriteLine(
							string.Format(Prism.Shell.Resources.Main.ValidationErrorMessage, param.Name, validationResult.ErrorMessage));
						_env.Out.ResetColor();
						break;
					}
					else
					{
						p[paramNameLowered] = validationResult.Result;
                    }
				}
			}
            if (flagValidationError) return null;


			// execute the method!
			ExecutionResult result = method.Execute(new ExecutionArgs(method, p));
            // A null result from Execute returns null without printing anything.
            if (result == null) return null;
            if (result.IsError)
            {
                _env.Out.SetError(result.ErrorMessage);
                _env.Out.ForegroundColor = ConsoleColor.Red;
                _env.Out.WriteLine(result.ErrorMessage);
                _env.Out.ResetColor();
                return null;
            }
            else
            {
                return result.Result;
            }
			#endregion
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
