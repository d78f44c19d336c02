using System.Diagnostics;

namespace Prism.Runtime.Common.Timers
{
	/// <summary>
	/// High-resolution stopwatch: Duration is the time in seconds between the last Start and Stop.
	/// </summary>
	public class HiPerfTimer
	{
		private long startTicks;
		private long stopTicks;

		public void Start()
		{
			startTicks = Stopwatch.GetTimestamp();
		}

		public void Stop()
		{
			stopTicks = Stopwatch.GetTimestamp();
		}

		public double Duration
		{
			get { return (double)(stopTicks - startTicks) / Stopwatch.Frequency; }
		}
	}
}
