/*
 * Defines the exception type for Access 2007 database errors, with an empty constructor and a
 * message-only constructor that pass straight to Exception.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Access2007
{
    public class Access2007DBException : Exception
    {
        public Access2007DBException()
            : base()
        {
        }

        public Access2007DBException(string message)
            : base(message)
        {
        }
    }
}
