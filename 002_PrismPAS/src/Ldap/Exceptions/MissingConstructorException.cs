using System;

// ReSharper disable CheckNamespace
namespace Prism.PAS.Ldap.Exceptions
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// The exception that is thrown when a constructor is not provided for the type of an object being translated from the directory.
    /// </summary>
    public class MissingConstructorException : Exception
    {
        /// <summary>
        /// Internal constructors, so only this assembly raises it. The inner exception overload
        /// keeps the original failure.
        /// </summary>
        internal MissingConstructorException(string message)
            : base(message)
        { }

        internal MissingConstructorException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
