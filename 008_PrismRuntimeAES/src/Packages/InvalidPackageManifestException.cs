/*
 * Exception for an invalid package manifest; one constructor also keeps a caller-built list of the
 * offending types.
 */
using System;
using System.Text;

namespace Prism.Runtime.AES.Packages
{
    public class InvalidPackageManifestException : AESException
    {
        /// <summary>
        /// Set only by the last constructor and null otherwise; nothing in this class reads it
        /// back.
        /// </summary>
        protected StringBuilder _invalidTypes;

        public InvalidPackageManifestException()
            : base()
        {

        }

        public InvalidPackageManifestException(String message)
            : base(message)
        {

        }

        public InvalidPackageManifestException(String message, Exception inner)
            : base(message, inner)
        {
        }

        public InvalidPackageManifestException(String message, StringBuilder invalidTypes)
            : base(message)
        {
            _invalidTypes = invalidTypes;
        }
    }
}
