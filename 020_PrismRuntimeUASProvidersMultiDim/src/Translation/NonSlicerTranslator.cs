/*
 * Turns non-slicer parameter values into MDX object model elements. Translate picks a handler from
 * the value's lowercased runtime type name, and each handler builds its element through
 * MDXElementFactory or TranslationHelper. The calculated-member handler also writes to the shared
 * tInfo. It passes the formula to NumericExpressionTranslator, records one MDX calculated-member
 * definition per bracketed name, and maps the raw unique name to its level's name.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;
using dataNS = Prism.Libraries.QuestionComposition.Data;
using calcNS = Prism.Libraries.QuestionComposition.Data.Calculations;
using funcNS = Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using paramNS = Prism.Libraries.QuestionComposition.Data.Parameterization;
using System.Text;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal sealed class NonSlicerTranslator
	{
		// Namespace constants
		private const string DATA_NAMESPACE = "prism.libraries.questioncomposition.data";

		#region Expression-specific functions
		private static IElement Translate_StaticNumber(dataNS.StaticNumber staticNumber, dataNS.IDimension dimensionContext, TranslationScope scope, TranslationInfo tInfo)
		{
			StaticNumericElement newElement = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
			// The element keeps the StaticNumber it was given, with no conversion at this point.
			newElement.Value = staticNumber;
			return newElement;
		}
		private static IElement Translate_StaticString(dataNS.StaticString staticString, dataNS.IDimension dimensionContext, TranslationScope scope, TranslationInfo tInfo)
		{
			StaticStringElement newElement = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
			// The text is wrapped in double quotes so it reaches MDX as a string literal; quotes
			// inside the value are doubled so they stay part of the literal.
			newElement.Value = "\"" + ((string)staticString).Replace("\"", "\"\"") + "\"";
			return newElement;
		}
		private static IElement Translate_Member(dataNS.Member member, dataNS.IDimension dimensionContext, TranslationScope scope, dataNS.IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
		{
			return TranslationHelper.CreateMember(member.Name);
		}
		private static IElement Translate_Measure(dataNS.Measure measure, dataNS.IDimension dimensionContext, TranslationScope scope, dataNS.IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
		{
			return TranslationHelper.CreateMember(measure.Name);
		}
		private static IElement Translate_Level(dataNS.Level level, dataNS.IDimension dimensionContext, TranslationScope scope, dataNS.IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
		{
			return TranslationHelper.CreateLevel(level.Name);
		}
		private static IElement Translate_AllLevel(dataNS.AllLevel level, dataNS.IDimension dimensionContext, TranslationScope scope, dataNS.IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
		{
			// The parent dimension is cast to Dimension for its name, so any other IDimension
			// implementation fails the cast here.
			string dimName = ((dataNS.Dimension)level.ParentDimension).Name;
			// An all-level reference is only produced for dimensions that tInfo lists as having
			// one; otherwise null goes back to the caller, which must handle it.
			if (tInfo.CubeDimensionsWithAllLevel.ContainsKey(dimName))
				return TranslationHelper.CreateLevel(dimName + ".Levels(0)");
			return null;
		}
		private static IElement Translate_CalculatedMember(calcNS.CalculatedMember calculatedMember, dataNS.IDimension dimensionContext, TranslationScope scope, dataNS.IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
		{
			// First, do the math translation.
			IElement calcMemberMathTranslation = NumericExpressionTranslator.Translate(calculatedMember.Formula.NumericExpressionRootObject as paramNS.IAssignable, dimensionContext, scope, dimensionalScope, tInfo);
			// Get the Unique Name translations.
			string dimName = ((calculatedMember.ParentLevel).ParentDimension as dataNS.Dimension).Name;
			// Create Unique Member Name.
			StringBuilder memberNameBuilder = new StringBuilder();
			// Each ']' in the unique name is doubled so it stays inside MDX bracket quoting; for
			// example "A]B" becomes "[A]]B]" after the wrapping below.
			for (int i = 0; i < calculatedMember.UniqueName.Length; i++)
			{
				if (calculatedMember.UniqueName[i] == ']')
					memberNameBuilder.Append("]]");
				else
					memberNameBuilder.Append(calculatedMember.UniqueName[i]);
			}
			string memberName = '[' + memberNameBuilder.ToString() + ']';

			// Has this calculated member been done yet?
			if (!tInfo.MdxCalculatedMembers.Contains(memberName))
			{
				// Store math translation.
				IElement calcMemberMath = MDXElementFactory.CreateElement("CalculatedMember");
				// The dimension name goes into the definition as a plain string element, without
				// the quoting that Translate_StaticString adds.
				StaticStringElement aux = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
				aux.Value = dimName;

				// Slot 0 holds the dimension name, slot 1 the translated formula, and tag 0 the
				// bracketed member name.
				calcMemberMath.Parameters[0].Value = aux;
				calcMemberMath.Parameters[1].Value = calcMemberMathTranslation;
				calcMemberMath.Tags[0].Value = memberName;

				// So as to track the memberName in the Translation Gateway.
				calcMemberMath.UniqueName = memberName;

				tInfo.MdxCalculatedMembers.Add(calcMemberMath);
			}
			// This second registry is keyed by the raw, unescaped unique name and stores the
			// parent level's name, so a member that is reached twice is recorded once.
			if (!tInfo.UalCalculatedMembersNames.ContainsKey(calculatedMember.UniqueName))
			{
				// The parent level is taken as a Level; the next line reads its name.
				dataNS.Level level = calculatedMember.ParentLevel as dataNS.Level;
				tInfo.UalCalculatedMembersNames.Add(calculatedMember.UniqueName, new CalculatedMemberAndLevel(calculatedMember.UniqueName, level.Name));
			}

			// Return member weapper.
			return TranslationHelper.CreateMember(dimName + "." + memberName);
		}
		#endregion

		/// <summary>
		/// Dispatches on the exact runtime type, so a subclass of Level, AllLevel, StaticNumber or
		/// StaticString has a different name and falls to the default case.
		/// </summary>
		public static IElement Translate(paramNS.IAssignable assignable, dataNS.IDimension dimensionContext, TranslationScope scope, dataNS.IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
		{
			// Lowercasing makes the match case-insensitive; for example a
			// Prism.Libraries.QuestionComposition.Data.StaticNumber yields
			// "prism.libraries.questioncomposition.data.staticnumber", which matches the constant
			// plus ".staticnumber".
			string type = assignable.GetType().ToString().ToLower();
			switch (type)
			{
				// Parameterized.Parameter.Assignable.Level
				case DATA_NAMESPACE + ".level":
					return Translate_Level(assignable as dataNS.Level, dimensionContext, scope, dimensionalScope, tInfo);
				// Parameterized.Parameter.Assignable.AllLevel
				case DATA_NAMESPACE + ".alllevel":
					return Translate_AllLevel(assignable as dataNS.AllLevel, dimensionContext, scope, dimensionalScope, tInfo);
				// Parameterized.Parameter.Assignable.StaticNumber
				case DATA_NAMESPACE + ".staticnumber":
					return Translate_StaticNumber(assignable as dataNS.StaticNumber, dimensionContext, scope, tInfo);
				// Parameterized.Parameter.Assignable.StaticString
				case DATA_NAMESPACE + ".staticstring":
					return Translate_StaticString(assignable as dataNS.StaticString, dimensionContext, scope, tInfo);
				default:
					// Any type without a case, including Member, Measure and CalculatedMember,
					// ends here, and the exception message carries the lowercased name.
					throw new InvalidOperationException("NonSlicerTranslator.Translate(): Unknown or unimplemented type (" + type + ").");
			}
		}
	}
}
