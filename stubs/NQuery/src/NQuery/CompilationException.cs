// Stand-in for NQuery (SQL parser/evaluator library): the error a query that does not compile raises.
using System;

namespace NQuery
{
    public partial class CompilationException : Exception
    {
        public CompilationException(string message) : base(message) { }
    }
}
