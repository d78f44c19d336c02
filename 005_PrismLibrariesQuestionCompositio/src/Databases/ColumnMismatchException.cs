/*
 * Exception types for a mismatch between expected and given columns; the count and type variants
 * build their messages from the two sides being compared.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    using System;
    using System.Data;
    using Prism.Runtime.Base.Exceptions;

    public class ColumnMismatchException : Exception
    {
        public ColumnMismatchException(string m) : base (m) { }
    }

    public class ColumnCountMismatchException : Exception
    {
        /// <summary>
        /// For example, expected 3 and given 5 give the message "expecting 3 columns, got 5".
        /// </summary>
        public ColumnCountMismatchException(int expected, int given)
            : this(string.Format("expecting {0} columns, got {1}", expected, given))
        { }
        public ColumnCountMismatchException(string m) : base (m) { }
    }

    public class ColumnTypeMismatchException : Exception
    {
        /// <summary>
        /// Reads the Name of each CLR type, so neither Type argument may be null; the SqlDbType
        /// overload below prints the enum names instead.
        /// </summary>
        public ColumnTypeMismatchException(string expectedName, Type expected, string givenName, Type given)
            : this(string.Format("expecting column ('{0}') of type '{1}', got column ('{2}') of type '{3}'", expectedName, expected.Name, givenName, given.Name))
        {
        }

        public ColumnTypeMismatchException(string expectedName, SqlDbType expected, string givenName, SqlDbType given)
            : this(string.Format("expecting column ('{0}') of type '{1}', got column ('{2}') of type '{3}'", expectedName, expected, givenName, given))
        {
        }

        public ColumnTypeMismatchException(string m) : base (m) { }
    }
}
