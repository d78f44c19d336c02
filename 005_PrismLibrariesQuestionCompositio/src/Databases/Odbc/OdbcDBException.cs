/*
 * Exception type for ODBC database failures, created either bare or with a message.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Odbc
{
    public class OdbcDBException : Exception
    {
        public OdbcDBException()
        {
        }

        public OdbcDBException(string message) : base(message)
        {
        }

    }
}
