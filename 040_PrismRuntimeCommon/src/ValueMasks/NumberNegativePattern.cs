/*
 * Serializable negative number styles 0 to 6, and None set apart at 100.
 */
using System;
namespace Prism.Runtime.Common.ValueMasks
{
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
		None = 100
	}
}
