using Prism.Libraries.QuestionComposition.Management;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    /// <summary>
    /// Provides information about a [PSQ] function embedded inside a formula string.
    /// </summary>
    public sealed class FormulaStringFunctionInfo
    {
        private ParElementInfo functionElement;
        private int functionOffset;
        private int parameterIndex;

        /// <summary>
        /// Instances are made only inside this assembly; no shown code creates one, and
        /// GetFunctionInfoAtOffset always returns null.
        /// </summary>
        internal FormulaStringFunctionInfo(int functionOffset, ParElementInfo functionElement, int parameterIndex)
        {
            this.functionElement = functionElement;
            this.functionOffset = functionOffset;
            this.parameterIndex = parameterIndex;
        }

        /// <summary>
        /// Locates information about the function for which this instance contains information about.
        /// </summary>
        public ParElementInfo FunctionElement
        {
            // This is the element passed to the constructor, returned unchanged.
            get
            {
                return functionElement;
            }
        }

        /// <summary>
        /// Locates the offset of the function name within the source string that contains
        /// the function.
        /// </summary>
        public int FunctionOffset
        {
            // The offset is whatever the caller supplied; no check ties it to a position in the
            // current text.
            get
            {
                return functionOffset;
            }
        }

        /// <summary>
        /// Locates the parameter index of the function within the source string that
        /// contains the function.
        /// </summary>
        public int ParameterIndex
        {
            // This is stored exactly as passed, with no range check against the number of
            // parameters.
            get
            {
                return parameterIndex;
            }
        }
    }
}
