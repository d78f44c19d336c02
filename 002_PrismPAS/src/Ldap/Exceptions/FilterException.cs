using System;

// ReSharper disable CheckNamespace
namespace Prism.PAS.Ldap.Exceptions
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// The exception that is thrown when a Lambda filter provided to an IDirectoryContext is cannot be translated into a valid LDAP query.
    /// </summary>
    public class FilterException : Exception
    {
        /// <summary>
        /// Internal constructors, so only this assembly raises it; other code can catch it but not
        /// create it.
        /// </summary>
        internal FilterException(string message)
            : base(message)
        { }

        internal FilterException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
