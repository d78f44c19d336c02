/*
 * Declares an empty class with only a parameterless constructor.
 */
using System;
using Prism.Runtime.Common.Lexing;

namespace Prism.Libraries.QuestionComposition.Parsing.DateTime
{
    public class DateTimeFormat
    {
        public DateTimeFormat ()
        {
        }
    }
}
