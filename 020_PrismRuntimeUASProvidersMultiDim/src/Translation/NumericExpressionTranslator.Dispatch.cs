/*
 * Picks a translator for a numeric expression node by testing its runtime type in a fixed order.
 * The first test that matches decides the route, so a node that could satisfy several tests goes
 * to the earliest one. Each branch passes the same dimension context, scope, dimensional scope and
 * translation info through unchanged.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using dataNS = Prism.Libraries.QuestionComposition.Data;
using calcNS = Prism.Libraries.QuestionComposition.Data.Calculations;
using funcNS = Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using paramNS = Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal sealed partial class NumericExpressionTranslator
	{
		/// <summary>
		/// Entry point for every numeric node: static values, the four arithmetic operators,
		/// numeric functions, measured values and members. It is re-entered for operands, so
		/// nested expressions translate recursively. Other types throw InvalidOperationException.
		/// </summary>
		public static IElement Translate(paramNS.IAssignable numericExpression, dataNS.IDimension dimensionContext, TranslationScope scope, dataNS.IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
		{
			if (numericExpression is dataNS.StaticNumber)
				return Translate_StaticNumber((dataNS.StaticNumber)numericExpression, dimensionContext, scope, dimensionalScope, tInfo);
			// A static string is accepted as a numeric node and handled by this partial class's
			// own Translate_StaticString.
			if (numericExpression is dataNS.StaticString)
				return Translate_StaticString((dataNS.StaticString)numericExpression, dimensionContext, scope, dimensionalScope, tInfo);
			// The four arithmetic operators are tested before the INumericFunction check, so they
			// reach Translate_Operator even if they also implement that interface.
			if (numericExpression is funcNS.PlusOperator || numericExpression is funcNS.MinusOperator
				|| numericExpression is funcNS.DivideOperator || numericExpression is funcNS.MultiplyOperator)
				return Translate_Operator((funcNS.IFunction)numericExpression, dimensionContext, scope, dimensionalScope, tInfo);
			if (numericExpression is funcNS.INumericFunction)
				return NumericFunctionTranslator.Translate((funcNS.INumericFunction)numericExpression, dimensionContext, scope, dimensionalScope, tInfo);
			// The measured-value translator returns a wrapper, and only its TranslationElement is
			// passed back.
			if (numericExpression is dataNS.MeasuredValue)
				return MeasuredValueTranslator.Translate((dataNS.MeasuredValue)numericExpression, dimensionContext, scope, dimensionalScope, tInfo).TranslationElement;
			if (numericExpression is calcNS.IMemberExpression)
				return MemberExpressionTranslator.Translate((calcNS.IMemberExpression)numericExpression, dimensionContext, scope, dimensionalScope, tInfo);
			// A null node fails every test and ends here with "null" in the message; for any other
			// node the message holds the lowercased type name.
			throw new InvalidOperationException("NumericExpressionTranslator.Translate(): Unknown or unimplemented type (" + (numericExpression == null ? "null" : numericExpression.GetType().ToString().ToLower()) + ").");
		}
	}
}
