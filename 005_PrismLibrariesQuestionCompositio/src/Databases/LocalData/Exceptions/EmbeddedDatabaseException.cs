/*
 * Exception for embedded local database errors, built only with a message.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData.Exceptions
{
    public class EmbeddedDatabaseException : Exception
    {
        public EmbeddedDatabaseException(string message)
            : base(message)
        {
        }
    }
}
