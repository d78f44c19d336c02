/*
 * Five byte-sized value timer function choices, with Linear as zero.
 */
namespace Prism.Runtime.Common.Timers
{
	public enum ValueTimerFunctions : byte
	{
		Linear,
		Sin_0to90,
		Sin_270to360,
		MaxAtMiddle,
		SQRT_SIN_0to90
	}
}
