using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// A boolean-valued function node tagged with a BooleanFunctionType, taking its parameter list
    /// from Function. Clone gives the copy a list of its own, but the parameter objects in it are
    /// the same references.
    /// </summary>
    class BooleanFunction : Function, IBooleanFunction
    {
        private BooleanFunctionType type;

        public BooleanFunction(BooleanFunctionType type)
        {
            this.type = type;
        }

        public BooleanFunctionType Type { get { return this.type; } }

        public IBooleanExpression Clone()
        {
            BooleanFunction func = new BooleanFunction(this.type);
            func.InParentheses = this.InParentheses;
            func.Parameters.AddRange(this.Parameters);
            return func;
        }
    }
}
