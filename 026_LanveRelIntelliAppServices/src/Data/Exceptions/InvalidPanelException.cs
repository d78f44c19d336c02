/*
 * Exception that carries a message and, through its second constructor, an inner exception, both
 * passed on unchanged to Exception.
 */
using System;


namespace LanveRel.IntelliAppServices.Data.Exceptions
{
    public class InvalidPanelException : Exception
    {
        public InvalidPanelException(string message)
            : base(message)
        {
        }

        public InvalidPanelException(string message, Exception innerex)
            : base(message, innerex)
        {
        }
    }
}
