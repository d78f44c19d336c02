/*
 * Byte-sized number colour choices, with Default as the zero value.
 */
namespace Prism.Runtime.Common.ValueMasks
{
	public enum NumberColorPattern : byte
	{
		Default,
		Positive,
		Negative
	}
}
