using System;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    /// <summary>
    /// CircularReferenceException is thrown by Parameter classes with CreateParameterValue method
    /// </summary>
    public class CircularReferenceException : ApplicationException
    {
        /// <summary>
        /// Constructer for CircularReferenceException
        /// </summary>
        public CircularReferenceException() {}

        /// <summary>
        /// Constructer for CircularReferenceException with custom cause
        /// </summary>
        public CircularReferenceException(string cause) : base(cause) {}
    }
}
