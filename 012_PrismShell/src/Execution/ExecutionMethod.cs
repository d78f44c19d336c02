	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Reflection;
	using System.Xml;
	using System.Xml.Linq;
	using Prism.Runtime.Base;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.Base.ObjectModel;
	using Prism.Shell.Parameters;
	
	namespace Prism.Shell.Execution
	{
	    /// <summary>
	    /// Represents an execution method defence
	    /// </summary>
	    public sealed class ExecutionMethod
	    {
	        #region Private data members
	
	        /// <summary>
	        /// Stays null when built with the two-argument constructor, and Execute then fails
	        /// inside its try block and returns an error result.
	        /// </summary>
	        private Type _executionBody;
	
	        #endregion
	
	        #region Construction
	
	        /// <summary>
	        /// Creation of an execution method
	        /// </summary>
	        /// <param name="command">Host command</param>
	        /// <param name="name">Method name, unique in a host command</param>
	        public ExecutionMethod(Command command, string name)
	        {
	            PrismNullArgumentException.VerifyNotNull(command, "command");
	            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
	
	            Name = name;
	            Command = command;
	            Parameters = new ExecutionMethodParameters();
	        }
	
	        /// <summary>
	        /// Creation of an execution method
	        /// </summary>
	        /// <param name="command">Host command</param>
	        /// <param name="name">Method name, unique in a host command</param>
	        /// <param name="methodBody">Method body type, required signature for a class, 
	        /// a constructor without parameters, and implementation of IMethodBody</param>
	        public ExecutionMethod(Command command, string name, Type methodBody)
	            : this(command, name)
	        {
	            PrismNullArgumentException.VerifyNotNull(methodBody, "methodBody");
	            _executionBody = methodBody;
	        }
	
	        #endregion
	
	        #region Properties
	
	        /// <summary>
	        /// Gets the name of an execution method
	        /// </summary>
	        public string Name { get; private set; }
	
	        /// <summary>
	        /// Gets execution method description
	        /// </summary>
	        public string Description { get; private set; }
	
	        /// <summary>
	        /// Gets the host command
	        /// </summary>
	        public Command Command { get; private set; }
	
	        /// <summary>
	        /// Get the parameters of an execution method
	        /// </summary>
	        public ExecutionMethodParameters Parameters { get; private set; }
	
	        #endregion
	
	        #region Internal methods :
	
	        /// <summary>
	        /// This method executes the execution method on preset execution args
	        /// </summary>
	        /// <param name="args">Execution arguments</param>
	        /// <returns>Result of an execution</returns>
	        internal ExecutionResult Execute(ExecutionArgs args)
	        {
	            // Every failure, including construction and property injection, is turned into an
	            // error result instead of propagating.
	            ExecutionResult result = null;
	            try
	            {
	                // instantiate an IMethodBody
	                IMethodBody executionBody = (IMethodBody)Activator.CreateInstance(_executionBody);
	
	                //Go over all the Execution method Parameters and set default values if needed
	                IEnumerable<PropertyInfo> fields = executionBody.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite);
	                
	                // Each readable and writable property of the body is filled in this order: a
	                // property of type ExecutionMethod gets this instance, then a matching
	                // argument by lower-cased name, then the first DefaultValueAttribute.
	                foreach (PropertyInfo prop in fields)
	                {
	                    object value;
	                    //Special case where a DefaultValue attribute is set to be populated with the ExecutionMethod
	                    if (prop.PropertyType == typeof (ExecutionMethod))
	                    {
	                        value = this;
	                    }
	                        //field was not set -> try to find a DefaultValue attribute and use it, else wait for amybe a standart
	                        // default value (classTypes will have null as default these ways).
	                    else if (!args.ValuesMap.TryGetValue(prop.Name.ToLower(), out value))
	                    {
	                        //get a custom attribute of type default value for current property
	
	                        var attributes = prop.GetCustomAttributes(true);
	                        var defaultValueAttributes = attributes.OfType<System.ComponentModel.DefaultValueAttribute>();
	                        System.ComponentModel.DefaultValueAttribute defaultValue = defaultValueAttributes.FirstOrDefault();
	                        if (defaultValue != null)
	                        {
	                            value = defaultValue.Value;
	                        }
	                    }
	                    // Null is never written, so the property keeps whatever the body's
	                    // constructor set.
	                    if (value != null)
	                        prop.SetValue(executionBody, value, null);
	                }
	
	
	
	                // execute encapsulated body
	                result = executionBody.Execute(this, args);
	
	                // dispose body if necessary
	                if (executionBody is IDisposable)
	                {
	                    ((IDisposable)executionBody).Dispose();
	                }
	            }
	            catch (Exception ex)
	            {
	                // some exception occurred
	                result = ExecutionResult.CreateError(
	                    string.Format(Resources.Main.ExecutionErrorMessage, 
	                    Command.Name, ex.Message, ex.GetType().Name, ex.TargetSite.DeclaringType.Name, ex.TargetSite.Name));
	
	            }
	            // Dispose is skipped when Execute throws, because the catch block bypasses it.
	            return result;
	        }
	
	        /// <summary>
	        /// Loads an execution method defenition from xml element
	        /// </summary>
	        /// <param name="command">Host command</param>
	        /// <param name="xlmnt">xml element</param>
	        /// <returns>Execution method defenition</returns>
	        public static ExecutionMethod Load(Command command, XElement xlmnt)
	        {
	
	            // The Name attribute is validated here before GetAttString reads it in the
	            // constructor call.
	            xlmnt.Validate("ExecutionMethod");
	            xlmnt.ValidateAtt("Name");
	            var assemblyName = xlmnt.ValidateAtt("Assembly");
	            var typeName = xlmnt.ValidateAtt("Type");
	
	
	            var result = new ExecutionMethod(command, xlmnt.GetAttString("Name"));
	
	            // load description
	            var descElement = xlmnt.Element( "ExecutionMethod.Description");
	            if (descElement != null)
	            {
	                result.Description = descElement.Value.Replace(Resources.Main.caption_rennetia, Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia);
	            }
	
	            //load the body
	            Assembly assembly = Assemblies.Get(assemblyName);
	            PrismNullArgumentException.VerifyNotNull(assembly, "assembly");
	            // Assembly.GetType returns null for an unknown type name, and the check below
	            // turns that into an argument exception.
	            result._executionBody = assembly.GetType(typeName);
	            PrismNullArgumentException.VerifyNotNull(result._executionBody, "executionBody");
	
	
	            //load parameters = referencing
	            var paramsRoot = xlmnt.Element("ExecutionMethod.Parameters");
	            // Parameters are references to ones the command already loaded, matched ignoring
	            // case. The command's parameters must therefore be loaded before its execution
	            // methods.
	            if (paramsRoot != null && !paramsRoot.IsEmpty)
	            {
	                foreach (XElement pel in paramsRoot.Elements())
	                {
	                    string pname = pel.ValidateAtt("Name");
	                    var parameter = command.Parameters.FirstOrDefault(p => p.Name.Equals(pname, StringComparison.OrdinalIgnoreCase));
	                    if (parameter == null)
	                        throw new Exception(string.Format("The parameter, {0} could not be found at {1}", pname, command.Name));
	                    // An unknown name aborts loading the whole command.
	                    result.Parameters.Add(parameter);
	                }
	            }
	
	            return result;
	        }
	
	        
	
	        #endregion
	    }
	}
