using System;

// ReSharper disable CheckNamespace
namespace Prism.PAS.Ldap.Exceptions
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// The exception that is thrown when a type mapping is invalid.
    /// </summary>
    public class MappingException : Exception
    {
        /// <summary>
        /// DirectoryContext throws this when no connection factory is configured.
        /// </summary>
        internal MappingException(string message)
            : base(message)
        { }

        internal MappingException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
