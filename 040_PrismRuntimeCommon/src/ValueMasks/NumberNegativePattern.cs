using System;
namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// None is set apart at 100, so new patterns can follow RedNoSign (6) without colliding.
	/// </summary>
	[Serializable]
	public enum NumberNegativePattern : byte
	{
		Brackets,
		Sign,
		SignSpace,
		PostSign,
		PostSignSpace,
		RedBrackets,
		RedNoSign,
		None = 100,
		// Names the currency and accounting editors use; they stay within the five .NET number
		// negative patterns (0-4) that NumberMask hands to NumberFormatInfo.
		Parenthesis = Brackets,
		CurrencySymbolLeft = Sign,
		Percentage = SignSpace,
		CurrencySymbolRight = PostSign,
		CurrencySymbolRightSpace = PostSignSpace
	}
}
