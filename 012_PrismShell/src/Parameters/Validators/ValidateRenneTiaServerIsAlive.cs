	/*
	 * Treats a host address as valid only if a service client can be created for it and a ping
	 * succeeds; WcfBindings.DetermineBindingType picks the binding from the host string.
	 */
	using System;
	using RenneTia.Shared.Interfaces;
	using RenneTia.Shared.WCF;
	
	namespace Prism.Shell.Parameters.Validators
	{
	    public class ValidateRenneTiaServerIsAlive : IParameterValueValidator
	    {
	        public ParameterValidationResult Validate(Parameter parameter, object value)
	        {
	            var host = value as string;
	            if (string.IsNullOrEmpty(host))
	            {
	                return ParameterValidationResult.CreateError(Resources.ValidationErrors.ServerAddress_NonEmpty);
	            }
	
	            ParameterValidationResult result = null;
	            // Any exception, whether from creating the client or from the ping, is replaced by
	            // ServerAddress_Error formatted with the host, and its details are dropped.
	            try
	            {
	                using (var sc = RenneTiaClient<IRenneTiaService>.CreateClient(
	                             WcfBindings.DetermineBindingType(host), host))
	                             {
	                                 sc.RetryCount = 1;
	                                 sc.Ping(true);
	                             }
	               
	                result = ParameterValidationResult.CreateValid(value);
	            }
	            catch (Exception)
	            {
	                result = ParameterValidationResult.CreateError(string.Format(
	                    Resources.ValidationErrors.ServerAddress_Error, host));
	            }
	
	            return result;
	        }
	    }
	}
