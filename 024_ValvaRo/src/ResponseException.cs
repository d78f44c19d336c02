/*
 * Exception that carries a string Code along with the message. The one-argument constructor sets
 * Code to "-1".
 */
using System;

namespace ValvaRo
{
    public class ResponseException : Exception
    {
        public ResponseException(string message) : base(message)
        {
            Code = "-1";
        }

        public ResponseException(string message, string code)
            : base(message)
        {
            Code = code;
        }

        public string Code { get; private set; }
    }
}
