using LanveRel.InformationSourceManager.Resources.Localized;
using System;
using System.Collections.Generic;

namespace LanveRel.InformationSourceManager.exceptions
{
    /// <summary>
    /// Represents the exception thrown when the exception is unknown before hand and usually corresponds to an out of the norm message.
    /// </summary>
    public class UnknownException : Exception
    {
        /// <summary>
        /// When set, this wrapped exception takes over message-independent members such as data,
        /// stack trace and serialization.
        /// </summary>
        private Exception _ex;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownException"/> class.
        /// </summary>
        /// <param name="ex">The inner exception.</param>
        public UnknownException(Exception ex)
            : this(ExceptionMessage.UnknownException_message, ex)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownException"/> class.
        /// </summary>
        /// <param name="ex">The inner exception.</param>
        /// <param name="message">The message.</param>
        public UnknownException(string message, Exception ex)
            : base(message, ex)
        {
            // The message given here stays as this instance's own, because Message is not
            // overridden in this class; the remaining members below read from the wrapped
            // exception.
            Ex = ex;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownException"/> class.
        /// </summary>
        public UnknownException()
            : this(ExceptionMessage.UnknownException_message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public UnknownException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Gets a reference to the base exception object if it exists. This property is ReadOnly.
        /// </summary>
        /// <value>
        /// A reference to a <see cref="T:System.Exception"/> object that represents the exception thrown.
        /// </value>
        /// <remarks>
        /// This overrides the Exception definition.
        /// </remarks>
        public Exception Ex
        {
            get { return _ex; }
            set { _ex = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is exception based.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is exception based; otherwise, <c>false</c>.
        /// </value>
        public bool IsExceptionBased
        {
            get { return Ex != null; }
        }


        /// <summary>
        /// Gets a collection of key/value pairs that provide additional user-defined information about the exception.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// An <see cref="T:System.Collections.IDictionary"/> interface that represents a collection of key/value pairs. 
        /// </returns>
        public override System.Collections.IDictionary Data
        {
            get
            {
                // Returns the wrapped exception's dictionary, so entries added through this
                // instance land on the wrapped exception.
                if (IsExceptionBased)
                {
                    return Ex.Data;
                }
                return base.Data;
            }
        }

        /// <summary>
        /// Gets or sets a link to the help file associated with this exception.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// The Uniform Resource Name (URN) or Uniform Resource Locator (URL).
        /// </returns>
        public override string HelpLink
        {
            get
            {
                if (IsExceptionBased)
                {
                    return Ex.HelpLink;
                }
                return base.HelpLink;

            }
            set
            {
                // Setting the link while wrapping writes to the wrapped exception and leaves this
                // instance's own field untouched.
                if (IsExceptionBased)
                {
                    Ex.HelpLink = value;
                    return;
                }
                base.HelpLink = value;
            }
        }
        /// <summary>
        /// Gets or sets the name of the application or the object that causes the error.
        /// </summary>
        /// <value></value>
        /// <returns>The name of the application or the object that causes the error.</returns>
        public override string Source
        {
            get
            {
                if (IsExceptionBased)
                {
                    return Ex.Source;
                }
                return base.Source;

            }
            set
            {
                // Like HelpLink, the value goes to the wrapped exception only, and the getter
                // reads it back from there.
                if (IsExceptionBased)
                {
                    Ex.Source = value;
                    return;
                }
                base.Source = value;
            }
        }

        /// <summary>
        /// Gets a string representation of the immediate frames on the call stack.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// A string that describes the immediate frames of the call stack.
        /// </returns>
        public override string StackTrace
        {
            get
            {
                // The wrapped trace is reported, not the point where this wrapper was thrown.
                if (IsExceptionBased)
                {
                    return Ex.StackTrace;
                }
                return base.StackTrace;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Equality and the hash code below both defer to the wrapped exception, so the two
            // stay consistent with each other.
            if (IsExceptionBased)
            {
                return ReferenceEquals(this, obj) || Ex.Equals(obj);
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// When overridden in a derived class, returns the <see cref="T:System.Exception"></see> that is the root cause of one or more subsequent exceptions.
        /// </summary>
        /// <returns>
        /// The first exception thrown in a chain of exceptions. If the <see cref="P:System.Exception.InnerException"></see> property of the current exception is a null reference (Nothing in Visual Basic), this property returns the current exception.
        /// </returns>
        /// <remarks>
        /// This overrides the Exception definition.
        /// </remarks>
        public override Exception GetBaseException()
        {
            if (IsExceptionBased)
            {
                return Ex.GetBaseException();
            }
            // The base call already returns this instance when there is no inner exception; the
            // null fallback keeps that result either way.
            return base.GetBaseException() ?? this;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override int GetHashCode()
        {
            if (IsExceptionBased)
            {
                return Ex.GetHashCode();
            }
            return base.GetHashCode();
        }



        /// <summary>
        /// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        /// <remarks>
        /// This overrides the Exception definition.
        /// </remarks>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // When wrapping, only the wrapped exception's fields are serialized and nothing of
            // this wrapper is added.
            if (IsExceptionBased)
            {
                Ex.GetObjectData(info, context);
                return;
            }
            base.GetObjectData(info, context);
        }


        /// <summary>
        /// Creates and returns a string representation of the current exception.
        /// </summary>
        /// <returns>
        /// A string representation of the current exception.
        /// </returns>
        /// <remarks>
        /// This overrides the Exception definition.
        /// </remarks>
        public override string ToString()
        {
            // While wrapping, the text is the wrapped exception's, so the message passed to this
            // instance does not appear in it.
            if (IsExceptionBased)
            {
                return Ex.ToString();
            }
            return base.ToString();
        }
        
    }
}
