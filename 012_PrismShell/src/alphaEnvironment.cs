	/*
	 * Provides the shell environment: console output, plus a command list filled from this
	 * assembly's embedded resources whose names end in "cmd.xml" in any case, each parsed with
	 * Command.Load against this environment.
	 */
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;
	
	namespace Prism.Shell
	{
	    public sealed class alphaEnvironment : IShellEnvironment
	    {
	        private IOutputChannel _out = new ConsoleOutputChannel();
	        private List<Command> _commands = new List<Command>();
	
	        internal alphaEnvironment()
	        {
	        }
	
	        /// <summary>
	        /// Each call appends, so calling it twice loads every command twice; load order follows
	        /// GetManifestResourceNames.
	        /// </summary>
	        public void InitAttachedCommands()
	        {
	            var asm = GetType().Assembly;
	            foreach (var resName in asm.GetManifestResourceNames().Where(r => r.EndsWith("cmd.xml", StringComparison.OrdinalIgnoreCase)))
	            {
	                using (var xmlStream = asm.GetManifestResourceStream(resName))
	                using (var reader = xmlStream.CreateXmlReader())
	                {
	                    this._commands.Add(Command.Load(this, XElement.Load(reader)));
	                }
	            }
	        }
	
	        public IOutputChannel Out
	        {
	            get { return _out; }
	        }
	
	
	        public IEnumerable<Command> Commands
	        {
	            get { return _commands.AsEnumerable(); }
	        }
	    }
	}
