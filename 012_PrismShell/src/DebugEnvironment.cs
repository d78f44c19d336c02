using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.Tools;
using System.Xml;
using Prism.Shell.Execution;
using System.Reflection;
using System.Xml.Linq;
using System.IO;
using LanveRel.InformationSourceManager;

namespace Prism.Shell
{
	/// <summary>
	/// A debug shell environment
	/// </summary>
	public sealed class DebugEnvironment : IShellEnvironment
	{
		private DebugChannel _out = new DebugChannel();
		private List<Command> _commands = new List<Command>();

		#region static constructor

		/// <summary>
		/// Providers are registered once per AppDomain before any environment is constructed.
		/// </summary>
		static DebugEnvironment()
		{
			ProvidersService.RegisterProviders();
		} 
		#endregion

        #region constructors
        /// <summary>
		/// Default Shell ctor
		/// </summary>
		public DebugEnvironment()
		{
			// init attached comamnds
			InitAttachedCommands();
		} 
		#endregion

        /// <summary>
        /// Setting this routes every SetError call of the shell to the given handler.
        /// </summary>
        public Action<string> ErrorHandler
        {
            get { return _out.ErrorHandler; }
            set { _out.ErrorHandler = value; }
        }

		#region operations
		/// <summary>
		/// Cause the environment to run the specific statement tokens
		/// </summary>
		/// <param name="tokens">Statement tokens</param>
		public void Run(IEnumerable<string> tokens)
		{
			// reject parameters (they are evaluated at the method)
			var entry = tokens.First();
			// Case-sensitive lookup, matching the top-level runner.
			var command = Commands.FirstOrDefault(c => c.Name.Equals(entry));
			if (command == null)
			{
				Out.SetError(string.Format("Command ({0}) not found", entry));
				Out.ForegroundColor = ConsoleColor.Red;
				Out.WriteLine(Prism.Shell.Resources.Main.UnknownCommand, entry);
				Out.ResetColor();

				// Unlike the top-level runner, the original remaining tokens are then passed to
				// help.
				command = Command.GetHelpCommand(this);
			}

			new alphaCommandRunner(this, command, tokens.Skip(1)).Run();
		}

		#region InitAttachedCommands

		/// <summary>
		/// Initialize attached commands
		/// </summary>
		public void InitAttachedCommands()
		{
			// Commands are loaded from every embedded resource in this assembly whose name ends in
			// "cmd.xml", ignoring case.
			Assembly asm = this.GetType().Assembly;
			foreach (var cmd in asm.GetManifestResourceNames().Where(r => r.EndsWith("cmd.xml", StringComparison.OrdinalIgnoreCase)))
			{
				using(Stream stream = asm.GetManifestResourceStream(cmd))
				using (XmlReader reader = stream.CreateXmlReader())
				{
					_commands.Add(Command.Load(this, XElement.Load(reader)));
				}
			}
		} 
		#endregion
		#endregion

		#region properties

		/// <summary>
		/// Gets the current shell output
		/// </summary>
		public IOutputChannel Out { get { return _out; } }

		/// <summary>
		/// Gets all the Shell commands
		/// </summary>
		public IEnumerable<Command> Commands { get { return _commands.AsEnumerable(); } }
		#endregion
	}
}
