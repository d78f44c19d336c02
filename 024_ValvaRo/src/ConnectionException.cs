/*
 * Exception that carries only a message and no inner exception.
 */
using System;

namespace ValvaRo
{
    public class ConnectionException : Exception
    {
        public ConnectionException(string msg)
            : base(msg)
        {
        }
    }
}
