// Stand-in for WPF's dispatcher types (WindowsBase, System.Windows.Threading). No WPF message loop
// runs under Mono here: a dispatcher belongs to the thread that first asked for it; work sent to it
// from another thread runs on its thread through that thread's window message loop (the
// synchronization context the thread had when the dispatcher was made), else at once on the calling
// thread; timers keep their settings and handlers; they tick only while their dispatcher's thread
// runs a pushed frame (Dispatcher.PushFrame).
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace System.Windows.Threading
{
    public enum DispatcherPriority
    {
        Invalid = -1,
        Inactive = 0,
        SystemIdle,
        ApplicationIdle,
        ContextIdle,
        Background,
        Input,
        Loaded,
        Render,
        DataBind,
        Normal,
        Send
    }

    public delegate void DispatcherUnhandledExceptionEventHandler(object sender, DispatcherUnhandledExceptionEventArgs e);

    public sealed class DispatcherUnhandledExceptionEventArgs : EventArgs
    {
        internal DispatcherUnhandledExceptionEventArgs(Dispatcher dispatcher, Exception exception)
        {
            Dispatcher = dispatcher;
            Exception = exception;
        }

        public Dispatcher Dispatcher { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public sealed class Dispatcher
    {
        static readonly ConditionalWeakTable<Thread, Dispatcher> _byThread = new ConditionalWeakTable<Thread, Dispatcher>();

        // the window message loop of the dispatcher's thread, when it runs one
        readonly SynchronizationContext _loop;

        Dispatcher(Thread thread)
        {
            Thread = thread;
            if (thread == Thread.CurrentThread && !(SynchronizationContext.Current is DispatcherSynchronizationContext))
                _loop = SynchronizationContext.Current;
        }

        public Thread Thread { get; private set; }

        // The dispatcher of the calling thread, made on first use.
        public static Dispatcher CurrentDispatcher
        {
            get { return _byThread.GetValue(Thread.CurrentThread, t => new Dispatcher(t)); }
        }

        public static Dispatcher FromThread(Thread thread)
        {
            Dispatcher d;
            return thread != null && _byThread.TryGetValue(thread, out d) ? d : null;
        }

        public event DispatcherUnhandledExceptionEventHandler UnhandledException;

        // The enabled timers of this dispatcher, ticked by PushFrame.
        readonly List<DispatcherTimer> _timers = new List<DispatcherTimer>();

        internal void AddTimer(DispatcherTimer timer)
        {
            lock (_timers)
            {
                if (!_timers.Contains(timer))
                    _timers.Add(timer);
            }
        }

        internal void RemoveTimer(DispatcherTimer timer)
        {
            lock (_timers)
                _timers.Remove(timer);
        }

        // Runs the calling thread's dispatcher until the frame is told not to continue: every
        // enabled timer of the dispatcher whose interval has passed ticks.
        public static void PushFrame(DispatcherFrame frame)
        {
            if (frame == null)
                throw new ArgumentNullException("frame");
            Dispatcher dispatcher = CurrentDispatcher;
            while (frame.Continue && !dispatcher._shutdown)
            {
                DispatcherTimer[] timers;
                lock (dispatcher._timers)
                    timers = dispatcher._timers.ToArray();
                DateTime now = DateTime.UtcNow;
                foreach (DispatcherTimer timer in timers)
                {
                    if (!frame.Continue)
                        break;
                    if (timer.IsEnabled && timer.Due <= now)
                    {
                        timer.Due = now + timer.Interval;
                        dispatcher.Run(new EventHandler(timer.RaiseTick), new object[] { timer, EventArgs.Empty });
                    }
                }
                if (frame.Continue)
                    Thread.Sleep(1);
            }
        }

        volatile bool _shutdown;

        // Runs the calling thread's dispatcher until it is shut down.
        public static void Run()
        {
            PushFrame(new DispatcherFrame());
        }

        // Ends the frames the dispatcher runs, from any thread.
        public void InvokeShutdown()
        {
            _shutdown = true;
        }

        public bool CheckAccess()
        {
            return Thread == Thread.CurrentThread;
        }

        public void VerifyAccess()
        {
            if (!CheckAccess())
                throw new InvalidOperationException("The calling thread cannot access this object because a different thread owns it.");
        }

        public object Invoke(Delegate method, params object[] args)
        {
            return Send(method, args);
        }

        public object Invoke(DispatcherPriority priority, Delegate method)
        {
            return Send(method, null);
        }

        // Work from another thread waits for the dispatcher's thread to run it; once that thread
        // has ended, nothing runs the work (as on a dispatcher that has shut down).
        object Send(Delegate method, object[] args)
        {
            if (_loop == null || CheckAccess())
                return Run(method, args);
            object result = null;
            ExceptionDispatchInfo failed = null;
            using (var done = new ManualResetEvent(false))
            {
                _loop.Post(_ =>
                {
                    try { result = Run(method, args); }
                    catch (Exception e) { failed = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                }, null);
                while (!done.WaitOne(100))
                    if (!Thread.IsAlive)
                        return null;
            }
            if (failed != null)
                failed.Throw();
            return result;
        }

        // An exception thrown by the work goes to the UnhandledException handlers first; one that
        // none of them marks handled reaches the caller unchanged.
        object Run(Delegate method, object[] args)
        {
            try
            {
                return method.DynamicInvoke(args);
            }
            catch (TargetInvocationException e)
            {
                var handler = UnhandledException;
                if (handler != null)
                {
                    var ue = new DispatcherUnhandledExceptionEventArgs(this, e.InnerException);
                    handler(this, ue);
                    if (ue.Handled)
                        return null;
                }
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public abstract class DispatcherObject
    {
        readonly Dispatcher _dispatcher;

        protected DispatcherObject()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        public Dispatcher Dispatcher
        {
            get { return _dispatcher; }
        }

        public bool CheckAccess()
        {
            return _dispatcher.CheckAccess();
        }

        public void VerifyAccess()
        {
            _dispatcher.VerifyAccess();
        }
    }

    public class DispatcherFrame : DispatcherObject
    {
        public DispatcherFrame()
        {
            Continue = true;
        }

        public bool Continue { get; set; }
    }

    public sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        readonly Dispatcher _dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            _dispatcher.Invoke(d, state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return new DispatcherSynchronizationContext(_dispatcher);
        }
    }

    public class DispatcherTimer
    {
        TimeSpan _interval;

        public DispatcherTimer()
            : this(DispatcherPriority.Background, Dispatcher.CurrentDispatcher)
        {
        }

        public DispatcherTimer(DispatcherPriority priority, Dispatcher dispatcher)
        {
            Priority = priority;
            Dispatcher = dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        public DispatcherTimer(TimeSpan interval, DispatcherPriority priority, EventHandler callback, Dispatcher dispatcher)
            : this(priority, dispatcher)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");
            Interval = interval;
            Tick += callback;
        }

        public Dispatcher Dispatcher { get; private set; }
        public DispatcherPriority Priority { get; private set; }
        public object Tag { get; set; }

        bool _isEnabled;

        // Enabling starts a new interval; the timer then ticks while its dispatcher runs a frame.
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value == _isEnabled)
                    return;
                _isEnabled = value;
                if (value)
                {
                    Due = DateTime.UtcNow + _interval;
                    Dispatcher.AddTimer(this);
                }
                else
                {
                    Dispatcher.RemoveTimer(this);
                }
            }
        }

        // When the next tick is due (UTC).
        internal DateTime Due { get; set; }

        public TimeSpan Interval
        {
            get { return _interval; }
            set
            {
                if (value < TimeSpan.Zero || value.TotalMilliseconds > int.MaxValue)
                    throw new ArgumentOutOfRangeException("value");
                _interval = value;
                if (_isEnabled)
                    Due = DateTime.UtcNow + value;
            }
        }

        public event EventHandler Tick;

        internal void RaiseTick(object sender, EventArgs e)
        {
            EventHandler handler = Tick;
            if (handler != null)
                handler(this, e);
        }

        public void Start()
        {
            IsEnabled = true;
        }

        public void Stop()
        {
            IsEnabled = false;
        }
    }
}
