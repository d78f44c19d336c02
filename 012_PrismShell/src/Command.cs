	using System;
	using System.Xml;
	using System.Xml.Linq;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.Common.Resources.Branding;
	using Prism.Shell.Commands;
	using Prism.Shell.Execution;
	using Prism.Shell.Parameters;
	
	namespace Prism.Shell
	{
	    /// <summary>
	    /// Represents a shell command
	    /// </summary>
	    public sealed class Command
	    {
	        /// <summary>
	        /// This constant holds the command name of the built-in help command.
	        /// For performance reasons, and since some built in components are refering to this hard-coded string,
	        /// use it for a more simple refernece
	        /// </summary>
	        public const string HelpCommandName = "help";
	
	        /// <summary>
	        /// Create a plain command based on a particular enviornment and a client name
	        /// </summary>
	        /// <param name="environment">The shell <see cref="IShellEnvironment">environment</see> to be associated with the new command</param>
	        /// <param name="name">Name of the new command</param>
	        public Command(IShellEnvironment environment, string name)
	        {
	            // Name is checked as non-empty here, so loaded commands need a Name attribute.
	            PrismNullArgumentException.VerifyNotNull(environment, "environment");
	            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
	
	            Name = name;
	            Environment = environment;
	            Children = new CommandChildren(this);
	            Parameters = new CommandParameters();
	            ExecutionMethods = new CommandExecutionMethods();
	
	            // Every command except help gets its own help child. Creating help itself skips
	            // this, which stops GetHelpCommand from recursing without end.
	            if( ! Name.Equals(HelpCommandName , StringComparison.OrdinalIgnoreCase) )
	                Children.Add(GetHelpCommand(environment));
	        }
	
	        // <summary>
	        // Gets the name of the command
	        // </summary>
	        public string Name { get; private set; }
	
	        /// <summary>
	        /// Gets the description of the command
	        /// </summary>
	        public string Description { get; private set; }
	
	        /// <summary>
	        /// Gets the host of <b>this</b> command
	        /// </summary>
	        public IShellEnvironment Environment { get; private set; }
	        /// <summary>
	        /// Get the help of <b>this</b> command
	        /// </summary>
	        public string Help{ get; private set; }
	
	        /// <summary>
	        /// Gets the collection of this command's execution methods
	        /// </summary>
	        public CommandExecutionMethods ExecutionMethods { get; private set; }
	
	        /// <summary>
	        /// Gets the collection of the parameters of this command
	        /// </summary>
	        public CommandParameters Parameters { get; private set; }
	
	        /// <summary>
	        /// Gets the parent command or null if this command is rot
	        /// </summary>
	        public Command Parent { get; internal set; }
	
	        /// <summary>
	        /// Gets the immediate child commands as related to this command
	        /// </summary>
	        public CommandChildren Children { get; private set; }
	
	        /// <summary>
	        /// This method returns string representation of this command, which is simply it's name
	        /// </summary>
	        /// <returns></returns>
	        public override string ToString()
	        {
	            return Name;
	        }
	
	        /// <summary>
	        /// Returns a default help command object
	        /// </summary>
	        /// <param name="environment"></param>
	        /// <returns></returns>
	        public static Command GetHelpCommand(IShellEnvironment environment)
	        {
	            // Creating a command named help adds no help child, so this cannot recurse.
	            var cmd = new Command(environment, HelpCommandName);
	            cmd.ExecutionMethods.Add(new ExecutionMethod(cmd, HelpCommandName, typeof(Help)));
	            return cmd;
	        }
	
	        public static Command Load(IShellEnvironment environment, XElement xlmnt)
	        {
	            xlmnt.Validate("Command");
	            xlmnt.ValidateAtt("Name");
	            // The automatic help child is added first, so it always stands ahead of the
	            // children loaded from XML.
	            var result = new Command(environment, xlmnt.GetAttString("Name"));
	
	            // load general items
	            result.Description = xlmnt.GetAttString( "Description");
	            
	            // load help
	            XElement helpNode = xlmnt.Element("Command.Help");
	            if (helpNode != null)
	            {
	                // The branding placeholder in help text is swapped for the brand caption.
	                result.Help = helpNode.Value.Replace(Resources.Main.caption_rennetia, Brand.Brand_rennetia);
	            }
	
	            // load parameters
	            XElement paramsRootNode = xlmnt.Element("Command.Parameters");
	            // Parameters must load before execution methods, because ExecutionMethod.Load
	            // resolves its parameter names against result.Parameters.
	            if (paramsRootNode != null && paramsRootNode.IsEmpty == false)
	            {
	                foreach (XElement paramNode in paramsRootNode.Elements())
	                {
	                    result.Parameters.Add(Parameter.Load(result, paramNode));
	                }
	            }
	
	            // load execution methods
	            XElement methodsRootNode = xlmnt.Element("Command.ExecutionMethods");
	            if (methodsRootNode != null && methodsRootNode.IsEmpty == false)
	            {
	                foreach (XElement methodNode in methodsRootNode.Elements())
	                {
	                    result.ExecutionMethods.Add(Execution.ExecutionMethod.Load(result, methodNode));
	                }
	            }
	
	
	
	            // load command children
	            XElement childrenRootNode = xlmnt.Element("Command.Children");
	            if (childrenRootNode != null && childrenRootNode.IsEmpty == false)
	            {
	                foreach (XElement childNode in childrenRootNode.Elements())
	                {
	                    // Children are loaded recursively with the same environment. Adding them
	                    // sets Parent through CommandChildren.
	                    result.Children.Add(Load(environment, childNode));
	                }
	            }
	
	            return result;
	        }
	
	
	
	    }
	}
