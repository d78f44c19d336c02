/*
 * Numeric literal expression that wraps a double and an optional fallback object for null; Value
 * can be set only inside this assembly, while ValueIfNull is publicly settable.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    internal class Number : Expression, INumber
    {
        private double value;
        private object valueIfNull;

        public Number(double value)
        {
            this.value = value;
            valueIfNull = null;
        }

        public object ValueIfNull
        {
            get { return valueIfNull; }
            set { valueIfNull = value; }
        }

        public double Value
        {
            get { return value; }
            internal set { this.value = value; }
        }

        #region INumericExpression Members

        /// <summary>
        /// Returns this same instance rather than a copy, so a later change through either
        /// reference is seen by both.
        /// </summary>
        INumericExpression INumericExpression.Clone()
        {
            return this;
        }

        #endregion
    }
}
