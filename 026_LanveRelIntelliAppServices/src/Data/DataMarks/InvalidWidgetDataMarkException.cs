/*
 * An exception with only a default and a message-taking constructor, adding nothing beyond the
 * base Exception.
 */
using System;

namespace LanveRel.IntelliAppServices.Data.DataMarks
{
    public class InvalidWidgetDataMarkException : Exception
    {
        public InvalidWidgetDataMarkException()
        {

        }

        public InvalidWidgetDataMarkException(string message)
            : base(message)
        {

        }
    }
}
