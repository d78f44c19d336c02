/*
 * Represents a numeric SQL function of a fixed NumericFunctionType with an optional ValueIfNull,
 * and can copy itself through INumericExpression.Clone; Parameters and InParentheses come from the
 * Function base.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	internal class NumericFunction : Function, INumericFunction
	{
        private NumericFunctionType type;
        private Object valueIfNull;

        public NumericFunction(NumericFunctionType type)
        {
            this.type = type;
            this.valueIfNull = null;
        }

        public NumericFunctionType Type
        {
            get
            {
                return type;
            }
        }

        public Object ValueIfNull
        {
            get
            {
                return this.valueIfNull;
            }

            set
            {
                this.valueIfNull = value;
            }
        }

        #region INumericExpression Members

        /// <summary>
        /// Explicit implementation, so it is reachable only through an INumericExpression
        /// reference. The copy gets its own SqlColumn parameters, each made with Clone(null), while
        /// any other parameter object is shared with the original; parameter order is kept.
        /// </summary>
        INumericExpression INumericExpression.Clone()
        {
            NumericFunction result = new NumericFunction(this.Type);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Object parameter = Parameters[i];
                if (parameter is SqlColumn)
                {
                    result.Parameters.Add((parameter as SqlColumn).Clone(null));
                }
                else
                {
                    result.Parameters.Add(parameter);
                }
            }

            result.InParentheses = this.InParentheses;

            return result;
        }

        #endregion
    }
}
