using System;
using System.Linq;
using System.Threading;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Runs numbered actions on one dedicated thread: callers signal an event and block until it
    /// finishes. The last event slot is reserved for termination.
    /// </summary>
    internal class OneThreadOperation
    {
        // the number of seconds between checks if graceful stop has already happened
        private const Int32 GRACEFUL_STOP_INTERVAL = 5;

        // the grace period for an async thread to stop during kill
        private const Int32 GRACEFUL_ASYNC_KILL_TIME = 5;

        #region Parameter Calback

        public delegate Object ActionCallback(Object param);
        public delegate void AsyncActionFinishedCallback(OneThreadOperation operation);

        #endregion


        #region Private Members

        private Thread actionThread;
        private Thread asyncActionThread;
        private ActionCallback[] callbacks;
        private EventWaitHandle[] actionEvents;
        private EventWaitHandle actionFinished;
        private EventWaitHandle asyncActionFinished;
        private EventWaitHandle actionCancelled;
        private Mutex performActionBlock;
        private Object[] actionParams;
        private Object actionReturnVal;
        private Object asyncActionReturnVal;

        #endregion
        #region Private Methods

        private void ActionThread()
        {
            // Stays -1 until an event fires so the finally block knows whether there is an event
            // to reset.
            Int32 seletedEventIndex = -1;
            try
            {
                while (true)
                {
                    // wait for the specified event
                    seletedEventIndex = WaitHandle.WaitAny(actionEvents);

                    // terminate without calling action finished events
                    if (seletedEventIndex == actionEvents.Length - 1)
                        return;

                    // perform the action
                    if (callbacks[seletedEventIndex] != null)
                    {
                        // The result is read by PerformAction after actionFinished; callbacks that
                        // throw give a null result and the thread keeps serving actions.
                        try
                        {
                            actionReturnVal = callbacks[seletedEventIndex].Invoke(actionParams[seletedEventIndex]);
                        }
                        catch (ThreadInterruptedException)
                        {
                            throw;
                        }
                        catch (Exception)
                        {
                            actionReturnVal = null;
                        }
                    }

                    // signal end of the action
                    actionEvents[seletedEventIndex].Reset();
                    // Reset before Set so the loop does not pick the same event again when WaitAny
                    // runs next.
                    actionFinished.Set();
                }
            }
            catch (ThreadInterruptedException)
            {
                return;
            }
            finally
            {
                // signal end of the action
                if (seletedEventIndex > -1)
                    actionEvents[seletedEventIndex].Reset();
                // Always set on exit, including termination and interrupt, so a caller blocked in
                // PerformAction is never left waiting.
                actionFinished.Set();
            }
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// actionCount is the number of user actions; valid indices are 0 to actionCount-1 and
        /// index actionCount is termination.
        /// </summary>
        protected OneThreadOperation(Int32 actionCount)
        {
            // add one for the termination event
            actionCount++;

            // initialize the ready events
            actionEvents = new EventWaitHandle[actionCount];
            callbacks = new ActionCallback[actionCount];
            actionParams = new Object[actionCount];
            actionFinished = new EventWaitHandle(false, EventResetMode.ManualReset);
            asyncActionFinished = new EventWaitHandle(false, EventResetMode.ManualReset);
            actionCancelled = new EventWaitHandle(false, EventResetMode.ManualReset);
            performActionBlock = new Mutex();
            for (Int32 i=0; i < actionEvents.Length; i++)
            {
                actionEvents[i] = new EventWaitHandle(false, EventResetMode.ManualReset);
            }
        }


        /// <summary>
        /// Starts the action operations thread.
        /// </summary>
        protected void StartActionThread()
        {
            if (actionThread != null)
                throw (new InvalidOperationException("Thread is already started."));

            actionThread = new Thread(ActionThread);
            actionThread.IsBackground = true;
            // Runs above normal so queued callers are served quickly; KillAsyncAction lowers it
            // and PerformAction restores it.
            actionThread.Priority = ThreadPriority.AboveNormal;
            actionThread.Start();
        }

        /// <summary>
        /// Requires StartActionThread first; the termination action is queued through PerformAction
        /// so it waits behind any running action.
        /// </summary>
        protected void StopActionThread()
        {
            if (actionThread == null)
                return;

            // force the thread to terminate
            PerformAction(actionEvents.Length - 1, null);

            // wait before terminating the thread gracefully
            if ((asyncActionThread != null) && (!asyncActionThread.Join(GRACEFUL_ASYNC_KILL_TIME * 1000)))
                asyncActionThread.Abort();
            // Join takes milliseconds, so the interval is multiplied by 1000, giving five seconds.
            if (!actionThread.Join(GRACEFUL_STOP_INTERVAL * 1000))
                actionThread.Abort();
            actionThread = null;
        }


        #endregion
        #region Public Methods

        /// <summary>
        /// Defines the operation, which is performed when calling Begin for the specified action.
        /// </summary>
        /// <param name="actionIndex">The zero based index of the action. The index by one less 
        /// than that specified in the constructor.</param>
        /// <param name="actionCallback">A delegate, which is invoked on begin.</param>
        protected void DefineAction(Int32 actionIndex, ActionCallback actionCallback)
        {
            // Rejects the termination slot and anything beyond it; negative indices are not
            // checked here.
            if (actionIndex >= actionEvents.Length - 1)
                throw (new ArgumentOutOfRangeException("actionIndex"));
            actionParams[actionIndex] = null;
            callbacks[actionIndex] = actionCallback;
        }


        #endregion
        #region Asynchronous methods

        /// <summary>
        /// Only one asynchronous action at a time; it runs PerformAction on a second thread and
        /// calls onFinished on that thread unless cancelled.
        /// </summary>
        protected void BeginAsyncAction(Int32 actionIndex, Object param, AsyncActionFinishedCallback onFinished)
        {
            if (asyncActionThread != null)
                throw (new InvalidOperationException("There is already an asynchronous operation in progress."));
            if (onFinished == null)
                throw (new ArgumentNullException("onFinished"));

            ThreadStart threadStart = () =>
                {
                    asyncActionReturnVal = PerformAction(actionIndex, param);
                    asyncActionFinished.Set();
                    // Polled without waiting so a cancelled action finishes quietly instead of
                    // calling back.
                    if (!actionCancelled.WaitOne(0, false))
                        onFinished(this);
                };

            asyncActionThread = new Thread(threadStart);
            asyncActionThread.IsBackground = true;
            // Reset before the thread starts so EndAsyncAction cannot see a stale signal.
            asyncActionFinished.Reset();
            asyncActionThread.Start();
        }

        protected void KillAsyncAction()
        {
            if (asyncActionThread == null)
                return;

            actionCancelled.Set();
            actionThread.Priority = ThreadPriority.Lowest;
            // Interrupt makes the action thread leave its loop and exit, so no further actions can
            // run until StartActionThread is called again.
            actionThread.Interrupt();
            // Unlike StopActionThread this value is not multiplied by 1000, so the wait is five
            // milliseconds.
            if (!asyncActionThread.Join(GRACEFUL_ASYNC_KILL_TIME))
                asyncActionThread.Abort();
            if (!actionThread.Join(GRACEFUL_STOP_INTERVAL * 1000))
                actionThread.Abort();
            actionThread = null;
            actionCancelled.Reset();

            asyncActionThread = null;
        }

        /// <summary>
        /// Blocks until the asynchronous action finishes, then clears it so another can start.
        /// </summary>
        protected Object EndAsyncAction()
        {
            if (asyncActionThread == null)
                throw (new InvalidOperationException("Cannot call EndAsyncAction without calling BeginAsyncAction."));

            asyncActionFinished.WaitOne();
            asyncActionFinished.Reset();
            asyncActionThread = null;
            return (asyncActionReturnVal);
        }



        protected Object PerformAction(Int32 actionIndex, Object param)
        {
            // The mutex serialises callers because actionParams, actionReturnVal and
            // actionFinished are shared by every action.
            if (actionThread == null)
                throw (new InvalidOperationException("Thread is not started."));
            performActionBlock.WaitOne();
            Object result = null;
            actionThread.Priority = ThreadPriority.AboveNormal;
            try
            {
                // set the data for it
                actionReturnVal = null;
                actionParams[actionIndex] = param;
                // Reset before signalling so the wait below cannot be satisfied by an earlier
                // completion.
                actionFinished.Reset();

                // signal the thread to perform the action
                actionEvents[actionIndex].Set();
                actionFinished.WaitOne();
                result = actionReturnVal;
            }
            finally
            {
                actionFinished.Reset();
                performActionBlock.ReleaseMutex();
            }
            // Copied while the mutex was held, so a following call cannot clear or replace it.
            return (result);
        }
        #endregion
    }
}
