using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// The base for function nodes: adds an untyped parameter list that is created with the
    /// instance and never replaced, so callers add to it through Parameters.
    /// </summary>
    abstract class Function : Expression, IFunction
    {
        private List<Object> parameters = new List<Object>();

        public List<Object> Parameters { get { return this.parameters; } }
    }
}
