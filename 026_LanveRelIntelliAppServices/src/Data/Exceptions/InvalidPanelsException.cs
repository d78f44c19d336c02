using System;

namespace LanveRel.IntelliAppServices.Data.Exceptions
{
    /// <summary>
    /// Represents an exception related to widget panels collection.
    /// </summary>
    public class InvalidPanelsException : Exception
    {
        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="message"></param>
        public InvalidPanelsException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerex"></param>
        public InvalidPanelsException(string message, Exception innerex)
            : base(message, innerex)
        {

        }
    }
}
