/*
 * Evaluates an expression by wrapping it in a one-line script and running it through a single
 * ScriptCompiler. That compiler is created in the static constructor and reused by every call.
 */
using System;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Scripting;

namespace Prism.Runtime.Base.Tools
{
    public static class Calculator
    {

        #region fields

        static ScriptCompiler _compiler;

        #endregion

        #region Public Methods

        /// <summary>
        /// Return the result of the equation.
        /// </summary>
        /// <param name="formula">The expression to evaluate.</param>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static double Calculate(string formula)
        {
            // For the formula "2*3", the script becomes "return (double)2*3;", and the result of
            // Run is unboxed to double.
            string script = String.Format("return (double){0};", formula);

            return (double)_compiler.Run(script, null);
        }
        #endregion

        #region static constructor
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        static Calculator()
        {
            _compiler = new ScriptCompiler();
        }
        #endregion
    }
}
