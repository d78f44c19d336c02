/*
 * Date and time interval units as single bits that combine; Day is 32 and the units rise from
 * there.
 */
using System;
namespace Prism.Runtime.Common.DateTime
{
	[Flags]
	public enum DateInterval
	{
		None = 0,
		Year = 1,
		Quarter = 2,
		Month = 4,
		Week = 8,
		Day = 32,
		Hour = 64,
		Minute = 128,
		Second = 256,
		General = 512
	}
}
