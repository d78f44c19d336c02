/*
 * Builds MDX object model elements for numeric expressions: static numbers, static strings and the
 * four arithmetic operators. Each operator element gets both of its operands from recursive calls
 * to the class's Translate, so a nested formula becomes a tree of nested elements. The Enclosed
 * variants are chosen when the expression is marked as lying within parentheses.
 */
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;
using dataNS = Prism.Libraries.QuestionComposition.Data;
using calcNS = Prism.Libraries.QuestionComposition.Data.Calculations;
using funcNS = Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using paramNS = Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal sealed partial class NumericExpressionTranslator
	{
		// Namespace constants
		private const string DATA_NAMESPACE = "prism.libraries.questioncomposition.data";

		#region Expression-specific functions
		private static IElement Translate_StaticNumber(dataNS.StaticNumber staticNumber, dataNS.IDimension dimensionContext, TranslationScope scope, dataNS.IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
		{
			StaticNumericElement newElement = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
			newElement.Value = staticNumber;
			return newElement;
		}
		private static IElement Translate_StaticString(dataNS.StaticString staticString, dataNS.IDimension dimensionContext, TranslationScope scope, dataNS.IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
		{
			StaticStringElement newElement = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
			// The string is assigned as given, without the quote wrapping and doubling that
			// NonSlicerTranslator applies.
			newElement.Value = staticString;
			return newElement;
		}
		private static IElement Translate_Operator(funcNS.IFunction op, dataNS.IDimension dimensionContext, TranslationScope scope, dataNS.IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
		{
			// Stays null unless op is one of the plus, minus, divide or multiply operators checked
			// below.
			IElement newElement = null;
			// Addition
			if (op is funcNS.PlusOperator)
			{
				// WithinParenthesis decides between the enclosed and plain element, so grouping
				// such as (a+b)*c survives in the generated expression.
				if ((op as calcNS.INumericExpression).WithinParenthesis)
					newElement = MDXElementFactory.CreateElement("EnclosedAddition");
				else
					newElement = MDXElementFactory.CreateElement("Addition");
			}
			// Subtraction
			else if (op is funcNS.MinusOperator)
			{
				if ((op as calcNS.INumericExpression).WithinParenthesis)
					newElement = MDXElementFactory.CreateElement("EnclosedSubtraction");
				else
					newElement = MDXElementFactory.CreateElement("Subtraction");
			}
			// Division
			else if (op is funcNS.DivideOperator)
			{
				if ((op as calcNS.INumericExpression).WithinParenthesis)
					newElement = MDXElementFactory.CreateElement("EnclosedDivision");
				else
					newElement = MDXElementFactory.CreateElement("Division");
			}
			// Multiplication
			else if (op is funcNS.MultiplyOperator)
			{
				if ((op as calcNS.INumericExpression).WithinParenthesis)
					newElement = MDXElementFactory.CreateElement("EnclosedMultiplication");
				else
					newElement = MDXElementFactory.CreateElement("Multiplication");
			}
			// Operand 0 is the left side and operand 1 the right, which keeps order for
			// subtraction and division. Each operand is translated with the same context, scope
			// and tInfo, so calculated members found anywhere in the tree are registered in one
			// place.
			newElement.Parameters[0].Value = Translate(op.Parameters[0].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
			newElement.Parameters[1].Value = Translate(op.Parameters[1].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
			return newElement;
		}
		#endregion
	}
}
