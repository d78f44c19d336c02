/*
 * Plain Exception subclass that carries an optional message and adds no data of its own.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class QueryException : Exception
    {
        public QueryException()
        {
        }

        public QueryException(string message)
            : base(message)
        {
        }
    }
}
