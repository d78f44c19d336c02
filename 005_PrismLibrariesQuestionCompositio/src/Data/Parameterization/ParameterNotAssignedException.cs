using System;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    /// <summary>
    /// Represents a ParameterNotAssignedException
    /// </summary>
    public class ParameterNotAssignedException
        : Exception
    {
        public ParameterNotAssignedException(string message)
            : base(message)
        { }
    }
}
