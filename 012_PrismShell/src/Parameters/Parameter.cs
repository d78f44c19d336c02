	using System;
	using System.Linq;
	using System.Reflection;
	using System.Xml;
	using System.Xml.Linq;
	using Prism.Runtime.Base;
	using Prism.Runtime.Base.Exceptions;
	
	namespace Prism.Shell.Parameters
	{
	    /// <summary>
	    /// Represents a command line parameter
	    /// </summary>
	    public sealed class Parameter
	    {
	        #region Construction
	
	        /// <summary>
	        /// Creation of a command parameter
	        /// </summary>
	        /// <param name="command">Host command</param>
	        /// <param name="name">Mandatory parameter, unique in host command</param>
	        public Parameter(Command command, string name)
	        {
	            // command is checked and stored as the host command.
	            PrismNullArgumentException.VerifyNotNull(command, "command");
	            Command = command;
	            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
	            Name = name;
	            Validators = new ParameterValidators();
	        }
	
	        #endregion
	
	
	        #region Properties members
	
	        // <summary>
	        // Gets the name of a parameter - only in command line - not in validators for backword compatibility
	        // </summary>
	        public string Name { get; private set; }
	
	        /// <summary>
	        /// Gets the description
	        /// </summary>
	        public string Description { get; private set; }
	
	        // <summary>
	        // Gets the host command of this parameter
	        // </summary>
	        public Command Command { get; private set; }
	
	        /// <summary>
	        /// Get the validators of this parameter
	        /// </summary>
	        public ParameterValidators Validators { get; private set; }
	
	        /// <summary>
	        /// This method returns string representation of this parameter, which is simply it's name
	        /// </summary>
	        /// <returns></returns>
	        public override string ToString()
	        {
	            return Name;
	        }
	
	        #endregion
	
	        #region Load from xml
	
	        public static Parameter Load(Command command, XElement xlmnt)
	        {
	            xlmnt.Validate("Parameter");
	            xlmnt.ValidateAtt("Name");
	
	            // Name is required, and the constructor rejects null or empty names.
	            var result = new Parameter(command, xlmnt.GetAttString("Name"));
	            //load description 
	            XElement desrEl = xlmnt.Element("Parameter.Description");
	            if (desrEl != null)
	            {
	                result.Description = desrEl.Value.Replace(Resources.Main.caption_rennetia, Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia);
	            }
	
	            //load the validators root
	            var valRoot = xlmnt.Element("Parameter.Validators");
	            // Validators are kept in document order.
	            if (valRoot != null && !valRoot.IsEmpty)
	            {
	                foreach (XElement vel in valRoot.Elements())
	                {
	
	                    var assemblyName = vel.ValidateAtt("Assembly");
	                    var typeName = vel.ValidateAtt("Type");
	
	                    // Neither the assembly nor the type is checked for null here. An unknown
	                    // name fails when the instance is created, and the whole command load then
	                    // fails.
	                    Assembly assembly = Assemblies.Get(assemblyName);
	                    Type valType = assembly.GetType(typeName);
	
	                    // The validator type needs a public parameterless constructor and must
	                    // implement IParameterValueValidator, or the cast throws.
	                    result.Validators.Add((IParameterValueValidator)Activator.CreateInstance(valType));
	                }
	            }
	
	
	            return result;
	        }
	
	        #endregion
	    }
	}
