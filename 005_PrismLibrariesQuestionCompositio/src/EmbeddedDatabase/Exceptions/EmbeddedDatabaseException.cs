/*
 * Exception that carries only a message, passed straight to System.Exception.
 */
using System;

namespace Prism.Libraries.QuestionComposition.EmbeddedDatabase.Exceptions
{
    public class EmbeddedDatabaseException : System.Exception
    {
        public EmbeddedDatabaseException(String message)
            : base(message)
        {
        }
    }
}
