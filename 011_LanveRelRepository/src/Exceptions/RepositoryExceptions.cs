/*
 * Defines the repository exception hierarchy. Every type derives from RepositoryException, so one
 * catch clause can handle them all, and each subtype only passes a message through to Exception.
 */
namespace LanveRel.Repository.Exceptions
{
    using System;

    public class RepositoryException : Exception
    {
        /// <summary>
        /// Only the base type has a parameterless constructor. Each subtype requires a message,
        /// such as those ExceptionStrings builds.
        /// </summary>
        public RepositoryException() { }
        public RepositoryException(string message) : base(message) { }
    }

    public class RepositoryConnectionException : RepositoryException
    {
        public RepositoryConnectionException(string message) : base(message) { }
    }

    public class RepositoryInitializationException : RepositoryException
    {
        public RepositoryInitializationException(string message) : base(message) { }
    }

    public class RepositoryInvalidOperation : RepositoryException
    {
        public RepositoryInvalidOperation(string message) : base(message) { }
    }

    public class RepositoryItemAccessException : RepositoryException
    {
        public RepositoryItemAccessException(string message) : base(message) { }
    }

    public class RepositoryItemCreationException : RepositoryException
    {
        public RepositoryItemCreationException(string message) : base(message) { }
    }
}
