/*
 * Serializable short-based mask categories, General (0) through Indicator (14), followed by alias
 * names.
 */
using System;
namespace Prism.Runtime.Common.ValueMasks
{
	[Serializable]
	public enum MaskCategory : short
	{
		General,
		Number,
		Currency,
		Accounting,
		Percentage,
		Scientific,
		Special,
		Custom,
		DateTime,
		Date,
		Time,
		Fraction,
		Text,
		DataBar,
		Indicator,
		/// <summary>Other name of Number.</summary>
		Numeric = Number,
		// Other names callers use.
		Decimal = Number,
		Percent = Percentage,
		BasicInput = Number

	}
}
