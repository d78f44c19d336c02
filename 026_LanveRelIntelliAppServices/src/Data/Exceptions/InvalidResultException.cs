using System;

namespace LanveRel.IntelliAppServices.Data.Exceptions
{
    /// <summary>
    /// Represents an exception related to a widget result object.
    /// </summary>
    public class InvalidResultException : Exception
    {
        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="message"></param>
        public InvalidResultException(string message) : base(message)
        {
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerex"></param>
        public InvalidResultException(string message, Exception innerex) : base(message, innerex)
        {

        }
    }
}
