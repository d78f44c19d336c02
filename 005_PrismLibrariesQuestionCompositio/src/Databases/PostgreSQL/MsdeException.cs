/*
 * An exception type with only a default constructor and a message constructor, both passing
 * through to Exception.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL
{
    public class MsdeException : Exception
    {
        public MsdeException()
        {
        
        }
        
        public MsdeException(string message) : base(message)
        {
        
        }
    }
}
