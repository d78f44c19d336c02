using System;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    /// <summary>
    /// ParameterTypeException is thrown in Operator type matching and Function return value 
    /// matching
    /// </summary>
    public class ParameterTypeException : ApplicationException
    {
        /// <summary>
        /// Constructer for ParameterTypeException
        /// </summary>
        public ParameterTypeException() {}

        /// <summary>
        /// Constructer for ParameterTypeException with custom cause
        /// </summary>
        public ParameterTypeException(string cause) : base(cause) {}
    }
}
