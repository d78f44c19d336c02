using System;

namespace Prism.Libraries.QuestionComposition.UalClient
{
    /// <summary>
    /// the exception that is thrown upon being unable to initialize a specified UAL provider
    /// </summary>
    public class UalProviderCannotLoadException : Exception
    {
        /// <summary>
        /// Internal constructor: only code in this assembly can raise this exception, while other
        /// code can still catch it.
        /// </summary>
        internal UalProviderCannotLoadException(string message) : base(message) { }
    }
}
