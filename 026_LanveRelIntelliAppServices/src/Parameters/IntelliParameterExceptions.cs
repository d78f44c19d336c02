/*
 * Defines three exception types, all deriving from InvalidOperationException: one for failed
 * parameter assignment, one for failed value extraction and one for unsupported value creation.
 * Each type offers a static Generate factory that builds the message text and returns the
 * exception for the caller to throw.
 */
using System;
using System.Linq;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Parameters
{
#region INTELLIPARAMETER EXCEPTIONS
/// <summary>
    /// Thrown when the assignment of a value to IntelliParameter failed due to unexpected type.
    /// </summary>
    public class IntelliParameterAssignmentException : InvalidOperationException
    {
        public static IntelliParameterAssignmentException Generate(string parameterName, Type type, IntelliValueType valueType)
        {
            // The message names the parameter, its declared value type and the offending .NET
            // type, for example "Parameter Region defined with Tuple cannot be assigned with
            // System.String".
            return new IntelliParameterAssignmentException("Parameter " + parameterName + " defined with " + valueType.ToString() + " cannot be assigned with " + type.ToString());
        }

        public static IntelliParameterAssignmentException Generate(string parameterName, string msg)
        {
            // Prefixes the message with the parameter name and a colon, so Generate("Region", "no
            // value") gives "Region: no value".
            return new IntelliParameterAssignmentException(parameterName + ": " + msg);
        }

        public IntelliParameterAssignmentException(string msg) : base(msg)
        {
        }
    }
    #endregion INTELLIPARAMETER EXCEPTIONS

#region INTELLIPARAMETER VALUE EXTRACTION EXCEPTION

    public class IntelliParameterValueExtractionException : InvalidOperationException
    {
        public static IntelliParameterValueExtractionException Generate(string parameterName, string message)
        {
            // Same name-and-colon format as the assignment exception's second factory.
            return new IntelliParameterValueExtractionException(parameterName + ": " + message);
        }

        public IntelliParameterValueExtractionException(string msg)
            : base(msg)
        {
        }
    }
    #endregion INTELLIPARAMETER VALUE EXTRACTION EXCEPTION

#region INTELLIVALUE EXCEPTIONS
    public class IntelliValueNotSupportedException : InvalidOperationException
    {
        public static IntelliValueNotSupportedException Generate(Type objectType)
        {
            // The message names the .NET type that has no IntelliValue form.
            return new IntelliValueNotSupportedException("Cannot create IntelliValue from " + objectType.ToString());
        }

        public IntelliValueNotSupportedException(string msg)
            : base(msg)
        {
        }
}

    #endregion INTELLIVALUE EXCEPTIONS
}
