using System;

namespace Prism.Runtime.UAS.Providers
{
	/// <summary>
	/// This attribute indicates what kind of function can be translated by this provider
	/// </summary>
	public class SupportsFunctionTranslationAttribute : Attribute
	{
		/// <summary>
		/// Each flag records whether the provider can translate one group of functions or
		/// operators, fixed when the attribute is applied.
		/// </summary>
		private bool arithmeticOperatorsTypeA;
		private bool numericFunctionsTypeA;
		private bool numericFunctionsTypeB;
		private bool numericFunctionsTypeC;
		private bool memberFunctionsTypeA;
		private bool memberFunctionsTypeB;
		private bool memberFunctionsTypeC;
		/// <summary>
		/// This attribute indicates what kind of function can be translated by this provider
		/// </summary>
		/// <param name="arithmeticOperatorsTypeA"></param>
		/// <param name="numericFunctionsTypeA"></param>
		/// <param name="numericFunctionsTypeB"></param>
		/// <param name="numericFunctionsTypeC"></param>
		/// <param name="memberFunctionsTypeA"></param>
		/// <param name="memberFunctionsTypeB"></param>
		/// <param name="memberFunctionsTypeC"></param>
		public SupportsFunctionTranslationAttribute(bool arithmeticOperatorsTypeA, bool numericFunctionsTypeA, bool numericFunctionsTypeB, bool numericFunctionsTypeC, bool memberFunctionsTypeA, bool memberFunctionsTypeB, bool memberFunctionsTypeC)
		{
			this.arithmeticOperatorsTypeA = arithmeticOperatorsTypeA;
			this.numericFunctionsTypeA = numericFunctionsTypeA;
			this.numericFunctionsTypeB = numericFunctionsTypeB;
			this.numericFunctionsTypeC = numericFunctionsTypeC;
			this.memberFunctionsTypeA = memberFunctionsTypeA;
			this.memberFunctionsTypeB = memberFunctionsTypeB;
			this.memberFunctionsTypeC = memberFunctionsTypeC;
		}
		/// <summary>
		/// The property name is spelled ArithemticOperatorsTypeA; code that reads it by name
		/// through reflection must use that spelling, not the field's.
		/// </summary>
		public bool ArithemticOperatorsTypeA
		{
			get
			{
				return arithmeticOperatorsTypeA;
			}
		}

		public bool NumericFunctionsTypeA
		{
			get
			{
				return numericFunctionsTypeA;
			}
		}

		public bool NumericFunctionsTypeB
		{
			get
			{
				return numericFunctionsTypeB;
			}
		}

		public bool NumericFunctionsTypeC
		{
			get
			{
				return numericFunctionsTypeC;
			}
		}
		public bool MemberFunctionsTypeA
		{
			get
			{
				return memberFunctionsTypeA;
			}
		}
		public bool MemberFunctionsTypeB
		{
			get
			{
				return memberFunctionsTypeB;
			}
		}
		public bool MemberFunctionsTypeC
		{
			get
			{
				return memberFunctionsTypeC;
			}
		}
	}
}
