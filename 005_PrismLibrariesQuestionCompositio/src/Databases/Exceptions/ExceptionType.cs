using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Exceptions
{
    /// <summary>
    /// The missing column exception is thrown when an expected column cannot be found.
    /// </summary>
    public class MissingColumnException : BugException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingColumnException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MissingColumnException(String message)
            : base(message)
        { }
    }

    /// <summary>
    /// The authentication exception is thrown when we have tried to authenticate / login
    /// but we got a login / authentication failure.
    /// </summary>
    public class AuthenticationException : DatabaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public AuthenticationException(Exception innerException)
            : base(innerException)
        { }
    }

    /// <summary>
    /// The alteration exception is thrown when we have tried to alter / drop / modify
    /// a table or other entity that we cannot remove.
    /// </summary>
    public class AlterationException : DatabaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlterationException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public AlterationException(Exception innerException)
            : base(innerException)
        { }
    }

    /// <summary>
    /// A fetching error occurs when we cannot fetch anything from a query
    /// (even though we want to fetch something). These are typically not
    /// thrown unless you are expecting at least one record to be returned.
    /// </summary>
    public class FetchingException : DatabaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FetchingException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public FetchingException(Exception innerException)
            : base(innerException)
        { }
    }

    /// <summary>
    /// The InvalidQuery exception is thrown when the query string (SQL) is invalid
    /// to ANSI SQL standards.
    /// </summary>
    public class InvalidQueryException : BugException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidQueryException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public InvalidQueryException(Exception innerException)
            : base(innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidQueryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public InvalidQueryException(String message)
            : base(message)
        { }
    }

    /// <summary>
    /// The MissingComponent exception is thrown when some part of the or all
    /// components are missing, which means that we cannot access the underlying database.
    /// This typically happens when the properties file is missing.
    /// </summary>
    public class MissingComponentException : DatabaseException
    {
        /// <summary>
        /// Starts empty; whoever throws the exception adds the missing IDs through the ComponentIDs
        /// property, which returns this same list.
        /// </summary>
        private List<String> componentIDs;

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingComponentException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public MissingComponentException(Exception innerException)
            : base(innerException)
        {
            componentIDs = new List<String>();
        }

        /// <summary>
        /// Gets the ComponentIDs (unique identifying names) of the components that were missing.
        /// </summary>
        public List<string> ComponentIDs
        {
            get { return this.componentIDs; }
        }
    }

    /// <summary>
    /// When we attempted to access a database that we cannot locate, we throw a MissingDatabaseException.
    /// </summary>
    public class MissingDatabaseException : DatabaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingDatabaseException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public MissingDatabaseException(String message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingDatabaseException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public MissingDatabaseException(Exception innerException)
            : base(innerException)
        { }
    }

    /// <summary>
    /// When we cannot locate any server information we have, we throw this exception.
    /// </summary>
    public class MissingServerException : DatabaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingServerException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        public MissingServerException(String message, Exception exception)
            : base(message, exception)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingServerException"/> class.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public MissingServerException(Exception exception)
            : base(exception)
        { }
    }

    /// <summary>
    /// When we cannot locate the table on a database, a MissingTableException is thrown.
    /// </summary>
    public class MissingTableException : DatabaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingTableException"/> class.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public MissingTableException(Exception exception)
            : base(exception)
        { }
    }

    /// <summary>
    /// Network exceptions are thrown when the network cannot be reached.
    /// </summary>
    public class NetworkException : DatabaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public NetworkException(Exception innerException)
            : base(innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public NetworkException(String message, Exception innerException)
            : base(message, innerException)
        { }
    }

    /// <summary>
    /// The query exception is thrown when the query containing incorrect column names or etc.
    /// </summary>
    public class QueryException : BugException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public QueryException(String message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public QueryException(Exception innerException)
            : base(innerException)
        { }
    }

    /// <summary>
    /// A retrieval exception is thrown when we attempted to fetch and could not do so.
    /// </summary>
    public class RetrievalException : DatabaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RetrievalException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public RetrievalException(Exception innerException)
            : base(innerException)
        { }
    }

    /// <summary>
    /// The storage exception is thrown when we cannot store or save to the target data warehouse.
    /// </summary>
    public class StorageException : DatabaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StorageException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public StorageException(Exception innerException)
            : base(innerException)
        { }
    }

    /// <summary>
    /// The synchronization exception is thrown when we detect a discrepancy
    /// between internal databases and their corresponding components.
    /// </summary>
    public class SynchronizationException : BugException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public SynchronizationException(Exception innerException)
            : base(innerException)
        { }
    }

    /// <summary>
    /// The translation exception is thrown when we cannot process or handle.
    /// possibly due to corrupt data, missing components etc.
    /// </summary>
    public class TranslationException : BugException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public TranslationException(Exception innerException)
            : base(innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public TranslationException(String message)
            : base(message)
        { }
    }
}
