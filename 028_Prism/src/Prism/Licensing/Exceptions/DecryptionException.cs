using System;

namespace Prism.Licensing.Exceptions
{
    /// <summary>
    /// Represents and error in decryption of license key file
    /// </summary>
    public class DecryptionException : Exception
    {
        /// <summary>
        /// initializes license decryption with the cause
        /// </summary>
        public DecryptionException(string msg) : this(msg, null)
        {
            
        }

        /// <summary>
        /// initializes license decryption with the cause
        /// and transfers a previous unhandled exception
        /// </summary>
        public DecryptionException(string msg, Exception innerException) : base(msg, innerException)
        {
        }
    }
}
