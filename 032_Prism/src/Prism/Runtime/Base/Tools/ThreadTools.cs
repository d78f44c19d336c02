/*
 * Run and RunSTA differ only in the apartment they pass to Start, which starts the thread before
 * returning it. The caller's synchronization context is captured once. The worker runs onRun,
 * picks one outcome callback, and hands it to that context, or calls it itself when there is none.
 */
using System;
using System.Threading;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

namespace Prism.Runtime.Base.Tools
{
    /// <summary>
    /// Runs work on a named background thread. onSuccess or onException are then raised on the
    /// caller's synchronization context (the UI thread when called from one), else on the worker.
    /// </summary>
    public static class ThreadTools
    {
        public static Thread Run(string name, Action onRun, Action onSuccess = null, Action<Exception> onException = null)
        {
            return Start(name, ApartmentState.MTA, onRun, onSuccess, onException);
        }

        public static Thread RunSTA(string name, Action onRun, Action onSuccess = null, Action<Exception> onException = null)
        {
            return Start(name, ApartmentState.STA, onRun, onSuccess, onException);
        }

        private static Thread Start(string name, ApartmentState apartment, Action onRun, Action onSuccess, Action<Exception> onException)
        {
            PrismNullArgumentException.VerifyNotNull(onRun, "onRun");
            // Read here on the calling thread, because inside the lambda Current belongs to the
            // worker (normally none) and the callbacks could not reach the caller's thread.
            SynchronizationContext context = SynchronizationContext.Current;

            Thread thread = new Thread(() =>
            {
                Exception error = null;
                try
                {
                    onRun();
                }
                catch (Exception ex)
                {
                    // The exception is kept rather than left to escape, because an unhandled
                    // exception on a thread ends the process.
                    error = ex;
                }

                Action done;
                if (error == null)
                {
                    done = onSuccess;
                }
                else if (onException != null)
                {
                    // The lambda captures error, so the callback still gets it after being posted
                    // to another thread.
                    done = () => onException(error);
                }
                else
                {
                    // Nobody takes the failure: it is reported as a recovered error of this thread.
                    done = () => ErrorReporting.ReportException(new PrismExceptionWrap(error, true, name));
                }

                // done is null only on success with no onSuccess, so there is nothing to run.
                if (done == null)
                {
                    return;
                }

                if (context != null)
                {
                    // Post does not wait, so the worker thread may end before the callback runs on
                    // the context's thread.
                    context.Post(state => done(), null);
                }
                else
                {
                    done();
                }
            });

            thread.Name = name;
            // As a background thread it does not keep the process alive when the application
            // exits.
            thread.IsBackground = true;
            // This must come before Start, because once the thread has started its apartment can
            // no longer be set.
            thread.SetApartmentState(apartment);
            thread.Start();
            return thread;
        }
    }
}
