using System;
using System.Threading;

namespace Prism.Libraries.QuestionComposition.Databases
{
	/// <summary>
	/// Allows to create a number of actions that conceptually executes at a certain thread but in reality executes
	/// at a different thread. Each and every operation that is specified by the programmer to be executed at a certain
	/// thread is queued and waits for the thread to be executed. The operations are executed exclusively
	/// and can be synchronous. The calle can also specify actions that wait for all previous operations and happen exclusively,
	/// but a-synchronously.
	/// </summary>
	internal class SameThreadExecutable
	{
		private const int ACTION_STOP = 0;
		private const int DEFAULT_FINISH_TIMEOUT = 2147483;
		private const int DEFAULT_STOP_TIMEOUT = 5;

		private Thread thread;
		private EventWaitHandle[] actionEvents;
		private EventWaitHandle actionFinishedEvent;
		private object[] actionParameters;
		private ParameterizedThreadStart[] actionMethods;
		private readonly object performLock = new object();

		private void ActionStop(object param)
		{
			actionEvents[ACTION_STOP].Reset();
		}

		private void ThreadMethod()
		{
			while(true)
			{
				// WaitAny returns the lowest signalled index, so when several actions are pending
				// the Stop action at index 0 wins and lower indices run before higher ones.
				int index = WaitHandle.WaitAny(actionEvents);
				if(index < actionEvents.Length)
				{
					object param = this.actionParameters[index];
					// Runs on the worker thread, so every defined action executes exclusively and
					// in turn; the caller of PerformAction stays blocked until this returns.
					this.actionMethods[index](param);
					// Reset after the action runs so a second Set for the same index that arrives
					// during the run is absorbed rather than queued.
					actionEvents[index].Reset();
					actionFinishedEvent.Set();
					// Stop is signalled like any other action, so its method runs and the finished
					// event is set before the loop exits.
					if(index == ACTION_STOP)
						break;
				}
			}
		}

		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="actionCount">The number of actions (excluding the Stop action)</param>
		/// <remarks>The Stop action occupies index 0.</remarks>
		public SameThreadExecutable(int actionCount)
		{
			// Slot 0 is reserved for Stop, so the arrays hold one more slot than requested; a
			// count of 3 gives indices 0 to 3, with 1 to 3 usable.
			if(actionCount <= 0)
				actionCount = 1;
			else
				actionCount++;
			thread = new Thread(ThreadMethod);
			thread.IsBackground = true;
			actionEvents = new EventWaitHandle[actionCount];
			actionMethods = new ParameterizedThreadStart[actionCount];
			actionParameters = new object[actionCount];
			actionFinishedEvent = new ManualResetEvent(false);
			// Initialize memebers.
			for(int i = 0; i < actionCount; i++)
			{
				actionEvents[i] = new ManualResetEvent(false);
				actionMethods[i] = null;
				actionParameters[i] = null;
			}
			// Initialize reserved actions.
			actionMethods[ACTION_STOP] = new ParameterizedThreadStart(ActionStop);
			actionParameters[ACTION_STOP] = null;
		}

		/// <summary>
		/// Starts the thread.
		/// </summary>
		public void Start()
		{
			for(int i = 0; i < actionEvents.Length; i++)
				actionEvents[i].Reset();
			actionFinishedEvent.Reset();
			thread.Start();
		}

		/// <summary>
		/// Stops the thread.
		/// </summary>
		public void Stop()
		{
			// Blocks until the worker has run the Stop action; the thread ends after that and a
			// Thread object cannot be started again.
			PerformAction(ACTION_STOP, null);
			actionFinishedEvent.Reset();
		}

		/// <summary>
		/// Assign an action to the specified index.
		/// </summary>
		/// <param name="actionIndex">The index</param>
		/// <param name="actionMethod">The action</param>
		public void DefineAction(int actionIndex, ParameterizedThreadStart actionMethod)
		{
			// Index 0 is refused here; an index past the requested count fails on the array store.
			if(actionIndex == 0)
				throw new ArgumentException("Index " + ACTION_STOP.ToString() + "is reserved for the Stop action.");
			if(actionMethod == null)
				throw new ArgumentNullException("actionMethod");
			actionMethods[actionIndex] = actionMethod;
			actionParameters[actionIndex] = null;
		}

		/// <summary>
		/// Perform the specified action as soon as possible.
		/// </summary>
		/// <param name="actionIndex">The index of the action to perform.</param>
		public void PerformAction(int actionIndex, object param)
		{
			if(thread == null)
				throw new InvalidOperationException("Cannot perform this operation before Start is called.");
			// The parameter slot and the finished event are shared, so callers are served one at a time.
			lock(performLock)
			{
				this.actionParameters[actionIndex] = param;
				actionFinishedEvent.Reset();
				this.actionEvents[actionIndex].Set();
				// Waits with no timeout; if an action throws on the worker thread, the finished event
				// is never set and this call blocks forever.
				actionFinishedEvent.WaitOne();
				actionFinishedEvent.Reset();
			}
		}
	}
}
