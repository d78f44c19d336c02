using System;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    /// <summary>
    /// TypeMismatchException is thrown in Operator Binary and Unary Method setters
    /// </summary>
    public class TypeMismatchException : ApplicationException
    {
        /// <summary>
        /// Construct
        /// </summary>
        public TypeMismatchException() {}
        /// <summary>
        /// Construct istance with cause message
        /// </summary>
        /// <param name="cause"></param>
        public TypeMismatchException(string cause) : base(cause) {}
    }
}
