using System;
using System.Threading;

namespace Prism.Libraries.QuestionComposition.EmbeddedDatabase
{
	/// <summary>
	/// Runs periodic maintenance on a background timer thread. All state is static, so only one
	/// schedule exists per process.
	/// </summary>
	public sealed class EmbeddedDatabaseMaintenance
	{
		#region Threads

		private const int DEFAULT_INTERVAL_IN_MINUTES = 60;
		private static TimeSpan interval = new TimeSpan(0, 0, DEFAULT_INTERVAL_IN_MINUTES, 0, 0);
		private static Thread mainThread = null;
		private static Thread timerThread = null;
		private static Mutex timerThreadMutex = null;

		private static void MainThreadMethod()
		{
			for(int i = 0; i < 10; i++)
			{
			}
		}

		private static void TimerThreadMethod()
		{
			// The wait times out once per interval, and each timeout starts a new main thread,
			// since a Thread object can only be started once.
			while(!timerThreadMutex.WaitOne(EmbeddedDatabaseMaintenance.Interval, false))
			{
				mainThread = new Thread(new ThreadStart(MainThreadMethod));
				mainThread.Name = "MainThread";
				mainThread.Start();
			}
		}

		/// <summary>
		/// The timer thread calls the main thread method in intervals defined with <code>Interval</code>.
		/// The main thread method contains all the maintenance methods.
		/// </summary>
		public static void Start()
		{
			// A non-null mutex means maintenance is already started, so calling Start twice does
			// nothing.
			if(timerThreadMutex != null)
				return;

			timerThreadMutex = new Mutex(true);

			timerThread = new Thread(new ThreadStart(TimerThreadMethod));
			timerThread.Name = "TimerThread";
			timerThread.Start();
		}

		public static void Stop()
		{
			if(timerThreadMutex == null)
				return;

			// The mutex is acquired here, on the stopping thread, and released below, on the same
			// thread.
			timerThreadMutex.WaitOne();

			if(timerThread.ThreadState != ThreadState.Stopped)
				timerThread.Abort();
			timerThread = null;
			mainThread = null;

			timerThreadMutex.ReleaseMutex();
			timerThreadMutex.Close();
			timerThreadMutex = null;
		}

		#endregion Threads
		#region Properties

		/// <summary>
		/// Gets or sets the interval in <code>TimeSpan</code> for which this maintenance thread
		/// executes its routines.
		/// </summary>
		public static TimeSpan Interval
		{
			get {	return EmbeddedDatabaseMaintenance.interval; }
			set 
			{
				// The new value is picked up at the timer's next wait, not during one already in
				// progress.
				EmbeddedDatabaseMaintenance.interval = value;
			}
		}

		#endregion
	}
}
