using System;

namespace Prism.Runtime.AES {
    /// <summary>
    /// AES Exception class use to identify exceptions thrown in the Framework.
    /// This helps developers to safeguard their code by catching only exceptions
    /// related to the Framework
    /// </summary>
    public class AESException : ApplicationException {
        #region Declarations
        /// <summary>
        /// This records when the exception object was created, not when it was thrown.
        /// </summary>
        protected DateTime _datetime;
        #endregion

        #region Constructors

        /// <summary>
        /// AESException
        /// </summary>
        public AESException() { _datetime = DateTime.Now; }
        /// <summary>
        /// AESException
        /// </summary>
        public AESException(string message) : base(message) { _datetime = DateTime.Now; }
        /// <summary>
        /// AESException
        /// </summary>
        public AESException(string message, Exception inner) : base(message, inner) { _datetime = DateTime.Now; }

        #endregion

        /// <summary>
        /// GetDateTime
        /// </summary>
        public DateTime GetDateTime() {
            return _datetime;
        }
    }

    /// <summary>
    /// UnauthorizedDocumentAccessException
    /// Thrown when a document cannot be opened due to missing rights
    /// </summary>
    public class UnauthorizedDocumentAccessException : UnauthorizedAccessException {
        /// <summary>
        /// Generate
        /// Will generate a according exception
        /// </summary>
        public static UnauthorizedDocumentAccessException Generate(string name, string reason) {
            // The message joins the name, a fixed sentence and the reason, so for "a.doc" it reads
            // "a.doc cannot be opened. " followed by the reason.
            return new UnauthorizedDocumentAccessException (name + " cannot be opened. " + reason);
        }

        /// <summary>
        /// UnauthorizedDocumentAccessException
        /// </summary>
        public UnauthorizedDocumentAccessException() { }
        /// <summary>
        /// UnauthorizedDocumentAccessException
        /// Constructor
        /// </summary>
        public UnauthorizedDocumentAccessException(string msg) : base(msg) { }
    }

    /// <summary>
    /// HostNotSupportedException
    /// </summary>
    public class HostNotSupportedException : AESException {
        /// <summary>
        /// Generate
        /// </summary>
        public static HostNotSupportedException Generate(HostApplicationType expected, HostApplicationType existing) {
            // The enum values are written by their names, for example "Expecting X got Y".
            return new HostNotSupportedException("Expecting " + expected + " got " + existing);
        }

        public HostNotSupportedException(string message) : base(message) {}
    }

    /// <summary>
    /// DocumentExpectedException
    /// </summary>
    public class DocumentExpectedException : AESException {
        /// <summary>
        /// DocumentExpectedException
        /// </summary>
        public DocumentExpectedException(string expectedType, string type) : base("Expecting " + expectedType + " got " + type) {}
    }

    /// <summary>
    /// DocumentNotFoundException
    /// </summary>
    public class DocumentNotFoundException : AESException {
        /// <summary>
        /// DocumentNotFoundException
        /// </summary>
        public DocumentNotFoundException(string did) : base("Cannot find " + did) {}
    }

    /// <summary>
    /// CommandException
    /// </summary>
    public class CommandException : AESException {
        /// <summary>
        /// CommandException
        /// </summary>
        public CommandException(string message) : base(message) {}
    }

    /// <summary>
    /// CommandArgsException
    /// </summary>
    public class CommandArgsException : CommandException {
       public CommandArgsException(string message) : base(message) {}
    }

    /// <summary>
    /// CommandArgsNullException
    /// </summary>
    public class CommandArgsNullException : CommandException {
        /// <summary>
        /// Generate
        /// </summary>
        public static CommandArgsNullException Generate(string argName) {
            // The argument name is placed inside the message, giving "Error executing command
            // <argName> Must not be null!".
            return new CommandArgsNullException("Error executing command " + argName + " Must not be null!");
        }

        /// <summary>
        /// CommandArgsNullException
        /// </summary>
        public CommandArgsNullException(string message) : base(message) {}
    }
}
