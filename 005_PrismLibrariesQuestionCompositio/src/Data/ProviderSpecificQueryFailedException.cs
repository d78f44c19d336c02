/*
 * Exception type that carries only a message, passed to the base Exception.
 */
using System;


namespace Prism.Libraries.QuestionComposition.Data
{
    public class ProviderSpecificQueryFailedException : Exception
    {
        public ProviderSpecificQueryFailedException(string message) : base(message) { }
    }
}
