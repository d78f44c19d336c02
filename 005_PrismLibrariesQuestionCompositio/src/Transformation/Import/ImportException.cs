/*
 * Defines the exception type that import code throws, carrying a message.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Transformation.Import
{
    public class ImportException : Exception
    {
        public ImportException(string message)
            : base(message)
        {
        }
    }
}
