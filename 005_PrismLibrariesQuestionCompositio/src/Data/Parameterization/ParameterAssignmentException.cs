/*
 * An exception that carries only a message, passed unchanged to the base Exception, with no fields
 * of its own.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    /// <summary>
    /// Represents a ParameterAssignmentException
    /// </summary>
    public class ParameterAssignmentException
        : Exception
    {
        public ParameterAssignmentException(string message)
            : base(message)
        { }
    }
}
