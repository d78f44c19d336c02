/*
 * Exception hierarchy for database work. DatabaseException is the common base, and BugException
 * and DeadDimensionException mark internal errors. The run-time group carries fixed,
 * brand-formatted messages for a locked or stopped state, plus a wrapper for general faults.
 */
using Prism.Runtime.Base.Branding;

namespace Prism.Libraries.QuestionComposition.Databases.Exceptions
{
    using System;
    using Prism.Runtime.Common.Resources.Branding;

    #region Base Exceptions
    public class DatabaseException : Exception
    {
        #region Constructor (2)

        /// <summary>
        /// Reuses the inner exception's message, so innerException must not be null, or this
        /// constructor throws NullReferenceException before the base runs.
        /// </summary>
        public DatabaseException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }

        public DatabaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion Constructor
    }

    public class BugException : DatabaseException
    {
        #region Constructor (3)

        public BugException(string message, Exception innerException)
            : base(message, innerException)
        { }

        public BugException(Exception innerException)
            : base(innerException)
        { }

        /// <summary>
        /// Wraps the text in a plain Exception first, so the message appears both on this exception
        /// and on its InnerException.
        /// </summary>
        public BugException(string message)
            : this(new Exception(message))
        { }
        #endregion Constructor
    }

    public class DeadDimensionException : BugException
    {
        public DeadDimensionException(string message)
            : base(message) { }
    }
    #endregion

    #region Run-Time Exceptions
    public class LockedForProcessingException : DatabaseException
    {
        #region Constructor

        /// <summary>
        /// The message template's {0} placeholder is passed with Brand.Brand_rennetia to
        /// BrandStringFormatter.Convert; only the inner exception varies between instances.
        /// </summary>
        public LockedForProcessingException(Exception innerException)
            : base(BrandStringFormatter.Convert("{0} is processing and cannot be queried.", Brand.Brand_rennetia), innerException)
        {
        }

        #endregion Constructor
    }

    public class CubeNotRunningException : DatabaseException
    {
        #region Constructor

        public CubeNotRunningException(Exception innerException)
            : base(BrandStringFormatter.Convert("{0} is stopped.", Brand.Brand_rennetia), innerException)
        {
        }

        #endregion Constructor
    }

    public class DatabaseFaultException : DatabaseException
    {
        public DatabaseFaultException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
    #endregion
}
