using System;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    /// <summary>
    /// TypesExplorerException is thrown by TypesExplorer class
    /// </summary>
    public class TypesExplorerException : ApplicationException
    {
        /// <summary>
        /// Consructor for TypesExplorerException
        /// </summary>
        public TypesExplorerException() {}

        /// <summary>
        /// Consructor for TypesExplorerException with custom cause
        /// </summary>
        public TypesExplorerException(string cause) : base(cause) {}
    }
}
