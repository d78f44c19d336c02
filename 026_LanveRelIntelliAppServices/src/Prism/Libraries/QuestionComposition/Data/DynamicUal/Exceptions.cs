/*
 * Declares four exception types. Each is a plain Exception subclass with a message constructor and
 * a message-plus-inner-exception constructor, and none holds extra state. Two of them also offer a
 * GetDefault factory that builds an instance with a preset message.
 */
#region "Imports"
using System;
using System.Dynamic;
#endregion

namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{
    public class InvalidDimensionException : Exception
    {
        public InvalidDimensionException(string message)
            : base(message)
        {
        }
        public InvalidDimensionException(string message, Exception innerex)
            : base(message, innerex)
        {
        }
    }

    public class MissingPropertyException : Exception
    {
        /// <summary>
        /// Only builds the exception, with the property name placed in its message; the caller must
        /// throw it.
        /// </summary>
        public static MissingPropertyException  GetDefault(string property)
        {
            return new MissingPropertyException(string.Format("the property, '{0}', is expected but now found", property));
        }
        public MissingPropertyException(string message)
            : base(message)
        {
        }
        public MissingPropertyException(string message, Exception innerex)
            : base(message, innerex)
        {
        }
    }

    public class DimensionalityUndefinedException : Exception
    {
        /// <summary>
        /// Builds, without throwing, an instance with a fixed message and no arguments.
        /// </summary>
        public static DimensionalityUndefinedException GetDefault()
        {
            return new DimensionalityUndefinedException("a dimensionality was expected but wasn't found.");
        }
        public DimensionalityUndefinedException(string message)
            : base(message)
        {
        }
        public DimensionalityUndefinedException(string message, Exception innerex)
            : base(message, innerex)
        {
        }
    }

    public class InvalidFilterException : Exception
    {
        public InvalidFilterException(string message)
            : base(message)
        {
        }
        public InvalidFilterException(string message, Exception innerex)
            : base(message, innerex)
        {
        }
    }

}
