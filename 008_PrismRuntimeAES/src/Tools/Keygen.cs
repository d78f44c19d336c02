using System;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Tools
{
    /// <summary>
    /// Class that is used to generate new document keys (IDs).
    /// </summary>
    public class KeyGen
    {
        private static KeyGen _instance;

        /// <summary>
        /// The static constructor creates the shared instance the first time KeyGen is used. Other
        /// instances can still be made through the public constructor.
        /// </summary>
        static KeyGen()
        {
            _instance = new KeyGen();
        }
        public KeyGen()
        {
        }

        /// <summary>
        /// The one and single instance of the keygen.
        /// </summary>
        public static KeyGen Instance
        {
            get
            {
                return _instance;
            }    
        }

        /// <summary>
        /// Generates a new key using the type name as a prefix.
        /// </summary>
        /// <param name="type">The type to use.</param>
        /// <returns>The generate key.</returns>
        public string GenerateNewKey(Type type)
        {
            PrismNullArgumentException.VerifyNotNull(type, "type");
            // The key is the full type name plus the 32 hex characters of a new GUID, so keys
            // do not repeat in practice.
            return type.ToString() + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Generates a new guid using a prefix sent to the method.
        /// </summary>
        /// <param name="prefix">Guid prefix.</param>
        /// <returns>The generated guid.</returns>
        public string GenerateNewGuid(string prefix)
        {
            PrismNullArgumentException.VerifyNotNull(prefix, "prefix");
            // The result is always 31 characters. Prefix "AB" keeps the first 29 characters of a
            // hyphenated GUID. A prefix longer than 31 characters makes Substring throw.
            return prefix + Guid.NewGuid().ToString().Substring(0, 31 - prefix.Length);
        }

        /// <summary>
        /// Generates a new key using a prefix sent to the method.
        /// </summary>
        /// <param name="prefix">Key prefix.</param>
        /// <returns>The generated key.</returns>
        public string GenerateNewKey(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Generates a new key using the guid manner.
        /// </summary>
        /// <returns>The generated key.</returns>
        public string GenerateNewGuid()
        {
            // The result is "P" followed by 30 hex characters taken from the 32-character GUID
            // with hyphens removed, 31 characters in total.
            return "P" + Guid.NewGuid().ToString().Replace("-", "").Substring(0, 30);
        }

    }
}
