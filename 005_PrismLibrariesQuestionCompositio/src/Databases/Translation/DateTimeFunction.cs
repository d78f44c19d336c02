/*
 * Represents a date-time function expression with a fixed DateTimeFunctionType. It can be copied
 * as a numeric expression together with its parameters and parenthesization.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	internal class DateTimeFunction : Function, IDateTimeFunction, INumericExpression
	{
		private DateTimeFunctionType type;

		public DateTimeFunction(DateTimeFunctionType type)
		{
			this.type = type;
		}
		

		public DateTimeFunctionType Type
		{
			get { return type; }
		}

		public object ValueIfNull
		{
			// No fallback value is supplied when the function yields null.
			get { return null; }
		}

		#region INumericExpression Members

		Prism.Libraries.QuestionComposition.Databases.Translation.INumericExpression Prism.Libraries.QuestionComposition.Databases.Translation.INumericExpression.Clone()
		{
			// Parameters that are numeric expressions are cloned recursively. Other parameters are
			// added to the copy as they are, and InParentheses is copied last.
			DateTimeFunction clone = new DateTimeFunction(Type);
      for (int i = 0; i < this.Parameters.Count; i++)
      {
        object mParameter = Parameters[i];
        if (mParameter is INumericExpression)
        {
          clone.Parameters.Add((mParameter as INumericExpression).Clone());
        }
        else
        {
          clone.Parameters.Add(mParameter);
        }
      }
      clone.InParentheses = this.InParentheses;
      return clone;
		}

		#endregion
	}

}
