/*
 * Read-only breakdown of a point in time into integer fields, from year through quarter and month
 * down to second.
 */
namespace Prism.Runtime.UAS.Providers
{
	#region Interface IDateTimeInfo
	public interface IDateTimeInfo
	{				
		int Year
		{
			get;
		}
		
		int Quarter
		{
			get;
		}
		int Month
		{
			get;
		}
		int Day
		{
			get;
		}
		int Hour
		{
			get;
		}
		int Minute
		{
			get;
		}
		int Second
		{
			get;
		}
	}
	#endregion Interface IDateTimeInfo
}
