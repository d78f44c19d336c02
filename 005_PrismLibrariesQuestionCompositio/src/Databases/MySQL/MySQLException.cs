/*
 * Defines an exception type for MySQL errors that only forwards the parameterless and message
 * constructors to Exception.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.MySQL
{
    public class MySQLException : Exception
    {
        public MySQLException() : base()
        {
            
        }

        public MySQLException(string message) : base(message)
        {
            
        }
    }
}
