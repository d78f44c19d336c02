using System;
using System.Threading;
using Prism.Runtime.Base;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData
{
    public sealed class EmbeddedDatabaseMaintenance
    {
        /// <summary>
        /// Hours, minutes, seconds: 0 h 60 min 0 s, which is one hour.
        /// </summary>
        private static TimeSpan interval = new TimeSpan(0, 0, DEFAULT_INTERVAL_IN_MINUTES, 0, 0);

        private const int DEFAULT_INTERVAL_IN_MINUTES = 60; 

        private static Thread mainThread = null;
        private static void MainThreadMethod()
        {
            // Does nothing at present; it is the work run on each interval.
            for (int i = 0; i < 10; i++)
            {
            }
        }

        private static Thread timerThread = null;
        private static Mutex timerThreadMutex = null;
        private static void TimerThreadMethod()
        {
            // Each wait that times out runs the work once. The loop ends when the mutex is
            // acquired, and it is created owned by the caller of Start.
            while (!timerThreadMutex.WaitOne(Interval, false))
            {
                // A Thread can be started only once, so each interval uses a new one.
                mainThread = new Thread(MainThreadMethod);
                mainThread.Name = "MainThread";
                mainThread.Start();
            }
        }
 
        /// <summary>
        /// The interval at which the maintenance routive for the database should be executed.  The default is 60 minutes.
        /// </summary>
        public static TimeSpan Interval
        {
            get
            {
                return interval;
            }
            set
            {
                interval = value; 
            }
        }

        /// <summary>
        /// Starts the embedded database maintenance as a background thread that fires at an interval.
        /// </summary>
        /// <remarks>
        /// Since this is being ran constantly on a background thread the user does not have to call again after it has been started.  The maintenance will continue fire on the thread until the application shutsdown or the thread successfully aborts.
        /// The method is a no-op if it has already been started.
        /// </remarks>
        public static void Start()
        {
            //if thread already exists return
            if (timerThreadMutex != null)
                return;

            timerThreadMutex = new Mutex(true);

            timerThread = new Thread(TimerThreadMethod);
            timerThread.Name = "TimerThread";
            timerThread.Start();
        }

        /// <summary>
        /// Stops the embedded database maintenance and (attempts to) abort the thread running the maintenance.
        /// </summary>
        public static void Stop()
        {
            //if the thread does not exist return
            if (timerThreadMutex == null)
                return;

            timerThreadMutex.WaitOne();

            // Abort is not called on a thread that has already stopped.
            if (timerThread.ThreadState != ThreadState.Stopped)
                timerThread.Abort();

            timerThread = null;
            mainThread = null;

            timerThreadMutex.ReleaseMutex();
            timerThreadMutex.Close();
            timerThreadMutex = null;
        }
    }
}
