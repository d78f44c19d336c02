/*
 * Byte-sized timer direction; SmoothUp is another name for Accending (0).
 */
namespace Prism.Runtime.Common.Timers
{
	public enum ValueTimerState : byte
	{
		Accending,
		Descending,
		SmoothUp = Accending
	}
}
